/*
 * Drives a Unity camera each physics step according to its mode: following a target on an orbit
 * built from yaw, pitch and bank about the level's orientation axes, running the intro, briefly
 * showing another transform, free viewing, or banking during a level rotation. Follow_Update
 * computes rotationTo and positionTo and eases the current values toward them by followLerp, while
 * Focus, Flip and the scene-loaded handler copy the goals across to snap. A rotation gesture runs
 * Rotate_Start, then Rotate_By with Rotate_Update each step, then Rotate_Complete. Awake reads
 * intro, so it must already be assigned, and the events registered there are removed in OnDestroy.
 */
using UnityEngine;

namespace BrivoMex
{
	public class PlayCamera : MonoBehaviour {
		
		public enum Mode
		{
			Idle = -1,
			Follow,
			Rotate,
			Intro,
			Target,
			View
		}

		public const float ZOOM = 10;
		private const float FOLLOW_LERP = 0.05f;
		private const float PAUSE = 5f;
		private const float PITCH = -20;
		private const float YAW = -30;
		private const float ELEVATION = 0f;

		/// <summary>
		/// RADIUS.from (10) is the zoom View_End restores; View_Zoom keeps radius within this
		/// range.
		/// </summary>
		private static readonly Range RADIUS = new Range(10f, 30);
		private static readonly Range YAW_RANGE = new Range(-45f, 45f);
		private static readonly Range PITCH_RANGE = new Range(-40f, 20f);
		
		
		[HideInInspector]
		public bool followClamp = true;
		[HideInInspector]
		public float followLerp = FOLLOW_LERP;
		[HideInInspector]
		public Mode mode;
		[HideInInspector]
		public Transform target;
		[HideInInspector]
		public float radius = ZOOM;

		[HideInInspector]
		public Camera localCamera;
		[HideInInspector]
		public Transform _transform;
		private Vector3 position = new Vector3();
		private Vector3 positionTo = new Vector3();
		private Quaternion rotation = new Quaternion();
		private Quaternion rotationTo = new Quaternion();

		[HideInInspector]
		public PlayIntro intro;

		/// <summary>
		/// -1 shows the intro transform, -2 the exit trigger, and 0 or more indexes the jellies
		/// that are not home.
		/// </summary>
		private int viewIndex = -1;
		/// <summary>
		/// Cleared by Interrupt; while false, FixedUpdate moves nothing.
		/// </summary>
		private bool active = true;
		private float yaw = YAW;
		private float pitch = PITCH;

		[HideInInspector]
		public bool flipped;
		[HideInInspector]
		public float bank;
		[HideInInspector]
		public float bankPrevious;
		/// <summary>
		/// Quarter-turn count last broadcast by Rotate_Update, so ROTATE CHANGE fires only when
		/// that count changes.
		/// </summary>
		private int bankDelta;
		
		
		private float pauseTime;
		private float targetTime;
		private float targetTimeTotal;
		private Transform targetPrevious;
		
		private ParticleSystem particlesSplat;
		
		private HistoryTarget_Camera history;
		private EventObject __rotateChange;
		private EventObject __rotateComplete;

		//awake
		public void Awake()
		{
			PlayGlobal.camera = this;
			localCamera = GetComponent<Camera>();
			yaw = YAW + intro.yawOffset;
			history = GetComponent<HistoryTarget_Camera>();
			if (history == null)
				history = gameObject.AddComponent<HistoryTarget_Camera>();
			_transform = this.transform;
			mode = Mode.Idle;
			// Only z comes from the transform; x and y stay zero until Follow_Update or a snap
			// replaces them.
			position.z = _transform.position.z;
			positionTo = position;
			rotationTo = rotation = _transform.rotation;
			Events_Set();
		}

		//update
		public void FixedUpdate()
		{
			if (active)
			{
				switch (mode)
				{
					case Mode.Intro:
						Intro_Update();
						break;
					case Mode.Follow:
						Follow_Update();
						break;
					// Follows the temporary target while counting down to restore the previous
					// one.
					case Mode.Target:
						Follow_Update();
						Target_Update();
						break;
					case Mode.Rotate:
						Rotate_Update();
						break;
					case Mode.View:
						Follow_Update();
						break;
				}
			}
		}

		public void OnDestroy()
		{
			DestroyObject(history);
			Events_Clear();
		}

		public void Set(Transform pTarget, float pZoom = ZOOM)
		{
			target = pTarget;
			radius = pZoom;
		}
		
		/// <summary>
		/// Runs one follow pass, then copies the goals so the camera jumps there with no easing.
		/// </summary>
		public void Focus()
		{
			Follow_Update();
			position = positionTo;
			rotation = rotationTo;
			_transform.position = position;
			_transform.rotation = rotation;
		}
		
		public void SetOrientation(Orientation3D pOrientation)
		{
			_transform.position = position = positionTo = pOrientation.position;
			_transform.rotation = rotation = rotationTo = pOrientation.rotation;
		}
		
		public void Interrupt()
		{
			active = false;
		}
		
		public void Resume()
		{
			active = true;
		}
		
		/// <summary>
		/// Swaps the front and back environment, then snaps the camera to the mirrored yaw.
		/// </summary>
		public void Flip()
		{
			flipped = !flipped;
			PlayGlobal.environment.front.SetActive(!flipped);
			PlayGlobal.environment.back.SetActive(flipped);
			//jellies react to the fact that the level rotated
			PlayGlobal.level.jellies.LookAtReset();
			// First pass snaps rotation, so the second pass builds positionTo from the final
			// forward vector instead of a partly eased one.
			Follow_Update();
			rotation = rotationTo;
			position = positionTo;
			_transform.rotation = rotation;
			_transform.position = position;
			Follow_Update();
			position = positionTo;
			_transform.position = position;
		}
		
		public void Follow_Start()
		{
			mode = Mode.Follow;
		}
		
		private void Follow_Update()
		{
			if (target != null)
			{
				// Yaw turns about level down, pitch about level left, bank about level forward;
				// flipped adds 180, so the default yaw -30 becomes 150.
				rotationTo =  Quaternion.AngleAxis(yaw + (flipped ? 180 : 0), PlayGlobal.level.orientation.down) * Quaternion.AngleAxis(pitch, PlayGlobal.level.orientation.left) * Quaternion.AngleAxis(bank, PlayGlobal.level.orientation.forward);
				// At followLerp 0.05 each step covers 5% of the remaining gap.
				rotation = Quaternion.Lerp(rotation, rotationTo, followLerp);
				_transform.rotation = rotation;
				
				// Puts the camera radius units behind the target along its forward axis; ELEVATION
				// is 0, so the down term adds nothing.
				positionTo = (target.position) + (_transform.forward * radius * -1) + (PlayGlobal.level.orientation.down * ELEVATION);
				position = Vector3.Lerp(position, positionTo, followLerp);
				_transform.position = position;
			}
		}

		/// <summary>
		/// Idle stops FixedUpdate from moving the camera, leaving PlayExit to place it.
		/// </summary>
		public void Outro(Transform pFollow)
		{
			followLerp = 0.3f;
			followClamp = false;
			mode = Mode.Idle;
		}
		
		public void Intro_Init(PlayIntro pIntro)
		{
			intro = pIntro;
		}
		
		public void Intro_Start()
		{
			mode = Mode.Intro;
			intro.Play(this._transform, Intro_Completed);
		}
		
		private void Intro_Update()
		{
			// Called from FixedUpdate, so the intro advances once per physics step.
			intro.ManualUpdate(Time.deltaTime);	
		}
		
		/// <summary>
		/// Reached from the intro's callback or from Intro_Skip.
		/// </summary>
		private void Intro_Completed()
		{
			EventManager.Get("DIALOGS_CLOSE").Call("INTRO");
			PlayGlobal.level.Begin();
			PlayGlobal.ui.View_Open(PlayUIView.Type.Play);
			mode = Mode.Follow;
		}
		
		public void Intro_Skip()
		{
			intro.Stop();
			Intro_Completed();
		}
		
		private void Pause_Start()
		{
			pauseTime = 0f;
		}
		
		private void Pause_Update()
		{
			pauseTime += Time.deltaTime;
			// After PAUSE (5 s) control goes back to following.
			if (pauseTime >= PAUSE)
			{
				Follow_Start();
			}
		}

		public void View_Begin()
		{
			mode = Mode.View;
			intro.RefreshPosition();
			viewIndex = -1;
			// Kept so View_End can return to the gameplay target.
			targetPrevious = target;
			target = intro.transform;
			followLerp = 0.3f;
			PlayGlobal.game.inputAllowPinch = true;
			PlayGlobal.game.inputAllowRotate = false;
			PlayGlobal.ui.View_Open(PlayUIView.Type.View);
		}
		
		public void View_End()
		{
			target = targetPrevious;
			mode = Mode.Follow;
			PlayGlobal.game.inputAllowPinch = false;
			PlayGlobal.game.inputAllowRotate = true;
			// Restores the default angles and the minimum radius changed by View_Rotate and
			// View_Zoom.
			yaw = YAW + intro.yawOffset;
			pitch = PITCH;
			radius = RADIUS.from;
			PlayGlobal.level.jellies.View_Stop();
			PlayGlobal.ui.View_Open(PlayUIView.Type.Play);
		}
		
		public void View_Rotate(float pX, float pY)
		{
			// Drag deltas are scaled by ZOOM: pX 2 moves yaw from -30 to -10 before YAW_RANGE is
			// applied; pitch is inverted, so pY 1 takes -20 to -30.
			yaw = YAW_RANGE.Clamp(yaw + pX * ZOOM);
			pitch = PITCH_RANGE.Clamp(pitch + pY * -ZOOM);
		}
		
		public void View_Zoom(float pValue)
		{	
			// Pinch is inverted and scaled: pValue 10 shrinks radius by 3.
			radius = RADIUS.Clamp(radius + pValue * -0.3f);
		}
		
		/// <summary>
		/// Cycles intro (-1), each non-home jelly (0 to n-1), the exit (-2), then the intro again;
		/// with no exit trigger, -2 falls back to -1, and with no jellies the first call goes
		/// straight to the exit.
		/// </summary>
		public void View_Switch()
		{
			viewIndex++;
			PlayGlobal.level.jellies.View_Stop();
			var jellies = PlayGlobal.level.jellies.stack.FindAll(oFind => oFind.home == false);
			if (viewIndex >= jellies.Count)
				viewIndex = -2;
			if (viewIndex == -2)
			{
				var trigger = PlayGlobal.level.triggers.stack.Find(oFind => oFind is TriggerExit) as TriggerExit;
				if (trigger != null)
					target = trigger.transform;
				else
					viewIndex = -1;
			}
			if (viewIndex == -1)
				target = intro.transform;
			if (viewIndex >= 0)
			{
				target = jellies[viewIndex].transform;
				jellies[viewIndex].FallArrow_SetAll();
			}
		}
		
		public void Target(Transform pTarget, float pTime)
		{
			// A call during an active Target is ignored, so targetPrevious is not overwritten by
			// the temporary target.
			if (mode != Mode.Target)
			{
				targetPrevious = target;
				Set(pTarget, ZOOM);
				targetTime = 0f;
				targetTimeTotal = pTime;
				mode = Mode.Target;
			}
		}
		
		private void Target_Update()
		{
			targetTime += Time.deltaTime;
			if (targetTime >= targetTimeTotal)
			{
				// Zoom returns to ZOOM, not the radius in use before Target.
				Set(targetPrevious, ZOOM);
				targetPrevious = null;
				Follow_Start();
			}
		}
		
		public void Rotate_Start()
		{
			mode = Mode.Rotate;
			bankPrevious = bank;
			bankDelta = 0;
			PlayGlobal.level.SetState(PlayLevel.State.Rotating);
		}
		
		public void Rotate_By(float xValue)
		{
			// Inverted when flipped so the drag direction matches the mirrored view.
			bank += xValue * (flipped ? -1 : 1);
		}

		public void Rotate_Complete()
		{
			PlayGlobal.level.SetState(PlayLevel.State.Play);
			// Example: bankPrevious 0, bank 130 rounds to 90, a delta of 1 quarter turn; if the
			// level refuses the flip, bank returns to its previous value.
			float _bank = Mathf.Round(bank / 90f);
			bank = _bank * 90;
			float bankDelta = bank - bankPrevious;
			bankDelta = Mathf.Round(bankDelta / 90f);
			bool flipBack = PlayGlobal.level.Orientation_Flip_Manual((int)bankDelta);
			if (!flipBack) bank = bankPrevious;
			bankPrevious = bank;
			mode = Mode.Follow;
			__rotateComplete.Call();
		}
		
		public void Rotate_Update()
		{
			// Set directly without easing; the default yaw and pitch are used, not the view-mode
			// values.
			rotation = rotationTo = Quaternion.AngleAxis(bank, PlayGlobal.level.orientation.forward) * Quaternion.AngleAxis(YAW + intro.yawOffset + (flipped ? 180 : 0), Vector3.down) * Quaternion.AngleAxis(PITCH, Vector3.left);
			_transform.rotation = rotation;
			position = positionTo = (target.position) + (_transform.forward * radius * -1) + (_transform.up * ELEVATION);
			_transform.position = position;
			// Example: bank 100 from 0 gives round(1.11) = 1, so crossing each 45-degree midpoint
			// changes the count.
			int bankDelta = (int)Mathf.Round((bank - bankPrevious)/90f);
			if (this.bankDelta != bankDelta)
			{
				this.bankDelta = bankDelta;
				var orientation = Orientation.FromDir(PlayGlobal.level.orientation, this.bankDelta);
				__rotateChange.Call(orientation);
			}
		}
		
		public void Splat(Jelly pJelly)
		{
			// Parented to the camera 2 units ahead, so it stays in view; Splat_Clean expects this
			// to have run first.
			particlesSplat = Instantiate(pJelly.particlesSplat).GetComponent<ParticleSystem>();
			particlesSplat.transform.parent = transform;
			particlesSplat.transform.localPosition = new Vector3(0, 0, 2);
			particlesSplat.transform.localRotation = Quaternion.identity;
		}
		
		public void Splat_Clean()
		{
			particlesSplat.Stop();
			Destroy(particlesSplat.gameObject); 
		}



		public void History_Get(ref HistoryItem_Camera oItem)
		{
			// Stores the settled bank, not one mid-gesture.
			oItem.bank = bankPrevious;
			oItem.target = target;
		}
		
		public void History_Set(HistoryItem_Camera oItem)
		{
			bank = oItem.bank;
			bankPrevious = oItem.bank;
			target = oItem.target;
			mode = Mode.Follow;
		}

		void Events_Set()
		{
			EventManager.AddListener("Scene_Loaded", Events_Loaded);
			__rotateChange = EventManager.RegisterEvent("ROTATE CHANGE");
			__rotateComplete = EventManager.RegisterEvent("ROTATE COMPLETE");
		}

		void Events_Clear()
		{
			// Names must match those in Events_Set.
			EventManager.Remove("ROTATE CHANGE");
			EventManager.Remove("ROTATE COMPLETE");
			EventManager.RemoveListener("Scene_Loaded", Events_Loaded);
		}

		/// <summary>
		/// Same two-pass snap as Flip, so the first frame after loading starts on the final view.
		/// </summary>
		void Events_Loaded(object pData)
		{
			Follow_Update();
			_transform.position = positionTo;
			rotation = _transform.rotation = rotationTo;
			Follow_Update();
			position = _transform.position = positionTo;
			rotation = _transform.rotation = rotationTo;
		}
	}
}
