/*
 * Holds the jelly definitions and finds one by Jelly.Type. FromType scans the array in order,
 * returns the first entry whose type matches, and returns null when none does.
 */
using UnityEngine;

namespace BrivoMex.Data
{

	[System.Serializable]
	public class DataJellies
	{
		public DataJelly[]															jellies;

		public DataJelly FromType(Jelly.Type pType)
		{
			int a;
			DataJelly jelly = null;
			for (a = 0; a < this.jellies.Length; a++)
			{
				if (this.jellies[a].type == pType)
				{
					jelly = this.jellies[a];
					break;
				}
			}
			return jelly;
		}
	}

	[System.Serializable]
	public class DataJelly
	{
		public string								name;
		public Jelly.Type							type;
		public Color								color;
		public bool									canPush;
		public bool									canLift;
	}

}
