/*
 * Builds the map and shop menus in code, one named object at a time, and keeps the handles tests
 * act on. Services sets what the menus take from the loading screen; BuildMap fills map, and
 * OpenShop fills shop, drap and popup. Level and Child resolve paths from those fields with
 * Transform.Find, which matches names among direct children only, so renaming or moving an object
 * here changes what they return.
 */
using System;
using UnityEngine;

/// <summary>
/// Menu scenes for the map and shop tests, built as the engine loads them.
/// Services(): what the loading screen leaves behind (GameData.ga, a started GameData.androidBuy) and the "Alert" prefab.
/// BuildMap()/OpenMap(): the "Map" scene (MapScreen, its panel of level1..15 and plataforma1..15, tutorial, LevelUp, Ads), built / built and
/// started (one frame); map, Level(n), Child(path).
/// RegisterShop()/OpenShop(): the "Shop" prefab (Market, DrapPanel with item1..28 buttons, MarketPopUp "popup", "left_panel" with
/// StatBars, InventoryGO "inventory", GearGO "gear", hats) and the shop loaded over a map by LevelData.LoadShop; shop/drap/popup.
/// </summary>
public abstract class MenuScene : GameTest
{
	/// <summary>
	/// Null until BuildMap runs; Level, and Child before OpenShop, read through it.
	/// </summary>
	protected MapScreen map;
	protected GameObject shop;
	protected DrapPanel drap;
	protected GameObject popup;

	protected static void Services()
	{
		GameData.ga = Add<GoogleAnalyticsV3>("GAv3");
		GameData.androidBuy = Add<AndroidBuy>("AndroidMarket");
		RegisterAlert();
		Frames(1);
	}

	protected static Tutorial MakeTutorial(GameObject parent)
	{
		GameObject go = Make("tutorial", parent);
		// The object stays inactive while the Tutorial is added and its fields are set, and is
		// switched on only at the end, so activation finds every reference filled in.
		go.SetActive(false);
		Make("arrow", go);
		Tutorial tutorial = go.AddComponent<Tutorial>();
		tutorial.texto = Add<UILabel>("texto", go);
		tutorial.textoBack = Make("textoBack", go, typeof(Animator));
		tutorial.amigo = Make("amigo", go, typeof(Animator));
		go.SetActive(true);
		return tutorial;
	}

	/// <summary>
	/// Only direct children of the panel match, so Level(3) is level3, built at local position (30,
	/// 0, 0), and n outside 1..15 gives null.
	/// </summary>
	protected Transform Level(int n)
	{
		return map.panel.Find("level" + n);
	}

	/// <summary>
	/// Throws a NullReferenceException when the path is missing, since Find then returns null.
	/// </summary>
	protected GameObject Child(string path)
	{
		return (shop != null ? shop : map.gameObject).transform.Find(path).gameObject;
	}

	/// <summary>The map scene (the map's first-visit tutorial already seen), loaded and started.</summary>
	protected void OpenMap()
	{
		BuildMap();
		Frames(1);
	}

	protected void BuildMap()
	{
		// Done before any object is made, so the state is already in GameData when
		// OnLevelWasLoaded is sent at the end.
		GameData.instance.SetTutorialStateByLevelAndPosition(999, 0, 1);
		GameObject root = Make("Map");
		Hidden("unlockBot", Make("unlockPoser", root), typeof(Animator));
		Hidden("restore", root);
		Hidden("unlockPanel", root, typeof(Animator));
		Make("shop", root, typeof(BoxCollider));
		Hidden("LevelUp", root, typeof(Animator), typeof(LevelUp));
		Make("Ads", root, typeof(coroner.AdsController));
		GameObject left = Make("left", root);
		foreach (string label in new[] { "star", "horror_in_clay", "silver_key", "my_go" }) {
			Add<UILabel>(label, left);
		}
		GameObject panel = Make("panel", root);
		Make("Cthulhu", panel);
		Make("level11NotPassed", panel);
		// Siblings are appended in order, so panel's children run Cthulhu, level11NotPassed,
		// level1, plataforma1, level2 and so on: GetChild(2) is level1 and GetChild(3) is
		// plataforma1.
		for (int n = 1; n <= 15; n++) {
			GameObject level = Make("level" + n, panel);
			level.transform.localPosition = new Vector3(n * 10, 0, 0);
			Add<UISprite>("bot", level);
			GameObject info = Make("info", level, typeof(UIPanel));
			foreach (string part in new[] { "destruction", "glow", "title", "title_back" }) {
				Hidden(part, info);
			}
			foreach (string part in new[] { "green", "star", "keystone", "lock", "celeste" }) {
				Hidden(part, info, typeof(UISprite)).GetComponent<UISprite>().color = Color.black;
			}
			Hidden("percent", info, typeof(UILabel));
			GameObject platform = Make("plataforma" + n, panel);
			Make("candado", platform);
			Hidden("explotion", platform);
			Hidden("fall", platform);
		}
		GameObject last = panel.transform.Find("level15").gameObject;
		Add<UISprite>("level", last);
		Add<UISprite>("maxiglow", last);
		map = root.AddComponent<MapScreen>();
		map.panel = panel.transform;
		map.tutorial = MakeTutorial(root);
		map.fireworks = Hidden("fireworks", root);
		// The root is built in place rather than loaded, so the load message is sent by hand once
		// the script fields above are set.
		EngineHost.Send(root, "OnLevelWasLoaded");
	}

	/// <summary>The shop prefab that LevelData.LoadShop instantiates by name.</summary>
	public static void RegisterShop()
	{
		GameObject root = Make("Shop");
		root.SetActive(false);
		Market market = root.AddComponent<Market>();
		market.stars = Add<UILabel>("stars", root);
		market.dragPanel = Add<UIDraggablePanel>("dragPanel", root);
		market.tutorial = MakeTutorial(root);
		GameObject hats = Make("hats", root);
		foreach (string hat in new[] { "hat1", "hat4" }) {
			Make(hat, hats);
		}
		market.hats = hats.transform;
		Make("backBot", Make("bottomLeft", root));

		GameObject pop = Make("popup", root);
		Make("addBot", pop);
		Add<UILabel>("add", pop);
		Add<UILabel>("description", pop);
		Add<UISprite>("icon", pop);
		MarketPopUp popUp = pop.AddComponent<MarketPopUp>();

		GameObject left = Make("left_panel", root);
		LeftPanel leftPanel = left.AddComponent<LeftPanel>();
		leftPanel.popup = popUp;
		leftPanel.market = market;
		market.leftPanel = leftPanel;
		GameObject stats = Make("stats", left);
		Add<UILabel>("level", stats);
		Add<UILabel>("skill_stones", stats);
		foreach (string stat in new[] { "health", "punch", "spit", "tentacle", "jump" }) {
			GameObject bar = Make(stat, stats);
			bar.AddComponent<StatBar>().father = leftPanel;
			for (int i = 1; i <= 5; i++) {
				Add<UISprite>("bar" + i, bar);
			}
			GameObject bot = Make("bot", bar);
			Make("plus", bot);
			Hidden("star", bot);
			Hidden("texto", bot, typeof(UILabel));
			Add<UISprite>("bot_back", bot);
		}
		foreach (string tab in new[] { "statsBot", "inventoryBot", "gearBot" }) {
			GameObject button = Make(tab, left);
			Add<UISprite>("back", button);
			Make("Label", button, typeof(UILabel), typeof(BoxCollider));
		}

		GameObject inventory = Make("inventory", left);
		for (int i = 1; i <= 12; i++) {
			GameObject item = Make("item" + i, inventory);
			Add<UILabel>("amount", item);
			Make("black_circle", item);
			Add<UISprite>("icon", item);
		}
		foreach (string count in new[] { "horror_in_clay", "silver_key", "migo_keystone" }) {
			Add<UILabel>("amount", Make(count, inventory));
		}
		GameObject gear = Make("gear", left);
		for (int i = 1; i <= 16; i++) {
			GameObject item = Make("item" + i, gear);
			Make("percha", item);
			Add<UISprite>("icon", item);
		}
		// Appended after the slots, so unlockBot and unlock are the last two children of inventory
		// and of gear.
		foreach (GameObject slots in new[] { inventory, gear }) {
			Make("unlockBot", slots);
			Make("unlock", slots);
		}
		InventoryGO inventoryGO = inventory.AddComponent<InventoryGO>();
		inventoryGO.popup = popUp;
		inventoryGO.father = market;
		GearGO gearGO = gear.AddComponent<GearGO>();
		gearGO.popup = popUp;
		gearGO.father = market;

		GameObject items = Make("drapPanel", root);
		for (int i = 1; i <= 28; i++) {
			Make("question", Make("info", Make("item" + i, items)));
		}
		DrapPanel drapPanel = items.AddComponent<DrapPanel>();
		drapPanel.popup = popUp;
		drapPanel.market = market;
		drapPanel.inventory = inventoryGO;
		drapPanel.gear = gearGO;

		EngineHost.RegisterPrefab("Shop", root);
		root.SetActive(true);
	}

	/// <summary>The shop opened over the map (its welcome already seen), as the map's shop button does.</summary>
	protected void OpenShop()
	{
		GameData.instance.SetTutorialStateByLevelAndPosition(129, 0, 1);
		// Without a map scene, an empty object named Map is made and load_level is set to Map, so
		// the shop opens as if from the map.
		if (GameObject.Find("Map") == null) {
			Make("Map");
			GameData.load_level = "Map";
		}
		RegisterShop();
		LevelData.LoadShop();
		// The opened instance is found by the name its clone gets; if none was made, this is null
		// and the next line throws.
		shop = GameObject.Find("Shop(Clone)");
		drap = shop.GetComponentInChildren<DrapPanel>();
		// Child looks under shop only because shop is assigned first; called earlier, it would
		// search the map.
		popup = Child("popup");
		Frames(1);
	}

	/// <summary>A click on shop button itemN (id N-1), then on the popup's add button.</summary>
	protected void Buy(int n)
	{
		// Buy(3) sends the item3 object as the argument of OnClickBuy; n outside 1..28 makes Find
		// return null and this line throw.
		EngineHost.Send(drap.gameObject, "OnClickBuy", drap.transform.Find("item" + n).gameObject);
		EngineHost.Send(popup, "OnClickAdd");
	}

	protected string Message()
	{
		// activeSelf reads the popup's own flag, not whether its parents are active; null means
		// the popup is hidden.
		return popup.activeSelf ? Child("popup/description").GetComponent<UILabel>().text : null;
	}
}
