/*
 * Keeps the exit's collider off until ActivateExit runs. That call plays the effect, turns the
 * collider on and swaps to onMaterial 0.3 s later.
 */
using UnityEngine;

public class EndGate : MonoBehaviour {

	public Material offMaterial;
	public Material onMaterial;	
	
	private GameObject effect;
	private bool activated;
	private BoxCollider collider;
	
	void Start() {		
		collider = transform.GetComponent<BoxCollider>();
		collider.enabled = false;
		effect = transform.Find("EndEffect").gameObject;
		transform.renderer.material = offMaterial;		
	}	
	public void ActivateExit () {
		// The activated flag turns repeat calls into no-ops.
		if(!activated){
			Debug.Log("ActivateExit");
			effect.SetActive(true);
			Invoke("ChangeMat", 0.3f);	
			activated=true;
			collider.enabled = true;
		}
	}
	
	void ChangeMat () {		
		transform.renderer.material = onMaterial;
	}		
}
