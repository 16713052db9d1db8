using UnityEngine;

/// <summary>
/// The plane GoSpawner puts in place: Shoot sends it flying along x toward the side Cthulhu is on,
/// at speed, facing that way, and it is removed lifeTime seconds later. Its own colliders do the
/// harm.
/// </summary>
public class PlaneEnemy : MonoBehaviour {

	public float speed = 20f;
	public float lifeTime = 8f;

	private float direction;
	private bool flying;

	public void Shoot() {
		direction = -1f;
		if (LevelData.Cthulu != null && LevelData.Cthulu.position.x > transform.position.x) {
			direction = 1f;
		}
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x) * direction;
		transform.localScale = scale;

		flying = true;
		Destroy(gameObject, lifeTime);
	}

	void Update () {
		if (!flying) {
			return;
		}
		Vector3 pos = transform.position;
		pos.x += direction * speed * Time.deltaTime;
		transform.position = pos;
	}
}
