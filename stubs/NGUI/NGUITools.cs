// Stand-in for the NGUI 2.x UI library's helper functions (no engine or NGUI on this machine).
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// A random integer from min to max, both included.
	/// </summary>
	static public int RandomRange (int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}
}
