using UnityEngine;
using System.Collections.Generic;

namespace BrivoMex
{
	/// <summary>
	/// Keeps the level's jellies and the selected one. Jellies join on Scene_Loaded; a jelly that
	/// goes home leaves play, and the level is completed when none is left.
	/// </summary>
	public class JellyManager : MonoBehaviour
	{
		/// <summary>
		/// The selected jelly; set in the scene so the right jelly selects itself on load.
		/// </summary>
		public Jelly jelly;

		[HideInInspector]
		public List<Jelly> stack = new List<Jelly>();

		private List<Jelly> playing = new List<Jelly>();

		private Bounds _bounds = new Bounds(Vector3.zero, Vector3.one);

		/// <summary>
		/// Jellies not yet home.
		/// </summary>
		public int count
		{
			get
			{
				return playing.Count;
			}
		}

		public bool busy
		{
			get
			{
				return playing.Exists(oFind => oFind.busy);
			}
		}

		public bool falling
		{
			get
			{
				return playing.Exists(oFind => oFind.falling);
			}
		}

		private void Awake()
		{
			gameObject.AddComponent<HistoryTarget_JellyManager>();
		}

		private void OnDestroy()
		{
			stack.Clear();
			playing.Clear();
		}

		public void Add(Jelly pJelly)
		{
			stack.Add(pJelly);

			if (!pJelly.home)
			{
				playing.Add(pJelly);
			}

			// A scene that names no selected jelly starts on the first one to join.
			if (jelly == null)
			{
				jelly = pJelly;
			}
		}

		/// <summary>
		/// Selects the jelly: the previous one stops pulsing, the camera follows the new one and it
		/// plays its select wobble, particles and JELLY_SELECT.
		/// </summary>
		public void Set(Jelly pJelly)
		{
			if (jelly != null && jelly != pJelly)
			{
				jelly.Pulse_Stop();
			}

			jelly = pJelly;
			PlayGlobal.camera.Set(jelly.transform);
			jelly.Select();
		}

		public void Event_Jelly_Home(Jelly pJelly)
		{
			playing.Remove(pJelly);

			if (playing.Count > 0)
			{
				Set(playing[0]);
			}
			else
			{
				PlayGlobal.level.Completed();
			}
		}

		public void Event_Jelly_HomeUndo(Jelly pJelly)
		{
			if (!playing.Contains(pJelly))
			{
				playing.Add(pJelly);
			}
		}

		public void SlowUpdate()
		{
			for (int i = 0; i < playing.Count; ++i)
			{
				if (!playing[i].dead)
				{
					playing[i].SlowUpdate();
				}
			}
		}

		/// <summary>
		/// Whether a jelly would find no ground along the given down axis. In jellySpace levels a
		/// flip turns only the selected jelly, so only it is checked.
		/// </summary>
		public bool FallToDeath(int pDownIndex, int pDownValue)
		{
			for (int i = 0; i < playing.Count; ++i)
			{
				Jelly j = playing[i];

				if (!j.dead && !j.grid.ground && (!GlobalReference.data.levels.level.jellySpace || j == jelly))
				{
					Vector3 p = j.transform.position;

					if (PlayGlobal.level.grid.Ground(p.x, p.y, p.z, pDownIndex, pDownValue) == null)
					{
						return true;
					}
				}
			}

			return false;
		}

		public bool Safe()
		{
			return playing.TrueForAll(oFind => oFind.Safe());
		}

		/// <summary>
		/// The jelly under the current tap: the ray from the play camera through the tap is tested
		/// against the cells each jelly fills, and the nearest hit wins.
		/// </summary>
		public Jelly Input_CollisionCheck()
		{
			Ray ray = PlayGlobal.camera.localCamera.ScreenPointToRay(InputHelper.Tap_Position());
			Jelly closest = null;
			float closestDistance = 0f;
			float distance;

			for (int i = 0; i < playing.Count; ++i)
			{
				Jelly j = playing[i];

				if (!j.dead)
				{
					for (int v = 0; v < j.grid.volumeCount; ++v)
					{
						_bounds.center = j.transform.position + j.grid.volume[v];

						if (_bounds.IntersectRay(ray, out distance) && (closest == null || distance < closestDistance))
						{
							closest = j;
							closestDistance = distance;
						}
					}
				}
			}

			return closest;
		}

		/// <summary>
		/// Nearest jelly in play within pRadius of pPoint whose direction from the point is within
		/// the cone of pForward (dot at least pDot), other than the one owning pIgnore.
		/// </summary>
		public Jelly GetClosestVisible(Vector3 pPoint, float pRadius, Vector3 pForward, float pDot, GridObject pIgnore)
		{
			Jelly closest = null;
			float closestDistance = pRadius;
			Vector3 forward = pForward.normalized;

			for (int i = 0; i < playing.Count; ++i)
			{
				Jelly j = playing[i];
				Vector3 delta = j.transform.position - pPoint;
				float distance = delta.magnitude;

				if (!j.dead && j.grid != pIgnore && distance <= closestDistance && Vector3.Dot(forward, delta.normalized) >= pDot)
				{
					closest = j;
					closestDistance = distance;
				}
			}

			return closest;
		}

		public void LookAtReset()
		{
			for (int i = 0; i < playing.Count; ++i)
			{
				playing[i].LookAt_Reset();
			}
		}

		public void View_Stop()
		{
			for (int i = 0; i < stack.Count; ++i)
			{
				stack[i].FallArrow_Clear();
			}
		}
	}
}
