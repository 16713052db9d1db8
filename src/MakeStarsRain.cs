/*
 * Bursts pooled chaos stars out from this object's position with random upward impulses, either
 * once with given counts or as a repeated series using the default fields.
 */
using UnityEngine;

public class MakeStarsRain : MonoBehaviour {
	public int qtySmallStars = 20;
	public int qtyBigStars = 5;
	public float force = 20;
	public int timesToExplode = 5;
	public float expDelay=.5f;
	
	private Pool bsp;
	private Pool msp;
	private int cExplotion = 1;
	
	void Start () {
		bsp = GameObject.Find ("LEVEL/LootManager/ChaosStar").GetComponent<Pool> ();
		msp = GameObject.Find ("LEVEL/LootManager/MiniChaosStar").GetComponent<Pool> ();
		
		if (bsp == null || msp == null) {
			Debug.LogError ("Error: Star Pool not fount: " + msp + " :: " + bsp);
		}
	}
	
	/// <summary>
	/// Each star gets x and z between -0.5 and 0.5 and y between 0.5 and 1, all times
	/// explosionForce; with force 20, the upward impulse lies between 10 and 20.
	/// </summary>
	public void makeItRain (int bigQty, int smallQty, float explosionForce) {
		Vector3 pos = this.transform.position;
		
		GameObject[] stars = bsp.GetNext (pos, bigQty);
		foreach (GameObject star in stars) {
			
			Vector3 starForce;
			starForce = new Vector3 ();
			starForce.x = Random.Range (-0.5f, 0.5f);
			starForce.z = Random.Range (-0.5f, 0.5f);
			starForce.y = Random.Range (0.5f, 1f);
			starForce *= explosionForce;
			star.rigidbody.AddForce (starForce, ForceMode.Impulse);
		}
		
		GameObject[] mstars = msp.GetNext (pos, smallQty);
		foreach (GameObject mstar in mstars) {
			
			Vector3 mstarForce;
			mstarForce = new Vector3 ();
			mstarForce.x = Random.Range (-0.5f, 0.5f);
			mstarForce.z = Random.Range (-0.5f, 0.5f);
			mstarForce.y = Random.Range (0.5f, 1f);
			mstarForce *= explosionForce;
			mstar.rigidbody.AddForce (mstarForce, ForceMode.Impulse);
		}
	}
	
	public void makeItRain () {
		makeItRain (qtyBigStars, qtySmallStars, force);
		
		// cExplotion counts bursts in a series: with timesToExplode 5, calls 1 to 4 hand this
		// method and expDelay to a new HoldOn, and the fifth call resets the count to 1.
		if(cExplotion < timesToExplode) {
			new HoldOn (expDelay, new HoldOnInstance.FunctionToExecute (makeItRain));
			cExplotion++;
		} else if(cExplotion == timesToExplode) {
			cExplotion = 1;
		}
	}
}
