/*
 * Wraps Unity Analytics for the rest of the game. Awake publishes the component as
 * GlobalReference.analytics and tags the session with the saved player's uid, and other code then
 * sends custom events through Log or LogScene. Init reads GlobalReference.data.player.uid, so
 * player data must exist before this Awake runs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrivoMex
{
	public class AnalyticsManager : MonoBehaviour
	{
		public const string EVENT_PLAY_PASSED = "PLAY_PASSED_";
		private const string EVENT_SCENE = "SCENE";

		public string keyIOS;

		public AnalyticsManager()
		{

		}

		public void Awake()
		{
			GlobalReference.analytics = this;

			this.Init();
		}

		public void Init()
		{
			string vVersion = CymeLio.Global.instance.settings.Variables_Get("BUILD NUMBER");

			// Get a unique user identifier
			UnityEngine.Analytics.Analytics.SetUserId(GlobalReference.data.player.uid);
		}

		/// <summary>
		/// A null pParams is replaced with an empty dictionary, so CustomEvent always receives a
		/// parameter object.
		/// </summary>
		public void Log(string pEvent, Dictionary<string, object> pParams = null)
		{
			if (pParams != null)
			{
				UnityEngine.Analytics.Analytics.CustomEvent(pEvent, pParams);
			}
			else
			{
				UnityEngine.Analytics.Analytics.CustomEvent(pEvent, new Dictionary<string, object>());
			}
		}

		public void LogScene(string pSceneName)
		{
			// The scene name is sent under the key SCENE, which is also the event name.
			var vParams = new Dictionary<string, object>()
			{
				{ EVENT_SCENE, pSceneName }
			};
			UnityEngine.Analytics.Analytics.CustomEvent(EVENT_SCENE, vParams);
		}
	}
}
