/*
 * Holds a position and rotation pair that can be serialized. It offers linear blending between two
 * poses and capture of a Transform's world pose.
 */
using UnityEngine;
	
[System.Serializable]
public class Orientation3D
{
	//***********************************************************************
	// MEMBERS
	//***********************************************************************

	public Vector3		position;
	public Quaternion	rotation;

	//***********************************************************************
	// CONSTRUCTOR
	//***********************************************************************

	public Orientation3D()
	{
		position = new Vector3();
		rotation = Quaternion.identity;
	}

	public Orientation3D(Vector3 pPostion, Quaternion pRotation)
	{
		position = pPostion;
		rotation = pRotation;
	}


	//***********************************************************************
	// LERPS
	//***********************************************************************

	public static Orientation3D Lerp(Orientation3D pFrom, Orientation3D pTo, float pAmount)
	{
		// Vector3.Lerp and Quaternion.Lerp both clamp pAmount to 0–1. Quaternion.Lerp also
		// normalizes the blended rotation.
		return new Orientation3D()
		{
			position = Vector3.Lerp(pFrom.position, pTo.position, pAmount),
			rotation = Quaternion.Lerp(pFrom.rotation, pTo.rotation, pAmount)
		};
	}

	/// <summary>
	/// Writes into the existing pValue instead of allocating a new instance, so pValue must not be
	/// null.
	/// </summary>
	public static void Lerp(Orientation3D pFrom, Orientation3D pTo, float pAmount, ref Orientation3D pValue)
	{
		pValue.position = Vector3.Lerp(pFrom.position, pTo.position, pAmount);
		pValue.rotation = Quaternion.Lerp(pFrom.rotation, pTo.rotation, pAmount);
	}



	//***********************************************************************
	// CONVERSIONS
	//***********************************************************************

	public static Orientation3D FromTransform(Transform pTransform)
	{
		// Uses the Transform's world-space position and rotation, not its local values.
		return new Orientation3D(pTransform.position, pTransform.rotation);
	}



}
