using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// Moves this object's local position from..to.
	/// </summary>
	public class TweenerPosition : Tweener
	{
		public Vector3 from;
		public Vector3 to;

		/// <summary>
		/// Moves from where the object stands now to pTo (local) over pTime seconds.
		/// </summary>
		public void PlayTo(float pTime, Vector3 pTo)
		{
			from = transform.localPosition;
			to = pTo;
			time = pTime;
			Play();
		}

		public override void Lerp(float pRatio)
		{
			// Unclamped, so Back and Elastic eases overshoot the ends.
			transform.localPosition = Vector3.LerpUnclamped(from, to, pRatio);
		}
	}
}
