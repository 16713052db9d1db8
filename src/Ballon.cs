using UnityEngine;

/// <summary>
/// A balloon that drops enemy loot when popped.
/// </summary>
public class Ballon : MonoBehaviour {

	/// <summary>
	/// Starting energy, multiplied by the level's enemyEnergyMultiplier in Start.
	/// </summary>
	public float energy = 3;

	void Start () {
		energy *= LevelData.level.enemyEnergyMultiplier;
	}

	/// <summary>
	/// At zero energy it explodes, drops its loot and is destroyed; later hits are ignored.
	/// </summary>
	public void ReceiveDamage (float damage) {
		energy = Effects.TakeDamage(gameObject, energy, damage, transform.position, LootItem.LootSource.ENEMY);
	}
}
