/*
 * Tests of GameData.instance across runs: each test sets fields or calls its Update, Set and Wear
 * methods, calls Relaunch to read the saved data back as a later run would, and checks the result.
 * Slots renders the whole inventory as name:value pairs for one-line comparison. The last test
 * checks ShuffleBag on its own.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>Saved progress in GameData, read back by a later run; the ShuffleBag the loot draws from.</summary>
public class GameDataTests : GameTest
{
	private static string Slots(GameData d)
	{
		return string.Join(",", d.inventory.Select(s => s.name + ":" + s.value));
	}

	[Fact]
	public void FirstRunWritesDefaultsThatALaterRunReadsBack()
	{
		GameData d = GameData.instance;
		Assert.True(d.firstRun);
		// First-run defaults: the inventory has 12 slots, 7 empty and 5 blocked, and the eighth
		// gear slot is blocked.
		Assert.Equal(new object[] { 100, 100, 1, 0, true, false }, new object[] { d.music, d.fx, d.cthulhu_level, d.chaosStars, d.showAds, d.tutorialComplete });
		Assert.Equal("empty:0,empty:0,empty:0,empty:0,empty:0,empty:0,empty:0,blocked:0,blocked:0,blocked:0,blocked:0,blocked:0", Slots(d));
		Assert.Equal("empty,empty,empty,empty,empty,empty,empty,blocked", string.Join(",", d.gear.Take(8).Select(g => g.type)));

		d.chaosStars = 1234;
		d.horrorInClay = 3;
		d.silverKey = 2;
		d.stat_punch = 4;
		d.showAds = false;
		d.tutorialComplete = true;
		d.UpdateKeyStone(2);
		d.UpdateBonus(4);
		d.UpdateInventoryData("bottle");
		d.expirience = 12.5f;

		// No SaveProgress call comes before this Relaunch, yet every value, including keystone 2,
		// bonus 4 and the bottle, is expected back.
		Relaunch();
		d = GameData.instance;
		Assert.False(d.firstRun);
		Assert.Equal(new object[] { 1234, 3, 2, 4, false, true, 12.5f, 100 }, new object[] { d.chaosStars, d.horrorInClay, d.silverKey, d.stat_punch, d.showAds, d.tutorialComplete, d.expirience, d.music });
		Assert.Equal(new[] { 2 }, Enumerable.Range(0, 15).Where(i => d.keystones[i]));
		Assert.Equal(new[] { 4 }, Enumerable.Range(0, 15).Where(i => d.bonuses[i]));
		Assert.Equal(1, d.GetInventoryAmount("bottle"));
	}

	[Fact]
	public void InventoryCountsAreCappedAndFreedSlotsCompactedUntilFull()
	{
		GameData d = GameData.instance;
		for (int i = 0; i < 12; i++) {
			d.UpdateInventoryData("doom_die");
			d.UpdateInventoryData("migoKeystone");
		}
		// Doom dice stop at 10 while migoKeystone reaches 12; the bottle takes the next free slot
		// and the call returns 1.
		Assert.Equal(1, d.UpdateInventoryData("bottle"));
		Assert.Equal("doom_die:10,migoKeystone:12,bottle:1,empty:0", string.Join(",", d.inventory.Take(4).Select(s => s.name + ":" + s.value)));

		// Spending the last doom die frees its slot and moves the rest forward; seven usable slots stay.
		for (int i = 0; i < 10; i++) {
			// Passing true removes one; after ten the doom_die slot is gone and the later slots
			// shift forward.
			d.UpdateInventoryData("doom_die", true);
		}
		Assert.Equal("migoKeystone:12,bottle:1,empty:0,empty:0,empty:0,empty:0,empty:0,blocked:0,blocked:0,blocked:0,blocked:0,blocked:0", Slots(d));

		foreach (string item in new[] { "a", "b", "c", "d", "e" }) {
			Assert.Equal(1, d.UpdateInventoryData(item));
		}
		// Five new items fill the seven usable slots, so f returns 0 and isn't stored.
		Assert.Equal(0, d.UpdateInventoryData("f"));
		Assert.Equal(0, d.GetInventoryAmount("f"));
		d.SaveProgress();

		Relaunch();
		Assert.Equal("migoKeystone:12,bottle:1,a:1,b:1,c:1,d:1,e:1,blocked:0,blocked:0,blocked:0,blocked:0,blocked:0", Slots(GameData.instance));
	}

	[Fact]
	public void GearIsBoughtOnceIntoAFreeSlotAndOnlyOneHatIsWorn()
	{
		GameData d = GameData.instance;
		Assert.Equal(0, d.GetGearAmount("hat1"));
		// Buying hat1 again returns 1 but takes no second slot; wearing hat2 after hat1 leaves
		// hat1 ocupied and only hat2 putted.
		Assert.Equal(1, d.UpdateGearData("hat1"));
		Assert.Equal(1, d.UpdateGearData("hat1"));
		Assert.Equal(1, d.UpdateGearData("hat2"));
		Assert.Equal(1, d.GetGearAmount("hat1"));
		d.WearGear("hat1");
		d.WearGear("hat2");
		Assert.Equal("hat1:ocupied,hat2:putted,:empty", string.Join(",", d.gear.Take(3).Select(g => g.name + ":" + g.type)));
		foreach (string hat in new[] { "h3", "h4", "h5", "h6", "h7" }) {
			d.UpdateGearData(hat);
		}
		// Five more hats fill all seven slots, so helmet returns 0.
		Assert.Equal(0, d.UpdateGearData("helmet"));

		Relaunch();
		Assert.Equal("hat2:putted", GameData.instance.gear[1].name + ":" + GameData.instance.gear[1].type);
		Assert.Equal(0, GameData.instance.GetGearAmount("helmet"));
	}

	[Fact]
	public void LevelPercentOnlyRisesTutorialSpotsAreSeenOnceAndTheAdCountIsStored()
	{
		GameData d = GameData.instance;
		d.SetLevelPercent(2, 0.5f);
		// 0.3 doesn't lower 0.5; the 0.7 given for level 20 is expected in levels[14], and the
		// later 0.6 for 14 doesn't lower it.
		d.SetLevelPercent(2, 0.3f);
		d.SetLevelPercent(20, 0.7f);
		d.SetLevelPercent(14, 0.6f);
		// The first query of a spot returns false and marks it seen; the next returns true, even
		// after Relaunch.
		Assert.False(d.GetTutorialStateByLevelAndPosition(3, 1));
		Assert.True(d.GetTutorialStateByLevelAndPosition(3, 1));
		d.adCount++;
		d.adCount++;
		Assert.Equal(2, d.adCount);
		d.adCount = 0;
		d.SaveProgress();

		Relaunch();
		d = GameData.instance;
		Assert.Equal(0.5f, d.levels[2]);
		Assert.Equal(0.7f, d.levels[14]);
		Assert.True(d.GetTutorialStateByLevelAndPosition(3, 1));
		Assert.False(d.GetTutorialStateByLevelAndPosition(3, 2));
		Assert.Equal(0, d.adCount);
	}

	[Fact]
	public void ShuffleBagHandsOutEveryItemOnceARound()
	{
		ShuffleBag<int> bag = new ShuffleBag<int>();
		bag.Add(1, 3);
		bag.Add(2, 2);
		bag.Add(3, 1);
		for (int round = 0; round < 4; round++) {
			List<int> drawn = Enumerable.Range(0, 6).Select(i => bag.Next()).ToList();
			// Weights 3, 2 and 1 give six draws a round, each item drawn exactly its weight in
			// times, for four rounds in a row.
			Assert.Equal(new[] { 1, 1, 1, 2, 2, 3 }, drawn.OrderBy(x => x));
		}
	}
}
