/*
 * Builds the first scene's loading screen with analytics and store objects, runs a few frames and
 * checks which scene is requested and becomes active, and which level title and tip it shows.
 */
using UnityEngine;
using Xunit;

/// <summary>Boot and scene loading, through the loading screen of the first scene.</summary>
public class LoadingTests : GameTest
{
	private Loading BuildFirstScene()
	{
		Make("GAv3", null, typeof(GoogleAnalyticsV3));
		Make("AndroidMarket", null, typeof(AndroidBuy));
		GameObject screen = Make("Loading");
		Loading loading = screen.AddComponent<Loading>();
		loading.texto = Add<UILabel>("texto", screen);
		loading.tip = Add<UILabel>("tip", screen);
		return loading;
	}

	[Fact]
	public void FirstRunAsksForTheIntroAndALaterRunForTheTitleScreen()
	{
		BuildFirstScene();
		// On a first run the intro is requested after one frame and becomes active four frames
		// later.
		Frames(1);
		Assert.Equal("intro", EngineHost.RequestedScene);
		Assert.Null(EngineHost.ActiveScene);
		Frames(4);
		Assert.Equal("intro", EngineHost.ActiveScene);

		// After Relaunch the title screen loads instead, and the analytics and store handles are
		// set on GameData.
		Relaunch();
		BuildFirstScene();
		Frames(5);
		Assert.Equal("titleScreen", EngineHost.ActiveScene);
		Assert.NotNull(GameData.ga);
		Assert.NotNull(GameData.androidBuy);
	}

	[Fact]
	public void AChosenLevelShowsItsTitleAndTip()
	{
		GameData.load_level = "Level3";
		Loading loading = BuildFirstScene();
		Frames(5);
		Assert.Equal("OCEANSIDE DRIVE", loading.texto.text);
		Assert.StartsWith("PROTIP: Snatch enemy choppers", loading.tip.text);
		Assert.Equal("Level3", EngineHost.ActiveScene);
	}

	[Fact]
	public void AnUnknownSceneShowsNoTitle()
	{
		// "Map" has no title, so the label stays empty while the scene still loads.
		GameData.load_level = "Map";
		Loading loading = BuildFirstScene();
		Frames(5);
		Assert.Equal(string.Empty, loading.texto.text);
		Assert.Equal("Map", EngineHost.ActiveScene);
	}
}
