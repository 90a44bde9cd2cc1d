/*
 * Dialog that spends one life. Open shows the current count. Opened plays a sound and a particle
 * burst, decrements the level's lives, updates the count and closes at once. Save is called on the
 * level only after the close completes.
 */
using UnityEngine;
using CymeLio.Dialogs;

namespace BrivoMex
{
	public class PlayDialog_Save : Dialog 
	{
		public TMPro.TextMeshPro	textCount;
		public ParticleSystem 		particlesBurst;
		
		//
		// STOCK METHODS
		//
		
		public override void Open ()
		{
			base.Open ();
			// The pre-spend count is shown while opening; for example, 3 here becomes 2 in Opened.
			textCount.text = PlayGlobal.level.lives.ToString();
		}
	
		public override void Opened ()
		{
			base.Opened ();
			
			GlobalReference.audio.PlayClip("GET 0", "SFX");
			particlesBurst.Play();
			
			// No lower bound is checked before decrementing.
			PlayGlobal.level.lives--;
			textCount.text = PlayGlobal.level.lives.ToString();
			
			
			// Closes immediately from Opened, so the dialog never waits for input.
			Close();
		}
		
		public override void Closed ()
		{
			base.Closed ();
			
			// Save runs only in Closed, after the close animation finishes.
			PlayGlobal.level.Save();
		}
		
		//
		// EVENTS
		//
		
		internal void Event_Animation_PlayGlobalAudio(string pSound){
			GlobalReference.audio.PlayClip(pSound, "SFX"); 
		}
	}
}
