/*
 * Pairs two teleporters. A cthulhu-layer object touching one sets LevelData.game_pause and swaps
 * Cthulhu's visible form for the matching teleport effect. After 0.5 s he moves to the partner and
 * the "out" pulse plays. After another 0.5 s the game unpauses and his form returns, while
 * colliders are toggled so the partner does not send him straight back.
 */
using UnityEngine;

public class Teleport : MonoBehaviour {
	public Transform bro;
	public bool initiWithBubbles;
	
	private BoxCollider bCol;
	private BoxCollider broCol;
	
	private Animator teleAnima;
	private GameObject horror;
	private GameObject normal;
	
	void Start(){
		teleAnima = LevelData.CthuluInstance.teleport.GetComponent<Animator>();
		horror = LevelData.CthuluInstance.teleport.Find("Horror").gameObject;
		normal = LevelData.CthuluInstance.teleport.Find("Normal").gameObject;
		// With no bro set, the first other child of the same parent becomes the partner.
		if(bro==null){			
			for(int i=0; i<transform.parent.childCount; i++) {
				Transform t = transform.parent.GetChild(i);
				if(t!=transform) {
					bro = t;
					break;
				}
			}
		}
		bCol = transform.GetComponent<BoxCollider>();
		broCol = bro.GetComponent<BoxCollider>();
	}
	
	/// <summary>
	/// Runs on the partner whose collider was made a trigger on arrival. Once Cthulhu leaves it,
	/// both pads turn solid again and this pad stays disabled for a HoldOn delay of 1.
	/// </summary>
	void OnTriggerExit (Collider col){
		broCol.isTrigger = false;
		bCol.isTrigger = false;
		bCol.enabled = false;
		new HoldOn(1, OnEnableMyCol);
	}
	
	void OnEnableMyCol () {
		bCol.enabled = true;
	}
	
	void OnCollisionEnter (Collision col) {
		Debug.Log ("COL "+col.gameObject.name);
		if(col.gameObject.layer==LayerMask.NameToLayer("cthulhu")){
			bCol.enabled = false;
			// The partner becomes a trigger so Cthulhu can land inside it without a collision
			// sending him back.
			broCol.isTrigger = true;		
			horror.SetActive(false);
			normal.SetActive(false);
			if(LevelData.CthuluInstance.mode==Cthulhu.MODE_NORMAL){
				normal.SetActive(true);
				LevelData.CthuluInstance.normal.gameObject.SetActive(false);
			} else {
				horror.SetActive(true);
				LevelData.CthuluInstance.horror.gameObject.SetActive(false);
			}
			LevelData.CthuluInstance.teleport.gameObject.SetActive(true);
			Invoke("TeleportCthulhu", 0.5f);			
			bro.gameObject.SetActive(true);			
			Audio.GetInstance().audioManager.Play("sfx_teleport_enter");
			LevelData.game_pause=true;
		}
	}
	
	void TeleportCthulhu(){		
		LevelData.Cthulu.position = bro.position;		
		if(bro.GetComponent<Teleport>().initiWithBubbles){
			LevelData.CthuluInstance.bubbles.particles.Play();
		} else {
			LevelData.CthuluInstance.bubbles.particles.Stop();	
		}
		Audio.GetInstance().audioManager.Play("sfx_teleport_arrive");
		teleAnima.SetBool("out", true);
		Invoke("OnFinishOut", 0.05f);
		Invoke("OnFinishWhitening", 0.5f);
	}
	
	void OnFinishOut(){
		teleAnima.SetBool("out", false);
	}
	
	void OnFinishWhitening () {
		LevelData.game_pause=false;
		new HoldOn (0.5f, activateColliders);
		LevelData.CthuluInstance.teleport.gameObject.SetActive(false);
		if(LevelData.CthuluInstance.mode==Cthulhu.MODE_NORMAL) {
			LevelData.CthuluInstance.normal.gameObject.SetActive(true);
		} else {
			LevelData.CthuluInstance.horror.gameObject.SetActive(true);
		}
	}
	
	void activateColliders(){
		bCol.enabled = true;
	}
	
}
