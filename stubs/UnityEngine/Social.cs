// Stand-in for UnityEngine.Social and the UnityEngine.SocialPlatforms interfaces: a local user who signs in, with achievements and scores kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Debug.Log("Social: local user signed in");
				if (callback != null) callback(true);
			}
		}

		private class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100.0; } }
		}

		private static LocalUser s_User = new LocalUser();
		private static Dictionary<string, double> s_Progress = new Dictionary<string, double>();
		private static Dictionary<string, List<long>> s_Scores = new Dictionary<string, List<long>>();

		public static ILocalUser localUser { get { return s_User; } }

		// Host-facing: signs the user out and forgets achievements and scores.
		public static void Reset()
		{
			s_User = new LocalUser();
			s_Progress.Clear();
			s_Scores.Clear();
		}

		// Keeps the highest progress reported for the achievement; fails while the user is not signed in.
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool _ok = s_User.authenticated;
			if (_ok)
			{
				double _old;
				s_Progress.TryGetValue(achievementID, out _old);
				s_Progress[achievementID] = Math.Max(_old, progress);
			}
			if (callback != null) callback(_ok);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			bool _ok = s_User.authenticated;
			if (_ok)
			{
				if (!s_Scores.ContainsKey(board)) s_Scores[board] = new List<long>();
				s_Scores[board].Add(score);
			}
			if (callback != null) callback(_ok);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			List<IAchievement> _list = new List<IAchievement>();
			foreach (KeyValuePair<string, double> _p in s_Progress)
			{
				_list.Add(new Achievement { id = _p.Key, percentCompleted = _p.Value });
			}
			callback(_list.ToArray());
		}

		/// <summary>
		/// Only logs the stored progress here, where Unity opens the platform's achievements
		/// interface.
		/// </summary>
		public static void ShowAchievementsUI()
		{
			List<string> _lines = new List<string>();
			foreach (KeyValuePair<string, double> _p in s_Progress) _lines.Add(_p.Key + " " + _p.Value + "%");
			Debug.Log("Social: achievements [" + string.Join(", ", _lines) + "]");
		}

		/// <summary>
		/// Only logs the stored scores here, where Unity opens the platform's leaderboard
		/// interface.
		/// </summary>
		public static void ShowLeaderboardUI()
		{
			List<string> _lines = new List<string>();
			foreach (KeyValuePair<string, List<long>> _s in s_Scores) _lines.Add(_s.Key + ": " + string.Join(" ", _s.Value));
			Debug.Log("Social: leaderboards [" + string.Join(", ", _lines) + "]");
		}
	}
}
