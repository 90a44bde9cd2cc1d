using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	/// <summary>The Unity behaviours the scripts rely on, as the stand-in gives them.</summary>
	public class EngineRulesTests : EngineTest
	{
		public static List<string> calls = new List<string>();

		[System.Serializable] public class Item { public int value; public List<int> list = new List<int>(); }

		public class Probe : MonoBehaviour
		{
			public Probe other;
			public GameObject child;
			public Item item;
			public string label;
			public int[] numbers;
			private int hidden = 7;
			public int Hidden { get { return hidden; } set { hidden = value; } }
			protected virtual void Awake() { calls.Add(name + " Awake"); }
			void OnEnable() { calls.Add(name + " OnEnable"); }
			void Start() { calls.Add(name + " Start"); }
			void Update() { calls.Add(name + " Update"); }
			void OnDisable() { calls.Add(name + " OnDisable"); }
			void OnDestroy() { calls.Add(name + " OnDestroy"); }
		}

		[RequireComponent(typeof(BoxCollider))]
		public class Derived : Probe
		{
			private void Awake() { calls.Add(name + " Derived.Awake"); }
		}

		[Fact]
		public void MessagesRunInUnityOrderAndDestroyWaitsForTheFrameEnd()
		{
			calls.Clear();
			Probe _p = null;
			Engine.Build(() =>
			{
				_p = new GameObject("p").AddComponent<Probe>();
				Assert.Empty(calls);
			});
			Assert.Equal(new[] { "p Awake", "p OnEnable" }, calls);
			Engine.Step(0.1f);
			Assert.Equal(new[] { "p Awake", "p OnEnable", "p Start", "p Update" }, calls);

			calls.Clear();
			Object.Destroy(_p.gameObject);
			Assert.True(_p != null);
			Engine.Step(0.1f);
			Assert.Equal(new[] { "p Update", "p OnDisable", "p OnDestroy" }, calls);
			Assert.True(_p == null);
			Assert.False(_p);

			calls.Clear();
			GameObject _off = new GameObject("off");
			_off.SetActive(false);
			Derived _d = _off.AddComponent<Derived>();
			Assert.NotNull(_off.GetComponent<BoxCollider>());
			Assert.Same(_d, _off.GetComponent<Probe>());
			Assert.Equal("", _d.label);
			Assert.NotNull(_d.numbers);
			Assert.NotNull(_d.item.list);
			Assert.Empty(calls);
			_off.SetActive(true);
			Assert.Equal(new[] { "off Derived.Awake", "off OnEnable" }, calls);
			Object.DestroyImmediate(_off);
			Assert.True(_d == null);
		}

		[Fact]
		public void InstantiateCopiesTheHierarchyAndPointsInnerReferencesAtTheCopies()
		{
			calls.Clear();
			Probe _outside = new GameObject("outside").AddComponent<Probe>();
			GameObject _prefab = Engine.Prefab(new GameObject("prefab"));
			GameObject _child = new GameObject("child");
			_child.transform.parent = _prefab.transform;
			_child.transform.localPosition = new Vector3(1, 2, 3);
			Probe _a = _prefab.AddComponent<Probe>();
			Probe _b = _child.AddComponent<Probe>();
			_a.other = _b; _a.child = _child; _b.other = _outside;
			_a.item.value = 5; _a.item.list.Add(1); _a.Hidden = 9;
			calls.Clear();

			Probe _c = Object.Instantiate(_a);
			Assert.Equal("prefab(Clone)", _c.name);
			Assert.Equal(new[] { "prefab(Clone) Awake", "prefab(Clone) OnEnable", "child Awake", "child OnEnable" }, calls);
			Assert.NotSame(_b, _c.other);
			Assert.Same(_c.transform.GetChild(0).gameObject, _c.child);
			Assert.Same(_c.child.GetComponent<Probe>(), _c.other);
			Assert.Same(_outside, _c.other.other);
			Assert.Equal(new Vector3(1, 2, 3), _c.child.transform.localPosition);
			Assert.Equal(5, _c.item.value);
			_c.item.list.Add(2);
			Assert.Single(_a.item.list);
			Assert.Equal(7, _c.Hidden);
			Assert.False(_prefab.activeInHierarchy);
		}

		[Fact]
		public void TransformsAndCamerasAgreeWithColliders()
		{
			Transform _parent = new GameObject("parent").transform;
			_parent.position = new Vector3(10, 0, 0);
			_parent.rotation = Quaternion.Euler(0, 90, 0);
			_parent.localScale = new Vector3(2, 2, 2);
			Transform _child = new GameObject("child").transform;
			_child.SetParent(_parent, false);
			_child.localPosition = new Vector3(0, 0, 1);
			Assert.True(Vector3.Distance(new Vector3(12, 0, 0), _child.position) < 1e-4f);
			Assert.True(Vector3.Distance(_child.localPosition, _parent.InverseTransformPoint(_child.position)) < 1e-4f);
			_child.SetParent(null);
			Assert.True(Vector3.Distance(new Vector3(12, 0, 0), _child.position) < 1e-4f);

			Camera _camera = new GameObject("camera").AddComponent<Camera>();
			_camera.transform.position = new Vector3(0, 0, -10);
			BoxCollider _box = new GameObject("box").AddComponent<BoxCollider>();
			_box.transform.position = new Vector3(2, 1, 0);
			Vector3 _screen = _camera.WorldToScreenPoint(_box.transform.position);
			Assert.True(_screen.x > Screen.width / 2f && _screen.y > Screen.height / 2f);
			Assert.True(Vector3.Distance(_box.transform.position, _camera.ScreenToWorldPoint(_screen)) < 1e-3f);
			RaycastHit _hit;
			Assert.True(_box.Raycast(_camera.ScreenPointToRay(_screen), out _hit, 100f));
			Assert.Equal(-0.5f, _hit.point.z, 3);
			Assert.False(_box.Raycast(_camera.ScreenPointToRay(new Vector3(0, 0, 0)), out _hit, 100f));
			_camera.orthographic = true;
			Assert.True(_box.Raycast(_camera.ScreenPointToRay(_camera.WorldToScreenPoint(_box.transform.position)), out _hit, 100f));
		}

		[Fact]
		public void PlayerPrefsSurviveARestartOnlyWhenSaved()
		{
			PlayerPrefs.SetString("A", "kept");
			PlayerPrefs.SetInt("N", 3);
			PlayerPrefs.Save();
			PlayerPrefs.SetString("B", "lost");
			Engine.Reset();
			Assert.Equal("kept", PlayerPrefs.GetString("A"));
			Assert.Equal(3, PlayerPrefs.GetInt("N"));
			Assert.False(PlayerPrefs.HasKey("B"));
		}
	}
}
