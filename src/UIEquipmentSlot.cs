using UnityEngine;

/// <summary>
/// UIItemSlot specialization that ties into the InvEquipment system.
/// This script should be attached to each equipment slot.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot { public InvEquipment equipment; public InvBaseItem.Slot slot;

	/// <summary>
	/// Convenience function that retrieves an item from the equipment.
	/// </summary>

	protected override InvGameItem observedItem
	{
		// Without equipment the slot reads as empty.
		get { return (equipment != null) ? equipment.GetItem(slot) : null; }
	}

	/// <summary>
	/// Report all changes back to the equipment.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without equipment the same item is handed back, so nothing is taken.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
