/*
 * Per-level record of the tutorial uids the player has seen, plus one stored TutorialInput;
 * DataPlayer.Tutorials_Add creates and fills it.
 */
using System;
using System.Collections.Generic;

namespace BrivoMex.Data
{
	[Serializable]
	public class DataPlayerTutorials
	{
		public string level;
		public List<string> tutorials;
		public TutorialInput input;
		
		public DataPlayerTutorials()
		{
			this.level = null;
			this.tutorials = new List<string>();
			this.input = new TutorialInput();
		}
	}
}
