/*
 * Keeps a shadow under its parent by raycasting down each frame. It places itself at the floor and
 * shrinks as the parent rises; static shadows are placed only once, in Awake.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {
	
	private Vector3 scaleIni;	
	private float disMax = 6;
	private float disIni;	
	private Transform father;
	private Vector3 myPos;
	private Vector3 myPosIni;
	private Transform t;	
	public Transform parentTr;
	public bool isStaticShadow;
	public float padding = 0.01f;
	
	void Awake () {		
		father = transform.parent;		
		disIni = GetDistanceToFloor();
		t = transform;
		myPos = t.localPosition;	
		scaleIni = t.localScale;
		myPosIni = t.localPosition;						
		if(parentTr!=null){			
			SpriteRenderer r = parentTr.GetComponent<SpriteRenderer>();
			disIni = r.sprite.rect.height/200;
		}
		PositionShadow();					
	}
	
	float GetDistanceToFloor(){
		float val = -1;
		RaycastHit hit;
		// The hit distance is divided by the parent's y scale to match localPosition units. No
		// hit, or a first hit on the cthulhu or stars layers or on bottomWall, returns -1.
		if(Physics.Raycast(father.position, Vector3.down, out hit)) {
			if(hit.transform.gameObject.layer!=LayerMask.NameToLayer("cthulhu") &&
			hit.transform.gameObject.layer!=LayerMask.NameToLayer("stars") &&
			hit.transform.name!="bottomWall") {
				val = hit.distance;
				val/=father.localScale.y;
			}
		}
		return val;
	}
	
	void Update () {		
		if(isStaticShadow) {
			return;
		}
		PositionShadow();
	}
	
	void PositionShadow () {			
		float dT = GetDistanceToFloor();
		if(dT!=-1){
			myPos = Vector3.zero;			
			myPos.y = -dT + padding;
			myPos.x = myPosIni.x;
			myPos.z = myPosIni.z;
			// Scale falls linearly from full at disIni to zero at disMax, with a floor of 20%.
			// With disIni 1 and dT 3.5, pct = 1 - 2.5/5 = 0.5.
			float pct = 1 - (dT-disIni)/(disMax-disIni);
			if(pct<.2f){ pct = .2f; }
			Vector3 scale = scaleIni*pct;
			t.localScale = scale;
			t.localPosition = myPos;
		} else {
			t.localScale = new Vector3(0, 0, 0);
		}		
	}
}
