// Stand-in for UnityEngine's legacy Animation, AnimationState, AnimationClip, AnimationEvent and Animator: clips have a length and events but no curves; a playing clip advances with time and fires its events.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
	}

	public sealed class AnimationClip : Object
	{
		private AnimationEvent[] m_Events = new AnimationEvent[0];

		// Read-only in Unity (it comes from the curves); set by the scene setup here.
		public float length { get; set; }

		// A copy, sorted by time, as Unity returns it.
		public AnimationEvent[] events
		{
			get { return (AnimationEvent[])m_Events.Clone(); }
			set
			{
				List<AnimationEvent> _list = new List<AnimationEvent>(value);
				_list.Sort((a, b) => a.time.CompareTo(b.time));
				m_Events = _list.ToArray();
			}
		}

		public void AddEvent(AnimationEvent evt)
		{
			List<AnimationEvent> _list = new List<AnimationEvent>(m_Events);
			_list.Add(evt);
			events = _list.ToArray();
		}
	}

	public sealed class AnimationState
	{
		// Set by Play; the first step after it also fires events at the start time.
		internal bool fresh;

		internal AnimationState(string name, AnimationClip clip)
		{
			this.name = name;
			this.clip = clip;
			speed = 1f;
		}

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public float time { get; set; }
		public float speed { get; set; }
		public float weight { get; set; }
		public bool enabled { get; set; }
		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour
	{
		// The default clip, played by Play().
		public AnimationClip clip;
		// Clips and the state names they were added under, serialised so that Instantiate copies them.
		[SerializeField] private List<AnimationClip> m_Clips = new List<AnimationClip>();
		[SerializeField] private List<string> m_Names = new List<string>();
		private Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] { get { return State(name); } }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState _s in m_States.Values)
					if (_s.enabled) return true;
				return false;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			int _i = m_Names.IndexOf(newName);
			if (_i >= 0)
			{
				m_Clips[_i] = clip;
				m_States.Remove(newName);
			}
			else
			{
				m_Clips.Add(clip);
				m_Names.Add(newName);
			}
		}

		public bool Play()
		{
			if (clip == null) return false;
			if (!m_Clips.Contains(clip)) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		// Stops the other clips (rewinding them) and plays this one from its current time; false when
		// there is no clip of that name.
		public bool Play(string animation)
		{
			AnimationState _state = State(animation);
			if (_state == null) return false;
			foreach (AnimationState _s in m_States.Values)
			{
				if (_s != _state && _s.enabled) Rewind(_s);
			}
			if (!_state.enabled)
			{
				_state.enabled = true;
				_state.fresh = true;
			}
			_state.weight = 1f;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState _s in m_States.Values) Rewind(_s);
		}

		// Poses the object at the current state times. Clips here carry no curves, so there is no pose to
		// apply, and sampling fires no events.
		public void Sample()
		{
		}

		private AnimationState State(string name)
		{
			AnimationState _state;
			if (!m_States.TryGetValue(name, out _state))
			{
				int _i = m_Names.IndexOf(name);
				if (_i < 0) return null;
				_state = new AnimationState(name, m_Clips[_i]);
				m_States[name] = _state;
			}
			return _state;
		}

		private static void Rewind(AnimationState state)
		{
			state.enabled = false;
			state.fresh = false;
			state.time = 0f;
		}

		// Advances each playing clip, fires the events whose time was crossed (those at the start time too on
		// the first step after Play) and stops a clip that reached its end.
		private void Update()
		{
			foreach (AnimationState _s in new List<AnimationState>(m_States.Values))
			{
				if (!_s.enabled) continue;
				float _from = _s.time;
				float _to = _from + Time.deltaTime * _s.speed;
				bool _fresh = _s.fresh;
				_s.fresh = false;
				_s.time = _to;

				AnimationEvent[] _events = _s.clip.events;
				for (int i = 0; i < _events.Length; i++)
				{
					float _t = _events[i].time;
					if ((_t > _from || (_fresh && _t == _from)) && _t <= _to)
					{
						SendMessage(_events[i].functionName, string.IsNullOrEmpty(_events[i].stringParameter) ? null : _events[i].stringParameter);
						// A receiver may stop, rewind or restart the clip.
						if (!_s.enabled || _s.time != _to) break;
					}
				}

				if (_s.enabled && _s.time >= _s.length) Rewind(_s);
			}
		}
	}

	public class Animator : Behaviour
	{
		private Dictionary<string, int> m_Integers = new Dictionary<string, int>();

		public void SetInteger(string name, int value) { m_Integers[name] = value; }
	}
}
