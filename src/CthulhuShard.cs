using UnityEngine;

/// <summary>
/// A shard's power, held by Cthulhu as his "PotionEffect" child: each punched enemy takes power
/// more damage. It lasts time seconds, or for good while LevelData.useInfiniteEffect is set (the
/// fire and lightning hats). However it is removed, it lets go of Cthulhu and of hasEffectOn.
/// </summary>
public class CthulhuShard : MonoBehaviour {

	public float power = 10f;
	public float time = 15f;

	void Start () {
		if (!LevelData.useInfiniteEffect) {
			Invoke("DestroyShard", time);
		}
	}

	public void PerformEffectAction(Transform target) {
		if (target == null) {
			return;
		}
		BaseEnemy enemy = target.GetComponent<BaseEnemy>();
		if (enemy != null) {
			enemy.ReceiveDamage(power);
			return;
		}
		FlyingEnemy flying = target.GetComponent<FlyingEnemy>();
		if (flying != null) {
			flying.ReceiveDamage(power);
		}
	}

	public void DestroyShard() {
		Destroy(gameObject);
	}

	void OnDestroy () {
		if (LevelData.CthuluInstance != null && LevelData.CthuluInstance.shard == this) {
			LevelData.CthuluInstance.shard = null;
		}
		LevelData.hasEffectOn = false;
	}
}
