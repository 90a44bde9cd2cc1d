using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// Brain links up with a computer block beside it: the computer lights up, the brain glows,
	/// and the special (a double tap, or a tap on the computer) runs the computer's actions.
	/// </summary>
	public class Jelly_Brain : Jelly
	{
		private BlockComputer computer;

		public override void Special()
		{
			if(computer != null)
			{
				base.Special();
				computer.Execute();
			}
		}

		public override void SlowUpdate()
		{
			base.SlowUpdate();

			// Checked on every slow update, so moves, falls, flips and undos all relink.
			if(!busy)
			{
				Computer_Set(Computer_Find());
			}
		}

		private void OnDisable()
		{
			// Home or dead: the computer lets go of this brain.
			Computer_Set(null);
		}

		private BlockComputer Computer_Find()
		{
			BlockComputer found = null;
			Orientation orientation = GlobalReference.data.levels.level.jellySpace ? this.orientation : PlayGlobal.level.orientation;

			// The four cells beside the jelly: left, right, forward and back.
			for(int i = 0; i < 4 && found == null; ++i)
			{
				Vector3 side = (i < 2 ? orientation.left : orientation.forward) * (i % 2 == 0 ? 1f : -1f);
				GridObject neighbour = PlayGlobal.level.grid.At(position.x + side.x, position.y + side.y, position.z + side.z, grid);

				if(neighbour != null)
				{
					found = neighbour.GetComponent<BlockComputer>();
				}
			}

			return found;
		}

		private void Computer_Set(BlockComputer pComputer)
		{
			if(pComputer != computer)
			{
				if(computer != null)
				{
					computer.Deactivate();
				}

				computer = pComputer;

				if(computer != null)
				{
					computer.Activate(this);
				}

				Special_Glow(computer != null);
			}
		}
	}
}
