using UnityEngine;

/// <summary>
/// A boss building. Its energy is shown on the level's boss energy bar, which it hides when it
/// falls; it drops boss loot.
/// </summary>
public class BossHouse : MonoBehaviour {

	/// <summary>
	/// Starting energy, multiplied by the level's enemyEnergyMultiplier in Start.
	/// </summary>
	public float energy = 100;
	public BossEnergyBar energyBar;

	void Start () {
		energy *= LevelData.level.enemyEnergyMultiplier;
		// The bar shows the share of the scaled starting energy that is left.
		energyBar.EnergyInit = energy;
	}

	/// <summary>
	/// At zero energy it explodes, hides the bar, drops boss loot and is destroyed; later hits are
	/// ignored.
	/// </summary>
	public void ReceiveDamage (float damage) {
		if (energy <= 0) {
			return;
		}
		energy -= damage;
		energyBar.SetDamage(energy > 0 ? energy : 0);
		if (energy <= 0) {
			energyBar.HideEnergyBar();
			Effects.Wreck(gameObject, transform.position, LootItem.LootSource.BOSS);
		}
	}
}
