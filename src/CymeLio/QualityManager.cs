using UnityEngine;

namespace CymeLio
{
	/// <summary>
	/// Picks the quality profile in Awake from the screen size and applies it. Profiles are listed
	/// best first; the first whose minScreenSize fits the shorter screen side wins, else the last.
	/// </summary>
	public class QualityManager : MonoBehaviour
	{
		[System.Serializable]
		public class Profile
		{
			public QualityType quality;
			public int minScreenSize;
		}

		public static QualityManager instance;

		public Profile[] profiles;

		protected Profile _profile;

		public Profile profile
		{
			get { return _profile; }
		}

		public int qualitySetting
		{
			get { return _profile.quality.index; }
		}

		protected virtual void Awake()
		{
			instance = this;

			int _screenSize = Mathf.Min(Screen.width, Screen.height);
			_profile = profiles[profiles.Length - 1];

			for (int _i = 0; _i < profiles.Length; _i++)
			{
				if (_screenSize >= profiles[_i].minScreenSize)
				{
					_profile = profiles[_i];
					break;
				}
			}

			Set();
		}

		/// <summary>
		/// Applies the chosen level to the engine's quality settings.
		/// </summary>
		public virtual void Set()
		{
			QualitySettings.SetQualityLevel(qualitySetting, true);
		}
	}
}
