/*
 * A tutorial that points an animated hand and a background at the player's jelly and follows it
 * every frame. It closes itself when JELLY_SPECIAL fires.
 */
namespace BrivoMex
{
	using CymeLio.Dialogs;
	using DialogManager = CymeLio.Dialogs.DialogManager;
	using UnityEngine;
	using Object = UnityEngine.Object;

	public class Tutorial_Bianca : Tutorial
	{
		// Inspector
		public GameObject hand;
		public GameObject background;

		// Private
		private Jelly jelly;

		#region Main

		private void Update()
		{
			TrackTarget();
		}

		public override void Open()
		{
			base.Open();
			// TrackTarget reads jelly, so it is set here before Opened tracks it.
			jelly = PlayGlobal.level.jellies.jelly;
			hand.SetActive(false);
		}

		public override void Opened()
		{
			base.Opened();
			hand.SetActive(true);
			TrackTarget();
			// Sample applies the clip that just started right away, without waiting for the next
			// animation update.
			hand.GetComponent<Animation>().Play();
			hand.GetComponent<Animation>().Sample();
		}

		private void TrackTarget()
		{
			Vector3	p = FocusOn(jelly.transform.position);
			// Each object keeps its own depth; only x and y follow the target.
			p.z = hand.transform.position.z;
			hand.transform.position = p;
			p.z = background.transform.position.z;
			background.transform.position = p;
		}

		#endregion Main

		#region Events

		protected override void Events_Set()
		{
			base.Events_Set();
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
