/*
 * Replays the particle system with a fresh seed on each enable, then deactivates after destroyOn
 * seconds. When destroyOn is left at 0, it is set once to three times the duration.
 */
using UnityEngine;

public class StarParticle : MonoBehaviour {
	
	private ParticleSystem ps;
	
	public float destroyOn;
	
	void OnEnable() {
		if(ps==null){
			ps = GetComponent<ParticleSystem>();
		}
		ps.Play();
		ps.randomSeed = (uint)Random.Range(1, 1000);
		if(destroyOn==0) {
			destroyOn = ps.duration*3;
		}
		Invoke("PSEnd", destroyOn);
	}
	
	void PSEnd() {
		gameObject.SetActive(false);
	}
}
