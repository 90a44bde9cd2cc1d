/*
 * Moves a block through a list of marker positions with a three-state loop (Idle, Moving, Waiting)
 * that runs each frame only while the level is in play. Move picks the next marker and attaches
 * whatever sits one cell above as a passenger. Move_Update then eases the position toward the
 * marker, checking collisions at each step. Complete either starts a wait, whose end calls Move
 * again, or stops at Idle. History_Get and History_Set copy the movement fields out to a history
 * item and back.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrivoMex
{
	public class BlockMovable : Block 
	{
		public enum State
		{
			Idle,
			Moving,
			Waiting
		}
		
		/// <summary>
		/// Automatic_Toggle writes to this component's automatic flag, so the change persists in
		/// the data object.
		/// </summary>
		public BlockMovable_Data data; 
				
		private Transform _transform;
		
		/// <summary>
		/// Starts at -1 so the first Move increments it to marker 0.
		/// </summary>
		private int markerIndex = -1;
		private BlockMovable.State state;
		private float time; 
		private float moveTime;
		private Vector3 moveFrom;
		private Vector3 moveTo;
		private TweenHelper.EaseType moveEaseType;
		private float waitTime;
				
		private List<GridObject> collisions = new List<GridObject>();
		/// <summary>
		/// Holds only this block's grid field, which is passed to the collision query as an
		/// exception.
		/// </summary>
		private List<GridObject> collisionException = new List<GridObject>();
		/// <summary>
		/// A single slot that is overwritten with each pushed object before its crush test, so that
		/// object does not count as colliding with itself.
		/// </summary>
		private List<GridObject> collisionExceptionSquish = new List<GridObject>();
		
		private HistoryTarget_Movable history;
		
		//
		// STOCK METHODS
		//
		
		public override void Awake()
		{
			base.Awake();
			
			history = gameObject.AddComponent<HistoryTarget_Movable>();

			_transform = this.transform;
			collisionException.Add(grid);
			// The placeholder creates index 0 so later code can assign into it.
			collisionExceptionSquish.Add(null);
			
			Events_Set();
		}
		
		public override void Start(){
			base.Start();
			
			if(data.playOnAwake){
				Move();
			}
		}
		
		private void Update()
		{
			if(PlayGlobal.level.state != PlayLevel.State.Play){
				return;
			}
			
			Move_Update();
			Wait_Update();
			
			// While the block is idle or waiting, collisions are still checked whenever the
			// jellies report busy, so moving jellies that run into the block are handled.
			if(state != State.Moving && PlayGlobal.level.jellies.busy){
				CheckCollisions();
			}
		}
		
		private void OnDestroy()
		{
			Events_Clear();
		}
		
		//
		// ACTION
		//
		
		void Complete(){
			switch(state){
				case State.Moving:
					// The block keeps going only in automatic mode: with markers still ahead, or
					// at the last marker when looping. Example: 3 markers, index 2, automatic but
					// loop off, so it goes Idle.
					if((markerIndex >= data.markers.Length - 1 && data.automatic && data.loop) || (markerIndex < data.markers.Length - 1 && data.automatic)){
						Wait();					
					}else{
						state = State.Idle;
						// The passenger is found one cell against orientation.down, the same cell
						// used in CheckForPassenger.
						Jelly jelly = GetJellyPassenger();
						
						// Camera or control focus moves to the riding jelly only after the block
						// stops for good, not between automatic legs.
						if(data.focusToPassenger && jelly != null){
							PlayGlobal.level.jellies.Set(jelly);
						}
					}
					break;
				case State.Waiting:
					Move();
					break;
			}
		}
				
		private void CheckForPassenger(){
			// One unit opposite to the level's current down direction, which is the cell the block
			// carries.
			Vector3 lPos = _transform.position + PlayGlobal.level.orientation.down * -1;
			
			GridObject tempObject = PlayGlobal.level.grid.Dynamic_At(lPos.x, lPos.y, lPos.z, null);
			
			if(tempObject != null){
				Jelly tJelly = tempObject.GetComponent<Jelly>();

				if(tJelly != null){
					// Both a jelly and an interactable on the same object are attached, each with
					// the same upward offset.
					tJelly.Passenger(this.transform, PlayGlobal.level.orientation.down * -1);
				}
				
				Interactable tInteractable = tempObject.GetComponent<Interactable>();

				if(tInteractable != null){
					tInteractable.Passenger(this.transform, PlayGlobal.level.orientation.down * -1);
				}
			}
		}
		
		private void ClearPassenger(){
			Vector3 lPos = _transform.position + PlayGlobal.level.orientation.down * -1;
			
			GridObject tempObject = PlayGlobal.level.grid.Dynamic_At(lPos.x, lPos.y, lPos.z, null);
			
			if(tempObject != null){
				Jelly tJelly = tempObject.GetComponent<Jelly>();

				if(tJelly != null){
					tJelly.Passenger_Clear();
				}
				
				Interactable tInteractable = tempObject.GetComponent<Interactable>();

				if(tInteractable != null){
					tInteractable.Passenger_Clear();
				}
			}			
		}
		
		private Jelly GetJellyPassenger(){
			Jelly tPassenger = null;
			Vector3 lPos = _transform.position + PlayGlobal.level.orientation.down * -1;
			
			GridObject tempObject = PlayGlobal.level.grid.Dynamic_At(lPos.x, lPos.y, lPos.z, null);
			
			if(tempObject != null){
				tPassenger = tempObject.GetComponent<Jelly>();
			}
			
			return tPassenger;
		}
		
		private void CheckCollisions()
		{
			collisions.Clear();
			
			int i;
			
			// The query fills the collisions list, which is cleared first so results from the
			// previous step don't remain.
			bool collision = PlayGlobal.level.grid.Collision(_transform.position, collisionException, ref collisions);
			
			if(collision == true)
			{
				Debug.Log("COLLISIONS");
							
				for(i = 0; i < collisions.Count; i++)
				{
					Interactable tInteractable = collisions[i].GetComponent<Interactable>();
					Jelly tJelly = collisions[i].GetComponent<Jelly>();
					
					// A hazard block kills anything it touches except its own passengers; the
					// checks test a jelly before an interactable.
					if(tJelly != null && !tJelly.Passenger_Is(_transform) && data.hazard){
						tJelly.Die();
					}else if(tInteractable != null && !tInteractable.Passenger_Is(_transform) && data.hazard){
						tInteractable.Die();
					}else if(tInteractable != null || tJelly != null){
						// A non-hazard block pushes. The offset is rounded to whole units; for
						// example (0.6, 0, -0.2) becomes (1, 0, 0), and the object snaps to the
						// adjacent cell.
						Vector3 tCollisionDiff = collisions[i]._transform.position - _transform.position;
						
						tCollisionDiff.x = Mathf.Round(tCollisionDiff.x);
						tCollisionDiff.y = Mathf.Round(tCollisionDiff.y);
						tCollisionDiff.z = Mathf.Round(tCollisionDiff.z);
						
						if(tJelly != null){
							// Any passenger link is dropped before the push so the object no
							// longer follows another block.
							tJelly.Passenger_Clear();
						}
						
						if(tInteractable){
							tInteractable.Passenger_Clear();
						}
						
                        Base3D tBase3D = collisions[i].GetComponent<Base3D>();

						tBase3D.SetPosition(_transform.position + tCollisionDiff);
						
						collisionExceptionSquish[0] = collisions[i];
						
						// If the cell it was pushed into is already occupied, the object is
						// crushed.
						bool tCollisions = PlayGlobal.level.grid.Collide(tBase3D.position, collisionExceptionSquish);
						
						if(tCollisions == true){
							if(tJelly != null){
								tJelly.Die();
							}
							
							if(tInteractable != null){
								tInteractable.Die();
							}
						}
					}
				}				
			}
		}

		public void Move(){
			if(state == State.Moving){
				return;
			}

			// The index wraps: with 3 markers, index 2 becomes 3 % 3 = 0. At least one marker is
			// required, because a modulo by zero length throws.
			markerIndex ++;
			markerIndex %= data.markers.Length;
			
			moveFrom = _transform.position;
			moveTo = data.markers[markerIndex].marker._transform.position;
			moveEaseType = data.markers[markerIndex].easeType;
			
			// The duration comes from the marker's speed rule, measured from the current position.
			moveTime = data.markers[markerIndex].TimeFromSpeed(_transform.position, 0.0F);
			time = 0;
			
			// The passenger is attached before the state changes, so it rides from the first frame
			// of the move.
			CheckForPassenger();
			
			state = State.Moving;
		}
		
		private void Move_Update(){
			if(state == State.Moving){
				time += Time.deltaTime;
				
				// An overrun frame snaps to ratio 1 so the block lands exactly on moveTo. The
				// passenger is cleared before Complete, which may start the next leg and attach
				// again.
				if(time >= moveTime){
					Move_Lerp(1.0F);
					ClearPassenger();
					Complete();
				}else{
					// For example, 0.5 s into a 2 s move gives a ratio of 0.25, before easing.
					Move_Lerp(time / moveTime);
				}
			}
		}
		
		private void Move_Lerp(float pRatio){
			// The ratio is eased on a 0–1 scale and then used as the interpolation factor between
			// the two stored endpoints.
			float tPosition = TweenHelper.Ease(0.0F, 1.0F, pRatio, moveEaseType);
			
			_transform.position = Vector3.Lerp(moveFrom, moveTo, tPosition);
			
			// Collisions are rechecked at every interpolated position, including the final snap.
			CheckCollisions();
		}
		
		
		public void Automatic_Toggle(){
			// Turning the flag off does not stop the current leg; it only changes what Complete
			// chooses next. Turning it on restarts the block at once unless it is already moving.
			if(data.automatic){
				data.automatic = false;
			}else{
				data.automatic = true;
				
				if(state != State.Moving){
					Move();
				}
			}
		}
		
		private void Wait(){
			// The wait uses the interval of the marker just reached, and it shares the time
			// counter with movement.
			waitTime = data.markers[markerIndex].interval;
			time = 0;
			state = State.Waiting;
		}
				
		private void Wait_Update(){
			if(state == State.Waiting){
				time += Time.deltaTime;
				
				if(time >= waitTime){
					Complete();
				}
			}
		}
		
		//
		// HISTORY
		//
		
		public void History_Get(ref HistoryItem_Movable oItem)
		{
			// Only movement fields are captured; passenger links and the collision lists are not
			// part of the snapshot.
			oItem.position = _transform.position;
			oItem.state = state;
			oItem.time = time;
			oItem.markerIndex = markerIndex;
			oItem.moveTime = moveTime;
			oItem.moveFrom = moveFrom;
			oItem.moveTo = moveTo;
			oItem.moveEaseType = moveEaseType;
			oItem.waitTime = waitTime;
		}
		
		
		public void History_Set(HistoryItem_Movable oItem)
		{
			// The position is written directly without a collision check, and Update resumes from
			// the restored state and time.
			_transform.position = oItem.position;
			state = oItem.state;
			time = oItem.time;
			markerIndex = oItem.markerIndex;
			moveTime = oItem.moveTime;
			moveFrom = oItem.moveFrom;
			moveTo = oItem.moveTo;
			moveEaseType = oItem.moveEaseType;
			waitTime = oItem.waitTime;
		}
		
		
		//
		// EVENTS
		//
		
		void Events_Set()
		{
			// Registration is paired with removal in OnDestroy through Events_Clear.
			EventManager.AddListener("FLIP_COMPLETE", Event_Flip_Complete);	
		}
		
		void Events_Clear()
		{
			EventManager.RemoveListener("FLIP_COMPLETE", Event_Flip_Complete);			
		}
		
		void Event_Flip_Complete(object pData){
		}
	}
}
