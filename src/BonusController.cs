/*
 * Empty MonoBehaviour; its Start and Update have no body.
 */
using UnityEngine;

public class BonusController : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
