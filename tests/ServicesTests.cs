/*
 * Exercises services and debug screens outside a level: the Facebook brag from the win page and
 * from a debug button, the audio manager and camera music, the countdown sound, joystick sizing,
 * two debug screens and the inventory examples. The constructor redirects Console output into
 * printed so tests can search what the Facebook layer writes. It also sets the local user ID and
 * name variables that the login depends on. Dispose restores the console and clears both variables
 * before the base cleanup. Inactive builds a hidden object and hands back the added component
 * through an out parameter.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The Facebook brag, sound, joystick sizing, the debug screens and the UI inventory examples.</summary>
public class ServicesTests : GameTest
{
	/// <summary>
	/// Kept so Dispose can put the real console writer back.
	/// </summary>
	private readonly TextWriter console = Console.Out;
	private readonly StringWriter printed = new StringWriter();

	public ServicesTests()
	{
		Console.SetOut(printed);
		Environment.SetEnvironmentVariable("FB_LOCAL_USER_ID", "1001");
		Environment.SetEnvironmentVariable("FB_LOCAL_USER_NAME", "Ana");
	}

	public override void Dispose()
	{
		Console.SetOut(console);
		Environment.SetEnvironmentVariable("FB_LOCAL_USER_ID", null);
		Environment.SetEnvironmentVariable("FB_LOCAL_USER_NAME", null);
		base.Dispose();
	}

	private static GameObject Inactive(string name, Type component, out Component made)
	{
		GameObject go = Hidden(name, null);
		made = go.AddComponent(component);
		return go;
	}

	[Fact]
	public void BragPostsTheLevelMessageWithTheDestructionPercentAfterLogin()
	{
		// The brag needs a level with ID 3 and a GUI whose win page has the destruction and area
		// widgets. SetWinPage's 0.73 appears as 73% in the caption.
		GameData.ga = Make("GAv3", null, typeof(GoogleAnalyticsV3)).GetComponent<GoogleAnalyticsV3>();
		Inactive("LEVEL", typeof(Level), out Component level);
		Inactive("GUI", typeof(GameGUI), out Component gui);
		LevelData.level = (Level)level;
		LevelData.level.levelID = 3;
		LevelData.gui = (GameGUI)gui;
		GameObject page = Make("win");
		GameObject destruction = Make("destruction", page);
		GameObject area = Make("area", page);
		Add<UILabel>("percent", destruction);
		Add<UISprite>("green", destruction);
		foreach (string label in new[] { "chaosStars", "allChaosStars", "itemBonus", "secretBonus", "batleBonus" }) {
			Add<UILabel>(label, area);
		}
		Add<UISprite>("migo", area);
		Add<UISprite>("lock", area);
		Make("halo", page);
		page.AddComponent<FacebookConnect>();
		LevelData.gui.win = page.AddComponent<WinScript>();
		LevelData.gui.win.SetWinPage(0.73f, 10, 0, 0, 0);

		// With no user ID the click neither logs in nor posts, and a failed profile callback does
		// not post either.
		Environment.SetEnvironmentVariable("FB_LOCAL_USER_ID", null);
		EngineHost.Send(page, "OnClickFB");
		Assert.False(FB.IsLoggedIn);
		Assert.DoesNotContain("[FB] feed post", printed.ToString());
		// A failing profile request is tried again a few times, then given up.
		EngineHost.Send(page, "GetNameCallback", new FBResult(null, "API refused: not logged in"));
		Assert.DoesNotContain("[FB] feed post", printed.ToString());

		// With the ID back, one click logs in and posts to user 1001, and the caption carries the
		// user name and the percent.
		Environment.SetEnvironmentVariable("FB_LOCAL_USER_ID", "1001");
		EngineHost.Send(page, "OnClickFB");
		Assert.True(FB.IsLoggedIn);
		Assert.Contains("[FB] feed post to 1001", printed.ToString());
		Assert.Matches("caption: BLAM! Ana just showed OCEANSIDE DRIVE what's what in [^\n]* iPad! Destrcution Percent: 73%\n", printed.ToString());
	}

	[Fact]
	public void DebugFacebookButtonLogsInAndPostsTheDefaultBrag()
	{
		GameObject screen = Make("fb", null, typeof(FacebookConnect), typeof(Fbtest));
		Frames(1);
		// Nothing is printed until the FACEBOOK button is pressed on the debug screen.
		Assert.DoesNotContain("[FB]", printed.ToString());
		EngineHost.PressButton("FACEBOOK");
		Frames(1);
		Assert.Matches("caption: Ia! Ia!  Ana just rose from the RUINS OF R'LYEH in [^\n]* iPad!\n", printed.ToString());
	}

	[Fact]
	public void EachSoundPlaysOnItsOwnObjectAtTheEffectsVolumeUntilItsClipEnds()
	{
		GameData.instance.fx = 40;
		AudioManager manager = Audio.GetInstance().audioManager;
		// GetInstance returns the same manager each time, and only one AudioManager exists after
		// several plays.
		Assert.Same(manager, Audio.GetInstance().audioManager);
		// Each Play makes an object named "Audio: " plus the clip name. Played by name it hangs
		// under the manager. With a transform it hangs under that transform at its position, and
		// with a point it has no parent. Volume is fx 40 as 0.4, an explicit 0.7 wins, and mute
		// gives 0.
		AudioSource attached = manager.Play("sfx_punch");
		GameObject emitter = Make("emitter");
		emitter.transform.position = new Vector3(3, 4, 0);
		AudioSource louder = manager.Play(attached.clip, emitter.transform, 0.7f);
		AudioSource placed = manager.Play("sfx_punch2", new Vector3(1, 2, 0));
		manager.mute = true;
		AudioSource muted = manager.Play("sfx_punch3");

		Assert.Equal("Audio: sfx_punch", attached.name);
		Assert.Same(manager.transform, attached.transform.parent);
		Assert.Same(emitter.transform, louder.transform.parent);
		Assert.Equal(new Vector3(3, 4, 0), louder.transform.position);
		Assert.Null(placed.transform.parent);
		Assert.Equal(new Vector3(1, 2, 0), placed.transform.position);
		Assert.Equal(new[] { 0.4f, 0.7f, 0.4f, 0f }, new[] { attached.volume, louder.volume, placed.volume, muted.volume });
		Assert.True(attached.isPlaying && placed.isPlaying);
		Assert.Single(GameObject.FindObjectsOfType<AudioManager>());

		// sfx_punch2 still exists at 0.4 seconds. Both are gone by 0.6, and the emitter has no
		// child left.
		EngineHost.Run(0.4f);
		Assert.NotNull(GameObject.Find("Audio: sfx_punch2"));
		EngineHost.Run(0.2f);
		Assert.Null(GameObject.Find("Audio: sfx_punch"));
		Assert.Null(GameObject.Find("Audio: sfx_punch2"));
		Assert.Equal(0, emitter.transform.childCount);
	}

	[Fact]
	public void MusicLoopsAtTheMusicVolumeCountdownSpeaksAndTheBossMusicWaitsForUnpause()
	{
		GameData.instance.music = 60;
		GameObject cam = Make("Camera", null, typeof(Camera), typeof(AudioSource));
		cam.tag = "MainCamera";
		AudioSource music = cam.GetComponent<AudioSource>();
		music.clip = Resources.Load("Sounds/sfx_punch") as AudioClip;
		CameraVolume volume = cam.AddComponent<CameraVolume>();
		Assert.True(music.loop && music.isPlaying);
		// CameraVolume starts the camera's clip looping at music over 100, so 60 gives 0.6.
		// ChangeCameraVolume rereads the setting, so 20 gives 0.2.
		Assert.Equal(0.6f, music.volume, 3);
		GameData.instance.music = 20;
		volume.ChangeCameraVolume();
		Assert.Equal(0.2f, music.volume, 3);

		GameObject count = Make("countDown", null, typeof(CountDown));
		Frames(1);
		// playSound with 3 is expected to play the Count-GO clip.
		EngineHost.Send(count, "playSound", 3);
		Assert.NotNull(GameObject.Find("Audio: Count-GO"));

		// While paused, the repeating ChangeMusic leaves the clip alone. The first call after
		// unpausing switches to the boss loop, plays it and cancels the repeat.
		LevelData.game_pause = true;
		Observatory observatory = Make("observatory", null, typeof(Observatory)).GetComponent<Observatory>();
		observatory.InvokeRepeating("ChangeMusic", 1f, 1f);
		EngineHost.Run(2.5f);
		Assert.Equal("sfx_punch", music.clip.name);
		LevelData.game_pause = false;
		EngineHost.Run(1f);
		Assert.Equal("musicloop_bosses", music.clip.name);
		Assert.True(music.isPlaying);
		Assert.False(observatory.IsInvoking("ChangeMusic"));
	}

	[Fact]
	public void JoystickIsDoubledOnWideScreensAndItsSizesReappliedEachFrame()
	{
		// Each width starts from a fresh game at height 1536. At 0.9 seconds the insets are
		// unchanged. By 1.1 seconds the width and height are doubled at width 2048 and kept at
		// 1024, with the position unchanged.
		foreach (int width in new[] { 1024, 2048 }) {
			Relaunch();
			EngineHost.SetScreen(width, 1536);
			GameObject stick = Make("Joystick");
			GUITexture[] parts = new[] { "JoystickBackground", "JoystickTexture", "JoystickTouchZone" }.Select(n => Add<GUITexture>(n, stick)).ToArray();
			foreach (GUITexture part in parts) {
				part.pixelInset = new Rect(10, 20, 64, 32);
			}
			stick.AddComponent<JoystickFix>();
			EngineHost.Run(0.9f);
			Assert.Equal(64f, parts[0].pixelInset.width);
			EngineHost.Run(0.2f);
			float grown = width > 1024 ? 2f : 1f;
			Assert.All(parts, p => Assert.Equal(new Rect(10, 20, 64 * grown, 32 * grown), p.pixelInset));
		}

		// JoystickSizes keeps top's position and applies topSize, and places back at the origin
		// with backSize. A changed topSize takes effect on the next frame.
		JoystickSizes sizes = Make("sizes").AddComponent<JoystickSizes>();
		sizes.top = Add<GUITexture>("top", sizes.gameObject);
		sizes.back = Add<GUITexture>("back", sizes.gameObject);
		sizes.top.pixelInset = new Rect(5, 6, 1, 1);
		sizes.topSize = new Vector2(40, 50);
		sizes.backSize = new Vector2(80, 90);
		Frames(2);
		Assert.Equal(new Rect(5, 6, 40, 50), sizes.top.pixelInset);
		Assert.Equal(new Rect(0, 0, 80, 90), sizes.back.pixelInset);
		sizes.topSize = new Vector2(30, 30);
		Frames(1);
		Assert.Equal(new Rect(5, 6, 30, 30), sizes.top.pixelInset);
	}

	[Fact]
	public void PerformanceScreenTogglesChildrenWithTheirColliders()
	{
		GameObject panel = Make("Buildings");
		GameObject house = Make("house", panel, typeof(BoxCollider));
		MeshCollider roof = Make("roof", house, typeof(MeshCollider)).GetComponent<MeshCollider>();
		GameObject tree = Make("tree", panel);
		// The debug screen gives each child of an evaluated transform Desactivar and Activar
		// buttons named after it. Desactivar disables the child and its colliders, nested ones
		// included, and Activar restores them. Other children are untouched.
		Make("debug").AddComponent<RendimientoTest>().evalTransforms = new[] { panel.transform };

		EngineHost.PressButton("house: Desactivar");
		Frames(1);
		Assert.False(house.activeSelf || house.GetComponent<BoxCollider>().enabled || roof.enabled);
		Assert.True(tree.activeSelf);
		EngineHost.PressButton("house: Activar");
		Frames(1);
		Assert.True(house.activeSelf && house.GetComponent<BoxCollider>().enabled && roof.enabled);
	}

	[Fact]
	public void ParticleScreenSpawnsHitStarsOrAStarRainWhereTapped()
	{
		GameObject cam = Make("Camera", null, typeof(Camera));
		cam.tag = "MainCamera";
		GameObject star = Make("star");
		star.SetActive(false);
		TestParticles screen = Make("debug").AddComponent<TestParticles>();
		screen.starsPool = Add<Pool>("hits");
		screen.starsPool.instance = star;
		GameObject rain = Make("rain");
		rain.AddComponent<Pool>().instance = star;
		screen.starsRain = rain.AddComponent<StarsRain>();

		// A mouse release at (100, 50) activates two hit stars at that point with z 6 and leaves
		// the rain pool empty. After the Lluvia de Estrellas button, a release activates five rain
		// stars and no further hit stars.
		EngineHost.SetMouse(new Vector3(100, 50, 0));
		EngineHost.MouseUp(0);
		Frames(1);
		Assert.Equal(2, screen.starsPool.GetAllObjects().Count(s => s.activeSelf && s.transform.position == new Vector3(100, 50, 6)));
		Assert.Empty(rain.GetComponent<Pool>().GetAllObjects());

		EngineHost.PressButton("Lluvia de Estrellas");
		Frames(1);
		EngineHost.MouseUp(0);
		Frames(1);
		Assert.Equal(5, rain.GetComponent<Pool>().GetAllObjects().Count(s => s.activeSelf));
		Assert.Equal(2, screen.starsPool.GetAllObjects().Length);
	}

	[Fact]
	public void InventoryExamplesEquipItemsAndSlotsSwapThem()
	{
		InvDatabase db = Make("db").AddComponent<InvDatabase>();
		// EquipItems equips by ID: 1 gives the sword at a level from 3 to 5 and 2 gives the
		// shield. ID 7 has no database entry. The component removes itself after its first frame.
		db.items.Add(new InvBaseItem { id16 = 1, name = "Sword", slot = InvBaseItem.Slot.Weapon, minItemLevel = 3, maxItemLevel = 5 });
		db.items.Add(new InvBaseItem { id16 = 2, name = "Shield", slot = InvBaseItem.Slot.Shield });
		GameObject hero = Make("hero");
		hero.AddComponent<EquipItems>().itemIDs = new[] { 1, 2, 7 };
		Frames(1);
		InvEquipment equipment = hero.GetComponent<InvEquipment>();
		Assert.Equal("Sword", equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem.name);
		Assert.InRange(equipment.GetItem(InvBaseItem.Slot.Weapon).itemLevel, 3, 5);
		Assert.Equal("Shield", equipment.GetItem(InvBaseItem.Slot.Shield).baseItem.name);
		Assert.Null(hero.GetComponent<EquipItems>());

		UIEquipmentSlot hand = Make("hand").AddComponent<UIEquipmentSlot>();
		hand.equipment = equipment;
		hand.slot = InvBaseItem.Slot.Weapon;
		hand.label = Add<UILabel>("label", hand.gameObject);
		UIStorageSlot bag = Make("bag").AddComponent<UIStorageSlot>();
		bag.storage = bag.gameObject.AddComponent<UIItemStorage>();
		bag.slot = 2;
		bag.label = Add<UILabel>("label", bag.gameObject);
		Frames(1);
		Assert.Equal("Sword", hand.label.text);
		// Clicking the hand and then the bag moves the sword from the weapon slot into storage
		// slot 2, as the two labels show.
		EngineHost.Send(hand.gameObject, "OnClick");
		EngineHost.Send(bag.gameObject, "OnClick");
		Frames(1);
		Assert.Equal(new[] { "", "Sword" }, new[] { hand.label.text, bag.label.text });

		GameObject button = Make("random");
		button.AddComponent<EquipRandomItem>().equipment = equipment;
		// With the shield slot emptied, ten random-equip clicks are expected to leave both the
		// sword and the shield equipped.
		equipment.Replace(InvBaseItem.Slot.Shield, null);
		for (int i = 0; i < 10; i++) {
			EngineHost.Send(button, "OnClick");
		}
		Assert.Equal("Sword", equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem.name);
		Assert.Equal("Shield", equipment.GetItem(InvBaseItem.Slot.Shield).baseItem.name);
	}
}
