/*
 * Opens a tutorial only if the player has no record of it for this level. Open saves a snapshot of
 * the global input flags, and the dialog's own flags are applied when it has opened. Closed
 * restores the snapshot and applies the dialog's forced overrides. It then saves the result under
 * the tutorial's uid and may open the next tutorial. The LEVEL_BEGIN event opens levelStart.
 */
namespace BrivoMex
{
	using UnityEngine;
	using CymeLio.Dialogs;
	using DialogManager = CymeLio.Dialogs.DialogManager;
	using BrivoMex.Data;
	using Object = UnityEngine.Object;

	public class TutorialManager : MonoBehaviour
	{
		public TutorialDialogSource levelStart;

		private Tutorial tutorial;
		private TutorialInput inputs = new TutorialInput();

		void Awake()
		{
			PlayGlobal.tutorials = this;
			Events_Set();
		}

		private void Start()
		{
			// Re-applies the input flags saved with this level's tutorial record, if there is one.
			DataPlayerTutorials d = GlobalReference.data.player.Tutorials_Get(PlayGlobal.level.data.name);
			if(d != null)
				d.input.SetGlobal();
		}

		void OnDestroy()
		{
			Events_Clear();
		}

		public void Open(TutorialDialogSource pTutorial)
		{
			if(GlobalReference.data.player.Tutorials_Contains(PlayGlobal.level.data.name, pTutorial.uid) == false)
			{
				tutorial = PlayGlobal.dialogs.Open(pTutorial.source.gameObject, false) as Tutorial;
				tutorial.Set(pTutorial);
				tutorial.__opened += () => { tutorial.inputs.SetGlobal(); };
				PlayGlobal.game.Input_Flush();
				inputs.FromGlobal();
			}

			GlobalReference.data.Save();
		}

		public void Closed()
		{
			inputs.SetGlobal();

			for(int i = 0; i < tutorial.inputForceOnClosed.Length; ++i)
				tutorial.inputForceOnClosed[i].Process();

			// The snapshot taken after the overrides is what gets saved and what Start applies
			// again later.
			inputs.FromGlobal();

			GlobalReference.data.player.Tutorials_Add(PlayGlobal.level.data.name, tutorial.source.uid, inputs);
			GlobalReference.data.Save();

			if (tutorial.tutorialOnClosed.source != null)
				Open(tutorial.tutorialOnClosed);
		}

		#region Events

		private void Events_Set()
		{
			EventManager.AddListener("LEVEL_BEGIN", Event_Level_Begin);
		}

		private void Events_Clear()
		{
			EventManager.RemoveListener("LEVEL_BEGIN", Event_Level_Begin);
		}

		private void Event_Level_Begin(object pData)
		{
			if(levelStart.source != null)
				Open(levelStart);
		}

		#endregion Events
	}
}
