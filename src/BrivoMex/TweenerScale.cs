using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// Scales this object's local scale from..to.
	/// </summary>
	public class TweenerScale : Tweener
	{
		public Vector3 from = Vector3.zero;
		public Vector3 to = Vector3.one;

		public override void Lerp(float pRatio)
		{
			// Unclamped, so Back and Elastic eases overshoot the ends.
			transform.localScale = Vector3.LerpUnclamped(from, to, pRatio);
		}
	}
}
