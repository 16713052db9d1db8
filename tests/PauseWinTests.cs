/*
 * Drives a level's pause panel and win page through engine messages, then checks the time scale,
 * the pause flag, saved settings and scene requests. Each test builds a level with BuildLevel and
 * starts it with Play. Pause sends the pause click to the GUI object and returns its PausePanel
 * child. Button sends OnClickButton with a new object whose name picks the action. Relaunch is
 * called before reading values back, to check what was saved. The scene-request list is compared
 * against exact arrays, so each test expects it to start empty.
 */
using UnityEngine;
using Xunit;

/// <summary>The pause menu and the win page of a level.</summary>
public class PauseWinTests : LevelScene
{
	private GameObject Pause()
	{
		EngineHost.Send(guiGo, "OnClickpauseBot");
		// Transform.Find also finds inactive children, so the lookup works whether or not the
		// click has shown the panel yet.
		return guiGo.transform.Find("PausePanel").gameObject;
	}

	private void Button(GameObject panel, string name)
	{
		// The action is chosen by the name of the argument object, which Make creates under the
		// panel.
		EngineHost.Send(panel, "OnClickButton", Make(name, panel));
	}

	[Fact]
	public void PauseStopsTheGameAndResumeStartsItAgain()
	{
		BuildLevel();
		Play();
		GameObject panel = Pause();
		Assert.True(panel.activeSelf);
		Assert.True(LevelData.game_pause);
		Assert.Equal(0f, Time.timeScale);
		// A second pause click while already paused must leave time stopped.
		EngineHost.Send(guiGo, "OnClickpauseBot");
		Assert.Equal(0f, Time.timeScale);

		Button(panel, "resume");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(LevelData.game_pause);
		// The panel hides only after time passes, so the test runs 0.2 seconds before checking it.
		EngineHost.Run(0.2f);
		Assert.False(panel.activeSelf);
	}

	[Fact]
	public void RestartAndMapLoadThroughTheLoadingScene()
	{
		BuildLevel(levelID: 3);
		Play();
		GameObject panel = Pause();
		Button(panel, "restart");
		Assert.Equal(1f, Time.timeScale);
		// Restart stores a target built from the level ID (3 gives Level3) and requests the
		// Loading scene, not the level itself.
		Assert.Equal("Level3", GameData.load_level);
		Assert.Equal(new[] { "Loading" }, EngineHost.SceneRequests);

		// Time is stopped again so the check shows that the map button also restores the scale to
		// 1.
		Time.timeScale = 0;
		Button(panel, "map");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("Map", GameData.load_level);
		Assert.Equal(new[] { "Loading", "Loading" }, EngineHost.SceneRequests);
	}

	[Fact]
	public void TheVolumeBarsSetAndSaveMusicAndSound()
	{
		BuildLevel();
		Play();
		GameObject panel = Pause();
		Button(panel, "sound");
		GameObject volumes = panel.transform.Find("SoundVolumePanel").gameObject;
		Assert.True(volumes.activeSelf);
		UIScrollBar music = In<UIScrollBar>(volumes, "music");
		Assert.Equal(1f, music.scrollValue);
		music.scrollValue = 0.4f;
		In<UIScrollBar>(volumes, "sound").scrollValue = 0.7f;
		// The music bar sets the main camera's audio source directly, so 0.4 on the bar gives a
		// volume of 0.4.
		Assert.Equal(0.4f, Camera.main.GetComponent<AudioSource>().volume, 3);
		EngineHost.Send(panel, "ClosePopUp");
		Assert.False(volumes.activeSelf);

		// After relaunch the bar values come back as percents: 0.4 becomes 40 and 0.7 becomes 70.
		Relaunch();
		Assert.Equal(40, GameData.instance.music);
		Assert.Equal(70, GameData.instance.fx);
	}

	[Fact]
	public void TheShopOpensOverThePausedLevelAndHandsItBack()
	{
		GameData.instance.SetTutorialStateByLevelAndPosition(129, 0, 1);
		GameData.instance.SetTutorialStateByLevelAndPosition(129, 1, 1);
		GameData.androidBuy = Add<AndroidBuy>("AndroidMarket");
		RegisterAlert();
		MenuScene.RegisterShop();
		BuildLevel();
		Play();
		GameObject panel = Pause();
		Button(panel, "shop");
		GameObject shop = GameObject.Find("Shop(Clone)");
		Assert.NotNull(shop);
		// While the shop is open, the GUI and Cthulhu objects are inactive and no main camera is
		// found.
		Assert.False(guiGo.activeSelf);
		Assert.False(cthulhuGo.activeSelf);
		Assert.Null(Camera.main);

		// A frame on each side of the back click lets the shop start, and lets its deferred
		// destruction take effect before the checks.
		Frames(1);
		EngineHost.Send(shop, "OnClickBack");
		Frames(1);
		Assert.Null(GameObject.Find("Shop(Clone)"));
		Assert.True(guiGo.activeSelf);
		Assert.True(cthulhuGo.activeSelf);
		Assert.NotNull(Camera.main);
		// Coming back must not restart the countdown, and the pause panel stays shown.
		Assert.False(guiGo.transform.Find("countDown").gameObject.activeSelf);
		Assert.True(panel.activeSelf);
	}

	[Fact]
	public void TheWinPageShowsTheResultAndNextGoesToTheMap()
	{
		GameData.instance.UpdateKeyStone(2);
		BuildLevel(levelID: 3, starGoal: 10);
		Play();
		// Four destroyed buildings are expected to show 50 in the percent label and a green fill
		// of 0.5.
		for (int i = 0; i < 4; i++) {
			Object.Destroy(buildings.transform.GetChild(i).gameObject);
		}
		Touch(Pickup("Star"));
		Touch(Pickup("Star"));
		// Writes the loot manager's _trophiesGranted field directly; with 2, the batleBonus label
		// is expected to read 100.
		Set(lootManager, "_trophiesGranted", 2);
		GameObject win = guiGo.transform.Find("Win").gameObject;
		// Both sprites start black. With the earlier key stone update of 2, migo is expected to
		// turn white while lock stays black.
		In<UISprite>(win, "area/migo").color = Color.black;
		In<UISprite>(win, "area/lock").color = Color.black;
		Touch(exit.gameObject);
		EngineHost.Run(0.6f);

		Assert.True(win.activeSelf);
		Assert.Equal("50", In<UILabel>(win, "destruction/percent").text);
		Assert.Equal(0.5f, In<UISprite>(win, "destruction/green").fillAmount);
		string[] labels = { "chaosStars", "allChaosStars", "itemBonus", "secretBonus", "batleBonus" };
		// The labels are read in the order of the names array and compared as a single array.
		Assert.Equal(new[] { "10", "10", "20", "0", "100" }, System.Array.ConvertAll(labels, name => In<UILabel>(win, "area/" + name).text));
		Assert.Equal(Color.white, In<UISprite>(win, "area/migo").color);
		Assert.Equal(Color.black, In<UISprite>(win, "area/lock").color);

		EngineHost.Send(win, "OnClickNext");
		Assert.Equal("Map", GameData.load_level);
		Assert.Equal(new[] { "Loading" }, EngineHost.SceneRequests);
		Relaunch();
		// Level ID 3 is saved at index 2 with its 0.5 destruction ratio.
		Assert.Equal(0.5f, GameData.instance.levels[2]);
		Assert.Equal(10, GameData.instance.chaosStars);
	}
}
