/*
 * Serializable best result for one level, keyed by levelName and held in DataPlayer's progression
 * lists. Clone returns a separate object with the same six fields, and Copy overwrites this
 * object's six fields from another.
 */
using System;

namespace BrivoMex.Data
{
	[Serializable]
	public class DataPlayerProgression
	{
		public string levelName;
		public float time;
		public int gems;
		public int stars;
		public int moves;
		public int undos;
		
		public DataPlayerProgression()
		{
			
		}
		
		public DataPlayerProgression Clone()
		{
			DataPlayerProgression vReturn = new DataPlayerProgression();
			vReturn.levelName = this.levelName;
			vReturn.time = this.time;
			vReturn.stars = this.stars;
			vReturn.gems = this.gems;
			vReturn.moves = this.moves;
			vReturn.undos = this.undos;
			
			return vReturn;
		}
		
		public void Copy(DataPlayerProgression oData)
		{
			this.levelName = oData.levelName;
			this.time = oData.time;
			this.stars = oData.stars;
			this.gems = oData.gems;
			this.moves = oData.moves;
			this.undos = oData.undos;
		}
	}
}
