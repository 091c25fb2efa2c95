// Stand-in for NGUI's example inventory classes (InvBaseItem, InvGameItem, InvStat, InvDatabase, InvEquipment, UIItemSlot, UIItemStorage) and UnitHUD: item data, equipping and slot bookkeeping.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InvStat
{
	public enum Identifier { Strength, Constitution, Agility, Intelligence, Damage, Crit, Armor, Health, Mana, Other }
	public enum Modifier { Added, Percent }

	public Identifier id;
	public Modifier modifier;
	public int amount;

	public static string GetName(Identifier i) { return i.ToString(); }
}

[Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket, _LastDoNotUse }

	public int id16;
	public string name;
	public string description;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public List<InvStat> stats = new List<InvStat>();
	public GameObject attachment;
	public Color color = Color.white;
	public UIAtlas iconAtlas;
	public string iconName = "";
}

[Serializable]
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary, _LastDoNotUse }

	[SerializeField] int mBaseItemID = 0;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	InvBaseItem mBaseItem;

	public InvGameItem(int id) { mBaseItemID = id; }
	public InvGameItem(int id, InvBaseItem bi) { mBaseItemID = id; mBaseItem = bi; }

	public int baseItemID { get { return mBaseItemID; } }
	public InvBaseItem baseItem { get { if (mBaseItem == null) mBaseItem = InvDatabase.FindByID(baseItemID); return mBaseItem; } }
	public string name { get { return baseItem == null ? null : quality + " " + baseItem.name; } }

	public float statMultiplier
	{
		get
		{
			// This stub starts the multiplier at 0.25, adds 0.1 per step along the Quality enum,
			// and scales it linearly by itemLevel/50. For example, Sturdy (index 4) at level 25
			// gives 0.65 × 0.5 = 0.325. NGUI's example instead takes a fixed factor for each
			// quality and a curve over item level.
			float mult = 0.25f + (int)quality * 0.1f;
			return mult * (itemLevel / 50f);
		}
	}

	public List<InvStat> CalculateStats()
	{
		List<InvStat> stats = new List<InvStat>();
		if (baseItem == null) return stats;
		float mult = statMultiplier;
		foreach (InvStat bs in baseItem.stats)
		{
			int amount = Mathf.RoundToInt(mult * bs.amount);
			if (amount == 0) continue;
			InvStat found = stats.Find(s => s.id == bs.id && s.modifier == bs.modifier);
			if (found != null) found.amount += amount;
			else stats.Add(new InvStat { id = bs.id, modifier = bs.modifier, amount = amount });
		}
		return stats;
	}
}

public class InvDatabase : MonoBehaviour
{
	static bool mIsDirty = true;
	static InvDatabase[] mList;

	public int databaseID = 0;
	public List<InvBaseItem> items = new List<InvBaseItem>();
	public UIAtlas iconAtlas;

	public static InvDatabase[] list
	{
		get
		{
			if (mIsDirty || mList == null) { mIsDirty = false; mList = FindObjectsOfType<InvDatabase>(); }
			return mList;
		}
	}

	void OnEnable() { mIsDirty = true; }
	void OnDisable() { mIsDirty = true; }

	InvBaseItem GetItem(int id16)
	{
		foreach (InvBaseItem item in items) if (item.id16 == id16) return item;
		return null;
	}

	static InvDatabase GetDatabase(int dbID)
	{
		foreach (InvDatabase db in list) if (db.databaseID == dbID) return db;
		return null;
	}

	public static InvBaseItem FindByID(int id32)
	{
		InvDatabase db = GetDatabase(id32 >> 16);
		return db != null ? db.GetItem(id32 & 0xFFFF) : null;
	}

	public static InvBaseItem FindByName(string exact)
	{
		foreach (InvDatabase db in list) foreach (InvBaseItem item in db.items) if (item.name == exact) return item;
		return null;
	}

	public static int FindItemID(InvBaseItem item)
	{
		foreach (InvDatabase db in list) if (db.items.Contains(item)) return (db.databaseID << 16) | item.id16;
		return -1;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems;
	List<MonoBehaviour> mAttachments;

	public InvGameItem[] equippedItems { get { return mItems; } }

	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		InvBaseItem baseItem = item != null ? item.baseItem : null;
		if (slot == InvBaseItem.Slot.None) { if (item != null) Debug.LogWarning("Can't equip \"" + item.name + "\" because it doesn't specify an item slot"); return item; }
		if (baseItem != null && baseItem.slot != slot) return item;
		if (mItems == null) mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];
		InvGameItem prev = mItems[(int)slot - 1];
		mItems[(int)slot - 1] = item;
		// The game's own InvAttachmentPoint (src) is reached by name: its slot field and Attach(prefab).
		if (mAttachments == null)
		{
			mAttachments = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>()) if (mb.GetType().Name == "InvAttachmentPoint") mAttachments.Add(mb);
		}
		foreach (MonoBehaviour ip in mAttachments)
		{
			Type t = ip.GetType();
			if ((InvBaseItem.Slot)t.GetField("slot").GetValue(ip) != slot) continue;
			GameObject go = (GameObject)t.GetMethod("Attach").Invoke(ip, new object[] { baseItem != null ? baseItem.attachment : null });
			if (baseItem != null && go != null)
			{
				Renderer ren = go.GetComponent<Renderer>();
				if (ren != null) ren.material.color = baseItem.color;
			}
		}
		return prev;
	}

	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null) return null;
		InvBaseItem baseItem = item.baseItem;
		if (baseItem != null) return Replace(baseItem.slot, item);
		Debug.LogWarning("Can't resolve the item ID of " + item.baseItemID);
		return item;
	}

	public InvGameItem Unequip(InvGameItem item)
	{
		if (item == null) return null;
		InvBaseItem baseItem = item.baseItem;
		return baseItem != null ? Replace(baseItem.slot, null) : item;
	}

	public InvGameItem Unequip(InvBaseItem.Slot slot) { return Replace(slot, null); }

	public bool HasEquipped(InvGameItem item)
	{
		if (mItems != null) foreach (InvGameItem i in mItems) if (i == item) return true;
		return false;
	}

	public bool HasEquipped(InvBaseItem.Slot slot)
	{
		if (mItems != null) foreach (InvGameItem i in mItems) if (i != null && i.baseItem != null && i.baseItem.slot == slot) return true;
		return false;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		if (slot == InvBaseItem.Slot.None || mItems == null) return null;
		int index = (int)slot - 1;
		return index < mItems.Length ? mItems[index] : null;
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	public UISprite icon;
	public UIWidget background;
	public UILabel label;
	public AudioClip grabSound;
	public AudioClip placeSound;
	public AudioClip errorSound;

	InvGameItem mItem;
	string mText = "";

	// The item being carried between slots (NGUI's example keeps one at a time).
	static InvGameItem mDraggedItem;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	void OnClick()
	{
		if (mDraggedItem != null) OnDrop(null);
		else if (mItem != null)
		{
			mDraggedItem = Replace(null);
			UpdateCursor();
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (mDraggedItem == null && mItem != null)
		{
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
			mDraggedItem = Replace(null);
			UpdateCursor();
		}
	}

	/// <summary>
	/// grabSound, placeSound and errorSound are never played in this stub. NGUI's example plays
	/// them when an item is picked up, when one is placed, and when a drop is refused.
	/// </summary>
	void OnDrop(GameObject go)
	{
		InvGameItem item = Replace(mDraggedItem);
		if (item == mDraggedItem) return;
		mDraggedItem = item;
		UpdateCursor();
	}

	/// <summary>
	/// UpdateCursor has an empty body here, so the carried item never shows at the cursor. NGUI's
	/// example sets its UICursor to the carried item's icon, or clears the cursor when nothing is
	/// carried.
	/// </summary>
	void UpdateCursor() { }

	void Update()
	{
		InvGameItem i = observedItem;
		if (mItem == i) return;
		mItem = i;
		InvBaseItem baseItem = i != null ? i.baseItem : null;
		if (label != null)
		{
			string itemName = i != null ? i.name : null;
			if (string.IsNullOrEmpty(mText)) mText = label.text;
			label.text = itemName ?? mText;
		}
		if (icon != null)
		{
			if (baseItem == null || baseItem.iconAtlas == null) icon.enabled = false;
			else
			{
				icon.atlas = baseItem.iconAtlas;
				icon.spriteName = baseItem.iconName;
				icon.enabled = true;
				icon.MakePixelPerfect();
			}
		}
		if (background != null) background.color = i != null ? baseItem.color : Color.white;
	}
}

public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;
	public int maxRows = 4;
	public int maxColumns = 4;
	public GameObject template;
	public UIWidget background;
	public int spacing = 128;
	public int padding = 10;

	List<InvGameItem> mItems = new List<InvGameItem>();

	public List<InvGameItem> items { get { while (mItems.Count < maxItemCount) mItems.Add(null); return mItems; } }

	public InvGameItem GetItem(int slot) { return slot < items.Count ? mItems[slot] : null; }

	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < maxItemCount)
		{
			InvGameItem prev = items[slot];
			mItems[slot] = item;
			return prev;
		}
		return item;
	}

	void Start()
	{
		if (template == null) return;
		int count = 0;
		Bounds b = new Bounds();
		for (int y = 0; y < maxRows; ++y)
		{
			for (int x = 0; x < maxColumns; ++x)
			{
				GameObject go = NGUITools.AddChild(gameObject, template);
				Transform t = go.transform;
				t.localPosition = new Vector3(padding + (x + 0.5f) * spacing, -padding - (y + 0.5f) * spacing, 0f);
				// The game's own UIStorageSlot (src) is reached by name: its storage and slot fields.
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				{
					if (mb.GetType().Name != "UIStorageSlot") continue;
					mb.GetType().GetField("storage").SetValue(mb, this);
					mb.GetType().GetField("slot").SetValue(mb, count);
				}
				b.Encapsulate(new Vector3(padding * 2f + (x + 1) * spacing, -padding * 2f - (y + 1) * spacing, 0f));
				if (++count >= maxItemCount)
				{
					if (background != null) background.transform.localScale = b.size;
					return;
				}
			}
		}
		if (background != null) background.transform.localScale = b.size;
	}
}

public class UnitHUD : MonoBehaviour
{
	public Transform target;
}
