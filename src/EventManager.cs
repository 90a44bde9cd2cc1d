using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Named events. Two tables are kept apart:
/// - events: the registered EventObjects, each with a scope; Flush(scope) and Remove drop them.
/// - listeners: one multicast delegate per name, kept whether or not the name is registered.
///   Listeners belong to their owners, who remove them (the callers pair AddListener with
///   RemoveListener), so a listener added before a scene change still hears the event of that
///   name that the next scene registers.
/// An EventObject calls the listeners of its name, so one kept after Remove or Flush still
/// reaches them. Call(name, data) reaches them too, whether or not the name is registered
/// ("LOCALIZER REFRESH" is listened to and called but never registered).
/// </summary>
public static class EventManager
{
	public enum EventScope
	{
		Global,
		Scene
	}

	public delegate void EventDelegate(object data);

	private static Dictionary<string, EventObject>		events		= new Dictionary<string, EventObject>();
	private static Dictionary<string, EventDelegate>	listeners	= new Dictionary<string, EventDelegate>();

	public static void Init()
	{
		events.Clear();
		listeners.Clear();
	}

	public static void Flush(EventScope pScope)
	{
		List<string> _names = new List<string>();

		foreach (KeyValuePair<string, EventObject> _pair in events)
		{
			if (_pair.Value.scope == pScope) _names.Add(_pair.Key);
		}

		for (int _i = 0; _i < _names.Count; _i++)
		{
			events.Remove(_names[_i]);
		}
	}

	/// <summary>
	/// A known name returns its existing event, so several owners share one object.
	/// </summary>
	public static EventObject RegisterEvent(string pName)
	{
		EventObject _event;

		if (!events.TryGetValue(pName, out _event))
		{
			_event = new EventObject(pName);
			events.Add(pName, _event);
		}

		return _event;
	}

	public static void Remove(string pName)
	{
		events.Remove(pName);
	}

	public static EventObject Get(string pName)
	{
		EventObject _event;
		events.TryGetValue(pName, out _event);

		return _event;
	}

	public static void AddListener(string pName, EventDelegate pListener)
	{
		EventDelegate _listeners;
		listeners.TryGetValue(pName, out _listeners);
		listeners[pName] = _listeners + pListener;
	}

	/// <summary>
	/// Delegates are compared by target and method. A call already running keeps the list it
	/// started with, so a listener may remove itself while it is being called.
	/// </summary>
	public static void RemoveListener(string pName, EventDelegate pListener)
	{
		EventDelegate _listeners;

		if (listeners.TryGetValue(pName, out _listeners))
		{
			_listeners -= pListener;

			if (_listeners == null) listeners.Remove(pName);
			else listeners[pName] = _listeners;
		}
	}

	public static void Call(string pName, object pData)
	{
		Listeners_Call(pName, pData);
	}

	/// <summary>
	/// Calls every listener of the name with the data.
	/// </summary>
	public static void Listeners_Call(string pName, object pData)
	{
		EventDelegate _listeners;

		if (listeners.TryGetValue(pName, out _listeners))
		{
			_listeners(pData);
		}
	}
}
