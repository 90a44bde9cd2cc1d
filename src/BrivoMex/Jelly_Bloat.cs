using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// Bloat's special inflates it into the free cell above (against gravity), so it fills two
	/// cells of the grid until it deflates. It cannot roll while bloated.
	/// </summary>
	public class Jelly_Bloat : Jelly
	{
		private bool _bloated;

		public bool bloated
		{
			get
			{
				return _bloated;
			}
		}

		public override void Awake()
		{
			base.Awake();
			gameObject.AddComponent<HistoryTarget_JellyBloat>();
		}

		public override void Special()
		{
			if(!busy)
			{
				// Inflating needs the cell above to be empty; deflating is always possible.
				if(_bloated || Bloat_Free())
				{
					base.Special();
					Bloat_Set(!_bloated);
				}
			}
		}

		public override void Move(int pAxis, int pDir)
		{
			if(!_bloated)
			{
				base.Move(pAxis, pDir);
			}
		}

		private Vector3 Bloat_Up()
		{
			Orientation orientation = GlobalReference.data.levels.level.jellySpace ? this.orientation : PlayGlobal.level.orientation;
			return orientation.down * -1f;
		}

		private bool Bloat_Free()
		{
			Vector3 up = position + Bloat_Up();
			return PlayGlobal.level.grid.At(up.x, up.y, up.z, grid) == null;
		}

		private void Bloat_Set(bool pBloated)
		{
			_bloated = pBloated;
			// The grid volume holds offsets from the jelly's cell: the extra cell sits above it.
			grid.Volume_Reset();

			if(_bloated)
			{
				grid.Volume_Add(Bloat_Up());
			}
		}

		protected override void Event_Flip_Complete(object pData)
		{
			base.Event_Flip_Complete(pData);

			// The extra cell follows the new up; with no room there the jelly deflates.
			if(_bloated)
			{
				Bloat_Set(Bloat_Free());
			}
		}

		public void History_Get(ref HistoryItem_JellyBloat oItem)
		{
			oItem.bloated = _bloated;
		}

		public void History_Set(HistoryItem_JellyBloat oItem)
		{
			Bloat_Set(oItem.bloated);
		}
	}
}
