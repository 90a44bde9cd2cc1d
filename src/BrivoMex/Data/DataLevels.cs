/*
 * Keeps the ordered levels with a cursor: Set moves it after a range check, Next advances and
 * wraps, and level reads the entry under it. Lookups by scene, name, or chapter and index return
 * the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrivoMex.Data
{
	[System.Serializable]
	public class DataLevels
	{
		public List<DataLevel>											levels;
		[HideInInspector]
		public int														index;
		
		/// <summary>
		/// Reads the list directly, so it throws when the list is empty.
		/// </summary>
		public DataLevel level		{ get { return levels[index]; }}

		public void Set(int pIndex)
		{
			// An out-of-range index is logged and leaves the cursor unchanged.
			if (pIndex >= 0 && pIndex < levels.Count)
				index = pIndex;
			else
				Debug.Log(">> INVALID LEVEL INDEX");
		}

		public DataLevel Next()
		{
			index++;
			// Wraps past the end: with 5 levels, index 4 becomes 5 % 5 = 0.
			index %= levels.Count;
			return this.level;
		}

		public DataLevel Last()
		{
			// Does not move the cursor.
			return levels[levels.Count - 1];
		}

		public DataLevel FromScene(string pSceneName)
		{
			int a;
			DataLevel level = null;
			
			for (a = 0; a < levels.Count; a++)
			{
				if (levels[a].scene == pSceneName)
				{
					level = levels[a];
					break;
				}
			}

			return level;
		}

		private int IndexFromScene(string pSceneName)
		{
			int a;
			int index = -1;

			for (a = 0; a < levels.Count; a++)
			{
				if (levels[a].scene == pSceneName)
				{
					index = a;
					break;
				}
			}

			return index;
		}

		public DataLevel FromName(string pName)
		{
			return levels.Find(oFind => oFind.name == pName);
		}

		public DataLevel FromIndex(int pChapter, int pLevelIndex)
		{
			// Matches each level's own chapter and index fields, not its position in the list.
			return levels.Find(oFind => (oFind.index == pLevelIndex && oFind.chapter == pChapter));
		}

	}
}
