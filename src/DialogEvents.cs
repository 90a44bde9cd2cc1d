/*
 * Holds inspector events a Dialog calls when opening starts, when it has opened, when closing
 * starts and when it has closed.
 */
using UnityEngine;

[System.Serializable]
public class DialogEvents
{
	public EventObjectData open;
	public EventObjectData opened;
	public EventObjectData close;
	public EventObjectData closed;
}
