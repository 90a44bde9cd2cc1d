using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// A laser aimed through its transform's forward. Charging for chargeTime makes it fire; while
	/// firing, the beam runs through the grid cells along forward up to range and stops at the
	/// first object in its way, killing it if it is a jelly. Off stops it.
	/// </summary>
	public class LaserEmitter : MonoBehaviour
	{
		public enum State
		{
			Off,
			Charging,
			Firing
		}

		private const float STEP = 0.25f;

		/// <summary>
		/// One object per state, shown while in that state (indexed by State).
		/// </summary>
		public GameObject[] states = new GameObject[0];
		public float chargeTime = 0.5f;
		public float range = 20f;

		[HideInInspector]
		public State state = State.Off;
		/// <summary>
		/// What stops the beam (null when nothing).
		/// </summary>
		[HideInInspector]
		public GridObject hit;

		private Transform _transform;
		private GridObject owner;
		private float time;

		private void Awake()
		{
			_transform = transform;
			// The object carrying the emitter (disco ball, robot) sits in its own cell and does
			// not stop the beam.
			owner = GetComponentInParent<GridObject>();
			Set(State.Off);
		}

		private void Update()
		{
			if (PlayGlobal.level.state == PlayLevel.State.Play)
			{
				if (state == State.Charging)
				{
					time += Time.deltaTime;

					if (time >= chargeTime)
					{
						Set(State.Firing);
					}
				}

				if (state == State.Firing)
				{
					Fire();
				}
			}
		}

		public void Set(State pState)
		{
			state = pState;
			time = 0f;
			hit = null;

			for (int i = 0; i < states.Length; ++i)
			{
				states[i].SetActive(i == (int)state);
			}
		}

		private void Fire()
		{
			Vector3 origin = _transform.position;
			Vector3 forward = _transform.forward;

			hit = null;

			for (float d = STEP; d <= range && hit == null; d += STEP)
			{
				Vector3 p = origin + forward * d;
				hit = PlayGlobal.level.grid.At(p.x, p.y, p.z, owner);
			}

			if (hit != null)
			{
				Jelly jelly = hit.GetComponent<Jelly>();

				if (jelly != null)
				{
					jelly.Die();
				}
			}
		}
	}
}
