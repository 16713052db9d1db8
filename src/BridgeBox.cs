/*
 * A bridge piece that loses energy on each HitMe call. At zero or below, it leaves an explosion
 * effect, drops building loot and destroys itself.
 */
using UnityEngine;

public class BridgeBox : MonoBehaviour {

	private BoxCollider collider;
	private float energy=20;

	public void HitMe(float pEnergy){
		// Energy starts at 20, so hits of 12 and then 8 reach 0 and destroy the box on the second
		// hit.
		energy-=pEnergy;
		if (energy<=0){
			GameObject weeDestroyed= GameComponents.effects.getEffect(Effects.Types.RANDOM_EXPLOSION);
			weeDestroyed.transform.parent = this.transform.parent;
			weeDestroyed.transform.position=this.transform.position;
			weeDestroyed.SetActive (true);
			
			LevelData.level.lootManager.GetLoot(this.transform.position, LootItem.LootSource.BUILDING);
			
			GameObject.Destroy(this.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		collider=this.gameObject.GetComponent<BoxCollider>();
		if (collider==null){
			collider=this.gameObject.AddComponent<BoxCollider>();
		}
	}

}
