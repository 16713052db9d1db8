/*
 * Drives a whole bonus round through the engine host. A bonus-level prefab is built and
 * registered, then a level is played until a silver key opens the keyhole. The test then checks
 * the spawned pattern rows, the collected stars and loot, and the return to the level once the
 * falling Cthulhu passes the World marker. It ends with what is still kept after a relaunch.
 * Patterns is the check that the laid-out rows are made only of whole BonusPatterns.Level3
 * entries.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The keyhole opens the bonus level, whose rows come from BonusPatterns.</summary>
public class BonusTests : LevelScene
{
	/// <summary>
	/// A pickup prefab on the stars layer with a Rigidbody. The Rigidbody is what the test later
	/// uses to tell spawned pieces from the level's other children.
	/// </summary>
	static Transform Prefab(string name, string tag)
	{
		GameObject go = EngineHost.NewPrefab(name);
		go.tag = tag;
		go.layer = LayerMask.NameToLayer("stars");
		go.AddComponent<Rigidbody>();
		return go.transform;
	}

	/// <summary>The bonus level asset: the falling Cthulhu, its camera, the World marker and a sky.</summary>
	static void RegisterBonusLevel()
	{
		// The root stays inactive while its children and components are added. It is switched back
		// on through the object RegisterPrefab returns.
		GameObject root = Make("BONUS_LEVEL");
		root.SetActive(false);
		Make("World", root);
		GameObject fall = Make("CthulhuBonus", root, typeof(Rigidbody));
		// The test later moves it to just below World to end the round.
		fall.transform.localPosition = new Vector3(3, 1000, 0);
		Make("Horror", fall);
		Make("Normal", fall);
		fall.AddComponent<CthulhuBonus>().cameraBonus = Make("Camera", root, typeof(CthulhuCameraBonus)).GetComponent<CthulhuCameraBonus>();
		SkyMoving sky = Make("Sky", root).AddComponent<SkyMoving>();
		sky.target = fall.transform;
		sky.speed = 5;
		sky.skies = new[] { Make("sky1", root).transform, Make("sky2", root).transform };
		sky.skies[1].localPosition = new Vector3(0, 10, 0);
		Bonus bonus = root.AddComponent<Bonus>();
		bonus.cthuluBonus = fall.transform;
		// Symbols pair by index with patternsPrefabs: '#' gives a Rock (tagged Star) and '+' a
		// Star (tagged StarLittle). The grid reading in the test maps those names back to these
		// symbols.
		bonus.patternsSymbol = new[] { "#", "+" };
		bonus.patternsPrefabs = new[] { Prefab("Rock", "Star"), Prefab("Star", "StarLittle") };
		bonus.patternsPrefabsLoot = new[] { Prefab("horror_in_clay", "Trophy") };
		EngineHost.RegisterPrefab("BONUS_LEVEL", root).SetActive(true);
	}

	/// <summary>True when the rows are whole patterns of the table one after another.</summary>
	static bool Patterns(string rows)
	{
		// Backtracking search: an empty rest matches, and otherwise each pattern whose joined rows
		// prefix the text is tried and the remainder checked again. With patterns "A" and "B",
		// "AB" passes while "AC" fails.
		return rows == "" || BonusPatterns.Level3.Select(p => string.Join("", p)).Any(p => rows.StartsWith(p) && Patterns(rows.Substring(p.Length)));
	}

	[Fact]
	public void ASilverKeyOpensTheBonusWhoseStarsAndItemsAreCollectedUntilCthulhuFallsPastTheWorld()
	{
		RegisterBonusLevel();
		// A level with no end step: the bonus stars still reach the goal and open the exit.
		BuildLevel(starGoal: 6, configure: () => cthulhu.endStep = null);
		Play();
		GameObject hole = Make("Keyhole", null, typeof(BoxCollider));
		hole.tag = "Keyhole";
		hole.layer = LayerMask.NameToLayer("stars");
		Make("Effect", hole);
		Make("key", hole);
		hole.AddComponent<Keyhole>();
		Frames(1);
		Touch(hole);
		Assert.Equal("You need a Silver Key to open the portal.", tutorial.texto.text);
		Assert.False(GameData.instance.bonuses[2]);

		GameObject key = Make("silver_key");
		key.tag = "Trophy";
		key.layer = hole.layer;
		Touch(key);
		Assert.Equal("1", In<UILabel>(guiGo, "top_left/silver_key/Label").text);
		Assert.True(cthulhuGo.transform.Find("Messages/add_silver_key").gameObject.activeSelf);
		// The second touch spends the key, so the count drops back to 0 and the keyhole switches
		// its key child on and its Effect off. It also disables its collider, flags bonus 2 and
		// shows the bonus banner.
		Touch(hole);
		Assert.Equal(0, GameData.instance.silverKey);
		Assert.Equal("0", In<UILabel>(guiGo, "top_left/silver_key/Label").text);
		Assert.True(hole.transform.Find("key").gameObject.activeSelf && !hole.transform.Find("Effect").gameObject.activeSelf);
		Assert.False(hole.GetComponent<BoxCollider>().enabled);
		Assert.True(GameData.instance.bonuses[2]);
		Assert.True(gui.bonus.gameObject.activeSelf);

		// After 1.6 seconds the level is up as THE_BONUS_LEVEL and the game is paused for it.
		// Camera.main is null because no enabled camera on an active object tagged MainCamera
		// remains.
		EngineHost.Run(1.6f);
		GameObject level = GameObject.Find("THE_BONUS_LEVEL");
		Assert.Null(Camera.main);
		Assert.True(LevelData.game_pause && Bonus.IS_BONUS_ACTIVE);
		Assert.False(gui.bonus.gameObject.activeSelf);
		EngineHost.Run(2.1f);
		Transform world = level.transform.Find("World");
		// Spawned pieces are the level's direct children that have a Rigidbody, less the falling
		// Cthulhu; World, the sky objects and the camera have none.
		Transform[] placed = level.transform.Cast<Transform>().Where(t => t.rigidbody != null && t.GetComponent<CthulhuBonus>() == null).ToArray();
		Assert.InRange(placed.Length, 101, 125);
		// Rows sit every 5 units up to one row below World. With World at y = 40, rows = 40 / 5 -
		// 1 = 7, read at y = 5 to 35.
		int rows = (int)world.localPosition.y / 5 - 1;
		string text = "";
		for (int row = 1; row <= rows; row++) {
			char[] line = "   ".ToCharArray();
			foreach (Transform t in placed.Where(t => t.localPosition.y == row * 5)) {
				// The x remainder mod 5, forced non-negative, picks the column: remainders 0, 3
				// and 1 fill columns 0, 1 and 2. For example, x = -2 gives (-2 + 5) % 5 = 3 and so
				// column 1. Names other than Rock and Star write '?'.
				line[new[] { 0, 2, -1, 1 }[((int)t.localPosition.x % 5 + 5) % 5]] = t.name == "Rock" ? '#' : t.name == "Star" ? '+' : '?';
			}
			text += new string(line);
		}
		// Equal counts mean every piece landed on its own cell of a read row. Two pieces on one
		// cell, or one off the grid, would lower the character count.
		Assert.Equal(placed.Length, text.Count(c => c != ' '));
		Assert.True(Patterns(text), text);
		Assert.Equal(new[] { -20f, 10f }, new[] { "sky1", "sky2" }.Select(s => level.transform.Find(s).localPosition.y));

		GameObject fall = level.transform.Find("CthulhuBonus").gameObject;
		foreach (string name in new[] { "Rock", "Star", "horror_in_clay" }) {
			// Each collision is delivered by sending the message directly with a built Collision,
			// one piece of each kind.
			EngineHost.Send(fall, "OnCollisionEnter", EngineHost.MakeCollision(placed.First(t => t.name == name).gameObject));
		}
		Assert.Equal(6, cthulhu.stars);
		Assert.True(exit.GetComponent<BoxCollider>().enabled);
		Assert.Equal(6, Bonus.BONUS_STARS);
		Assert.Equal("6", gui.stars.text);
		Assert.Equal("1", In<UILabel>(guiGo, "top_left/horrorInClay/Label").text);
		Assert.Equal(placed.Length - 3, placed.Count(t => t != null && t.gameObject.activeSelf));

		// One unit below World is past the marker, which ends the round within the next 2.1
		// seconds.
		fall.transform.position = world.position - Vector3.up;
		EngineHost.Run(2.1f);
		// Uses == so that a destroyed level compares equal to null, as engine objects do;
		// Assert.Null would only check the reference.
		Assert.True(level == null);
		Assert.NotNull(Camera.main);
		Assert.False(LevelData.game_pause || Bonus.IS_BONUS_ACTIVE);
		Assert.True(gui.bonus.gameObject.activeSelf);
		EngineHost.Run(1.1f);
		Assert.False(gui.bonus.gameObject.activeSelf);
		// After the relaunch, the bonus flag, the bonus stars (counted as chaosStars) and the loot
		// count must still be there.
		Relaunch();
		Assert.True(GameData.instance.bonuses[2]);
		Assert.Equal(6, GameData.instance.chaosStars);
		Assert.Equal(1, GameData.instance.horrorInClay);
	}
}
