using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// Bianca's special sticks her to the cells around her: while sticking she neither falls nor
	/// moves, so she stays put through a flip and counts as ground for the level.
	/// </summary>
	public class Jelly_Bianca : Jelly
	{
		private bool sticking;
		private bool groundBase;

		public override void Awake()
		{
			base.Awake();
			gameObject.AddComponent<HistoryTarget_JellyBianca>();
			groundBase = grid.ground;
		}

		public override void Special()
		{
			// Sticking mid-move or mid-fall would leave her between cells.
			if(!busy)
			{
				base.Special();
				Sticking_Set(!sticking);
			}
		}

		public override void Move(int pAxis, int pDir)
		{
			if(!sticking)
			{
				base.Move(pAxis, pDir);
			}
		}

		private void Sticking_Set(bool pSticking)
		{
			sticking = pSticking;
			// A non-fallable jelly never starts a fall, and a ground grid object never counts as
			// falling to death, so flips stay allowed. Once released, SlowUpdate lets her fall.
			fallable = !sticking;
			grid.ground = sticking || groundBase;
		}

		public void History_Get(ref HistoryItem_JellyBianca oItem)
		{
			oItem.sticking = sticking;
		}

		public void History_Set(HistoryItem_JellyBianca oItem)
		{
			Sticking_Set(oItem.sticking);
		}
	}
}
