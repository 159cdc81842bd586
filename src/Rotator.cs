using UnityEngine;
using UnityEngine.EventSystems;

public class Rotator : MonoBehaviour, IDragHandler
{
    public Transform world;
    public float zoomSpeed;

    public void OnDrag(PointerEventData eventData)
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch (0).phase == TouchPhase.Moved) {
                // Get movement of the finger since last frame
                Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
                var touchPosition = Input.GetTouch(0);
                float s = touchPosition.position.x; 
                float position = touchPosition.position.x - touchDeltaPosition.x;
                float under = position - s;

                GameObject pict = GameObject.Find("Swiper");
                
                if (s < position)
                {
                    Debug.Log("right");
                    pict.transform.Rotate(Vector3.up, -under * Time.deltaTime * zoomSpeed);
                }
                 if (s > position)
                {
                    Debug.Log("left");
                    pict.transform.Rotate(Vector3.down, under * Time.deltaTime * zoomSpeed);
                }                
            }
        }
    }
    
}
