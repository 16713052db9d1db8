/*
 * Debug screen button that calls ExecFBInit on this GameObject's FacebookConnect.
 */
using UnityEngine;

public class Fbtest : MonoBehaviour {

	private FacebookConnect fb;
	void Start () {
		fb =  this.transform.GetComponent<FacebookConnect>();
	}

	void OnGUI () {

		if (GUI.Button(new Rect(10,10,200,100), "FACEBOOK")) {
			fb.ExecFBInit();
		}


	
	}


}
