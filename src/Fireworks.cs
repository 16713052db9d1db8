/*
 * Activates five child effects, Fire1 to Fire5, one after another each time the object is enabled.
 */
using UnityEngine;

public class Fireworks : MonoBehaviour {

    private Transform[] fires;

    private int fireCount = 0;

    private int total = 5;

    void Awake()
    {
        fires = new Transform[total];

        for (int i = 0; i < total; i++)
        {
            fires[i] = this.transform.Find( "Fire" + (i + 1));

        }
        
    }

    /// <summary>
    /// Each enable fires the five again from the first.
    /// </summary>
    void OnEnable()
    {
        fireCount = 0;
        Invoke("ExplodeFire", 0.05f);
    }


	void ExplodeFire () {
		
        fires[fireCount].gameObject.SetActive(true);

		fireCount++;

		if (fireCount < fires.Length) {
			float timeBetweenFires = Random.Range(0.2f,1.5f);
			// Every gap is 0.65 s, so the five appear about 0.05, 0.70, 1.35, 2.00 and 2.65 s
			// after enabling.
			timeBetweenFires = 0.65f;
			Invoke("ExplodeFire",timeBetweenFires);
		}
	}
}
