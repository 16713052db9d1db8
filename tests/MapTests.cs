/*
 * Builds the world map from saved GameData through MenuScene helpers and drives it with messages
 * sent to the map object and timed waits. Checks read the labels, sprites and positions of the
 * map's level entries. EngineHost.Reset followed by Services and OpenMap reopens the map on the
 * current data, and SceneRequests records the scene loads the map asks for.
 */
using OnePF;
using UnityEngine;
using Xunit;

/// <summary>The world map, from saved progress to the chosen level, and its rules.</summary>
public class MapTests : MenuScene
{
	/// <summary>
	/// Reads the UILabel text at a path under the given transform.
	/// </summary>
	private string Text(Transform parent, string path)
	{
		return parent.Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// Sends the named message, with an optional argument, to the map object.
	/// </summary>
	private void Click(string message, object arg = null)
	{
		EngineHost.Send(map.gameObject, message, arg);
	}

	[Fact]
	public void SavedProgressFillsTheMapAndTheChosenLevelLoads()
	{
		GameData data = GameData.instance;
		data.chaosStars = 1200;
		data.horrorInClay = 2;
		data.silverKey = 3;
		data.UpdateKeyStone(0);
		data.UpdateKeyStone(1);
		data.SetLevelPercent(0, 0.56f);
		data.SetLevelPercent(1, 0.3f);
		Services();
		OpenMap();

		// The left panel shows stars, horror in clay, silver keys and keystones: 1200, 2, 3, and 2
		// from the two UpdateKeyStone calls.
		Transform left = map.transform.Find("left");
		Assert.Equal(new[] { "1200", "2", "3", "2" }, new[] { Text(left, "star"), Text(left, "horror_in_clay"), Text(left, "silver_key"), Text(left, "my_go") });
		// Level 1 at 56% shows its percent, a 0.56 green fill, a white keystone and a black lock;
		// level 4 is not shown yet.
		Assert.Equal("56%", Text(Level(1), "info/percent"));
		Assert.True(Level(1).Find("info/percent").gameObject.activeSelf);
		Assert.Equal(0.56f, Level(1).Find("info/green").GetComponent<UISprite>().fillAmount, 3);
		Assert.Equal(Color.white, Level(1).Find("info/keystone").GetComponent<UISprite>().color);
		Assert.Equal(Color.black, Level(1).Find("info/lock").GetComponent<UISprite>().color);
		Assert.Equal("30%", Text(Level(2), "info/percent"));
		Assert.False(Level(4).gameObject.activeSelf);

		// Level 3, not yet played, starts raised at y = 3 without info; within 4 s its padlock
		// goes, its fall shows, it drops to y = 0 and shows 0%.
		Transform next = Level(3);
		Assert.Equal(new Vector3(30, 3, 0), next.localPosition);
		Assert.False(next.Find("info").gameObject.activeSelf);
		EngineHost.Run(4f);
		Assert.False(map.panel.Find("plataforma3/candado").gameObject.activeSelf);
		Assert.True(map.panel.Find("plataforma3/fall").gameObject.activeSelf);
		Assert.Equal(new Vector3(30, 0, 0), next.localPosition);
		Assert.True(next.Find("info/percent").gameObject.activeInHierarchy);
		Assert.Equal("0%", Text(next, "info/percent"));

		// The click loads nothing at once; after 1.6 s the level name is set and Loading is
		// requested.
		Click("OnClickLevel", next.Find("bot").gameObject);
		Assert.Empty(EngineHost.SceneRequests);
		EngineHost.Run(1.6f);
		Assert.Equal("Level3", GameData.load_level);
		Assert.Equal(new[] { "Loading" }, EngineHost.SceneRequests);
	}

	[Fact]
	public void TheLastLevelOpensOnlyWithTenKeystones()
	{
		GameData.instance.SetLevelPercent(0, 0.5f);
		for (int i = 0; i < 9; i++) {
			GameData.instance.UpdateKeyStone(i);
		}
		Services();
		OpenMap();
		// Nine keystones leave level 15 closed: its level mark is hidden, the not-passed sign
		// shows, and a click gives the secret-area text and lights the glow within 2.1 s but loads
		// nothing.
		Assert.False(Level(15).Find("level").gameObject.activeSelf);
		Assert.True(map.panel.Find("level11NotPassed").gameObject.activeSelf);
		Click("OnClickLevel", Level(15).Find("bot").gameObject);
		Assert.Equal("Oooooo. You found a SECRET AREA!", map.tutorial.texto.text);
		EngineHost.Run(2.1f);
		Assert.Equal(Color.white, Level(15).Find("maxiglow").GetComponent<UISprite>().color);
		Assert.Empty(EngineHost.SceneRequests);
		Click("OnClickBack");
		Assert.Equal("titleScreen", GameData.load_level);
		Assert.Equal(new[] { "Loading" }, EngineHost.SceneRequests);

		// A tenth keystone opens it: the count reads 10 and a click loads Level11 after 1.6 s.
		GameData.instance.UpdateKeyStone(9);
		EngineHost.Reset();
		Services();
		OpenMap();
		Assert.True(Level(15).Find("level").gameObject.activeSelf);
		Assert.False(map.panel.Find("level11NotPassed").gameObject.activeSelf);
		Assert.Equal("10", Text(map.transform, "left/my_go"));
		Click("OnClickLevel", Level(15).Find("bot").gameObject);
		EngineHost.Run(1.6f);
		Assert.Equal("Level11", GameData.load_level);
		Assert.Equal(new[] { "Loading" }, EngineHost.SceneRequests);

		// Every level done: the map shows the last one, with Cthulhu on it.
		for (int i = 0; i < 15; i++) {
			GameData.instance.SetLevelPercent(i, 0.5f);
		}
		EngineHost.Reset();
		Services();
		OpenMap();
		// With all 15 levels at 50%, the panel scrolls to (-1793, -408, 0) and the Cthulhu marker
		// sits 0.19 above level 15.
		Assert.Equal(new Vector3(-1793, -408, 0), map.panel.localPosition);
		Assert.Equal(Level(15).localPosition + new Vector3(0, 0.19f, 0), map.panel.Find("Cthulhu").localPosition);
	}

	[Fact]
	public void TheUnlockPanelAnswersUnpaidWithTheErrorAndAPaidUnlockRemovesAds()
	{
		Services();
		OpenMap();
		GameObject unlockBot = Child("unlockPoser/unlockBot");
		GameObject panel = Child("unlockPanel");
		Assert.True(unlockBot.activeSelf);
		Assert.True(Child("restore").activeSelf);
		// The unlock button hides and the panel shows 0.5 s after the click.
		Click("OnClickUnlockBot");
		EngineHost.Run(0.5f);
		Assert.False(unlockBot.activeSelf);
		Assert.True(panel.activeSelf);

		// Buying with no completed purchase shows the error alert; closing the panel brings the
		// button back 0.6 s later.
		Click("OnClickBuyUnlock");
		GUIAlert alert = Get<GUIAlert>(map, "alert");
		Assert.True(alert.gameObject.activeSelf);
		Assert.Equal("There's been an error. Please try again later.", alert.texto.text);
		Click("OnClickCloseUnlockPanel");
		EngineHost.Run(0.6f);
		Assert.False(panel.activeSelf);
		Assert.True(unlockBot.activeSelf);

		EngineHost.Send(alert.gameObject, "OnClickClose");
		// Restore gives the same error and changes nothing: no stars, and ads still on.
		Click("OnClickRestore");
		Assert.True(alert.gameObject.activeSelf);
		Assert.Equal("There's been an error. Please try again later.", alert.texto.text);
		Assert.Equal(0, GameData.instance.chaosStars);
		Assert.True(GameData.instance.showAds);

		// A completed unlock purchase thanks the player, adds 5000 stars and on the next frame
		// hides both the unlock and restore buttons.
		OpenIAB.TestCompletePurchase(AndroidBuy.SKU_UNLOCK);
		Assert.Equal("Thanks for purchasing.", alert.texto.text);
		Assert.Equal(5000, GameData.instance.chaosStars);
		Frames(1);
		Assert.False(unlockBot.activeSelf);
		Assert.False(Child("restore").activeSelf);
	}

	[Fact]
	public void AnAdShowsEveryFewVisitsWhileAdsAreOn()
	{
		int shown = 0;
		// shown is kept across the three visits, so its value 1 each time means one ad in all, on
		// visit 1, which resets adCount from 3 to 0; visit 2, ads on, raises it to 1 without an
		// ad, and visit 3, ads off, leaves it at 1.
		GameData.instance.adCount = 3;
		for (int visit = 1; visit <= 3; visit++) {
			EngineHost.Reset();
			GameData.instance.showAds = visit < 3;
			Services();
			BuildMap();
			coroner.AdsController ads = Child("Ads").GetComponent<coroner.AdsController>();
			ads.gameId = "game";
			ads.OnShowResultLOADED += result => shown++;
			Frames(1);
			// Time.timeScale is back at 1 after each visit.
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(visit == 1 ? 0 : 1, GameData.instance.adCount);
			Assert.Equal(1, shown);
		}
		// With ads off the unlock button is hidden.
		Assert.False(Child("unlockPoser/unlockBot").activeSelf);
	}

	[Fact]
	public void TheLevelUpPopupLeadsToTheShopOrAway()
	{
		for (int visit = 1; visit <= 2; visit++) {
			EngineHost.Reset();
			// levelUpgrade brings up the LevelUp window 5.1 s after the map opens; while it shows,
			// the shop button is disabled and clicking shop opens nothing.
			LevelData.levelUpgrade = true;
			Services();
			RegisterShop();
			OpenMap();
			GameObject levelUp = Child("LevelUp");
			BoxCollider shopButton = Child("shop").GetComponent<BoxCollider>();
			EngineHost.Run(5.1f);
			Assert.True(levelUp.activeSelf);
			Assert.False(shopButton.enabled);
			Click("OnClickShop");
			Assert.Null(GameObject.Find("Shop(Clone)"));

			// Visit 1 answers Later and then opens the shop by hand; visit 2 answers Upgrade,
			// which opens it directly. Either way the window closes within 0.8 s, the flag is
			// cleared and the map is hidden behind the shop.
			EngineHost.Send(levelUp, visit == 1 ? "OnClickLater" : "OnClickUpgrade");
			EngineHost.Run(0.8f);
			Assert.False(levelUp.activeSelf);
			Assert.True(shopButton.enabled);
			Assert.False(LevelData.levelUpgrade);
			if (visit == 1) {
				Assert.True(map.gameObject.activeSelf);
				Click("OnClickShop");
			}
			Assert.NotNull(GameObject.Find("Shop(Clone)"));
			Assert.False(map.gameObject.activeSelf);
		}
	}
}
