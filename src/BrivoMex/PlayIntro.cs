/*
 * Plays a camera intro flight: Play puts the caller's transform at the head of the waypoint list
 * and follows the eased path over totalTime, holds for pauseAtEndTime, then eases back to the
 * start over returnToPlayerTime. The owner advances it by calling ManualUpdate with elapsed time,
 * and the level is held in its Intro state until Stop returns it to Play.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CymeLio.Utils;

namespace BrivoMex
{
	public class PlayIntro : MonoBehaviour
	{
		public PlayCamera   			localCamera;
		public float					totalTime;
		public float					pauseAtEndTime;
		public float					returnToPlayerTime;
		public TweenHelper.EaseType   	ease;
		public float					yawOffset;
		
		[HideInInspector]
		public State					state		= State.Idle;
		public List<Orientation3D>		waypoints	= new List<Orientation3D>();
		
		private Transform				_transform;
		private float					time;
		private int						index;
		private Orientation3D			_orientation = new Orientation3D();
		private Orientation3D[] 		_waypoints;
		private Orientation3D			waypointStart;
		private Orientation3D			waypointLast;
		public Action					__complete;

		private bool					editorActive;

		public enum State
		{
			Idle,
			Path,
			PauseAtEnd,
			ReturnToPlayer
		}
		
		public void Awake()
		{
			_transform = transform;
			// Hands this intro to the camera, which is expected to drive ManualUpdate.
			localCamera.Intro_Init(this);
		}
		
		public void RefreshPosition()
		{
			_transform.position = PlayGlobal.level.grid.center;
		}
		
		public void ManualUpdate(float pElapsed)
		{
			// All three run in sequence, so a phase change carries on in the same call: with
			// totalTime 2, time 1.9 and elapsed 0.2, the path finishes and the pause already
			// counts 0.2.
			Path_Update(pElapsed);
			Pause_Update(pElapsed);
			ReturnToPlayer_Update(pElapsed);
		}
		
		public void Play(Transform pStartAndEnd, Action pCompleted)
		{
			__complete					=	pCompleted;
			PlayGlobal.level.SetState(PlayLevel.State.Intro);
			time						=	0;
			waypointStart 				= 	Orientation3D.FromTransform(pStartAndEnd);
			// The start orientation is inserted at index 0 so the path begins and ends the flight
			// at the player; the array snapshot is what the lerps read.
			waypoints.Insert(0, waypointStart);
			_waypoints					=	waypoints.ToArray();
			
			Path_Lerp(0);
			state						=	State.Path;
		}
		
		public void Stop()
		{
			PlayGlobal.level.SetState(PlayLevel.State.Play);
			
			// Removes the start inserted by Play, so waypoints again holds only the added markers.
			waypoints.RemoveAt(0);
			state						=	State.Idle;
		}
		
		public void Flush()
		{
			waypoints.Clear();
		}
		
		public void Add(Transform pTransform)
		{
			waypoints.Add(Orientation3D.FromTransform(pTransform));
		}

		// ---------------------------------- PATH ------------------------------------- //
		private void Path_Update(float pElapsed)
		{
			if(state == State.Path)
			{
				time += pElapsed;
				if(time >= totalTime)
				{
					Path_Lerp(1);
					state = State.PauseAtEnd;
					time = 0;
				}
				else
				{
					Path_Lerp(time / totalTime);
				}
			}
		}

		private void Path_Lerp(float pRatio)
		{
			CurveHelper.Path_Lerp(pRatio, _waypoints, ease, ref _orientation);
			localCamera.SetOrientation(_orientation);
		}

		private void Pause_Update(float pElapsed)
		{
			if(state == State.PauseAtEnd)
			{
				time += pElapsed;
				if(time >= pauseAtEndTime)
				{
					ReturnToPlayer();
				}
			}
		}

		private void ReturnToPlayer()
		{
			state			=	State.ReturnToPlayer;
			time			=	0;
			// The return starts from wherever the camera actually is, not from the last waypoint.
			waypointLast 	= 	Orientation3D.FromTransform(localCamera.transform);
		}

		private void ReturnToPlayer_Update(float pElapsed)
		{
			if(state == State.ReturnToPlayer)
			{
				time += pElapsed;

				if(time >= returnToPlayerTime)
				{
					ReturnToPlayer_Lerp(1);
					if(!editorActive)
					{
						Stop();
					}

					// __complete is optional; Play stores whatever callback it is given.
					if(__complete != null)
					{
						__complete.Invoke();
					}
				}
				else
				{
					ReturnToPlayer_Lerp(time / returnToPlayerTime);
				}
			}
		}

		private void ReturnToPlayer_Lerp(float pRatio)
		{
			// Eases the ratio with the same curve as the path, then blends from the captured
			// position back to the start orientation.
			float t = TweenHelper.Ease(0, 1, pRatio, this.ease);
			localCamera.SetOrientation(Orientation3D.Lerp(waypointLast, waypointStart, t));
		}
	}
}
