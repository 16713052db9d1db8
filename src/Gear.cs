using UnityEngine;

/// <summary>
/// One saved gear slot: the hat's name and its state, "empty", "blocked", "ocupied" (owned) or
/// "putted" (worn).
/// </summary>
public class Gear {

	public string name;
	public string type;

	public Gear(string name, string type) {
		this.name = name;
		this.type = type;
	}
}
