/*
 * Exercises the shop screen end to end. Each test seeds GameData, calls Services and OpenShop from
 * the MenuScene base, then drives the UI by sending named messages through EngineHost. It checks
 * the result both in the scene's labels, sprites and active flags and in the GameData fields
 * behind them. Some tests advance time with Frames or EngineHost.Run before asserting, because
 * part of the shop's reaction happens after the click rather than inside it.
 */
using OnePF;
using UnityEngine;
using Xunit;

/// <summary>The chaos shop, and its refusals and star chests.</summary>
public class ShopTests : MenuScene
{
	/// <summary>
	/// Looks up a child by slash-separated path and reads its UILabel, so assertions can compare
	/// the displayed text.
	/// </summary>
	private UILabel Label(string path)
	{
		return Child(path).GetComponent<UILabel>();
	}

	/// <summary>
	/// Same lookup as Label, but returns the UISprite, used to check icon names and bar colours.
	/// </summary>
	private UISprite Sprite(string path)
	{
		return Child(path).GetComponent<UISprite>();
	}

	/// <summary>
	/// Delivers a message to the child at path, mimicking a button press. The optional arg is
	/// forwarded as the message's parameter.
	/// </summary>
	private void Click(string path, string message, object arg = null)
	{
		EngineHost.Send(Child(path), message, arg);
	}

	[Fact]
	public void ItemsAreBoughtWithStarsUntilTheyRunShort()
	{
		// Starts with 1000 stars. Buying item1 is expected to leave 750, so it costs 250. Item 7
		// must then cost more than the remaining 750.
		GameData.instance.chaosStars = 1000;
		GameData.instance.UpdateKeyStone(2);
		Services();
		OpenShop();
		Assert.Equal("1000", Label("stars").text);
		// Buying goes through the draggable list object with the item's GameObject as argument,
		// and this opens a confirmation popup rather than buying at once.
		EngineHost.Send(drap.gameObject, "OnClickBuy", drap.transform.Find("item1").gameObject);
		Assert.Equal("Add this to your items?", Label("popup/add").text);
		Assert.StartsWith("Instantly activates UNSPEAKABLE HORROR MODE", Message());
		EngineHost.Send(popup, "OnClickAdd");

		Assert.False(popup.activeSelf);
		Assert.True(Child("left_panel/inventory").activeSelf);
		Assert.Equal("unspeakable", Sprite("left_panel/inventory/item1/icon").spriteName);
		Assert.Equal("1", Label("left_panel/inventory/item1/amount").text);
		Assert.Equal("1", Label("left_panel/inventory/migo_keystone/amount").text);
		Assert.Equal(1, GameData.instance.GetInventoryAmount("unspeakable"));
		Assert.Equal("750", Label("stars").text);

		// The refused purchase must leave both the star count and the inventory unchanged.
		Buy(7);
		Assert.Equal("You don't have enough stars to buy this item.", Message());
		Assert.Equal(750, GameData.instance.chaosStars);
		Assert.Equal(0, GameData.instance.GetInventoryAmount("moon_yard"));
	}

	[Fact]
	public void FullSlotsAndCapsAreRefusedWithAMessage()
	{
		// Fills the inventory so that each refusal below hits a different limit: ten copies of one
		// item hit the per-item cap, the other slots are full, and seven hats fill the gear.
		GameData data = GameData.instance;
		data.chaosStars = 100000;
		for (int i = 0; i < 10; i++) {
			data.UpdateInventoryData("unspeakable");
		}
		foreach (string item in new[] { "doom_die", "bottle", "lunar_milk", "sog_rush", "moon_yard", "infernal_shard" }) {
			data.UpdateInventoryData(item);
		}
		data.horrorInClay = 10;
		data.silverKey = 8;
		foreach (string hat in new[] { "hat1", "hat2", "hat3", "helmet", "monocle", "cupHat1", "cupHat2" }) {
			data.UpdateGearData(hat);
		}
		Services();
		OpenShop();
		// Each index pairs with the message at the same position. The popup is closed after each
		// refusal so the next Buy starts from a clean state.
		int[] refused = { 1, 9, 3, 17 };
		string[] messages = {
			"You can't have more than 10 items.",
			"You don't have enough space in your Inventory.",
			"You don't have enough space in your Inventory.",
			"You don't have enough space in your Gear.",
		};
		for (int i = 0; i < refused.Length; i++) {
			Buy(refused[i]);
			Assert.Equal(messages[i], Message());
			Click("popup", "OnClickClose");
		}
		// Item 19 is a hat already owned from the gear seeded above. It is refused without the add
		// button, and no stars are spent.
		EngineHost.Send(drap.gameObject, "OnClickBuy", drap.transform.Find("item19").gameObject);
		Assert.Equal("Item already purchased.", Message());
		Assert.False(Child("popup/addBot").activeSelf);
		Click("popup", "OnClickClose");
		Assert.Equal(100000, data.chaosStars);
		Assert.Equal(0, data.GetInventoryAmount("voidShard"));
		Assert.Equal(0, data.GetGearAmount("aviatorGlasses"));

		// Silver keys go from 8 to 10 and stars from 100000 to 95000, so item 12 sells two keys
		// for 5000. It still succeeds with a full inventory because keys are not counted against
		// the slots.
		Buy(12);
		Assert.Equal(10, data.silverKey);
		Assert.Equal(95000, data.chaosStars);
		Assert.Equal("10", Label("left_panel/inventory/silver_key/amount").text);
	}

	[Fact]
	public void HatsAreBoughtWornAndTakenOff()
	{
		GameData.instance.chaosStars = 100000;
		Services();
		OpenShop();
		// The question icon inside item19's info panel also leads to the add popup. The hat costs
		// all 100000 stars, so the balance drops to 0.
		EngineHost.Send(drap.gameObject, "OnClickQuestion", drap.transform.Find("item19/info/question").gameObject);
		Assert.Equal("Add this to your gear?", Label("popup/add").text);
		EngineHost.Send(popup, "OnClickAdd");
		Assert.True(Child("left_panel/gear").activeSelf);
		Assert.Equal("hat1", Sprite("left_panel/gear/item1/icon").spriteName);
		Assert.Equal(0, GameData.instance.chaosStars);
		Assert.False(Child("left_panel/gear/item1/percha").activeSelf);

		// Tapping an owned hat wears it: the slot's hanger marker turns on and the matching hat
		// object appears on the character.
		Click("left_panel/gear", "OnClickGearItem", Child("left_panel/gear/item1/icon"));
		Assert.True(Child("left_panel/gear/item1/percha").activeSelf);
		Assert.True(Child("hats/hat1").activeSelf);
		Assert.False(Child("hats/hat4").activeSelf);

		// After a relaunch the worn hat is still shown, so the equipped state is kept outside the
		// running scene.
		Relaunch();
		Services();
		OpenShop();
		Assert.True(Child("hats/hat1").activeSelf);
		// Tapping another gear slot takes hat1 off. The first gear entry stays "ocupied", so the
		// hat is still owned, just not worn.
		Click("left_panel/gear", "OnClickGearItem", Child("left_panel/gear/item2/icon"));
		Assert.False(Child("hats/hat1").activeSelf);
		Assert.False(Child("left_panel/gear/item1/percha").activeSelf);
		Assert.Equal("ocupied", GameData.instance.gear[0].type);
	}

	[Fact]
	public void ASkillStoneRaisesAStatOnTheSecondTap()
	{
		GameData.instance.skill_stones = 1;
		Services();
		OpenShop();
		Assert.True(Child("left_panel/stats").activeSelf);
		// The first tap on a stat only selects it, showing the star. A tap on another stat moves
		// the selection, and the selected one's bar background widens to 120.
		Click("left_panel/stats/health", "OnClickHelp");
		Assert.True(Child("left_panel/stats/health/bot/star").activeSelf);
		Click("left_panel/stats/punch", "OnClickHelp");
		Assert.True(Child("left_panel/stats/health/bot/plus").activeSelf);
		Assert.False(Child("left_panel/stats/punch/bot/plus").activeSelf);
		Assert.True(Child("left_panel/stats/punch/bot/texto").activeSelf);
		Assert.Equal(120f, Child("left_panel/stats/punch/bot/bot_back").transform.localScale.x);

		// A second tap on the already selected stat spends the stone. The 60 frames let the bar
		// update before punch is checked at 1 with bar1 filled and bar2 still dark.
		Click("left_panel/stats/punch", "OnClickHelp");
		Frames(60);
		Assert.Equal(1, GameData.instance.stat_punch);
		Assert.Equal("0", Label("left_panel/stats/skill_stones").text);
		Assert.Equal(Color.white, Sprite("left_panel/stats/punch/bar1").color);
		Assert.Equal(Color.black, Sprite("left_panel/stats/punch/bar2").color);
		Assert.True(Child("left_panel/stats/punch/bot/plus").activeSelf);

		// With no stones left, selecting and tapping again gives a message, and the stat stays at
		// 1.
		Click("left_panel/stats/punch", "OnClickHelp");
		Click("left_panel/stats/punch", "OnClickHelp");
		Assert.Equal("Skill Stone required.", Message());
		Assert.Equal(1, GameData.instance.stat_punch);
	}

	[Fact]
	public void SlotsUnlockForAThousandStars()
	{
		// Each slot unlock costs 1000, so 2500 covers two, one inventory and one gear, and leaves
		// 500. The third attempt fails, and gear slot 8 remains "blocked".
		GameData.instance.chaosStars = 2500;
		Services();
		OpenShop();
		Click("left_panel", "OnClickInventory");
		Frames(1);
		Assert.Equal("inventory_candad", Sprite("left_panel/inventory/item8/icon").spriteName);
		Click("left_panel/inventory", "OnClickAUnlock");
		Assert.False(Sprite("left_panel/inventory/item8/icon").gameObject.activeSelf);
		Assert.Equal("empty", GameData.instance.inventory[7].name);
		Click("left_panel", "OnClickGear");
		Click("left_panel/gear", "OnClickAUnlock");
		Assert.False(Sprite("left_panel/gear/item8/icon").gameObject.activeSelf);
		Assert.Equal("empty", GameData.instance.gear[7].type);
		Assert.Equal("500", Label("stars").text);

		Click("left_panel/gear", "OnClickAUnlock");
		Assert.Equal("You need more Chaos Stars to unlock a slot.", Message());
		Assert.Equal("blocked", GameData.instance.gear[8].type);
		Assert.Equal(500, GameData.instance.chaosStars);
	}

	[Fact]
	public void TheTabsSwitchButHoldStillUnderAPopup()
	{
		Services();
		OpenShop();
		Click("left_panel", "OnClickGear");
		Assert.True(Child("left_panel/gear").activeSelf);
		Assert.False(Child("left_panel/stats").activeSelf);
		Assert.Equal("left_bot_down", Sprite("left_panel/gearBot/back").spriteName);
		Assert.Equal("left_bot_up", Sprite("left_panel/statsBot/back").spriteName);
		Assert.False(Child("left_panel/gearBot/Label").GetComponent<BoxCollider>().enabled);

		// While the purchase popup is open, switching tabs is ignored. The stats tab opens only
		// after the popup is closed.
		Buy(1);
		Click("left_panel", "OnClickStats");
		Assert.True(Child("left_panel/gear").activeSelf);
		Click("popup", "OnClickClose");
		Click("left_panel", "OnClickStats");
		Assert.True(Child("left_panel/stats").activeSelf);
		Assert.False(Child("left_panel/gear").activeSelf);
	}

	[Fact]
	public void AStarChestAddsTheAmountItNamesOnlyWhenPaid()
	{
		Services();
		OpenShop();
		// Item 14 is a paid chest. Before the store reports a purchase, the alert shows an error
		// and no stars are added.
		EngineHost.Send(drap.gameObject, "OnClickBuy", drap.transform.Find("item14").gameObject);
		GUIAlert alert = Get<GUIAlert>(drap, "alert");
		Assert.True(alert.gameObject.activeSelf);
		Assert.Equal("There's been an error. Please try again later.", alert.texto.text);
		Assert.Equal(0, GameData.instance.chaosStars);

		// Completing the purchase through the test hook raises stars from 0 to 50000 and updates
		// the label too.
		OpenIAB.TestCompletePurchase(AndroidBuy.SKU_2K);
		Assert.Equal("Thanks for purchasing.", alert.texto.text);
		Assert.Equal(50000, GameData.instance.chaosStars);
		Assert.Equal("50000", Label("stars").text);
	}

	[Fact]
	public void LeavingTheShopUnloadsItAndShowsTheMapAgain()
	{
		Services();
		GameObject mapScene = Make("Map");
		GameData.load_level = "Map";
		// The first visit shows a farewell line and unloads only after a delay: the shop still
		// exists at 4.9 seconds and is gone after 5.1. The second visit unloads after a single
		// frame. Both visits must restore the map and leave the game unpaused.
		for (int visit = 1; visit <= 2; visit++) {
			OpenShop();
			Assert.False(mapScene.activeSelf);
			EngineHost.Send(shop, "OnClickBack");
			Assert.False(Child("bottomLeft/backBot").activeSelf);
			if (visit == 1) {
				Assert.Equal("Thank you, sir! It's been a pleasure facilitating your malevolence.", shop.GetComponent<Market>().tutorial.texto.text);
				EngineHost.Run(4.9f);
				Assert.NotNull(GameObject.Find("Shop(Clone)"));
				EngineHost.Run(0.2f);
			} else {
				Frames(1);
			}
			Assert.Null(GameObject.Find("Shop(Clone)"));
			Assert.True(mapScene.activeSelf);
			Assert.False(LevelData.game_pause);
		}
	}
}
