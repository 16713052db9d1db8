using UnityEngine;

/// <summary>
/// An enemy in the air (helicopters, flying Mi-Go). Every attackDelay seconds, while Cthulhu is
/// within attackDistance and not hidden from its type, it raises the animator's "attack" flag for
/// that frame and, when a bullet pool is set, fires a shot from shootPoint.
/// </summary>
public class FlyingEnemy : MonoBehaviour {

	public Cthulhu.EnemyTypes enemyType = Cthulhu.EnemyTypes.None;
	/// <summary>
	/// Starting energy, multiplied by the level's enemyEnergyMultiplier in Start.
	/// </summary>
	public float energy = 5;
	public float attackDelay = 2;
	public float attackDistance = 15;
	public Pool bulletPool;
	public Transform shootPoint;

	private float lastAttack;
	private Animator animator;

	void Start () {
		energy *= LevelData.level.enemyEnergyMultiplier;
		animator = GetComponent<Animator>();
		lastAttack = Time.time;
	}

	void Update () {
		bool attackNow = CanAttack();
		if (animator != null && animator.enabled) {
			animator.SetBool("attack", attackNow);
		}
		if (attackNow) {
			lastAttack = Time.time;
			if (bulletPool != null) {
				bulletPool.GetNext(shootPoint != null ? shootPoint.position : transform.position);
			}
		}
	}

	bool CanAttack () {
		if (LevelData.game_pause || LevelData.Cthulu == null || Time.time < lastAttack + attackDelay) {
			return false;
		}
		// GetInvisibleStatus(None) is always true, so only a typed enemy can be hidden from.
		if (enemyType != Cthulhu.EnemyTypes.None && LevelData.CthuluInstance.GetInvisibleStatus(enemyType)) {
			return false;
		}
		return Vector3.Distance(transform.position, LevelData.Cthulu.position) <= attackDistance;
	}

	/// <summary>
	/// At zero energy it explodes, drops enemy loot and is destroyed; later hits are ignored.
	/// </summary>
	public void ReceiveDamage (float damage) {
		energy = Effects.TakeDamage(gameObject, energy, damage, transform.position, LootItem.LootSource.ENEMY);
	}
}
