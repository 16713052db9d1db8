using UnityEngine;

/// <summary>
/// An infant Shoglet summoned by the Stench of Shoggoth: a soft target whose death drops enemy
/// loot (the spell adds one item to the loot bag for each Shoglet).
/// </summary>
public class Shoglet : MonoBehaviour {

	/// <summary>
	/// Starting energy, multiplied by the level's enemyEnergyMultiplier in Start.
	/// </summary>
	public float energy = 5;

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
