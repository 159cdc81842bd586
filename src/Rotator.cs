/*
 * Turns the object named "Swiper" around the vertical axis from horizontal finger drags, using the
 * first touch only. Mouse drags are ignored because a touch is required.
 */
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
                var touch = Input.GetTouch(0);
                float currentX = touch.position.x; 
                float previousX = touch.position.x - touchDeltaPosition.x;
                // Equal to minus the finger's x movement this frame.
                float backwardDeltaX = previousX - currentX;

                // Looked up by name on every drag event.
                GameObject pict = GameObject.Find("Swiper");
                
                // Both branches give the same turn about the up axis: delta.x × deltaTime ×
                // zoomSpeed. For example, a 20-pixel move right turns by +20·dt·zoomSpeed degrees.
                if (currentX < previousX)
                {
                    Debug.Log("right");
                    pict.transform.Rotate(Vector3.up, -backwardDeltaX * Time.deltaTime * zoomSpeed);
                }
                 if (currentX > previousX)
                {
                    Debug.Log("left");
                    pict.transform.Rotate(Vector3.down, backwardDeltaX * Time.deltaTime * zoomSpeed);
                }                
            }
        }
    }
    
}
