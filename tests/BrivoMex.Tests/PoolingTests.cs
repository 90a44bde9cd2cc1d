/*
 * Builds an ObjectPooler from a registered Global prefab and a Spark item prefab, then checks the
 * item lifecycle. The pool is prefilled with startStackLength inactive children, each pointing
 * back at the pooler. Launch hands out free items first and, once all three are out, reuses the
 * oldest launched one. Clear deactivates everything and resets the count.
 */
using System.Linq;
using CymeLio;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	public class PoolingTests : EngineTest
	{
		[Fact]
		public void PoolerFillsLaunchesFreeItemsReusesTheOldestAndClears()
		{
			GameObject _global = Engine.Prefab(new GameObject("Global"));
			_global.AddComponent<Global>();
			Engine.RegisterResource("Global", _global);
			Global.Init();
			ObjectPoolerItem _item = Prefab<ObjectPoolerItem>("Spark");
			ObjectPooler _pooler = null;
			Engine.Build(() =>
			{
				_pooler = new GameObject("pooler").AddComponent<ObjectPooler>();
				_pooler.startStackLength = 3;
				_pooler.itemSource = _item.gameObject;
				_pooler.itemRoot = _pooler.transform;
			});
			Assert.Equal(3, _pooler.transform.childCount);
			Engine.Step(0.1f);
			ObjectPoolerItem[] _items = _pooler.GetComponentsInChildren<ObjectPoolerItem>(true);
			Assert.All(_items, _i => Assert.False(_i.gameObject.activeSelf));
			Assert.All(_items, _i => Assert.Same(_pooler, _i.pooler));

			ObjectPoolerItem _first = _pooler.Launch();
			Assert.True(_first.gameObject.activeSelf);
			Assert.Equal(1, _pooler.stackCount);
			Engine.Step(0.1f);
			ObjectPoolerItem _second = _pooler.Launch();
			Engine.Step(0.1f);
			ObjectPoolerItem _third = _pooler.Launch();
			Assert.Equal(3, new[] { _first, _second, _third }.Distinct().Count());
			Assert.Equal(3, _pooler.stackCount);
			Engine.Step(0.1f);

			// With all three items out, Launch returns the first one launched and then the second,
			// and the count stays at 3.
			Assert.Same(_first, _pooler.Launch());
			Assert.True(_first.gameObject.activeSelf);
			Assert.Equal(3, _pooler.stackCount);
			Assert.Same(_second, _pooler.Launch());

			_pooler.Clear();
			Assert.Equal(0, _pooler.stackCount);
			Assert.All(_items, _i => Assert.False(_i.gameObject.activeSelf));
			// After Clear the pool launches again from an empty count.
			Assert.NotNull(_pooler.Launch());
			Assert.Equal(1, _pooler.stackCount);
			Assert.Empty(Engine.exceptions);
		}
	}
}
