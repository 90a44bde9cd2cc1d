/*
 * A grid-bound puzzle object that can be pushed, fall cell by cell under gravity, ride on another
 * transform, be impaled or destroyed, and have its state saved and restored through history items.
 * Awake caches the grid and affector components and adds a history target, and Start registers
 * with the level lists and enters Normal. While the level is in Play, Update follows the ferry and
 * FixedUpdate advances any fall. DoWhenDone queues actions until the current push or fall
 * finishes, and Pushing_Complete starts a fall when nothing below would hold the object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrivoMex
{
	public class Interactable : Base3D
	{
		/// <summary>
		/// The numeric values double as indices into states, so SetState shows only the child whose
		/// index equals the state.
		/// </summary>
		public enum State
		{
			Normal =			0,
			Impailed =	1,
			Dead =			2
		}
	
		public GameObject[] states;
		public ParticleSystem particlesImpale;
		public string audioBreak;
		
		[HideInInspector]
		public InteractableManager manager;
		[HideInInspector]
		public GridObject grid;
		[HideInInspector]
		public State state;
		[HideInInspector]
		public TriggerAffector affector;
		/// <summary>
		/// One-shot callbacks: each is invoked once when its push or fall ends, then cleared.
		/// </summary>
		private event System.Action __pushed;
		private event System.Action __fell;
		public bool fallable = true;
		public bool moveable = true;
		
		private Vector3 positionPrevious;
		[HideInInspector]
		public bool falling = false;
		private float fallSpeedMax = 100f;
		private Vector3 fallPositionRounded = new Vector3();
		private float fallSpeed;
		private float gravity = 6f;
		private List<GridObject> fallBelow = new List<GridObject>();
		[HideInInspector]
		public bool moving = false;
		/// <summary>
		/// Riding state: moveable is stored in passengerMoveable on boarding and put back by
		/// Passenger_Clear.
		/// </summary>
		private bool passenger;
		private bool passengerMoveable;
		private Transform passengerFerry;
		private Vector3 passengerOffset;
		private GridObject passengerGrid;
		private bool pushing = false;
		private Vector3 _bottomMost = new Vector3();
		private GridObject _below = null;
		
		public override void Awake ()
		{
			base.Awake ();
			
			gameObject.AddComponent <HistoryTarget_Interactable>();
			
			grid = GetComponent <GridObject> ();	
			affector = GetComponent <TriggerAffector> ();
			
			_transform = transform;
			position = _transform.position;
		}
		
		public void Start ()
		{
			PlayGlobal.level.interactables.Add (this);
			PlayGlobal.level.grid.Add (grid);
		
			SetState (State.Normal);
		}

		public void Update ()
		{
			if (PlayGlobal.level.state == PlayLevel.State.Play)
			{
				Passenger_Update ();
			}
		}
		
		public void FixedUpdate ()
		{
			if (PlayGlobal.level.state == PlayLevel.State.Play)
			{
				Fall_Update ();
			}
		}
		
		public void Show ()
		{
			gameObject.SetActive (true);
		}
		
		public void Hide ()
		{
			gameObject.SetActive (false);
		}
		
		/// <summary>
		/// A running push takes precedence over a fall; with pIncludeFalling false the action runs
		/// at once even mid-fall.
		/// </summary>
		public void DoWhenDone (System.Action pAction, bool pIncludeFalling = true)
		{
			if (pushing)
			{
				__pushed += pAction;
			}
			else if (falling && pIncludeFalling)
			{
				__fell += pAction;
			}
			else
			{
				pAction ();
			}
		}
		
		public void Die ()
		{
			PlayGlobal.audio.PlayClip (audioBreak, "SFX");
			moveable = false;
			fallable = false;
			
			if (particlesImpale != null)
			{
				particlesImpale.Play ();
			}
		
			SetState (State.Dead);
		}
		
		public void Impale (Trigger pTigger)
		{
			// With a single state object there is no impaled visual, so the object dies and the
			// trigger's affector is released instead.
			if (states.Length > 1)
			{
				PlayGlobal.audio.PlayClip (audioBreak, "SFX");
				moveable = false;
				fallable = false;
				Snap ();
				
				if (particlesImpale != null)
				{
					particlesImpale.Play ();
				}
				
				SetState (State.Impailed);
			}
			else
			{
				Die ();
				pTigger.Affector_Release ();
			}		
		}
		
		private void SetState (State pState)
		{
			state = pState;
			
			if (states.Length > 0)
			{
				for (int stateIndex = 0; stateIndex < states.Length; stateIndex++)
				{
					// A state index beyond the array simply leaves every child inactive.
					states [stateIndex].SetActive (stateIndex == (int)state);
				}
			}
			
			switch (state)
			{
			    case State.Dead:
					grid.active = false;
			        grid.ground = false;
			        pushing = false;
			        falling = false;
			        affector.Set (TriggerAffector.State.Released);
			        break;
			    case State.Impailed:
					grid.active = true;
			        grid.ground = true;
			        pushing = false;
			        falling = false;
					affector.Set (TriggerAffector.State.Released);
			        break;
				    // Normal does not reset falling, so a restored fall keeps going.
				    case State.Normal:
						grid.dynamic = true;
					    grid.active = true;
					    grid.ground = false;
					    pushing = false;
				        break;
			}
		}
		
		public void SetFinalPosition (Vector3 pPosition)
		{
			// Setting positionPrevious too keeps a later passenger collision from reverting to an
			// older spot.
			position = positionPrevious = pPosition;
		}
		
		public void Pushing ()
		{
			PlayGlobal.audio.PlayClip ("PUSH", "SFX");
			pushing = true;
		}
		
		public void Pushing_Complete ()
		{
			pushing = false;
			
			if (__pushed != null)
			{
				__pushed ();		
				__pushed = null;
			}
		
			if (Fall_CheckIfCan ())
			{
				Fall ();
			}
		}
			
		public void Fall ()
		{			
			if (falling == false && fallable && passenger == false && GlobalReference.data.levels.level.thingsCanFall)
			{					
				// Speed starts at 6 and grows by gravity each step, so after one second of steps
				// it is about 12, never above fallSpeedMax.
				fallSpeed = 6f;
				falling = true;
			}
		}
		
		public void Fall_Update ()
		{			
			if (GlobalReference.data.levels.level.thingsCanFall && falling)
			{			
				fallSpeed += gravity * Time.deltaTime;
				fallSpeed = Mathf.Min (fallSpeed, fallSpeedMax);
				
				position += fallSpeed * PlayGlobal.level.orientation.down * Time.deltaTime;
				
				_bottomMost = position;
				
				// The down axis is ceiled when downValue is positive and floored otherwise,
				// picking the cell the leading face has entered; y 3.4 with a negative downValue
				// gives 3.
				_bottomMost [PlayGlobal.level.orientation.downIndex] = (PlayGlobal.level.orientation.downValue > 0 ? Mathf.Ceil (_bottomMost [PlayGlobal.level.orientation.downIndex]) : Mathf.Floor (_bottomMost [PlayGlobal.level.orientation.downIndex]));
				
				_bottomMost.x = Mathf.Round (_bottomMost.x);
				_bottomMost.y = Mathf.Round (_bottomMost.y);
				_bottomMost.z = Mathf.Round (_bottomMost.z);						
				
				_below = PlayGlobal.level.grid.At (Mathf.Round (_bottomMost.x), Mathf.Round (_bottomMost.y), Mathf.Round (_bottomMost.z), grid);
					
				if (_below != null)
				{						
					// Snaps one cell against down, on top of what was hit: below at y 3 with down
					// (0,-1,0) gives y 4.
					position.x = Mathf.Round (_bottomMost.x) + Mathf.Round (PlayGlobal.level.orientation.down.x * -1f);
					position.y = Mathf.Round (_bottomMost.y) + Mathf.Round (PlayGlobal.level.orientation.down.y * -1f);
					position.z = Mathf.Round (_bottomMost.z) + Mathf.Round (PlayGlobal.level.orientation.down.z * -1f);
					
					falling = false;						
					Fall_Complete ();						
				}
				
				_transform.position = position;
			}
		}
		
		public bool Fall_CheckIfCan ()
		{
			GridObject fallTo = null;
			
			if (GlobalReference.data.levels.level.thingsCanFall && fallable && passenger == false)
			{
				// Captured before the query so the pre-fall position can be used as a fallback.
				positionPrevious = _transform.position;
				// A null result means no ground under the next cell, so the object may fall; when
				// the guards fail, fallTo stays null and this also returns true, leaving Fall to
				// refuse.
				fallTo = PlayGlobal.level.grid.FellToGround (position + PlayGlobal.level.orientation.down, PlayGlobal.level.orientation, grid);
			}

			return (fallTo == null);
		}
		
		private void Fall_Complete ()
		{
			// Reset so the next Fall starts from its own initial speed.
			fallSpeed = 0f;
			if (__fell != null)
			{
				__fell ();		
				__fell = null;
			}
		}
		
		public void Passenger (Transform pFerry, Vector3 pOffset)
		{
			// Repeated calls while already riding are ignored, keeping the first ferry and the
			// saved moveable value.
			if (passenger == false)
			{
				passenger = true;
				passengerFerry = pFerry;
				passengerOffset = pOffset;
				
				passengerGrid = passengerFerry.GetComponent <GridObject> ();
				
				passengerMoveable = moveable;
				moveable = false;
			}
		}
		
		private void Passenger_Update ()
		{
			if (passenger)
			{
				positionPrevious = position;
				
				SetPosition (passengerFerry.position + passengerOffset);
				
				// The object's own grid and the ferry's grid are excluded so they do not count as
				// collisions; on a hit it steps back and leaves the ferry.
				if (PlayGlobal.level.grid.Collide (position, new List<GridObject> ()
				{
					grid,
					passengerGrid
				}) == true)
				{
					SetPosition (positionPrevious);
					Passenger_Clear ();
				}
			}
		}
		
		public void Passenger_Clear ()
		{
			passenger = false;
			passengerFerry = null;
			
			moveable = passengerMoveable;
		}
		
		public bool Passenger_Is (Transform pFerry)
		{
			return (pFerry == passengerFerry);
		}
		
		/// <summary>
		/// passengerGrid and passengerMoveable are not part of the snapshot.
		/// </summary>
		public void History_Get (ref HistoryItem_Interactable oItem)
		{
			oItem.falling = falling;
			oItem.movable = moveable;
			oItem.fallable = fallable;
			oItem.state = state;
			oItem.position = position;
			oItem.passenger = passenger;
			oItem.passengerFerry = passengerFerry;
			oItem.passengerOffset = passengerOffset;
		}
		
		public void History_Set (HistoryItem_Interactable oItem)
		{
			falling = oItem.falling;
			moveable = oItem.movable;
			fallable = oItem.fallable;
			// SetState runs after falling is restored, so Dead and Impailed force falling back to
			// false.
			SetState (oItem.state);
			SetPosition (oItem.position);
			passenger = oItem.passenger;
			passengerFerry = oItem.passengerFerry;
			passengerOffset = oItem.passengerOffset;
		}
	}
}
