/*
 * Base component for level blocks. Awake caches the required GridObject, and Start registers the
 * block in the current level's block collection.
 */
using UnityEngine;

namespace BrivoMex
{	
	[RequireComponent(typeof(GridObject))]
	[RequireComponent(typeof(Snappable))]
	public class Block : MonoBehaviour
	{	
		public GameObject asset		= null;
		[HideInInspector]
		public GridObject grid		= null;
		//_________________________________
		
		public virtual void Awake()
		{	
			grid = GetComponent<GridObject>();
		}

		public virtual void Start()
		{
			PlayGlobal.level.blocks.Add(this);
		}
	}
}
