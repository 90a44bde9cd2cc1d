using UnityEngine;

/// <summary>
/// An event hook set in the inspector: Call raises the event named here with the data set beside
/// it (null when none), and does nothing when the name is empty.
/// </summary>
[System.Serializable]
public class EventObjectData
{
	public string name = string.Empty;
	public string data;

	public void Call()
	{
		if (!string.IsNullOrEmpty(name))
		{
			EventManager.Call(name, data);
		}
	}
}
