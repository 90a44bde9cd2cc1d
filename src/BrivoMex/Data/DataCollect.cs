/*
 * Declares two nested enums, a two-value category and a pastry kind.
 */
namespace BrivoMex.Data
{

	[System.Serializable]
	public class DataCollect
	{
		public enum Type			{ Pastry, Food }
		public enum Pastry			{ None = -1, Donut, CupCake, Pie }
	}

}
