/*
 * Builds and runs the level map. Make replaces each marker under the dragger's target with a
 * MapButton and a stretched connector to the next marker. It takes each button's state from the
 * player's previous progression and points the avatar and camera at the next level. On the
 * scene-loaded event, after half a second, Progress takes the progression entries added since the
 * last snapshot and saves the new snapshot. Progression then replays those entries as a callback
 * chain: star reveal, drag to the next button, unlock animation, avatar move, short wait,
 * recursion. Level taps work only once Ready has set the Ready state.
 */
using UnityEngine;
using System.Collections.Generic;
using CymeLio.Scenes;
using CymeLio.Dialogs;

namespace BrivoMex
{
	public class MapUI : ScenePart
	{	
		public InputColliderTouchDragger dragger	= null;
		public GameObject sourceLevelButton			= null;
		public GameObject sourceLevelConnector		= null;
		public MapAvatar avatar = null;
		public GameObject foodNotification			= null;
		public InputColliderTouchButton buttonSettings = null;
		public InputColliderTouchButton buttonCafe = null;
		public InputColliderTouchButton buttonShareTheLove = null;
		public InputColliderTouchButton buttonComingSoon = null;
		public TMPro.TextMeshPro textFoodCount = null;

		// Flags
		public enum State { Idle, Animating, Ready }
		/// <summary>
		/// Idle until replay starts or is skipped; Event_Button_Level acts only in Ready.
		/// </summary>
		State state = State.Idle;

	 	List<MapButton> levels		= new List<MapButton>();
		List<tk2dTiledSprite> conectors	= new List<tk2dTiledSprite>();

		MapButton current			= null;

		//_________________________________
	
		protected override void Awake()
		{
			base.Awake();

			if (!loadingParentScene)
			{
				MapGlobal.ui = this;
			}
		}

		void Start()
		{	
			Make();
			// Food gained since the previous snapshot; the notification shows only when this is
			// positive.
			int foodCount = GlobalReference.data.player.food.Count - GlobalReference.data.player.foodPrevious.Count;
			textFoodCount.text = foodCount.ToString();
			foodNotification.SetActive(foodCount > 0);
			Events_Set();
		}

		void OnDestroy()
		{	
			Events_Clear();
			
		}

		void Make()
		{	
			int i;
			MapButton _button 				= null;
			BrivoMex.Data.DataLevel data	= null;
			BrivoMex.Data.DataPlayerProgression dataProgression = null;

			MapButton.State state			= MapButton.State.Locked;
			int index						= 0;

			// Uses the previous progression, so the buttons first show the map as it was before
			// the newest results. When there is no next level, the last level stands in.
			BrivoMex.Data.DataLevel levelNext = GlobalReference.data.player.Progression_Next(GlobalReference.data.player.progressionPrevious);
			levelNext = levelNext == null ? GlobalReference.data.levels.Last() : levelNext;

			Map_ButtonMarker[] buttonStubs = dragger.target.GetComponentsInChildren<Map_ButtonMarker>();
			
			for (i = 0; i < buttonStubs.Length; ++i)
			{
				// A marker name must split into exactly two underscore-separated parts, with the
				// level index second (for example "X_3" gives 3). Otherwise an error is logged and
				// index keeps its earlier value.
				string[] parts = buttonStubs[i].gameObject.name.Split(new char[]{'_'}, System.StringSplitOptions.RemoveEmptyEntries);
				
				if (parts.Length == 2 && int.TryParse(parts[1], out index))
				{
				}
				else
				{
					Debug.LogError(">>> Could not parse level Name: " + buttonStubs[i].gameObject.name);
				}

				_button = GameObject.Instantiate<GameObject>(sourceLevelButton).GetComponent<MapButton>();
				_button.transform.parent = dragger.target.transform;
				_button.transform.localPosition = buttonStubs[i].transform.localPosition;
				// The parsed index is used directly as a position in the levels list.
				data = GlobalReference.data.levels.levels[index];
				dataProgression = GlobalReference.data.player.Progression_FromName(data.name, GlobalReference.data.player.progressionPrevious);
				// Completed if the level has a previous progression entry, Ready if it is the next
				// level, Locked otherwise.
				state = (dataProgression != null) ? MapButton.State.Completed : (levelNext == data ? MapButton.State.Ready : MapButton.State.Locked);
				_button.Set(index, data, state, buttonStubs[i].planet);
				_button.__released += Event_Button_Level;
				levels.Add(_button);

				if (levelNext == data)
				{
					current = _button;
				}

				// Do not create the last connector
				if (i < buttonStubs.Length-1)
				{
					tk2dTiledSprite _connector = GameObject.Instantiate<GameObject>(sourceLevelConnector).GetComponent<tk2dTiledSprite>();
					_connector.transform.parent = dragger.target.transform;

					Vector3 _position = buttonStubs[i].transform.localPosition;
					_position.z = -9;
					_connector.transform.localPosition = _position;

					// Connects both buntons
					Vector3 _delta = buttonStubs[i+1].transform.localPosition - buttonStubs[i].transform.localPosition;

					float _distance = _delta.magnitude;
					// Atan2 gives the connector's rotation in degrees. For a delta of (3,4), the
					// distance is 5 and the angle is about 53.13°, so a 5-wide tiled sprite turned
					// 53° spans the gap.
					float _angle = Mathf.Atan2(_delta.y, _delta.x) / Mathf.PI * 180;

					Vector2 _dimension = _connector.dimensions;
					_dimension.x = _distance;

					_connector.dimensions = _dimension;

					_connector.transform.localEulerAngles = new Vector3(0, 0, _angle);
				}

				// The marker is removed once its position and planet have been copied.
				Destroy(buttonStubs[i].gameObject);
			}

			// Avatar
			avatar.Set(current);

			// Center the camera at our current level
			dragger.Focus(current.transform.localPosition, new Vector3(0, 0, 0));
		}

		public enum ProgressionState
		{
			Idle,
			Completing,
			Flying,
			Focusing
		}

		private List<Data.DataPlayerProgression> progression 	= null;
		BrivoMex.Data.DataLevel progressionNext 				= null;
		private int progressionIndex			= 0;
		private float progressionTime			= 0f;
		private ProgressionState progressionState	= ProgressionState.Idle;
		private MapButton progressionFrom		= null;
		private MapButton progressionTo			= null;

		void Progress()
		{
			// Copies the player's list, so RemoveRange below leaves the stored progression intact.
			progression = new List<Data.DataPlayerProgression>(GlobalReference.data.player.progression.ToArray());

			// Passing null yields the next level after all current progression, used as the final
			// flight target.
			progressionNext = GlobalReference.data.player.Progression_Next(null);

			// Drops the entries already seen: with 5 entries and 3 previous, the 2 newest remain.
			// The previous count must not exceed the current one.
			progression.RemoveRange(0, GlobalReference.data.player.progressionPrevious.Count);

			if (progression.Count > 0)
			{
				state = State.Animating;

				// The new snapshot is saved before animating, so a later Progress call finds
				// nothing new to replay.
				GlobalReference.data.player.Progression_SetPrevious();
				GlobalReference.data.Save();

				Progression();
			}
			else
			{
				Ready ();
			}
		}

		// Called when the user can start interacting with the map
		private void Ready()
		{	
			state = State.Ready;

			BrivoMex.Data.DataLevel levelLastCompleted = GlobalReference.data.player.Progression_GetHighestCompleted();
			
			if (levelLastCompleted != null)
			{
				// The share dialog opens once chapter 0's level at index 8 is the highest
				// completed and seenRate is still false.
				if (!GlobalReference.data.player.seenRate && levelLastCompleted.chapter == 0 && levelLastCompleted.index == 8)
				{
					GlobalReference.dialogs.Open("SHARE");
				}

				if (!GlobalReference.data.player.seenThankYou && GlobalReference.data.levels.Last() == levelLastCompleted)
				{
					MapGlobal.dialogs.Open("THANK YOU");
				}
			}
		}

		MapButton GetMapButton(BrivoMex.Data.DataLevel pData)
		{
			return levels.Find((MapButton oFind) => 
			{
				return oFind.data == pData;
			});
		}

		// Consume all the user progression throw animations
		void Progression()
		{		
			// The && binds tighter than the ||. With a next level, every new entry gets a step.
			// Without one, the last entry is skipped because there is no button to fly to, so 3
			// entries replay indices 0 and 1.
			if (progressionNext != null && progressionIndex < progression.Count || (progressionNext == null && progressionIndex < progression.Count - 1))		// Only on progressing the game
			{
				BrivoMex.Data.DataLevel oLevelData = GlobalReference.data.levels.FromName(progression[progressionIndex].levelName);
				// The first step starts from the button Make marked as current; later steps start
				// from the entry's own level button.
				progressionFrom = (progressionIndex == 0) ? current : GetMapButton(oLevelData);
				// The target is the next entry's level, or, after the last entry, the overall next
				// level.
				progressionTo = (progressionIndex < progression.Count-1) ? GetMapButton(GlobalReference.data.levels.FromName(progression[progressionIndex+1].levelName)) : GetMapButton(progressionNext);

				progressionFrom.State_ReadyToCompleted(() =>
				{	
					
					int i = GlobalReference.data.levels.levels.IndexOf(oLevelData);

					// Completing the final level ends the replay with the thank-you dialog instead
					// of flying on.
					if (i == GlobalReference.data.levels.levels.Count - 1)
					{
						Ready();

						MapGlobal.dialogs.Open("THANK YOU");
					}
					else
					{
						dragger.Animate(progressionTo.transform.localPosition, 1, TweenHelper.EaseType.CubicInOut, false, (pDragger) =>
						{	
							progressionTo.State_LockedToReady(() =>
							{	
								avatar.Animate(progressionTo.transform.localPosition, ()=>
								{
									// Next
									progressionIndex++;
									CymeLio.Global.instance.Wait(0.2f, () =>
									{
										Progression();
									});
								});
							});
						});
					}
				});
			}
			else
			{
				Ready();
			}
		}

		//____________________________________________________________________________

		#region Events

		public void Events_Set()
		{
			buttonSettings.__released += Event_Button_Settings;
			buttonCafe.__released += Event_Button_Cafe;
			buttonShareTheLove.__released += Event_Button_ShareTheLove;
			buttonComingSoon.__released += Event_Button_ComingSoon;
			// Scene_Loaded is what starts progression replay, through Event_Scene_Loaded.
			EventManager.AddListener ("Scene_Loaded", Event_Scene_Loaded);
		}

		void Events_Clear ()
		{
			buttonSettings.__released -= Event_Button_Settings;
			buttonCafe.__released -= Event_Button_Cafe;
			buttonShareTheLove.__released -= Event_Button_ShareTheLove;
			buttonComingSoon.__released -= Event_Button_ComingSoon;
			
			// Level buttons are subscribed in Make, so they are unsubscribed here together with
			// the fixed buttons.
			for (int i = 0; i < levels.Count; ++i)
			{
				levels[i].__released -= Event_Button_Level;
			}
			
			EventManager.RemoveListener ("Scene_Loaded", Event_Scene_Loaded);
		}

		void Event_Scene_Loaded (object pData)
		{	
			// Progression replay starts half a second after the scene has loaded.
			CymeLio.Global.instance.Wait(0.5f, () =>
			{	
				Progress();
			});
		}

		void Event_Button_Level (GameObject pButton)
		{	
			if (state == State.Ready)
			{
				GlobalReference.audio.PlayClip("CLICK", "SFX");

				MapButton _button = pButton.GetComponent<MapButton>();
				BrivoMex.Data.DataLevel data = GlobalReference.data.levels.FromIndex(0, _button.levelIndex);

				BrivoMex.Data.DataPlayerProgression dataProgression = GlobalReference.data.player.Progression_FromName(data.name);
				int totalStars = GlobalReference.data.player.Progression_GetTotalStars();

				// The star lock is checked first: a star-locked level opens the lock dialog, a
				// completed one opens the level dialog, and any other level loads directly.
				if (data.starLock > totalStars)
				{
					MapDialog_Lock diag = MapGlobal.dialogs.Open(MapGlobal.DIALOGS_LOCK) as MapDialog_Lock;

					diag.Set(totalStars, data);
				}
				else if (dataProgression != null)
				{
					MapDialog_Level diag = MapGlobal.dialogs.Open(MapGlobal.DIALOGS_LEVEL) as MapDialog_Level;
					diag.Set(_button.levelIndex);
				}
				else
				{
					GlobalReference.game.LoadLevel(_button.levelIndex);
				}
			}
		}

		void Event_Button_Settings(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			GlobalReference.dialogs.Open("SETTINGS");
		}

		void Event_Button_Cafe(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			GlobalReference.game.Load("Kitchen");
		}

		void Event_Button_ShareTheLove(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			GlobalReference.dialogs.Open("SHARE");
		}

		void Event_Button_ComingSoon(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			MapGlobal.dialogs.Open("THANK YOU");
		}

		#endregion
	}
}
