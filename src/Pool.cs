using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out copies of the template instance. Copies are kept as children of the pool and handed
/// out again once they are inactive; when every copy is in use a new one is made. The template
/// should be active, so that each copy wakes (Awake) when it is made; the copy is then put away
/// inactive.
/// </summary>
public class Pool : MonoBehaviour {

	public GameObject instance;

	private List<GameObject> objects = new List<GameObject>();

	/// <summary>
	/// An inactive copy, not activated: calling again before activating it gives the same copy.
	/// </summary>
	public GameObject GetNext() {
		// Copies destroyed elsewhere read as null and are dropped.
		objects.RemoveAll(go => go == null);
		for (int i = 0; i < objects.Count; i++) {
			if (!objects[i].activeSelf) {
				return objects[i];
			}
		}

		GameObject copy = Instantiate(instance) as GameObject;
		copy.name = instance.name;
		copy.transform.parent = transform;
		copy.SetActive(false);
		objects.Add(copy);
		return copy;
	}

	/// <summary>
	/// A copy placed at position and activated.
	/// </summary>
	public GameObject GetNext(Vector3 position) {
		GameObject go = GetNext();
		go.transform.position = position;
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// count copies, each placed at position and activated.
	/// </summary>
	public GameObject[] GetNext(Vector3 position, int count) {
		GameObject[] gos = new GameObject[count];
		for (int i = 0; i < count; i++) {
			gos[i] = GetNext(position);
		}
		return gos;
	}

	/// <summary>
	/// Every copy made so far, active or not.
	/// </summary>
	public GameObject[] GetAllObjects() {
		objects.RemoveAll(go => go == null);
		return objects.ToArray();
	}
}
