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
			offset = transform.position - target.position;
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

		transform.position = Vector3.Lerp(transform.position, target.position + offset, smooth * Time.deltaTime);
	}
}
