/*
 * A tutorial that points the camera at the level block named Computer and follows that block every
 * frame with a hand and a background. When it opens, it shows a localized speech bubble over the
 * jelly and plays a speech sound. It closes when JELLY_SPECIAL fires, and closing also dismisses
 * the bubble.
 */
namespace BrivoMex
{
	using CymeLio.Dialogs;
	using DialogManager = CymeLio.Dialogs.DialogManager;
	using UnityEngine;
	using Object = UnityEngine.Object;
	using CymeLio.Localization;

	public class Tutorial_Computers : Tutorial
	{
		// Inspector
		public GameObject hand;
		public GameObject background;

		// Private
		private Jelly jelly;
		private Block computer;
		private PlayUISpeech speech;

		#region Main

		private void Update()
		{
			TrackTarget();
		}

		public override void Open()
		{
			base.Open();
			jelly = PlayGlobal.level.jellies.jelly;
			computer = PlayGlobal.level.blocks.Find("Computer");
			// The camera is aimed at the found block while the dialog is still opening.
			PlayGlobal.camera.Set(computer.transform, 10f);
			hand.SetActive(false);
		}

		public override void Opened()
		{
			base.Opened();
			hand.SetActive(true);
			TrackTarget();
			hand.GetComponent<Animation>().Play();
			hand.GetComponent<Animation>().Sample();
			// The bubble sits 0.7 units above the jelly and shows the localized text in upper
			// case.
			speech = PlayGlobal.ui.Speech(jelly.gameObject, new Vector3(0f, 0.7f, 0f), Localizer.instance.Get("LEVEL 43 SPEECH 4").ToUpper());
			PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[2], 0f);
		}

		public override void Close()
		{
			base.Close();
			speech.Close();
		}

		private void TrackTarget()
		{
			Vector3 p = FocusOn(computer.transform.position);
			p.z = hand.transform.position.z;
			hand.transform.position = p;
			p.z = background.transform.position.z;
			background.transform.position = p;
		}

		#endregion Main

		#region Events

		protected override void Events_SetOnOpened()
		{
			base.Events_SetOnOpened();
			// The listener is added in Events_SetOnOpened rather than Events_Set, and Events_Clear
			// removes it.
			EventManager.AddListener("JELLY_SPECIAL", Event_Jelly_Special);
		}

		protected override void Events_Clear()
		{
			EventManager.RemoveListener("JELLY_SPECIAL", Event_Jelly_Special);
			base.Events_Clear();
		}

		private void Event_Jelly_Special(object pData)
		{
			hand.SetActive(false);
			Close();
		}

		#endregion Events
	}
}
