/*
 * Runs a timed area spell. Two seconds after the object is enabled, it finds Enemy-tagged
 * colliders within radius of LevelData.Cthulu and hits them nearest first, one every 0.2 seconds,
 * up to limit targets. Each hit places a cloned ray on the target and deals damage. Deactivate
 * waits for that coroutine to finish, then destroys the object and clears LevelData.hasEffectOn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IchorOfAzaroth : MonoBehaviour {
    public GameObject ray;
    public float radius = 20;
    public int limit = 10;
    public float time;

	Quaternion rayRotation;
    /// <summary>
    /// A full hit is 1000; boss-layer targets take 5% of it, which is 50.
    /// </summary>
    float damage = 1000f;
    bool allItemsDestroyed;

    Dictionary<Collider, float> distance;

    void Awake() {
        rayRotation = ray.transform.rotation;
    }

    void OnEnable() {
        // The coroutine only runs to its first wait here, so distance is created two lines later
        // in time to be used after the two seconds.
        StartCoroutine("DispatchRay");        
        // After time seconds, Deactivate checks allItemsDestroyed and retries every 2 seconds
        // while the strike sequence is still running.
        Invoke("Deactivate", time);
        allItemsDestroyed = false;
        distance = new Dictionary<Collider, float>();
        Audio.GetInstance().audioManager.Play("sfx_hailazathoth");
    }

    IEnumerator DispatchRay() {
        yield return new WaitForSeconds(2f);        
        Collider[] cols = Physics.OverlapSphere(LevelData.Cthulu.position, radius);

        if (cols.Length > 0) {
            for (int i = 0; i < cols.Length; i++) {
                Collider c = cols[i];

                if (c == null || !c.CompareTag("Enemy")) {
                    continue;
                }

                distance.Add(c, Vector3.Distance(LevelData.Cthulu.position, c.transform.position));
            }
        }

        // Sorting by ascending distance means the nearest enemies are hit first when limit cuts
        // the sequence short.
        List<KeyValuePair<Collider, float>> sorted = new List<KeyValuePair<Collider, float>>(distance);

        sorted.Sort(delegate(KeyValuePair<Collider, float> firstPair, KeyValuePair<Collider, float> nextPair) {
            return firstPair.Value.CompareTo(nextPair.Value);
        });

        int destroyed = 0;
        for (int i = 0; i < sorted.Count; i++) {
				KeyValuePair<Collider, float> item = sorted[i];
				Collider c = item.Key;

				// Checked again because a collider can be destroyed during the 0.2 second waits,
				// and Unity's null comparison catches that.
				if (c == null || !c.CompareTag ("Enemy")) {
					continue;
				}
					
				// The ray clone sits one unit toward negative z from the target and is kept under
				// the template's parent.
				Vector3 pos = c.transform.position;
				pos.z -= 1;

				GameObject r = Instantiate (ray, pos, rayRotation) as GameObject;
				r.SetActive (true);
				r.transform.parent = ray.transform.parent;

				if (c.gameObject.layer == LayerMask.NameToLayer ("boss")) {
					if (c.GetComponent<BaseEnemy> () != null) {
						c.GetComponent<BaseEnemy> ().ReceiveDamage (damage * 0.05f);
					}
					else if (c.GetComponent<BossHouse> () != null) {
						c.GetComponent<BossHouse> ().ReceiveDamage (damage * 0.05f);
					}
                } else if (c.GetComponent<Shoglet>() != null) {
                    c.GetComponent<Shoglet>().ReceiveDamage(damage);                                                                    
				} else if (c.GetComponent<BaseEnemy>() != null) {
						c.GetComponent<BaseEnemy> ().ReceiveDamage (damage);
				} else if (c.GetComponent<FlyingEnemy>() != null) {
					c.GetComponent<FlyingEnemy> ().ReceiveDamage (damage);
				} else if (c.GetComponent<BossHouse> () != null) {
					c.GetComponent<BossHouse> ().ReceiveDamage (damage);
				} else if (c.GetComponent<BridgeBox>() != null) {
					c.GetComponent<BridgeBox> ().HitMe (damage);
				} else if (c.GetComponent<CubeBomb>() != null) {
					c.GetComponent<CubeBomb> ().ReceiveDamage (damage);
				} else if (c.GetComponent<DestroyableBox>() != null) {
					c.GetComponent<DestroyableBox> ().ReceiveDamage (damage);
				}

				// Every target reached counts, even one that no listed component damaged. With
				// limit 10, the tenth hit breaks out and skips the last wait.
				destroyed++;
				if (destroyed >= limit) {
					break;
				}

				yield return new WaitForSeconds (0.2f);
		}

        allItemsDestroyed = true;
    }

    void Deactivate() {
        if (!allItemsDestroyed) {
            Invoke("Deactivate", 2);
        } else {
            Destroy(gameObject);
            LevelData.hasEffectOn = false;
        }
    }
}
