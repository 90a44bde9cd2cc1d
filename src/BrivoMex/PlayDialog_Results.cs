/*
 * End-of-level results dialog. Set must be called before opening: it fills in time, moves and
 * pastry counts, lays out the optional food section, shows the best marker, hides the stars and
 * rewinds every tween. After Opened the chain runs: the stars tween plays, its completion plays
 * the results tween, and that completion calls Special_ShowCheck. Special_ShowCheck either opens
 * the food dialog and then plays the special tween, plays the special tween directly, or reveals
 * the buttons. Skip jumps all tweens to their end and reveals the buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using CymeLio.Dialogs;

namespace BrivoMex
{
	public class PlayDialog_Results : Dialog 
	{
		public GameUIButtonScale	buttonReplay;
		public GameUIButtonScale	buttonContinue;
		public InputColliderTouchButton	buttonSkip;
		
		public TMPro.TextMeshPro	textCollected;
		public TMPro.TextMeshPro	textCollectedTotal;
		public TMPro.TextMeshPro	textTime;
		public TMPro.TextMeshPro	textMoves;
		
		public TMPro.TextMeshPro	textIngredients;
		
		[Header("Stars")]
		public tk2dSprite[]			stars;
		
		/// <summary>
		/// Indexed in step with stars, so it needs at least as many entries; starBursts and
		/// starGlows are indexed by tween item, which matches the star index.
		/// </summary>
		public tk2dSprite[]			brains;
		public ParticleSystem[]		starBursts;
		public ParticleSystem[]		starGlows;
		
		public GameObject			best;
		
		[Header("Details")]
		public GameObject 			special;
		public Transform			time;
		public Transform			moves;
		
		public TweenerScale 		tweenSpecial;
		public TweenerMultiScaleStagger tweenResults;
		public TweenerMultiScaleStagger tweenStars;
		
		// Private
		private BrivoMex.Data.DataFood		food;
		
		/// <summary>
		/// True when the level statistics recorded food during this run; it drives the food dialog
		/// and blocks skipping.
		/// </summary>
		private bool foodFound;
		
		/// <summary>
		/// Set by skip so that Opened does not start the stars tween afterwards.
		/// </summary>
		private bool skipped;
		
		private AudioDropbag					audioSquish;
		
		/// <summary>
		/// Scratch color and position reused to avoid allocating on each update.
		/// </summary>
		private Color _color = new Color(1.0F, 1.0F, 1.0F, 1.0F);
		private Vector3 _pos = new Vector3();
		
		//
		// STOCK METHODS
		//
				
		public void Set(bool pImproved)
		{
			Render_TimeDetails();
			
			Special_Render();
		  
	        best.SetActive(pImproved);
			
			Render_Stars();
			
			// Every tween is rewound to its start so the elements wait hidden until their turn in
			// the chain.
			tweenResults.Lerp(0.0F);
			tweenStars.Lerp(0.0F);
			tweenSpecial.Lerp(0.0F);
			
			// Later steps play clips from this bag, so Set must run before any tween events fire.
			audioSquish = PlayGlobal.audio.GetDropbag("SQUISH");
			
			// Starts with only the skip button visible; replay and continue appear when the chain
			// ends or on skip.
			RenderButtons(true);
		}
		
		public override void Open ()
		{
			base.Open ();
			
			PlayGlobal.audio.PlayClip("WIN", "SFX");
		}
	
		public override void Opened ()
		{
			base.Opened ();
			
			if(skipped == false){
				tweenStars.Play();
			}
		}
		
		private void RenderButtons(bool pHide){
			if(pHide == false){
				// The squish clip and the music fade-in play only when the buttons are revealed,
				// not when they are hidden.
				PlayGlobal.audio.PlayClip(audioSquish.Get(), PlayGlobal.audio.sfx);
				PlayGlobal.audio.Music_FadeIn();
			}
			
			buttonReplay.gameObject.SetActive(!pHide);
			buttonContinue.gameObject.SetActive(!pHide);
			buttonSkip.gameObject.SetActive(pHide);
		}
		
		void Special_ShowCheck(){
			// Food found this run opens the food dialog first; a food pickup that exists but
			// wasn't found still plays the special tween; with no food the buttons appear at once.
			if(foodFound)
			{
				PlayDialog_Food tDialog = PlayGlobal.dialogs.Open("FOOD") as PlayDialog_Food;
				tDialog.Set(food);
				// The special tween resumes only after the food dialog closes.
				tDialog.__closed += () => {
					Special_Continue();
					
				};
			}else if (food != null){
				Special_Continue();
			}else{
				RenderButtons(false);
			}
		}
		
		private void Special_Continue(){
			PlayGlobal.audio.PlayClip(audioSquish.Get(), PlayGlobal.audio.sfx);
			
			tweenSpecial.Play();
		}
		
		private void Special_Render(){
			food = null;
			
			if(PlayGlobal.level.collects.food.Count > 0){
				// Only the first food pickup in the level is looked up; food stays null if the
				// kitchen list has no entry of that type.
				food = GlobalReference.data.kitchen.food.Find(oFind => oFind.type == PlayGlobal.level.collects.food[0]);
			}
			
			foodFound = PlayGlobal.level.statistics.food.Count > 0;
								
			special.SetActive(food != null);
			
			if(food != null){
				// The name shows if the food was found this run or the player already owns it,
				// otherwise "???".
				textIngredients.text = !foodFound && !GlobalReference.data.player.food.Contains(food.type) ? "???" : food.name.ToUpper();
			}else{
				// Without a food section, time and moves move to fixed x positions (-102 and 124)
				// to fill the space.
				_pos = time.localPosition;
				_pos.x = -102.0F;
				time.localPosition = _pos;
				
				_pos = moves.localPosition;
				_pos.x = 124.0F;
				moves.localPosition = _pos;
			}
		}
				
        private void Render_TimeDetails(){
			// Same split as the menu; 75.4 s gives 1 minute and 15 seconds, shown as "1:15".
			int minutes = (int)Mathf.Floor(PlayGlobal.level.statistics.time / 60);
			int seconds = (int)PlayGlobal.level.statistics.time - (minutes * 60);
			
			textTime.text = minutes.ToString() + ":" + seconds.ToString("00");
			textMoves.text = PlayGlobal.level.statistics.moves.ToString("###,###,###,##0");
			textCollected.text = PlayGlobal.level.statistics.pastries.ToString("###,###,###,##0");
			textCollectedTotal.text = PlayGlobal.level.collects.pastriesTotal.ToString("###,###,###,##0");
        }
		
		private void Render_Stars(){
			int i;
			List<Transform> tVisible = new List<Transform>();
			
			// Every star and brain starts fully transparent; the lerp handler fades them in.
			_color.a = 0.0F;
			
			for(i = 0; i < stars.Length; i++){
				brains[i].color = _color;
				stars[i].color = _color;
				
				// For example, 2 earned stars keep stars 0 and 1 active and hand only them to the
				// tween; star 2 is hidden.
				stars[i].gameObject.SetActive(PlayGlobal.level.statistics.stars > i);
				
				if(PlayGlobal.level.statistics.stars > i){
					tVisible.Add(stars[i].transform);
				}
			}
			
			// Earned stars are always a prefix of the array, so tween item indexes match star
			// indexes in the item handlers.
			tweenStars.transforms = tVisible.ToArray();
		}
		
		//
		// EVENTS
		//
		
		protected override void Events_Set ()
		{
			base.Events_Set ();
			
			buttonReplay.__released += Event_Replay;
			buttonContinue.__released += Event_Continue;
			
			buttonSkip.__released += Event_Skip;
			
			tweenResults.__completed += Event_Tween_Results_Completed;
			tweenResults.__itemStarted += Event_Tween_Results_ItemStarted;
			
			tweenStars.__itemCompleted += Event_Tween_Stars_ItemCompleted;
			tweenStars.__itemStarted += Event_Tween_Stars_ItemStarted;
			tweenStars.__itemLerp += Event_Tween_Stars_ItemLerp;
			tweenStars.__completed += Event_Tween_Stars_Completed;
			
			tweenSpecial.__completed += Event_Tween_Special_Completed;
		}

		protected override void Events_Clear ()
		{
			buttonReplay.__released -= Event_Replay;
			buttonContinue.__released -= Event_Continue;
			
			buttonSkip.__released -= Event_Skip;
			
			tweenResults.__completed -= Event_Tween_Results_Completed;
			tweenResults.__itemStarted -= Event_Tween_Results_ItemStarted;
						
			tweenStars.__itemCompleted -= Event_Tween_Stars_ItemCompleted;
			tweenStars.__itemStarted -= Event_Tween_Stars_ItemStarted;
			tweenStars.__itemLerp -= Event_Tween_Stars_ItemLerp;
			tweenStars.__completed -= Event_Tween_Stars_Completed;
			tweenSpecial.__completed -= Event_Tween_Special_Completed;
			
			base.Events_Clear ();
		}
		
		private void Event_Replay(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			
			PlayGlobal.level.Reload();
		}

		private void Event_Continue(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			
			GlobalReference.game.Load("Map");
		}
		
		private void Event_Skip(GameObject pButton)
		{
			// Skip is ignored when food was found, so the food dialog step can't be bypassed.
			if(foodFound == false){
				skipped = true;
			
				tweenStars.Stop();
				tweenStars.Lerp(1.0F);
				
				tweenResults.Stop();
				tweenResults.Lerp(1.0F);
				
				tweenSpecial.Stop();
				tweenSpecial.Lerp(1.0F);
				
				// Jumping the tweens to their end doesn't fire the completion chain here, so the
				// buttons are revealed directly.
				RenderButtons(false);
			}
		}
		
		private void Event_Tween_Results_Completed(){				
			Special_ShowCheck();
		}
		
		private void Event_Tween_Results_ItemStarted(int pIndex){
			AudioPlayer tAudio = PlayGlobal.audio.PlayClip(audioSquish.Get(), PlayGlobal.audio.sfx);
			// The pitch rises with each item: index 0 plays at 1.0, 1 at 1.333 and 2 at 1.666.
			tAudio.pitch = 1.0F + pIndex * 0.333F;
		}
		
		private void Event_Tween_Stars_ItemStarted(int pIndex){
			AudioPlayer tAudio = GlobalReference.audio.PlayClip("COLLECT", "SFX");
			tAudio.pitch = 1.0F + pIndex * 0.333F;
			
			starBursts[pIndex].Play();
		}
		
		private void Event_Tween_Stars_ItemCompleted(int pIndex){
			starGlows[pIndex].Play();
			
			// Each star is forced fully opaque at the end in case the last lerp ratio stopped
			// short.
			stars[pIndex].color = Color.white;
			brains[pIndex].color = Color.white;
		}
		
		private void Event_Tween_Stars_ItemLerp(int pIndex, float pRatio){
			_color = Color.white;
			// The alpha doubles the ratio, so a star is opaque halfway through its item; a ratio
			// of 0.25 gives an alpha of 0.5.
			_color.a = Mathf.Clamp01(pRatio * 2);
			
			stars[pIndex].color = _color;
			brains[pIndex].color = _color;
		}
		
		private void Event_Tween_Stars_Completed(){
			// Starts the next stage of the chain; Results_Completed then checks for food.
			tweenResults.Play();
		}
			
		private void Event_Tween_Special_Completed(){
			RenderButtons(false);
		}		
	}
}
