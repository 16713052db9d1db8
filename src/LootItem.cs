/*
 * Serializable loot entry: the prefab to drop, the source type allowed to drop it, and a quantity
 * that LootManager uses both as bag copies and as the inventory cap.
 */
using UnityEngine;

[System.Serializable]
public class LootItem {
	public enum LootSource {
		BUILDING,
		STEPPABLE,
		ENEMY,
		BOSS,
		EVERYTHING,
	};
	public LootSource lootSource=LootSource.EVERYTHING;
	public enum LootType {
		POTION,
		UNSPEAKABLE_HEART,
		DOOM_DIE,
		HORROR_IN_CLAY,
	}
	
	public LootType type;
	public GameObject item;
	public int quantity;
}
