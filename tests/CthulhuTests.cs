/*
 * Level tests on Cthulhu that build the scene with BuildLevel, start play with Play, then drive
 * him by direct calls or EngineHost.Send messages and check his fields, his Rigidbody and GUI
 * nodes found by path. Experience and levels live in GameData.instance, so values set before
 * BuildLevel act as saved progress. The HoldOn timers are checked against the pause flag in
 * LevelData.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Horror mode and level up, and the rules of Cthulhu and HoldOn.</summary>
public class CthulhuTests : LevelScene
{
	[Fact]
	public void TheGiantFormHoldsUpTo200LifeAndFallsBackToNormalAt100()
	{
		BuildLevel();
		Play();
		// In the normal form a life of 150 is expected to read back as 100, and OnTentacle does
		// nothing there.
		cthulhu.life = 150;
		Assert.Equal(100, cthulhu.life);
		EngineHost.Send(cthulhuGo, "OnTentacle");
		Assert.False(cthulhu.tentaclePunch);

		// The transformation form starts at once with life 200, mass 1000 and the spit button
		// shown; horror waits for the end-of-animation message.
		cthulhu.ToggleMode();
		Assert.Equal(Cthulhu.MODE_TRANSFORMATION, cthulhu.mode);
		Assert.True(cthulhu.transformation.gameObject.activeSelf);
		Assert.False(cthulhu.normal.gameObject.activeSelf);
		Assert.Equal(200, cthulhu.life);
		Assert.Equal(1000, body.mass);
		Assert.True(gui.spit.activeSelf);
		EngineHost.Send(cthulhuGo, "OnEndTransformationAnimation");
		Assert.Equal(Cthulhu.MODE_HORROR, cthulhu.mode);
		Assert.True(cthulhu.horror.gameObject.activeSelf);
		Assert.False(cthulhu.transformation.gameObject.activeSelf);
		// In horror form 250 reads back as 200 and the horror bar is full.
		cthulhu.life = 250;
		Assert.Equal(200, cthulhu.life);
		Assert.Equal(1f, In<UISprite>(guiGo, "top_left/horror_bar").fillAmount);
		EngineHost.Send(cthulhuGo, "OnTentacle");
		Assert.True(cthulhu.tentaclePunch);

		// 120 damage takes life from 200 to 80, below 100; the test expects the normal form back
		// with life 100, mass 500 and no spit button.
		cthulhu.TakeDamage(120);
		Assert.Equal(Cthulhu.MODE_NORMAL, cthulhu.mode);
		Assert.Equal(100, cthulhu.life);
		Assert.True(cthulhu.normal.gameObject.activeSelf);
		Assert.False(cthulhu.horror.gameObject.activeSelf);
		Assert.Equal(500, body.mass);
		Assert.False(gui.spit.activeSelf);
	}

	/// <summary>Wrecks boxes through their own damage call.</summary>
	static void WreckBoxes(int count)
	{
		// Each fresh box takes one 10-point hit, and the tests count one experience point per box.
		for (int i = 0; i < count; i++) {
			Make("Box", null, typeof(DestroyableBox)).GetComponent<DestroyableBox>().ReceiveDamage(10);
		}
	}

	[Fact]
	public void EachWreckAddsExperienceAndPassingTheLevelTotalRaisesTheLevelGrowsTheGiantAndRainsStars()
	{
		// Level 1's tutorial on the giant form is already seen, so it doesn't pause the game.
		GameData.instance.GetTutorialStateByLevelAndPosition(1, 2);
		BuildLevel(levelID: 1);
		Play();
		WreckBoxes(1);
		Assert.Equal(1f, GameData.instance.expirience);
		// Level 1 needs 50 points, so one point fills the bar to 1/50, checked to four decimals.
		Assert.Equal(1f / 50, In<UISprite>(guiGo, "top_left/exp_bar").fillAmount, 4);
		// The 50th point reaches the total but stays at level 1; the 51st passes it, and while the
		// level-up runs a further wreck adds nothing.
		WreckBoxes(49);
		Assert.Equal(1, GameData.instance.cthulhu_level);
		WreckBoxes(1);
		Assert.Equal(2, GameData.instance.cthulhu_level);
		Assert.Equal(1, GameData.instance.skill_stones);
		Assert.Equal(0f, GameData.instance.expirience);
		Assert.Equal("LEVEL 2", In<UILabel>(guiGo, "top_left/level").text);
		Assert.Equal(Cthulhu.MODE_TRANSFORMATION, cthulhu.mode);
		WreckBoxes(1);
		Assert.Equal(0f, GameData.instance.expirience);

		Transform msn = cthulhuGo.transform.Find("LevelUpMSN");
		// At 2.1 s the message shows; 2 s later it is hidden and eleven BigStar clones sit under
		// LevelUpMSN; a second after that, wrecks count again.
		EngineHost.Run(2.1f);
		Assert.True(msn.Find("levelUpMSN").gameObject.activeSelf);
		EngineHost.Run(2f);
		Assert.Equal(11, msn.Cast<Transform>().Count(t => t.name == "BigStar(Clone)"));
		Assert.False(msn.Find("levelUpMSN").gameObject.activeSelf);
		EngineHost.Run(1f);
		WreckBoxes(1);
		Assert.Equal(1f, GameData.instance.expirience);
	}

	[Fact]
	public void ExperienceRulesAtStartInTheGiantFormAndAtTheTopLevel()
	{
		GameData.instance.expirience = 100;
		BuildLevel();
		Play();
		// A saved 100 loads as 95 at level 1, without a level-up.
		Assert.Equal(95f, cthulhu.experience);
		Assert.Equal(1, GameData.instance.cthulhu_level);

		cthulhu.ToggleMode();
		cthulhu.OnEndTransformationAnimation();
		// In horror form a level-up shows the message and keeps the mode.
		cthulhu.experience = 101;
		Assert.Equal(2, GameData.instance.cthulhu_level);
		Assert.True(cthulhuGo.transform.Find("LevelUpMSN/levelUpMSN").gameObject.activeSelf);
		Assert.Equal(Cthulhu.MODE_HORROR, cthulhu.mode);

		Relaunch();
		// Level 25 is expected to be the top: experience is dropped, the label reads LEVEL MAX and
		// the bar is full.
		GameData.instance.cthulhu_level = 25;
		BuildLevel();
		Play();
		cthulhu.experience = 500;
		Assert.Equal(25, GameData.instance.cthulhu_level);
		Assert.Equal(0f, GameData.instance.expirience);
		Assert.Equal("LEVEL MAX", In<UILabel>(guiGo, "top_left/level").text);
		Assert.Equal(1f, In<UISprite>(guiGo, "top_left/exp_bar").fillAmount);
	}

	[Fact]
	public void PunchesHitWhatIsInReachAndCriticalsMultiplyByAThousand()
	{
		BuildLevel();
		Play();
		GameObject box = Make("Box", null, typeof(BoxCollider), typeof(DestroyableBox));
		box.tag = "Enemy";
		DestroyableBox target = box.GetComponent<DestroyableBox>();
		target.energy = 100000;
		// A plain punch takes 1 (100000 to 99999), a sure critical takes 1000 (to 98999), and
		// after OnTriggerExitFather punches miss.
		Hit(box);
		cthulhu.OnHitPunch();
		Assert.Equal(99999f, target.energy);
		cthulhu.criticalChance = 100;
		cthulhu.OnHitPunch();
		Assert.Equal(98999f, target.energy);
		EngineHost.Send(cthulhuGo, "OnTriggerExitFather", box.GetComponent<Collider>());
		cthulhu.OnHitPunch();
		Assert.Equal(98999f, target.energy);
		// Each punch stat point adds 5 to the multiplier.
		GameData.instance.stat_punch = 2;
		cthulhu.criticalChance = 0;
		// With two punch stat points a plain punch takes 11, from 98999 to 98988: 1 + 2 × 5.
		Hit(box);
		cthulhu.OnHitPunch();
		Assert.Equal(98988f, target.energy);
	}

	[Fact]
	public void JumpsAreTwoAtMostTheSecondStrongerAndEachJumpStatAdds1000UntilHeLandsOnAFloor()
	{
		GameData.instance.stat_jump = 2;
		GameObject floor = Make("floor", null, typeof(BoxCollider));
		floor.transform.position = new Vector3(0, 1, 0);
		floor.transform.localScale = new Vector3(20, 1, 1);
		// A 4 high capsule gives the small form's ground rays a length of 1.
		BuildLevel(configure: () => cthulhu.normal.GetComponent<CapsuleCollider>().height = 4);
		Play();
		// 40 × 250 + 2000 = 12000 for the first jump and 40 × 1.2 × 250 + 2000 = 14000 for the
		// second; the 2000 comes from the two jump stat points.
		float[] expected = { 40 * 250 + 2000, 40 * 1.2f * 250 + 2000 };
		foreach (float force in expected) {
			EngineHost.Send(cthulhuGo, "OnJump");
			cthulhu.OnJumpStartAnimation();
			// Lifting him 3 units keeps the next frame off the floor, so the count isn't reset
			// between the two jumps.
			cthulhuGo.transform.position += Vector3.up * 3;
			Frames(1);
			Assert.Equal(force, body.addedForces.Last().y, 2);
		}
		// A third jump is refused: the count stays 2 and no jump animation starts.
		EngineHost.Send(cthulhuGo, "OnJump");
		Assert.Equal(2, cthulhu.jumpCount);
		Assert.False(cthulhu.animJump);

		// While falling, drag is 0.5 and the count holds; back at y 2, within ray reach of the
		// floor, the count resets, drag is 10 and the next jump is a first jump again.
		body.velocity = new Vector3(0, -5, 0);
		Frames(1);
		Assert.Equal(0.5f, body.drag);
		Assert.Equal(2, cthulhu.jumpCount);
		cthulhuGo.transform.position = new Vector3(0, 2, 0);
		Frames(1);
		Assert.Equal(0, cthulhu.jumpCount);
		Assert.Equal(10f, body.drag);
		Assert.NotNull(GameObject.Find("Audio: sfx_littleland"));
		EngineHost.Send(cthulhuGo, "OnJump");
		cthulhu.OnJumpStartAnimation();
		Frames(1);
		Assert.Equal(1, cthulhu.jumpCount);
		Assert.Equal(expected[0], body.addedForces.Last().y, 2);
	}

	[Fact]
	public void HiddenEnemyTypesAreSeparateBits()
	{
		BuildLevel();
		// Flags are kept bit by bit: removing Migo leaves Tank, and a query for Tank with
		// Helicopter is false while only Tank is hidden.
		cthulhu.AddInvisibleEnemy(Cthulhu.EnemyTypes.Migo | Cthulhu.EnemyTypes.Tank);
		cthulhu.RemoveInvisibleEnemy(Cthulhu.EnemyTypes.Migo);
		Assert.True(cthulhu.GetInvisibleStatus(Cthulhu.EnemyTypes.Tank));
		Assert.False(cthulhu.GetInvisibleStatus(Cthulhu.EnemyTypes.Migo));
		Assert.False(cthulhu.GetInvisibleStatus(Cthulhu.EnemyTypes.Tank | Cthulhu.EnemyTypes.Helicopter));
	}

	[Fact]
	public void HoldOnCountsOnlyUnpausedTimeFiresOnceAndCanBeCancelled()
	{
		LevelData.game_pause = false;
		int fired = 0;
		object passed = null;
		new HoldOn(1f, () => fired++);
		new HoldOn(1f, p => passed = p, "arg");
		new HoldOn(0.5f, () => fired += 100).Cancel();
		// 0.5 s counts and the paused 2 s don't, so 0.4 s more makes 0.9 s with nothing fired and
		// 0.2 s more makes 1.1 s; the cancelled timer never adds its 100.
		EngineHost.Run(0.5f);
		LevelData.game_pause = true;
		EngineHost.Run(2f);
		Assert.Equal(0, fired);
		LevelData.game_pause = false;
		EngineHost.Run(0.4f);
		Assert.Equal(0, fired);
		EngineHost.Run(0.2f);
		Assert.Equal(1, fired);
		Assert.Equal("arg", passed);
		EngineHost.Run(2f);
		Assert.Equal(1, fired);
		Assert.Null(GameObject.Find("HoldOn"));
	}
}
