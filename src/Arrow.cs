/*
 * Handles the intro's continue arrow: a click advances MainIntro's dialog, plays the click
 * animation and a sound, and disables the collider for one second so repeated clicks are ignored.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {

	public MainIntro main;
	
	void Start () {
	
	}
	
	void OnClickEnd(){
		transform.GetComponent<Animator>().SetBool("click",false);
	}
	
	void OnMouseUp(){
		main.OnClickArrow();
		transform.GetComponent<Animator>().SetBool("click",true);
		transform.GetComponent<BoxCollider>().enabled=false;
		
		Invoke("AwakeCollider",1);
		Audio.GetInstance().audioManager.Play("sfx_DIALOGUE_CONTINUE_ARROW");
	}
	
	void AwakeCollider(){
		transform.GetComponent<BoxCollider>().enabled = true;
	}
	
}
