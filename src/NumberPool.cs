/*
 * GiveMeNumber clones the "Number" child on every call and returns its Number component, so Start
 * must have run first.
 */
using UnityEngine;

public class NumberPool : MonoBehaviour {
	
	private Transform primary;
	
	void Start(){
		primary = transform.Find("Number");
	}
	
	public Number GiveMeNumber(){
		Transform t = (Transform) Instantiate(primary);
		return t.GetComponent<Number>();
		
	}
}
