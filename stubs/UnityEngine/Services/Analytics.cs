// Stand-in for Unity Analytics (UnityEngine.Analytics): CustomEvent keeps each event in Analytics.events and logs it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		// every event sent: name and data (null when sent without data)
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData == null ? null : new Dictionary<string, object>(eventData)));
			string text = "Analytics.CustomEvent: " + customEventName;
			if (eventData != null)
			{
				foreach (KeyValuePair<string, object> e in eventData) text += " " + e.Key + "=" + e.Value;
			}
			Debug.Log(text);
			return AnalyticsResult.Ok;
		}
	}
}
