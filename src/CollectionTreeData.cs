/*
 * Builds per-character collection trees from master data. GetRewardList joins every asset master
 * record with the user's record by asset ID. Converter keeps only tree rows of one character and
 * files each into three maps keyed by group_id_index: an ordered state list, rows by tree index
 * and states by tree index. GetCollectionTreeDataListByCharactorID converts all rows first, and
 * only then links each state to its children, drawn-line parents and unlock parents through those
 * maps. Linking must come last because it looks up states by tree index.
 */
using UnityEngine;
using System;
using static MasterData;

using System.Collections.Generic;

public class CollectionTreeData 
{
	public CharacterData.ID group_id;
	/// <summary>
	/// All three maps share the same group_id_index keys, and Converter creates them together, so a
	/// key present in one is present in the others.
	/// </summary>
	public Dictionary<int, List< FolderTreeCellState > > folderTreeCellStateGroupHash = new Dictionary<int, List<FolderTreeCellState>>();
	public Dictionary<int, Dictionary<int, CollectionTreeMst>> mstHashList = new Dictionary<int, Dictionary<int, CollectionTreeMst>>();
	public Dictionary<int, Dictionary<int, FolderTreeCellState>> listHashList = new Dictionary<int, Dictionary<int, FolderTreeCellState>>();
	
	
	public static List<CollectionTreeData> GetCollectionTreeDataList()
	{
		
		// Returns null when the master data is not loaded, instead of returning an empty list.
		if( Singleton<MasterStatus>.GetInstance().CollectionTreeMstList == null )
		{
			return null;
		}
		if( Singleton<MasterStatus>.GetInstance().CollectionTreeAssetMst == null )
		{
			return null;
		}
		
		// Built once here and shared by every character, so the asset join is not repeated per
		// character.
		Dictionary<long,ColectionTreeAssetData> reward_data = GetRewardList();
		
		List<CollectionTreeData> ret = new List<CollectionTreeData>();
		// The loop starts at NONE, so the result also has an entry for NONE. An entry is null when
		// no tree row belongs to that ID.
		for( CharacterData.ID char_id = CharacterData.ID.NONE ; char_id < CharacterData.ID.MAX ; ++char_id )
		{
			CollectionTreeData collectionTreeData = GetCollectionTreeDataListByCharactorID( char_id, reward_data );
			ret.Add( collectionTreeData );
		}
		return ret;
	}
	public static CollectionTreeData GetCollectionTreeDataListByCharactorID( CharacterData.ID _id, Dictionary<long,ColectionTreeAssetData> reward_data = null )
	{
		if( Singleton<MasterStatus>.GetInstance().CollectionTreeMstList == null )
		{
			return null;
		}
		if( Singleton<MasterStatus>.GetInstance().CollectionTreeAssetMst == null )
		{
			return null;
		}
		if( reward_data == null ) {
			// A single-character call builds its own reward map when none is passed in.
			reward_data = GetRewardList();
		}
		
		CollectionTreeData data = new CollectionTreeData();
		foreach( CollectionTreeMst mst in Singleton<MasterStatus>.GetInstance().CollectionTreeMstList )
		{
			// Every master row is offered, and Converter drops rows whose group_id differs from
			// the requested character.
			data.Converter( _id, mst );
		}
		
		foreach( int groupid in data.folderTreeCellStateGroupHash.Keys )
		{
			
			List< FolderTreeCellState > states = data.folderTreeCellStateGroupHash[groupid];
			Dictionary<int, CollectionTreeMst> mstHash = data.mstHashList[groupid];
			Dictionary<int, FolderTreeCellState> listHash = data.listHashList[groupid];
			
			if( states != null ) {
				foreach( FolderTreeCellState state in states ) {
					// Swaps the placeholder reward, which carries only an asset ID, for the joined
					// record. If the ID has no asset record, the placeholder stays.
					if( state.reward !=null && reward_data != null && reward_data.ContainsKey( state.reward.collection_asset_mst_id ) )
					{
						state.reward = reward_data[ state.reward.collection_asset_mst_id ];
					}
					// States and rows come from the same master rows, so this lookup normally
					// succeeds. The else branch only logs.
					if( mstHash.ContainsKey( state.index )) {
						
						CollectionTreeMst mst = mstHash[state.index];
						// Zero means no link. Children are added in up, right, down order, and
						// drawn-line parents in up, left, down order.
						if( mst.line_child_up != 0 ) {
							if( listHash.ContainsKey( mst.line_child_up ) ) {
								state.childList.Add( listHash[mst.line_child_up] );
							} else {
								// A link naming a tree index absent from the group is skipped. The
								// log shows the index of the state being linked, not the missing
								// target.
								Debug.LogError( string.Format( "CollectionTreeMstがありません:{0}", state.index ) );
							}
						}
						if( mst.line_child_right != 0 ) {
							if( listHash.ContainsKey( mst.line_child_right ) ) {
								state.childList.Add( listHash[mst.line_child_right] );
							} else {
								Debug.LogError( string.Format( "CollectionTreeMstがありません:{0}", state.index ) );
							}
						}
						if( mst.line_child_down != 0 ) {
							if( listHash.ContainsKey( mst.line_child_down ) ) {
								state.childList.Add( listHash[mst.line_child_down] );
							} else {
								Debug.LogError( string.Format( "CollectionTreeMstがありません:{0}", state.index ) );
							}
						}
						
						if( mst.line_parent_up != 0 ) {
							if( listHash.ContainsKey( mst.line_parent_up ) ) {
								state.parentList.Add( listHash[mst.line_parent_up] );
							} else {
								Debug.LogError( string.Format( "CollectionTreeMstがありません:{0}", state.index ) );
							}
						}
						if( mst.line_parent_left != 0 ) {
							if( listHash.ContainsKey( mst.line_parent_left ) ) {
								state.parentList.Add( listHash[mst.line_parent_left] );
							} else {
								Debug.LogError( string.Format( "CollectionTreeMstがありません:{0}", state.index ) );
							}
						}
						if( mst.line_parent_down != 0 ) {
							if( listHash.ContainsKey( mst.line_parent_down ) ) {
								state.parentList.Add( listHash[mst.line_parent_down] );
							} else {
								Debug.LogError( string.Format( "CollectionTreeMstがありません:{0}", state.index ) );
							}
						}
						
						//解除条件用
						if( mst.parent_up != 0 ) {
							// Unlock parents come from separate fields and go into their own list,
							// so unlock conditions can differ from the lines drawn between cells.
							if( listHash.ContainsKey( mst.parent_up ) ) {
								state.parentDataList.Add( listHash[mst.parent_up] );
							} else {
								Debug.LogError( string.Format( "CollectionTreeMstがありません:{0}", state.index ) );
							}
						}
						if( mst.parent_left != 0 ) {
							if( listHash.ContainsKey( mst.parent_left ) ) {
								state.parentDataList.Add( listHash[mst.parent_left] );
							} else {
								Debug.LogError( string.Format( "CollectionTreeMstがありません:{0}", state.index ) );
							}
						}
						if( mst.parent_down != 0 ) {
							if( listHash.ContainsKey( mst.parent_down ) ) {
								state.parentDataList.Add( listHash[mst.parent_down] );
							} else {
								Debug.LogError( string.Format( "CollectionTreeMstがありません:{0}", state.index ) );
							}
						}
					} else {
						Debug.LogError( string.Format( "CollectionTreeMstがありません:{0}", state.index ) );
					}
					
				}
			}   
		}
		
		//CollectionTreeDataが生成できなかった
		if( data.folderTreeCellStateGroupHash.Count == 0 ) {
			// No row matched the character, so null is returned instead of an empty tree.
			data = null;
		}
		return data;
	}
	
	public static Dictionary<long, ColectionTreeAssetData> GetRewardList()
	{
		if( Singleton<MasterStatus>.GetInstance().CollectionTreeAssetMst == null )
		{
			return null;
		}
		
		// The user list may be null; every asset is then returned without user_data.
		Dictionary<long,CollectionTreeAssetUserData> user_collection_asset_data_list = Singleton<UserStatus>.GetInstance().GetCollectionTreeAssetUserDataList();
		Dictionary<long,ColectionTreeAssetData> ret = new Dictionary<long, ColectionTreeAssetData>();
		
		foreach( CollectionTreeAssetMst mst in Singleton<MasterStatus>.GetInstance().CollectionTreeAssetMst ) {
			ColectionTreeAssetData data = new ColectionTreeAssetData( mst );
			// The wrapper has copied the master record's asset ID, so the user list is matched on
			// that same ID.
			if( user_collection_asset_data_list != null && user_collection_asset_data_list.ContainsKey( data.collection_asset_mst_id ) ) {
				data.user_data = user_collection_asset_data_list[data.collection_asset_mst_id];
			}
			// Add throws if two master records share a collection_asset_mst_id.
			ret.Add( data.collection_asset_mst_id, data );
		} 
		
		return ret;
	}
	
	public void Converter( CharacterData.ID _id, CollectionTreeMst _mst ) 
	{
		// The character ID's integer value is compared to the row's group_id. Rows for other
		// characters leave this object untouched.
		if( ((int)_id) != _mst.group_id )
		{
			return;
		}
		
		// Set only when a row matches, so an object with no matching rows keeps the default ID.
		group_id = _id;
		List<FolderTreeCellState> states = null;
		if( !this.folderTreeCellStateGroupHash.ContainsKey( _mst.group_id_index ) ) 
		{
			states = new List<FolderTreeCellState>();
			this.folderTreeCellStateGroupHash.Add( _mst.group_id_index, states );		
		}
		else
		{
			states = this.folderTreeCellStateGroupHash[_mst.group_id_index];
		}
		
		Dictionary<int,CollectionTreeMst> mstHash = null;
		if( !this.mstHashList.ContainsKey( _mst.group_id_index ) ) 
		{
			mstHash = new Dictionary<int,CollectionTreeMst>();
			this.mstHashList.Add( _mst.group_id_index, mstHash );		
		}
		else
		{
			mstHash = this.mstHashList[_mst.group_id_index];
		}
		
		Dictionary<int,FolderTreeCellState> listHash = null;
		if( !this.listHashList.ContainsKey( _mst.group_id_index ) ) 
		{
			listHash = new Dictionary<int,FolderTreeCellState>();
			this.listHashList.Add( _mst.group_id_index, listHash );		
		}
		else
		{
			listHash = this.listHashList[_mst.group_id_index];
		}
		
		FolderTreeCellState state = ConvertMstToFolderTreeCellState( _mst );
		states.Add( state );
		// Add throws if two rows in the same group share a tree_index.
		mstHash.Add( state.index, _mst );
		listHash.Add( state.index, state );
	}
	
	public FolderTreeCellState ConvertMstToFolderTreeCellState( CollectionTreeMst _mst )
	{
		FolderTreeCellState state = new FolderTreeCellState();
		state.index = _mst.tree_index;
		// Title is built from the tree index; for example, index 12 gives "No.12".
		state.title = "No."+_mst.tree_index.ToString();
		// disp_type 0 or 2 makes a data cell, and any other value makes a connector cell.
		if( _mst.disp_type == 0 || _mst.disp_type == 2 )
		{
			state.type = FolderTreeCellState.TYPE.DATA;
		}
		else
		{
			state.type = FolderTreeCellState.TYPE.CONNECT;
		}
		// MAX stands for no parent line. When several parent lines are set, down wins over left
		// and left over up; they map to UP, RIGHT and DOWN respectively.
		state.direction = FolderTreeCellState.DIRECTION.MAX;
		if( _mst.line_parent_down != 0 )
		{
			state.direction = FolderTreeCellState.DIRECTION.UP;
		}
		else if( _mst.line_parent_left != 0 )
		{
			state.direction = FolderTreeCellState.DIRECTION.RIGHT;
		}
		else if( _mst.line_parent_up != 0 )
		{
			state.direction = FolderTreeCellState.DIRECTION.DOWN;
		}

		// ロック設定
		state.lock_type 			= (FolderTreeCellState.MAIN_LOCK_TYPE)_mst.main_lock_type;
		state.lock_value 			= _mst.main_lock_value;
		state.lock_drama_type 		= (FolderTreeCellState.DRAMA_LOCK_TYPE)_mst.drama_lock_type;
		state.lock_drama_charactor_id = _mst.drama_lock_charactor_id;
		state.lock_drama_value 		= _mst.drama_lock_num;
		state.lock_key_asset = new List<AssetData.Asset>();
		// Up to three key requirements are read, and a slot whose ID is 0 is skipped, so the list
		// can hold 0 to 3 assets.
		if( _mst.key_lock_id_1 != 0 )
		{
			AssetData.Asset asset = new AssetData.Asset();
			asset.assetType = _mst.key_lock_type_id_1;
			asset.assetId = _mst.key_lock_id_1;
			asset.assetNum = _mst.key_lock_num_1;
			state.lock_key_asset.Add( asset );
		}
		if( _mst.key_lock_id_2 != 0 )
		{
			AssetData.Asset asset = new AssetData.Asset();
			asset.assetType = _mst.key_lock_type_id_2;
			asset.assetId = _mst.key_lock_id_2;
			asset.assetNum = _mst.key_lock_num_2;
			state.lock_key_asset.Add( asset );
		}
		if( _mst.key_lock_id_3 != 0 )
		{
			AssetData.Asset asset = new AssetData.Asset();
			asset.assetType = _mst.key_lock_type_id_3;
			asset.assetId = _mst.key_lock_id_3;
			asset.assetNum = _mst.key_lock_num_3;
			state.lock_key_asset.Add( asset );
		}

		state.reward = null;
		if( _mst.collection_asset_mst_id != 0 )
		{
			// Placeholder carrying only the asset ID; the linking pass later replaces it with the
			// joined record when one exists.
			state.reward = new ColectionTreeAssetData();
			state.reward.collection_asset_mst_id = _mst.collection_asset_mst_id;
		}

		// Created empty here so the linking pass can add to them without null checks.
		state.childList = new List<FolderTreeCellState>();
		state.parentList = new List<FolderTreeCellState>();
		state.parentDataList = new List<FolderTreeCellState>();
		
		return state;
	}

}
