using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// Brute's special turns on smashing: while it is on, rolling into a resting object breaks it
	/// (Interactable.Die) and Brute rolls into its cell instead of pushing it or climbing it.
	/// </summary>
	public class Jelly_Brute : Jelly
	{
		private bool special;
		private Interactable smashObject;

		public override void Awake()
		{
			base.Awake();
			gameObject.AddComponent<HistoryTarget_JellyBrute>();
		}

		public override void Special()
		{
			base.Special();
			special = !special;
		}

		public override void Move(int pAxis, int pDir)
		{
			base.Move(pAxis, pDir);

			// The object breaks only once the move has started, after it captured history, so an
			// undo brings it back.
			if(moving && smashObject != null)
			{
				smashObject.Die();
			}

			smashObject = null;
		}

		protected override bool Move_Check(bool pPush, int pMoveDir, ref Vector3 pMoveFrom, ref Vector3 pMoveTo, ref bool pPushing, ref Interactable pPushObject)
		{
			smashObject = null;

			if(special)
			{
				GridObject target = PlayGlobal.level.grid.At(pMoveTo.x, pMoveTo.y, pMoveTo.z, grid);
				Interactable interactable = target != null ? target.GetComponent<Interactable>() : null;

				// Only a resting object in its normal state breaks, and only where the cell has
				// ground below, as for any other move.
				if(interactable != null && interactable.state == Interactable.State.Normal && !interactable.falling &&
					PlayGlobal.level.grid.Ground(pMoveTo.x, pMoveTo.y, pMoveTo.z, PlayGlobal.level.orientation.downIndex, PlayGlobal.level.orientation.downValue) != null)
				{
					pPushing = false;
					smashObject = interactable;
					return true;
				}
			}

			return base.Move_Check(pPush, pMoveDir, ref pMoveFrom, ref pMoveTo, ref pPushing, ref pPushObject);
		}

		public void History_Get(ref HistoryItem_JellyBrute oItem)
		{
			oItem.special = special;
		}

		public void History_Set(HistoryItem_JellyBrute oItem)
		{
			special = oItem.special;
		}
	}
}
