/*
 * Adds a trigger box of the given size at Start. The first object on the "cthulhu" layer to enter
 * it spawns goToSpawn at this position and shows a plane warning. After launchDelay seconds the
 * plane fires, and the spawner is removed if autoDestroy is set.
 */
using UnityEngine;

public class GoSpawner : MonoBehaviour {
	
	public bool drawTrigger = true;
	public Color triggerColor = Color.red;
	public Vector3 size = new Vector3(10, 10, 10);
	
	public GameObject goToSpawn;
	public bool autoDestroy = true;
	public float launchDelay = 2;
	
	private PlaneEnemy planeEnemy;
	private bool spawned;
		
	private BoxCollider col;
	private int chucruLayer;
	
	void Start () {
		col = gameObject.AddComponent<BoxCollider>();
		col.size = size;
		col.isTrigger = true;
		chucruLayer = LayerMask.NameToLayer("cthulhu");
	}	
	
	void OnDrawGizmos() {
		if(drawTrigger) {
			Gizmos.color = triggerColor;
			Gizmos.DrawWireCube(transform.position, size);	
		}
	}
	
	void OnTriggerEnter(Collider other) {
		// spawned stops later entries from creating a second copy, even when the spawner is not
		// destroyed.
		if(other.gameObject.layer == chucruLayer && !spawned){
			Debug.Log("LAUNCH");
			spawned = true;
			GameObject go = Instantiate(goToSpawn) as GameObject;
			go.transform.position = transform.position;
			planeEnemy = go.GetComponent<PlaneEnemy>();
			// planeEnemy is kept so that LaunchPlane can fire this copy once the delay ends.
			Invoke("LaunchPlane", launchDelay);
			
			Debug.Log("GUI "+LevelData.gui);
			Debug.Log("GO "+go);
			LevelData.gui.PlaneAttackWarning(go.transform.position, launchDelay);
		}
	}

	void LaunchPlane () {
		planeEnemy.Shoot();
		if(autoDestroy) {
			Destroy(gameObject);
		}
	}
}
