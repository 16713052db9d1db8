using UnityEngine;

/// <summary>
/// A ground enemy of the Elder Guard or the Mi-Go. Every attackDelay seconds, while Cthulhu is
/// within attackDistance and not hidden from its type, it attacks: the animator's "attack" flag is
/// raised for that frame and, when a bullet pool is set, a shot is fired from shootPoint.
/// </summary>
public class BaseEnemy : MonoBehaviour {

	public Cthulhu.EnemyTypes enemyType = Cthulhu.EnemyTypes.None;
	/// <summary>
	/// Starting energy, multiplied by the level's enemyEnergyMultiplier in Start.
	/// </summary>
	public float energy = 5;
	/// <summary>
	/// Seconds between attacks. Freeze raises it so a frozen enemy never attacks again.
	/// </summary>
	public float attackDelay = 2;
	public float attackDistance = 15;
	/// <summary>
	/// Offset from the position to the body's centre, where punches land.
	/// </summary>
	public Vector3 centerOffset;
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
				bulletPool.GetNext(shootPoint != null ? shootPoint.position : transform.position + centerOffset);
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
		energy = Effects.TakeDamage(gameObject, energy, damage, transform.position + centerOffset, LootItem.LootSource.ENEMY);
	}
}
