/*
 * Throws back, zaps and damages the character on contact, and checks its columns every half
 * second. Once four of them are gone or have AddRigid false, it drops its collider, becomes a
 * DestroyableGroupBox and switches off its electricity.
 */
using UnityEngine;

public class Castle : MonoBehaviour {
	
	public Transform [] columns;
	
	private GameObject electricity;
	private GameObject bolt;
	
	// Use this for initialization
	void Start () {
		electricity=this.transform.Find("Electricity").gameObject;
		bolt=electricity.transform.Find("bolt").gameObject;
		InvokeRepeating("CheckColumns",.5f,.5f);
	}
	
	void OnCollisionEnter (Collision col){
		if (col.gameObject.layer==LayerMask.NameToLayer("cthulhu")){
			Vector3 force=Vector3.zero;
			LevelData.Cthulu.gameObject.rigidbody.mass = 500f; 
			// With mass forced to 500, the push is -3000 × 500 = -1,500,000 along x on every hit.
			force.x = -3000f * LevelData.Cthulu.gameObject.rigidbody.mass;
			LevelData.Cthulu.gameObject.rigidbody.AddForce(force);
			
			GameObject objA = (GameObject) Instantiate (bolt);
			
			objA.transform.position =LevelData.Cthulu.position;
			objA.transform.parent = LevelData.Cthulu.parent;
			objA.SetActive (true);
			
			LevelData.CthuluInstance.TakeDamage (10);
		}
	}
	
	void CheckColumns(){
		int count=0;

		for(int i=0;i<columns.Length;i++){
			if(columns[i]==null){
				count++;

			}else{
				if(!columns[i].GetComponent<DestroyableGroupBox>().AddRigid){
					count++;
				}
			}
		}
		
		
		// Exactly four qualifying columns are needed, counting destroyed (null) entries and those
		// whose AddRigid is false alike.
		if(count==4){
			CancelInvoke("CheckColumns");
			GameObject.Destroy(this.transform.GetComponent<BoxCollider>());
			this.gameObject.AddComponent<DestroyableGroupBox>();
			electricity.SetActive(false);
		}
	}
	
}
