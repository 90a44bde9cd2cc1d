/*
 * Keeps a static list of OOPItem timers. Update ages them all and removes the ones that have
 * fired. Update must be called once per frame by other code. count mirrors stack.Count after every
 * Add, Remove and Flush.
 */
using UnityEngine;
using System.Collections.Generic;	

public class OOPManager 
{
	//***********************************************************************
	// MEMBERS
	//***********************************************************************
	
	private static List<OOPItem>	stack = new List<OOPItem>();
	private static int		count = 0;
	
	//***********************************************************************
	// INIT / UPDATE
	//***********************************************************************
	
	public static void Init()
	{
		
	}
	
	public static void Update()
	{
		// ages
		int i;
		// count is re-read on every pass, so an item added by a firing action is aged in the same
		// call.
		for(i=0; i<count; i++)
		{
			stack[i].Update();
		}

		// disposes
		i=0;
		for(i=0; i<count; i++)
		{
			if(stack[i].disposable)
			{
				Remove(stack[i]);
				// Remove shifts later items down one index, so i steps back to check the item that
				// moved into this slot.
				i--;
			}
		}
	}

	public static void Flush()
	{
		for(int i=0; i<count; i++)
		{
			stack[i].Dispose();
			stack[i] = null;
		}

		stack.Clear();
		count = stack.Count;
	}

	//***********************************************************************
	// STACK
	//***********************************************************************
	
	public static OOPItem Add(float pTime, System.Action pAction)
	{
		return Add(pTime, pAction, false);
	}

	public static OOPItem Add(float pTime, System.Action pAction, bool pUseTicks)
	{
		OOPItem r = new OOPItem(pTime, pAction, pUseTicks);
		stack.Add(r);
		count = stack.Count;

		return r;
	}
	
	public static void Remove(OOPItem oItem)
	{
		oItem.Dispose();
		stack.Remove(oItem);
		count = stack.Count;
	}
}
