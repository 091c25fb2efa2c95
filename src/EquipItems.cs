using UnityEngine;

/// <summary>
/// This script attaches the desired items to the player. It's meant for testing purposes and
/// should be attached to the player, alongside the InvEquipment script.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour { public int[] itemIDs;

	/// <summary>
	/// Equips each listed ID once, then removes this component, so it acts only at start.
	/// </summary>
	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			// Save repeated AddComponent calls, if possible
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			// Random.Range with ints excludes the upper bound, so quality is 0 to 11.
			int rarity = 12;

			// Attach each item
			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];
				InvBaseItem item = InvDatabase.FindByID(itemID);

				if (item != null)
				{
					InvGameItem gi = new InvGameItem(itemID, item);
					gi.quality = (InvGameItem.Quality)Random.Range(0, rarity);
					gi.itemLevel = NGUITools.RandomRange(item.minItemLevel, item.maxItemLevel);
					eq.Equip(gi);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + itemID);
			}
		}
		Destroy(this);
	}
}
