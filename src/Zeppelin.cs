using UnityEngine;

/// <summary>
/// An enemy airship that drops enemy loot when brought down.
/// </summary>
public class Zeppelin : MonoBehaviour {

	/// <summary>
	/// Starting energy, multiplied by the level's enemyEnergyMultiplier in Start.
	/// </summary>
	public float energy = 20;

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
