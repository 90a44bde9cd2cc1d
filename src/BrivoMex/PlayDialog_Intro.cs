/*
 * Level intro dialog: on open it shows the level title in capitals and the chapter and level
 * numbers. Once fully opened it starts the camera intro, and the skip button plays a click and
 * skips that intro.
 */
using UnityEngine;
using CymeLio.Dialogs;

namespace BrivoMex
{
	public class PlayDialog_Intro : Dialog 
	{
		public GameUIButtonScale	buttonSkip;
		
		public TMPro.TextMeshPro	textTitle;
		public TMPro.TextMeshPro	textChapterIndex;
		
		//
		// STOCK METHODS
		//

		public override void Open ()
		{
			base.Open ();
			
			// Without level data the text fields keep whatever they already held.
			if(PlayGlobal.level.data != null){
				textTitle.text = PlayGlobal.level.data.title.ToUpper();
				// Chapter and index are zero-based; chapter 0, index 2 shows "CHAPTER 1, LEVEL 3".
				textChapterIndex.text = "CHAPTER " + (PlayGlobal.level.data.chapter + 1) + ", LEVEL " + (PlayGlobal.level.data.index + 1) ;
			}
		}

		public override void Opened ()
		{
			base.Opened ();
			// The camera intro starts only after the dialog has finished opening.
			PlayGlobal.camera.Intro_Start();
		}

		
		//
		// EVENTS
		//
				
		protected override void Events_Set ()
		{
			base.Events_Set ();
			
			buttonSkip.__released += Event_Button_Skip;
		}
		
		protected override void Events_Clear ()
		{
			base.Events_Clear ();
			
			buttonSkip.__released -= Event_Button_Skip;
		}

		private void Event_Button_Skip(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			PlayGlobal.camera.Intro_Skip();
		}
	}
}
