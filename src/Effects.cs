using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The level's effects. Each effect is an inactive child template named after its Types value;
/// copies are handed out inactive and used again once they have switched themselves off. The
/// inventory items' effects start from GetPotionEffect: the spells and shards are child templates
/// named after the item (ichor_of_azazoth, bottle, moon_yard, infernal_shard, voidShard), and the
/// summons (lunar_milk, sog_rush) may have one for their looks.
/// </summary>
public class Effects : MonoBehaviour {

	public enum Types {
		RANDOM_EXPLOSION,
		CFX2_PickupDiamond,
		CFX2_PickupStar,
		CFX2_GroundRockHit_Gray,
		ExplotionA,
		ExplotionB
	}

	/// <summary>
	/// Reach of the summons around Cthulhu, the damage they do to each target, and how long they
	/// stay (they strike halfway).
	/// </summary>
	public float summonRadius = 20f;
	public float summonDamage = 1000f;
	public float summonTime = 2f;

	/// <summary>
	/// The doom die sets Cthulhu's critical chance to doomDieChance for doomDieTime seconds.
	/// </summary>
	public int doomDieChance = 50;
	public float doomDieTime = 10f;

	private Dictionary<Types, List<GameObject>> copies = new Dictionary<Types, List<GameObject>>();
	private int savedCriticalChance;

	/// <summary>
	/// An inactive copy of the effect; RANDOM_EXPLOSION picks ExplotionA or ExplotionB. With
	/// onlyFree set, no new copy is made while every copy of that effect is still playing, and
	/// null comes back instead (the shots' blasts, which are many, are capped this way).
	/// </summary>
	public GameObject getEffect(Types type, bool onlyFree = false) {
		if (type == Types.RANDOM_EXPLOSION) {
			type = Random.Range(0, 2) == 0 ? Types.ExplotionA : Types.ExplotionB;
		}

		List<GameObject> list;
		if (!copies.TryGetValue(type, out list)) {
			list = new List<GameObject>();
			copies[type] = list;
		}
		// Copies that went down with the object they were parented to read as null.
		list.RemoveAll(go => go == null);
		for (int i = 0; i < list.Count; i++) {
			if (!list[i].activeSelf) {
				return list[i];
			}
		}
		if (onlyFree && list.Count > 0) {
			return null;
		}

		GameObject copy = MakeCopy(type.ToString());
		if (copy != null) {
			list.Add(copy);
		}
		return copy;
	}

	/// <summary>
	/// Starts the effect of an inventory item and tells whether it started. Nothing starts while
	/// another effect is on (LevelData.hasEffectOn); the lasting ones set it until they end.
	/// </summary>
	public bool GetPotionEffect(string potionName) {
		Cthulhu cthulhu = LevelData.CthuluInstance;
		if (LevelData.hasEffectOn || cthulhu == null) {
			return false;
		}

		switch (potionName) {
		case "unspeakable":
			// Giant form at 200 life; already giant, the life is filled back to 200.
			if (cthulhu.mode == Cthulhu.MODE_NORMAL) {
				cthulhu.ConvertInSuperCthulhu();
				return true;
			}
			if (cthulhu.mode == Cthulhu.MODE_HORROR) {
				cthulhu.life = 200;
				return true;
			}
			return false;
		case "doom_die":
			savedCriticalChance = cthulhu.criticalChance;
			cthulhu.criticalChance = doomDieChance;
			LevelData.hasEffectOn = true;
			Invoke("EndDoomDie", doomDieTime);
			return true;
		case "ichor_of_azazoth":
		case "bottle":
			return StartSpell(potionName);
		case "lunar_milk":
			return Summon(potionName, true);
		case "sog_rush":
			return Summon(potionName, false);
		case "moon_yard":
		case "infernal_shard":
		case "voidShard":
			return GiveShard(potionName);
		}
		return false;
	}

	/// <summary>
	/// A copy of the named child template, parented here and inactive, or null without one.
	/// </summary>
	GameObject MakeCopy(string templateName) {
		Transform template = transform.Find(templateName);
		if (template == null) {
			return null;
		}
		GameObject copy = Instantiate(template.gameObject) as GameObject;
		copy.name = template.name;
		copy.transform.parent = transform;
		copy.SetActive(false);
		return copy;
	}

	/// <summary>
	/// IchorOfAzaroth and StenchOfShoggoth run from their enable and clear hasEffectOn and remove
	/// themselves when they end.
	/// </summary>
	bool StartSpell(string potionName) {
		GameObject spell = MakeCopy(potionName);
		if (spell == null) {
			return false;
		}
		spell.transform.position = LevelData.Cthulu.position;
		LevelData.hasEffectOn = true;
		spell.SetActive(true);
		return true;
	}

	/// <summary>
	/// The shard goes under Cthulhu as "PotionEffect"; it clears hasEffectOn when it is removed.
	/// </summary>
	bool GiveShard(string potionName) {
		GameObject shardObject = MakeCopy(potionName);
		if (shardObject == null) {
			shardObject = new GameObject("PotionEffect");
		}
		shardObject.name = "PotionEffect";
		shardObject.transform.parent = LevelData.Cthulu;
		shardObject.transform.localPosition = Vector3.zero;

		CthulhuShard shard = shardObject.GetComponent<CthulhuShard>();
		if (shard == null) {
			shard = shardObject.AddComponent<CthulhuShard>();
		}
		LevelData.hasEffectOn = true;
		LevelData.CthuluInstance.shard = shard;
		shardObject.SetActive(true);
		return true;
	}

	/// <summary>
	/// Cats (buildings) or zoogs (enemies) come to Cthulhu's place and wreck what is in reach.
	/// </summary>
	bool Summon(string potionName, bool buildings) {
		GameObject looks = MakeCopy(potionName);
		if (looks != null) {
			looks.transform.position = LevelData.Cthulu.position;
			looks.SetActive(true);
		}
		LevelData.hasEffectOn = true;
		StartCoroutine(SummonRoutine(looks, buildings));
		return true;
	}

	IEnumerator SummonRoutine(GameObject looks, bool buildings) {
		yield return new WaitForSeconds(summonTime / 2f);
		Strike(buildings);
		yield return new WaitForSeconds(summonTime / 2f);
		if (looks != null) {
			Destroy(looks);
		}
		LevelData.hasEffectOn = false;
	}

	void Strike(bool buildings) {
		Collider[] cols = Physics.OverlapSphere(LevelData.Cthulu.position, summonRadius);
		int bossLayer = LayerMask.NameToLayer("boss");
		// An object with several colliders is struck once.
		HashSet<GameObject> struck = new HashSet<GameObject>();
		for (int i = 0; i < cols.Length; i++) {
			Collider c = cols[i];
			if (c == null || !struck.Add(c.gameObject)) {
				continue;
			}
			if (buildings) {
				if (c.GetComponent<DestroyableBox>() != null) {
					c.GetComponent<DestroyableBox>().ReceiveDamage(summonDamage);
				} else if (c.GetComponent<BridgeBox>() != null) {
					c.GetComponent<BridgeBox>().HitMe(summonDamage);
				}
			} else if (c.gameObject.layer != bossLayer) {
				if (c.GetComponent<Shoglet>() != null) {
					c.GetComponent<Shoglet>().ReceiveDamage(summonDamage);
				} else if (c.GetComponent<BaseEnemy>() != null) {
					c.GetComponent<BaseEnemy>().ReceiveDamage(summonDamage);
				} else if (c.GetComponent<FlyingEnemy>() != null) {
					c.GetComponent<FlyingEnemy>().ReceiveDamage(summonDamage);
				}
			}
		}
	}

	/// <summary>
	/// A hit on a damageable thing: the energy left after the damage. The hit that brings it to zero
	/// wrecks the thing; hits after that are ignored.
	/// </summary>
	public static float TakeDamage(GameObject thing, float energy, float damage, Vector3 explosionPosition, LootItem.LootSource source) {
		if (energy <= 0) {
			return energy;
		}
		energy -= damage;
		if (energy <= 0) {
			Wreck(thing, explosionPosition, source);
		}
		return energy;
	}

	/// <summary>
	/// How a damageable thing goes at zero energy: an explosion at the given place (kept here with
	/// the other copies), its loot from the level's loot manager, a point of experience for
	/// Cthulhu, and the thing is destroyed.
	/// </summary>
	public static void Wreck(GameObject thing, Vector3 explosionPosition, LootItem.LootSource source) {
		GameObject explosion = GameComponents.effects.getEffect(Types.RANDOM_EXPLOSION);
		if (explosion != null) {
			explosion.transform.parent = GameComponents.effects.transform;
			explosion.transform.position = explosionPosition;
			explosion.SetActive(true);
		}
		LevelData.level.lootManager.GetLoot(thing.transform.position, source);
		if (LevelData.CthuluInstance != null) {
			LevelData.CthuluInstance.experience += 1;
		}
		Destroy(thing);
	}

	void EndDoomDie() {
		if (LevelData.CthuluInstance != null) {
			LevelData.CthuluInstance.criticalChance = savedCriticalChance;
		}
		LevelData.hasEffectOn = false;
	}
}
