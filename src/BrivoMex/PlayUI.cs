using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// The level HUD: the pastry tally, the undo button and counter, the menu button and the
	/// free-look buttons, grouped in one GameObject per PlayUIView.Type. Views stay hidden from
	/// Init until the intro ends; speech bubbles are made here.
	/// </summary>
	public class PlayUI : MonoBehaviour
	{
		[Header("Views")]
		public GameObject[] views;

		[Header("Play View")]
		public TMPro.TextMeshPro textCollects;
		public TMPro.TextMeshPro textUndos;
		public GameUIButtonScale buttonUndo;
		public GameUIButtonScale buttonMenu;
		public GameUIButtonScale buttonView;

		[Header("Free-look View")]
		public GameUIButtonScale buttonViewSwitch;
		public GameUIButtonScale buttonViewClose;

		[Header("Sources")]
		public PlayUISpeech sourceSpeech;

		void Awake()
		{
			PlayGlobal.ui = this;

			// Listened to from Awake: HistoryManager raises it on the scene load capture.
			EventManager.AddListener(HistoryManager.EVENT_CHANGED, Event_History_Changed);
		}

		void Start()
		{
			Events_Set();
		}

		void OnDestroy()
		{
			EventManager.RemoveListener(HistoryManager.EVENT_CHANGED, Event_History_Changed);
			Events_Clear();
		}

		/// <summary>
		/// Called once the level has loaded, before the intro: hides the views (PlayCamera opens
		/// the play view when the intro ends) and draws the counters.
		/// </summary>
		public void Init()
		{
			View_Close();
			Collects_Render();
			Undos_Render();
		}

		public void View_Open(PlayUIView.Type pType)
		{
			for (int i = 0; i < views.Length; i++)
			{
				views[i].SetActive(i == (int)pType);
			}
		}

		public void View_Close()
		{
			for (int i = 0; i < views.Length; i++)
			{
				views[i].SetActive(false);
			}
		}

		/// <summary>
		/// Pastries collected of the level's total, e.g. "3/6".
		/// </summary>
		public void Collects_Render()
		{
			textCollects.text = PlayGlobal.level.collects.pastriesCollected.ToString() + "/" + PlayGlobal.level.collects.pastriesTotal.ToString();
		}

		/// <summary>
		/// Undos left in the level's budget.
		/// </summary>
		public void Undos_Render()
		{
			textUndos.text = PlayGlobal.level.undos.ToString();
		}

		/// <summary>
		/// A bubble over pTarget showing pText; the caller closes it.
		/// </summary>
		public PlayUISpeech Speech(GameObject pTarget, Vector3 pOffset, string pText)
		{
			PlayUISpeech _speech = Instantiate(sourceSpeech);
			_speech.Set(pTarget, pOffset, pText);
			return _speech;
		}

		#region Events

		void Events_Set()
		{
			buttonUndo.__released += Event_Button_Undo;
			buttonMenu.__released += Event_Button_Menu;
			buttonView.__released += Event_Button_View;
			buttonViewSwitch.__released += Event_Button_ViewSwitch;
			buttonViewClose.__released += Event_Button_ViewClose;
		}

		void Events_Clear()
		{
			buttonUndo.__released -= Event_Button_Undo;
			buttonMenu.__released -= Event_Button_Menu;
			buttonView.__released -= Event_Button_View;
			buttonViewSwitch.__released -= Event_Button_ViewSwitch;
			buttonViewClose.__released -= Event_Button_ViewClose;
		}

		void Event_History_Changed(object pData)
		{
			Undos_Render();
		}

		/// <summary>
		/// Undoes one move while the budget lasts and no jelly is busy, as the swipes wait;
		/// PlayLevel.Undo acts only in play, and the counter redraws on HISTORY CHANGED.
		/// </summary>
		void Event_Button_Undo(GameObject pButton)
		{
			if (PlayGlobal.level.undos > 0 && !PlayGlobal.level.jellies.busy)
			{
				PlayGlobal.level.Undo();
			}
		}

		void Event_Button_Menu(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			PlayGlobal.dialogs.Open(PlayGlobal.DIALOGS_MENU);
		}

		/// <summary>
		/// Free-look starts only in play, not while the level turns or a jelly dies.
		/// </summary>
		void Event_Button_View(GameObject pButton)
		{
			if (PlayGlobal.level.state == PlayLevel.State.Play)
			{
				GlobalReference.audio.PlayClip("CLICK", "SFX");

				PlayGlobal.camera.View_Begin();
			}
		}

		void Event_Button_ViewSwitch(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			PlayGlobal.camera.View_Switch();
		}

		void Event_Button_ViewClose(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			PlayGlobal.camera.View_End();
		}

		#endregion Events
	}
}
