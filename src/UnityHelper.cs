using UnityEngine;

public static class UnityHelper
{
	/// <summary>
	/// The first Camera on the object or one of its parents, or null.
	/// </summary>
	public static Camera FindCameraUpTree(GameObject pObject)
	{
		Transform _transform = pObject.transform;

		while (_transform != null)
		{
			Camera _camera = _transform.GetComponent<Camera>();
			if (_camera != null) return _camera;

			_transform = _transform.parent;
		}

		return null;
	}

	public static void SetLayerRecursively(GameObject pObject, int pLayer)
	{
		pObject.layer = pLayer;

		foreach (Transform _child in pObject.transform)
		{
			SetLayerRecursively(_child.gameObject, pLayer);
		}
	}

	/// <summary>
	/// Poses the object at a time of a clip and leaves the clip stopped. Does nothing when the
	/// Animation has no such clip (Dialog then opens and closes at once).
	/// </summary>
	public static void Animation_SampleAt(float pTime, string pClip, Animation pAnimation)
	{
		if (pAnimation.Play(pClip))
		{
			pAnimation[pClip].time = pTime;
			pAnimation.Sample();
			pAnimation.Stop();
		}
	}

	/// <summary>
	/// Poses the object at the last frame of a clip.
	/// </summary>
	public static void Animation_SampleLast(string pClip, Animation pAnimation)
	{
		Animation_SampleAt(pAnimation[pClip].length, pClip, pAnimation);
	}
}
