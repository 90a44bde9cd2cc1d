/*
 * Turns keyboard, touch and gesture input into camera rotation, view panning and zoom, and jelly
 * swipe, tap and double-tap events for the play scene, and starts the level once the scene has
 * loaded. Awake names the scene and registers this object in PlayGlobal, Start registers keys and
 * gestures with InputManager, and each Update routes input by camera mode and level state before
 * ticking a counter that drives the level's SlowUpdate. Touch state (touching, touchSwiping,
 * guestureRotateUsed, touchTime) is shared between the per-frame polling and the gesture
 * callbacks, which can reset it in the middle of a touch. OnDestroy unregisters the keys, gestures
 * and events again.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using CymeLio;
using CymeLio.Scenes;
using CymeLio.Utils;

namespace BrivoMex
{
	public class PlayGame : ScenePart
	{
		/// <summary>
		/// Inspector switches read every frame by Input_Update_Play; inputAllowRotateStart is
		/// applied only once, in Start, through inputAllowRotate.
		/// </summary>
		public bool				inputAllowSwipe				=   true;
		public bool				inputAllowTap				=	true;
		public bool				inputAllowDoubleTap			=	true;
		public bool				inputAllowRotateStart		=	true;
		
		private const string	LEVEL_PREFIX				=	"Play_Level_";
		private const string	LEVEL_SUFFIX				=	"_Game";
		
		private bool			slowUpdateActive			=	true;
		/// <summary>
		/// With slowUpdateThreshold at 3, frames one and two only increment slowUpdateCount and
		/// frame three calls SlowUpdate_Update and resets the count to 0.
		/// </summary>
		private int				slowUpdateCount;
		private int				slowUpdateThreshold			=	3;

		private float			inputKeyRotate;
		private float			inputMouseWheel;

		/// <summary>
		/// In play mode, from stays at the press point, so delta grows with the whole drag; in view
		/// mode, from is moved up every frame, so delta is only that frame's motion.
		/// </summary>
		private RangeVector3	touchDelta					=	new RangeVector3();
		private bool			touching;
		public bool				touchSwiping;
		/// <summary>
		/// Rolling history of the last four press and release times in real seconds, oldest first;
		/// every press and every release pushes one entry.
		/// </summary>
		private float[]			touchTime					=	new float[4];

		/// <summary>
		/// Set when a two-finger rotate begins; it blocks tap, swipe and release handling until no
		/// touches remain.
		/// </summary>
		private bool			guestureRotateUsed			=	false;

		private InputGuestureRotate	guestureRotate;
		private InputGuesturePinch guesturePinch;

		private EventObject		__viewSwipe;
		private EventObject		__viewZoom;

		/// <summary>
		/// Both properties read and write the gesture objects that Input_Set creates in Start, so
		/// they can only be used after Start has run.
		/// </summary>
		public bool inputAllowRotate
		{
			get { return guestureRotate.active; }
			set { guestureRotate.active = value; }
		}

		public bool inputAllowPinch
		{
			get { return guesturePinch.active; }
			set { guesturePinch.active = value; }
		}

		protected override void Awake()
		{
			// For example, "Play_Level_3_Game" becomes "Play_Level_3" and is taken as sceneName;
			// names without the prefix leave sceneName unchanged.
			string loadedLevelName = Application.loadedLevelName.Replace(LEVEL_SUFFIX, string.Empty);
			if (loadedLevelName.Contains(LEVEL_PREFIX))
			{
				sceneName = loadedLevelName;
			}

			base.Awake();

			// Only a scene that is not being loaded as a parent claims PlayGlobal.game and
			// registers the events.
			if (!loadingParentScene)
			{
				PlayGlobal.game = this;
				Events_Set();
			}
		}

		public void Start()
		{
			Input_Set();
			// Must follow Input_Set, because the property writes into guestureRotate, which
			// Input_Set has just created.
			this.inputAllowRotate = this.inputAllowRotateStart;
		}

		public void OnDestroy()
		{
			Input_Clear();
			Events_Clear();
		}

		public void Update()
		{
			Input_Update();
			SlowUpdate();
		}

		private void SlowUpdate()
		{
			if(slowUpdateActive)
			{
				slowUpdateCount++;
				if(slowUpdateCount >= slowUpdateThreshold)
				{
					slowUpdateCount = 0;
					SlowUpdate_Update();
				}
			}
		}

		private void SlowUpdate_Update()
		{
			PlayGlobal.level.SlowUpdate();
		}
		
		private void Begin()
		{
			// Runs 0.1 s after Scene_Loaded; the event and dialog strings match
			// PlayGlobal.EVENT_DIALOGS_OPEN and DIALOGS_INTRO.
			PlayGlobal.ui.Init();
			PlayGlobal.level.jellies.Set(PlayGlobal.level.jellies.jelly);
			PlayGlobal.camera.Focus();

			Shader.WarmupAllShaders();
			EventManager.Get("DIALOGS_OPEN").Call("INTRO");
		}
		
		private static string ScreenShotName(int width, int height) {
			// Builds a path in a Screenshots folder beside the data folder, e.g. screen_1920x1080_
			// followed by the local time to the second.
			return string.Format("{0}/../Screenshots/screen_{1}x{2}_{3}.png", 
				Application.dataPath, width, height, 
				System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
		}
		
		private void Input_Set()
		{
			InputManager.Keys_Add(KeyCode.Escape, null, Input_Key_Esc);
			InputManager.Keys_Add(KeyCode.LeftArrow, Input_Key_Left_Pressed, Input_Key_Left_Released);
			InputManager.Keys_Add(KeyCode.RightArrow, Input_Key_Right_Pressed, Input_Key_Right_Released);
			InputManager.Keys_Add(KeyCode.UpArrow, Input_Key_Up_Pressed, Input_Key_Up_Released);
			InputManager.Keys_Add(KeyCode.DownArrow, Input_Key_Down_Pressed, Input_Key_Down_Released);
			InputManager.Keys_Add(KeyCode.P, Input_Key_Test_Pressed, Input_Key_Test_Released);

			// Both gestures watch touch indices 0 and 1; rotate starts enabled, and pinch stays
			// disabled until inputAllowPinch is set.
			this.guestureRotate = new InputGuestureRotate(new int[] {0, 1}, 0.3f);
			this.guestureRotate.__start += Input_Guesture_Rotate_Start;
			this.guestureRotate.__update += Input_Guesture_Rotate_Update;
			this.guestureRotate.__stop += Input_Guesture_Rotate_Complete;
			this.guestureRotate.active = true;

			this.guesturePinch = new InputGuesturePinch(new int[] {0, 1});
			this.guesturePinch.__start += Input_Guesture_Pinch_Start;
			this.guesturePinch.__update += Input_Guesture_Pinch_Update;
			this.guesturePinch.__stop += Input_Guesture_Pinch_Complete;
			this.guesturePinch.active = false;


			InputManager.Guestures_Add(this.guestureRotate);
			InputManager.Guestures_Add(this.guesturePinch);
		}
		
		private void Input_Clear()
		{
			// Unregistration happens only while Global.instance still exists.
			if(Global.instance != null)
			{
				// Escape was added with a release handler only, so it is removed by key alone.
				InputManager.Keys_Remove(KeyCode.Escape);
				InputManager.Keys_Remove(KeyCode.LeftArrow, Input_Key_Left_Pressed, Input_Key_Left_Released);
				InputManager.Keys_Remove(KeyCode.RightArrow, Input_Key_Right_Pressed, Input_Key_Right_Released);
				InputManager.Keys_Remove(KeyCode.UpArrow, Input_Key_Up_Pressed, Input_Key_Up_Released);
				InputManager.Keys_Remove(KeyCode.DownArrow, Input_Key_Down_Pressed, Input_Key_Down_Released);
				InputManager.Keys_Remove(KeyCode.P, Input_Key_Test_Pressed, Input_Key_Test_Released);

				
				InputManager.Guestures_Remove(this.guestureRotate);
				InputManager.Guestures_Remove(this.guesturePinch);
			}
		}
		
		private void Input_Update()
		{
			// View camera mode takes precedence; otherwise touches are handled only while the
			// level is in Play or Rotating.
			if(PlayGlobal.camera.mode == PlayCamera.Mode.View)
			{
				Input_Update_View();
			}
			else if(PlayGlobal.level.state == PlayLevel.State.Play ||
			        PlayGlobal.level.state == PlayLevel.State.Rotating )
			{
				Input_Update_Play();	
			}
		}
		
		private void Input_Update_Play()
		{
			if(inputKeyRotate != 0)
			{
				// inputKeyRotate is non-zero only while Down is held, turning the camera at -20
				// per second.
				PlayGlobal.camera.Rotate_By(inputKeyRotate * Time.deltaTime);	
			}
			
			// A touch starts only when no 3D collider took the tap, the camera is not rotating and
			// no rotate gesture owns the current fingers.
			if(!touching && PlayGlobal.camera.mode != PlayCamera.Mode.Rotate && InputHelper.Tap_Pressed() && !InputManager.colliderWasHit && !this.guestureRotateUsed)
			{
				touching = true;
				touchSwiping = false;
				Input_Touch_TimeAdd();
				touchDelta.from = InputHelper.Tap_Position();
			}
			
			if(touching && PlayGlobal.camera.mode == PlayCamera.Mode.Follow && inputAllowSwipe && !touchSwiping && !guestureRotateUsed)
			{
				touchDelta.to = InputHelper.Tap_Position();
				
				// Dividing pixels by DPI gives inches: at 160 DPI the drag must exceed 64 pixels
				// (0.4 inch) to count as a swipe.
				if(touchDelta.delta.magnitude / PlayGlobal.DPI > PlayGlobal.INPUT_SWIPE_MIN_DISTANCE)
				{
					touchSwiping = true;
				}
			}
			
			// Once swiping, the unit direction from the press point is sent to the selected jelly
			// every frame until release.
			if(touchSwiping && PlayGlobal.camera.mode == PlayCamera.Mode.Follow)
			{
				touchDelta.to = InputHelper.Tap_Position();
				
				if(PlayGlobal.level.jellies.jelly)
				{
					PlayGlobal.level.jellies.jelly.Event_Touch_Swipe(touchDelta.unit);
				}
			}
			
			// The release pushes a second timestamp, so touchTime[3] is this release and
			// touchTime[1] is the previous release.
			if(touching && PlayGlobal.camera.mode == PlayCamera.Mode.Follow && InputHelper.Tap_Released() && !this.guestureRotateUsed)
			{
				touching = false;
				Input_Touch_TimeAdd();
				if(!touchSwiping)
				{
					// Releases at 10.0 s and 10.3 s differ by 0.3, under INPUT_DOUBLETAP_TIME of
					// 0.5, so this counts as a double tap.
					if(touchTime[3] - touchTime[1] < PlayGlobal.INPUT_DOUBLETAP_TIME && inputAllowDoubleTap)
					{
						if(PlayGlobal.level.jellies.jelly)
						{
							PlayGlobal.level.jellies.jelly.Event_Touch_DoubleTap();
						}
						
						// Zeroing the history means a third quick tap measures against 0 and is
						// not taken as another double tap.
						Input_Touch_TimeReset();
					}
					else
					{
						if(touchTime[1] - touchTime[0] < PlayGlobal.INPUT_TAP_TIME && inputAllowTap)
						{
							Jelly jelly = PlayGlobal.level.jellies.Input_CollisionCheck();
							if(jelly && jelly.Event_Touch_Tap())
							{
								
							}
						}
					}
				}
				
				touchSwiping = false;
			}


			// When no fingers are down, the rotate lock and any swipe are cleared, ready for the
			// next touch.
			if(Input.touchCount == 0)
			{
				if(this.guestureRotateUsed)
				{
					this.guestureRotateUsed = false;
				}
				if(touchSwiping)
				{
					touchSwiping = false;
				}
			}
		}

		private Vector3 _touchFrom;
		private Vector3 _touchTo;
		
		private void Input_Update_View()
		{
			// In view mode both touch ends start at the press point, so the first frame produces
			// no rotation.
			if(InputHelper.Tap_Pressed() && !InputManager.colliderWasHit)
			{
				touching = true;

				InputHelper.Tap_Position(ref this._touchFrom);
				this.touchDelta.from = this.touchDelta.to = this._touchFrom;
			}
			
			// Release is checked before the drag block, so the frame that fires the view swipe
			// event applies no further rotation.
			if(touching && InputHelper.Tap_Released())
			{
				touching = false;
				__viewSwipe.Call();
			}
			
			if(touching)
			{
				// Moving to the previous position makes each frame rotate the view only by that
				// frame's finger motion.
				this.touchDelta.from = this.touchDelta.to;
				
				InputHelper.Tap_Position(ref this._touchTo);
				this.touchDelta.to = this._touchTo;

				this._touchFrom = this.touchDelta.from;
				this._touchTo = this.touchDelta.to;


				//z position
				this._touchFrom.z = this._touchTo.z = PlayGlobal.camera._transform.position.z;
				this._touchTo = PlayGlobal.camera.localCamera.ScreenToWorldPoint(this._touchTo);
				this._touchFrom = PlayGlobal.camera.localCamera.ScreenToWorldPoint(this._touchFrom);


				//rotate view.
				this._touchTo = PlayGlobal.level.orientation.matrix * this._touchTo;
				this._touchFrom = PlayGlobal.level.orientation.matrix * this._touchFrom;


				// The sign is inverted when the orientation's down index is 0, and the vertical
				// part is inverted again when the camera is flipped.
				float dir = PlayGlobal.level.orientation.downIndex == 0 ? -1 : 1;
				PlayGlobal.camera.View_Rotate( (this._touchTo.x - this._touchFrom.x) * dir, (this._touchTo.y - this._touchFrom.y) * dir * (PlayGlobal.camera.flipped ? -1 : 1));
			}
		}
		
		/// <summary>
		/// Drops the current touch and swipe and releases the rotate lock, so the next press starts
		/// fresh.
		/// </summary>
		public void Input_Flush()
		{
			touching = false;
			touchSwiping = false;

			this.guestureRotateUsed = false;
		}
		
		private void Input_Key_Esc()
		{
			Application.Quit();
		}
		
		private void Input_Key_Space()
		{
		}
		
		private void Input_Key_Left_Pressed()
		{
			// The arrow and P keys start a rotation only in Play and finish it on release only in
			// Rotating; Left, Right and Up turn by -90, 90 and 180 degrees.
			if(this.inputAllowRotate && PlayGlobal.level.state == PlayLevel.State.Play)
			{
				PlayGlobal.camera.Rotate_Start();
				PlayGlobal.camera.Rotate_By(-90);
			}
		}
		
		private void Input_Key_Left_Released()
		{
			if(this.inputAllowRotate && PlayGlobal.level.state == PlayLevel.State.Rotating)
			{
				PlayGlobal.camera.Rotate_Complete();
			}
		}
		
		private void Input_Key_Right_Pressed()
		{
			if(this.inputAllowRotate && PlayGlobal.level.state == PlayLevel.State.Play)
			{
				PlayGlobal.camera.Rotate_Start();
				PlayGlobal.camera.Rotate_By(90);
			}
		}
		
		private void Input_Key_Right_Released()
		{
			if(this.inputAllowRotate && PlayGlobal.level.state == PlayLevel.State.Rotating)
			{
				PlayGlobal.camera.Rotate_Complete();
			}
		}
		
		private void Input_Key_Up_Pressed()
		{
			if(this.inputAllowRotate && PlayGlobal.level.state == PlayLevel.State.Play)
			{
				PlayGlobal.camera.Rotate_Start();
				PlayGlobal.camera.Rotate_By(180);
			}
		}
		
		private void Input_Key_Up_Released()
		{
			if(this.inputAllowRotate && PlayGlobal.level.state == PlayLevel.State.Rotating)
			{
				PlayGlobal.camera.Rotate_Complete();
			}
		}
		
		private void Input_Key_Down_Pressed()
		{
			if(this.inputAllowRotate && PlayGlobal.level.state == PlayLevel.State.Play)
			{
				PlayGlobal.camera.Rotate_Start();
				// Instead of a fixed turn, Down sets a rate that Input_Update_Play applies each
				// frame until release.
				inputKeyRotate = -20;
			}
		}
		
		private void Input_Key_Down_Released()
		{
			if(this.inputAllowRotate && PlayGlobal.level.state == PlayLevel.State.Rotating)
			{
				inputKeyRotate = 0;
				PlayGlobal.camera.Rotate_Complete();
			}
		}
		
		private void Input_Key_Test_Pressed()
		{
			if(this.inputAllowRotate && PlayGlobal.level.state == PlayLevel.State.Play)
			{
				PlayGlobal.camera.Rotate_Start();
				PlayGlobal.camera.Rotate_By(0);
			}
		}
		
		private void Input_Key_Test_Released()
		{
			if(this.inputAllowRotate && PlayGlobal.level.state == PlayLevel.State.Rotating)
			{
				PlayGlobal.camera.Rotate_Complete();
			}
		}
		
		private void Input_Touch_TimeAdd()
		{
			// Shifts every entry one slot towards index 0, dropping the oldest, then writes the
			// current real time into the last slot.
			for(int i = 1; i < touchTime.Length; i++)
			{
				touchTime[i - 1] = touchTime[i];
			}
			
			touchTime[touchTime.Length - 1] = Time.realtimeSinceStartup;
		}
		
		private void Input_Touch_TimeReset()
		{
			for(int i = 0; i < touchTime.Length; i++)
			{
				touchTime[i] = 0;
			}
		}

		private void Input_Guesture_Rotate_Start(InputGuesture pGuesture)
		{
			// The rotate gesture is cancelled unless the level is in Play and no jelly is busy;
			// when accepted, it clears touch state and locks taps and swipes out.
			if(PlayGlobal.level.state == PlayLevel.State.Play && !PlayGlobal.level.jellies.busy)
			{
				PlayGlobal.camera.Rotate_Start();
				Input_Flush();
				
				this.guestureRotateUsed = true;
			}
			else
			{
				pGuesture.Cancel();
			}
		}
		
		private void Input_Guesture_Rotate_Update(InputGuesture pGuesture)
		{
			// The camera turns by twice the finger angle change, in the opposite direction.
			PlayGlobal.camera.Rotate_By(this.guestureRotate.angleDelta * -2f);
		}

		private void Input_Guesture_Rotate_Complete(InputGuesture pGuesture)
		{
			PlayGlobal.camera.Rotate_Complete();
		}

		private void Input_Guesture_Pinch_Start(InputGuesture pGuesture)
		{
			// Stops any view drag, so pinching does not also rotate the view.
			this.touching = false;
		}

		private void Input_Guesture_Pinch_Update(InputGuesture pGuesture)
		{
			PlayGlobal.camera.View_Zoom(this.guesturePinch.delta);
		}

		private void Input_Guesture_Pinch_Complete(InputGuesture pGuesture)
		{
			__viewZoom.Call();
		}

		private void Events_Set()
		{
			// The returned objects are kept so Input_Update_View and the pinch callback can raise
			// these events.
			__viewSwipe = EventManager.RegisterEvent(PlayGlobal.EVENT_UI_VIEW_SWIPE);
			__viewZoom	= EventManager.RegisterEvent(PlayGlobal.EVENT_UI_VIEW_ZOOM);
			EventManager.AddListener("Scene_Loaded", Events_Loaded);
		}
		
		private void Events_Clear()
		{
			EventManager.Remove(PlayGlobal.EVENT_UI_VIEW_SWIPE);
			EventManager.Remove(PlayGlobal.EVENT_UI_VIEW_ZOOM);
			EventManager.RemoveListener("Scene_Loaded", Events_Loaded);
		}
		
		private void Events_Loaded(object pData)
		{
			// Begin is deferred by 0.1 s after the scene-loaded notification.
			Global.instance.Wait(0.1f, () => {
				Begin();
			}, true);
		}
	}
}
