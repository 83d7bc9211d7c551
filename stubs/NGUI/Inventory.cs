// Stand-in for NGUI's example inventory (no NGUI here): item database, game items and an equipment that really holds what is equipped.
using System.Collections.Generic;
using UnityEngine;

public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket, _LastDoNotUse }

	public int id16;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary, _LastDoNotUse }

	public int id;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	public InvBaseItem baseItem;

	public InvGameItem(int id, InvBaseItem bi) { this.id = id; baseItem = bi; }
}

public class InvDatabase : MonoBehaviour
{
	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	// Every database in the scene.
	public static InvDatabase[] list { get { return FindObjectsOfType<InvDatabase>(); } }

	// An item id is the database id in the high 16 bits and the item's id16 in the low ones.
	public static InvBaseItem FindByID(int id)
	{
		int dbID = id >> 16, itemID = id & 0xFFFF;
		foreach (InvDatabase db in list)
			if (db.databaseID == dbID)
				foreach (InvBaseItem item in db.items)
					if (item.id16 == itemID) return item;
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems;

	// Puts the item in its base item's slot; returns what was there.
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null) return item;
		return Replace(item.baseItem.slot, item);
	}

	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None || slot == InvBaseItem.Slot._LastDoNotUse) return item;
		if (item != null && item.baseItem != null && item.baseItem.slot != slot) return item;
		if (mItems == null) mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];
		int i = (int)slot - 1;
		InvGameItem prev = mItems[i];
		mItems[i] = item;
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		int i = (int)slot - 1;
		return mItems != null && i >= 0 && i < mItems.Length ? mItems[i] : null;
	}
}

// The slot's item comes from a subclass (UIEquipmentSlot reads it from an InvEquipment).
public abstract class UIItemSlot : MonoBehaviour
{
	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);
}
