/*
 * Checks the in-level power-up circles through their GUI objects. Circle i shows inventory slot i
 * - 1. A click sends OnClickCircle to spend one item and start its spell, and a locked circle
 * opens an unlock pop-up paid in chaos stars. Each test fills GameData before BuildLevel and then
 * advances time with EngineHost.Run to see the spells end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The power-up circles, the spells they start and the circle unlock.</summary>
public class CirclesTests : LevelScene
{
	GameObject Circle(int i) { return guiGo.transform.Find("Circles/circle" + i).gameObject; }

	bool Shown(int i, string part) { return Circle(i).transform.Find(part).gameObject.activeSelf; }

	void Click(int i) { EngineHost.Send(Circle(i), "OnClickCircle", Circle(i)); }

	[Fact]
	public void CirclesShowTheInventoryAndUsingOneSpendsItAndStartsItsEffect()
	{
		// Two doom_die stack in one slot as a count of 2 and unspeakable takes the next slot. Slot
		// 3 stays empty and slot 8 is locked.
		GameData.instance.UpdateInventoryData("doom_die");
		GameData.instance.UpdateInventoryData("doom_die");
		GameData.instance.UpdateInventoryData("unspeakable");
		BuildLevel();
		Play();
		Assert.Equal("doom_die", In<UISprite>(Circle(1), "icon").spriteName);
		Assert.Equal("2", In<UILabel>(Circle(1), "amount").text);
		Assert.True(Shown(1, "amount") && Shown(1, "Sprite (back_number)") && !Shown(1, "lock"));
		Assert.True(!Shown(3, "amount") && !Shown(3, "icon") && !Shown(3, "lock"));
		Assert.True(!Shown(8, "amount") && Shown(8, "lock"));

		Click(1);
		// doom_die raises the critical chance to 50 for a limited time; after Run(10) it is back
		// at 0.
		Assert.Equal(50, cthulhu.criticalChance);
		Assert.Equal("1", In<UILabel>(Circle(1), "amount").text);
		Assert.Contains("Circle_Click/PowerUp/doom_die/1", ga.Events);
		// While doom_die is in effect the second circle does nothing: the mode and the item count
		// are unchanged.
		Click(2);
		Assert.Equal(Cthulhu.MODE_NORMAL, cthulhu.mode);
		Assert.Equal(1, GameData.instance.GetInventoryAmount("unspeakable"));
		EngineHost.Run(10f);
		Assert.Equal(0, cthulhu.criticalChance);

		// A paused game ignores circle clicks.
		LevelData.game_pause = true;
		Click(2);
		Assert.Equal(Cthulhu.MODE_NORMAL, cthulhu.mode);
		LevelData.game_pause = false;
		Click(2);
		Assert.Equal(Cthulhu.MODE_TRANSFORMATION, cthulhu.mode);
		// unspeakable transforms Cthulhu with life 200. With its last unit spent, the icon is
		// hidden and the slot is renamed empty.
		Assert.Equal(200, cthulhu.life);
		Assert.Equal("Circle_Click/PowerUp/unspeakable/1", ga.Events.Last());
		Assert.False(Shown(2, "icon"));
		Assert.Equal("empty", GameData.instance.inventory[1].name);
	}

	[Fact]
	public void SpellsStrikeTheNearestEnemiesOrDropShogletsAndTheSantaHatFreezes()
	{
		BaseEnemy[] enemies = null;
		// With the santa hat, a hit freezes the enemy: its animator and agent go off, its attack
		// delay passes 1000 and a tint is added.
		Wear("santaHat");
		GameData.instance.UpdateInventoryData("ichor_of_azazoth");
		GameData.instance.UpdateInventoryData("bottle");
		BuildLevel(configure: () => {
			GameObject ichor = Make("ichor_of_azazoth", effects.gameObject);
			IchorOfAzaroth spell = ichor.AddComponent<IchorOfAzaroth>();
			spell.ray = Make("ray", ichor);
			spell.ray.SetActive(false);
			// limit 2 caps the rays per cast, which the count of ray clones below checks.
			spell.limit = 2;
			spell.time = 3;
			GameObject bottle = Make("bottle", effects.gameObject);
			StenchOfShoggoth stench = bottle.AddComponent<StenchOfShoggoth>();
			stench.time = 2;
			stench.shoglet = EngineHost.NewPrefab("Shoglet").transform;
			stench.shoglet.gameObject.AddComponent<Shoglet>();
			bottle.SetActive(false);
			ichor.SetActive(false);
			// Enemies sit at x = 4, 6, 9 and 30 on y = 2. The one at 6 is a boss with 100 energy,
			// which a ray halves to 50 instead of killing it.
			enemies = new[] { 4, 6, 9, 30 }.Select(x => {
				GameObject go = Make("enemy" + x, null, typeof(BoxCollider), typeof(Animator), typeof(NavMeshAgent), typeof(BaseEnemy));
				go.tag = "Enemy";
				go.transform.position = new Vector3(x, 2, 0);
				return go.GetComponent<BaseEnemy>();
			}).ToArray();
			enemies[1].gameObject.layer = LayerMask.NameToLayer("boss");
			enemies[1].energy = 100;
		});
		Play();
		EngineHost.Run(1f);
		Hit(enemies[2].gameObject);
		Assert.False(enemies[2].GetComponent<Animator>().enabled);
		Assert.False(enemies[2].GetComponent<NavMeshAgent>().enabled);
		Assert.True(enemies[2].attackDelay > 1000);
		Assert.NotNull(enemies[2].GetComponent<TintSprite>());

		Click(1);
		Assert.True(LevelData.hasEffectOn);
		// The kill lands between 1.9 and 2.3 seconds after the click. The == null checks rely on
		// destroyed objects comparing equal to null.
		EngineHost.Run(1.9f);
		Assert.True(enemies[0] != null);
		EngineHost.Run(0.4f);
		Assert.True(enemies[0] == null);
		Assert.Equal(50f, enemies[1].energy);
		Assert.Equal(2, Object.FindObjectsOfType<GameObject>().Count(go => go.name == "ray(Clone)"));
		EngineHost.Run(1f);
		Assert.Equal(5f, enemies[2].energy);
		Assert.False(LevelData.hasEffectOn);
		Assert.Empty(Object.FindObjectsOfType<IchorOfAzaroth>());

		// The next click on circle 1 starts the bottle's shoglet spell, as the checks on the
		// shoglets and the bottle count show.
		Click(1);
		EngineHost.Run(1.1f);
		Transform[] shoglets = GameObject.Find("Enemies").transform.Cast<Transform>().ToArray();
		Assert.Equal("MistShoggle_0", shoglets[0].name);
		// The first shoglet appears under the Enemies object at y = 22 with a nonzero x, named
		// MistShoggle_ plus an index.
		Assert.True(shoglets[0].position.y == 22 && shoglets[0].position.x != 0);
		EngineHost.Run(1f);
		Assert.InRange(GameObject.Find("Enemies").transform.childCount, 3, 5);
		Assert.False(LevelData.hasEffectOn);
		Assert.Equal(0, GameData.instance.GetInventoryAmount("bottle"));
	}

	[Fact]
	public void ABlockedCircleIsBoughtFor1000Stars()
	{
		// 1500 stars cover one unlock at 1000 and leave 500, which is too few for the second
		// unlock.
		GameData.instance.chaosStars = 1500;
		BuildLevel();
		Play();
		GameObject popUp = guiGo.transform.Find("Circles/PopUp").gameObject;
		Click(8);
		Assert.True(popUp.activeSelf && popUp.transform.Find("Unlock").gameObject.activeSelf);
		Assert.True(LevelData.game_pause);
		Frames(1);
		EngineHost.Send(popUp, "OnClickAddButton");
		Assert.Equal(500, GameData.instance.chaosStars);
		Assert.Equal("500", gui.stars.text);
		Assert.False(popUp.activeSelf || LevelData.game_pause);
		Assert.False(Shown(8, "lock"));
		Assert.Equal("empty", GameData.instance.inventory[7].name);

		// With 500 stars, circle 9 shows the Not message and keeps its lock, and closing the
		// pop-up still unpauses the game.
		Click(9);
		EngineHost.Send(popUp, "OnClickAddButton");
		Assert.True(popUp.transform.Find("Not").gameObject.activeSelf && !popUp.transform.Find("Unlock").gameObject.activeSelf);
		Assert.Equal(500, GameData.instance.chaosStars);
		Assert.True(Shown(9, "lock"));
		EngineHost.Send(popUp, "OnClickClose");
		Assert.False(popUp.activeSelf || LevelData.game_pause);
	}
}
