/*
 * Dialog showing one kitchen food entry. Set looks up the matching food data by type and fills in
 * the title, description, reward text and sprite. Refresh then chooses between the claim button
 * and the claimed text. A food is claimable when the player owns it but it is not yet in
 * foodPrevious. Claiming adds it there and pays the reward through DataReward.Claim; once that
 * completes, it recomputes the source item's lock state and refreshes the dialog.
 */
using UnityEngine;
using CymeLio.Dialogs;
using BrivoMex.Data;
using TMPro;

namespace BrivoMex
{
	public class KitchenDialog_Item : Dialog 
	{
		[Header("Buttons")]
		public GameUIButtonScale buttonClose;
		public GameUIButtonScale buttonClaim;
		[Header("Text")]
		public TextMeshPro textTitle;
		public TextMeshPro textDescription;
		public TextMeshPro textClaimed;
		[Header("Renderables")]
		public SpriteRenderer sprite;
		public SpriteMipMapBiasRuntime mips;

		KitchenFoodItem item;
		DataFood data;
		bool unlock;


		// Updating the dialog the first time its opened
		public override void Open() 
		{ 
			base.Open();

			// Sounds
			GlobalReference.audio.PlayClip("PANEL", "SFX");
		}

		// Closing the dialog
		public override void Close() 
		{ 
			base.Close();

			// Sounds
			GlobalReference.audio.PlayClip("PANEL CLOSE", "SFX");
		}

		// Set the item to display
		public void Set(KitchenFoodItem pFood)
		{
			this.item = pFood;
			// Find returns null when no food data matches the item's type, so the lines below rely
			// on a matching entry in the kitchen food list.
			this.data = GlobalReference.data.kitchen.food.Find( oFind => oFind.type == pFood.type);

			// Set text
			this.textTitle.text = this.data.name;
			this.textDescription.text = this.data.description.ToUpper();
			// Both text parts come from localized keys. The reward key is "REWARD " plus the
			// reward type's name in upper case, and a value of 5 appears as "+5" inside the
			// enlarged size tag.
			this.textClaimed.text = CymeLio.Localization.Localizer.instance.Get("KITCHEN EARNED") + " <size=+10>+" + this.data.reward.value.ToString() + " " + CymeLio.Localization.Localizer.instance.Get("REWARD " + this.data.reward.type.ToString().ToUpper()) + "!</size>";

			// Set renderables
			Sprite rSprite = Resources.Load<Sprite>("FoodItem_" + this.data.type.ToString());
			this.sprite.sprite = rSprite;
			this.mips.Set();

			Refresh();
		}

		// Refresh
		void Refresh()
		{
			// Unlock status
			this.unlock = GlobalReference.data.player.foodPrevious.Contains(this.data.type) == false && GlobalReference.data.player.food.Contains(this.data.type) == true;
			this.buttonClaim.gameObject.SetActive(unlock);
			this.textClaimed.gameObject.SetActive(unlock == false);
		}

		// Set events
		protected override void Events_Set()
		{
			base.Events_Set();
			this.buttonClose.__released += Event_Button_Close;
			this.buttonClaim.__released += Event_Button_Claim;
		}

		// Clear events
		protected override void Events_Clear()
		{
			base.Events_Clear();
			this.buttonClose.__released -= Event_Button_Close;
			this.buttonClaim.__released -= Event_Button_Claim;
		}

		// Button released event
		void Event_Button_Close(GameObject pButton)
		{
			// Sounds
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			manager.Close(this);
		}

		void Event_Button_Claim(GameObject pButton)
		{
			// Sounds
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			// Unlock the recipe and pay
			GlobalReference.data.player.foodPrevious.Add(this.data.type);
			// The item's lock state and this dialog are recomputed only in the completion
			// callback. By then foodPrevious already contains the type, so Refresh hides the claim
			// button.
			DataReward.Claim(this.data.reward, () =>
				{
					this.item.ProcessLock();
					Refresh();
				});
		}


			
	}
}
