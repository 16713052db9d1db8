using UnityEngine;

/// <summary>
/// A group of boxes (its children at Start) that stands while all of them are there. Once one is
/// destroyed the rest get rigidbodies and fall apart, and AddRigid turns false.
/// </summary>
public class DestroyableGroupBox : MonoBehaviour {

	/// <summary>
	/// True while the group stands (its boxes still wait for their rigidbodies).
	/// </summary>
	public bool AddRigid = true;

	private Transform[] boxes;

	void Start () {
		// The boxes are the group's children at Start; anything parented to it later is not one of them.
		boxes = new Transform[transform.childCount];
		for (int i = 0; i < boxes.Length; i++) {
			boxes[i] = transform.GetChild(i);
		}
	}

	void Update () {
		if (!AddRigid) {
			return;
		}
		for (int i = 0; i < boxes.Length; i++) {
			if (boxes[i] == null) {
				Collapse();
				return;
			}
		}
	}

	void Collapse () {
		AddRigid = false;
		for (int i = 0; i < boxes.Length; i++) {
			if (boxes[i] != null) {
				Rigidbody body = boxes[i].rigidbody;
				if (body == null) {
					body = boxes[i].gameObject.AddComponent<Rigidbody>();
				}
				body.useGravity = true;
			}
		}
	}
}
