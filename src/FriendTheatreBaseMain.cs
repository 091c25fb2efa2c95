/*
 * Builds a friend's theatre view: it activates the visitor rows, fills each seated visitor from
 * the player's visitor list, collects chair sprites and background textures, then loads stage,
 * wall, chair, floor and interior assets for one deck layout. SettingLoadFriendTheatre is the
 * entry point and must run before SetTheaterAvatorDispAll or ChangeInteriorTexture, since those
 * use the texture fields and chair pool that SettingTexture fills. The caller's callback waits in
 * m_layoutCallback until the floor texture load reports back. OpenFriendList separately requests
 * the friend list and opens the friend dialog when that request finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendTheatreBaseMain : SystemCtrlBase {
	public GameObject[]					visitorLines;
	private	UITexture					m_stageTex;
	private	UITexture					m_wallTexL;
	private	UITexture					m_wallTexR;
	private	UITexture					m_floorTex;
	/// <summary>
	/// Chair sprites from every active visitor row, ten per row in row order, passed by reference
	/// to VisitorAtlasAssetCallback with the chair asset name.
	/// </summary>
	private	ArrayList					m_visitorPool;
	/// <summary>
	/// Twelve interior slots, slot i bound to child Avator_i; ChangeInteriorTexture indexes it by
	/// place id.
	/// </summary>
	private	UITexture[]					m_interiorTex;

	private FriendGoListCtrl 			m_friendGoListDialog;

	/// <summary>
	/// Callbacks waiting for the layout to finish; filled by SetTheaterAvatorDispAll and emptied
	/// after they run.
	/// </summary>
	private List<EventDelegate>			m_layoutCallback = new List<EventDelegate>();

	private void Awake()
	{
		m_friendGoListDialog = transform.SafeFind("MenuPanel/FriendGoListDialog").GetSafeComponent<FriendGoListCtrl>();
	}

	private void SettingVisitor()
	{
		// 在席 非在席に関わらず描画
		for(int i=0;i<visitorLines.Length;i++){
			visitorLines[i].SetActive(true);
		}

		TheaterMain.VisitarLine visitarLine = new TheaterMain.VisitarLine();
		visitarLine.SettingNoActive(visitorLines);
		visitarLine.AllVisitarDispOff();

		foreach(VisitorData viData in Singleton<UserStatus>.GetInstance().visitorList){
			if(viData.visitorType != VisitorData.VISITOR_TYPE.NONE) Debug.Log("set user visitor : index = " + (viData.index - 1).ToString());
			// Visitor indexes are 1-based, so index 1 maps to slot 0 of the line's visitor array.
			VisitorMain visitorMain = visitarLine.all[viData.index - 1];
			visitorMain.gameObject.SetActive(true);
			visitorMain.Setting(viData);
		}
	}

	private void SettingTexture()
	{
		SettingVisitor();

		m_visitorPool = new ArrayList();
		int c = 0;
		for(int i=0;i<visitorLines.Length;i++){
			if(!visitorLines[i].activeSelf) continue;

			for(int j=0;j<10;j++)
				m_visitorPool.Add(visitorLines[i].transform.SafeFind("chair_" + (c+j).ToString()).GetSafeComponent<UISprite>());
			// Chair names run on across rows: the first active row uses chair_0 to chair_9, the
			// next chair_10 to chair_19; an inactive row is skipped without advancing the count.
			c += 10;
		}

		Transform t = transform.SafeFind("BackgroundPanel/Theater");
		m_stageTex	= t.SafeFind("Stage").GetSafeComponent<UITexture>();
		m_wallTexL	= t.SafeFind("WallL").GetSafeComponent<UITexture>();
		m_wallTexR	= t.SafeFind("WallR").GetSafeComponent<UITexture>();
		m_floorTex	= t.SafeFind("Floor").GetSafeComponent<UITexture>();

		m_interiorTex = new UITexture[12];
		Transform avatarParent = transform.SafeFind("MenuPanel/TheaterMain/Avator");
		for(int i=0;i<m_interiorTex.Length;i++){
			m_interiorTex[i] = avatarParent.SafeFind("Avator_"+i).GetSafeComponent<UITexture>();
		}
	}

	public void SettingLoadFriendTheatre(TheatreDeckData data_, EventDelegate.Callback cb_)
	{
		SettingTexture();

		LayoutTheatreDeckData lyt = new LayoutTheatreDeckData();
		lyt.Setting( data_, true );
		SetTheaterAvatorDispAll( lyt, cb_ );
	}

	public void ChangeInteriorTexture(int placeId_, int interiorId_){
		if(interiorId_ != -1){
			m_interiorTex[placeId_].enabled = true;
			string assetName = Singleton<UserStatus>.GetInstance().friendInteriorList[interiorId_].assetName;

			// Place 0 gets the left variant, 1 and 2 the center one, 3 the right; any other place
			// id loads the asset name unchanged.
			switch(placeId_){
					case 0:assetName += "_left";  break;
					case 1:assetName += "_center";break;
					case 2:assetName += "_center";break;
					case 3:assetName += "_right"; break;
			}
	        new TextureAssetCallBack( ref m_interiorTex[placeId_], assetName );
		}else{
			// An id of -1 empties the slot: a blank transparent texture is assigned and the widget
			// hidden.
			m_interiorTex[placeId_].mainTexture = (Texture)Resources.Load("ARPG/Menu/card_blank_transparency");
			m_interiorTex[placeId_].enabled = false;
		}
	}

	void OnFinishedSetTheaterAvatorDispAll( UITexture _tex ){
		for( int i = 0; i < m_layoutCallback.Count; i++ ){
			m_layoutCallback[i].Execute();
		}
		// Clearing after running means each stored callback fires once per layout call.
		m_layoutCallback.Clear();
	}
	
	public void SetTheaterAvatorDispAll(LayoutTheatreDeckData data_, EventDelegate.Callback cb_)
	{
		// EventDelegate.Set replaces the list contents, so only the latest callback is kept if a
		// layout is requested again before the previous one finishes.
		EventDelegate.Set( m_layoutCallback, cb_ );

		for( int i = 0; i < data_.interiorId.Length; i++ ){
			ChangeInteriorTexture( i, data_.interiorId[i] );
		}

		new TextureAssetCallBack( ref m_stageTex,	Singleton<UserStatus>.GetInstance().friendStageList[data_.stageId].assetName );
		new TextureAssetCallBack( ref m_wallTexL,	Singleton<UserStatus>.GetInstance().friendWallList[data_.wallId ].assetName + "_left" );
		new TextureAssetCallBack( ref m_wallTexR,	Singleton<UserStatus>.GetInstance().friendWallList[data_.wallId ].assetName + "_right" );
		new VisitorAtlasAssetCallback(ref m_visitorPool, Singleton<UserStatus>.GetInstance().friendChairList[data_.chairId].assetName );
		// Only the floor load carries the completion hook, so the caller's callback runs when the
		// floor texture reports back.
		new TextureAssetCallBack( ref m_floorTex,	Singleton<UserStatus>.GetInstance().friendFloorList[data_.floorId].assetName,new TextureAssetCallBack.CallBack(OnFinishedSetTheaterAvatorDispAll) );
	}

	/****
	friendListを開く
	*/
	public void OpenFriendList()
	{
		Request( RequestOrderPlayerFriends, OnFinishedRequestOrderPlayerFriends );
	}
	private void RequestOrderPlayerFriends()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerFriends(false,false,true,true);
	}
	
	private void OnFinishedRequestOrderPlayerFriends()
	{
		m_friendGoListDialog.OpenFriendGoList();
	}
}
