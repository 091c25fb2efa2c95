using UnityEngine;

/// <summary>
/// OnClick event handler for equipping a random item with a random rarity to the player.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour { public InvEquipment equipment;

	void OnClick ()
	{
		// Bail if we don't have an equipment to work with
		if (equipment == null) return;

		// Get the item list
		var items = InvDatabase.list[0].items;
		// Only the first database list is used. An empty list equips nothing.
		if (items.Count == 0) return;

		int rarity = 12;

		// Pick a random item
		int itemID = Random.Range(0, items.Count);
		var item = items[itemID];
		InvGameItem gameItem = new InvGameItem(itemID, item);
		// Int Random.Range excludes 12, so quality is 0 to 11.
		gameItem.quality = (InvGameItem.Quality)Random.Range(0, rarity);
		gameItem.itemLevel = NGUITools.RandomRange(item.minItemLevel, item.maxItemLevel);

		// Equip the game item on the armory
		equipment.Equip(gameItem);
	}
}
