/*
 * A map button for one level, showing one of three looks (Locked, Ready, Completed), each a child
 * object, along with the level number, earned stars, a star-lock badge and planet sprites. Set
 * fills the button from level data and the player's progression, then applies the given state. Two
 * animated transitions exist. State_ReadyToCompleted reveals the stars with a staggered scale
 * tweener, and State_LockedToReady plays a legacy clip. Each stores a callback that runs once when
 * its completion handler fires and sets the final state. Awake hooks the tweener's events and
 * OnDestroy unhooks them, so the tweener must sit on the same GameObject.
 */
using UnityEngine;

namespace BrivoMex
{
	public class MapButton : GameUIButtonScale
	{
		// Name
		private const string ANIMATION_READY_TO_COMPLETED = "Map Ready To Comleted";
		private const string ANIMATION_LOCKED_TO_READY = "Map Locked To Ready";

		/// <summary>
		/// Seconds per star in the reveal; three stars give a total of 1.5 s.
		/// </summary>
		private const float STARS_TIME = 0.5f;

		public enum State
		{	
			Locked,
			Ready,
			Completed
		}

		// Sources
		public GameObject[] states			= null;
		public ParticleSystem particlesReady		= null;
		public ParticleSystem particlesCompleted	= null;
		public TMPro.TextMeshPro text				= null;
		public GameObject[] stars			= null;
		public tk2dSprite[] planet			= null;	
		
		// Cached
		[Header("Star Lock")]
		public GameObject starLock			= null;
		public TMPro.TextMeshPro starLockText		= null;

		// Globals
		[HideInInspector] public State state	= State.Locked;
		/// <summary>
		/// Zero-based; the label shows levelIndex + 1.
		/// </summary>
		[HideInInspector] public int levelIndex	= 0;
		[HideInInspector] public BrivoMex.Data.DataLevel data;
		private BrivoMex.Data.DataPlayerProgression progression;
		private int totalStars;
		
		// Animation Stars
		TweenerMultiScaleStagger tweenerStars;
		
		//_________________________________

		private void Awake()
		{	
			tweenerStars = GetComponent<TweenerMultiScaleStagger>();
			Events_Set();
		}

		protected override void OnDestroy()
		{
			Events_Clear();
			base.OnDestroy();
		}

		// Data
		public void Set(int pLevel, BrivoMex.Data.DataLevel pData, State pState, tk2dSprite pSpritePlanet)
		{
			Start();
			
			levelIndex = pLevel;
			data = pData;
			// Null when the player has no progression entry for this level.
			progression = GlobalReference.data.player.Progression_FromName(data.name);

			text.text = (levelIndex+1).ToString();

			ProcessStarLock();

			// Planet 0 keeps its own sprite and takes only the scale. The other planets alternate
			// between two moon sprites by level parity (even index gets Moon_Base) and copy the
			// marker planet's color and rotation.
			if (pSpritePlanet != null)
			{
				for (int p = 0; p < planet.Length; ++p)
				{
					if (p != 0)
					{
						planet[p].SetSprite((levelIndex%2 == 0) ? "Moon_Base" : "Moon_Alt");
						planet[p].color = pSpritePlanet.color;
						planet[p].transform.localRotation = pSpritePlanet.transform.localRotation;
					}
					
					planet[p].scale = pSpritePlanet.scale;
				}
			}

			State_Set(pState);
		}

		// Stars
		private void HideStars()
		{
			for(int i = 0; i < stars.Length; ++i)
			{
				stars[i].SetActive(false);
			}
		}
		
		// Star Lock
		private void ProcessStarLock()
		{
			totalStars = GlobalReference.data.player.Progression_GetTotalStars();
			
			// The badge shows only when the level needs more stars than the player's total. For
			// example, a starLock of 30 against 25 stars shows it.
			if (data.starLock > totalStars)
			{
				starLock.SetActive(true);
				// The custom format adds group separators, so 1500 prints as 1,500 under a
				// comma-grouping culture.
				starLockText.text = data.starLock.ToString("###,###");
			}
			else
			{
				starLock.SetActive(false);
			}
		}

		// Sets the state of the button
		private void State_Set(State pState)
		{	
			state = pState;

			// The states array is indexed by the enum's numeric value, so it must be ordered
			// Locked, Ready, Completed; only the matching child stays active.
			for (int i = 0; i < states.Length; ++i)
			{
				states[i].SetActive((i == (int)state));
			}

			switch (state)
			{
				case State.Locked: State_Locked(); break;
				case State.Ready: State_Ready(); break;
				case State.Completed: State_Completed(); break;
			}
			
			// The level number is hidden while the button is locked.
			text.gameObject.SetActive((state != State.Locked));
		}

		// Marks thes as completed
		private void State_Completed()
		{
			progression = GlobalReference.data.player.Progression_FromName(data.name);

			for (int i = 0; i < stars.Length; ++i)
			{
				// Star i shows when more than i stars were earned, so 2 stars lights indices 0 and
				// 1. With no progression entry, all stars stay hidden.
				stars[i].SetActive((progression != null && progression.stars > i));
			}

			Enable();
		}

		// Marks as locked
		private void State_Locked()
		{
			Disable();
		}

		// Marks as next
		private void State_Ready()
		{
			Enable();
			particlesReady.Play();
		}

		System.Action __animationComplete;

		// Make the level ready to be goodto be completed
		public void State_ReadyToCompleted(System.Action pCompleted)
		{
			// Kept until Event_Animation_Stars fires at the end of the reveal.
			__animationComplete = pCompleted;

			// Starts from the Ready look, then also activates the Completed child so both show
			// during the reveal.
			State_Set(State.Ready);

			states[(int)State.Completed].SetActive(true);

			HideStars();

			// Uses the progression read in Set. There is one tweened transform per earned star, so
			// the stars array must have at least that many entries.
			tweenerStars.transforms = new Transform[progression.stars];

			for (int i = 0; i < progression.stars; ++i)
			{
				stars[i].SetActive(true);

				tweenerStars.transforms[i] = stars[i].transform;
			}
		
			// The total length grows with the star count, for example 2 stars × 0.5 s = 1 s.
			tweenerStars.timeTotal = progression.stars * STARS_TIME;
			tweenerStars.nodeTime = STARS_TIME;
			tweenerStars.Init();
			// Setting the tween to its start now keeps the stars at their starting pose during the
			// 0.3 s wait before Play.
			tweenerStars.Lerp(0);

			particlesReady.Stop();
			particlesReady.Clear();

			particlesCompleted.Play();

			GlobalReference.audio.PlayClip("COLLECT SPECIAL", "SFX");

			// The reveal begins 0.3 s after the completion particles and sound.
			CymeLio.Global.instance.Wait(0.3f, () =>
			{	
				tweenerStars.Play();
			});
		}


		// Starts de animation from locked to ready
		public void State_LockedToReady(System.Action pCompleted)
		{	
			__animationComplete = pCompleted;

			// Shows the Locked look with the Ready child also active while the clip runs.
			State_Set(State.Locked);

			states[(int)State.Ready].SetActive(true);

			GetComponent<Animation>().Play(ANIMATION_LOCKED_TO_READY);
			GetComponent<Animation>().Sample();
		}

		//____________________________________________________________________________

		#region Events

		private void Events_Set()
		{
			tweenerStars.__completed += Event_Animation_Stars;
			tweenerStars.__itemStarted += Event_Animation_Stars_ItemStarted;
		}
		
		private void Events_Clear()
		{	
			tweenerStars.__completed -= Event_Animation_Stars;
			tweenerStars.__itemStarted -= Event_Animation_Stars_ItemStarted;
		}

		void Event_Animation_Ready ()
		{
			State_Set(State.Ready);

			// The stored callback is cleared before it is invoked, so it runs at most once, even
			// if it starts another transition that stores a new callback.
			if (__animationComplete != null)
			{
				System.Action __temp = __animationComplete;
				__animationComplete = null;
				__temp();
				__temp = null;
			}
		}

		void Event_Animation_Stars ()
		{
			// Switching to Completed re-reads progression and sets the final star visibility.
			State_Set(State.Completed);

			if (__animationComplete != null)
			{
				System.Action __temp = __animationComplete;
				__animationComplete = null;
				__temp();
				__temp = null;
			}
		}
		
		void Event_Animation_Stars_ItemStarted (int pIndex)
		{	
			AudioPlayer clip = GlobalReference.audio.PlayClip("COLLECT", "SFX");
			// Each star plays the collect sound higher: index 0 at pitch 1, index 2 at about 1.67.
			clip.pitch = 1 + (pIndex * 0.333f);
		}

		#endregion
	}
}
