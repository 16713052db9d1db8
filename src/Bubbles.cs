/*
 * Toggles a bubble particle effect when a Water-layer collider leaves this trigger, then hides the
 * object for half a second and restores it with particles chosen by depth.
 */
using UnityEngine;

public class Bubbles : MonoBehaviour 
{

	public bool StartState;
	public ParticleSystem particles;
	
	private BoxCollider bx;
	private Transform water;
	
	void Start () 
	{
		bx =  gameObject.GetComponent<BoxCollider>(); 
		particles = (ParticleSystem)transform.GetComponent(typeof(ParticleSystem)); 
		if(StartState)
			particles.Play();
	}

void OnTriggerExit (Collider col) 
{
	
	if (col.transform.gameObject.layer!=LayerMask.NameToLayer("Water"))
		return;
		// Kept so ChangeState can compare heights after the delay.
		water = col.transform;
		StartState=!StartState;
		if (StartState)
			particles.Play();
		else particles.Stop();
		
		bx.enabled = false;
		gameObject.SetActive(false);
		Invoke("ChangeState",0.5f);
	
	}

void ChangeState()
	{
		Debug.Log("CHANGE STATEEEEE");
			// Plays only when more than one unit below the water: with water at y 5, y 3.5 plays
			// (3.5 < 4) and y 4.5 stops.
			if(transform.position.y<water.position.y-1f)
			{
			StartState = true;
			}
		else{
			StartState = false;
			}
		
			bx.enabled = true;
			gameObject.SetActive(true);
		
			if(StartState)
			{
				particles.Play();
				Debug.Log("PLAY");
			}
		else 	
			{
				particles.Stop();
				Debug.Log("STOP");
			}
	}
	
}
