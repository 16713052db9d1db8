/*
 * Destroys the parent object once this component or object is disabled.
 */
using UnityEngine;

public class StaticStar : MonoBehaviour {

	void OnDisable () 
	{
		Destroy(transform.parent.gameObject);
	}
	

}
