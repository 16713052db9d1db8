using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On Cthulhu: each FixedUpdateMagnet pulls the active star pickups within radius of his position
/// plus offsetPosition toward that point. Cthulhu sets the offset for his size.
/// </summary>
public class Magnet : MonoBehaviour {

	public Vector3 offsetPosition = new Vector3(0.5f, 1f, 0f);
	public float radius = 4f;
	public float speed = 15f;

	private List<Pool> pools;

	public void FixedUpdateMagnet() {
		if (pools == null) {
			FindPools();
			if (pools == null) {
				return;
			}
		}

		Vector3 center = transform.position + offsetPosition;
		float step = speed * Time.deltaTime;
		for (int p = 0; p < pools.Count; p++) {
			if (pools[p] == null) {
				continue;
			}
			GameObject[] stars = pools[p].GetAllObjects();
			for (int i = 0; i < stars.Length; i++) {
				GameObject star = stars[i];
				if (!star.activeInHierarchy || !(star.CompareTag("Star") || star.CompareTag("StarLittle"))) {
					continue;
				}
				Transform t = star.transform;
				if (Vector3.Distance(t.position, center) <= radius) {
					t.position = Vector3.MoveTowards(t.position, center, step);
				}
			}
		}
	}

	/// <summary>
	/// The stars dropped by the loot manager and the star rain.
	/// </summary>
	void FindPools() {
		if (LevelData.level == null || LevelData.level.lootManager == null) {
			return;
		}
		pools = new List<Pool>();
		pools.Add(LevelData.level.lootManager.chaosStar);
		pools.Add(LevelData.level.lootManager.miniChaosStar);
		if (GameComponents.starsRain != null) {
			pools.Add(GameComponents.starsRain.GetComponent<Pool>());
		}
	}
}
