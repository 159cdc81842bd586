/*
 * Relays four native plugin callbacks, each carrying one string, to static C# events that any
 * script can subscribe to.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AlvaraPromoManager : MonoBehaviour
{
    /// <summary>
    /// These are static, so subscriptions outlive any manager instance, and subscribers must remove
    /// their own handlers.
    /// </summary>
    static public event Action<string> AlvaraPromoImageVideoLoadSuccessEvent;
    static public event Action<string> AlvaraPromoWindowVideoLoadSuccessEvent;
    static public event Action<string> AlvaraPromoIconAndTitleLoadSuccessEvent;
    static public event Action<string> AlvaraPromoFailedEvent;

    void Start ()
    {

    }

    // Update is called once per frame
    void Update () {

    }

    void Awake()
    {
        // Renames the object to "AlvaraPromoManager", so messages sent to a GameObject by name
        // reach these public string handlers.
        gameObject.name = this.GetType().ToString();
    }

    public void AlvaraPromoImageVideoLoadSuccess(string type)
    {
        // With no subscribers the event field is null, and invoking it would throw.
        if(AlvaraPromoImageVideoLoadSuccessEvent != null)
        {
            AlvaraPromoImageVideoLoadSuccessEvent.Invoke(type);
        }
    }

    public void AlvaraPromoWindowVideoLoadSuccess(string type)
    {
        if(AlvaraPromoWindowVideoLoadSuccessEvent != null)
        {
            AlvaraPromoWindowVideoLoadSuccessEvent.Invoke(type);
        }
    }

    public void AlvaraPromoIconAndTitleLoadSuccess(string adContent)
    {
        if(AlvaraPromoIconAndTitleLoadSuccessEvent != null)
        {
            AlvaraPromoIconAndTitleLoadSuccessEvent.Invoke(adContent);
        }
    }

    public void AlvaraPromoFailed(string error)
    {
        if(AlvaraPromoFailedEvent != null)
        {
            AlvaraPromoFailedEvent.Invoke(error);
        }
    }

}
