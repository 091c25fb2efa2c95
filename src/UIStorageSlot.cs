using UnityEngine;

/// <summary>
/// UIItemSlot specialization that ties into the UIItemStorage system.
/// This script should be attached to each storage slot.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot { public UIItemStorage storage; public int slot;

	/// <summary>
	/// Convenience function that retrieves an item from the storage.
	/// </summary>

	protected override InvGameItem observedItem
	{
		// Without storage the slot reads as empty.
		get { return (storage != null) ? storage.GetItem(slot) : null; }
	}

	/// <summary>
	/// Report all changes back to the storage.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without storage the same item is handed back, so nothing is taken.
		return (storage != null) ? storage.Replace(slot, item) : item;
	}
}
