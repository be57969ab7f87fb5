/* Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics, used by src/Stats.cs): prints each
 * custom event with its parameters. */
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            StringBuilder line = new StringBuilder("Analytics: event " + customEventName + " {");
            if (eventData != null)
            {
                bool first = true;
                foreach (KeyValuePair<string, object> item in eventData)
                {
                    line.Append(first ? "" : ", ").Append(item.Key).Append(": ").Append(item.Value);
                    first = false;
                }
            }
            line.Append("}");
            // Only logs and returns Ok; Unity's version sends the event and can return failure
            // results.
            Debug.Log(line.ToString());
            return AnalyticsResult.Ok;
        }
    }
}
