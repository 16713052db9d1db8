/*
 * Builds, object by object, the scene a playable level needs: camera, level with exit, pools and
 * loot, GUI with the paths the tests look up, tutorial, effects, joystick and Cthulhu, whose
 * fields are wired to the rest. BuildLevel creates everything under inactive roots, runs the
 * configure callback, activates the roots in a fixed order and sends OnLevelWasLoaded; Play then
 * steps frames while the game is paused. Child, Template and Pool are the building blocks: Child
 * finds or makes each part of a path, Template makes a tagged prefab, and Pool attaches a Pool
 * holding its template.
 */
using System;
using UnityEngine;

/// <summary>
/// Base for level tests (derive from it instead of GameTest): a playable level scene as the engine loads it.
/// - BuildLevel(levelID = 3, starGoal = 10, countdown = false, introSeen = true, configure = null): builds
///   every object the level scripts look up with all roots inactive, runs configure (nothing awake yet),
///   activates the roots (Awake/OnEnable) and sends OnLevelWasLoaded; no frame stepped. introSeen marks the
///   opening dialogue seen; countdown keeps Cthulhu's 2+2 s start count.
/// - Play(): steps frames until the start is over and play has begun.
/// - Pieces: levelGo/level, cthulhuGo/cthulhu/body, joystick, guiGo/gui, tutorial/tutorialArrow, effects,
///   exit, endStep (TutorialStep by the exit), lootManager, buildings (lootable, 9 Enemy-tagged children),
///   ga; prefab "Continue"; "SpawnPoints", "Enemies".
/// - Helpers: Touch(go) (Cthulhu's collision), Hit(go) (OnTriggerEnterFather), Pickup(tag), In&lt;T&gt;(root,
///   path), Wear(hat) (before BuildLevel).
/// </summary>
public abstract class LevelScene : GameTest
{
	/// <summary>
	/// One hidden child per name goes under each form's hats node, so every hat Wear can pick
	/// exists on both forms.
	/// </summary>
	public static readonly string[] Hats = { "hat1", "hat2", "hat3", "hat4", "aviatorGlasses", "helmet", "cupHat1", "cupHat2",
		"cupHat3", "footballHelmet", "santaHat", "heartHat", "fireHat", "lightHat", "monocle" };

	/// <summary>
	/// Set by BuildLevel for the tests to reach into; they stay null until it runs.
	/// </summary>
	protected GameObject levelGo, cthulhuGo, guiGo, tutorialArrow, buildings;
	protected Level level;
	protected Cthulhu cthulhu;
	protected Rigidbody body;
	protected UMJDemo_Joystick joystick;
	protected GameGUI gui;
	protected Tutorial tutorial;
	protected Effects effects;
	protected EndGate exit;
	protected TutorialStep endStep;
	protected LootManager lootManager;
	protected GoogleAnalyticsV3 ga;

	protected void BuildLevel(int levelID = 3, int starGoal = 10, bool countdown = false, bool introSeen = true, Action configure = null)
	{
		// Asking for position 0 marks the level's opening spot seen, as a first query does.
		if (introSeen) {
			GameData.instance.GetTutorialStateByLevelAndPosition(levelID, 0);
		}
		// The analytics object is also stored in the static GameData.ga.
		ga = Make("GAv3", null, typeof(GoogleAnalyticsV3)).GetComponent<GoogleAnalyticsV3>();
		GameData.ga = ga;
		GameObject cam = Hidden("Main Camera", null);
		cam.tag = "MainCamera";
		// An empty path puts the camera components on the root itself.
		Child(cam, "", typeof(Camera), typeof(AudioSource), typeof(AudioListener), typeof(CameraVolume), typeof(CthulhuCamera));

		levelGo = Hidden("LEVEL", null);
		Child(levelGo, "GearEffect", typeof(GearEffect));
		GameObject exitGo = Child(levelGo, "Exit", typeof(BoxCollider), typeof(Renderer));
		// The exit sits at x 60 and the end step just before it at x 58.
		exitGo.transform.position = new Vector3(60, 0, 0);
		Child(exitGo, "EndEffect").SetActive(false);
		exit = exitGo.AddComponent<EndGate>();
		foreach (string kind in new[] { "Tank", "Helicopter", "Submarine", "Droid" }) {
			// Four bullet pools, one per enemy kind, each with an EnemyBullet-tagged prefab
			// carrying a collider and GenericProyectil.
			Pool(Child(levelGo, "BulletPools/" + kind + "BulletPool"), Template(kind + "Bullet", "EnemyBullet", typeof(SphereCollider), typeof(GenericProyectil)));
		}
		// The Number prefab holds two rows of digit sprites, num1/0 to num1/9 and num2/0 to
		// num2/9, all hidden.
		GameObject number = Template("Number", null, typeof(Number));
		for (int d = 0; d < 10; d++) {
			Child(number, "num1/" + d, typeof(SpriteRenderer)).SetActive(false);
			Child(number, "num2/" + d, typeof(SpriteRenderer)).SetActive(false);
		}
		Pool(Child(levelGo, "NumberPool"), number);
		GameObject loot = Child(levelGo, "LootManager");
		lootManager = loot.AddComponent<LootManager>();
		lootManager.coords = new LootManager.Coords();
		lootManager.specialItems = new LootItem[0];
		// Three star pools and two heart prefabs are the loot the manager gets.
		lootManager.chaosStar = Pool(Child(loot, "ChaosStars"), Template("ChaosStar", "Star", typeof(Rigidbody), typeof(SphereCollider)));
		lootManager.miniChaosStar = Pool(Child(loot, "MiniChaosStars"), Template("MiniChaosStar", "StarLittle", typeof(Rigidbody), typeof(SphereCollider)));
		lootManager.chaosStarParticle = Pool(Child(loot, "StarParticles"), Template("StarParticle", null));
		lootManager.smallHearth = Template("smallHearth", null, typeof(Rigidbody));
		lootManager.unspeakableHeart = Template("unspeakableHeart", null, typeof(Rigidbody));
		buildings = Child(levelGo, "Buildings");
		// Nine Enemy-tagged buildings under one lootable root.
		for (int i = 0; i < 9; i++) {
			Child(buildings, "Building" + i).tag = "Enemy";
		}
		lootManager.lootableObjects = new[] { buildings.transform };
		GameObject step = Child(levelGo, "EndStep", typeof(BoxCollider));
		step.transform.position = new Vector3(58, 0, 0);
		endStep = step.AddComponent<TutorialStep>();
		// The end step, id 99, is marked as the end and carries a single text.
		endStep.isEnd = true;
		endStep.id = 99;
		endStep.texts = new[] { "Not enough CHAOS, sir." };

		GameObject guiCam = Hidden("GUICamera", null);
		guiCam.AddComponent<Camera>();
		guiGo = Child(guiCam, "Anchor/GameGUI");
		// These paths under top_left are the ones In<T> finds in tests, such as top_left/exp_bar
		// and top_left/level.
		foreach (string path in new[] { "energy", "stars", "level", "horrorInClay/Label", "silver_key/Label", "migo_keystone/Label" }) {
			Child(guiGo, "top_left/" + path, typeof(UILabel));
		}
		foreach (string path in new[] { "exp_bar", "horror_bar", "normal_bar", "level_black", "heart" }) {
			Child(guiGo, "top_left/" + path, typeof(UISprite));
		}
		Child(guiGo, "nyanBot", typeof(Animator)).SetActive(false);
		Child(guiGo, "Bonus/back", typeof(UISprite));
		Child(guiGo, "Bonus", typeof(BonusGUI)).SetActive(false);
		Child(guiGo, "goal_data/goalText", typeof(UILabel));
		Child(guiGo, "goal_data/goalFinish").SetActive(false);
		Child(guiGo, "goal_data/goalAmount", typeof(UISprite));
		foreach (string path in new[] { "Buying", "Not", "Unlock" }) {
			Child(guiGo, "Circles/PopUp/" + path);
		}
		// Child reuses the PopUp node made for its three children above and only adds the
		// component.
		Child(guiGo, "Circles/PopUp", typeof(CIrclesPopUp)).SetActive(false);
		// Twelve circles, each with amount, icon, number back and lock parts, get their
		// OptionCircle after those parts exist.
		for (int i = 1; i <= 12; i++) {
			GameObject circle = Child(guiGo, "Circles/circle" + i);
			Child(circle, "amount", typeof(UILabel));
			Child(circle, "icon", typeof(UISprite));
			Child(circle, "Sprite (back_number)");
			Child(circle, "lock");
			circle.AddComponent<OptionCircle>();
		}
		Child(guiGo, "Circles", typeof(GUICircles));
		Child(guiGo, "PausePanel/SoundVolumePanel/sound", typeof(UIScrollBar));
		Child(guiGo, "PausePanel/SoundVolumePanel/music", typeof(UIScrollBar));
		foreach (string path in new[] { "back/Button", "next/Button", "restart/Button", "map/Button" }) {
			Child(guiGo, "GameOver/" + path);
		}
		Child(guiGo, "GameOver/percent", typeof(UILabel));
		Child(guiGo, "GameOver/title", typeof(UILabel));
		Child(guiGo, "GameOver", typeof(GameOver)).SetActive(false);
		foreach (string path in new[] { "destruction/percent", "area/chaosStars", "area/allChaosStars", "area/itemBonus", "area/secretBonus", "area/batleBonus" }) {
			Child(guiGo, "Win/" + path, typeof(UILabel));
		}
		foreach (string path in new[] { "destruction/green", "area/migo", "area/lock" }) {
			Child(guiGo, "Win/" + path, typeof(UISprite));
		}
		Child(guiGo, "Win/halo");
		Child(guiGo, "Win", typeof(WinScript), typeof(FacebookConnect)).SetActive(false);
		Child(guiGo, "Warning", typeof(Animator), typeof(PlaneWarning));
		foreach (string path in new[] { "spit", "jump", "hit", "bigSpit" }) {
			Child(guiGo, "buttons/" + path);
		}
		Child(guiGo, "countDown", typeof(CountDown));
		// GameGUI goes on the GameGUI node, and the pause panel's father is pointed at it.
		gui = guiGo.AddComponent<GameGUI>();
		Child(guiGo, "PausePanel", typeof(PausePanel)).GetComponent<PausePanel>().father = gui;

		GameObject tut = Child(guiCam, "Tutorial");
		tutorialArrow = Child(tut, "arrow", typeof(Animator), typeof(BoxCollider), typeof(TutorialArrow));
		tutorial = tut.AddComponent<Tutorial>();
		tutorial.texto = Child(tut, "texto", typeof(UILabel)).GetComponent<UILabel>();
		tutorial.textoBack = Child(tut, "textoBack", typeof(Animator));
		tutorial.amigo = Child(tut, "amigo", typeof(Animator), typeof(AmigoTutorial));

		GameObject fx = Hidden("Effects", null);
		// One hidden child per Effects.Types name.
		foreach (string name in Enum.GetNames(typeof(Effects.Types))) {
			Child(fx, name).SetActive(false);
		}
		effects = fx.AddComponent<Effects>();
		GameObject hitStars = Hidden("HitStars", null);
		Pool(hitStars, Template("HitStar", null));
		GameObject rain = Hidden("StarsRain", null);
		Pool(rain, Template("RainStar", "Star", typeof(Rigidbody), typeof(SphereCollider)));
		rain.AddComponent<StarsRain>();
		GameObject trophies = Hidden("Trophies", null);
		Child(trophies, "doomDie", typeof(Rigidbody)).SetActive(false);
		Child(trophies, "horrorInClay", typeof(Rigidbody)).SetActive(false);
		trophies.AddComponent<Trophies>();
		GameObject stick = Hidden("Joystick", null);
		joystick = stick.AddComponent<UMJDemo_Joystick>();
		// Default and current joystick positions start equal at (100, 100).
		joystick.JSK_DefaultPosition = joystick.JSK_CurrentPosition = new Vector2(100, 100);

		cthulhuGo = Hidden("Cthulhu", null);
		cthulhuGo.layer = LayerMask.NameToLayer("cthulhu");
		// The root carries the Rigidbody the tests read as body, plus the capsule, audio and
		// Magnet.
		body = Child(cthulhuGo, "", typeof(Rigidbody), typeof(AudioSource), typeof(Magnet), typeof(CapsuleCollider)).GetComponent<Rigidbody>();
		Child(cthulhuGo, "bubbles", typeof(BoxCollider), typeof(ParticleSystem), typeof(Bubbles));
		Child(cthulhuGo, "teleport/Normal");
		Child(cthulhuGo, "teleport/Horror");
		Child(cthulhuGo, "teleport").SetActive(false);
		// LevelUpMSN holds the hidden message and the BigStar that the level-up test counts clones
		// of.
		Child(cthulhuGo, "LevelUpMSN/levelUpMSN").SetActive(false);
		Child(cthulhuGo, "LevelUpMSN/BigStar").SetActive(false);
		Child(cthulhuGo, "LevelUpMSN", typeof(LevelUpMSN));
		foreach (string name in new[] { "add_horror_in_clay", "add_migoKeystone", "add_silver_key" }) {
			Child(cthulhuGo, "Messages/" + name).SetActive(false);
		}
		Child(cthulhuGo, "Messages", typeof(Animator), typeof(BoostMessages));
		GameObject spit = Child(cthulhuGo, "SpitBullet");
		spit.tag = "CthulhuBullet";
		spit.SetActive(false);
		cthulhu = cthulhuGo.AddComponent<Cthulhu>();
		// Normal stays active and Horror hidden; the transformation form, made next, is hidden
		// too.
		cthulhu.normal = Form("Normal");
		cthulhu.horror = Form("Horror");
		Child(cthulhuGo, "Horror/barba").SetActive(false);
		cthulhu.transformation = Child(cthulhuGo, "Transformation", typeof(Animator)).transform;
		cthulhu.transformation.gameObject.SetActive(false);
		cthulhu.startEffect = Child(cthulhuGo, "StartEffect", typeof(ParticleSystem), typeof(Renderer));
		cthulhu.endEffect = Child(cthulhuGo, "EndEffect", typeof(ParticleSystem), typeof(Renderer));
		cthulhu.startEffect.SetActive(false);
		cthulhu.endEffect.SetActive(false);
		cthulhu.joystick = joystick;
		// The chained assignment fills both cthulhu.level and the test's level field.
		cthulhu.level = level = levelGo.AddComponent<Level>();
		cthulhu.gui = gui;
		cthulhu.tutorial = tutorial;
		cthulhu.hitStars = hitStars.GetComponent<Pool>();
		cthulhu.bigStars = rain.GetComponent<StarsRain>();
		cthulhu.trophies = trophies.GetComponent<Trophies>();
		cthulhu.effects = effects;
		cthulhu.loot = lootManager;
		cthulhu.exit = exit;
		cthulhu.endStep = endStep;
		cthulhu.UseInitialCount = countdown;
		level.levelID = levelID;
		level.starAmount = starGoal;
		// The star cap is twice the goal: 10 gives 20.
		level.MaxStarAmount = starGoal * 2;
		level.minDestructionPercentage = 50;
		level.tutorial = tutorial;

		// Cthulhu and the single spawn point both start at (0, 2, 0).
		cthulhuGo.transform.position = new Vector3(0, 2, 0);
		Make("Spawn", Make("SpawnPoints")).transform.position = new Vector3(0, 2, 0);
		Make("Enemies");
		// The Continue prefab, with its explosion sprite hidden and its number sprite.
		GameObject cont = Template("Continue", null, typeof(ContinueScr));
		Child(cont, "explotion", typeof(UISprite), typeof(NGUIAnimation)).SetActive(false);
		Child(cont, "num", typeof(UISprite));

		// configure runs while every root is inactive, so no script has woken; the jump test sets
		// the capsule height here.
		configure?.Invoke();
		// Roots wake in this order, camera first and Cthulhu last.
		foreach (GameObject root in new[] { cam, levelGo, guiCam, fx, hitStars, rain, trophies, stick, cthulhuGo }) {
			root.SetActive(true);
		}
		// OnLevelWasLoaded goes to Cthulhu only, and no frame is stepped.
		EngineHost.Send(cthulhuGo, "OnLevelWasLoaded");
	}

	/// <summary>Steps frames until the start is over and play has begun.</summary>
	protected void Play()
	{
		// At most 300 frames of 0.02 s, 6 s in all, so a countdown start of 4 s fits; if the pause
		// outlasts them the method returns anyway.
		for (int i = 0; i < 300 && LevelData.game_pause; i++) {
			Frames(1);
		}
	}

	protected void Touch(GameObject other) { EngineHost.Send(cthulhuGo, "OnCollisionEnter", EngineHost.MakeCollision(other)); }

	/// <summary>
	/// Hit sends the other object's collider as an entering trigger, putting it in reach of
	/// punches.
	/// </summary>
	protected void Hit(GameObject other) { EngineHost.Send(cthulhuGo, "OnTriggerEnterFather", other.GetComponent<Collider>()); }

	protected static GameObject Pickup(string tag)
	{
		// The object's name and tag are both the given tag.
		GameObject star = Make(tag, null, typeof(SphereCollider));
		star.tag = tag;
		return star;
	}

	protected static T In<T>(GameObject root, string path) { return root.transform.Find(path).GetComponent<T>(); }

	protected static void Wear(string hat)
	{
		GameData.instance.UpdateGearData(hat);
		GameData.instance.WearGear(hat);
	}

	Transform Form(string name)
	{
		// Each form gets a sprite, animator and capsule; the capsule is what the jump test resizes
		// on Normal.
		GameObject form = Child(cthulhuGo, name, typeof(SpriteRenderer), typeof(Animator), typeof(CapsuleCollider));
		foreach (string hat in Hats) {
			Child(form, "hats/" + hat).SetActive(false);
		}
		if (name != "Normal") {
			form.SetActive(false);
		}
		return form.transform;
	}

	/// <summary>The object at path under parent (made where missing; "" is parent itself), with the components added.</summary>
	static GameObject Child(GameObject parent, string path, params Type[] components)
	{
		GameObject go = parent;
		// Empty parts are dropped, so an empty path leaves go as the parent and only adds
		// components; each part is found under the current object or made there.
		foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
			Transform found = go.transform.Find(part);
			go = found != null ? found.gameObject : Make(part, go);
		}
		foreach (Type type in components) {
			go.AddComponent(type);
		}
		return go;
	}

	static GameObject Template(string name, string tag, params Type[] components)
	{
		GameObject go = EngineHost.NewPrefab(name);
		// The prefab root gets the tag and the components.
		go.tag = tag;
		return Child(go, "", components);
	}

	static Pool Pool(GameObject holder, GameObject template)
	{
		Pool pool = holder.AddComponent<Pool>();
		pool.instance = template;
		return pool;
	}
}
