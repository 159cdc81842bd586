// Stand-in for the promo plugin's icon-title view manager: keeps and logs the content it is given.
using UnityEngine;

public class PromoteHTManager : MonoBehaviour
{
    public static PromoteHTManager Instances;

    public string Content;

    void Awake()
    {
        Instances = this;
    }

    public void ParsingCallback(string content)
    {
        Content = content;
        Debug.Log("PromoteHTManager content: " + content);
    }
}
