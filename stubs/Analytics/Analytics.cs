// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics.CustomEvent).
// Each event is logged with Debug.Log and kept in Analytics.LoggedEvents.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public class CustomEventRecord
    {
        public string eventName;
        public IDictionary<string, object> eventData;
    }

    public static class Analytics
    {
        // Test hook: every custom event sent, in order.
        public static readonly List<CustomEventRecord> LoggedEvents = new List<CustomEventRecord>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            LoggedEvents.Add(new CustomEventRecord { eventName = customEventName, eventData = data });
            var parts = new List<string>();
            foreach (KeyValuePair<string, object> kv in data) parts.Add(kv.Key + "=" + kv.Value);
            Debug.Log("Analytics: CustomEvent " + customEventName + " {" + string.Join(", ", parts) + "}");
        }

        internal static void Reset() { LoggedEvents.Clear(); }
    }
}
