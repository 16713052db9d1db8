using UnityEngine;

/// <summary>
/// A falling block of Yuggothian tok'l. Only the giant form's punches, spells and the unstoppable
/// hat reach it; it drops building loot.
/// </summary>
public class CubeBomb : MonoBehaviour {

	public float energy = 20;

	/// <summary>
	/// At zero energy it explodes, drops its loot and is destroyed; later hits are ignored.
	/// </summary>
	public void ReceiveDamage (float damage) {
		energy = Effects.TakeDamage(gameObject, energy, damage, transform.position, LootItem.LootSource.BUILDING);
	}
}
