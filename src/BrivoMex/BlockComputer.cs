/*
 * A block that a Jelly_Brain can take control of. Activate starts the activity lights and
 * animation, stores the brain and registers a touch handler on the block's collider, so that
 * touching the block calls the brain's Special. Deactivate stops the effects and removes the
 * handler, and OnDestroy also removes it. Execute works apart from that cycle: it points the
 * camera at the configured target, then runs each trigger action with this block's GameObject.
 * Activate must come before any touch, because the handler uses the stored brain.
 */
using UnityEngine;

namespace BrivoMex
{
	public class BlockComputer : Block
	{	
		[System.Serializable]
		public class CameraTarget
		{
			public float time = 0;
			public Transform target = null;
		}

		public BlockComputer_Data data;

		// Cached
		public ParticleSystem activityLights = null;
		public Animation activityAnimation = null;

		private Jelly_Brain brain = null;
		InputColliderTouch touch = null;

		//_________________________________
		
		public override void Start()
		{
			base.Start();
		}

		void OnDestroy()
		{
			Events_Clear();
		}
		
		public void Execute()
		{
			// The camera is moved only when a positive time and a target are both set; the actions
			// run either way.
			if (data.cameraTarget.time > 0 && data.cameraTarget.target != null)
			{
				PlayGlobal.camera.Target(data.cameraTarget.target, data.cameraTarget.time);
			}

			for (int i = 0; i < data.actions.Length; ++i)
			{
				data.actions[i].Execute(gameObject);
			}
		}

		public void Activate(Jelly_Brain pBrain)
		{	
			activityLights.Play();
			activityAnimation.Play();
			
			brain = pBrain;

			Events_Set();
		}
		
		public void Deactivate()
		{
			activityLights.Stop();
			activityAnimation.Stop();

			Events_Clear();
		}

		#region Control

		void Events_Set()
		{
			touch = InputManager.Collider_Add (GetComponent<Collider>(), null, PlayGlobal.camera.localCamera, Events_Action);
		}
		
		void Events_Clear()
		{
			InputManager.Collider_Remove(touch);
		}
		
		/// <summary>
		/// Reached only through the touch registered in Events_Set, so brain has been set by
		/// Activate.
		/// </summary>
		void Events_Action ()
		{
			brain.Special();
		}

		#endregion
	}
}
