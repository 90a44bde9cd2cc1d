using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using BrivoMex.Data;
using Prime31;

namespace BrivoMex.Platforms
{
	public class PlatformServices : MonoBehaviour 
	{
		// Global leaderboard
		public const string LEADERBOARD_MAIN = "PROGRESSION";
		
		// Each leaderboard model the leaderboards that are used on the platforms
		[System.Serializable]
		public class DataLeaderboard
		{
			public string uid;
			public List<DataLeaderboardPlatform> platforms = new List<DataLeaderboardPlatform>();
		}

		[System.Serializable]
		public class DataLeaderboardPlatform
		{
			public Platform platform;
			public string leaderboardID;
		}

		// Which platform it's currently using
		Platform platform;

		// Leaderboard setup
		public List<DataLeaderboard> leaderboards = new List<DataLeaderboard>();

		// Google achievement IDs
		static readonly Dictionary<string, string> GOOGLE_ACHIEVEMENTS = new Dictionary<string, string>()
		{
				{ DataFood.Type.ProtonPie.ToString(), "GOOGLE_ACHIEVEMENT_ID_PROTON_PIE"},
				{ DataFood.Type.PlanetaryPretzel.ToString(), "GOOGLE_ACHIEVEMENT_ID_PLANETARY_PRETZEL"},
				{ DataFood.Type.TemporalTimeTart.ToString(), "GOOGLE_ACHIEVEMENT_ID_TEMPORAL_TIME_TART"},
				{ DataFood.Type.CrabNebulaCroissant.ToString(), "GOOGLE_ACHIEVEMENT_ID_CRAB_NEBULA_CROISSANT"},
				{ DataFood.Type.QuantumCoffee.ToString(), "GOOGLE_ACHIEVEMENT_ID_QUANTUM_COFFEE"},
				{ DataFood.Type.IntergalacticIceCreamSunday.ToString(), "GOOGLE_ACHIEVEMENT_ID_INTERGALACTIC_ICE_CREAM_SUNDAY"},
				{ DataFood.Type.CometCupcake.ToString(), "GOOGLE_ACHIEVEMENT_ID_COMET_CUPCAKE"},
				{ DataFood.Type.WormholeWaffles.ToString(), "GOOGLE_ACHIEVEMENT_ID_WORMHOLE_WAFFLES"},
				{ DataFood.Type.TerrestrialTruffles.ToString(), "GOOGLE_ACHIEVEMENT_ID_TERRESTRIAL_TRUFFLES"},
				{ DataFood.Type.TitanTentacleTiramisu.ToString(), "GOOGLE_ACHIEVEMENT_ID_TITAN_TENTACLE_TIRAMISU"},
				{ DataFood.Type.LunarCheesecake.ToString(), "GOOGLE_ACHIEVEMENT_ID_LUNAR_CHEESECAKE"},
				{ DataFood.Type.MilkywayShake.ToString(), "GOOGLE_ACHIEVEMENT_ID_MILKYWAY_SHAKE"},
				{ DataFood.Type.ConstellationCake.ToString(), "GOOGLE_ACHIEVEMENT_ID_CONSTELLATION_CAKE"},
				{ DataFood.Type.SolarSouffle.ToString(), "GOOGLE_ACHIEVEMENT_ID_SOLAR_SOUFFLE"},
				{ DataFood.Type.PulsarParfait.ToString(), "GOOGLE_ACHIEVEMENT_ID_PULSAR_PARFAIT"},
				{ DataFood.Type.BigBangBread.ToString(), "GOOGLE_ACHIEVEMENT_ID_BIG_BANG_BREAD"},
				{ DataFood.Type.PlutonianPopsicle.ToString(), "GOOGLE_ACHIEVEMENT_ID_PLUTONIAN_POPSICLE"},
				{ DataFood.Type.ChocolateCraterCake.ToString(), "GOOGLE_ACHIEVEMENT_ID_CHOCOLATE_CRATER_CAKE"},
				{ DataFood.Type.IceCreamAntimatterSandwich.ToString(), "GOOGLE_ACHIEVEMENT_ID_ICE_CREAM_ANTIMATTER_SANDWICH"},
				{ DataFood.Type.BlackDoughnutHoles.ToString(), "GOOGLE_ACHIEVEMENT_ID_BLACK_DOUGHNUT_HOLES"}
		};

		// Marketplace URLs
		public List<PlatformProperty> marketplaceURLs = new List<PlatformProperty>();

		public bool authenticated { get { return Social.localUser.authenticated; } }
		List<IAchievement> achievements = new List<IAchievement>();

		void Awake()
		{
			GlobalReference.platforms = this;

			Init();
		}

		void Start()
		{
			this.Authenticate();
		}

		// Initialize the platforms service API
		void Init()
		{
			this.platform = Platform.GooglePlay;

			// Init google
			#if UNITY_ANDROID
			GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
				.Build();

			GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);

			// Lets GPG output debugging for achievment call back codes.
			GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
			GooglePlayGames.PlayGamesPlatform.Activate();
			#endif
		}

		// Authenticate into the platform
		void Authenticate()
		{
			Social.localUser.Authenticate(Event_Authentication_Complete);
		}

		// Parse a property from a property list
		public string ParseProperty(List<PlatformProperty> pProperties)
		{
			string rProperty = null;
			int index = pProperties.FindIndex( oFind => oFind.platform == platform);
			if(index >= 0)
			{
				rProperty = pProperties[index].property;
			}

			return rProperty;
		}

		// Report achievement
		public void Achievements_Complete(string pAchievementID)
		{
			pAchievementID = GOOGLE_ACHIEVEMENTS[pAchievementID];

			// report if we havnt already done so
			IAchievement rAchievement = achievements.Find( oFind => oFind.id == pAchievementID);
			if(rAchievement == null || rAchievement.completed == false) 
				Social.ReportProgress(pAchievementID, 100.0f, Event_Achievement_Progress_Complete);

		}
			
		// Show the achievements list
		public void Achievements_Show()
		{
			if(authenticated)
				Social.ShowAchievementsUI();
			else
				Authenticate();
		}

		// Set a leaderboard score
		public void Leaderboards_Set(string pLeaderboard, long pScore)
		{
			if(authenticated)
			{
				DataLeaderboard rLeaderboard = leaderboards.Find( oFind => oFind.uid == pLeaderboard);
				DataLeaderboardPlatform rPlatformLeaderboard = rLeaderboard.platforms.Find( oFind => oFind.platform == platform);
				Social.ReportScore(pScore, rPlatformLeaderboard.leaderboardID, Event_Leaderboard_Complete);
			}
			else 
				Authenticate();
		}
			
		// Show the leaderboards list
		public void Leaderboards_Show()
		{
			if(authenticated)
				Social.ShowLeaderboardUI();
			else
				Authenticate();
		}
			
		// Authentication callback event
		void Event_Authentication_Complete(bool pSuccess)
		{
			if(pSuccess)
			{
				Debug.Log ("GAME SERVICES: Authenticated, checking achievements");

				// Request loaded achievements, and register a callback for processing them
				Social.LoadAchievements(Event_Achievements_Loaded);
			}
			else
				Debug.Log ("GAME SERVICES: Failed to authenticate");
		}

		// Achievements loaded callback event
		void Event_Achievements_Loaded(IAchievement[] pAcheivements)
		{
			if (pAcheivements.Length == 0)
			{
				Debug.Log ("Error: no achievements found");
			}
			else
			{
				Debug.Log ("Got " + pAcheivements.Length + " achievements");

				for(int i = 0; i < pAcheivements.Length; i++)
				{
					// Do we already have this achievement? we can just update the completitoin percentage for our internal state
					IAchievement rAchievement = achievements.Find( oFind => oFind.id == pAcheivements[i].id);
					if(rAchievement != null)
						rAchievement.percentCompleted = rAchievement.percentCompleted > pAcheivements[i].percentCompleted ? rAchievement.percentCompleted : pAcheivements[i].percentCompleted; 
					else
						achievements.Add(pAcheivements[i]);
				}
			}
		}


		// Progress logged callback, can be used to track events
		void Event_Achievement_Progress_Complete(bool pSuccess)
		{
			Debug.Log ("Achievement Logged Callback. Success = " + pSuccess);
		}

		// Score posted callback, can be used to track events
		void Event_Leaderboard_Complete(bool pSuccess)
		{
			Debug.Log ("Post Score. Success = " + pSuccess);
		}
	}
}
