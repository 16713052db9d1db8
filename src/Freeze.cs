/*
 * Freezes an enemy: initialize gives it a TintSprite with a blue tint, pushes the enemy's attack
 * delay far out, zeroes and disables its NavMeshAgent, and disables the Animators on the object
 * and its children.
 */
using UnityEngine;

public class Freeze : MonoBehaviour {

	private BaseEnemy be;
	private TintSprite ts;
	
	public void initialize(BaseEnemy be){
		Debug.Log("@@@@@@ FREEZE :: "+be.name);
		addTintSprite();
		be.attackDelay = 9999999;
		UnityEngine.NavMeshAgent nma = GetComponent<UnityEngine.NavMeshAgent>();
		nma.speed = 0;
		nma.acceleration = 0;
		nma.enabled=false;
		
		Animator animator = this.GetComponent<Animator>();
		
		if(animator!=null){
			animator.enabled = false;
		}
		
		// Only direct children are visited, not deeper descendants.
		foreach(Transform child in transform){
			Animator animatorChild = child.GetComponent<Animator>();
			
			if(animatorChild!=null){
				animatorChild.enabled = false;
			}
		}
	}
	
	void addTintSprite(){
		ts= GetComponent<TintSprite>();
		
		if(ts == null){
			ts = gameObject.AddComponent<TintSprite>();
		}
		ts.tinta = new Color(0,0.6f,1);
		ts.speedIn = 0.1f;
		ts.speedOut = 1000;
		ts.initialize();
		ts.HitMe(false);
	}
}
