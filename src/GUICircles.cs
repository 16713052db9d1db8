/*
 * Draws each inventory slot on a child circle named circle1, circle2 and so on. It redraws after a
 * stone is added, after the pop-up unlocks a slot, and after a power-up is used.
 */
using UnityEngine;

public class GUICircles : MonoBehaviour
{
	private CIrclesPopUp popUp;

	private GameGUI gameGui;

	private void Start()
	{
		this.popUp = base.transform.Find("PopUp").GetComponent<CIrclesPopUp>();
		this.gameGui = base.transform.parent.GetComponent<GameGUI>();
		this.WriteCircles();
	}

	public void AddStone(string ptype)
	{
		GameData.instance.UpdateInventoryData(ptype, false);
		this.WriteCircles();
	}

	public void WriteCircles()
	{
		Inventory[] inventory = GameData.instance.inventory;
		for (int i = 0; i < inventory.Length; i++)
		{
			Inventory slot = inventory[i];
			// Slot i maps to child "circle(i+1)", so there must be one such child for every
			// inventory slot.
			OptionCircle circle = base.transform.Find("circle" + (i + 1)).GetComponent<OptionCircle>();
			circle.SetCircleType(slot.name);
			// Blocked and empty slots only set the circle type; filled slots also get their name
			// and value.
			if (slot.name != "blocked" && slot.name != "empty")
			{
				circle.SetActiveData(slot.name, slot.value);
			}
		}
	}

	public void OpenPopUp(string ptype)
	{
		this.popUp.ShowPopUp(ptype);
	}

	public void ExecutePowerUp(string pname, bool reduce = true)
	{
		bool potionEffect = GameComponents.effects.GetPotionEffect(pname);
		Debug.Log("execEffect " + potionEffect);
		if (potionEffect)
		{
			// With reduce false, the effect fires without using up the item.
			if (reduce)
			{
				GameData.instance.UpdateInventoryData(pname, reduce);
			}
			this.WriteCircles();
			LevelData.Cthulu.GetComponent<InventoryApplier>();
		}
	}
}
