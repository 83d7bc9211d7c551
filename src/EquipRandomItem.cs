using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Example script that creates a new random item when clicked.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// All items defined in the database
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int qualityLevels = (int)InvGameItem.Quality._LastDoNotUse;

		// Randomly pick an item
		int index = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[index];

		InvGameItem item = new InvGameItem(index, baseItem);
		item.quality = (InvGameItem.Quality)Random.Range(0, qualityLevels);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(item);
	}
}
