/*
 * Static C# entry points for the promo plugin. Most forward directly to functions linked into the
 * iOS app through __Internal imports. Showing and removing icon-title stays in Unity: it reads the
 * content saved by AlvaraPromoEventListener and calls that listener's static Instances, so a
 * listener must have started first.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class AlvaraPromoUnity
{
    //init
    [DllImport("__Internal")]
    private static extern void _initPromoWithDebug(bool flag);

    //show image-video
    [DllImport("__Internal")]
    private static extern void _presentPromoImageVideo();

    //show window-video
    [DllImport("__Internal")]
    private static extern void _showWindowVideoViewWithOrigin_X(int x, int y, int width, int height, float angle);

    //remove window-video
    [DllImport("__Internal")]
    private static extern void _removeWindowVideo();

    //open url
    [DllImport("__Internal")]
    private static extern void _openAppUrl();


    //icon-title report
    [DllImport("__Internal")]
    private static extern void _iconTitleShowReport();


    //promo init
    public static void initPromoWithDebug(bool flag)
    {
        _initPromoWithDebug(flag);
    }

    //show image-video
    public static void presentPromoImageVideo()
    {
        _presentPromoImageVideo();
    }


    //show icon-title 
    public static void showIconTitle()
    {
        // Returns an empty string if no icon-title content has arrived yet; the listener then logs
        // this and spawns nothing.
        string adcontent = PlayerPrefs.GetString("adcontentCellBack");
        AlvaraPromoEventListener.Instances.AlvaraPromoEventListenerBridgeHTManager(adcontent);

    }
   

    //show window-video
    public static void showWindowVideoViewWithOrigin_X(int x, int y, int width, int height, float angle)
    {
        // Passes position, size and angle straight through, with no checks on range or units.
        _showWindowVideoViewWithOrigin_X(x, y, width, height, angle);
    }

    //remove window-video
    public static void removeWindowVideo()
    {
        _removeWindowVideo();
    }

    //open app url
    public static void openAppUrl()
    {
        _openAppUrl();
    }

    //remove icon-title
    public static void removeIconTitle()
    {
        
        // Destroys every icon-title copy spawned so far, not only the latest one.
        AlvaraPromoEventListener.Instances.AlvaraPromoEventListenerBridgeHTManagerRemoveIconTitle();
    }

    //icon-title report
    public static void iconTitleShowReport()
    {
        _iconTitleShowReport();
    }

    void Start () {

    }

    void Update () {

    }
}
