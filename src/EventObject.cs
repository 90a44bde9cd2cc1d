using UnityEngine;

/// <summary>
/// A registered event. New events are Scene scope; Flush(Scene) on a scene change drops them.
/// </summary>
public class EventObject
{
	public EventManager.EventScope	scope = EventManager.EventScope.Scene;
	public string					name;

	public EventObject(string pName)
	{
		name = pName;
	}

	public void Call(object pData = null)
	{
		EventManager.Listeners_Call(name, pData);
	}
}
