/*
 * Test harness where two on-screen buttons choose a mode, and each left-button release spawns
 * pooled hit stars or a star rain at the clicked world point.
 */
using UnityEngine;

public class TestParticles : MonoBehaviour {

	public Pool starsPool;
	public StarsRain starsRain;

	private int mode;

	private static int HIT_PARTICLES = 0;
	private static int STARS_RAIN = 1;

	void OnGUI () {
		if (GUI.Button (new Rect(0,0,150,40), "Estrellas Golpe"))
			mode = HIT_PARTICLES;
		if (GUI.Button (new Rect(155,0,150,40), "Lluvia de Estrellas"))
			mode = STARS_RAIN;
	}
	// Use this for initialization
	void Awake () {
		mode = HIT_PARTICLES;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonUp(0)) {

			Vector3 screenPos = Input.mousePosition;
			// A z of 6 places the point six units in front of the main camera.
			screenPos.z = 6;
			Vector3 touchPos = Camera.main.ScreenToWorldPoint( screenPos );

			if (mode == HIT_PARTICLES) {
				starsPool.GetNext(touchPos ,2);
			}
			else if (mode == STARS_RAIN) {
				starsRain.CreateStars(touchPos, 5);
			}

		}
	}
}
