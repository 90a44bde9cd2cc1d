using UnityEngine;

/// <summary>
/// Fades an AudioPlayer's volume across a range.
/// </summary>
public class TweenerVolume : Tweener
{
	[HideInInspector]
	public AudioPlayer player;

	protected Range range;

	public void Play(Range pRange, float pTime)
	{
		range = pRange;
		time = pTime;
		Play();
	}

	/// <summary>
	/// Does nothing before the first fade sets a range (AudioPlayer resets the ratio on each play).
	/// </summary>
	public override void Lerp(float pRatio)
	{
		if (range != null)
		{
			player.volume = range.Lerp(pRatio);
		}
	}
}
