/*
 * Caches a GameObject's transform and a snapshot of its position, rotation and scale in Awake,
 * then writes position changes through that cache.
 */
using UnityEngine;

public class Base3D : MonoBehaviour
{
	[HideInInspector]
	public Vector3 position;
	[HideInInspector]
	public Quaternion rotation;
	[HideInInspector]
	public Vector3 scale;

	protected Transform _transform;

	public virtual void Awake()
	{
		Init();
	}

	protected virtual void Init()
	{
		_transform = transform;
		position = _transform.position;
		rotation = _transform.rotation;
		scale = _transform.localScale;
	}

	public void SetPosition(Vector3 pPosition)
	{
		position = pPosition;
		_transform.position = position;
	}

	public void SetPosition(float pX, float pY, float pZ)
	{
		position.x = pX;
		position.y = pY;
		position.z = pZ;
		_transform.position = position;
	}

	/// <summary>
	/// Rounds each world coordinate to the nearest integer, e.g. (1.6, -0.2, 3.4) becomes (2, 0,
	/// 3).
	/// </summary>
	public void Snap()
	{
		position = _transform.position;
		position.x = Mathf.Round(position.x);
		position.y = Mathf.Round(position.y);
		position.z = Mathf.Round(position.z);
		_transform.position = position;
	}
}
