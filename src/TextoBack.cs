/*
 * BackOut clears the Animator's out flag that MainIntro.OnClickSkip sets.
 */
using UnityEngine;

public class TextoBack : MonoBehaviour {

	void Start () {
	
	}
	
	void BackOut(){
		transform.GetComponent<Animator>().SetBool("out",false);
	}
	
}
