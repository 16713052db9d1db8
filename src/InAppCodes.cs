/*
 * Maps store product IDs to the number of chaos stars each grants; an ID that matches none of the
 * three chests yields 1.
 */
using UnityEngine;

public class InAppCodes {

	public static string large_stars_chest = "large_stars_chest_cthulhu";
	public static string medium_stars_chest = "medium_stars_chest_cthulhu";
	public static string small_stars_chest = "small_stars_chest_cthulhu";
	/// <summary>
	/// Holds the three product IDs in large, medium, small order.
	/// </summary>
	public static string[] allProducts = {large_stars_chest, medium_stars_chest, small_stars_chest};

	public static int getChaosStarsByProductId(string pid)
	{
		if (pid == large_stars_chest) return 1000000;
		if (pid == medium_stars_chest) return 200000;
		if (pid == small_stars_chest) return 20000;



		return 1;
	}
}
