using UnityEngine;

/// <summary>
/// Marks an enemy the tentacle can grab: while it touches Cthulhu and he is in a tentacle punch,
/// it hands itself to him (EnemyCatched), and he swallows it when the punch ends.
/// </summary>
public class EnemyConsumable : MonoBehaviour {

	private int contacts;

	void OnTriggerEnter (Collider other) {
		if (IsCthulhu(other)) {
			contacts++;
		}
	}

	void OnTriggerExit (Collider other) {
		if (IsCthulhu(other) && contacts > 0) {
			contacts--;
		}
	}

	void Update () {
		Cthulhu cthulhu = LevelData.CthuluInstance;
		if (contacts > 0 && cthulhu != null && cthulhu.tentaclePunch && cthulhu.consumedEnemy == null) {
			cthulhu.EnemyCatched(transform);
		}
	}

	/// <summary>
	/// True for Cthulhu and for any of his parts (his colliders sit on his children).
	/// </summary>
	bool IsCthulhu(Collider other) {
		return other.transform.IsChildOf(LevelData.Cthulu);
	}
}
