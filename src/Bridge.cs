/*
 * Turns each direct child into an Enemy-tagged, separately destructible BridgeBox at start.
 */
using UnityEngine;

public class Bridge : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		SetBridgeParts();
	}
	
	void SetBridgeParts () {
		foreach (Transform child in this.transform) {
			child.tag="Enemy";
			child.gameObject.AddComponent<BridgeBox>();
		}
	}
	
}
