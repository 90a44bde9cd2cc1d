/*
 * Dialog shown when a food is found. Set stores the food data and shows its name. The cafe button
 * loads the Kitchen scene and the later button closes the dialog. The two audio methods play a
 * named clip through the level's audio or the global audio.
 */
using UnityEngine;
using CymeLio.Dialogs;

namespace BrivoMex
{
	public class PlayDialog_Food : Dialog 
	{
		public GameUIButtonScale buttonCafe;
		public GameUIButtonScale buttonLater;
		
		public TMPro.TextMeshPro	textName;

		private BrivoMex.Data.DataFood data;
		
		public void Set(BrivoMex.Data.DataFood pData){
			// Set must run before display; only the name is shown, but the data is kept on the
			// dialog.
			data = pData;
			
			textName.text = data.name;
		}
		
		//
		// STOCK METHODS
		//
		
		public override void Open ()
		{
			base.Open ();
		}
		
		public override void Close ()
		{
			base.Close ();
			// Button listeners are removed here, after the base close.
			Events_Clear();
		}
		
		public override void Opened ()
		{
			base.Opened ();
		}
		
		//
		// EVENTS
		//
		
		protected override void Events_Set ()
		{
			base.Events_Set ();
			
			// Both buttons are wired after the base listeners are set up.
			buttonCafe.__released += Event_Cafe;
			buttonLater.__released += Event_Later;
		}
		
		protected override void Events_Clear ()
		{
			base.Events_Clear ();
			
			buttonCafe.__released -= Event_Cafe;
			buttonLater.__released -= Event_Later;
		}
		
		void Event_Cafe(object pData){
			GlobalReference.game.Load("Kitchen");
		}
		
		void Event_Later(object pData){
			Close();
		}
		
		internal void Event_Animation_PlayLocalAudio(string pSound){
			PlayGlobal.audio.PlayClip(pSound, "SFX"); 
		}
		
		internal void Event_Animation_PlayGlobalAudio(string pSound){
			GlobalReference.audio.PlayClip(pSound, "SFX"); 
		}
	}
}
