/*
 * Builds the layout screen's copy of the theater deck and item lists from either the player's own
 * data or a friend's data in the shared user status. Any missing list is replaced by a one-entry
 * list holding a dummy asset, so index 0 is always usable. Each item then gets isBuy derived from
 * isOpen before isOpen may be forced to true.
 */
using UnityEngine;
using System.Collections.Generic;

public class LayoutLocalUserStatus
{
	public LayoutTheatreDeckData theatreDeck;
	public List<AvatarData> stageList;
	public List<AvatarData> floorList;
	public List<AvatarData> wallList;
	public List<AvatarData> chairList;
	public List<AvatarData> interiorList;
	public List<AvatarSeriesData> seriesDataList;

	public void Load( bool isFriend_ )
	{
		// レベル情報再読み込み
		theatreDeck					= new LayoutTheatreDeckData();
		// The deck starts empty and is only filled when the shared deck exists.
		if( Singleton<UserStatus>.GetInstance().theatreDeck != null )
		{
			theatreDeck.Setting( Singleton<UserStatus>.GetInstance().theatreDeck, isFriend_ );
		}

		if( !isFriend_ )
		{
			// Only the list reference is copied, so the flag changes made at the end of Load also
			// change the items held by the shared user status.
			stageList					= Singleton<UserStatus>.GetInstance().stageList;
		}
		else
		{
			stageList					= Singleton<UserStatus>.GetInstance().friendStageList;
		}
		if( stageList == null )
		{
			stageList					= new List<AvatarData>();

			// ダミー情報を作成
			AvatarData avator			= new AvatarData();
			avator.assetName			= "dummy_a_1001";
			stageList.Add( avator );
		}

		if( !isFriend_ )
		{
			floorList					= Singleton<UserStatus>.GetInstance().floorList;
		}
		else
		{
			floorList					= Singleton<UserStatus>.GetInstance().friendFloorList;
		}
		if( floorList == null )
		{
			floorList					= new List<AvatarData>();

			// ダミー情報を作成
			AvatarData avator			= new AvatarData();
			avator.assetName			= "dummy_a_3001";
			floorList.Add( avator );
		}

		if( !isFriend_ )
		{
			wallList					= Singleton<UserStatus>.GetInstance().wallList;
		}
		else
		{
			wallList					= Singleton<UserStatus>.GetInstance().friendWallList;
		}
		if( wallList == null )
		{
			wallList					= new List<AvatarData>();

			// ダミー情報を作成
			AvatarData avator			= new AvatarData();
			avator.assetName			= "dummy_a_2001";
			wallList.Add( avator );
		}

		if( !isFriend_ )
		{
			chairList					= Singleton<UserStatus>.GetInstance().chairList;
		}
		else
		{
			chairList					= Singleton<UserStatus>.GetInstance().friendChairList;
		}
		if( chairList == null )
		{
			chairList					= new List<AvatarData>();

			// ダミー情報を作成
			AvatarData avator			= new AvatarData();
			avator.assetName			= "dummy_a_4001";
			chairList.Add( avator );
		}

		if( !isFriend_ )
		{
			interiorList				= Singleton<UserStatus>.GetInstance().interiorList;
		}
		else
		{
			interiorList				= Singleton<UserStatus>.GetInstance().friendInteriorList;
		}
		if( interiorList == null )
		{
			interiorList				= new List<AvatarData>();

			// ダミー情報を作成
			AvatarData avator			= new AvatarData();
			avator.assetName			= "dummy_a_5001";
			interiorList.Add( avator );
		}

		// seriesDataList has no fallback and may be null.
		seriesDataList					= Singleton<UserStatus>.GetInstance().seriesDataList;

		foreach( AvatarData avator in stageList )
		{
			// isBuy is read from isOpen before isOpen changes. An item with isOpen false and no
			// unlockText ends with isBuy true and isOpen true; when unlockText is set, isOpen
			// stays as it was.
			avator.isBuy				= !avator.isOpen;
			if( avator.unlockText == null )
			{
				avator.isOpen			= true;
			}
		}

		foreach( AvatarData avator in wallList )
		{
			avator.isBuy				= !avator.isOpen;
			if( avator.unlockText == null )
			{
				avator.isOpen			= true;
			}
		}

		foreach( AvatarData avator in floorList )
		{
			avator.isBuy				= !avator.isOpen;
			if( avator.unlockText == null )
			{
				avator.isOpen			= true;
			}
		}

		foreach( AvatarData avator in chairList )
		{
			avator.isBuy				= !avator.isOpen;
			if( avator.unlockText == null )
			{
				avator.isOpen			= true;
			}
		}

		foreach( AvatarData avator in interiorList )
		{
			avator.isBuy				= !avator.isOpen;
			if( avator.unlockText == null )
			{
				avator.isOpen			= true;
			}
		}
	}
}
