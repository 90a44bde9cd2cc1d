// Stand-in for UnityEngine.Analytics (the legacy Analytics API): the user id and each custom event are written to the log.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		NotInitialized,
		AnalyticsDisabled,
		TooManyItems,
		SizeLimitReached,
		TooManyRequests,
		InvalidData,
		UnsupportedPlatform
	}

	public static class Analytics
	{
		private static string s_UserId;

		public static AnalyticsResult SetUserId(string userId)
		{
			s_UserId = userId;
			Debug.Log("Analytics: user " + userId);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			List<string> _pairs = new List<string>();
			foreach (KeyValuePair<string, object> _p in eventData) _pairs.Add(_p.Key + "=" + _p.Value);
			Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", _pairs) + "} user " + s_UserId);
			return AnalyticsResult.Ok;
		}
	}
}
