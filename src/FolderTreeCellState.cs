/*
 * Holds one node of the tree: whether it carries data or only connects, its title, its links to
 * parent and child nodes, its line direction, its lock conditions, its reward and a ClientData
 * that ties it to a view. The view's line-greying walk reads type, direction, the first entry of
 * parentList or childList, and clientData.cellBaseMain on every node it reaches.
 */
using UnityEngine;
using System.Collections.Generic;

// 各セルのデータ
public class FolderTreeCellState
{
	//-------------------------------------
	// 種類
	public enum DIRECTION
	{
		UP,
		RIGHT,
		DOWN,

		/// <summary>
		/// Comes after the three real directions; the view's switches have no case for it, so it
		/// draws no line.
		/// </summary>
		MAX
	}
	public enum TYPE
	{
		DATA,
		/// <summary>
		/// DATA nodes end the connector walk in SettingDisableLine; CONNECT nodes are passed
		/// through.
		/// </summary>
		CONNECT,
	}
	public enum MAIN_LOCK_TYPE
	{
		NONE,
		LEVEL,
		LOVELY_LEVEL,
	}
	public enum DRAMA_LOCK_TYPE
	{
		NONE,
		NEWBIE,
		CAST,
	}

	//-------------------------------------
	// データ

	// 裏データ
	public int index;

	// 表示タイプ
	public TYPE type;

	// タイトル
	public string title;

	// 親セル情報
	public List<FolderTreeCellState> parentList;
	public List<FolderTreeCellState> parentDataList;
	public List<FolderTreeCellState> childList;

	// 方向
	public DIRECTION direction;

	// ロック情報
	public MAIN_LOCK_TYPE lock_type;
	public int lock_value;
	public DRAMA_LOCK_TYPE lock_drama_type;
	public int lock_drama_charactor_id;
	public int lock_drama_value;
	public List<AssetData.Asset> lock_key_asset;

	// 報酬
	public ColectionTreeAssetData reward;

	// クライアントデータ
	public ClientData clientData;

	/// <summary>
	/// Leaves every list and clientData null, with each enum at its first member, for example UP
	/// and DATA.
	/// </summary>
	public FolderTreeCellState(){}
	/// <summary>
	/// The lists are stored by reference, not copied. The child list comes before the parent-data
	/// list here, unlike the field order. clientData is not set, so it must be assigned before a
	/// view walks this node.
	/// </summary>
	public FolderTreeCellState(int index_,TYPE type_,string title_,List<FolderTreeCellState> parentList_,List<FolderTreeCellState> childList_,List<FolderTreeCellState> parentDataList_,DIRECTION direction_,MAIN_LOCK_TYPE lockType_,int lockValue_,DRAMA_LOCK_TYPE lockDramaType_,int lockDramaCharacterId_,int lockDramaValue_,List<AssetData.Asset> lockKeyAsset_,ColectionTreeAssetData reward_)
	{
		index = index_;
		type = type_;
		title = title_;
		parentList = parentList_;
		parentDataList = parentDataList_;
		childList = childList_;
		direction = direction_;
		lock_type = lockType_;
		lock_value = lockValue_;
		lock_drama_type = lockDramaType_;
		lock_drama_charactor_id = lockDramaCharacterId_;
		lock_drama_value = lockDramaValue_;
		lock_key_asset = lockKeyAsset_;
		reward = reward_;
	}

	//-------------------------------------

	// クライアントデータ
	public class ClientData
	{
		public FolderTreeCellBaseMain cellBaseMain;
		// データ
		public bool isOpen;
		public bool isClear;
		public bool isRewardGet;

		/// <summary>
		/// Links the node to its view and starts the open, clear and reward flags as false.
		/// </summary>
		public ClientData(FolderTreeCellBaseMain cellBaseMain_)
		{
			cellBaseMain = cellBaseMain_;
			isOpen = false;
			isClear = false;
			isRewardGet = false;
		}
	}
}
