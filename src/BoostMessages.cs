/*
 * Shows one named child message with a short animator pulse, then hides every child about a second
 * later.
 */
using UnityEngine;

public class BoostMessages : MonoBehaviour {
	
	private Animator anima;
	
	void Awake(){
		anima = transform.GetComponent<Animator>();
	}
	
	/// <summary>
	/// Only the child whose name equals message stays active. With no match all children are
	/// hidden, but the "show" pulse still runs.
	/// </summary>
	public void ShowMessage(string message){
		for(int i=0; i<transform.childCount; i++){
			GameObject msn = transform.GetChild(i).gameObject;
			msn.SetActive(false);
			if(msn.name==message){
				msn.SetActive(true);
			}
		}
		anima.SetBool("show", true);
		Invoke("TunnOff", 0.1f);
		Invoke("DisableMessages", 1.1f);
	}
	
	void TunnOff(){
		anima.SetBool("show", false);		
	}
	
	public void DisableMessages(){
		for(int i=0; i<transform.childCount; i++){
			GameObject msn = transform.GetChild(i).gameObject;
			msn.SetActive(false);
		}
	}
}
