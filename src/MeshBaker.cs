using UnityEngine;

/// <summary>
/// Only holds the source and baked roots; there is no baking behaviour in this class.
/// </summary>
public class MeshBaker : MonoBehaviour
{
	//***********************************************************************
	// MEMBERS
	//***********************************************************************
	
	public GameObject	sourceRoot;	// the root of the scene-setup used to bake new set of meshes
	public GameObject	bakedRoot;	// the root of the baked meshes
}
