/*
 * Boots the host, seeds the player's earned and claimed foods, saves, and loads the kitchen scene,
 * then drives it with Program.Do text commands and checks both the printed look text and the scene
 * objects. Each test calls Kitchen first, because it starts the host and leaves the kitchen
 * loaded; Item and Locked then read the KitchenFoodItem objects that scene spawned. The expected
 * look strings show each food's state: claimed when earned and in foodPrevious, new when earned
 * only, and locked when not earned.
 */
using System.Collections.Generic;
using System.Linq;
using BrivoMex.Data;
using BrivoMex.Host;
using UnityEngine;
using Xunit;
using Food = BrivoMex.Data.DataFood.Type;

namespace BrivoMex.Tests
{
	/// <summary>The kitchen (issue 10), driven through the host's own Start and Do.</summary>
	public class KitchenTests : EngineTest
	{
		/// <summary>
		/// Read through GlobalReference on every access rather than cached, so it always reflects
		/// the data object current at the time of the call.
		/// </summary>
		static DataPlayer player { get { return GlobalReference.data.player; } }

		/// <summary>Starts, earns the foods as a passed level does, marks some claimed, saves and goes to the kitchen as the map's Cafe button does.</summary>
		static void Kitchen(Food[] earned, params Food[] claimed)
		{
			Program.Start();
			player.Food_Set(new List<Food>(earned));
			// foodPrevious is the list the kitchen treats as already claimed, so anything appended
			// here shows as claimed rather than new.
			player.foodPrevious.AddRange(claimed);
			// Saved before the scene change, so the claim test's later GlobalReference.data.Load
			// calls start from this seeded state plus only what the claims added.
			GlobalReference.data.Save();
			GlobalReference.game.Load(GlobalReference.SCENE_KITCHEN);
			while (Application.loadedLevelName != GlobalReference.SCENE_KITCHEN) Engine.Step(Program.STEP);
			// One more step after the scene name switches gives the kitchen's objects a frame to
			// run, so Item and Locked find them in place.
			Engine.Step(Program.STEP);
		}

		static KitchenFoodItem Item(Food type)
		{
			// First throws when no item of that type exists, so a missing food fails the test at
			// this lookup.
			return Object.FindObjectsOfType<KitchenFoodItem>().First(_i => _i.type == type);
		}

		static bool Locked(KitchenFoodItem item)
		{
			// Locked requires both signs: the off asset active and the button sprite tinted with
			// the kitchen's locked colour. The unlock test expects both to change, to an inactive
			// asset and a white tint.
			return item.assetOff.activeSelf && item.button.GetComponent<SpriteRenderer>().color == KitchenGlobal.main.lockedColor;
		}

		[Fact]
		public void FoodItemsShowLockedUnlockWhenNewlyEarnedAndBob()
		{
			// One food in each state: ProtonPie earned and claimed, PlanetaryPretzel earned only,
			// TemporalTimeTart never earned.
			Kitchen(new[] { Food.ProtonPie, Food.PlanetaryPretzel }, Food.ProtonPie);
			Assert.Contains("food: ProtonPie claimed, PlanetaryPretzel new, TemporalTimeTart locked", Program.Do("look"));
			KitchenFoodItem _new = Item(Food.PlanetaryPretzel);
			Assert.True(Locked(_new) && Locked(Item(Food.TemporalTimeTart)));
			Assert.False(Item(Food.ProtonPie).assetOff.activeSelf);
			// The pretzel's button height is recorded here so the final inequality can show that
			// the button has moved, which is the bob the test name refers to.
			float _y = _new.button.transform.localPosition.y;

			// After 1.1 seconds the new item has unlocked: the special collect sound is playing,
			// the off asset is hidden, the tint is white and both particle systems run, while the
			// unearned tart stays locked.
			Program.Do("wait 1.1");
			Assert.Contains(Object.FindObjectsOfType<AudioSource>(), _s => _s.clip != null && _s.clip.name == "COLLECT SPECIAL");
			Assert.False(_new.assetOff.activeSelf);
			Assert.Equal(Color.white, _new.button.GetComponent<SpriteRenderer>().color);
			Assert.True(_new.particlesUnlock.isPlaying && _new.particlesNew.isPlaying);
			Assert.True(Locked(Item(Food.TemporalTimeTart)));
			Assert.NotEqual(_y, _new.button.transform.localPosition.y);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void TappingAnItemShowsItsDetailOrThatItIsLocked()
		{
			Kitchen(new[] { Food.ProtonPie, Food.PlanetaryPretzel }, Food.ProtonPie);
			Program.Do("wait 1.1");
			// A claimed item opens the ITEM dialog with its reward line, its food sprite and no
			// Claim button.
			Program.Do("tap ProtonPie");
			string _look = Program.Do("look");
			Assert.Contains("dialogs: ITEM", _look);
			Assert.Contains("Title: Proton Pie", _look);
			Assert.Contains("Description: A PROTON PIE, COOKED IN THE GALAXY'S FINEST KITCHEN.", _look);
			Assert.Contains("Claimed: YOU EARNED <size=+10>+2 UNDOS!</size>", _look);
			KitchenDialog_Item _item = Object.FindObjectOfType<KitchenDialog_Item>();
			Assert.False(_item.buttonClaim.gameObject.activeSelf);
			Assert.Equal(Scenes.FOOD_SPRITE + "ProtonPie", _item.sprite.sprite.name);
			Program.Do("tap Close");

			// An earned but unclaimed item has no Claimed line and does show the Claim button.
			Program.Do("tap PlanetaryPretzel");
			_look = Program.Do("look");
			Assert.Contains("Title: Planetary Pretzel", _look);
			Assert.DoesNotContain("Claimed:", _look);
			Assert.True(Object.FindObjectOfType<KitchenDialog_Item>().buttonClaim.gameObject.activeSelf);
			Program.Do("tap Close");

			// An unearned item opens a MESSAGE dialog instead of the item detail.
			Program.Do("tap TemporalTimeTart");
			_look = Program.Do("look");
			Assert.Contains("dialogs: MESSAGE", _look);
			Assert.Contains("Title: NOT YET!", _look);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void ClaimingPaysLivesOrUndosSavesAndShowsTheItemClaimed()
		{
			Kitchen(new[] { Food.PlanetaryPretzel, Food.TemporalTimeTart });
			Program.Do("wait 1.1");
			Program.Do("tap PlanetaryPretzel");
			// Claiming stacks a LIVES CLAIM dialog over ITEM. Reloading the saved data shows that
			// the life and the claimed mark were already written.
			Program.Do("tap Claim");
			Assert.Contains("Count: +1", Program.Do("look"));
			Assert.Contains("dialogs: ITEM, LIVES CLAIM", Program.Do("look"));
			GlobalReference.data.Load();
			Assert.Equal(1, player.lives);
			Assert.Contains(Food.PlanetaryPretzel, player.foodPrevious);

			Program.Do("tap Hit");
			string _look = Program.Do("look");
			// The trailing NewLine proves that ITEM is now the only dialog in the list, because
			// Hit dismissed the claim dialog.
			Assert.Contains("dialogs: ITEM" + System.Environment.NewLine, _look);
			Assert.Contains("Claimed: YOU EARNED <size=+10>+1 LIVES!</size>", _look);
			Assert.Contains("PlanetaryPretzel claimed, TemporalTimeTart new", _look);
			Program.Do("tap Close");

			Program.Do("tap TemporalTimeTart");
			Program.Do("tap Claim");
			Assert.Contains("Count: +2 TIME COOKIES!", Program.Do("look"));
			Assert.True(Object.FindObjectOfType<KitchenDialog_Undos_Claim>().particlesBurst.isPlaying);
			GlobalReference.data.Load();
			Assert.Equal(2, player.undos);
			Program.Do("tap Hit");
			Assert.Contains("TemporalTimeTart claimed", Program.Do("look"));

			// The next level's budget counts them.
			GlobalReference.game.LoadLevel(0);
			Program.Do("wait 2");
			// The level's configured undos plus the two claimed: a level set to 5 undos would play
			// with 7.
			Assert.Equal(GlobalReference.data.levels.levels[0].undos + 2, PlayGlobal.level.undos);
			Assert.Equal(1 + 1, PlayGlobal.level.lives); // PlayLevel.LIVES plus the claimed life
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void AchievementsSignsInOrShowsTheListAndBackLoadsTheMap()
		{
			Social.Reset();
			Kitchen(new[] { Food.ProtonPie });
			Program.Do("wait 1.1");
			// Right after a reset, the tap prints the achievement list with the earned ProtonPie
			// at full progress; after a second reset, the same tap prints only a sign-in and no
			// list.
			Assert.Contains("Social: achievements [GOOGLE_ACHIEVEMENT_ID_PROTON_PIE 100%]", Program.Do("tap Achievements"));
			Social.Reset();
			string _printed = Program.Do("tap Achievements");
			Assert.Contains("Social: local user signed in", _printed);
			Assert.DoesNotContain("Social: achievements", _printed);

			Program.Do("tap Back");
			Program.Do("wait 0.5");
			Assert.Equal(GlobalReference.SCENE_MAP, Application.loadedLevelName);
			// A null KitchenGlobal.main after the map loads shows that the kitchen's static
			// reference went away with its scene.
			Assert.Null(KitchenGlobal.main);
			Assert.Empty(Engine.exceptions);
		}
	}
}
