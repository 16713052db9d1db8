/*
 * On OnTextoBottomEnd, clears the Animator's bottom flag, then hides itself 0.05 seconds later.
 */
using UnityEngine;

public class Texto : MonoBehaviour {

	void Start () {
	
	}
	
	void OnTextoBottomEnd(){
		transform.GetComponent<Animator>().SetBool("bottom",false);
		Invoke("InvokeEnd",0.05f);
	}
	
	void InvokeEnd(){
		gameObject.SetActive(false);
	}
	
}
