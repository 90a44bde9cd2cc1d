using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// Keeps a level object on the grid: its position is rounded to whole cells when it wakes, the
	/// same rounding the Grid applies when it reads positions.
	/// </summary>
	public class Snappable : MonoBehaviour
	{
		private void Awake()
		{
			Vector3 position = transform.position;
			position.x = Mathf.Round(position.x);
			position.y = Mathf.Round(position.y);
			position.z = Mathf.Round(position.z);
			transform.position = position;
		}
	}
}
