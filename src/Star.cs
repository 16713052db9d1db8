/*
 * Makes an enabled star blink out and switch itself off. Five seconds after enabling, it flickers
 * ten times between half and full alpha over 1 s and goes transparent. After 1.5 s more it
 * restores its original color and deactivates, so it can be enabled again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Star : MonoBehaviour {
	
	public SpriteRenderer sprite;	
	private Transform t;
	private Color original;
	
	void Awake(){
		t = transform;
		original = sprite.color;
	}
	
	void OnEnable () {
		StartCoroutine("Blinking");
	}
	
	void Deactivate(){
		sprite.color = original;
		t.gameObject.SetActive(false);
	}
	
	IEnumerator Blinking () {
		yield return new WaitForSeconds(5f);
		Color c = sprite.color;	
		Color c2 = c;
		Color c3 = c;
		c2.a = .5f;		
		c3.a = 0;
		int times = 10;
		while(times>0){
			yield return new WaitForSeconds(.05f);
			sprite.color = c2;
			yield return new WaitForSeconds(.05f);
			sprite.color = c;
			sprite.renderer.enabled=true;	
			times--;	
		}
		sprite.color = Color.Lerp(c, c3, 1);
		yield return new WaitForSeconds(1.5f);
		Deactivate();
	}
}
