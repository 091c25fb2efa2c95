/*
 * Holds the state of one layout edit: the selected tab, the item under view, the running purchase
 * cost, and the textures, sprites and labels that preview the theater and describe an item.
 * Setting must run first; it links the parent screen and its local user status and allocates the
 * twelve-slot interior arrays. The other methods then read asset names from that status's item
 * lists and start loads by building callback objects over the target fields. Loads cover either
 * the whole deck, only the current tab's slot, or only the slots that differ from the saved deck,
 * and RenewStatus applies a purchase to the player's currencies and owned counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class LayoutCtrlPrm
{
	public enum TAB_ID
	{
		STAGE,
		WALL,
		FLOOR,
		CHAIR,
		INTERIOR
	}

	/// <summary>
	/// Chooses the slot that RenewTheaterAvatorDisp and ResetTheaterAvatorDisp touch; Init resets
	/// it to STAGE.
	/// </summary>
	public TAB_ID tab;
	public int idx;
	public int id;
	/// <summary>
	/// EP cost of the pending purchase; RenewAvatorPriceColor adds the viewed item's price to it,
	/// and RenewStatus subtracts it from the player's EP.
	/// </summary>
	public int buyPriceEp;
	public int buyPriceStone;
	public GameObject dummyFrame;

	/// <summary>
	/// Item under view; its asset name, price and texts feed RenewTheaterAvatorDisp and
	/// RenewAvatorInfoDisp.
	/// </summary>
	public AvatarData tgtData;

	public UITexture stageTex;
	public TextureAssetCallBack stageTexCb;
	public UITexture wallTexL;
	public TextureAssetCallBack wallTexLCb;
	public UITexture wallTexR;
	public TextureAssetCallBack wallTexRCb;
	public UITexture floorTex;
	public TextureAssetCallBack floorTexCb;
	public GameObject chairPrefab;
	public VisitorAtlasAssetCallback chairPrefabCb;
	public UISprite[] chairSprite;
	public UITexture[] interiorTex;
	public TextureAssetCallBack[] interiorTexCb;
	public UITexture avatorTex;
	public TextureAssetCallBack avatorTexCb;

	public UILabel priceLabel;
	public UISprite priceIcon;
	public UILabel numLabel;
	public UILabel nameLabel;
	public UILabel nameShadowLabel;
	public UILabel seriesNameLabel;
	public UILabel seriesEffectLabel;
	public UILabel seriesEffectShadowLabel;
	public UILabel setEffectLabel;
	public UILabel setEffectShadowLabel;
	public UILabel setPlaceLabel;
	public UILabel setPlaceShadowLabel;

	/// <summary>
	/// Callbacks to run once the full deck preview reports completion; the list is emptied after
	/// each run.
	/// </summary>
	private List<EventDelegate> m_layoutCallback;

	private LayoutMain m_parent;
	private LayoutLocalUserStatus m_userStatus;
	
	public void Setting( LayoutMain parent_ )
	{
		m_layoutCallback	= new List<EventDelegate>();
		m_parent			= parent_;
		m_userStatus		= parent_.m_userStatus;
		stageTex			= null;
		wallTexL			= null;
		wallTexR			= null;
		floorTex			= null;
		chairPrefab			= null;
		chairSprite			= null;
		// Twelve interior slots are allocated but left null, so each entry must be assigned before
		// ChangeInteriorTexture reads it.
		interiorTex			= new UITexture[12];
		for( int i = 0; i < 12; ++i )
		{
			interiorTex[i]	= null;
		}
		interiorTexCb		= new TextureAssetCallBack[12];
	}

	public void Init()
	{
		// Resets the tab, id and both pending prices; idx and tgtData keep their values.
		tab					= TAB_ID.STAGE;
		id					= 0;
		buyPriceEp			= 0;
		buyPriceStone		= 0;
	}

	private void OnFinishedSetTheaterAvatorDispAll( UITexture _tex )
	{
		// Runs every registered callback in order, then clears the list so each callback fires
		// once per SetTheaterAvatorDispAll.
		for ( int i = 0; i < m_layoutCallback.Count; ++i )
		{
			m_layoutCallback[i].Execute();
		}
		m_layoutCallback.Clear();
	}

	public void SetTheaterAvatorDispAll( LayoutTheatreDeckData data_, EventDelegate.Callback cb_ )
	{
		// EventDelegate.Set replaces the list's contents with this one callback, so any earlier
		// pending callback is dropped.
		EventDelegate.Set( m_layoutCallback, cb_ );

		for( int i = 0; i < data_.interiorId.Length; ++i )
		{
			ChangeInteriorTexture( i, data_.interiorId[i] );
		}

		stageTexCb			= new TextureAssetCallBack( ref stageTex, m_userStatus.stageList[data_.stageId].assetName );

		wallTexLCb			= new TextureAssetCallBack( ref wallTexL, m_userStatus.wallList[data_.wallId].assetName + "_left" );
		wallTexRCb			= new TextureAssetCallBack( ref wallTexR, m_userStatus.wallList[data_.wallId].assetName + "_right" );

		chairPrefabCb		= new VisitorAtlasAssetCallback( ref chairSprite, m_userStatus.chairList[data_.chairId].assetName );
		// The parent's visitor atlas is changed right after the chair load is started.
		m_parent.ChangeVisitorAtlas();

		// OnFinishedSetTheaterAvatorDispAll is passed only to the floor load, so the registered
		// callback is tied to that load and not to the others started above.
		floorTexCb			= new TextureAssetCallBack( ref floorTex, m_userStatus.floorList[data_.floorId].assetName, OnFinishedSetTheaterAvatorDispAll );
	}

	public void RenewTheaterAvatorDisp()
	{
		// Only the current tab's slot is reloaded from tgtData; INTERIOR changes nothing here.
		switch( tab )
		{
			case TAB_ID.STAGE:
				stageTexCb			= new TextureAssetCallBack( ref stageTex, tgtData.assetName );
				break;
			case TAB_ID.WALL:
				wallTexLCb			= new TextureAssetCallBack( ref wallTexL, tgtData.assetName + "_left" );
				wallTexRCb			= new TextureAssetCallBack( ref wallTexR, tgtData.assetName + "_right" );
				break;
			case TAB_ID.FLOOR:
				floorTexCb			= new TextureAssetCallBack( ref floorTex, tgtData.assetName );
				break;
			case TAB_ID.CHAIR:
				chairPrefabCb		= new VisitorAtlasAssetCallback( ref chairSprite, tgtData.assetName );
				break;
			case TAB_ID.INTERIOR:
				break;
		}
	}

	public void RenewStatus( LayoutMain.BuyAvator buy_ )
	{
		// The pending EP and jewel costs are subtracted from the shared player state.
		Singleton<UserStatus>.GetInstance().playerState.emotional -= buyPriceEp;
		Singleton<UserStatus>.GetInstance().playerState.jewel -= buyPriceStone;

		// 買ったアバター全てstatusに反映させる
		if( buy_.stageId != -1 )
		{
			// A bought stage, wall, floor or chair raises its owned count by one, clamped to 0..1,
			// so an item already owned stays at 1; -1 means nothing was bought in that slot.
			m_userStatus.stageList[buy_.stageId].num = Mathf.Clamp( m_userStatus.stageList[buy_.stageId].num + 1, 0, 1 );
		}
		if( buy_.wallId != -1 )
		{
			m_userStatus.wallList[buy_.wallId].num = Mathf.Clamp( m_userStatus.wallList[buy_.wallId].num + 1, 0, 1 );
		}
		if( buy_.floorId != -1 )
		{
			m_userStatus.floorList[buy_.floorId].num = Mathf.Clamp( m_userStatus.floorList[buy_.floorId].num + 1, 0, 1 );
		}
		if( buy_.chairId != -1 )
		{
			m_userStatus.chairList[buy_.chairId].num = Mathf.Clamp( m_userStatus.chairList[buy_.chairId].num + 1, 0, 1 );
		}
		for( int i = 0; i < buy_.interiorId.Length; ++i )
		{
			if( buy_.interiorId[i] == -1 )
			{
				continue;
			}
			// For interiors, position i picks the entry and the stored value is the amount added,
			// clamped to 0..8; holding 7 and adding 3 gives 8.
			m_userStatus.interiorList[i].num = Mathf.Clamp( m_userStatus.interiorList[i].num + buy_.interiorId[i], 0, 8 );
		}
	}

	public void ChangeInteriorTexture( int placeId_, int interiorId_ )
	{
		if( interiorId_ != -1 )
		{ 
			interiorTex[placeId_].enabled = true;
			string assetName	= m_userStatus.interiorList[interiorId_].assetName;

			// Places 0 and 3 get _left and _right, places 1 and 2 both get _center, and any other
			// place uses the bare name; interior 7 at place 3 loads entry 7's name plus _right.
			switch(placeId_)
			{
			case 0:
				assetName		+= "_left";
				break;
			case 1:
				assetName		+= "_center";
				break;
			case 2:
				assetName		+= "_center";
				break;
			case 3:
				assetName		+= "_right";
				break;
			}
			interiorTexCb[placeId_] = new TextureAssetCallBack( ref interiorTex[placeId_], assetName );
		}
		else
		{
			// An id of -1 empties the slot: a blank transparent card texture is set and the
			// texture is disabled.
			interiorTex[placeId_].mainTexture	= Resources.Load("ARPG/Menu/card_blank_transparency") as Texture;
			interiorTex[placeId_].enabled		= false;
		}
	}

	public void ResetTheaterAvatorDisp( LayoutTheatreDeckData oldState_ )
	{
		AvatarData avator;
		// Restores only the current tab's slot to its item in oldState_, undoing what
		// RenewTheaterAvatorDisp previewed.
		switch( tab )
		{
		case TAB_ID.STAGE:
			avator			= m_userStatus.stageList[oldState_.stageId];
			stageTexCb		= new TextureAssetCallBack( ref stageTex, avator.assetName );
			break;
		case TAB_ID.WALL:
			avator			= m_userStatus.wallList[oldState_.wallId];
			wallTexLCb		= new TextureAssetCallBack( ref wallTexL, avator.assetName + "_left" );
			wallTexRCb		= new TextureAssetCallBack( ref wallTexR, avator.assetName + "_right" );
			break;
		case TAB_ID.FLOOR:
			avator			= m_userStatus.floorList[oldState_.floorId];
			floorTexCb		= new TextureAssetCallBack( ref floorTex, avator.assetName );
			break;
		case TAB_ID.CHAIR:
			avator			= m_userStatus.chairList[oldState_.chairId];
			chairPrefabCb	= new VisitorAtlasAssetCallback( ref chairSprite, avator.assetName );
			break;
		case TAB_ID.INTERIOR:
			for( int i = 0; i < oldState_.interiorId.Length; ++i )
			{
				ChangeInteriorTexture( i, oldState_.interiorId[i] );
			}
			break;
		}
	}

	public void ResetAllTheaterAvatorDisp( LayoutTheatreDeckData cloneState_ )
	{
		LayoutTheatreDeckData initState	= m_userStatus.theatreDeck;
		// Compares the saved deck with the edited clone and reloads only the slots that differ,
		// returning the preview to the saved layout.
		if( initState.stageId != cloneState_.stageId )
		{
			stageTexCb					= new TextureAssetCallBack( ref stageTex, m_userStatus.stageList[initState.stageId].assetName );
		}
		if( initState.wallId != cloneState_.wallId )
		{
			wallTexLCb					= new TextureAssetCallBack( ref wallTexL, m_userStatus.wallList[initState.wallId].assetName + "_left" );
			wallTexRCb					= new TextureAssetCallBack( ref wallTexR, m_userStatus.wallList[initState.wallId].assetName + "_right" );
		}
		if( initState.floorId != cloneState_.floorId )
		{
			floorTexCb					= new TextureAssetCallBack( ref floorTex, m_userStatus.floorList[initState.floorId].assetName );
		}
		if( initState.chairId != cloneState_.chairId )
		{
			chairPrefabCb				= new VisitorAtlasAssetCallback( ref chairSprite, m_userStatus.chairList[initState.chairId].assetName );
		}
		for( int i = 0; i < initState.interiorId.Length; ++i )
		{
			// cloneState_.interiorId must be at least as long as the saved deck's array.
			if( initState.interiorId[i] != cloneState_.interiorId[i] )
			{
				int id						= initState.interiorId[i];
				if( id != -1 )
				{
					ChangeInteriorTexture( i, id );
				}
				else
				{
					interiorTex[i].mainTexture	= Resources.Load("ARPG/Menu/card_blank_transparency") as Texture;
					interiorTex[i].enabled		= false;
				}
			}
		}
	}

	public void RenewAvatorInfoDisp()
	{
		// The item icon loads the asset name with the icon_ prefix.
		avatorTexCb		= new TextureAssetCallBack( ref avatorTex, "icon_" + tgtData.assetName );

		if( !tgtData.isBuy )
		{
			// Items not for sale show 非売品 with the EP icon.
			priceLabel.text = "非売品";
			priceIcon.spriteName = "layout_icon_ep";
			UISpriteData size = priceIcon.GetAtlasSprite();
			// After each sprite change the icon is resized to its atlas sprite's size.
			priceIcon.width  = size.width;
			priceIcon.height = size.height;
		}
		else if( tgtData.price >= 0 )
		{
			priceLabel.text = tgtData.price.ToString();
			RenewAvatorPriceColor();
			priceIcon.spriteName = "layout_icon_ep";
			UISpriteData size = priceIcon.GetAtlasSprite();
			priceIcon.width = size.width;
			priceIcon.height = size.height;
		}
		else
		{
			// A negative price means a jewel cost shown as its absolute value, so -50 appears as
			// 50 with the jewel icon; only EP prices get the affordability color.
			priceLabel.text = Mathf.Abs(tgtData.price).ToString();
			priceIcon.spriteName = "layout_icon_jewel";
			UISpriteData size = priceIcon.GetAtlasSprite();
			priceIcon.width = size.width;
			priceIcon.height = size.height;
		}
		nameLabel.text	= tgtData.name;

		numLabel.text	= "所持数： " + tgtData.num.ToString();

		if( tgtData.skillName != null )
		{
			// skillName decides whether an effect line is shown, but the text displayed is
			// skillText.
			setEffectLabel.text	= "設置効果：" + tgtData.skillText;
		}
		else
		{
			setEffectLabel.text	= "設置効果：なし";
		}

		if( tgtData.seriesName != null )
		{
			seriesNameLabel.text		= "シリーズ：" + tgtData.seriesName;
			seriesEffectLabel.text		= tgtData.seriesText;
		}
		else
		{
			seriesNameLabel.text		= "シリーズ：なし";
			seriesEffectLabel.text		= "なし";
		}
	}

	public void RenewAvatorPriceColor()
	{
		priceLabel.color		= Color.white;
		// The label turns red when pending EP plus this price exceeds the player's EP; with 300
		// pending, a price of 200 and 450 EP, 500 > 450 gives red.
		if( buyPriceEp + tgtData.price > Singleton<UserStatus>.GetInstance().playerState.emotional )
		{
			priceLabel.color	= Color.red;
		}
	}
}
