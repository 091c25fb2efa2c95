/// <summary>
/// One theatre decoration (stage, wall, floor, chair or interior piece) with the player's state of
/// it, as theatre_avatar/get_avatar_list answers it.
/// </summary>
public class AvatarData
{
	public enum INTERIOR_PLACE
	{
		INTERIOR_PLACE_0 = 0,	// ステージ
		INTERIOR_PLACE_1,		// 壁紙
		INTERIOR_PLACE_2,		// 床
		INTERIOR_PLACE_3,		// 椅子
		INTERIOR_PLACE_4,		// 内装
		INTERIOR_WALL,			// 内装 (壁に置く)
		INTERIOR_FLOOR,			// 内装 (床に置く)
	}

	public enum UNLOCK_ID
	{
		NONE = 0,
	}

	public enum EFFECT_ID
	{
		NONE = 0,
	}

	/// <summary>
	/// The theatre deck counts four series.
	/// </summary>
	public enum SERIES_ID
	{
		SERIES_A = 0,
		SERIES_B,
		SERIES_C,
		SERIES_D,
	}

	public int id;
	public int idx;						// 一覧の中の位置 (画面が付ける)
	public string name;
	public int price;					// 正はEP、負は石
	public string assetName;
	public INTERIOR_PLACE interiorPlace;
	public int num;						// 所持数
	public bool isOpen;					// 開放済み
	public bool isNew;
	public bool isSale;
	public bool isBuy;					// 購入できる
	public string unlockText;			// 開放条件 (nullなら条件なし)
	public UNLOCK_ID unlockId;
	public int unlockValue;
	public int unlockSubValue;

	public string skillName;			// nullならスキルなし
	public string skillText;
	public int skillType;
	public int skillTarget;
	public int skillValue;
	public EFFECT_ID effectId;
	public float effectBonus;

	public string seriesName;			// nullならシリーズなし
	public string seriesText;
	public int seriesType;
	public int seriesTarget;
	public int seriesValue;
	public SERIES_ID seriesId;

	public AvatarData() {}

	public AvatarData(int id_, string name_, int price_, string assetName_, INTERIOR_PLACE interiorPlace_, int num_, bool isOpen_, bool isNew_, bool isSale_,
		string unlockText_, UNLOCK_ID unlockId_, int unlockValue_, int unlockSubValue_, EFFECT_ID effectId_, float effectBonus_, SERIES_ID seriesId_)
	{
		id				= id_;
		name			= name_;
		price			= price_;
		assetName		= assetName_;
		interiorPlace	= interiorPlace_;
		num				= num_;
		isOpen			= isOpen_;
		isNew			= isNew_;
		isSale			= isSale_;
		unlockText		= unlockText_;
		unlockId		= unlockId_;
		unlockValue		= unlockValue_;
		unlockSubValue	= unlockSubValue_;
		effectId		= effectId_;
		effectBonus		= effectBonus_;
		seriesId		= seriesId_;
	}
}
