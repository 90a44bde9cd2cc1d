using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// The soft-body wobble of a jelly. The top of the body is a damped spring: a kick moves it,
	/// and while it swings the jelly's mesh (assetJelly) leans toward the sideways part of the
	/// offset and squashes or stretches along up with the rest. The pose taken when a wobble starts
	/// from rest is given back when it settles.
	/// </summary>
	public class JellyCorners
	{
		private const float STIFFNESS = 200f;
		private const float DAMPING = 10f;
		/// <summary>
		/// Degrees of lean per unit of sideways offset.
		/// </summary>
		private const float LEAN = 30f;
		/// <summary>
		/// Stretch along up per unit of upward offset; the other two axes give back half of it.
		/// </summary>
		private const float SQUASH = 0.3f;
		private const float REST = 0.0001f;

		private Jelly owner;
		private Transform visual;
		private Quaternion restRotation;
		private Vector3 restScale;
		private Vector3 offset = new Vector3();
		private Vector3 velocity = new Vector3();
		private bool wobbling;

		public JellyCorners(Jelly pOwner)
		{
			owner = pOwner;
			visual = owner.assetJelly.transform;
		}

		/// <summary>
		/// Kicks the top along pDirection with a speed drawn from pStrength.
		/// </summary>
		public void WobbleTop(Vector3 pDirection, Range pStrength)
		{
			if (!wobbling)
			{
				restRotation = visual.localRotation;
				restScale = visual.localScale;
				wobbling = true;
			}

			velocity += pDirection.normalized * pStrength.Random();
		}

		public void Process()
		{
			if (wobbling)
			{
				float dt = Time.deltaTime;

				velocity += (offset * -STIFFNESS - velocity * DAMPING) * dt;
				offset += velocity * dt;

				if (offset.sqrMagnitude < REST && velocity.sqrMagnitude < REST)
				{
					offset = Vector3.zero;
					velocity = Vector3.zero;
					wobbling = false;
					visual.localRotation = restRotation;
					visual.localScale = restScale;
				}
				else
				{
					Apply();
				}
			}
		}

		private void Apply()
		{
			Orientation orientation = GlobalReference.data.levels.level.jellySpace ? owner.orientation : PlayGlobal.level.orientation;
			Vector3 up = orientation.down * -1f;
			float rise = Vector3.Dot(offset, up);
			Vector3 lean = offset - up * rise;

			Quaternion parent = visual.parent.rotation;
			Quaternion tilt = Quaternion.AngleAxis(lean.magnitude * LEAN, Vector3.Cross(up, lean));
			visual.localRotation = Quaternion.Inverse(parent) * tilt * parent * restRotation;

			// The body rolls by quarter turns, so up lies along one of the mesh's own axes.
			Vector3 localUp = Quaternion.Inverse(parent * restRotation) * up;
			int upIndex = 0;

			for (int i = 1; i < 3; ++i)
			{
				if (Mathf.Abs(localUp[i]) > Mathf.Abs(localUp[upIndex]))
				{
					upIndex = i;
				}
			}

			Vector3 scale = restScale * (1f - rise * SQUASH * 0.5f);
			scale[upIndex] = restScale[upIndex] * (1f + rise * SQUASH);
			visual.localScale = scale;
		}
	}
}
