// Stand-ins for the Flurry and GameAnalytics SDKs: each event is only logged.
using UnityEngine;

namespace TORVONO
{
    public class FlurryAnalytics
    {
        public static FlurryAnalytics Instance = new FlurryAnalytics();

        public void LogEvent(string eventName)
        {
            Debug.Log("Flurry event: " + eventName);
        }
    }
}

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics design event: " + eventName + " " + eventValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
