// Stand-in for the Unity engine (UnityEngine.Analytics): custom events are written to the log.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			StringBuilder sb = new StringBuilder("Analytics event " + customEventName + ":");
			if (eventData != null)
				foreach (KeyValuePair<string, object> pair in eventData) sb.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
			Debug.Log(sb.ToString());
			// Always Ok here, which only logs; Unity's can return failure results.
			return AnalyticsResult.Ok;
		}
	}
}
