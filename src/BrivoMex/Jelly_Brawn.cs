using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// Brawn's special flexes its strength: while it is on, Brawn pushes moveable objects
	/// whether or not its data allows pushing.
	/// </summary>
	public class Jelly_Brawn : Jelly
	{
		private bool special;

		public override void Awake()
		{
			base.Awake();
			gameObject.AddComponent<HistoryTarget_JellyBrawn>();
		}

		public override void Special()
		{
			base.Special();
			special = !special;
		}

		protected override bool Move_Check(bool pPush, int pMoveDir, ref Vector3 pMoveFrom, ref Vector3 pMoveTo, ref bool pPushing, ref Interactable pPushObject)
		{
			return base.Move_Check(pPush || special, pMoveDir, ref pMoveFrom, ref pMoveTo, ref pPushing, ref pPushObject);
		}

		public void History_Get(ref HistoryItem_JellyBrawn oItem)
		{
			oItem.special = special;
		}

		public void History_Set(HistoryItem_JellyBrawn oItem)
		{
			special = oItem.special;
		}
	}
}
