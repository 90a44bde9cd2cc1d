/*
 * Floating food icon in the kitchen. Start looks up its data and marks it unlocked if the type is
 * already in foodPrevious. If the player owns it but has not claimed it, Start schedules a delayed
 * Unlock with sound and particles. Update bobs the button on a sine wave, and a tap hands the item
 * to KitchenMain.MoreInfo.
 */
using UnityEngine;
using CymeLio;
using BrivoMex.Data;

namespace BrivoMex
{
	public class KitchenFoodItem : MonoBehaviour 
	{
		public DataFood.Type type;
		public InputColliderTouchButton button;
		public ParticleSystem particlesUnlock;
		public ParticleSystem particlesNew;
		public GameObject assetOff;

		[HideInInspector]
		public bool unlocked;
		[HideInInspector]
		public bool unlock;

		DataFood data;
		float time;
		float timeTotal;
		float delta;
		Global.WaitItem waitHandle;

		Transform _transform;
		Vector3 _position;
		SpriteRenderer _renderer;

		/// <summary>
		/// Ranges for the bob period in seconds, the bob amplitude in local units, and the delay
		/// before the unlock effect plays.
		/// </summary>
		static readonly Range TIME = new Range(5.0f, 10.0f);
		static readonly Range DELTA = new Range(10.0f, 20.0f);
		static readonly Range UNLOCK_TIME = new Range(0.7f, 1.0f);


		void Awake()
		{
			_transform = this.button.transform;
			_renderer = GetComponentInChildren<SpriteRenderer>();
			Events_Set();
		}


		void Start()
		{
			Float();	
			this.data = GlobalReference.data.kitchen.food.Find( oFind => oFind.type == this.type);
			this.unlocked = GlobalReference.data.player.foodPrevious.Contains(this.type);

			// Deal with locks
			ProcessLock();
			Set(unlocked);
			if(this.unlock == true)
			{
				// The handle is kept so that OnDestroy can cancel the pending unlock if the object
				// goes away first.
				waitHandle = Global.instance.Wait(UNLOCK_TIME.Random(), () => Unlock());
			}
		}

		void OnDestroy()
		{
			// Global may already be gone during teardown, and in that case the cancel is skipped.
			if(Global.instance != null)
				Global.instance.Wait_Remove(waitHandle);

			Events_Clear();
		}

		void Update()
		{
			time += Time.deltaTime;
			// Wrapping keeps time in [0, timeTotal), so the phase repeats each period; with
			// timeTotal 8, a time of 8.5 becomes 0.5.
			time %= timeTotal;

			Float_Lerp(time / timeTotal);
		}

		public void ProcessLock()
		{
			this.unlock = this.unlocked == false && GlobalReference.data.player.food.Contains(this.type);
		}

		void Set(bool pUnlocked)
		{
			unlocked = pUnlocked;

			this._renderer.color = unlocked ? Color.white : KitchenGlobal.main.lockedColor;
			this.assetOff.SetActive(unlocked == false);
		}

		void Unlock()
		{
			GlobalReference.audio.PlayClip("COLLECT SPECIAL", "SFX");
			Set(true);
			particlesUnlock.Play();
			particlesNew.Play();
		}

		void Float()
		{
			time = 0.0f;
			timeTotal = TIME.Random();

			this._position = Vector3.zero;
			delta = DELTA.Random();
		}

		void Float_Lerp(float pRatio)
		{
			
			// One full sine cycle per period: a ratio of 0.25 gives +delta and 0.75 gives -delta,
			// moving only y around the origin.
			float rOffset = Mathf.Sin(Mathf.PI * 2.0f * pRatio);
			this._position.y = rOffset * delta;
			_transform.localPosition = this._position;
		}

		// Set button events
		void Events_Set()
		{
			this.button.__released += Event_Released;
		}

		// Clear button events
		void Events_Clear()
		{
			this.button.__released -= Event_Released;
		}

		// Select to go to the recipe book
		void Event_Released(GameObject pCaller)
		{
			KitchenGlobal.main.MoreInfo(this);
		}

	}
}
