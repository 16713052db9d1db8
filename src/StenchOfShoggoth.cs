/*
 * Spell that, halfway through its lifetime, drops three to five shoglet clones above the cthulhu
 * under the Enemies object, adding one random loot item per clone. After time seconds it clears
 * LevelData.hasEffectOn and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class StenchOfShoggoth : MonoBehaviour {
    /// <summary>
    /// Prefab to be instantiated
    /// </summary>
    public Transform shoglet;

    /// <summary>
    /// Time afte which spell disappears.
    /// </summary>
    public float time;

    Vector3 pos;
    Transform parent;

    void OnEnable() {
        Invoke("Deactivate", time);
        StartCoroutine("DispatchShoglet");

        pos = GameComponents.cthulhu.transform.position;
        pos.y += 20;

        parent = GameObject.Find("Enemies").transform;
        Audio.GetInstance().audioManager.Play("sfx_usestench");
    }

    void Deactivate() {
        LevelData.hasEffectOn = false;
        Destroy(gameObject);
    }

    IEnumerator DispatchShoglet() {
        yield return new WaitForSeconds(time / 2f);

        // Integer Random.Range excludes its upper bound, so index is 3, 4 or 5.
        int index = Random.Range(3, 6);
        for (int i = 0; i < index; i++) {
            Vector3 p = pos;
            // Values 6 to 9, four in ten, shift x by -5 to -2; otherwise x shifts by 1 to 4. The z
            // offset below is -1 or 0.
            if (Random.Range(0, 10) > 5) {
                p.x += Random.Range(-5, -1);
            }
            else {
                p.x += Random.Range(1, 5);
            }
         
            p.z += Random.Range(-1, 1);

            Transform t = Instantiate(shoglet, p, Quaternion.identity) as Transform;
            t.name = "MistShoggle_" + i;
            t.parent = parent;
            t.gameObject.SetActive(true);

            GameComponents.lootManager.AddRandomItem(1);
            yield return new WaitForSeconds(0.2f);
        }
    }
}
