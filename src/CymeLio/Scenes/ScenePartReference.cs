using UnityEngine;

namespace CymeLio.Scenes
{
	/// <summary>
	/// One part scene of a Scene and its share of the loading progress.
	/// </summary>
	[System.Serializable]
	public class ScenePartReference
	{
		public string sceneName;
		public float weight;
		public bool additive;

		public ScenePartReference (string pSceneName, float pWeight, bool pAdditive)
		{
			sceneName = pSceneName;
			weight = pWeight;
			additive = pAdditive;
		}
	}
}
