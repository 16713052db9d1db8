/*
 * Removes this keystone at start when GameData marks the keystone at index levelID - 1 as
 * collected.
 */
using UnityEngine;

public class MigoKeyStone : MonoBehaviour {
	
	void Start(){
		if(GameData.instance.keystones[LevelData.level.levelID-1]){
	 		Destroy(gameObject);
		}
	}
}
