/*
 * Main kitchen scene part. It registers itself in KitchenGlobal, wires the back and achievements
 * buttons, and decides what a tapped food item opens. Back loads the map scene, and achievements
 * shows the platform achievements list.
 */
using UnityEngine;
using CymeLio.Scenes;
using CymeLio.Dialogs;
using CymeLio.Localization;
using BrivoMex.Data;

namespace BrivoMex
{
	public class KitchenMain : ScenePart 
	{
	  public InputColliderTouchButton buttonBack;
	  public InputColliderTouchButton buttonAchievements;
	  public Color lockedColor;

	  protected override void Awake()
	  { 
		base.Awake();
		KitchenGlobal.main = this;
		Events_Set();
	  }

	  void OnDestroy()
	  {
		Events_Clear();
	  }

	  public void MoreInfo(KitchenFoodItem pItem)
	  {
		GlobalReference.audio.PlayClip("CLICK", "SFX");
		// Items that are already unlocked, or that are waiting to be claimed, open the kitchen
		// item dialog; any other item gets the global locked message instead.
		if(pItem.unlocked || pItem.unlock)
		{
		  // The as-cast yields null if the "ITEM" dialog is not a KitchenDialog_Item, so the Set
		  // call below depends on that dialog type.
		  KitchenDialog_Item rDialog = KitchenGlobal.dialogs.Open("ITEM") as KitchenDialog_Item;
		  rDialog.Set(pItem);
		}
		else
		{
		  GlobalDialog_Message rMessage = GlobalReference.dialogs.Open("MESSAGE") as GlobalDialog_Message;
		  rMessage.Set(Localizer.instance.Get("KITCHEN ITEM LOCKED TITLE"), Localizer.instance.Get("KITCHEN ITEM LOCKED MESSAGE"));
		}
	  }

	  // Set events
	  void Events_Set()
	  {
		this.buttonBack.__released += Event_Back;
		this.buttonAchievements.__released += Event_Achievements;
	  }

	  // Clear events
	  void Events_Clear()
	  {
		this.buttonBack.__released -= Event_Back;
		this.buttonAchievements.__released -= Event_Achievements;
	  }

	  // Back event
	  void Event_Back(GameObject pCaller)
	  {
		// Sounds
		GlobalReference.audio.PlayClip("CLICK", "SFX");

		GlobalReference.game.Load(GlobalReference.SCENE_MAP);
	  }

	  // Achievements
	  void Event_Achievements(GameObject pCaller)
	  {
		// Sounds
		GlobalReference.audio.PlayClip("CLICK", "SFX");

		GlobalReference.platforms.Achievements_Show();
	  }
	}
}
