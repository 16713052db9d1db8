/*
 * Clones one of two child template objects by trophy type and freezes the clone's rotation. Start
 * must have found the templates before GetTrophy is called.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Класс трофеев</summary>
public class Trophies : MonoBehaviour {

	public const string DOOM_DIE = "doomdie";
	public const string HORROR_IN_CLAY = "horrorInClay";
	
	private GameObject doomDie, horrorInClay;
	
	private static Dictionary<string, int> ep;
	
	
	void Start(){
		doomDie = transform.Find("doomDie").gameObject;
		horrorInClay = transform.Find("horrorInClay").gameObject;
	}
	
	public GameObject GetTrophy(string trophieType){
		GameObject trophy;
		switch (trophieType) {
			case DOOM_DIE:
				trophy = (GameObject)Instantiate(doomDie);
				// Resets the name, dropping the suffix Instantiate adds.
				trophy.name = "doomDie";
				break;
			case HORROR_IN_CLAY:
				trophy = (GameObject)Instantiate(horrorInClay);
				trophy.name = "horrorInClay";
				break;
			// Any unknown type, null included, yields a doomDie clone.
			default:
				trophy = (GameObject)Instantiate(doomDie);
				trophy.name = "doomDie";
				break;
		}
		Rigidbody rBady = trophy.GetComponent<Rigidbody>();
		// Rotation is frozen only if the clone has a Rigidbody.
		if(rBady != null) rBady.constraints = RigidbodyConstraints.FreezeRotation;
		return trophy;
	}
	
	
	

}
