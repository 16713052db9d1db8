using UnityEngine;

/// <summary>
/// Script used to equip a random set of items
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// List of items that should be equipped.
	/// </summary>

	public int[] itemIDs;

	/// <summary>
	/// Equips each listed ID with a random quality and a level inside the item's range.
	/// InvEquipment is added if it is missing. Unknown IDs are logged and skipped. The component
	/// then removes itself.
	/// </summary>
	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			int rarity = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];

				InvBaseItem baseItem = InvDatabase.FindByID(itemID);

				if (baseItem != null)
				{
					InvGameItem gi = new InvGameItem(itemID, baseItem);
					// The integer Random.Range excludes its upper bound, so quality is 0 to 11.
					gi.quality = (InvGameItem.Quality)Random.Range(0, rarity);
					gi.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					eq.Equip(gi);
				}
				else
				{
					Debug.LogWarning("Can't resolve the item ID of " + itemID);
				}
			}
		}
		Destroy(this);
	}
}
