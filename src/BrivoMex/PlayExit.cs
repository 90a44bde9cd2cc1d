/*
 * Controls the level exit: its rays and trigger turn on only when the model points up relative to
 * the level, and it runs the exit sequence. Begin hands the camera to Outro and, every LateUpdate
 * while Rising, holds the camera at a fixed offset from the model as the retract animation plays.
 * Fly, reached from Event_Animation_Rays, clears the camera target and moves the model toward the
 * camera over FLY_TIME, then calls the callback given to Begin. Events are registered in Awake and
 * removed in OnDestroy.
 */
using UnityEngine;
using System;

namespace BrivoMex
{
	public class PlayExit : MonoBehaviour {
		
		private enum State
		{
			Idle = 0,
			Rising,
			FlyingToCam,
		}
		
		private const string ANIMATION_RAYS_RETRACT = "Exit Rays Retract";
		private const string ANIMATION_RAYS_ACTIVATE = "Exit Rays Activate";
		private const string ANIMATION_RAYS_DEACTIVATE = "Exit Rays Deactivate";
		private const float FLY_TIME = 1f;
		
		public GameObject model;
		private State state;
		private Transform _transform;
		private Vector3 risingOffset;
		private float flyTime;
		private TriggerExit trigger;
		
		private Action __completed;

		void Awake()
		{
			PlayGlobal.exit = this;
			_transform = model.transform;
			trigger = GetComponent<TriggerExit>();
			Events_Set();
		}

		void LateUpdate()
		{
			switch(state)
			{
				case State.Rising:
					// LateUpdate runs after animation has moved the model, so the camera keeps the
					// offset captured in Begin.
					PlayGlobal.camera.transform.position = _transform.position + risingOffset;
					break;
				case State.FlyingToCam:
					Fly_Update();
					break;
			}
		}

		void OnDestroy()
		{
			Events_Clear ();
		}

		public void SetRays(bool pValue)
		{
			// The trigger is updated on every call; the animation restarts only when the ray state
			// changes.
			trigger.active = pValue;
			if (pValue != raysActive)
			{
				raysActive = pValue;
				GetComponent<Animation>().Stop();
				if (raysActive)
				{
					GetComponent<Animation>().Play(ANIMATION_RAYS_ACTIVATE);
					// Sample applies the clip's first frame at once.
					GetComponent<Animation>().Sample();
				}
				else
				{
					GetComponent<Animation>().Play(ANIMATION_RAYS_DEACTIVATE);
					GetComponent<Animation>().Sample();
				}
			}
		}
		
		public void Begin(Action pCallback = null)
		{
			state = State.Rising;
			risingOffset = PlayGlobal.camera.transform.position - _transform.position;
			__completed = pCallback;
			PlayGlobal.camera.Outro(model.transform);
			GetComponent<Animation>().Play(ANIMATION_RAYS_RETRACT);
		}
		
		public void Fly()
		{
			PlayGlobal.camera.Set(null);
			PlayGlobal.camera.mode = PlayCamera.Mode.Idle;
			// Aims 2.5 units below the camera along the model's up axis.
			Vector3 dir = PlayGlobal.camera.transform.position + (_transform.up * -2.5f) - _transform.position;
			float amount = dir.magnitude;
			dir.Normalize();
			positionFrom = _transform.position;
			rotationFrom = _transform.rotation;
			// Stops 1 unit short of that point: with amount 6, the model travels 5.
			positionTo = positionFrom + dir * (amount - 1);
			rotationTo = Quaternion.LookRotation(dir, model.transform.up);
			state = State.FlyingToCam;
		}
		
		private void Fly_Update()
		{
			flyTime += Time.fixedDeltaTime;
			// Once the ratio reaches 1 the end pose is applied, state goes Idle and the callback
			// runs.
			if (flyTime >= FLY_TIME)
			{
				Fly_Lerp(1f);
				state = State.Idle;
				if (__completed != null)
					__completed();
			}
			else
			{
				Fly_Lerp(flyTime/FLY_TIME);
			}
		}
		
		private void Fly_Lerp(float pRatio)
		{
			float value = TweenHelper.Ease(0f, 1f, pRatio, TweenHelper.EaseType.CubicIn);
			_position = Vector3.Slerp(positionFrom, positionTo, value);
			// Rotation uses twice the eased value, capped at 1, so it finishes halfway through the
			// move: eased 0.3 gives 60% of the turn.
			_rotation = Quaternion.Slerp(rotationFrom, rotationTo, Mathf.Min(value * 2, 1f));
			_transform.position = _position;
			_transform.rotation = _rotation;
		}
		
		private Vector3 _position = new Vector3();
		private Quaternion _rotation = new Quaternion();
		private Vector3 positionFrom = new Vector3();
		private Vector3 positionTo = new Vector3();
		private Quaternion rotationFrom = new Quaternion();
		private Quaternion rotationTo = new Quaternion();
	    /// <summary>
	    /// Starts true, so an early SetRays(true) only sets the trigger and plays nothing.
	    /// </summary>
	    private bool raysActive = true;
		
		private void Events_Set()
		{
			EventManager.AddListener("FLIP_COMPLETE", Event_UpdateRays);
			EventManager.AddListener("LEVEL_BEGIN", Event_UpdateRays);
			EventManager.AddListener("LEVEL_UNDO", Event_UpdateRays);
		}
		
		virtual protected void Events_Clear()
		{
			EventManager.RemoveListener("FLIP_COMPLETE", Event_UpdateRays);
			EventManager.RemoveListener("LEVEL_BEGIN", Event_UpdateRays);
			EventManager.RemoveListener("LEVEL_UNDO", Event_UpdateRays);
		}
		
		virtual protected void Event_UpdateRays(object pData)
		{
			// Rays are on only when the model's up lies within about 8 degrees of level up (dot
			// above 0.99).
			SetRays(Vector3.Dot(PlayGlobal.level.orientation.down * -1, _transform.up) > 0.99f);
		}
		
		private void Event_Animation_Rays()
		{
			Fly();
		}
	}
}
