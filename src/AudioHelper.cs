using UnityEngine;
using System.Collections.Generic;

public class AudioHelper : MonoBehaviour {
	public List<string> clips;
	void Start () {
		// With int arguments Random.Range excludes the upper bound, so index runs from 0 to
		// clips.Count - 1.
		int index = UnityEngine.Random.Range(0, clips.Count);
		string clip = clips[index];
		Vector3 point = transform.position;
	}
}
