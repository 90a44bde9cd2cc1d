using UnityEngine;

/// <summary>
/// Base tween: runs a 0..1 ratio over time after delay and poses each frame through Lerp with the
/// eased ratio. At the end it stops and raises __completed, whose handlers may call Play again.
/// Subclasses override Lerp to move, scale or fade something.
/// </summary>
public class Tweener : MonoBehaviour
{
	public float time = 1f;
	public float delay;
	public TweenHelper.EaseType ease;
	public bool ignoreTimeScale = true;

	public event System.Action __completed;

	protected bool _playing;
	protected float _ratio;
	protected float _delay;

	public bool playing
	{
		get { return _playing; }
	}

	/// <summary>
	/// The raw progress, 0..1. Setting it poses the tween there.
	/// </summary>
	public float ratio
	{
		get { return _ratio; }
		set
		{
			_ratio = value;
			Lerp(Eased(_ratio));
		}
	}

	/// <summary>
	/// What Lerp gets for the raw ratio: the eased ratio.
	/// </summary>
	protected virtual float Eased(float pRatio)
	{
		return TweenHelper.Ease(0f, 1f, pRatio, ease);
	}

	/// <summary>
	/// Restarts from 0, posed at the start while the delay runs.
	/// </summary>
	public virtual void Play()
	{
		_delay = delay;
		_playing = true;
		ratio = 0f;
	}

	public virtual void Stop()
	{
		_playing = false;
	}

	/// <summary>
	/// Poses the tween at an eased ratio.
	/// </summary>
	public virtual void Lerp(float pRatio)
	{
	}

	public void Clear()
	{
		__completed = null;
	}

	protected virtual void Update()
	{
		if (_playing)
		{
			float _elapsed = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

			if (_delay > 0f)
			{
				_delay -= _elapsed;

				if (_delay > 0f) return;

				// The part of this frame past the delay counts toward the tween.
				_elapsed = -_delay;
				_delay = 0f;
			}

			ratio = (time > 0f) ? Mathf.Min(1f, _ratio + _elapsed / time) : 1f;

			if (_ratio >= 1f)
			{
				_playing = false;
				Completed();
			}
		}
	}

	protected void Completed()
	{
		if (__completed != null) __completed();
	}
}
