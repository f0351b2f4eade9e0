// Stand-in for the Google Analytics v4 plugin (GoogleAnalyticsV4, global namespace): the
// analytics component that starts a session and sends events; each event is logged and kept.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    // host: every event sent in this process, oldest first, as "category/action/label/value"
    public static readonly List<string> LoggedEvents = new List<string>();

    public void StartSession()
    {
        Debug.Log("GA session started");
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        string hit = eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value;
        LoggedEvents.Add(hit);
        Debug.Log("GA event " + hit);
    }
}
