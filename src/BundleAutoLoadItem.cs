/*
 * Names one asset in a loaded bundle to instantiate, with an optional parent transform.
 */
using UnityEngine;

[System.Serializable]
public class BundleAutoLoadItem
{
	public string name;
	public Transform container;
}
