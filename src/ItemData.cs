/*
 * Describes an item from master data together with the owned count, and derives icon asset names
 * and unit labels from the item's ID and type.
 */
using UnityEngine;

public class ItemData {
	// マスタデータ
	public enum TYPE {
		NONE = 0,
		JEWEL,		//!< 宝石
		HEAL,		//!< 体力回復など
		GACHA_TICKET,	//!< ガチャチケット
		POINT_UP,	//!< ガチャ・部室経験値増加
		STAFF,		//!< さいんもらう
		CARD_HAVE,	//!< 所持キャストUP
		TREE_KEY,	//!< 秘密の部室の鍵

		MAX,
	};

    //!< 宝石の種類用
    public enum JEWEL_MST {
        NONE = 0,
        BUY = 1001,
        FREE = 1002,
    }

    public enum TREE_KEY_ID {
        CHARA_1 = 7001,
        CHARA_2 = 7002,
        CHARA_3 = 7003,
        CHARA_4 = 7004,
        CHARA_5 = 7005,
        CHARA_6 = 7006,
        CHARA_7 = 7007,
        COMMON_1 = 7101,
        COMMON_2 = 7102,
        COMMON_3 = 7103,
    }

	/// <summary>
	/// Copies mstId, name, type, flavorText, unit, value and num into a new object; group and
	/// listUsedFlg are not copied and stay at 0 and false.
	/// </summary>
	public static ItemData Instantiate(ItemData data)
	{
		ItemData ret = new ItemData();

		ret.mstId = data.mstId;
		ret.name = data.name;
		ret.type = data.type;
		ret.flavorText = data.flavorText;
        ret.unit = data.unit;
        ret.value = data.value;
		ret.num = data.num;
		return ret;
	}

	/// <summary>
	/// mstId 3001 gives item_s_3001; the medium and large icon names below follow the same pattern.
	/// </summary>
	public static string GetFileIconS(int _mstId) { return "item_s_"+_mstId; }

	public int mstId;
	public int group; 
	public string name;
	public TYPE type;
	public bool listUsedFlg;
	public string flavorText;
    public string unit;
    public int value;
	public int num;


	public string fileIconS { get { return GetFileIconS(mstId); } }
	public string fileIconM { get { return "item_m_" + mstId; } }
	public string fileIconL { get { return "item_l_" + mstId; } }

	public string unitTitle
	{
		get
		{
			// Only HEAL and STAFF return a title; every other type, including TREE_KEY and MAX,
			// which have no case, falls through to an empty string.
			switch(type)
			{
			case TYPE.NONE:
				break;
			case TYPE.JEWEL:
				break;
			case TYPE.HEAL:
				return "ＡＰ";
			case TYPE.GACHA_TICKET:
				break;
			case TYPE.POINT_UP:
				break;
			case TYPE.STAFF:
				return "訪問回数";
			case TYPE.CARD_HAVE:
				break;
			}

			return string.Empty;
		}
	}

	public string unitValue
	{
		get
		{
			// GACHA_TICKET and CARD_HAVE share one counter suffix and STAFF has its own; every
			// other type returns an empty string.
			switch(type)
			{
			case TYPE.NONE:
				break;
			case TYPE.JEWEL:
				break;
			case TYPE.HEAL:
                return string.Empty;
			case TYPE.GACHA_TICKET:
                return "枚";
			case TYPE.POINT_UP:
				break;
			case TYPE.STAFF:
                return "回";
			case TYPE.CARD_HAVE:
                return "枚";
			}

			return string.Empty;
		}
	}
}
