/*
 * Places the map avatar at a fixed offset from a map button. Set moves it there instantly, and
 * Animate tweens it there over one second and runs the callback on completion.
 */
using UnityEngine;

namespace BrivoMex
{
	public class MapAvatar : MonoBehaviour
	{
		/// <summary>
		/// Added to the target position in both Set and Animate, so both paths end at the same
		/// spot.
		/// </summary>
		static readonly Vector3 OFFSET = new Vector3(-187.0f, -89.0f, -20.0f);
		const float ANIMATION_TIME = 1f;

		Transform _transform;
		Vector3 position;
		TweenerPosition tweener;


		void Awake()
		{
			this._transform = this.transform;
			this.position = this._transform.localPosition;
			this.tweener = this.GetComponent<TweenerPosition>();
		}
			
		public void Set(MapButton pButton)
		{
			this._transform.localPosition = pButton.transform.localPosition + OFFSET;
		}

		public void Animate(Vector3 pDestination, System.Action pCallback)
		{
			tweener.Clear();
			tweener.__completed += pCallback;
			tweener.PlayTo(ANIMATION_TIME, (pDestination + OFFSET));
		}
	}
}
