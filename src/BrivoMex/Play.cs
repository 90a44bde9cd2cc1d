/*
 * Sets up the play scene's parts and the global play state. A game scene loads only the dialogs
 * and UI parts; any other scene adds a third part named after the loaded level plus "_Game", so
 * level "Forest" loads "Forest_Game". PlayGlobal is initialised at the end of Awake and disposed
 * after the base teardown in OnDestroy.
 */
using UnityEngine;
using CymeLio.Scenes;

namespace BrivoMex
{
    public class Play : Scene
    {
        private const string SCENE_UI = "Play_UI";
        private const string SCENE_DIALOGS = "Play_Dialogs";
        private const string SCENE_LEVEL_SUFFIX = "_Game";
        public bool isGameScene = false;

        public override void Awake()
        {
            if (isGameScene)
            {
                parts = new ScenePartReference[]
                { 
                    new ScenePartReference(SCENE_DIALOGS, 0.5f, true),
                    new ScenePartReference(SCENE_UI, 0.5f, true)
                };
            }
            else
            {
                parts = new ScenePartReference[]
                {
                    new ScenePartReference(SCENE_DIALOGS, 0.2f, true),
                    new ScenePartReference(SCENE_UI, 0.1f, true),
                    new ScenePartReference(Application.loadedLevelName + SCENE_LEVEL_SUFFIX, 0.7f, true)
                };
            }
            base.Awake();
            Shader.WarmupAllShaders();
            PlayGlobal.Init();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            PlayGlobal.Dispose();
        }
    }
}
