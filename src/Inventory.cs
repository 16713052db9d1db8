using UnityEngine;

/// <summary>
/// One saved inventory slot: the item's name ("empty" and "blocked" mark free and locked slots)
/// and how many of it are held.
/// </summary>
public class Inventory {

	public string name;
	public int value;

	public Inventory(string name, int value) {
		this.name = name;
		this.value = value;
	}
}
