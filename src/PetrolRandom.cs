/*
 * Waits a random time between minWait and maxWait, sets the Animator's move flag, then removes
 * this script.
 */
using UnityEngine;

public class PetrolRandom : MonoBehaviour {

	public float minWait=0f;
	public float maxWait=1.2f;
	
	// Use this for initialization
	void Start () {
		float chronoWait=Random.Range(minWait,maxWait);
		
		Invoke("StartAnimation",chronoWait);
	}
	
	void StartAnimation(){
		this.transform.GetComponent<Animator>().SetBool("move",true);
		GameObject.Destroy(this);
	}
}
