/*
 * A tutorial dialog that, once opened, can turn off the exit rays after a 0.2 s wait. On close it
 * clears its events and calls the tutorial manager, which restores input and records the tutorial.
 * Subclasses use FocusOn to place overlay objects over level objects.
 */
using CymeLio.Dialogs;
using DialogManager = CymeLio.Dialogs.DialogManager;
using UnityEngine;
using CymeLio;

namespace BrivoMex
{
	public class Tutorial : Dialog
	{
		#region Inspector

		public TutorialInput inputs;
		public TutorialInputOverride[] inputForceOnClosed;
		public bool turnOffExit;
		public TutorialDialogSource tutorialOnClosed;

		#endregion Inspector

		#region Public

		[HideInInspector] public TutorialDialogSource source;

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Removes the wait started in Opened so its callback does not run after the dialog is
			// destroyed.
			Global.instance.Wait_Remove(waitHandle);
			source = null;
		}

		public void Set(TutorialDialogSource pSource)
		{
			source = pSource;
		}

		public override void Opened()
		{
			base.Opened();

			if(turnOffExit)
				waitHandle = Global.instance.Wait(0.2f, () => { PlayGlobal.exit.SetRays(false); }, true);
		}

		public override void Close()
		{
			base.Close();
			Events_Clear();
		}

		public override void Closed()
		{
			// The manager runs first and reads this dialog's inputForceOnClosed, source and
			// tutorialOnClosed.
			PlayGlobal.tutorials.Closed();
			base.Closed();
		}

		#endregion Public

		#region Protected

		protected Vector3 FocusOn(Vector3 pWorldPos)
		{
			Vector3 pos = PlayGlobal.camera.localCamera.WorldToScreenPoint(pWorldPos);
			// Screen depth is dropped, so only the screen x and y carry over to the dialog camera.
			pos.z = 0f;
			pos = manager.camera.ScreenToWorldPoint(pos);
			return pos;
		}

		#endregion Protected

		#region Private

		private Global.WaitItem waitHandle;

		#endregion Private
	}
}
