/*
 * Plays a level scene from LevelScene through timed waits with EngineHost.Run and Frames, and
 * reads the result back from GUI labels, LevelData, GameData and the forces recorded on the body.
 * Each test builds the level, calls Play, then acts through touches, sent messages or direct calls
 * and checks the state after set delays. Relaunch reloads saved data, so checks made after it show
 * what was persisted. The hat test deletes the prefs file before each Relaunch, so every hat
 * starts from empty progress.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Playing a level; damage, death and continue; gear effects; tutorials.</summary>
public class LevelTests : LevelScene
{
	/// <summary>
	/// Finds a UILabel under the GUI root by its child path, e.g. "top_left/energy".
	/// </summary>
	UILabel Label(string path) { return In<UILabel>(guiGo, path); }

	[Fact]
	public void TheLevelCountsDownThenPlays()
	{
		BuildLevel(countdown: true);
		// The countdown holds the game paused: at 1 s Cthulhu's sprite is still hidden, at 2.5 s
		// it shows while play is still held, and by 4.5 s the pause is lifted, the stick is on and
		// gravity acts.
		EngineHost.Run(1f);
		Assert.True(LevelData.game_pause);
		Assert.False(cthulhu.normal.GetComponent<SpriteRenderer>().enabled);
		EngineHost.Run(1.5f);
		Assert.True(cthulhu.normal.GetComponent<SpriteRenderer>().enabled);
		Assert.True(LevelData.game_pause);
		Assert.False(joystick.enabled);
		EngineHost.Run(2f);
		Assert.False(LevelData.game_pause);
		Assert.True(joystick.enabled);
		Assert.True(body.useGravity);
		// Starting play records the level name and one "Level 3" screen view; life starts at 100
		// and the goal at 0 of 10.
		Assert.Equal("Level3", GameData.load_level);
		Assert.Equal(new[] { "Level 3" }, ga.Screens);
		Assert.Equal("100", Label("top_left/energy").text);
		Assert.Equal("0/10", Label("goal_data/goalText").text);
	}

	[Fact]
	public void TheStickPushesAndTurnsCthulhuUnlessAPunchHoldsHim()
	{
		BuildLevel();
		Play();
		// The joystick fields are set directly, so one frame later Cthulhu acts on them.
		joystick.JSK_TouchForce = 30;
		joystick.JSK_Direction = new Vector2(-25.75f, 0);
		joystick.JSK_CurrentPosition = new Vector2(74.25f, 100);
		Frames(1);
		// Half the stick's travel; from a standstill the push counts as turning (drag 10).
		Assert.Equal(-1f, cthulhuGo.transform.localScale.x);
		Assert.Equal(-0.5f * 250 * 10, body.addedForces.Last().x);
		// On the next frame the push uses the body's own drag, so it equals -125 times body.drag.
		Frames(1);
		Assert.Equal(-0.5f * 250 * body.drag, body.addedForces.Last().x, 3);
		// With the body already moving at -5 along x, the frame adds no force.
		body.velocity = new Vector3(-5, 0, 0);
		Frames(1);
		Assert.Equal(0f, body.addedForces.Last().x);

		joystick.JSK_Direction = new Vector2(25.75f, 0);
		// The stick now points right, but during a punch Cthulhu keeps facing left and gets no
		// push; 0.2 s later he turns to face right.
		EngineHost.Send(cthulhuGo, "OnPunch");
		Frames(1);
		Assert.Equal(-1f, cthulhuGo.transform.localScale.x);
		Assert.Equal(0f, body.addedForces.Last().x);
		EngineHost.Run(0.2f);
		Assert.Equal(1f, cthulhuGo.transform.localScale.x);
	}

	[Fact]
	public void StarsFillTheGoalOpenTheExitAndTheExitShowsTheWinPage()
	{
		// With a goal of 6, one big star gives 5/6 and one little star then fills it.
		BuildLevel(starGoal: 6);
		Play();
		GameObject star = Pickup("Star");
		Touch(star);
		Assert.False(star.activeSelf);
		Assert.Equal("5/6", Label("goal_data/goalText").text);
		Assert.Equal("5", gui.stars.text);
		Assert.Equal(5f / 6, In<UISprite>(guiGo, "goal_data/goalAmount").fillAmount, 4);
		Assert.False(exit.GetComponent<BoxCollider>().enabled);
		// 5 + 1 = 6 fills the goal: the exit collider and its EndEffect turn on, the endStep
		// trigger turns off and the goal-finished marker shows.
		Touch(Pickup("StarLittle"));
		Assert.Equal(1f, In<UISprite>(guiGo, "goal_data/goalAmount").fillAmount);
		Assert.True(exit.GetComponent<BoxCollider>().enabled);
		Assert.True(exit.transform.Find("EndEffect").gameObject.activeSelf);
		Assert.False(endStep.GetComponent<BoxCollider>().enabled);
		Assert.True(gui.goalFinish.activeSelf);
		// A star after the goal is full still counts, giving the 7 on the win page.
		Touch(Pickup("StarLittle"));

		// Touching the open exit pauses play and starts the teleport effect; the win page follows
		// 0.6 s later.
		Touch(exit.gameObject);
		Assert.True(LevelData.game_pause);
		Assert.True(cthulhuGo.transform.Find("teleport/Normal").gameObject.activeSelf);
		EngineHost.Run(0.6f);
		Assert.True(gui.win.gameObject.activeSelf);
		Assert.Equal("7", In<UILabel>(gui.win.gameObject, "area/chaosStars").text);
		Assert.Equal("10", gui.win.destructionPercent.text);
		// After Relaunch the saved data keep the 7 stars and the 10% destruction of the level at
		// index 2.
		Relaunch();
		Assert.Equal(7, GameData.instance.chaosStars);
		Assert.Equal(0.1f, GameData.instance.levels[2]);
	}

	[Fact]
	public void HitsAreReducedByHealthAndDeathWithoutHorrorInClayShowsTheLosePage()
	{
		GameData.instance.stat_health = 3;
		BuildLevel();
		Play();
		GameObject shot = level.TankBulletPool.GetNext();
		shot.GetComponent<GenericProyectil>().damage = 20;
		shot.transform.localScale = Vector3.one;
		// With stat_health 3 the 20-point shot costs 14 life (100 to 86) and pushes the body by
		// 5000 along x; the damage number lights digits 8 and 6.
		Hit(shot);
		Assert.Equal(86, cthulhu.life);
		Assert.Equal("86", Label("top_left/energy").text);
		Assert.Equal(new Vector3(5000, 0, 0), body.addedForces.Last());
		GameObject number = GameObject.Find("Number");
		Assert.True(number.transform.Find("num1/8").gameObject.activeSelf && number.transform.Find("num2/6").gameObject.activeSelf);
		// A pause hides the number; the next hit shows only its own digits.
		LevelData.game_pause = true;
		Frames(1);
		LevelData.game_pause = false;
		shot.GetComponent<GenericProyectil>().damage = 30;
		// The 30-point shot costs 24 (86 to 62), and only the 6 is lit in the first place, so the
		// 8 from the earlier hit was cleared.
		Hit(shot);
		Assert.Equal(62, cthulhu.life);
		Assert.True(number.transform.Find("num1/6").gameObject.activeSelf);
		Assert.False(number.transform.Find("num1/8").gameObject.activeSelf);

		// Damage beyond the remaining life stops at 0; death pauses play and, with no horror in
		// clay held, 2.1 s later hides Cthulhu and shows the lose page.
		cthulhu.TakeDamage(200);
		Assert.Equal(0, cthulhu.life);
		Assert.True(LevelData.game_pause);
		EngineHost.Run(2.1f);
		Assert.False(cthulhuGo.activeSelf);
		GameObject lose = guiGo.transform.Find("GameOver").gameObject;
		Assert.True(lose.activeSelf);
		Assert.Equal("UNSPEAKABLE failure!", In<UILabel>(lose, "title").text);
		Assert.Contains("GameOver/Lose/Level 3/0", ga.Events);
		// SetWin(5) shows the next button and saves 0.25 as the level's value.
		lose.GetComponent<GameOver>().SetWin(5);
		Assert.True(lose.transform.Find("next").gameObject.activeSelf);
		Assert.Equal(0.25f, GameData.instance.levels[2]);
		// Restart reloads the same level by way of the loading scene.
		EngineHost.Send(lose, "OnClickButton", lose.transform.Find("restart/Button").gameObject);
		Assert.Equal("Level3", GameData.load_level);
		Assert.Equal("loading", EngineHost.RequestedScene, ignoreCase: true);
	}

	[Fact]
	public void AFallOntoTheBottomWallRespawnsWith50LessLifeAndAFallTo0Kills()
	{
		BuildLevel();
		Play();
		// Touching an object named bottomWall counts as a fall.
		GameObject wall = Make("bottomWall", null, typeof(BoxCollider));
		Touch(wall);
		// A fall pauses play; after 2.1 s Cthulhu is back with 100 - 50 = 50 life and play
		// resumes.
		Assert.True(LevelData.game_pause);
		EngineHost.Run(2.1f);
		Assert.Equal(50, cthulhu.life);
		Assert.False(LevelData.game_pause);
		// A second fall takes the last 50, so life reaches 0, play stays paused and the lose page
		// shows after another 2.1 s.
		Touch(wall);
		EngineHost.Run(2.1f);
		Assert.Equal(0, cthulhu.life);
		Assert.True(LevelData.game_pause);
		EngineHost.Run(2.1f);
		Assert.True(guiGo.transform.Find("GameOver").gameObject.activeSelf);
	}

	[Fact]
	public void HorrorInClayOffersAContinueThatRevivesOrRunsOutToTheLosePage()
	{
		// With three horror in clay held, the HUD shows 3 and death leads to a continue offer
		// instead of the lose page.
		GameData.instance.horrorInClay = 3;
		BuildLevel();
		Play();
		Assert.Equal("3", Label("top_left/horrorInClay/Label").text);
		cthulhu.TakeDamage(100);
		EngineHost.Run(2.1f);
		// The offer counts down by one every 1.3 s, here from 3 to 2.
		GameObject offer = GameObject.Find("Continue(Clone)");
		Assert.Equal("3", In<UISprite>(offer, "num").spriteName);
		EngineHost.Run(1.3f);
		Assert.Equal("2", In<UISprite>(offer, "num").spriteName);

		// Using the offer removes it, revives Cthulhu at full life, resumes play and spends one
		// horror in clay.
		EngineHost.Send(offer, "OnClickUse");
		Frames(1);
		Assert.Null(GameObject.Find("Continue(Clone)"));
		Assert.True(cthulhuGo.activeSelf);
		Assert.False(LevelData.game_pause);
		Assert.Equal(100, cthulhu.life);
		Assert.Equal(2, GameData.instance.horrorInClay);
		Assert.Equal("2", Label("top_left/horrorInClay/Label").text);
		Assert.Contains("GameOver/Continue/Level 3/1", ga.Events);
		// Right after the revive a 30-point hit costs nothing; 3.2 s later damage counts again.
		cthulhu.TakeDamage(30);
		Assert.Equal(100, cthulhu.life);
		EngineHost.Run(3.2f);
		cthulhu.TakeDamage(100);
		// 2.1 s for the death plus four ticks of 1.3 s let the countdown run out unused: the lose
		// page shows and the count stays at 2.
		EngineHost.Run(2.1f + 4 * 1.3f);
		Assert.Null(GameObject.Find("Continue(Clone)"));
		Assert.True(guiGo.transform.Find("GameOver").gameObject.activeSelf);
		Assert.Equal(2, GameData.instance.horrorInClay);
	}

	[Fact]
	public void EachHatAppliesItsEffectAfterTheStart()
	{
		// Each entry pairs a hat with a check run 2.5 s after Play; "" is the bare baseline with
		// damage multiplier 1 and no infinite effect. Some checks act first, with a jump or a star
		// pickup, or wait with Run inside their && chain, so the later parts see the state 20 s
		// on.
		var hats = new (string hat, Func<bool> applied)[] {
			("", () => cthulhu.DamageMultiplier == 1f && !LevelData.useInfiniteEffect),
			("hat1", () => cthulhu.life > 50),
			("hat4", () => Math.Abs(cthulhu.speedX - 6.5f) < 1e-4 && Math.Abs(cthulhu.speedZ - 5.2f) < 1e-4),
			("hat2", () => cthulhu.GetInvisibleStatus(Cthulhu.EnemyTypes.Migo)),
			("aviatorGlasses", () => { EngineHost.Send(cthulhuGo, "OnJump"); cthulhu.OnJumpStartAnimation(); Frames(1); return body.addedForces.Last().y == 15000; }),
			("helmet", () => level.DroidBulletPool.instance.GetComponent<GenericProyectil>().defflectCthulhu && level.DroidBulletPool.instance.tag == "Untagged"),
			("cupHat1", () => Math.Abs(cthulhu.DamageMultiplier - 1.2f) < 1e-6),
			("hat3", () => { Touch(Pickup("Star")); return cthulhu.stars == 10 && GameData.instance.chaosStars == 10; }),
			("footballHelmet", () => cthulhu.unStoppable && cthulhuGo.GetComponent<TintSprite>() != null && Run(20) && !cthulhu.unStoppable),
			("santaHat", () => cthulhu.freezeEnemy),
			("heartHat", () => cthulhu.mode == Cthulhu.MODE_TRANSFORMATION && cthulhu.life == 200),
			("fireHat", () => Run(20) && cthulhu.shard != null && cthulhu.shard.name == "PotionEffect" && cthulhu.shard.transform.parent == cthulhuGo.transform && GameData.instance.GetInventoryAmount("infernal_shard") == 0),
			("monocle", () => cthulhu.IncreaseTentacleStrengh && cthulhuGo.transform.Find("Horror/barba").gameObject.activeSelf),
		};
		foreach (var entry in hats) {
			// Deleting prefs and relaunching keeps one hat's purchase or effect from carrying into
			// the next.
			System.IO.File.Delete(prefsFile);
			Relaunch();
			if (entry.hat != "") {
				Wear(entry.hat);
			}
			BuildLevel();
			Play();
			// Life is set to 50 before the wait, so hat1's check, life above 50, passes only if
			// life went up.
			cthulhu.life = 50;
			EngineHost.Run(2.5f);
			Assert.True(entry.applied(), entry.hat);
		}

		// Back from the shop (restart) one regeneration chain runs, and another hat ends it.
		System.IO.File.Delete(prefsFile);
		Relaunch();
		Wear("hat1");
		BuildLevel();
		Play();
		EngineHost.Run(1.5f);
		// Setting restart marks a return from the shop; with hat1 one regeneration chain lifts
		// life from 50 to 54 in 2.5 s.
		level.gearEffect.restart = true;
		Frames(1);
		cthulhu.life = 50;
		EngineHost.Run(2.5f);
		Assert.Equal(54, cthulhu.life);
		// Swapping to hat4 and restarting again ends that chain, so life stays at 54.
		Wear("hat4");
		level.gearEffect.restart = true;
		Frames(1);
		EngineHost.Run(2.5f);
		Assert.Equal(54, cthulhu.life);
	}

	/// <summary>
	/// Waits the given seconds and returns true, so a wait can sit inside the &amp;&amp; chain of a
	/// hat check.
	/// </summary>
	static bool Run(float seconds)
	{
		EngineHost.Run(seconds);
		return true;
	}

	[Fact]
	public void TheOpeningDialogueShowsOnePagePerClickThenOnlyReplaysFromTheNyanButton()
	{
		// With introSeen false the opening dialogue starts by itself 0.6 s into play and pauses
		// the game.
		BuildLevel(introSeen: false);
		Play();
		EngineHost.Run(0.6f);
		Assert.True(tutorial.gameObject.activeSelf);
		Assert.True(LevelData.game_pause);
		Assert.Equal("Welcome to OCEANSIDE DRIVE, sir!", tutorial.texto.text);
		Assert.False(tutorial.textoBack.activeSelf);
		// The text box shows only 0.3 s after amigo's intro animation ends, and the arrow 3 s
		// after that.
		EngineHost.Send(tutorial.amigo, "OnAnimIntroEnd");
		EngineHost.Run(0.3f);
		Assert.True(tutorial.textoBack.activeSelf);
		EngineHost.Run(3f);
		Assert.True(tutorialArrow.activeSelf);
		// Each press and release of the arrow turns one page; after pages 1 and 2 the text matches
		// initialDialogues at that index, and the third click closes the dialogue.
		for (int page = 1; page <= 3; page++) {
			EngineHost.Send(tutorialArrow, "OnMouseDown");
			EngineHost.Send(tutorialArrow, "OnMouseUpAsButton");
			if (page < 3) {
				Assert.Equal(level.initialDialogues[page], tutorial.texto.text);
			}
		}
		Assert.False(tutorialArrow.activeSelf);
		// Play resumes 1.1 s after the last click, and the tutorial stops showing 2 s after that.
		EngineHost.Run(1.1f);
		Assert.False(LevelData.game_pause);
		EngineHost.Run(2f);
		Assert.False(tutorial.isShowing);

		// After Relaunch the intro no longer starts by itself; the nyan button replays it from the
		// first page, paused.
		Relaunch();
		BuildLevel(introSeen: false);
		Play();
		EngineHost.Run(0.6f);
		Assert.False(tutorial.gameObject.activeSelf);
		Assert.True(gui.nyanBot.activeSelf);
		EngineHost.Send(guiGo, "OnClickNyan");
		Assert.True(tutorial.gameObject.activeSelf);
		Assert.True(LevelData.game_pause);
		Assert.Equal("Welcome to OCEANSIDE DRIVE, sir!", tutorial.texto.text);
	}

	[Fact]
	public void ATutorialStepShowsOnceNearbyThenOnlyKeepsItsTextForReplay()
	{
		BuildLevel();
		Play();
		Collider body = cthulhuGo.GetComponent<Collider>();
		// The first entry is ignored with Cthulhu at his start; moved to x = 57 he is near enough,
		// the step shows its text and turns off its own trigger.
		EngineHost.Send(endStep.gameObject, "OnTriggerEnter", body);
		Assert.False(tutorial.gameObject.activeSelf);
		cthulhuGo.transform.position = new Vector3(57, 0, 0);
		EngineHost.Send(endStep.gameObject, "OnTriggerEnter", body);
		Assert.True(tutorial.gameObject.activeSelf);
		Assert.Equal("Not enough CHAOS, sir.", tutorial.texto.text);
		Assert.False(endStep.GetComponent<BoxCollider>().enabled);
		// Once the step is dismissed play resumes, and the trigger comes back only after 8 more
		// seconds.
		EngineHost.Run(3.1f);
		EngineHost.Send(tutorialArrow, "OnMouseDown");
		EngineHost.Send(tutorialArrow, "OnMouseUpAsButton");
		EngineHost.Run(3f);
		Assert.False(LevelData.game_pause);
		Assert.False(gui.nyanBot.activeSelf);
		Assert.False(endStep.GetComponent<BoxCollider>().enabled);
		EngineHost.Run(8f);
		Assert.True(endStep.GetComponent<BoxCollider>().enabled);

		// With textArray cleared, a second entry neither pauses nor shows the dialogue; it lights
		// the nyan button and stores the step's texts for replay.
		tutorial.textArray = null;
		EngineHost.Send(endStep.gameObject, "OnTriggerEnter", body);
		Assert.False(LevelData.game_pause);
		Assert.True(gui.nyanBot.activeSelf);
		Assert.Equal(endStep.texts, tutorial.textArray);

		// A one-page ShowTutorial keeps its text for replay and shows amigo and the text after 3.1
		// s with no arrow; ArrowClick then records level 3, position 1 as done.
		tutorial.ShowTutorial("Thank you, sir!", false, 1);
		Assert.Equal(new[] { "Thank you, sir!" }, tutorial.textArray);
		Assert.False(tutorial.amigo.activeSelf);
		EngineHost.Run(3.1f);
		Assert.True(tutorial.amigo.activeSelf && tutorial.texto.gameObject.activeSelf);
		Assert.False(tutorialArrow.activeSelf);
		tutorial.ArrowClick();
		Assert.True(GameData.instance.GetTutorialStateByLevelAndPosition(3, 1));
	}
}
