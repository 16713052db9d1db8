/*
 * Spawns title-screen stars: Start fills two pools with ten inactive, randomly rotated copies of
 * the big and tiny templates, then AddStar runs every second, placing a pooled star at a random x
 * and activating it. GetStarEffect returns a fresh copy of PickupStar.
 */
using UnityEngine;

public class TitleStars : MonoBehaviour {
	
	private Transform big;
	private Transform tiny;
	private GameObject PickupStar;
	
	private int poolAmount=10;
	
	private Transform[] tinyPool;
	private Transform[] bigPool;
	
	void Start () {
		big = transform.Find("big");
		tiny = transform.Find("tiny");
		PickupStar = transform.Find("PickupStar").gameObject;
		
		tinyPool = new Transform[poolAmount];
		bigPool = new Transform[poolAmount];
		
		CreatePool(big,bigPool);
		CreatePool(tiny,tinyPool);

		InvokeRepeating("AddStar",1f,1);
	}
	
	void AddStar(){
		TitleStar ts;
		// Values 501 to 999 pick tiny, 499 of 1000; the rest pick big.
		if(Random.Range(0,1000) > 500 ){
			ts = GetNextEnabled(tinyPool).GetComponent<TitleStar>();
		}else{
			ts = GetNextEnabled(bigPool).GetComponent<TitleStar>();
		}
		// The int Range gives x from -6 to 5.
		ts.transform.localPosition = new Vector3(Random.Range(-6,6),0,0);
		ts.ActivateStar();
	}
	
	Transform GetNextEnabled(Transform[] mat){
		// Returns the first pooled star whose TitleStar component is enabled, or null when none
		// is.
		for (int i = 0; i < mat.Length;i++){
			TitleStar ts = mat[i].GetComponent<TitleStar>();
			if(ts.enabled){
				return ts.transform;
			}
		}
		return null;
	}
	
	public GameObject GetStarEffect(){
		return Instantiate(PickupStar) as GameObject;
	}
	
	void CreatePool(Transform mc,Transform[] matriz){
		for (int i = 0; i < poolAmount;i++){
			Transform random = Instantiate(mc) as Transform;
			random.parent = transform;
			random.localPosition = new Vector3(0,0,0);
			random.localEulerAngles = new Vector3(0,0,Random.Range(0,360) );
			random.gameObject.SetActive(false);
			matriz[i]=random;
		}
	}
}
