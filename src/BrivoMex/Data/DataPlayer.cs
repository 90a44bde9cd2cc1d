/*
 * Serializable save record for one player: identity, launch count, volumes, undo and life counts,
 * per-level results, seen tutorials, collected food and one-time flags. SetDefaults fills in a
 * fresh profile. Reset and ResetTutorials wipe data, save through GlobalReference.data and then
 * reload the Splash scene. The progression methods keep one best result per level name and resolve
 * names to DataLevel entries in GlobalReference.data.levels to find the highest completed and next
 * level. progressionPrevious is a snapshot taken by Progression_SetPrevious.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace BrivoMex.Data
{
	[Serializable]
	public class DataPlayer
	{
		/// <summary>
		/// GlobalDialog_Settings uses these volumes as slider ratios and bar-width multipliers.
		/// </summary>
		public const float DEFAULT_VOLUME_FX = 0.80f;
		public const float DEFAULT_VOLUME_MUSIC = 0.50f;
		
		public int launchCount;

		public string name;
		public string fbid;
		public string uid;
		
		public float volumeFX;
		public float volumeMusic;
		
		public int undos;
		public int lives;
		
		public int levelsLoaded;
		
		/// <summary>
		/// The initializers keep the lists non-null even before SetDefaults runs.
		/// </summary>
		public List<DataPlayerProgression> progression = new List<DataPlayerProgression>();
		public List<DataPlayerProgression> progressionPrevious = new List<DataPlayerProgression>();
		
		public List<DataPlayerTutorials> tutorials = new List<DataPlayerTutorials>();
		
		public List<DataFood.Type> food = new List<DataFood.Type>();
		public List<DataFood.Type> foodPrevious = new List<DataFood.Type>();
		
		public bool seenNotifications;
		public bool seenRate;
		public bool seenThankYou;
		
		public DataPlayer()
		{

		}
		
		public void SetDefaults()
		{
			this.name = "Player 1";
			this.fbid = null;
			// This uid is what AnalyticsManager.Init sends as the analytics user id.
			this.uid = MathHelper.UniqueID();

			this.launchCount = 0;
			this.undos = 0;
			this.lives = 0;
			
			this.volumeFX = DEFAULT_VOLUME_FX;
			this.volumeMusic = DEFAULT_VOLUME_MUSIC;
			
			this.levelsLoaded = 0;
			
			this.progression = new List<DataPlayerProgression>();
			this.progressionPrevious = new List<DataPlayerProgression>();
			
			this.tutorials = new List<DataPlayerTutorials>();
			
			this.food = new List<DataFood.Type>();
			this.foodPrevious = new List<DataFood.Type>();
			
			this.seenNotifications = false;
			this.seenRate = false;
			this.seenThankYou = false;
		}
		
		public void Reset()
		{
			// Saving comes before the reload, so the Splash scene reads the cleared profile.
			this.SetDefaults();
			GlobalReference.data.Save();
			
			// Reload game!
			GlobalReference.game.Load("Splash");
		}
		
		public void ResetTutorials()
		{
			// Only the tutorial records are cleared; progression, food and volumes stay.
			this.Tutorials_Reset();
			GlobalReference.data.Save();
			
			// Reload game!
			GlobalReference.game.Load("Splash");
		}

		#region Progression
		/// <summary>
		/// Returns the first entry whose levelName matches, or null when there is none. Passing
		/// progressionPrevious queries the snapshot instead of the current list.
		/// </summary>
		public DataPlayerProgression Progression_FromName(string pLevelName, List<DataPlayerProgression> pProgression = null)
		{
			pProgression = (pProgression == null) ? this.progression : pProgression;
			return pProgression.Find(delegate(DataPlayerProgression oFind) {
				return oFind.levelName == pLevelName;
			});
		}
		
		/// <summary>
		/// Returns true when the record is new or improved. An existing record is replaced only by
		/// a strictly higher star count. Example: with 2 stored stars, a call with 2 stars returns
		/// false and changes nothing, even with a better time. A call with 3 stars overwrites all
		/// five values and returns true.
		/// </summary>
		public bool Progression_Set(string pLevelName, float pTime, int pStars, int pGems, int pMoves, int pUndos)
		{
			bool vReturn = false;
			DataPlayerProgression vProgression = this.Progression_FromName(pLevelName);
			if (vProgression == null)
			{
				vReturn = true;
				
				vProgression = new DataPlayerProgression();
				vProgression.levelName = pLevelName;
				vProgression.time = pTime;
				vProgression.stars = pStars;
				vProgression.gems = pGems;
				vProgression.moves = pMoves;
				vProgression.undos = pUndos;
				this.progression.Add(vProgression);
			}
			else
			{
				if (vProgression.stars < pStars)
				{
					vProgression.stars = pStars;
					vProgression.time = pTime;
					vProgression.gems = pGems;
					vProgression.moves = pMoves;
					vProgression.undos = pUndos;
					vReturn = true;
				}
			}
			
			return vReturn;
		}
		
		/// <summary>
		/// No progress gives levels[0]. Completing the last index gives null, meaning no level is
		/// left. Example: with 10 levels, a highest index of 4 gives levels[5] and a highest index
		/// of 9 gives null. This relies on DataLevel.index matching the level's position in the
		/// levels list.
		/// </summary>
		public DataLevel Progression_Next(List<DataPlayerProgression> pProgression = null)
		{
			pProgression = (pProgression == null) ? this.progression : pProgression;
			DataLevel vReturn = this.Progression_GetHighestCompleted(pProgression);
			
			if (vReturn == null)
			{
				vReturn = GlobalReference.data.levels.levels[0];
			}
			else
			{
				if (vReturn.index == (GlobalReference.data.levels.levels.Count-1))
				{
					vReturn = null;
				}
				else
				{
					vReturn = GlobalReference.data.levels.levels[vReturn.index+1];
				}
			}
			
			return vReturn;
		}
		
		/// <summary>
		/// Resolves every entry through FromName and skips names that match no level. It returns
		/// the level with the largest index, so entry order does not matter. It returns null for an
		/// empty list or when no name resolves.
		/// </summary>
		public DataLevel Progression_GetHighestCompleted(List<DataPlayerProgression> pProgression = null)
		{
			int vHighest = -1;
			DataLevel vLevel;
			DataLevel vReturn = null;
			
			pProgression = (pProgression == null) ? this.progression : pProgression;
			for (int i=0; i < pProgression.Count; i++)
			{
				vLevel = GlobalReference.data.levels.FromName(pProgression[i].levelName);
				if (vLevel != null)
				{
					if (vLevel.index > vHighest)
					{
						vHighest = vLevel.index;
						vReturn = vLevel;
					}
				}
			}
			
			return vReturn;
		}
		
		public void Progression_SetPrevious()
		{
			// Shallow copy: the list is new, but its DataPlayerProgression entries are the same
			// objects as in progression.
			this.progressionPrevious = new List<DataPlayerProgression>(this.progression.ToArray());
		}
		
		/// <summary>
		/// Sums stars over every recorded level; returns 0 when nothing is recorded.
		/// </summary>
		public int Progression_GetTotalStars()
		{
			int vReturn = 0;
			for (int i=0; i < this.progression.Count; i++)
			{
				vReturn += this.progression[i].stars;
			}
			
			return vReturn;
		}
		#endregion
		
		#region Food
		public void Food_Set(DataFood.Type pFood)
		{
			// A food type already owned is ignored, and this overload reports no achievement.
			if (!this.food.Contains(pFood))
			{
				this.food.Add(pFood);
			}
		}
		
		/// <summary>
		/// Each newly added food is also reported as an achievement named by the enum's ToString.
		/// Foods already owned are skipped, including repeats later in the same list.
		/// </summary>
		public void Food_Set(List<DataFood.Type> pFoods)
		{
			for (int i=0; i < pFoods.Count; i++)
			{
				if (!this.food.Contains(pFoods[i]))
				{
					this.food.Add(pFoods[i]);
					GlobalReference.platforms.Achievements_Complete(pFoods[i].ToString());
				}
			}
		}
		#endregion
		
		#region Tutorials
		public DataPlayerTutorials Tutorials_Get(string pLevelName)
		{
			return this.tutorials.Find(delegate(DataPlayerTutorials oFind) {
				return oFind.level == pLevelName;
			});
		}
		
		/// <summary>
		/// True only when the level has an entry and that entry lists the uid.
		/// </summary>
		public bool Tutorials_Contains(string pLevelName, string pUID)
		{
			return (this.tutorials.FindIndex(delegate(DataPlayerTutorials oFind) {
				return oFind.level == pLevelName && oFind.tutorials.Contains(pUID);
			}) >= 0);
		}
		
		/// <summary>
		/// Keeps one DataPlayerTutorials entry per level, created on first use. The input is stored
		/// only for a uid not yet seen, so re-adding a known tutorial keeps the earlier input. Each
		/// level holds just the input from its latest new uid.
		/// </summary>
		public void Tutorials_Add(string pLevelName, string pUID, TutorialInput pInput)
		{
			DataPlayerTutorials vTutorial = this.tutorials.Find(delegate(DataPlayerTutorials oFind) {
				return oFind.level == pLevelName;
			});
			
			if (vTutorial == null)
			{
				vTutorial = new DataPlayerTutorials();
				vTutorial.level = pLevelName;
				vTutorial.tutorials = new List<string>();
				this.tutorials.Add(vTutorial);
			}
			
			if (!vTutorial.tutorials.Contains(pUID))
			{
				vTutorial.tutorials.Add(pUID);
				vTutorial.input = pInput;
			}
		}
		
		public void Tutorials_Reset()
		{
			this.tutorials.Clear();
		}
		#endregion
		
		#region Event
		public void Event_Launch()
		{
			// The count is saved immediately, so it persists even if nothing else saves.
			this.launchCount++;
			GlobalReference.data.Save();
		}
		#endregion
		
		
	}
}
