using System;
using System.Collections.Generic;
using System.Text;
using BrivoMex.Data;
using CymeLio.Dialogs;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BrivoMex.Host
{
	/// <summary>
	/// "Kitchen": the scene root, a camera with the Back and Achievements buttons and one floating item
	/// per food of the data (in rows of five), and the kitchen dialogs ITEM, LIVES CLAIM and UNDOS CLAIM
	/// on a camera of their own. Resources "FoodItem_&lt;Type&gt;" hold the food sprites the ITEM dialog shows.
	/// </summary>
	public static partial class Scenes
	{
		public const string FOOD_SPRITE = "FoodItem_";
		const int FOOD_COLUMNS = 5;
		static readonly Color FOOD_LOCKED = new Color(0.15f, 0.15f, 0.2f, 1f);

		static partial void Register_Kitchen()
		{
			foreach (DataFood.Type _type in Enum.GetValues(typeof(DataFood.Type)))
			{
				if (_type != DataFood.Type.None) Engine.RegisterResource(FOOD_SPRITE + _type, Sprite(FOOD_SPRITE + _type));
			}
			Engine.RegisterScene(GlobalReference.SCENE_KITCHEN, KitchenScene);
			Program.looking -= LookKitchen;
			Program.looking += LookKitchen;
		}

		static void KitchenScene()
		{
			Obj("Kitchen").AddComponent<Kitchen>();
			Camera _camera = Cam("Camera", 0f);
			_camera.tag = "MainCamera";
			GameObject _ui = Obj("UI", _camera.transform, 0f, 0f, UI_Z);
			KitchenMain _main = _ui.AddComponent<KitchenMain>();
			_main.buttonBack = Button<GameUIButtonScale>("Back", _ui.transform, -560f, 300f, 120f, 80f);
			_main.buttonAchievements = Button<GameUIButtonScale>("Achievements", _ui.transform, 540f, 300f, 160f, 80f);
			_main.lockedColor = FOOD_LOCKED;

			List<DataFood> _food = GlobalReference.data.kitchen.food;
			for (int _i = 0; _i < _food.Count; _i++)
			{
				FoodItem(_food[_i].type, _ui.transform, -480f + 240f * (_i % FOOD_COLUMNS), 180f - 120f * (_i / FOOD_COLUMNS));
			}

			Camera _dialogCamera = Cam("Dialogs", 1f);
			Dialogs<KitchenDialogs>(_dialogCamera.gameObject, _dialogCamera, ItemDialog(), LivesClaimDialog(), UndosClaimDialog());
		}

		/// <summary>The item bobs its button, which carries the food sprite and, over it, the locked asset.</summary>
		static void FoodItem(DataFood.Type type, Transform parent, float x, float y)
		{
			KitchenFoodItem _item = Add<KitchenFoodItem>("Item " + type, parent, x, y);
			_item.type = type;
			_item.button = Button<InputColliderTouchButton>(type.ToString(), _item.transform, 0f, 0f, 160f, 90f);
			_item.button.gameObject.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(FOOD_SPRITE + type);
			_item.assetOff = Obj("Off", _item.button.transform, 0f, 0f, -0.1f);
			_item.assetOff.AddComponent<SpriteRenderer>().sprite = Sprite("Lock");
			_item.particlesUnlock = Add<ParticleSystem>("ParticlesUnlock", _item.transform);
			_item.particlesNew = Add<ParticleSystem>("ParticlesNew", _item.transform);
		}

		static Dialog ItemDialog()
		{
			KitchenDialog_Item _dialog = Dialog<KitchenDialog_Item>("Item", "ITEM");
			Transform _t = _dialog.transform;
			_dialog.textTitle = Text("Title", _t, string.Empty, 0f, 260f);
			_dialog.sprite = Add<SpriteRenderer>("Sprite", _t, 0f, 100f);
			_dialog.mips = _dialog.sprite.gameObject.AddComponent<SpriteMipMapBiasRuntime>();
			_dialog.textDescription = Text("Description", _t, string.Empty, 0f, -60f);
			_dialog.textClaimed = Text("Claimed", _t, string.Empty, 0f, -200f);
			_dialog.buttonClaim = Button<GameUIButtonScale>("Claim", _t, 0f, -200f, 240f, 90f);
			_dialog.buttonClose = Button<GameUIButtonScale>("Close", _t, 440f, 260f, 80f, 80f);
			return Paused(_dialog);
		}

		static Dialog LivesClaimDialog()
		{
			KitchenDialog_Lives_Claim _dialog = Dialog<KitchenDialog_Lives_Claim>("LivesClaim", "LIVES CLAIM");
			_dialog.textCount = Text("Count", _dialog.transform, string.Empty);
			_dialog.buttonHit = Button<InputColliderTouchButton>("Hit", _dialog.transform, 0f, 0f, 1280f, 720f);
			return Paused(_dialog);
		}

		/// <summary>Its open clip bursts the particles halfway through.</summary>
		static Dialog UndosClaimDialog()
		{
			KitchenDialog_Undos_Claim _dialog = Dialog<KitchenDialog_Undos_Claim>("UndosClaim", "UNDOS CLAIM");
			_dialog.GetComponent<Animation>().AddClip(AnimClip("In", DIALOG_SECONDS, At(DIALOG_SECONDS * 0.5f, "ParticlesBurst"), At(DIALOG_SECONDS, "Event_Opened")), "In");
			_dialog.textCount = Text("Count", _dialog.transform, string.Empty);
			_dialog.particlesBurst = Add<ParticleSystem>("Burst", _dialog.transform);
			_dialog.buttonHit = Button<InputColliderTouchButton>("Hit", _dialog.transform, 0f, 0f, 1280f, 720f);
			return Paused(_dialog);
		}

		/// <summary>Kitchen dialogs pause the kitchen, so they step their clips on unscaled time.</summary>
		static Dialog Paused(Dialog dialog)
		{
			dialog.pause = true;
			dialog.ignoreTimeScale = true;
			return dialog;
		}

		/// <summary>"food:" each item of the kitchen: locked, new (earned, not claimed) or claimed.</summary>
		static void LookKitchen(StringBuilder look)
		{
			if (KitchenGlobal.main == null) return;
			List<string> _items = new List<string>();
			foreach (KitchenFoodItem _item in Object.FindObjectsOfType<KitchenFoodItem>())
			{
				_items.Add(_item.type + (_item.unlock ? " new" : (_item.unlocked ? " claimed" : " locked")));
			}
			look.Append("food: ").AppendLine(string.Join(", ", _items));
		}
	}
}
