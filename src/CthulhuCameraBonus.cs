using UnityEngine;

/// <summary>
/// The bonus level's camera: from SetCthulhu on it goes down (and up) with him, keeping the
/// height gap it had then; RemoveCthulhu leaves it where it is.
/// </summary>
public class CthulhuCameraBonus : MonoBehaviour {

	private Transform cthulhu;
	private float offsetY;

	public void SetCthulhu(Transform cthulhu) {
		this.cthulhu = cthulhu;
		offsetY = transform.position.y - cthulhu.position.y;
	}

	public void RemoveCthulhu() {
		cthulhu = null;
	}

	void LateUpdate () {
		if (cthulhu == null) {
			return;
		}
		Vector3 pos = transform.position;
		pos.y = cthulhu.position.y + offsetY;
		transform.position = pos;
	}
}
