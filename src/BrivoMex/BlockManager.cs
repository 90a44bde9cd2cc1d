/*
 * Keeps every registered block in a list, and separately those that carry a BlockMovable
 * component. Add also puts each block's grid object into the level grid, except for movable blocks
 * flagged as hazards. Find returns the first block whose GameObject name matches. Movable_InPath
 * tests whether a unit-size box at a position lies on any segment of a movable block's marker
 * path.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrivoMex
{
	public class BlockManager : MonoBehaviour
	{
		private List<Block> blocks				= new List<Block>();
		private List<BlockMovable> movable		= new List<BlockMovable>();

		Bounds _bounds							= new Bounds(Vector3.zero, Vector3.one);
		Ray _ray								= new Ray();
		
		//_________________________________
		
		void OnDestroy()
		{	
			blocks.Clear();
			movable.Clear();

			blocks = null;
			movable = null;
		}

		public void Add(Block pBlock)
		{
			blocks.Add(pBlock);
			
			// A block counts as movable by having a BlockMovable component on the same GameObject,
			// not by its own type.
			BlockMovable _movable = pBlock.gameObject.GetComponent<BlockMovable>();

			if (_movable != null)
			{
				movable.Add(_movable);

				if (!_movable.data.hazard)
				{
					PlayGlobal.level.grid.Add(_movable.grid);
				}
			}
			else
			{
				PlayGlobal.level.grid.Add(pBlock.grid);
			}
		}

		// Find
		public Block Find(string pName)
		{
			return blocks.Find((Block oFind) =>
			{
				return oFind.name == pName;
			});
		}

		public bool Movable_InPath(Vector3 pPosition)
		{
			bool collides = false;
			float distance = 0;

			// _bounds keeps the 1x1x1 size from its initializer and only the center moves, so the
			// test uses a unit box around pPosition.
			_bounds.center = pPosition;

			for (int i = 0; i < movable.Count; ++i)
			{
				// Starting at 1 checks each segment from marker q-1 to marker q. A path with fewer
				// than two markers has no segments and never collides.
				for (int q = 1; q < movable[i].data.markers.Length; ++q)
				{
					Vector3 _delta = movable[i].data.markers[q].marker._transform.position - movable[i].data.markers[q-1].marker._transform.position;
					_ray.origin = movable[i].data.markers[q-1].marker._transform.position;
					
					_ray.direction = Vector3.Normalize(_delta);
					
					bool collide = _bounds.IntersectRay(_ray, out distance);
					
					// IntersectRay tests the unbounded ray, so the distance check limits the hit
					// to the segment. With markers at (0,0,0) and (4,0,0), a box at (6,0,0) is met
					// at 5.5, and since 5.5 > 4 it does not count.
					if (collide && distance < _delta.magnitude)
					{
						collides = true;
						break;
					}
				}

				if (collides)
				{
					break;
				}
			}
			
			return collides;
		}
	}
}
