using UnityEngine;

public class Rain : MonoBehaviour {

    public Transform camera;
    private Transform t;

	// Use this for initialization
	void Start () {
        t = this.transform;
    }
	
	// Update is called once per frame
	void Update () {
        // Follows the camera on x and z only; height stays where the rain was placed.
        Vector3 rainPos = t.position;
        rainPos.x = camera.position.x;
        rainPos.z = camera.position.z;
        t.position = rainPos;
	}
}
