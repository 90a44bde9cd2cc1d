using UnityEngine;

/// <summary>
/// An event hook set in the inspector: Call raises the event named here, and does nothing when
/// the name is empty.
/// </summary>
[System.Serializable]
public class EventObjectData
{
	public string name = string.Empty;

	public void Call()
	{
		if (!string.IsNullOrEmpty(name))
		{
			EventManager.Call(name, null);
		}
	}
}
