using UnityEngine;
using System.Collections.Generic;

namespace CymeLio
{
	/// <summary>
	/// Named build values set on the Global prefab, e.g. "BUILD NUMBER", "PLATFORM TAG", "BUNDLE ID".
	/// </summary>
	[System.Serializable]
	public class GlobalBuildSettings
	{
		[System.Serializable]
		public class Variable
		{
			public string key;
			public string value;
		}

		public List<Variable> variables = new List<Variable>();

		/// <summary>
		/// The value of the first variable with the key, or null when none has it (callers test
		/// for null).
		/// </summary>
		public string Variables_Get(string pKey)
		{
			for (int _i = 0; _i < variables.Count; _i++)
			{
				if (variables[_i].key == pKey)
				{
					return variables[_i].value;
				}
			}

			return null;
		}
	}
}
