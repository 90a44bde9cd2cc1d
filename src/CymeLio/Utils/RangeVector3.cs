using UnityEngine;

namespace CymeLio.Utils
{
	/// <summary>
	/// A span between two points, such as a touch from where it started to where it is now.
	/// </summary>
	public class RangeVector3
	{
		public Vector3 from = new Vector3();
		public Vector3 to = new Vector3();

		public Vector3 delta
		{
			get { return to - from; }
		}

		/// <summary>
		/// The direction of delta with length 1 (zero when from and to meet).
		/// </summary>
		public Vector3 unit
		{
			get { return (to - from).normalized; }
		}
	}
}
