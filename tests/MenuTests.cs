/*
 * Builds the intro, title screen, store and title stars from bare GameObjects, runs them with
 * timed waits and sent messages, and checks what they show, play, save and request. Store wires
 * analytics, the market object and the alert into GameData; whether the market starts active
 * decides whether the store has products yet. OpenIAB.TestCompletePurchase and TestSetOwned feed
 * purchases to the store, and results are read from the shown alert, GameData and the consume
 * events.
 */
using System.Collections.Generic;
using System.Linq;
using OnePF;
using UnityEngine;
using Xunit;

/// <summary>The intro, the title screen and the in-app purchases.</summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// With started false the market stays inactive, so the store has no products until it is
	/// switched on.
	/// </summary>
	private static AndroidBuy Store(bool started = true)
	{
		GameData.ga = Make("GAv3", null, typeof(GoogleAnalyticsV3)).GetComponent<GoogleAnalyticsV3>();
		GameObject market = Make("AndroidMarket");
		market.SetActive(started);
		GameData.androidBuy = market.AddComponent<AndroidBuy>();
		RegisterAlert();
		return GameData.androidBuy;
	}

	private static GUIAlert ShownAlert()
	{
		// Single throws unless exactly one alert is active, so two open alerts fail the check.
		return Object.FindObjectsOfType<GUIAlert>().Single(a => a.gameObject.activeInHierarchy);
	}

	private static MainIntro BuildIntro()
	{
		GameData.ga = Make("GAv3", null, typeof(GoogleAnalyticsV3)).GetComponent<GoogleAnalyticsV3>();
		GameObject root = Make("intro");
		Hidden("textoBack", root, typeof(Animator), typeof(TextoBack));
		Hidden("ojos", root);
		Hidden("arrow", root, typeof(Animator), typeof(BoxCollider), typeof(Arrow));
		Hidden("explode", root);
		Hidden("amigo", root, typeof(Animator), typeof(Amigo));
		Hidden("black", root);
		MainIntro intro = root.AddComponent<MainIntro>();
		intro.texto = Hidden("texto", root, typeof(UILabel), typeof(Animator), typeof(Texto)).GetComponent<UILabel>();
		intro.blackTapa = Make("blackTapa", root);
		intro.skipBot = Hidden("skip", root);
		intro.backMusic = Make("music", root, typeof(AudioSource)).GetComponent<AudioSource>();
		intro.backMusic.clip = Resources.Load("Sounds/musicloop_bosses") as AudioClip;
		// Arrow and Amigo are pointed back at the intro so their clicks and animation events reach
		// it.
		root.transform.Find("arrow").GetComponent<Arrow>().main = intro;
		root.transform.Find("amigo").GetComponent<Amigo>().main = intro;
		return intro;
	}

	[Fact]
	public void IntroShowsOneLinePerArrowClickThenLoadsTheFirstLevel()
	{
		MainIntro intro = BuildIntro();
		System.Func<string, GameObject> part = name => intro.transform.Find(name).gameObject;
		GameObject textoBack = part("textoBack"), ojos = part("ojos"), arrow = part("arrow"), amigo = part("amigo"), black = part("black"), texto = part("texto");
		// By 0.6 s the trailer has played, the tutorial is marked complete and amigo, skip and the
		// music are on.
		EngineHost.Run(0.6f);
		Assert.Equal(new[] { "trailer.mp4" }, EngineHost.MoviesPlayed);
		Assert.True(GameData.instance.tutorialComplete);
		Assert.True(amigo.activeSelf && intro.skipBot.activeSelf && intro.backMusic.isPlaying);
		Assert.False(intro.blackTapa.activeSelf);
		// The eyes show 1.1 s after amigo's intro animation ends, and the text box with its arrow
		// 3 s after that, on the first line.
		EngineHost.Send(amigo, "OnAnimIntroEnd");
		EngineHost.Run(1.1f);
		Assert.True(ojos.activeSelf);
		EngineHost.Run(3f);
		Assert.True(textoBack.activeSelf && arrow.activeSelf);
		Assert.Equal("Ia! Ia!  Humble greetings, Your Royal Unspeakableness.", intro.texto.text);

		for (int line = 1; line < 9; line++) {
			EngineHost.Send(arrow, "OnMouseUp");
			Assert.False(arrow.GetComponent<BoxCollider>().enabled);
			Assert.True(texto.GetComponent<Animator>().GetBool("bottom"));
			EngineHost.Send(texto, "OnTextoBottomEnd");
			EngineHost.Run(0.1f);
			Assert.False(texto.activeSelf);
			EngineHost.Run(1f);
			Assert.True(texto.activeSelf && arrow.GetComponent<BoxCollider>().enabled);
		}
		Assert.Equal("Ia! Ia! \n THE MIGHTY CTHULHU EMERGES!", intro.texto.text);

		// The ninth click ends the dialogue: skip and text hide and the text box is sent out;
		// BackOut then resets that flag.
		EngineHost.Send(arrow, "OnMouseUp");
		Assert.False(intro.skipBot.activeSelf || texto.activeSelf);
		Assert.True(textoBack.GetComponent<Animator>().GetBool("out"));
		EngineHost.Send(textoBack, "BackOut");
		Assert.False(textoBack.GetComponent<Animator>().GetBool("out"));
		// amigo leaves by 1.6 s and the screen goes black with no scene requested; 2 s later
		// Level1 is set and Loading is active.
		EngineHost.Run(1.6f);
		Assert.False(amigo.activeSelf);
		Assert.True(black.activeSelf);
		Assert.Null(EngineHost.RequestedScene);
		EngineHost.Run(2f);
		Assert.Equal("Level1", GameData.load_level);
		Assert.Equal("Loading", EngineHost.ActiveScene);
	}

	[Fact]
	public void SkippingTheIntroLoadsTheFirstLevel()
	{
		MainIntro intro = BuildIntro();
		EngineHost.Run(0.6f);
		// Skipping at 0.6 s leads, within 3.6 s, to one Loading request for Level1.
		EngineHost.Send(intro.gameObject, "OnClickSkip");
		EngineHost.Run(3.6f);
		Assert.Equal(new[] { "Loading" }, EngineHost.SceneRequests);
		Assert.Equal("Level1", GameData.load_level);
	}

	/// <summary>
	/// The camera carries the music AudioSource and CameraVolume; play's collider is what the
	/// popups turn off and back on.
	/// </summary>
	private TitlePopUps BuildTitle(out GameObject play, out AudioSource music)
	{
		GameObject cam = Make("Camera", null, typeof(Camera), typeof(AudioSource));
		cam.tag = "MainCamera";
		music = cam.GetComponent<AudioSource>();
		music.clip = Resources.Load("Sounds/musicloop_bosses") as AudioClip;
		cam.AddComponent<CameraVolume>();
		GameObject root = Make("TitleScreen");
		Hidden("CreditPanel", root);
		GameObject sound = Hidden("SoundVolumePanel", root);
		Add<UIScrollBar>("music", sound);
		Add<UIScrollBar>("sound", sound);
		Hidden("UnlockPanel", root);
		Make("unlock", root);
		Make("restore", root);
		play = Make("play", root, typeof(BoxCollider));
		TitlePopUps title = root.AddComponent<TitlePopUps>();
		title.play = play;
		return title;
	}

	[Fact]
	public void TitlePopUpsOpenAndCloseAndTheVolumesAreSaved()
	{
		Store();
		TitlePopUps title = BuildTitle(out GameObject play, out AudioSource music);
		GameObject root = title.gameObject;
		// One frame starts the looping music at full volume.
		Frames(1);
		Assert.True(music.isPlaying && music.loop);
		Assert.Equal(1f, music.volume);

		// Buttons are told apart by the name of the GameObject passed in: Credits opens its panel
		// and disables play, and Sound_Volume swaps it for the volume panel.
		EngineHost.Send(root, "OnClickButton", new GameObject("Credits"));
		Assert.True(root.transform.Find("CreditPanel").gameObject.activeSelf);
		Assert.False(play.GetComponent<BoxCollider>().enabled);
		EngineHost.Send(root, "OnClickButton", new GameObject("Sound_Volume"));
		Assert.False(root.transform.Find("CreditPanel").gameObject.activeSelf);
		GameObject sound = root.transform.Find("SoundVolumePanel").gameObject;
		Assert.True(sound.activeSelf);
		Assert.Equal(1f, sound.transform.Find("music").GetComponent<UIScrollBar>().scrollValue);
		// The bars run from 0 to 1; music at 0.4 sets the music volume at once, and after Relaunch
		// the saved values read 40 and 25.
		sound.transform.Find("music").GetComponent<UIScrollBar>().scrollValue = 0.4f;
		sound.transform.Find("sound").GetComponent<UIScrollBar>().scrollValue = 0.25f;
		Assert.Equal(0.4f, music.volume, 3);
		// Closing the popup hides the panel and enables play again.
		EngineHost.Send(root, "ClosePopUp");
		Assert.False(sound.activeSelf);
		Assert.True(play.GetComponent<BoxCollider>().enabled);

		// unlock opens its panel; Cinematics closes it and plays the trailer.
		EngineHost.Send(root, "OnClickButton", new GameObject("unlock"));
		Assert.True(root.transform.Find("UnlockPanel").gameObject.activeSelf);
		EngineHost.Send(root, "OnClickButton", new GameObject("Cinematics"));
		Assert.False(root.transform.Find("UnlockPanel").gameObject.activeSelf);
		Assert.Equal(new[] { "trailer.mp4" }, EngineHost.MoviesPlayed);

		Relaunch();
		Assert.Equal(40, GameData.instance.music);
		Assert.Equal(25, GameData.instance.fx);
	}

	[Fact]
	public void TitleRestoreIsRefusedUntilPaidThenRemovesAds()
	{
		AndroidBuy store = Store(false);
		TitlePopUps title = BuildTitle(out GameObject play, out AudioSource music);
		Frames(1);
		// With the store inactive, restore fails with the error alert.
		EngineHost.Send(title.gameObject, "OnClickRestore");
		Assert.Equal("There's been an error. Please try again later.", ShownAlert().texto.text);

		// Once active, one frame loads the products, yet restore still fails with nothing owned,
		// leaves stars and ads as they are and logs a restore event.
		store.gameObject.SetActive(true);
		Frames(1);
		Assert.True(store.hasProducts);
		ShownAlert().gameObject.SetActive(false);
		EngineHost.Send(title.gameObject, "OnClickRestore");
		Assert.Equal("There's been an error. Please try again later.", ShownAlert().texto.text);
		Assert.Equal(0, GameData.instance.chaosStars);
		Assert.True(GameData.instance.showAds);
		Assert.Equal("Event_Buy/Restore/Restore Title Screen/1", GameData.ga.Events.Last());

		List<string> consumed = new List<string>();
		OpenIABEventManager.consumePurchaseSucceededEvent += p => consumed.Add(p.Sku);
		// A completed ad removal thanks the player and adds 5000 stars but is not consumed; the
		// next frame hides restore and unlock, and after SaveProgress and Relaunch ads stay off.
		OpenIAB.TestCompletePurchase("remove_ads_cthulhu");
		Assert.Equal("Thanks for purchasing.", ShownAlert().texto.text);
		Assert.Equal(5000, GameData.instance.chaosStars);
		Assert.Empty(consumed);
		Frames(1);
		Assert.False(title.transform.Find("restore").gameObject.activeSelf || title.transform.Find("unlock").gameObject.activeSelf);
		GameData.instance.SaveProgress();
		Relaunch();
		Assert.False(GameData.instance.showAds);
	}

	[Fact]
	public void StoreListsTheCatalogueAndReportsAnOwnedAdRemoval()
	{
		// Ad removal is owned before the store starts, and Request on the inactive store reports
		// nothing.
		OpenIAB.TestSetOwned("remove_ads_cthulhu");
		AndroidBuy store = Store(false);
		List<string> seen = new List<string>();
		store.OnProductListReceived += list => seen.Add(string.Join(",", list.Select(p => p.productIdentifier + " " + p.formattedPrice)));
		store.OnProductUnlockBuyed += () => seen.Add("unlocked");
		store.Request();
		Assert.Empty(seen);
		Assert.False(store.hasProducts);

		// Switching it on plus one frame gives the four-product catalogue with prices and then
		// "unlocked" for the owned item; each later Request repeats both.
		store.gameObject.SetActive(true);
		Frames(1);
		Assert.True(store.hasProducts);
		string catalogue = "small_stars_chest_cthulhu $0.99,medium_stars_chest_cthulhu $1.99,large_stars_chest_cthulhu $4.99,remove_ads_cthulhu $2.99";
		Assert.Equal(new[] { catalogue, "unlocked" }, seen);
		store.Request();
		Assert.Equal(new[] { catalogue, "unlocked", catalogue, "unlocked" }, seen);
	}

	[Fact]
	public void StarChestIsUnpaidUntilTheStorePaysThenItsStarsAreAddedAndItIsConsumed()
	{
		Store();
		BuyCircles circles = Make("BuyCircles", null, typeof(BuyCircles)).GetComponent<BuyCircles>();
		List<string> consumed = new List<string>();
		OpenIABEventManager.consumePurchaseSucceededEvent += p => consumed.Add(p.Sku);
		Frames(1);

		// buy2 before any purchase shows the products error and adds nothing.
		EngineHost.Send(circles.gameObject, "OnClickButton", new GameObject("buy2"));
		Assert.Equal("PRODUCTS ERROR. Please, try again later.", ShownAlert().texto.text);
		Assert.Equal(0, GameData.instance.chaosStars);

		// The completed medium chest adds 50000 stars, thanks the player and is consumed once.
		OpenIAB.TestCompletePurchase("medium_stars_chest_cthulhu");
		Assert.Equal(50000, GameData.instance.chaosStars);
		Assert.Equal("Thanks for purchasing.", ShownAlert().texto.text);
		Assert.Equal(new[] { "medium_stars_chest_cthulhu" }, consumed);
	}

	[Fact]
	public void TitleStarsFallFromThePoolAndBurstWhenTapped()
	{
		GameObject root = Make("stars");
		Hidden("big", root, typeof(TitleStar));
		Hidden("tiny", root, typeof(TitleStar));
		GameObject burst = Hidden("PickupStar", root, typeof(ParticleSystem), typeof(Renderer));
		root.AddComponent<TitleStars>();
		System.Func<TitleStar[]> falling = () => root.GetComponentsInChildren<TitleStar>().Where(s => s.gameObject.activeSelf).ToArray();
		// After 1.05 s the root holds 20 children more than the 3 it was built with, and one star
		// is falling; 0.5 s later it is between y -1.65 and -1.45.
		EngineHost.Run(1.05f);
		Assert.Equal(20, root.transform.childCount - 3);
		TitleStar first = Assert.Single(falling());
		EngineHost.Run(0.5f);
		Assert.InRange(first.transform.localPosition.y, -1.65f, -1.45f);

		Vector3 at = first.transform.position;
		// Tapping hides the star and puts a PickupStar clone at its spot, drawn at sorting order
		// 10, with the big star sound playing.
		EngineHost.Send(first.gameObject, "OnMouseDown");
		Assert.False(first.gameObject.activeSelf);
		GameObject effect = root.transform.Find("PickupStar(Clone)").gameObject;
		Assert.True(effect.activeSelf);
		Assert.Equal(10, effect.particleSystem.renderer.sortingOrder);
		Assert.Equal(at, effect.transform.position);
		Assert.NotNull(GameObject.Find("Audio: sfx_chaosstarbig"));

		// The next star falls 0.5 s later; 4.5 s on it is inactive, back at y = 0 and still
		// enabled.
		EngineHost.Run(0.5f);
		TitleStar second = Assert.Single(falling());
		EngineHost.Run(4.5f);
		Assert.False(second.gameObject.activeSelf);
		Assert.Equal(0f, second.transform.localPosition.y);
		Assert.True(second.enabled);
	}
}
