// Stand-in for the Google Analytics plugin component (GoogleAnalyticsV4, global namespace).
// Each event is logged with Debug.Log and kept in GoogleAnalyticsV4.LoggedEvents.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public class EventRecord
    {
        public string category;
        public string action;
        public string label;
        public long value;
    }

    // Test hook: every event sent through any GoogleAnalyticsV4 component, in order.
    public static readonly List<EventRecord> LoggedEvents = new List<EventRecord>();

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        LoggedEvents.Add(new EventRecord { category = eventCategory, action = eventAction, label = eventLabel, value = value });
        Debug.Log("GoogleAnalyticsV4: LogEvent " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
    }

    internal static void Reset() { LoggedEvents.Clear(); }
}
