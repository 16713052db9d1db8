/*
 * Launches a batch of pooled stars from a point using random impulse explosions, spreading them by
 * flipping the sign of the x and z offsets between stars.
 */
using UnityEngine;
using System;

public class StarsRain : MonoBehaviour 
{
	public float minPower;
	public float maxPower;
	public float yModifier;
	public float xModifier;
	public float zModifier;
	public float radius;
	private Pool pool;
	
	void Awake()
	{
		pool = GetComponent<Pool>();
	}
	
	
	public void CreateStars(Vector3 pos, int count)
	{
		// Each call randomly keeps or flips the offset signs, so the spread side varies between
		// batches; the field values carry over to the next call.
		xModifier = ToggleModifier(xModifier, true);
		zModifier = ToggleModifier(zModifier, true);
		GameObject[] gos = pool.GetNext(pos, count);
		for(int i = 0; i < gos.Length; i++)
		{
			if(gos[i] && gos[i].rigidbody)
			{
				var power = UnityEngine.Random.Range(minPower, maxPower);
				var explosionPos = new Vector3(UnityEngine.Random.Range(pos.x, pos.x + xModifier), pos.y - yModifier, UnityEngine.Random.Range(pos.z, pos.z + zModifier));
				// The integer overload of Random.Range excludes its maximum, so the upwards
				// modifier is 0 or 1.
				gos[i].rigidbody.AddExplosionForce(power, explosionPos, radius, UnityEngine.Random.Range(0, 2), ForceMode.Impulse);
				xModifier = ToggleModifier(xModifier);
				zModifier = ToggleModifier(zModifier);
			}
		}
	}
	private float ToggleModifier(float modifier)
	{
		return ToggleModifier(modifier, false);
	}
	
	private float ToggleModifier(float modifier, bool randomize)
	{
		int negationValue = -1;
		// Integer roll 0 to 9: only 6 to 9 keep the sign, a 40% chance, otherwise it flips.
		if(randomize && UnityEngine.Random.Range(0, 10) > 5){
			negationValue = 1;
		}
		return modifier * negationValue * 1;
	}
}
