using UnityEngine;
using System.Collections.Generic;

namespace BrivoMex
{
	/// <summary>
	/// The level's cell map. Each GridObject fills the cells of its volume: world-axis offsets
	/// added to its transform position, rounded to whole cells (the collision tests compare them
	/// unrounded). Queries read the objects' current transforms, so moving objects are always found
	/// where they are now. Inactive objects are skipped.
	/// </summary>
	public class Grid
	{
		private const float OVERLAP = 0.99f;

		private List<GridObject> objects = new List<GridObject>();

		private Vector3 _cell = new Vector3();

		public Grid()
		{
		}

		/// <summary>
		/// Middle of the box spanned by every registered object's cells.
		/// </summary>
		public Vector3 center
		{
			get
			{
				Vector3 min = Vector3.zero;
				Vector3 max = Vector3.zero;
				bool first = true;

				for (int i = 0; i < objects.Count; ++i)
				{
					for (int v = 0; v < objects[i].volumeCount; ++v)
					{
						Vector3 cell = Cell(objects[i], v);

						if (first)
						{
							min = max = cell;
							first = false;
						}
						else
						{
							min = Vector3.Min(min, cell);
							max = Vector3.Max(max, cell);
						}
					}
				}

				return (min + max) * 0.5f;
			}
		}

		/// <summary>
		/// Objects register from their own Start or on Scene_Loaded, before or after this runs, so
		/// Init keeps them: it drops destroyed ones and renumbers the rest.
		/// </summary>
		public void Init()
		{
			objects.RemoveAll(oFind => oFind == null);

			for (int i = 0; i < objects.Count; ++i)
			{
				objects[i].grid = this;
				objects[i].index = i;
			}
		}

		public void Add(GridObject pObject)
		{
			if (pObject.grid != this)
			{
				pObject.grid = this;
				pObject.index = objects.Count;
				objects.Add(pObject);
			}
		}

		/// <summary>
		/// First ground object below the cell of the point along the down axis (the point's own
		/// cell is not searched); null when the column holds none, a fall to death.
		/// </summary>
		public GridObject Ground(float pX, float pY, float pZ, int pDownIndex, int pDownValue)
		{
			GridObject ground = null;
			float closest = 0f;

			SetCell(pX, pY, pZ);

			for (int i = 0; i < objects.Count; ++i)
			{
				GridObject o = objects[i];

				if (o.active && o.ground)
				{
					for (int v = 0; v < o.volumeCount; ++v)
					{
						Vector3 cell = Cell(o, v);
						float distance = (cell[pDownIndex] - _cell[pDownIndex]) * pDownValue;
						bool column = true;

						for (int axis = 0; axis < 3; ++axis)
						{
							if (axis != pDownIndex && cell[axis] != _cell[axis])
							{
								column = false;
							}
						}

						if (column && distance > 0f && (ground == null || distance < closest))
						{
							ground = o;
							closest = distance;
						}
					}
				}
			}

			return ground;
		}

		/// <summary>
		/// Fills pHits (cleared first) with every active object overlapping a cell at pPosition
		/// (not rounded, so a block on its way meets what lies ahead of it) that is not in
		/// pExceptions, and tells whether there was any.
		/// </summary>
		public bool Collision(Vector3 pPosition, List<GridObject> pExceptions, ref List<GridObject> pHits)
		{
			pHits.Clear();

			for (int i = 0; i < objects.Count; ++i)
			{
				if (objects[i].active && !pExceptions.Contains(objects[i]) && Overlaps(objects[i], pPosition))
				{
					pHits.Add(objects[i]);
				}
			}

			return pHits.Count > 0;
		}

		public bool Collide(Vector3 pPosition, List<GridObject> pExceptions)
		{
			for (int i = 0; i < objects.Count; ++i)
			{
				if (objects[i].active && !pExceptions.Contains(objects[i]) && Overlaps(objects[i], pPosition))
				{
					return true;
				}
			}

			return false;
		}

		public GridObject At(float pX, float pY, float pZ)
		{
			return At(pX, pY, pZ, null);
		}

		public GridObject At(float pX, float pY, float pZ, GridObject pIgnore)
		{
			return Find(pX, pY, pZ, pIgnore, false);
		}

		public GridObject Dynamic_At(float pX, float pY, float pZ)
		{
			return Dynamic_At(pX, pY, pZ, null);
		}

		public GridObject Dynamic_At(float pX, float pY, float pZ, GridObject pIgnore)
		{
			return Find(pX, pY, pZ, pIgnore, true);
		}

		/// <summary>
		/// What an interactable falling into pPosition lands on: the occupant of that cell, as long
		/// as it rests on something. A moving occupant that is not ground counts only if the stack
		/// under it reaches ground or a fixed object; null means keep falling.
		/// </summary>
		public GridObject FellToGround(Vector3 pPosition, Orientation pOrientation, GridObject pIgnore)
		{
			GridObject below = At(pPosition.x, pPosition.y, pPosition.z, pIgnore);
			GridObject support = below;
			Vector3 cell = pPosition;

			while (support != null && support.dynamic && !support.ground)
			{
				cell += pOrientation.down;
				support = At(cell.x, cell.y, cell.z, support);
			}

			return support != null ? below : null;
		}

		private GridObject Find(float pX, float pY, float pZ, GridObject pIgnore, bool pDynamic)
		{
			SetCell(pX, pY, pZ);

			for (int i = 0; i < objects.Count; ++i)
			{
				GridObject o = objects[i];

				if (o.active && o != pIgnore && (!pDynamic || o.dynamic) && Occupies(o))
				{
					return o;
				}
			}

			return null;
		}

		private void SetCell(float pX, float pY, float pZ)
		{
			_cell.x = Mathf.Round(pX);
			_cell.y = Mathf.Round(pY);
			_cell.z = Mathf.Round(pZ);
		}

		private bool Occupies(GridObject pObject)
		{
			for (int v = 0; v < pObject.volumeCount; ++v)
			{
				if (Cell(pObject, v) == _cell)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Whether a cell of the object, where it is now, overlaps a cell at pPosition: closer than
		/// OVERLAP on every axis, so neighbours a whole cell apart do not count.
		/// </summary>
		private static bool Overlaps(GridObject pObject, Vector3 pPosition)
		{
			for (int v = 0; v < pObject.volumeCount; ++v)
			{
				Vector3 d = pObject._transform.position + pObject.volume[v] - pPosition;

				if (Mathf.Abs(d.x) < OVERLAP && Mathf.Abs(d.y) < OVERLAP && Mathf.Abs(d.z) < OVERLAP)
				{
					return true;
				}
			}

			return false;
		}

		private static Vector3 Cell(GridObject pObject, int pVolume)
		{
			Vector3 cell = pObject._transform.position + pObject.volume[pVolume];
			cell.x = Mathf.Round(cell.x);
			cell.y = Mathf.Round(cell.y);
			cell.z = Mathf.Round(cell.z);
			return cell;
		}
	}
}
