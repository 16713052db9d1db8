using UnityEngine;

/// <summary>
/// Puts a picked-up trophy into the saved data and the HUD. Cthulhu adds it to himself and sets
/// both fields.
/// </summary>
public class InventoryApplier : MonoBehaviour {

	public Cthulhu cthulhu;
	public GameGUI gui;

	public void SetTrophyInfo(string trophyName) {
		switch (trophyName) {
		case "silver_key":
			GameData.instance.silverKey++;
			gui.SetSilverKeyAmount(GameData.instance.silverKey);
			break;
		case "horror_in_clay":
			GameData.instance.horrorInClay++;
			gui.SetHorrorInClayAmount(GameData.instance.horrorInClay);
			break;
		case "migoKeystone":
			// Counted by Cthulhu himself.
			break;
		default:
			gui.AddNewInventoryItem(trophyName);
			break;
		}
	}
}
