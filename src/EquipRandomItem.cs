using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Extremely simple example script showing how to equip a random item on the player.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	/// <summary>
	/// Picks only from the first database. Nothing happens if equipment is unassigned or that list
	/// is empty. Quality is 0 to 11.
	/// </summary>
	void OnClick ()
	{
		if (equipment == null) return;
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;
		int rarity = 12;
		int randomItemID = Random.Range(0, items.Count);

		InvBaseItem bi = items[randomItemID];
		InvGameItem gi = new InvGameItem(randomItemID, bi);
		gi.quality = (InvGameItem.Quality)Random.Range(0, rarity);
		gi.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
		equipment.Equip(gi);
	}
}
