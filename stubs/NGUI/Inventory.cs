// Stand-in for the NGUI 2.x UI library's inventory example classes (no engine or NGUI on this machine).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An item kind as listed in a database.
/// </summary>
[Serializable]
public class InvBaseItem
{
	public enum Slot
	{
		None,
		Weapon,
		Shield,
		Body,
		Shoulder,
		Bracers,
		Boots,
		Trinket,
	}

	public int id16 = 0;
	public string name = "New Item";
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

/// <summary>
/// One owned copy of a base item, with its own quality and level.
/// </summary>
[Serializable]
public class InvGameItem
{
	public enum Quality
	{
		Broken,
		Cursed,
		Damaged,
		Worn,
		Sturdy,
		Polished,
		Improved,
		Crafted,
		Superior,
		Enchanted,
		Magical,
		Legendary,
	}

	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	int mBaseItemID;
	InvBaseItem mBaseItem;

	public InvGameItem (int id, InvBaseItem bi)
	{
		mBaseItemID = id;
		mBaseItem = bi;
	}

	public InvBaseItem baseItem
	{
		get
		{
			if (mBaseItem == null) mBaseItem = InvDatabase.FindByID(mBaseItemID);
			return mBaseItem;
		}
	}
}

/// <summary>
/// A list of base items. Every enabled database is listed in InvDatabase.list.
/// </summary>
public class InvDatabase : MonoBehaviour
{
	static List<InvDatabase> mActive = new List<InvDatabase>();

	public int databaseID = 0;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	static public InvDatabase[] list { get { return mActive.ToArray(); } }

	void OnEnable () { if (!mActive.Contains(this)) mActive.Add(this); }

	void OnDisable () { mActive.Remove(this); }

	/// <summary>
	/// Finds an item by its 32-bit id: the database id in the high 16 bits, the item's id16 in the
	/// low 16 bits. Null if no enabled database has it.
	/// </summary>
	static public InvBaseItem FindByID (int id32)
	{
		int dbID = id32 >> 16;
		int id16 = id32 & 0xFFFF;

		for (int i = 0; i < mActive.Count; ++i)
		{
			InvDatabase db = mActive[i];
			if (db.databaseID != dbID) continue;

			for (int b = 0; b < db.items.Count; ++b)
			{
				InvBaseItem item = db.items[b];
				if (item != null && item.id16 == id16) return item;
			}
			return null;
		}
		return null;
	}
}

/// <summary>
/// What a character wears: one item per slot.
/// </summary>
public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[Enum.GetValues(typeof(InvBaseItem.Slot)).Length];

	/// <summary>
	/// Puts the item in its base item's slot and returns what was there. An item without a base item
	/// or slot is returned unchanged.
	/// </summary>
	public InvGameItem Equip (InvGameItem item)
	{
		if (item == null) return null;
		InvBaseItem bi = item.baseItem;

		if (bi == null)
		{
			Debug.LogWarning("Can't equip an item without a base item");
			return item;
		}
		return Replace(bi.slot, item);
	}

	/// <summary>
	/// Puts the item (or nothing) in the slot and returns what was there. An item that doesn't
	/// belong to the slot is returned unchanged.
	/// </summary>
	public InvGameItem Replace (InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None) return item;
		InvBaseItem bi = (item != null) ? item.baseItem : null;
		if (bi != null && bi.slot != slot) return item;

		InvGameItem prev = mItems[(int)slot];
		mItems[(int)slot] = item;
		return prev;
	}

	public InvGameItem GetItem (InvBaseItem.Slot slot)
	{
		return (slot == InvBaseItem.Slot.None) ? null : mItems[(int)slot];
	}
}

/// <summary>
/// A grid of item slots (a bag).
/// </summary>
public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;
	public int maxRows = 4;
	public int maxColumns = 4;

	List<InvGameItem> mItems = new List<InvGameItem>();

	/// <summary>
	/// One entry per slot, grown to maxItemCount; empty slots hold null.
	/// </summary>
	public List<InvGameItem> items
	{
		get
		{
			while (mItems.Count < maxItemCount) mItems.Add(null);
			return mItems;
		}
	}

	public InvGameItem GetItem (int slot)
	{
		return (slot >= 0 && slot < items.Count) ? mItems[slot] : null;
	}

	/// <summary>
	/// Puts the item (or nothing) in the slot and returns what was there. Outside the storage the
	/// item comes back unchanged.
	/// </summary>
	public InvGameItem Replace (int slot, InvGameItem item)
	{
		if (slot < 0 || slot >= maxItemCount) return item;
		InvGameItem prev = items[slot];
		mItems[slot] = item;
		return prev;
	}
}

/// <summary>
/// A clickable slot showing one item. Clicking picks the item up; clicking another slot drops it
/// there and picks up what that slot held.
/// </summary>
public abstract class UIItemSlot : MonoBehaviour
{
	public UILabel label;

	static InvGameItem mDraggedItem;

	protected abstract InvGameItem observedItem { get; }

	/// <summary>
	/// Puts item in the slot and returns what the slot gives back.
	/// </summary>
	protected abstract InvGameItem Replace (InvGameItem item);

	protected void OnClick ()
	{
		if (mDraggedItem != null)
		{
			mDraggedItem = Replace(mDraggedItem);
		}
		else if (observedItem != null)
		{
			mDraggedItem = Replace(null);
		}
	}

	protected void Update ()
	{
		if (label == null) return;
		InvGameItem item = observedItem;
		InvBaseItem bi = (item != null) ? item.baseItem : null;
		label.text = (bi != null) ? bi.name : "";
	}
}
