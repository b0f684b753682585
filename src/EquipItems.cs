using UnityEngine;

/// <summary>
/// This example script shows how to add items to a character and have the model visuals update.
/// This script can be attached to any of the items you see in the Character's avatar.
/// Left-clicking the item will equip it on the player, while right-clicking it will unequip it.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// Game item ID to be given to the player. If all goes well, this script is destroyed at startup.
	/// </summary>

	public int[] itemIDs;

	/// <summary>
	/// Equip the listed items, then destroy this script.
	/// </summary>

	void Start ()
	{
		// With no IDs nothing is equipped, but the script is still destroyed below.
		if (itemIDs != null && itemIDs.Length > 0)
		{
			// Find the "InvEquipment" script attached to, or created on this object
			InvEquipment eq = GetComponent<InvEquipment>();
			// Adds an InvEquipment if none exists, so the items have somewhere to go.
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			// 50% of the items should be uncommon
			int maxQuality = 12;

			// Loop through all equipment IDs
			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];

				// Find the item
				InvBaseItem baseItem = InvDatabase.FindByID(itemID);

				// Unknown IDs are logged and skipped; the remaining items are still equipped.
				if (baseItem != null)
				{
					// Create the item
					InvGameItem item = new InvGameItem(itemID, baseItem);

					// 50% chance for it to be of higher quality
					// Quality is drawn with the int overload of Random.Range, which excludes the upper
					// bound, giving 0..11.
					item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);

					// Try to generate an item level for this item
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

					// Equip the item
					eq.Equip(item);
				}
				else
				{
					Debug.LogWarning("Can't resolve the item ID of " + itemID);
				}
			}
		}

		// Make sure this script is destroyed or components might think it's still there
		Destroy(this);
	}
}
