/*
 * Receives the promo manager's static load and failure events, logs them, and saves icon-and-title
 * ad content to PlayerPrefs under a key that AlvaraPromoUnity.showIconTitle later reads back.
 * Showing icon-title spawns a copy of the Obj prefab, records it, and hands the content to
 * PromoteHTManager.Instances.ParsingCallback. Removing destroys every recorded copy. Other classes
 * reach this component through the static Instances, which is set only when Start runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlvaraPromoEventListener : MonoBehaviour
{
    public GameObject Obj = null;

  
    /// <summary>
    /// Holds the last instance whose Start ran; until one has, AlvaraPromoUnity's icon-title calls
    /// have no target.
    /// </summary>
    public static AlvaraPromoEventListener Instances;
    /// <summary>
    /// Every prefab copy the bridge method spawns, kept so the remove method can destroy all of
    /// them; repeated shows add more copies rather than replacing one.
    /// </summary>
    List<GameObject> objList = new List<GameObject>();

    // Use this for initialization
    void Start ()
    {
        Instances = this;
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable stops the static events from keeping a
    /// disabled or destroyed listener.
    /// </summary>
    void OnEnable()
    {
        AlvaraPromoManager.AlvaraPromoImageVideoLoadSuccessEvent += AlvaraPromoImageVideoLoadSuccessEvent;
        AlvaraPromoManager.AlvaraPromoWindowVideoLoadSuccessEvent += AlvaraPromoWindowVideoLoadSuccessEvent;
        AlvaraPromoManager.AlvaraPromoIconAndTitleLoadSuccessEvent += AlvaraPromoIconAndTitleLoadSuccessEvent;
        AlvaraPromoManager.AlvaraPromoFailedEvent += AlvaraPromoFailedEvent;
    }

    void OnDisable()
    {
        AlvaraPromoManager.AlvaraPromoImageVideoLoadSuccessEvent -= AlvaraPromoImageVideoLoadSuccessEvent;
        AlvaraPromoManager.AlvaraPromoWindowVideoLoadSuccessEvent -= AlvaraPromoWindowVideoLoadSuccessEvent;
        AlvaraPromoManager.AlvaraPromoIconAndTitleLoadSuccessEvent -=  AlvaraPromoIconAndTitleLoadSuccessEvent;
        AlvaraPromoManager.AlvaraPromoFailedEvent -= AlvaraPromoFailedEvent;
    }

    public void AlvaraPromoImageVideoLoadSuccessEvent(string type)
    {
        Debug.Log("image video load success");
    }

    public void AlvaraPromoWindowVideoLoadSuccessEvent(string type)
    {
        Debug.Log("window video load success");
    }

    public void AlvaraPromoIconAndTitleLoadSuccessEvent(string adcontent)
    {
        Debug.Log("icon and title load success :" +  adcontent);

        // Overwrites the previous content, so only the latest payload is kept, and it persists
        // across sessions.
        PlayerPrefs.SetString("adcontentCellBack", adcontent);
    }

    public void AlvaraPromoFailedEvent(string error)
    {
        Debug.Log("promo failed");
        Debug.Log(error);
    }

    public  void AlvaraPromoEventListenerBridgeHTManager(string adcontent)
    {
         if(Obj != null)
        {
            // Skips the empty string, which is what PlayerPrefs.GetString returns when no content
            // was ever saved.
            if(adcontent != null && adcontent != string.Empty)
            {
                GameObject go = Instantiate(Obj);
                objList.Add(go);
                PromoteHTManager.Instances.ParsingCallback(adcontent);
            }
            else
            {

                Debug.Log("adcontent is null data");
            }
        }
         else
        {
            Debug.Log("Obj is null !!");
        }
        
    }

    public void AlvaraPromoEventListenerBridgeHTManagerRemoveIconTitle()
    {
        if(objList.Count > 0)
        {
            for(int i =0; i < objList.Count; i++)
            {
                // Destroy takes effect at the end of the frame, so the objects linger until then;
                // clearing the list right away is fine because the entries are not read again.
                Destroy(objList[i]);
            }
            objList.Clear();
        }
        else if(objList.Count == 0)
        {
            Debug.Log("objList is null!!!");
        }
        
        else
        {
            Debug.Log("objList number is greater than 1 !!!");
        }
        
    }
}
