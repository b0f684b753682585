// Stand-in for the inventory plug-in that EquipItems and EquipRandomItem use (outside code that is
// not here): a small working replacement written from those two callers.
using System.Collections.Generic;
using UnityEngine;

// An item database of the scene.
public class InvDatabase : MonoBehaviour {
    public List<InvBaseItem> items = new List<InvBaseItem>();

    // The scene's databases.
    public static InvDatabase[] list { get { return FindObjectsOfType<InvDatabase>(); } }

    // The item with that id in any database, or null.
    public static InvBaseItem FindByID(int id) {
        foreach (InvDatabase database in list) {
            foreach (InvBaseItem item in database.items) {
                if (item.id == id) return item;
            }
        }
        return null;
    }
}

// An item as the database lists it.
public class InvBaseItem {
    public enum Slot { Weapon, Shield, Body, Head, Feet }

    public int id;
    public string name;
    public Slot slot;
    public int minItemLevel = 1;
    public int maxItemLevel = 1;
}

// An item made from a database item, with its own quality and level.
public class InvGameItem {
    public enum Quality { Ruined, Broken, Worn, Plain, Sound, Fine, Good, Superior, Rare, Exquisite, Epic, Legendary }

    public int id;
    public InvBaseItem baseItem;
    public Quality quality = Quality.Plain;
    public int itemLevel = 1;

    public InvGameItem(int id, InvBaseItem baseItem) {
        this.id = id;
        this.baseItem = baseItem;
    }

    public override string ToString() {
        return baseItem.name + " (" + quality + ", level " + itemLevel + ")";
    }
}

// What a character wears, one item a slot.
public class InvEquipment : MonoBehaviour {
    public List<InvGameItem> equippedItems = new List<InvGameItem>();

    // Puts the item on in its slot, in place of the one there.
    public void Equip(InvGameItem item) {
        equippedItems.RemoveAll(worn => worn.baseItem.slot == item.baseItem.slot);
        equippedItems.Add(item);
    }
}

public static class NGUITools {
    // Both ends included.
    public static int RandomRange(int min, int max) {
        return Random.Range(min, max + 1);
    }
}
