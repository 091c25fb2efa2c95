// Rewards and costs as the server and the master rows give them: a kind (asset_type), an id and a count.
namespace AssetData
{
	/// <summary>
	/// Asset kinds. ITEM is 1 (MainQuestClearDialogController), CARD 2 (ItemShopMainBaseMain),
	/// EVENT_TICKET 17 (EventDataAccessor); the second group names the same numbers as UserStatus
	/// reads them (its comments: SYMBOL_COIN 3, GIFT_ITEM 9, AVATAR_ITEM 14, ...).
	/// </summary>
	public enum TYPE
	{
		NONE = 0,
		ITEM = 1,			// アイテム
		CARD = 2,			// カード
		GACHA = 3,			// ガチャpt
		EXP = 4,			// 経験値
		MONEY = 5,			// 夢石
		EMOTIONAL = 6,		// ☆
		FRIENDLY = 7,		// 親密度
		LOVELY = 8,			// ラブpt
		BACKSTAGE = 9,		// 差し入れ
		EVENT = 10,			// イベントポイント
		STAMINA = 11,		// AP
		TICKET = 12,		// 引換券
		PACKAGE = 13,
		AVATAR = 14,		// アバター
		FIRST_SELECT = 15,
		AGREE = 16,			// 称号
		EVENT_TICKET = 17,	// イベントチケット

		SYMBOL_COIN = GACHA,
		GACHA_POINT = GACHA,
		CARD_TRAINING_TICKET = EXP,
		ITEM_HEAL = MONEY,
		ITEM_MERG_TICKET = EMOTIONAL,
		ITEM_GACHA_TICKET = FRIENDLY,
		FRIEND_POINT = FRIENDLY,
		ITEM_JEWEL = LOVELY,
		LOVE_POINT = LOVELY,
		GIFT_ITEM = BACKSTAGE,
		ITEM_CHAR_POINT_UP = EVENT,
		COMPANION = STAMINA,
		AVATAR_ITEM = AVATAR,
	}

	/// <summary>
	/// Numbers compared with int columns: NONE with a reward row's asset_type_X, EVENT_POINT_BONUS_ITEM
	/// with AssetMst.type (the item kind after ItemData.TYPE.TREE_KEY).
	/// </summary>
	public static class AssetType
	{
		public const int NONE = (int)TYPE.NONE;
		public const int EVENT_POINT_BONUS_ITEM = 8;
	}

	/// <summary>
	/// Drop rarity of a reward (Asset.dropRarity).
	/// </summary>
	public enum RARITY
	{
		RARE = 1,
		VERYRARE = 2,
		ULTRARARE = 3,
	}

	/// <summary>
	/// One asset: kind, id and count, with the name the server sent and the icon it is shown with.
	/// </summary>
	public class Asset
	{
		public int id;
		public int assetType;
		public int assetId;
		public int assetNum;
		public string assetName;
		public int dropRarity;

		public Asset() {}

		public Asset(int _type, int _assetId, int _num)
		{
			assetType = _type;
			assetId = _assetId;
			assetNum = _num;
		}

		public Asset(int _id, TYPE _type, int _assetId, int _num, string _name)
		{
			id = _id;
			assetType = (int)_type;
			assetId = _assetId;
			assetNum = _num;
			assetName = _name;
		}

		public Asset(MasterData.UserAgree _agree)
		{
			assetType = (int)TYPE.AGREE;
			assetId = _agree.id;
			assetNum = 1;
			assetName = _agree.name;
		}

		public TYPE AssetType { get { return (TYPE)assetType; } }

		/// <summary>
		/// Small icon: cards and items by their id, the rest by the name the master data gives.
		/// </summary>
		public string fileIconS
		{
			get
			{
				switch (AssetType)
				{
				case TYPE.CARD: return "card_s_" + assetId;
				case TYPE.ITEM: return ItemData.GetFileIconS(assetId);
				}
				return Singleton<DORVELIOCmnLib>.GetInstance().GetAssetNameFromLocalMaster(AssetType, assetId);
			}
		}

		/// <summary>
		/// Unit written after the count: an item's unit from its master row, "pt" for points.
		/// </summary>
		public string unitString
		{
			get
			{
				switch (AssetType)
				{
				case TYPE.ITEM:
					MasterData.AssetMst mst = Singleton<MasterStatus>.GetInstance().GetAssetMst(assetId);
					return (mst != null && mst.unit != null) ? mst.unit : string.Empty;
				case TYPE.GACHA:
				case TYPE.EXP:
				case TYPE.EMOTIONAL:
				case TYPE.FRIENDLY:
				case TYPE.LOVELY:
				case TYPE.EVENT:
					return "pt";
				}
				return string.Empty;
			}
		}
	}
}
