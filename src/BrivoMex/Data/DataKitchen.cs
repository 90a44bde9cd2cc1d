/*
 * Serializable holder for the list of DataFood entries, set in the Inspector.
 */
using System.Collections.Generic;

namespace BrivoMex.Data
{
	[System.Serializable]
	public class DataKitchen
	{
		public List<DataFood>							food;
	}
}
