/*
 * One second after OnAnimIntroEnd runs, asks MainIntro to wake Cthulhu.
 */
using UnityEngine;

public class Amigo : MonoBehaviour {

	public MainIntro main;
	
	void Start () {
	
	}
	
	void OnAnimIntroEnd(){
		Invoke("OnTimeIntroEnd",1);
	}
	
	void OnTimeIntroEnd(){
		main.AwakeCthulhu();
	}
	
}
