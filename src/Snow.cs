using UnityEngine;

public class Snow : MonoBehaviour {
    public Transform camera;
    private Transform t;
    private float initY;
    // Use this for initialization
    void Start()
    {
        t = this.transform;
        // Keeps the vertical offset from the camera at start so snow stays at the same screen
        // height.
        initY = t.position.y - camera.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 snowPos = t.position;
        snowPos.x = camera.position.x;
        snowPos.y = camera.position.y+ initY;
        t.position = snowPos;
    }
}
