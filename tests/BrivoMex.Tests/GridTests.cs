/*
 * Builds a grid holding a static floor spanning three cells, a static wall and a dynamic jelly,
 * then checks cell, ground and collision queries against where each object stands now.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	public class GridTests : EngineTest
	{
		/// <summary>
		/// Creates the object inside Engine.Build so its fields are set before it wakes, then adds
		/// it to the grid; Init runs only after every Add.
		/// </summary>
		static GridObject Cell(BrivoMex.Grid grid, string name, Vector3 position, bool dynamic, bool ground, params Vector3[] volume)
		{
			GridObject _o = null;
			Engine.Build(() =>
			{
				_o = new GameObject(name).AddComponent<GridObject>();
				_o.transform.position = position;
				_o.dynamic = dynamic;
				_o.ground = ground;
				_o.volume = volume;
			});
			grid.Add(_o);
			return _o;
		}

		[Fact]
		public void QueriesFindOccupantsGroundAndCollisionsWhereObjectsAreNow()
		{
			BrivoMex.Grid _grid = new BrivoMex.Grid();
			GridObject _floor = Cell(_grid, "floor", Vector3.zero, false, true, Vector3.zero, Vector3.right, Vector3.forward);
			GridObject _wall = Cell(_grid, "wall", new Vector3(0, 0, 4), false, true);
			GridObject _jelly = Cell(_grid, "jelly", new Vector3(1, 1, 0), true, false);
			_grid.Init();

			// 0.9 and 0.2 round to cell (1,0,0), which the floor covers through its Vector3.right
			// offset; the floor is static, so Dynamic_At misses it, and the jelly passed last is
			// excluded.
			Assert.Same(_floor, _grid.At(0.9f, 0.2f, 0f));
			Assert.Same(_floor, _grid.At(0, 0, 1));
			Assert.Null(_grid.Dynamic_At(1, 0, 0));
			Assert.Same(_jelly, _grid.Dynamic_At(1, 1, 0));
			Assert.Null(_grid.At(1, 1, 0, _jelly));

			// From (1,1,0) the search meets the floor's (1,0,0) cell, while from (2,1,0) it finds
			// nothing, since no object covers (2,0,0).
			Assert.Same(_floor, _grid.Ground(1, 1, 0, 1, -1));
			Assert.Null(_grid.Ground(1, 1, 0, 1, 1));
			Assert.Same(_wall, _grid.Ground(0, 0, 1, 2, 1));
			Assert.Null(_grid.Ground(2, 1, 0, 1, -1));

			// The list starts with the wall to show Collision replaces its contents rather than
			// appending to them.
			List<GridObject> _hits = new List<GridObject> { _wall };
			Assert.True(_grid.Collision(new Vector3(1, 1, 0), new List<GridObject>(), ref _hits));
			Assert.Equal(new[] { _jelly }, _hits);
			Assert.False(_grid.Collide(new Vector3(1, 1, 0), new List<GridObject> { _jelly }));

			// Moving the transform alone, with no new Add, moves the jelly in queries; an inactive
			// object is not found at all.
			_jelly.transform.position = new Vector3(1, 1, 1);
			Assert.Null(_grid.At(1, 1, 0));
			Assert.Same(_jelly, _grid.At(1, 1, 1));
			_jelly.active = false;
			Assert.Null(_grid.At(1, 1, 1));
		}
	}
}
