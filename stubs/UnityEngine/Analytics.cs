// Stand-in for Unity Analytics (UnityEngine.Analytics): events are accepted and dropped.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
        }
    }
}
