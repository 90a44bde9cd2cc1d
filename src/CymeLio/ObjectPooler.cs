/*
 * Keeps a fixed set of pre-instantiated copies of itemSource and hands them out through Launch.
 * When no copy is free, Launch reuses the oldest active one. The list stays sorted with active
 * items first, in age order, and stackCount marks where the inactive ones begin. Items report
 * every Activate and Deactivate through Changed, which sets a flag. Update turns that flag into a
 * re-sort, while Launch re-sorts at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CymeLio
{
	public class ObjectPooler : MonoBehaviour
	{
		//***********************************************************************
		// CONSTANTS
		//***********************************************************************

		public int startStackLength = 30;


		//***********************************************************************
		// MEMBERS / GETTERS / SETTERS
		//***********************************************************************

		// inspector assigned
		public GameObject	itemSource;		// spawnable object
		public Transform	itemRoot;		// parent for all spawnable objects

		protected List<ObjectPoolerItem>	stack	= new List<ObjectPoolerItem>();
		[HideInInspector]
		public int							stackCount = 0;		// amount of "active" in sort order

		protected bool	changes = false;	// flagging of stack changes


		//***********************************************************************
		// BUILT IN
		//***********************************************************************
		
		protected virtual void Awake()
		{
			// The pool is only filled when Global.instance exists at Awake. Otherwise the list
			// stays empty and Launch returns null.
			if(Global.instance != null)
			{
				Init();
			}
		}

		protected virtual void OnDestroy()
		{
			while(stack.Count > 0)
			{
				Destroy(stack[0].gameObject);
				stack[0] = null;
				stack.RemoveAt(0);
			}
			stack.Clear();
			stack = null;
		}

		protected virtual void Update()
		{
			// order stack for optimization
			if(changes)
			{
				OrderStack();
			}
		}


		//***********************************************************************
		// STARTUP
		//***********************************************************************

		protected virtual void Init()
		{
			stack = new List<ObjectPoolerItem>();

			// populate stack items;
			for(int i=0; i<startStackLength; i++)
			{
				// itemSource must carry an ObjectPoolerItem. pooler is set here, before the item's
				// Start runs Deactivate, which calls back into Changed.
				ObjectPoolerItem f = Instantiate(itemSource).GetComponent<ObjectPoolerItem>();
				f.pooler = this;
				f.transform.parent = itemRoot;
				f.transform.localPosition = Vector3.zero;
				stack.Add(f);
			}
		}

	
		//***********************************************************************
		// ITEM LAUNCH / REMOVE / MEASUERMENT
		//***********************************************************************

		public virtual ObjectPoolerItem Launch()
		{
			ObjectPoolerItem r = null;
			// Example: A is active with age 2, C is active with age 5 and B is inactive. Sorting
			// gives A, C, B with stackCount 2, so Launch returns B. If all three were active,
			// stack[0] would be A, the oldest, and it is recycled.
			if(stackCount < stack.Count)
			{
				r = stack[stackCount];
			}
			else if(stack.Count > 0)
			{
				// Deactivating first gives the recycled item a disable/enable cycle, and Activate
				// then stamps it with a fresh age.
				stack[0].Deactivate();
				r = stack[0];
			}

			if(r != null)
			{
				r.Activate();
				// Sorting right away keeps stackCount correct for another Launch in the same
				// frame.
				OrderStack();
			}

			return r;
		}

		private void Remove(ObjectPoolerItem pItem)
		{
			stack.Remove(pItem);
			Destroy(pItem.gameObject);
			pItem = null;
		}


		//***********************************************************************
		// STACK ORDERING
		//***********************************************************************

		public virtual void OrderStack()
		{
			stackCount = 0;

			// soft stack to organize active stuffzes
			stack.Sort(ActiveComparer);

			int i;
			for(i=0; i<stack.Count; i++)
			{
				// Counting stops at the first inactive item. This relies on the comparer having
				// placed every active item before every inactive one.
				if(stack[i].active == true) stackCount++;
				else break;
			}

			changes = false;
		}

		public virtual void Changed()
		{
			changes = true;
		}

		public virtual void Clear()
		{
			int i;
			for(i=0; i<stack.Count; i++)
			{
				stack[i].Deactivate();
			}

			stackCount = 0;
			// Each Deactivate above set changes. It is reset here because every item is now
			// inactive and the count is already known to be zero.
			changes = false;
		}



		//***********************************************************************
		// SORTING COMPARERS
		//***********************************************************************

		private int ActiveComparer(ObjectPoolerItem pItemA, ObjectPoolerItem pItemB)
		{
			int r = 0;
			
			if(pItemA.active && pItemB.active)
			{
				// Two active items are ordered by age, so the earlier activation comes first. Two
				// inactive items compare equal, so their relative order is not kept by the sort.
				r = pItemA.age.CompareTo(pItemB.age);
			}
			else if(pItemA.active) r = -1;
			else if(pItemB.active) r = 1;
			
			return r;
		}
	}
}
