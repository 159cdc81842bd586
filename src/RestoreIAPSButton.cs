/*
 * Hooks pointer events on the same object's EventTrigger to a press-scale effect and a
 * restore-purchases call, and hides the button once no-ads is owned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RestoreIAPSButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Needs an EventTrigger component on this object. The three entries are added to its
        // existing triggers.
        var trigger = GetComponent<EventTrigger>();
        
        var entryClick = new EventTrigger.Entry();
        entryClick.eventID = EventTriggerType.PointerClick;
        entryClick.callback.AddListener((data) => { OnPointerClick((PointerEventData)data); });
        trigger.triggers.Add(entryClick);

        var entryDown = new EventTrigger.Entry();
        entryDown.eventID = EventTriggerType.PointerDown;
        entryDown.callback.AddListener((data) => { OnPointerDown((PointerEventData)data); });
        trigger.triggers.Add(entryDown);

        var entryUp = new EventTrigger.Entry();
        entryUp.eventID = EventTriggerType.PointerUp;
        entryUp.callback.AddListener((data) => { OnPointerUp((PointerEventData)data); });
        trigger.triggers.Add(entryUp);
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame. Once the object is deactivated, Update stops running.
        if (UserProgress.Instance.GetNoAds())
        {
            gameObject.SetActive(false);
        }    
    }

    public void OnPointerDown(PointerEventData data)
    {
        // Grows the button by 10% on press. Release resets it to one rather than its prior scale,
        // so a starting scale of 2 becomes 2.2 and then 1.
        transform.localScale *= 1.1f;
    }	
	
    public void OnPointerUp(PointerEventData data)
    {
        transform.localScale = Vector3.one;
    }    
    
    public void OnPointerClick(PointerEventData data)
    {
        // Goes through the HUD's Purchaser, which refuses if the store is not initialized.
        HUD.Instance.purchaser.RestorePurchases();
    }	
}
