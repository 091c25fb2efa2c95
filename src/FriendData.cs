/*
 * Plain fields for one friend entry plus an asset type, ID and count.
 */
using UnityEngine;

public class FriendData
{	
	// フレンド管理クラスのデータ + バディ完了時に返ってくるデータ

	public int index;
	public ulong		uid;
	public string	name;
	public string msg;
	public int assetType;
	public int assetId;
	public int	assetNum;

}
