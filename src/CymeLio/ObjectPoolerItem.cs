/*
 * Tracks whether a pooled object is in use and when it was last activated. It tells its
 * ObjectPooler after every state change so the pool can re-sort.
 */
using UnityEngine;

namespace CymeLio
{
	public class ObjectPoolerItem : MonoBehaviour
	{
		//***********************************************************************
		// MEMBERS
		//***********************************************************************
		
		[HideInInspector]
		public	bool				active	= false;
		[HideInInspector]
		public	float				age		= 0f;
		[HideInInspector]
		public	ObjectPooler		pooler;

		[HideInInspector]
		public int referenceIndex;



		//***********************************************************************
		// BUILT IN
		//***********************************************************************
		
		protected virtual void Start()
		{
			// Every item starts inactive. pooler must be assigned before this runs, since
			// Deactivate calls pooler.Changed.
			Deactivate();
		}
		
		protected virtual void OnDestroy()
		{
			pooler = null;
		}

		//***********************************************************************
		// LIFE CYCLE
		//***********************************************************************

		public virtual void Activate()
		{
			active = true;
			// Seconds since the scene loaded. The pooler sorts active items by this value to find
			// the oldest one to recycle.
			age = Time.timeSinceLevelLoad;

			gameObject.SetActive(true);
			pooler.Changed();
		}

		public virtual void Deactivate()
		{
			active = false;

			gameObject.SetActive(false);
			pooler.Changed();
		}



	}

}
