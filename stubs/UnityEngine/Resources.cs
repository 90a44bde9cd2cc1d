// Stand-in for UnityEngine.Resources: returns what the host registered under a path (Engine.RegisterResource), null otherwise.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			Object _asset;
			return Engine.resources.TryGetValue(path, out _asset) && _asset ? _asset : null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object _asset = Load(path);
			if (_asset is GameObject _go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return _go.GetComponent(systemTypeInstance);
			return systemTypeInstance.IsInstanceOfType(_asset) ? _asset : null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			// Completes at once here, while Unity completes a ResourceRequest asynchronously.
			return new ResourceRequest { asset = Load(path, type), isDone = true, progress = 1f };
		}

		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}
}
