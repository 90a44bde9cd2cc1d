/*
 * A tutorial for rotation. When opening, it stops a moving jelly and closes the UI view. Once
 * opened, it allows rotate input, shows a localized speech bubble and turns the dialog blocker
 * off. The first FLIP_COMPLETE closes it, which removes the bubble and reopens the play view.
 */
namespace BrivoMex
{
	using CymeLio.Dialogs;
	using DialogManager = CymeLio.Dialogs.DialogManager;
	using UnityEngine;
	using Object = UnityEngine.Object;
	using CymeLio.Localization;

	public class Tutorial_Rotate : Tutorial
	{
		// Inspector
		public GameObject hand;
		public GameObject background;

		// Private
		private Jelly jelly;
		private PlayUISpeech speech;

		#region Main

		public override void Open()
		{
			base.Open();
			jelly = PlayGlobal.level.jellies.jelly;
			// A jelly in motion is stopped so the tutorial starts with it at rest.
			if(jelly.moving)
				jelly.Move_Stop();
			hand.SetActive(false);
			PlayGlobal.ui.View_Close();
		}

		public override void Opened()
		{
			base.Opened();
			hand.SetActive(true);
			hand.GetComponent<Animation>().Play();
			hand.GetComponent<Animation>().Sample();
			// Rotate input is allowed directly here, whatever flags are set elsewhere.
			PlayGlobal.game.inputAllowRotate = true;
			speech = PlayGlobal.ui.Speech(PlayGlobal.level.jellies.jelly.gameObject, new Vector3(0f, 0.7f, 0f), Localizer.instance.Get("LEVEL 0 SPEECH 2").ToUpper());
			// The blocker is cleared, then the manager refreshes so its blocker state matches this
			// dialog's new setting.
			blocker = false;
			manager.Blocker_Refresh();
		}

		public override void Close()
		{
			base.Close();
			speech.Close();
			PlayGlobal.ui.View_Open(PlayUIView.Type.Play);
		}

		#endregion Main

		#region Events

		protected override void Events_SetOnOpened()
		{
			base.Events_SetOnOpened();
			EventManager.AddListener("FLIP_COMPLETE", Event_Flip_Complete);
		}

		protected override void Events_Clear()
		{
			EventManager.RemoveListener("FLIP_COMPLETE", Event_Flip_Complete);
			base.Events_Clear();
		}

		private void Event_Flip_Complete(object pData)
		{
			hand.SetActive(false);
			Close();
		}

		#endregion Events
	}
}
