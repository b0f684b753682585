using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This example script shows you how to equip a random item on the character with each click of the mouse.
/// It also shows how to create a game item at runtime, using an index from the item database instead of a hard-coded one.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	/// <summary>
	/// Reference to the InvEquipment script.
	/// </summary>

	public InvEquipment equipment;

	/// <summary>
	/// Click to equip a random item.
	/// </summary>

	void OnClick ()
	{
		// Clicks do nothing without an equipment target or with an empty item list.
		if (equipment == null) return;
		// Only the first database's items are drawn from.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		// 50% of the items should be uncommon
		int maxQuality = 12;

		// Randomly pick an item
		int itemID = Random.Range(0, items.Count);
		// itemID is an index into this list, and it is passed on as the item's ID. Quality is
		// drawn from 0..11, since the int Random.Range excludes the upper bound.
		InvBaseItem baseItem = items[itemID];

		// Create the item
		InvGameItem item = new InvGameItem(itemID, baseItem);

		// 50% chance for it to be of higher quality
		item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);

		// Try to generate an item level for this item
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip the item on the character
		equipment.Equip(item);
	}
}
