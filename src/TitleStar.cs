/*
 * A falling star on the title screen. ActivateStar shows it and moves it down in local y at speed
 * units per second; below -13 it returns to the local origin and deactivates. Tapping it places an
 * effect from the parent TitleStars where the star was and deactivates it, and enabled is true
 * while the star is idle.
 */
using UnityEngine;

public class TitleStar : MonoBehaviour {
	bool move;
	public bool enabled = true;
	public float speed = 3f;

	void Start () {

	}

	public void ActivateStar(){
		move = true;
		enabled = false;
		gameObject.SetActive(true);
	}

	public void DeactivateStar(){
		enabled = true;
		move = false;
		gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
		if(move){
			Vector3 pos = transform.localPosition;
			pos.y -= speed * Time.deltaTime;
			// At the default speed of 3, a star starting at local y 0 falls for about 13 / 3 ≈ 4.3
			// s.
			if(pos.y < -13f){
				pos = new Vector3(0,0,0);
				DeactivateStar();
			}
			transform.localPosition = pos;
		}
	}

	void OnMouseDown(){
		GameObject starEffect = transform.parent.GetComponent<TitleStars>().GetStarEffect();
		// Sorting order 10 draws the particles above renderers with lower orders; the effect moves
		// under the same parent and to the star's position before it is switched on.
		starEffect.particleSystem.renderer.sortingOrder = 10;
		starEffect.transform.parent = transform.parent;
		Audio.GetInstance().audioManager.Play("sfx_chaosstarbig");
		starEffect.transform.position = transform.position;
		DeactivateStar();
		starEffect.SetActive(true);
	}
}
