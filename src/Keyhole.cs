/*
 * Unlocks the keyhole once: PutKeyInHole shows the hidden key child, hides the effect child, turns
 * off the box collider and plays the unlock sound.
 */
using UnityEngine;

public class Keyhole : MonoBehaviour {
	
	private GameObject Effect;
	private GameObject key;
	private BoxCollider bc;
	
	void Start(){
		Effect = transform.Find("Effect").gameObject;
		key = transform.Find("key").gameObject;
		key.SetActive(false);
		bc = transform.GetComponent<BoxCollider>();
	}
	
	public void PutKeyInHole(){
		key.SetActive(true);
		Effect.SetActive(false);
		bc.enabled = false;
		Audio.GetInstance().audioManager.Play("sfx_keyholeunlock", transform);
	}
	
}
