using UnityEngine;

/// <summary>
/// The level camera: keeps the distance it starts at from Cthulhu and eases after him. Setting
/// DisbleameraMovement stops it where it is (Hole does, so he falls out of view).
/// </summary>
public class CthulhuCamera : MonoBehaviour {

	public Transform target;
	public float smooth = 5f;
	public bool DisbleameraMovement = false;

	private Vector3 offset;
	private bool following;

	void Start () {
		Follow();
	}

	void Follow() {
		if (target == null) {
			target = LevelData.Cthulu;
		}
		if (target != null) {
			Vector3 p = transform.position;
			Vector3 t = target.position;
			offset = new Vector3(p.x - t.x, p.y - t.y, p.z - t.z);
			following = true;
		}
	}

	void LateUpdate () {
		if (DisbleameraMovement) {
			return;
		}
		if (!following || target == null) {
			Follow();
			if (!following) {
				return;
			}
		}

		Vector3 goal = target.position + offset;
		Vector3 pos = transform.position;
		float k = smooth * Time.deltaTime;
		if (k > 1f) {
			k = 1f;
		}
		pos.x += (goal.x - pos.x) * k;
		pos.y += (goal.y - pos.y) * k;
		pos.z += (goal.z - pos.z) * k;
		transform.position = pos;
	}
}
