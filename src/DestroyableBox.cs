using UnityEngine;

/// <summary>
/// A piece of a building. Hits wear its energy down; at zero it explodes, drops building loot and
/// is destroyed. A box tagged Steppable blows up at once when Cthulhu steps on it.
/// </summary>
public class DestroyableBox : MonoBehaviour {

	public float energy = 10;

	public void ReceiveDamage (float damage) {
		energy = Effects.TakeDamage(gameObject, energy, damage, transform.position, LootItem.LootSource.BUILDING);
	}

	/// <summary>
	/// Called when Cthulhu steps on it: it goes off whatever energy is left, as a building.
	/// </summary>
	public void OnExplode () {
		if (energy <= 0) {
			return;
		}
		energy = 0;
		Effects.Wreck(gameObject, transform.position, LootItem.LootSource.BUILDING);
	}
}
