using UnityEngine;

/// <summary>
/// This example script shows how to show an item inside a UIEquipmentSlot.
/// You can drag another UIEquipmentSlot to this one to swap items.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// With no equipment assigned, the slot shows nothing and Replace returns the dragged item
	/// unchanged.
	/// </summary>
	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	/// <summary>
	/// Convert the dragged object into an item.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item)
	{
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
