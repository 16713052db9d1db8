using UnityEngine;

/// <summary>
/// A propane tank that blows up and drops building loot.
/// </summary>
public class PropaneTank : MonoBehaviour {

	public float energy = 5;

	/// <summary>
	/// At zero energy it explodes, drops its loot and is destroyed; later hits are ignored.
	/// </summary>
	public void ReceiveDamage (float damage) {
		energy = Effects.TakeDamage(gameObject, energy, damage, transform.position, LootItem.LootSource.BUILDING);
	}
}
