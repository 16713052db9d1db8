/*
 * Checks destruction and loot in a level scene: broken parts vanish, leave explosions, sparks and
 * stars and raise the destruction percent, while LootManager hands out drops in a fixed order by
 * source. Counts come from live objects by name or tag, taken before and after each loot request.
 * Each test calls Giant right after Play.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Loot and destruction, and the LootManager rules: drop order, queued items, star split.</summary>
public class LootTests : LevelScene
{
	/// <summary>
	/// Counts live GameObjects with the given name, e.g. "doomDie".
	/// </summary>
	static int Count(string name) { return Object.FindObjectsOfType<GameObject>().Count(go => go.name == name); }

	/// <summary>
	/// Big and little stars are counted together.
	/// </summary>
	static int Stars() { return GameObject.FindGameObjectsWithTag("Star").Length + GameObject.FindGameObjectsWithTag("StarLittle").Length; }

	/// <summary>Giant form: a won unspeakable heart is held back, so the other drops can be told apart.</summary>
	void Giant()
	{
		cthulhu.ConvertInSuperCthulhu();
		EngineHost.Send(cthulhuGo, "OnEndTransformationAnimation");
	}

	[Fact]
	public void WreckedPartsDropTheirLootAndTheDestructionPercentCountsWhatIsGone()
	{
		DestroyableBox box = null, steppable = null;
		BaseEnemy enemy = null;
		GameObject bridge = null;
		BuildLevel(configure: () => {
			box = buildings.transform.GetChild(0).gameObject.AddComponent<DestroyableBox>();
			steppable = buildings.transform.GetChild(1).gameObject.AddComponent<DestroyableBox>();
			enemy = buildings.transform.GetChild(2).gameObject.AddComponent<BaseEnemy>();
			Make("turret", enemy.gameObject);
			bridge = Make("Bridge", levelGo);
			Make("piece", bridge);
			bridge.AddComponent<Bridge>();
			GameObject particle = lootManager.chaosStarParticle.instance;
			particle.AddComponent<ParticleSystem>().duration = 1;
			particle.AddComponent<StarParticle>();
			foreach (GameObject star in new[] { lootManager.chaosStar.instance, lootManager.miniChaosStar.instance }) {
				star.AddComponent<Star>().sprite = star.AddComponent<SpriteRenderer>();
			}
		});
		Play();
		Giant();
		// Right after Giant the destruction percent reads 0.1.
		Assert.Equal(0.1f, lootManager.GetPercentageDestruction(), 4);

		// 4 damage leaves the box standing and 6 more breaks it; it leaves one explosion under
		// effects and two playing sparks, but no stars yet.
		box.ReceiveDamage(4);
		Frames(1);
		Assert.NotNull(box);
		box.ReceiveDamage(6);
		Frames(1);
		Assert.True(box == null);
		GameObject blast = GameObject.Find("ExplotionA") ?? GameObject.Find("ExplotionB");
		Assert.Equal(effects.transform, blast.transform.parent);
		GameObject[] sparks = lootManager.chaosStarParticle.GetAllObjects();
		Assert.Equal(2, sparks.Length);
		Assert.True(sparks.All(s => s.activeSelf && s.GetComponent<ParticleSystem>().isPlaying));
		Assert.Equal(0, Stars());

		steppable.tag = "Steppable";
		// The steppable box breaks on touch and the enemy at 5 damage; together they lift the
		// percent from 0.1 to 0.4 and leave 2 stars.
		Touch(steppable.gameObject);
		enemy.ReceiveDamage(5);
		Frames(1);
		Assert.True(steppable == null && enemy == null);
		Assert.Equal(2, Stars());
		Assert.Equal(0.4f, lootManager.GetPercentageDestruction(), 4);

		// The bridge piece is tagged Enemy and breaks at 15 + 5 = 20, bringing the active sparks
		// to 6.
		Transform piece = bridge.transform.GetChild(0);
		Assert.Equal("Enemy", piece.tag);
		piece.GetComponent<BridgeBox>().HitMe(15);
		Frames(1);
		Assert.NotNull(piece);
		piece.GetComponent<BridgeBox>().HitMe(5);
		Frames(1);
		Assert.True(piece == null);
		Assert.Equal(6, lootManager.chaosStarParticle.GetAllObjects().Count(s => s.activeSelf));

		// Sparks are all done within 3.1 s, while the stars last longer and are gone 5 s after
		// that.
		EngineHost.Run(3.1f);
		Assert.Equal(0, lootManager.chaosStarParticle.GetAllObjects().Count(s => s.activeSelf));
		Assert.Equal(2, Stars());
		EngineHost.Run(5f);
		Assert.Equal(0, Stars());
	}

	/// <summary>What one loot request made: counts of new hearts, items, stars and sparks.</summary>
	string Loot(LootItem.LootSource source)
	{
		// The five counts are, in order, unspeakable hearts, small hearts, dice, stars and sparks,
		// so "0,0,1,0,0" means one new die.
		int[] before = { Count("unspeakableHeart"), Count("smallHearth"), Count("doomDie"), Stars(), Count("StarParticle") };
		lootManager.GetLoot(Vector3.zero, source);
		int[] after = { Count("unspeakableHeart"), Count("smallHearth"), Count("doomDie"), Stars(), Count("StarParticle") };
		return string.Join(",", after.Zip(before, (a, b) => a - b));
	}

	[Fact]
	public void DropsComeInTheirOrderAndItemsWaitForTheirSource()
	{
		GameObject die = EngineHost.NewPrefab("doomDie");
		die.AddComponent<Rigidbody>();
		BuildLevel(configure: () => lootManager.specialItems = new[] { new LootItem { item = die, lootSource = LootItem.LootSource.ENEMY, quantity = 8 } });
		Play();
		Giant();
		// The loop counters number the requests: requests 1 and 2 give nothing, and 3 to 5 each
		// give a die from the ENEMY item and count a trophy.
		Assert.Equal("0,0,0,0,0", Loot(LootItem.LootSource.BUILDING));
		Assert.Equal("0,0,0,0,0", Loot(LootItem.LootSource.BUILDING));
		for (int i = 3; i <= 5; i++) {
			Assert.Equal("0,0,1,0,0", Loot(LootItem.LootSource.ENEMY));
		}
		Assert.Equal(3, lootManager.trophiesGranted);
		for (int i = 0; i < 8; i++) {
			// After 8 doomDie updates to the inventory, request 6 gives 2 stars rather than a die.
			GameData.instance.UpdateInventoryData("doomDie");
		}
		Assert.Equal("0,0,0,2,0", Loot(LootItem.LootSource.ENEMY));
		// Requests 7 to 9 from buildings each give 2 sparks.
		for (int i = 7; i <= 9; i++) {
			Assert.Equal("0,0,0,0,2", Loot(LootItem.LootSource.BUILDING));
		}
		// After ToggleMode, request 10 gives an unspeakable heart.
		cthulhu.ToggleMode();
		Assert.Equal("1,0,0,0,0", Loot(LootItem.LootSource.BUILDING));
		string drop;
		// From request 11 on, enemy requests give 2 stars each until one gives a small heart,
		// which must come before request 40; no further trophies are counted.
		for (int i = 11; (drop = Loot(LootItem.LootSource.ENEMY)) != "0,1,0,0,0"; i++) {
			Assert.Equal("0,0,0,2,0", drop);
			Assert.True(i < 40);
		}
		Assert.Equal(3, lootManager.trophiesGranted);
	}

	[Fact]
	public void AGoalBelowTheMinimumIsRaisedAndStarsSplitFourSmallToOneBig()
	{
		// A goal of 1 with eight lootable buildings: eight enemy requests each give one star, and
		// of these 7 are little and 1 is big.
		BuildLevel(starGoal: 1, configure: () => lootManager.lootableObjects = buildings.transform.Cast<Transform>().Take(8).ToArray());
		Play();
		Giant();
		for (int i = 0; i < 8; i++) {
			Assert.Equal("0,0,0,1,0", Loot(LootItem.LootSource.ENEMY));
		}
		Assert.Equal(7, GameObject.FindGameObjectsWithTag("StarLittle").Length);
		Assert.Single(GameObject.FindGameObjectsWithTag("Star"));
	}

	[Fact]
	public void StarRainsBurstFromThePoolsAndTrophiesAndNumbersShowUp()
	{
		GameObject rain = null;
		BuildLevel(configure: () => {
			// Pools named ChaosStar and MiniChaosStar reuse the loot manager's star instances for
			// the rain.
			Make("ChaosStar", lootManager.gameObject).AddComponent<Pool>().instance = lootManager.chaosStar.instance;
			Make("MiniChaosStar", lootManager.gameObject).AddComponent<Pool>().instance = lootManager.miniChaosStar.instance;
			rain = Make("Rain", levelGo, typeof(MakeStarsRain));
		});
		Play();
		// makeItRain drops 25 stars at once and 125 by 2.1 s, every little star pushed up by at
		// least 10; no more arrive in the next second.
		EngineHost.Send(rain, "makeItRain");
		Assert.Equal(25, Stars());
		EngineHost.Run(2.1f);
		Assert.Equal(125, Stars());
		Assert.All(GameObject.FindGameObjectsWithTag("StarLittle"), s => Assert.True(s.rigidbody.addedForces.Single().y >= 10));
		EngineHost.Run(1f);
		Assert.Equal(125, Stars());

		StarsRain burst = GameComponents.starsRain;
		// With power fixed at 10 and xModifier 2, the three stars get x pushes of alternating
		// sign.
		burst.minPower = burst.maxPower = 10;
		burst.xModifier = 2;
		burst.CreateStars(Vector3.zero, 3);
		float[] pushes = burst.GetComponent<Pool>().GetAllObjects().Select(s => s.rigidbody.addedForces.Single().x).ToArray();
		Assert.Equal(3, pushes.Length);
		Assert.True(pushes[0] * pushes[1] < 0 && pushes[1] * pushes[2] < 0);

		// HORROR_IN_CLAY gives a horrorInClay trophy with rotation frozen, and any other key gives
		// doomDie.
		GameObject trophy = GameComponents.trophies.GetTrophy(Trophies.HORROR_IN_CLAY);
		Assert.Equal("horrorInClay", trophy.name);
		Assert.Equal(RigidbodyConstraints.FreezeRotation, trophy.rigidbody.constraints);
		Assert.Equal("doomDie", GameComponents.trophies.GetTrophy("other").name);

		Number number = level.NumberPool.GetNext().GetComponent<Number>();
		// 42.9 lights the digits 4 and 2; after 1.2 s the number is still up and has risen above y
		// = 2, and by 1.4 s it and its digit are hidden.
		number.ShowNumber(42.9f);
		Assert.True(number.transform.Find("num1/4").gameObject.activeSelf && number.transform.Find("num2/2").gameObject.activeSelf);
		EngineHost.Run(1.2f);
		Assert.True(number.gameObject.activeSelf && number.transform.localPosition.y > 2);
		EngineHost.Run(0.2f);
		Assert.False(number.gameObject.activeSelf || number.transform.Find("num1/4").gameObject.activeSelf);
	}
}
