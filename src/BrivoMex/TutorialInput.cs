/*
 * Four input flags (tap, double tap, swipe, rotate) that are copied from or written to the game's
 * global input permissions. TutorialInputOverride sets only one of those flags.
 */
using BrivoMex.Data;
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class TutorialInput
	{
		public bool tap;
		public bool doubleTap;
		public bool swipe;
		public bool rotate;

		/// <summary>
		/// Takes a snapshot of the current global flags, which SetGlobal later restores.
		/// </summary>
		public void FromGlobal()
		{
			rotate = PlayGlobal.game.inputAllowRotate;
			tap = PlayGlobal.game.inputAllowTap;
			doubleTap = PlayGlobal.game.inputAllowDoubleTap;
			swipe = PlayGlobal.game.inputAllowSwipe;
		}

		/// <summary>
		/// Overwrites all four global flags at once.
		/// </summary>
		public void SetGlobal()
		{
			PlayGlobal.game.inputAllowRotate = rotate;
			PlayGlobal.game.inputAllowTap = tap;
			PlayGlobal.game.inputAllowDoubleTap = doubleTap;
			PlayGlobal.game.inputAllowSwipe = swipe;
		}
	}

	[System.Serializable]
	public class TutorialInputOverride
	{
		public enum Type
		{
			Tap,
			DoubleTap,
			Swipe,
			Rotate
		}

		public Type type;
		public bool value;

		/// <summary>
		/// A type outside the four cases leaves every flag unchanged.
		/// </summary>
		public void Process()
		{
			switch(type)
			{
				case Type.Tap:
					PlayGlobal.game.inputAllowTap = value;
					break;

				case Type.DoubleTap:
					PlayGlobal.game.inputAllowDoubleTap = value;
					break;

				case Type.Rotate:
					PlayGlobal.game.inputAllowRotate = value;
					break;

				case Type.Swipe:
					PlayGlobal.game.inputAllowSwipe = value;
					break;
			}
		}
	}
}
