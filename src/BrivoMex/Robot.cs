/*
 * Drives a robot that moves through its markers, waiting between them, and lasers the nearest
 * visible jelly. Start adds it to the level grid and hooks the level's slow update, which runs
 * Detect. Update advances the current state only while the level is in Play. Lasering and Cooling
 * interrupt movement and later restore the state held in laserPreviousState, and because the move
 * time field is left untouched, an interrupted move carries on from where it stopped.
 */
using UnityEngine;

namespace BrivoMex
{
	[RequireComponent(typeof(Snappable))]
	[RequireComponent(typeof(GridObject))]
	public class Robot : MonoBehaviour
	{
		public enum State
		{
			Idle,
			Moving,
			Waiting,
			Lasering,
			Cooling
		}
		
		public bool 			playOnAwake 			=	true;
		public bool 			loop					= 	true;
		public bool				automatic				=	true;
		
		public MarkerMove[]		markers;
		
		//SHOT
		public LaserEmitter		laser;
		public float			laserTimeTotal			=	1;
		public float			coolingTimeTotal		=	1;
		public float			detectionRadius			=	1;
		public float			detectionDot			=	0.7f;
		
		private GridObject		grid;
		private Transform		_transform;
		private State			state;
		
		//PINPONG
		private float			time;
		
		//MOVEMENT
		private float			moveTime;
		private Orientation3D 	moveFrom 				= 	new Orientation3D();
		private Orientation3D 	moveTo   				= 	new Orientation3D();
		private Orientation3D	moveCurrent				=	new Orientation3D();
		private TweenHelper.EaseType moveEaseType;
		/// <summary>
		/// Starts at -1, so the first Move goes to marker 0; with three markers the sequence is 0,
		/// 1, 2, 0.
		/// </summary>
		private int				markerIndex				=	-1;
		
		//WAITING
		private float			waitTime;
		
		//Shooting
		private float			laserTime;
		private Transform		laserTarget;
		/// <summary>
		/// The state to return to when the target is lost; never Lasering or Cooling, because
		/// Detect passes the stored value while the robot is already lasering or cooling.
		/// </summary>
		private State			laserPreviousState;
		private float			coolTime;
		
		public void Awake()
		{
			grid				=	GetComponent<GridObject>();
			_transform			=	transform;
		}
		
		public void Start()
		{
			PlayGlobal.level.grid.Add(grid);
			Events_Set();
			
			if(playOnAwake)
			{
				Move();
			}	
		}
		
		private void Update()
		{
			if(PlayGlobal.level.state == PlayLevel.State.Play)
			{
				Move_Update();
				Wait_Update();
				Laser_Update();
				Cooling_Update();
			}
		}
		
		private void OnDestroy()
		{
			Events_Clear();
		}

		private void SlowUpdate()
		{
			Detect();
		}
		
		private void Complete()
		{
			switch(state)
			{
			case State.Moving :
				// Automatic robots wait and move on; past the last marker they continue only when
				// looping. Non-automatic robots go idle after every move, and a robot that reaches
				// Idle stays there until Move is called again.
				if((markerIndex >= markers.Length - 1 && automatic && loop) || (markerIndex < markers.Length - 1 && automatic))
				{
					Wait();
				}
				else
				{
					state = State.Idle;
				}
				break;
			case State.Waiting :
				Move();
				break;
			}
		}

		private void Detect()
		{
			Jelly closestVisible	= PlayGlobal.level.jellies.GetClosestVisible(laser.transform.position, detectionRadius, _transform.forward, detectionDot, grid);
			if(closestVisible)
			{
				// The laser restarts on a new target, or when a jelly is first seen while moving,
				// waiting or idle.
				if(closestVisible.transform != laserTarget || (state != State.Lasering && state != State.Cooling))
				{
					Laser(closestVisible.transform, (state == State.Lasering || state == State.Cooling) ? laserPreviousState : state);
				}
			}
			else if(state == State.Lasering || state == State.Cooling)
			{
				Laser_TargetLost();
			}
		}
		
		private void Laser(Transform pTarget, State pState)
		{
			laserPreviousState 	= pState;
			laserTarget			= pTarget;
			state 				= State.Lasering;
			laserTime 			= 0;
			laser.Set(LaserEmitter.State.Charging);
		}
		
		private void Laser_Update()
		{
			if(state == State.Lasering)
			{
				laser.transform.LookAt(laserTarget);
				laserTime += Time.deltaTime;
				if(laserTime >= laserTimeTotal)
				{
					Cool();
				}
			}
		}
		
		private void Laser_TargetLost()
		{
			laser.Set(LaserEmitter.State.Off);
			// Resumes whatever the robot was doing before it started lasering.
			state = laserPreviousState;
		}
		
		private void Cool()
		{
			state 		= 	State.Cooling;
			coolTime	=	0;
			laser.Set(LaserEmitter.State.Off);
		}
		
		private void Cooling_Update()
		{
			if(state == State.Cooling)
			{
				laser.transform.LookAt(laserTarget);
				coolTime += Time.deltaTime;
				if(coolTime >= coolingTimeTotal)
				{
					// After cooling, the same target is charged again; only Detect, through
					// Laser_TargetLost, ends the cycle.
					Laser(laserTarget, laserPreviousState);
				}
			}
		}
		
		public void Move()
		{
			// Ignored while already moving or when there are no markers.
			if(state != State.Moving && markers.Length > 0)
			{
				markerIndex++;
				markerIndex %= markers.Length;
				
				moveFrom.position			= _transform.position;
				moveFrom.rotation			= _transform.rotation;
				moveTo.position				= markers[markerIndex].marker._transform.position;
				moveTo.rotation				= markers[markerIndex].marker._transform.rotation;
				moveEaseType				= markers[markerIndex].easeType;
				
				// Converts degrees to radians: a 90 degree turn becomes about 1.571, which the
				// marker uses along with the position to work out the move time.
				float angle					= Quaternion.Angle(moveFrom.rotation, moveTo.rotation) / 180 * Mathf.PI;
				moveTime					= markers[markerIndex].TimeFromSpeed(_transform.position, angle);
				
				time 						= 0;
				state  						= State.Moving;
			}
		}
		
		private void Move_Update()
		{
			if(state == State.Moving)
			{
				time += Time.deltaTime;
				if(time >= moveTime)
				{
					Move_Lerp(1);
					Complete();
				}
				else
				{
					Move_Lerp( time / moveTime );
				}
			}
		}

		private void Move_Lerp(float pRatio)
		{
			float t =  TweenHelper.Ease(0, 1, pRatio, this.moveEaseType);	
			Orientation3D.Lerp(moveFrom, moveTo, t, ref moveCurrent);
			
			_transform.rotation 	= moveCurrent.rotation;
			_transform.position		= moveCurrent.position;

			// Looks up a dynamic grid object at the robot's new position, passing its own
			// GridObject; any Jelly or Interactable found there dies.
			GridObject go			= PlayGlobal.level.grid.Dynamic_At(_transform.position.x, _transform.position.y, _transform.position.z, grid);
			if(go != null)
			{
				Interactable inter = go.GetComponent<Interactable>();
				
				Jelly jelly = go.GetComponent<Jelly>();
				if(jelly != null)
				{
					jelly.Die();
				}

				if(inter)
				{
					inter.Die();
				}
			}
		}
		
		private void Wait()
		{
			// The pause comes from the marker just reached.
			waitTime = markers[markerIndex].interval;
			time	 = 0;
			state	 = State.Waiting;
		}
		
		private void Wait_Update()
		{
			if(state == State.Waiting)
			{
				time += Time.deltaTime;
				if(time >= waitTime)
				{
					Complete();
				}
			}
		}

		private void Events_Set()
		{
			EventManager.AddListener(PlayGlobal.EVENT_FLIP_COMPLETE, Event_Flip_Complete);
			PlayGlobal.level.__slowUpdate += SlowUpdate;
		}
		
		private void Events_Clear()
		{
			EventManager.RemoveListener(PlayGlobal.EVENT_FLIP_COMPLETE, Event_Flip_Complete);
			//Dirty fix for exiting the game ( object is removed )
			if(PlayGlobal.level)
			{
				PlayGlobal.level.__slowUpdate -= SlowUpdate;
			}
		}
		
		private void Event_Flip_Complete(object pData)
		{
			
		}
	}
}
