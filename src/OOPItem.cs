/*
 * Runs an action once after a delay, counted either in seconds of frame time or in Update calls
 * (ticks). After firing, it marks itself disposable so its owner can drop it.
 */
using UnityEngine;

public class OOPItem
{
	//***********************************************************************
	// MEMBERS
	//***********************************************************************
	
	private bool		useTicks;
	private float		time;
	private float		total;
	public	bool		disposable;
	private System.Action __action;
	
	//***********************************************************************
	// CONSTRUCTOR
	//***********************************************************************
	
	public OOPItem(float pTimeOrTicks, System.Action pAction, bool pUseTicks)
	{
		time	= 0f;
		total	= pTimeOrTicks;
		useTicks = pUseTicks;
		__action = pAction;
		disposable	= false;
	}
	
	//***********************************************************************
	// METHODS
	//***********************************************************************
	
	public void Update()
	{
		if(!disposable)
		{
			// Example: total 3 with ticks fires on the third Update. A total of 0 or less fires on
			// the first Update.
			time += useTicks ? 1f : Time.deltaTime;
			if(time >= total)
			{
				__action();
				disposable = true;
			}
		}
	}
	
	//***********************************************************************
	// REMOVAL
	//***********************************************************************
	
	public void Dispose()
	{
		// Only drops the action reference; disposable keeps its current value.
		__action = null;
	}
	
}
