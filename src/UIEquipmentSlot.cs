using UnityEngine;

/// <summary>
/// Item slot that mimics the item slot seen on the equipment screen.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	// Item slot doesn't actually store anything. It just pulls data from the equipment.
	protected override InvGameItem observedItem
	{
		// With no equipment assigned, the slot reads as empty.
		get { return (equipment != null) ? equipment.GetItem(slot) : null; }
	}

	// Replace or remove the specified item and return the replaced item
	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no equipment, nothing is stored and the offered item comes back unchanged.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
