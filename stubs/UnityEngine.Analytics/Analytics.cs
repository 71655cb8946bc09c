// Stand-in for UnityEngine.Analytics (prints each custom event instead of sending it).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            string data = eventData == null ? "" : " " + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value));
            Console.WriteLine("[Analytics] " + customEventName + data);
            // Always Ok here, whereas Unity's call can also report errors such as an uninitialised
            // or disabled service.
            return AnalyticsResult.Ok;
        }
    }
}
