/*
 * Wraps a collection tree asset master record and adds the user's matching record. It also maps
 * the record's numeric type to an icon asset name.
 */
using static MasterData;
using UnityEngine;

public class ColectionTreeAssetData : CollectionTreeAssetMst
{
	#region Enum
	public enum COLLECTION_TREE_ASSET_TYPE
	{
		NONE = 0,		// 無し
		TYPE_SE,		// 声
		SNAPSHOT,		// スナップショット
		LITTLESTORY,	// Tipsテキスト
		JACKET			// ジャケット
	}
	#endregion Enum

	#region Valiable
	private bool unlockd;
	public CollectionTreeAssetUserData user_data;
	#endregion Valiable

	#region Property
	/// <summary>
	/// Casts the inherited numeric type field to the enum without validation, so an unknown number
	/// becomes an unnamed enum value.
	/// </summary>
	private COLLECTION_TREE_ASSET_TYPE ASSET_TYPE { get { return (COLLECTION_TREE_ASSET_TYPE)this.type; } }

	/// <summary>
	///  アイコンのアセット名を取得
	/// </summary>
	public string IconAssetName
	{
		get
		{
			// Starts empty, so NONE and any type not listed in the switch yield an empty string
			// rather than null.
			string assetName = System.String.Empty;

			switch(ASSET_TYPE)
			{
			case COLLECTION_TREE_ASSET_TYPE.TYPE_SE:
				assetName = "item_voice";
				break;
			case COLLECTION_TREE_ASSET_TYPE.JACKET:
				assetName = "item_poster";
				break;
			case COLLECTION_TREE_ASSET_TYPE.LITTLESTORY:
				assetName = "item_tips";
				break;
			case COLLECTION_TREE_ASSET_TYPE.SNAPSHOT:
				assetName = "item_materials";
				break;
			}

			return assetName;
		}
	}
	#endregion Property

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ColectionTreeAssetData() : base() { }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ColectionTreeAssetData(CollectionTreeAssetMst _base) : base(_base) { }
}
