/*
 * Draws a column of IMGUI test buttons, each sending one AlvaraPromoUnity call when clicked, so
 * the plugin's features can be tried by hand on a device.
 */
using UnityEngine;

public class AlvaraPromoUnity3dPluginsDemo : MonoBehaviour
{

    public Texture Button0;
    public Texture Button1;

    void OnGUI()
    {
    
        // OnGUI can run several times per frame, once per GUI event, and this style and font are
        // rebuilt on every run.
        GUIStyle myButtonStyle = new GUIStyle(GUI.skin.button);
        myButtonStyle.fontSize = 30;
        // Resources.Load finds the font only at Fonts/comic under a Resources folder and returns
        // null otherwise.
        Font fontComic = (Font)Resources.Load("Fonts/comic", typeof(Font));
        myButtonStyle.font = fontComic;
        myButtonStyle.normal.textColor = Color.white;
        myButtonStyle.hover.textColor = Color.white;


        //promo init
        if(GUI.Button(new Rect(40,60,400,60),"promo init",myButtonStyle))
        {
            // GUI.Button returns true only for the click event, so each press sends one call.
            AlvaraPromoUnity.initPromoWithDebug(true);
        }

        //show image-video
        if (GUI.Button(new Rect(40, 150, 400, 60), "show image-video", myButtonStyle))
        {
            AlvaraPromoUnity.presentPromoImageVideo();
        }

        //show icon-title
        if (GUI.Button(new Rect(40, 240, 400, 60), "show icon-title", myButtonStyle))
        {
            AlvaraPromoUnity.showIconTitle();
        }

        //remove icon-title
        if (GUI.Button(new Rect(40, 330, 400, 60), "remove icon-title", myButtonStyle))
        {
            AlvaraPromoUnity.removeIconTitle();
        }

        //show window-video
        if (GUI.Button(new Rect(40, 420, 400, 60), "show window-video", myButtonStyle))
        {
            AlvaraPromoUnity.showWindowVideoViewWithOrigin_X(100, 100, 80, 120, 0.3488889f);
        }

    
        //remove window-video
        if (GUI.Button(new Rect(40, 510, 400, 60), "remove window-video", myButtonStyle))
        {
            AlvaraPromoUnity.removeWindowVideo();
        }

        //open url
        if (GUI.Button(new Rect(40, 600, 400, 60), "open App Url", myButtonStyle))
        {
            AlvaraPromoUnity.openAppUrl();
        }

        //icon-title report
        if (GUI.Button(new Rect(40, 690, 400, 60), "icon-title report", myButtonStyle))
        {
            AlvaraPromoUnity.iconTitleShowReport();
        }

    }

    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }
}
