using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// "Map": for now only its scene root and a camera, enough for the main menu's loading flow.
	/// </summary>
	public static partial class Scenes
	{
		static partial void Register_Map()
		{
			Engine.RegisterScene(GlobalReference.SCENE_MAP, () =>
			{
				Obj("Map").AddComponent<Map>();
				Cam("Camera", 0f).tag = "MainCamera";
			});
		}
	}
}
