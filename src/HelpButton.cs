/*
 * Toggles the HUD help overlay on click and gives the button a press effect. Start wires all three
 * pointer handlers into the EventTrigger on the same object.
 */
using UnityEngine;

using UnityEngine.UI;

public class HelpButton : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// Needs an EventTrigger component on this object. The cast to PointerEventData relies on
		// the event system passing pointer data for these event types.
		UnityEngine.EventSystems.EventTrigger trigger = GetComponent<UnityEngine.EventSystems.EventTrigger> ();

		UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry ();

		entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick;
		entry.callback.AddListener ((data) => {
			OnPointerClick ((UnityEngine.EventSystems.PointerEventData)data);
		});
		trigger.triggers.Add (entry);


		UnityEngine.EventSystems.EventTrigger.Entry entryD = new UnityEngine.EventSystems.EventTrigger.Entry ();

		entryD.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
		entryD.callback.AddListener ((data) => {
			OnPointerDown ((UnityEngine.EventSystems.PointerEventData)data);
		});
		trigger.triggers.Add (entryD);

		UnityEngine.EventSystems.EventTrigger.Entry entryU = new UnityEngine.EventSystems.EventTrigger.Entry ();

		entryU.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
		entryU.callback.AddListener ((data) => {
			OnPointerUp ((UnityEngine.EventSystems.PointerEventData)data);
		});
		trigger.triggers.Add (entryU);
	}

	// Update is called once per frame
	void Update () 
	{ 
	}

	public void OnPointerDown( UnityEngine.EventSystems.PointerEventData data )
	{
		// Scales up from the current size, while OnPointerUp resets to Vector3.one, so the
		// button's resting scale must be one.
		transform.localScale *= 1.1f;
	}

	public void OnPointerUp( UnityEngine.EventSystems.PointerEventData data )
	{
		transform.localScale = Vector3.one;
	}

	public void OnPointerClick( UnityEngine.EventSystems.PointerEventData data )
	{
		// The overlay's own active state serves as the toggle state, so no separate flag can fall
		// out of step with it.
		if (HUD.Instance.help.gameObject.activeSelf)
		{
			HUD.Instance.help.gameObject.SetActive (false);
		}
		else
		{
			HUD.Instance.help.gameObject.SetActive (true);
		}
	}
}
