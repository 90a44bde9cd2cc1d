using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// Scales a list of transforms from..to one after another. Each item takes nodeTime seconds and
	/// the starts are spread evenly so the last item ends at timeTotal: with timeTotal = count *
	/// nodeTime a new item starts every nodeTime. The timeline runs linear and each item is eased
	/// on its own. __itemStarted and __itemCompleted are raised in item order while playing;
	/// __itemLerp (index, linear item ratio) on every pose, so Lerp(0) and Lerp(1) also reach the
	/// listeners.
	/// </summary>
	public class TweenerMultiScaleStagger : Tweener
	{
		public Transform[] transforms;
		public float timeTotal = 1f;
		public float nodeTime = 0.5f;
		public Vector3 from = Vector3.zero;
		public Vector3 to = Vector3.one;

		public event System.Action<int> __itemStarted;
		public event System.Action<int> __itemCompleted;
		public event System.Action<int, float> __itemLerp;

		private int _started;
		private int _completed;

		/// <summary>
		/// Takes up the current transforms and times: the tween lasts timeTotal and no item counts
		/// as started. Play calls it too.
		/// </summary>
		public void Init()
		{
			time = timeTotal;
			_started = 0;
			_completed = 0;
		}

		public override void Play()
		{
			Init();
			base.Play();
		}

		/// <summary>
		/// Poses every item at the timeline ratio pRatio (0..1 of timeTotal).
		/// </summary>
		public override void Lerp(float pRatio)
		{
			int _count = transforms.Length;
			float _now = pRatio * timeTotal;
			float _step = (_count > 1) ? (timeTotal - nodeTime) / (_count - 1) : 0f;
			// Item events wait for the delay; Play poses at 0 before it has run.
			bool _events = _playing && _delay <= 0f;

			for (int i = 0; i < _count; i++)
			{
				float _start = i * _step;
				// At the end of the timeline every item is done, whatever the rounding.
				float _itemRatio = (pRatio >= 1f) ? 1f : ((nodeTime > 0f) ? Mathf.Clamp01((_now - _start) / nodeTime) : (_now >= _start ? 1f : 0f));

				if (_events && i == _started && _now >= _start)
				{
					_started++;
					if (__itemStarted != null) __itemStarted(i);
				}

				transforms[i].localScale = Vector3.LerpUnclamped(from, to, TweenHelper.Ease(0f, 1f, _itemRatio, ease));

				if (__itemLerp != null) __itemLerp(i, _itemRatio);

				if (_events && i == _completed && _itemRatio >= 1f)
				{
					_completed++;
					if (__itemCompleted != null) __itemCompleted(i);
				}
			}
		}

		/// <summary>
		/// Lerp gets the linear timeline ratio: the ease applies per item.
		/// </summary>
		protected override float Eased(float pRatio)
		{
			return pRatio;
		}
	}
}
