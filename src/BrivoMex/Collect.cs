/*
 * A level pickup that plays an idle animation from a random offset. When the scene-loaded event
 * fires, it registers with the level's collect manager. On collection it marks itself collected,
 * plays a sound and particles, hides its visual asset and notifies the manager. On destroy it
 * removes its trigger from the level and drops its listener.
 */
using UnityEngine;

namespace BrivoMex
{
	public class Collect : MonoBehaviour 
	{
		public Data.DataCollect.Type		type;
		public Data.DataCollect.Pastry		gem;
		public Data.DataFood.Type			food;
		
		public GameObject					asset;
		public ParticleSystem				particlesCollect;
		public ParticleSystem				particlesSparkel;
		
		public string						animationDefaultName;
		
		[HideInInspector]
		public bool collected;
		
		[HideInInspector]
		public TriggerCollect trigger;
		
		void Awake(){
			// The trigger is cached for the manager, which may remove or disable it when the
			// player already owns this food.
			trigger = GetComponent<TriggerCollect>();
			
			Events_Set();
		}

		// Use this for initialization
		void Start () 
		{
			// The clip starts at a random point within its length, so pickups don't animate in
			// sync. For example, a length of 2 s and a random value of 0.25 start it at 0.5 s.
			asset.GetComponent<Animation>()[animationDefaultName].time = Random.value * asset.GetComponent<Animation>()[animationDefaultName].length;
			asset.GetComponent<Animation>().Play(animationDefaultName);
		}
		
		void OnDestroy(){
			// During teardown the level or its trigger list may already be null, so removal is
			// skipped then.
			if(PlayGlobal.level != null && PlayGlobal.level.triggers != null){
				PlayGlobal.level.triggers.Remove(trigger);
			}
			
			Events_Clear();
		}
		
		//
		// EVENTS
		//
		
		private void Events_Set()
		{
			EventManager.AddListener("Scene_Loaded", Events_Loaded);
		}
		
		private void Events_Clear()
		{
			EventManager.RemoveListener("Scene_Loaded", Events_Loaded);
		}
		
		private void Events_Loaded(object pData)
		{		
			// Registration happens only if a level exists when the scene reports loaded.
			if(PlayGlobal.level != null)
			{
				PlayGlobal.level.collects.Add(this);
			}
		}
		
		public void Event_Collected(Jelly pJelly){
			collected = true;
			
			// Food pickups get a separate sound from pastries and other types.
			if(type == Data.DataCollect.Type.Food){
				GlobalReference.audio.PlayClip("COLLECT SPECIAL", "SFX");
			}else{
				GlobalReference.audio.PlayClip("COLLECT", "SFX");
			}
			
			particlesCollect.Play();
			particlesSparkel.Stop();
			asset.SetActive(false);
			
			// The manager is notified last, after the collected flag is set, so any recount it
			// triggers includes this pickup.
			PlayGlobal.level.collects.Event_Collect_Collected(this);
		}
	}
}
