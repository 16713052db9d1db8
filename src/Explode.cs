/*
 * Half a second after OnAnimaEnd runs, deactivates its own GameObject.
 */
using UnityEngine;

public class Explode : MonoBehaviour {

	void Start () {
	
	}
	
	void OnAnimaEnd(){
		Invoke("OnInactivateMe",0.5f);
	}
	
	void OnInactivateMe(){
		gameObject.SetActive(false);
	}
	
}
