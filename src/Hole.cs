/*
 * Entering the trigger sets DisbleameraMovement on the main camera's CthulhuCamera. Actual contact
 * saves the stars to GameData and, half a second later, opens the Loading scene with Level10B as
 * its target.
 */
using UnityEngine;

public class Hole : MonoBehaviour {

	void Start (){

	}

	void OnTriggerEnter (Collider col) {
		
		if(col.transform.gameObject.layer == LayerMask.NameToLayer("cthulhu"))
			{
             Debug.Log("TRIGGER CTHULHU");
			((Camera.main.transform).GetComponent<CthulhuCamera>()).DisbleameraMovement = true;
			}

	}

	void OnCollisionEnter (Collision col) {
		
		if(col.transform.gameObject.layer == LayerMask.NameToLayer("cthulhu"))
		{
            Debug.Log("CTHULHU");
			GameData.instance.savedStars = LevelData.CthuluInstance.stars;
			
			Invoke("ChangeLevel",.5f);
		}

		
	}

	void ChangeLevel () {
		GameData.load_level = "Level10B";
		Application.LoadLevel("Loading");
	}
}
