/*
 * Builds a tree of cells under a clipped UI panel from a list of FolderTreeCellState records, and
 * animates it open. Every spawned cell is kept in m_cellMainHash under its GameObject name, so a
 * tapped button's parent name leads back to its cell and state. SettingCore places the first state
 * as the start cell; if it has children, CreateCell spawns one child and passes
 * OnFinishedCreateCell to that cell's Init, and the callback advances m_createIdx and spawns the
 * next. The OpenHorizontal and OpenVertical helpers run the same kind of chain through
 * OnFinishedCellOpenH and OnFinishedCellOpenV, and all these chains share m_createIdx,
 * m_targetList, m_startCell and m_currentBase. In the SettingAll mode each created cell also
 * enters m_checkHash, and CheckNextCreate or CheckNextOpen keep picking the next cell with
 * children until none is left, after which the list-made callback fires once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AssetData;

/// <summary>
/// FolderTreeCtrl.
/// </summary>
public class FolderTreeCtrl : SystemCtrlBase
{

//---------------------------------------------------------------------
//	variables
//---------------------------------------------------------------------

	/// <summary>フッター.</summary>
	public Transform footerBase;
	/// <summary>uirootトランスフォーム.</summary>
	public Transform UIRoot;
	/// <summary>cellの横幅.</summary>
	public float cellW;
	/// <summary>cellの縦幅.</summary>
	public float cellH;

	/// <summary>ツリーコントローラ.</summary>
	private CastTreeController m_controller;
	/// <summary>ツリーベースメイン.</summary>
	private CastTreeBaseMain m_baseMain;
	/// <summary>ツリー用ユーザーデータ.</summary>
	private CastTreeBaseMain.USER_DATA m_userData;
	/// <summary>リストを作り終わった時のコールバック.</summary>
	private EventDelegate.Callback m_listMakeCallback;

	/// <summary>uipanel.</summary>
	private UIPanel m_panel;
	/// <summary>配置offsetベース.</summary>
	private Transform m_offsetBase;
	/// <summary>cellベースプレハブ.</summary>
	private FolderTreeCellBaseMain m_cellBase;
	/// <summary>connnectベースプレハブ.</summary>
	private FolderTreeCellBaseMain m_connectBase;
	/// <summary>バックレイヤー.</summary>
	private Transform m_backLayer;
	/// <summary>開始cell.</summary>
	private FolderTreeCellBaseMain m_startCell;
	/// <summary>作るcellのリスト.</summary>
	private List<FolderTreeCellState> m_list;
	/// <summary>次の階層のステートリスト.</summary>
	private List<FolderTreeCellState> m_targetList;
	/// <summary>作るcellのリストのindex.</summary>
	private int m_createIdx;

	/// <summary>ステート情報を持たせるメインのベースハッシュ.</summary>
	private HashGeneric m_cellMainHash;

	/// <summary>開いているベース.</summary>
	private FolderTreeCellBaseMain m_currentBase;
	/// <summary>開いているベースの中のベースのリスト.</summary>
	private List<FolderTreeCellBaseMain> m_currentList;

	/// <summary>パネル移動量を調べるためのスクロールエリア.</summary>
	private UITexture m_scrollAreaTex;
	/// <summary>パネル移動量調査で見つかった4点情報.</summary>
	private PosArea m_posArea;

	/// <summary>panelをこの場所まで移動させるターゲット.</summary>
	private Transform m_cameraTarget;
	/// <summary>パネルを移動させるTween.</summary>
	private TweenParam m_cameraTween;

	/// <summary>rootのスケールサイズ補正値.</summary>
	private float m_uiRootScale;

	/// <summary>正規化データ取得作業中かどうか.</summary>
	private bool m_isAllSetting;
	/// <summary>
	/// Created only in SettingAll, and every access is guarded by m_isAllSetting. It holds cells
	/// still waiting to be expanded, keyed by GameObject name, and CheckNextCreate and
	/// CheckNextOpen drain it.
	/// </summary>
	private HashGeneric m_checkHash;
	/// <summary>
	/// Maps state titles to the GameObjects spawned by CreateCell. A title already present stops
	/// that entry, so a state reached through two parents is spawned once per SettingCore call.
	/// </summary>
	private HashGeneric m_createCellHash;
	/// <summary>
	/// GameObject name of the cell last tapped in OnTapCell. It is used to ignore a repeated tap
	/// and to hide the previous cursor; null means nothing has been selected yet.
	/// </summary>
	private string m_prevSelectName;
	private List<GameObject> m_disableLineList;

	/// <summary>仮フッター用.</summary>
	public FolderTreeCellState footerDispCellState;


	// 設定する.
	public void SettingCore( List<FolderTreeCellState> stateList_ )
	{
		// The caller's list is kept by reference. It must hold at least one entry: index 0 becomes
		// the start cell, and its childList seeds the first creation chain.
		m_list = stateList_;

		// m_userData supplies the level, drama and medal counts that SetCellInfo and SetFooterInfo
		// compare lock values against.
		m_controller = Controller<CastTreeController>();
		m_baseMain = SceneMainComponent<CastTreeBaseMain>();
		m_userData = m_baseMain.m_userData;

		m_panel = transform.GetSafeComponent<UIPanel>();

		// These child names must exist: OffsetBase under this object, BackLayer under OffsetBase,
		// the two template cells under BackLayer, and ScrollAreaTex under OffsetBase.
		m_offsetBase = transform.SafeFind( "OffsetBase" );
		m_backLayer = m_offsetBase.SafeFind( "BackLayer" );
		// CellBase and ConnectBase are templates that get cloned for DATA and CONNECT states
		// respectively.
		m_cellBase = m_backLayer.SafeFind( "CellBase" ).GetSafeComponent<FolderTreeCellBaseMain>();
		m_connectBase = m_backLayer.SafeFind( "ConnectBase" ).GetSafeComponent<FolderTreeCellBaseMain>();
		m_scrollAreaTex = m_offsetBase.SafeFind( "ScrollAreaTex" ).GetSafeComponent<UITexture>();

		// The hash is recreated on every SettingCore call, so cells from an earlier setup can no
		// longer be reached through taps or RenewAllCellInfo.
		m_cellMainHash = new HashGeneric();

		m_currentBase = null;
		m_currentList = new List<FolderTreeCellBaseMain>();

		// A fresh PosArea has all four edges at 0. Because RenewPosAreaCore only ever widens them,
		// the bounds always include the OffsetBase origin.
		m_posArea = new PosArea();

		// The TweenParam on this object drives the panel movement in the MovePanelCamera steps.
		m_cameraTween = transform.GetSafeComponent<TweenParam>();

		m_createCellHash = new HashGeneric();
		m_prevSelectName = null;

		m_disableLineList = new List<GameObject>();

		// Only the x scale is read, and it is then applied to every axis when world positions are
		// turned into local units in RenewPosArea and InitMovePanelCamera.
		m_uiRootScale = UIRoot.transform.localScale.x;

		// スタート地点を作る
		var obj = (GameObject)GameObject.Instantiate( m_cellBase.gameObject );
		// Worked example: with cellH = 100 and m_list[0].index = 3, the start cell sits at y =
		// -200. With index 1 it sits at the BackLayer origin.
		obj.transform.parent = m_backLayer;
		obj.transform.localPosition = new Vector3( 0f, -cellH * ( m_list[0].index - 1 ), 0f );
		obj.transform.localScale = Vector3.one;
		// The prefix is the hash count, which is always 0 here because the hash was just
		// recreated.
		obj.name = m_cellMainHash.Count.ToString() + "_" +  m_list[0].title; // 名前を一意にしないとハッシュに入らないよ！
		obj.SetActive( true );

		m_startCell = obj.transform.GetSafeComponent<FolderTreeCellBaseMain>();
		// ClientData ties the state to its cell, so SetCellInfo can call back into that cell for
		// disable lines and the reward display.
		m_list[0].clientData = new FolderTreeCellState.ClientData( m_startCell );
		// Registered under its GameObject name, which is the same key OnTapCell reads from the
		// tapped button's parent.
		m_cellMainHash.Add( obj.name, m_startCell );
		m_startCell.InitStartCell( m_list[0] );

		// 以下は再帰的開通ではなくただの開通
		m_currentList.Add( m_startCell );

		// アクセス用ハッシュ
		if( m_isAllSetting ){m_checkHash.Add( obj.name, m_startCell );}

		// Stays null until a horizontal open finishes or a re-tap picks a sibling.
		// InitMovePanelCamera and TermMovePanelCameraRenewPosArea both read it.
		m_cameraTarget = null;

		// ステートデータから、スタートの情報を更新
		SetCellInfo( obj, m_list[0] );
		// フッター情報更新
		SetFooterInfo( m_list[0] );

		// スタートに次のcellリストがあれば生成中を実行
		if( stateList_[0].childList.Count > 0 )
		{
			// 生成中は開放されるように、checkHashから外しておく
			if( m_isAllSetting ){m_checkHash.Remove( obj.name );}

			// 仮押し防止
			DispGuardMaskLayer( true, 1.0f / 255.0f, "OpenGuardMask" );

			// Chain state for the first child list: OnFinishedCreateCell increments m_createIdx
			// and calls CreateCell again until it reaches m_targetList.Count.
			m_createIdx = 0;
			m_targetList = stateList_[0].childList;
			// isChild_ is true whatever the first child's direction; CreateCell only reads it in
			// the RIGHT case.
			CreateCell( m_startCell.transform, m_startCell, stateList_[0].childList, true );
		}
	}

	/// <summary>
	/// すべての情報を取得する場合のセットアップ
	/// </summary>
	/// <param name="stateList_"></param>
	/// <param name="cb"></param>
	public void SettingAll( List<FolderTreeCellState> stateList_, EventDelegate.Callback cb_ )
	{
		// The flag must be set before SettingCore, which reads it while registering the start cell
		// and again when each list's last child finishes.
		m_isAllSetting = true;
		m_listMakeCallback = cb_;
		// A new hash on every call. Cells that land in it are expanded one after another once the
		// current chain ends.
		m_checkHash = new HashGeneric();
		SettingCore( stateList_ );
	}
	/// <summary>
	/// 普通の設定
	/// </summary>
	/// <param name="stateList_"></param>
	public void Setting( List<FolderTreeCellState> stateList_ )
	{
		// Turns off every m_checkHash access and the final callback. The start cell's children are
		// still created, but no deeper level is opened automatically.
		m_isAllSetting = false;
		SettingCore( stateList_ );
	}


	/// <summary>
	/// 監視枠を更新
	/// </summary>
	private void RenewPosArea( Vector3 targetPos_, Vector3 centerPos_ )
	{
		// まずの座標決定
		RenewPosAreaCore( targetPos_ );
		// 中心座標を更新
		centerPos_ /= m_uiRootScale;
		// centerPos_ goes through the same world-to-OffsetBase-local conversion as in
		// RenewPosAreaCore, and the scroll texture is then centred on it.
		centerPos_ -= m_offsetBase.transform.position / m_uiRootScale;
		m_scrollAreaTex.transform.localPosition = centerPos_;
	}
	private void RenewPosAreaCore( Vector3 targetPos_ )
	{
		// ルートサイズと現在位置から、位置を絶対指定に変更
		targetPos_ /= m_uiRootScale;
		// Worked example: with root scale 0.5, a world x of 150 and OffsetBase at world x 50, the
		// local x is 300 - 100 = 200.
		targetPos_ -= m_offsetBase.transform.position / m_uiRootScale;

		// Each cell contributes a cellW by cellH box centred on its position. The checks below
		// only ever widen the stored edges, so calling this once per cell yields their joint
		// bounds.
		float tempLeft = targetPos_.x - cellW/2;
		float tempRight = targetPos_.x + cellW/2;
		float tempTop = targetPos_.y + cellH/2;
		float tempBottom = targetPos_.y - cellH/2;

		if( m_posArea.left > tempLeft ){m_posArea.left = tempLeft;}
		if( m_posArea.right < tempRight ){m_posArea.right = tempRight;}
		if( m_posArea.top < tempTop ){m_posArea.top = tempTop;}
		if( m_posArea.bottom > tempBottom ){m_posArea.bottom = tempBottom;}

		// Worked example: cells at x 0 and 200 with cellW 100 give left -50 and right 250, so the
		// width is 300 before padding and 500 after adding 2 * cellW. The int casts truncate any
		// fraction.
		m_scrollAreaTex.width = (int)Mathf.Abs( m_posArea.right - m_posArea.left );
		m_scrollAreaTex.height = (int)Mathf.Abs( m_posArea.top - m_posArea.bottom );

		// 端にTodayが来ても対応できるよう、cellWidth, Height サイズ分だけ各部に余白を作る
		m_scrollAreaTex.width += (int)( cellW*2 );
		m_scrollAreaTex.height += (int)( cellH*2 );
	}

	/// <summary>
	/// cellの表示を更新
	/// </summary>
	private void SetCellInfo( GameObject obj_, FolderTreeCellState info_ )
	{
		// isSchedule records whether any lock applies. Without one, the method returns after the
		// lock-icon, open-flag and disable-line steps and skips the medal, reward-icon and
		// character handling.
		bool isSchedule = false;
		// These three flags start true and are only cleared by a failed check, so a cell with no
		// lock counts as passing all three.
		bool isLevel = true;
		bool isLovelyLevel = true;
		bool isDrama = true;

		// 初期化
		obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/RankTgtSpr" ).gameObject.SetActive( false );
		obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/DramaTgtSpr" ).gameObject.SetActive( false );
		// The lock icon is reset both to active and to sprite-enabled. This way the two ways of
		// hiding it below (deactivating the object, or only disabling the sprite) always start
		// from the same state.
		obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/LockIconSpr" ).gameObject.SetActive( true );
		obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/LockIconSpr" ).GetSafeComponent<UISprite>().enabled = true;
		// Three medal slots exist, MedalSpr_0 to MedalSpr_2; the medal loop fills them by position
		// in lock_key_asset.
		for( int i=0; i<3; i++ ){obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/MedalBase/MedalSpr_" + i ).gameObject.SetActive( false );}
		obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/GetEffectSpr" ).gameObject.SetActive( false );
		obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/RewardTex" ).gameObject.SetActive( false );
		obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/CharaSpr" ).gameObject.SetActive( false );

		// A LEVEL lock shows the required value on the rank badge and fails when the user's level
		// is lower. For example, level 9 against lock_value 10 leaves isLevel false.
		if( info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL )
		{
			obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/RankTgtSpr" ).gameObject.SetActive( true );
			obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/RankTgtSpr/RankTgtLabel" ).GetSafeComponent<UILabel>().text = info_.lock_value.ToString();

			if( m_userData.level < info_.lock_value ){isLevel = false;}
			isSchedule = true;
		}

		if( info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LOVELY_LEVEL )
		{
			isLovelyLevel = true;
			isSchedule = true;
		}

		// Any drama lock shows its badge. CAST and NEWBIE compare the matching user count, and any
		// other drama type leaves isDrama true.
		if( info_.lock_drama_type != FolderTreeCellState.DRAMA_LOCK_TYPE.NONE )
		{
			obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/DramaTgtSpr" ).gameObject.SetActive( true );

			switch( info_.lock_drama_type )
			{
			case FolderTreeCellState.DRAMA_LOCK_TYPE.CAST:
				if( m_userData.DramaCastNum < info_.lock_drama_value ){isDrama = false;}
				break;

			case FolderTreeCellState.DRAMA_LOCK_TYPE.NEWBIE:
				Debug.Log( "CheckNum drama newbie : " + m_userData.DramaNewbieNum + "/" + info_.lock_drama_value );
				if( m_userData.DramaNewbieNum < info_.lock_drama_value ){isDrama = false;}
				break;
			}

			isSchedule = true;
		}
			
		// 報酬が入っていたら開通
		if( info_.reward.user_data != null )
		{
			// isRewardGet is set here from reward.user_data and never cleared in this method, so
			// it stays true across later SetCellInfo calls on the same ClientData.
			info_.clientData.isRewardGet = true;
		}
		
		// A cell opens only when its own locks pass and every state in parentDataList already has
		// reward.user_data. An empty parentDataList counts as all parents obtained.
		if( isLevel && isLovelyLevel && isDrama )
		{
			// 親が開通済みである
			bool isParentGet = true;
			foreach( FolderTreeCellState tempState in info_.parentDataList )
			{
				if( tempState.reward.user_data == null )
				{
					isParentGet = false;
					break;
				}
			}
			if( isParentGet )
			{
				obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/LockIconSpr" ).gameObject.SetActive( false );

				info_.clientData.isOpen = true;
			}
			else
			{
				// Locks are met but a parent is still missing: the lock icon object stays active
				// with its sprite hidden, which differs from the open case where the whole object
				// is turned off.
				obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/LockIconSpr" ).GetSafeComponent<UISprite>().enabled = false;
			}
		}

		// 開通してないなら、ディセーブルラインを見せる
		if( info_.clientData.isOpen == false )
		{
			// A state with no parentList entries, such as the start cell, gets no disable line.
			if( info_.parentList != null && info_.parentList.Count > 0 )
			{
				info_.clientData.cellBaseMain.SettingDisableLine( true, false, info_ );
			}
		}

		if( isSchedule == false )
		{
			return;
		}

		// アセットにアイテムが起動しているならば、達成しているかどうかを判定する
		// 達成していたら、ボタンにエフェクトを表示
		if( info_.lock_key_asset != null && info_.lock_key_asset.Count > 0 )
		{
			// medalIndex follows the position in lock_key_asset and picks the slot sprite. In
			// medalNum, indexes 0 to 6 belong to CHARA_1 to CHARA_7 and 7 to 9 belong to COMMON_1
			// to COMMON_3.
			int medalIndex = 0;
			bool isCheck = true;

			foreach( AssetData.Asset tempAsset in info_.lock_key_asset )
			{
				UISprite medalSpr = obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/MedalBase/MedalSpr_" + medalIndex ).GetSafeComponent<UISprite>();
				// Only the COMMON keys swap the slot sprite; CHARA keys keep the sprite the slot
				// already has. An id outside these ten cases still activates a slot but leaves
				// isCheck unchanged.
				switch( (ItemData.TREE_KEY_ID)tempAsset.assetId )
				{
				case ItemData.TREE_KEY_ID.CHARA_1:
					if( m_userData.medalNum[0] < tempAsset.assetNum ){isCheck = false;}
					break;
				case ItemData.TREE_KEY_ID.CHARA_2:
					if( m_userData.medalNum[1] < tempAsset.assetNum ){isCheck = false;}
					break;
				case ItemData.TREE_KEY_ID.CHARA_3:
					if( m_userData.medalNum[2] < tempAsset.assetNum ){isCheck = false;}
					break;
				case ItemData.TREE_KEY_ID.CHARA_4:
					if( m_userData.medalNum[3] < tempAsset.assetNum ){isCheck = false;}
					break;
				case ItemData.TREE_KEY_ID.CHARA_5:
					if( m_userData.medalNum[4] < tempAsset.assetNum ){isCheck = false;}
					break;
				case ItemData.TREE_KEY_ID.CHARA_6:
					if( m_userData.medalNum[5] < tempAsset.assetNum ){isCheck = false;}
					break;
				case ItemData.TREE_KEY_ID.CHARA_7:
					if( m_userData.medalNum[6] < tempAsset.assetNum ){isCheck = false;}
					break;

				case ItemData.TREE_KEY_ID.COMMON_1:
					Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit( medalSpr, "collectiontree_meadl_copper" );
					if( m_userData.medalNum[7] < tempAsset.assetNum ){isCheck = false;}
					break;
				case ItemData.TREE_KEY_ID.COMMON_2:
					Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit( medalSpr, "collectiontree_medal_silver" );
					if( m_userData.medalNum[8] < tempAsset.assetNum ){isCheck = false;}
					break;
				case ItemData.TREE_KEY_ID.COMMON_3:
					Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit( medalSpr, "collectiontree_medal_gold" );
					if( m_userData.medalNum[9] < tempAsset.assetNum ){isCheck = false;}
					break;
				}

				medalSpr.gameObject.SetActive( true );
				medalIndex++;
			}

			// 開いているかチェックする
			info_.clientData.isClear = false;

			// isClear ends true in two cases: the cell is open, not yet rewarded and meets every
			// medal count (the glow effect is shown), or its reward was already obtained.
			if( info_.clientData.isOpen
				&& info_.reward.user_data == null
				&& isCheck == true )
			{
				obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/GetEffectSpr" ).gameObject.SetActive( true );
				info_.clientData.isClear = true;
			}
			else if( info_.reward.user_data != null )
			{
				info_.clientData.isClear = true;
				info_.clientData.isRewardGet = true;
			}
		}

		// 報酬情報があるならば、報酬のアイコンを開放する => フッターでも今選択しているのを丸出し
		if( info_.reward != null )
		{
			// The UITexture is passed by ref together with the icon asset name, and the texture
			// object is activated straight away.
			UITexture rewardTex = obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/RewardTex" ).GetSafeComponent<UITexture>();
			new TextureAssetCallBack( ref rewardTex, info_.reward.IconAssetName );
			rewardTex.gameObject.SetActive( true );
		}

		// 報酬を取った後だったら、キャラを表示して、ボタンを開放する
		if( info_.clientData.isRewardGet )
		{
			// cellBaseMain is the cell given to ClientData when the state was spawned, so this
			// updates the same GameObject being drawn.
			info_.clientData.cellBaseMain.SettingRewardGet();

			// The character sprite is shown only on the cell whose index IsLastGetRewardCell
			// accepts. Every call first hides it in the reset above.
			if( m_baseMain.IsLastGetRewardCell( info_.index ) )
			{
				obj_.transform.SafeFind( "CellBtnBase/CellBgSpr/CharaSpr" ).gameObject.SetActive( true );
			}
		}

	}

	/// <summary>
	/// すべてのcellの情報を再表示
	/// </summary>
	public void RenewAllCellInfo()
	{
		// Lines are cleared on every cell first, because SetCellInfo only turns a disable line on
		// and never off.
		ClearDisableLine();

		foreach( string key in m_cellMainHash.Keys )
		{
			FolderTreeCellBaseMain tempBase = m_cellMainHash.Get<FolderTreeCellBaseMain>( key );
			FolderTreeCellState tempState = tempBase.GetState();
			// Matches CreateCell, which calls SetCellInfo only for DATA states.
			if( tempState.type != FolderTreeCellState.TYPE.DATA )
			{
				continue;
			}

			SetCellInfo( tempBase.transform.gameObject, tempState );
		}
	}

	/// <summary>
	/// 線を削除
	/// </summary>
	public void ClearDisableLine()
	{
		foreach( string key in m_cellMainHash.Keys )
		{
			FolderTreeCellBaseMain tempBase = m_cellMainHash.Get<FolderTreeCellBaseMain>( key );
			tempBase.AllOffDisableLine();
		}
	}

	/// <summary>
	/// すべてのセルのクリア判定を更新
	/// </summary>
	public void CheckAllCellGetRewardEffect()
	{
		// Recomputes the clear flag from the current medal counts without touching lock icons or
		// rewards. Unlike SetCellInfo, it runs whatever the lock type and switches the effect off
		// whenever the condition fails.
		foreach( string key in m_cellMainHash.Keys )
		{
			FolderTreeCellBaseMain cellBase = m_cellMainHash.Get<FolderTreeCellBaseMain>( key );
			FolderTreeCellState cellState = cellBase.GetState();
			// Every type other than CONNECT is checked, not only DATA.
			if( cellState.type == FolderTreeCellState.TYPE.CONNECT )
			{
				continue;
			}

			// 達成しているかどうかを取得
			bool isCheck = true;

			// An empty lock_key_asset leaves isCheck true, so an open, unrewarded cell with no
			// medal requirement shows the effect.
			foreach( AssetData.Asset tempAsset in cellState.lock_key_asset )
			{
				switch( (ItemData.TREE_KEY_ID)tempAsset.assetId )
				{
					case ItemData.TREE_KEY_ID.CHARA_1:
						if( m_userData.medalNum[0] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.CHARA_2:
						if( m_userData.medalNum[1] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.CHARA_3:
						if( m_userData.medalNum[2] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.CHARA_4:
						if( m_userData.medalNum[3] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.CHARA_5:
						if( m_userData.medalNum[4] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.CHARA_6:
						if( m_userData.medalNum[5] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.CHARA_7:
						if( m_userData.medalNum[6] < tempAsset.assetNum ){isCheck = false;}
						break;

					case ItemData.TREE_KEY_ID.COMMON_1:
						if( m_userData.medalNum[7] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.COMMON_2:
						if( m_userData.medalNum[8] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.COMMON_3:
						if( m_userData.medalNum[9] < tempAsset.assetNum ){isCheck = false;}
						break;
				}
			}

			// Any cell that is closed, already rewarded or short of a medal goes to the else
			// branch and ends with isClear false.
			if( cellState.clientData.isOpen
				&& cellState.reward.user_data == null
				&& isCheck == true )
			{
				// エフェクトオン
				cellBase.gameObject.transform.SafeFind( "CellBtnBase/CellBgSpr/GetEffectSpr" ).gameObject.SetActive( true );
				cellState.clientData.isClear = true;
			}
			else
			{
				// エフェクトオフ
				cellBase.gameObject.transform.SafeFind( "CellBtnBase/CellBgSpr/GetEffectSpr" ).gameObject.SetActive( false );
				cellState.clientData.isClear = false;
			}
		}
	}

	/// <summary>
	/// 画面下側のフッターの更新
	/// </summary>
	/// <param name="info_">情報.</param>
	public void SetFooterInfo( FolderTreeCellState info_ )
	{
		// As in SetCellInfo, if there is no LEVEL, LOVELY_LEVEL or drama lock, the method returns
		// after the title and reset. Medals, the reward icon and the button state are then not
		// updated, and the button keeps the enabled default set below.
		bool isSchedule = false;

		// ステートにに特定のものを取る
		this.footerDispCellState = info_;

		footerBase.SafeFind( "CellTitleLabel" ).GetSafeComponent<UILabel>().text = info_.reward.title;

		footerBase.SafeFind( "TgtRankBaseSpr/RankIconSpr" ).gameObject.SetActive( false );
		footerBase.SafeFind( "TgtRankBaseSpr/DramaIconSpr" ).gameObject.SetActive( false );
		for( int i=0; i<3; i++ ){footerBase.SafeFind( "TgtMedalBaseSpr/MedalBase_"+i ).gameObject.SetActive( false );}
		// The decide button is reset to enabled, blue and white-labelled on every call. The final
		// block disables it again when nothing can be claimed yet.
		BoxCollider decideBtnBoxCollider = footerBase.parent.SafeFind( "DecideBtn" ).GetComponent<BoxCollider>();
		decideBtnBoxCollider.enabled = true;
		UISprite decideBtnSpr = footerBase.parent.SafeFind( "DecideBtn/ButtonImage" ).GetSafeComponent<UISprite>();
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit( decideBtnSpr, "cmn_win_button_blue" );
		UILabel decideBtnLabel = decideBtnSpr.transform.SafeFind( "ButtonLabel" ).GetSafeComponent<UILabel>();
		decideBtnLabel.text = "獲得";
		decideBtnLabel.color = Color.white;
		footerBase.SafeFind( "GetRewardSpr" ).gameObject.SetActive( false );

		if( info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL )
		{
			footerBase.SafeFind( "TgtRankBaseSpr/RankIconSpr" ).gameObject.SetActive( true );
			footerBase.SafeFind( "TgtRankBaseSpr/RankIconSpr/TgtRankLabel" ).GetSafeComponent<UILabel>().text = info_.lock_value.ToString();

			isSchedule = true;
		}

		if( info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LOVELY_LEVEL )
		{
			isSchedule = true;
		}

		if( info_.lock_drama_type != FolderTreeCellState.DRAMA_LOCK_TYPE.NONE )
		{
			footerBase.SafeFind( "TgtRankBaseSpr/DramaIconSpr" ).gameObject.SetActive( true );

			if( info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.NEWBIE )
			{
				footerBase.SafeFind( "TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel" ).GetSafeComponent<UILabel>().text = "お披露目";
			}
			else if( info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.CAST )
			{
				footerBase.SafeFind( "TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel" ).GetSafeComponent<UILabel>().text = "キャスト";
			}

			footerBase.SafeFind( "TgtRankBaseSpr/DramaIconSpr/TgtDramaLabel" ).GetSafeComponent<UILabel>().text = info_.lock_drama_value.ToString();

			isSchedule = true;
		}

		if( isSchedule == false )
		{
			return;
		}

		// アセットにアイテムが起動しているならば、達成しているかどうかを判定する
		if( info_.lock_key_asset != null && info_.lock_key_asset.Count > 0 )
		{
			// medalIndex picks the footer slot by position, while medalNumIndex picks the user's
			// medal counter. medalNumIndex keeps its previous value (0 on the first entry) when
			// the key id matches no case.
			int medalIndex = 0;
			int medalNumIndex = 0;

			foreach( AssetData.Asset tempAsset in info_.lock_key_asset )
			{
				UISprite medalSpr = footerBase.SafeFind( "TgtMedalBaseSpr/MedalBase_" + medalIndex +"/MedalSpr_" + medalIndex ).GetSafeComponent<UISprite>();
				bool isCheck = true;

				switch( (ItemData.TREE_KEY_ID)tempAsset.assetId )
				{
					case ItemData.TREE_KEY_ID.CHARA_1:
						medalNumIndex = 0;
						if( m_userData.medalNum[0] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.CHARA_2:
						medalNumIndex = 1;
						if( m_userData.medalNum[1] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.CHARA_3:
						medalNumIndex = 2;
						if( m_userData.medalNum[2] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.CHARA_4:
						medalNumIndex = 3;
						if( m_userData.medalNum[3] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.CHARA_5:
						medalNumIndex = 4;
						if( m_userData.medalNum[4] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.CHARA_6:
						medalNumIndex = 5;
						if( m_userData.medalNum[5] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.CHARA_7:
						medalNumIndex = 6;
						if( m_userData.medalNum[6] < tempAsset.assetNum ){isCheck = false;}
						break;

					case ItemData.TREE_KEY_ID.COMMON_1:
						Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit( medalSpr, "collectiontree_meadl_copper" );
						medalNumIndex = 7;
						if( m_userData.medalNum[7] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.COMMON_2:
						Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit( medalSpr, "collectiontree_medal_silver" );
						medalNumIndex = 8;
						if( m_userData.medalNum[8] < tempAsset.assetNum ){isCheck = false;}
						break;
					case ItemData.TREE_KEY_ID.COMMON_3:
						Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit( medalSpr, "collectiontree_medal_gold" );
						medalNumIndex = 9;
						if( m_userData.medalNum[9] < tempAsset.assetNum ){isCheck = false;}
						break;
				}

				footerBase.SafeFind( "TgtMedalBaseSpr/MedalBase_" + medalIndex ).gameObject.SetActive( true );

				// Worked example: holding 2 of 5 required medals gives the NGUI colour-coded text
				// [FF0000]2[000000]/5, a red count followed by black. Holding 5 or more keeps the
				// whole text black.
				string medalNumProg = "[000000]";
				if( tempAsset.assetNum > m_userData.medalNum[medalNumIndex] ){medalNumProg = "[FF0000]";}
				footerBase.SafeFind( "TgtMedalBaseSpr/MedalBase_" + medalIndex +"/MedalLabel_" + medalIndex ).GetSafeComponent<UILabel>().text = medalNumProg + m_userData.medalNum[medalNumIndex]+"[000000]/"+tempAsset.assetNum;
				medalIndex++;
			}

		}

		// 報酬情報があるならば、報酬のアイコンを開放する => フッターでも今選択しているのを丸出し
		if( info_.reward != null )
		{
			UITexture rewardTex = footerBase.SafeFind( "RewardTex" ).GetSafeComponent<UITexture>();
			new TextureAssetCallBack( ref rewardTex, info_.reward.IconAssetName );
			rewardTex.gameObject.SetActive( true );
		}

		// 取れるか
		if( info_.clientData.isClear == false && info_.clientData.isRewardGet == false )
		{
			// Neither cleared nor rewarded: the collider is turned off so the button cannot be
			// pressed, and it is drawn black with a grey label. A cleared but unrewarded cell
			// keeps the enabled blue default from the reset.
			decideBtnBoxCollider.enabled = false;
			Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit( decideBtnSpr, "layout_button_black" );
			decideBtnLabel.text = "獲得";
			decideBtnLabel.color = Singleton<DorviTra>.GetInstance().Color( 197, 197, 197, 255 );
		}
		else if( info_.clientData.isRewardGet )
		{
			// Once the reward is taken, the button stays usable with a different label and the
			// obtained mark is shown.
			decideBtnBoxCollider.enabled = true;
			Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit( decideBtnSpr, "cmn_win_button_blue" );
			decideBtnLabel.text = "鑑賞";
			decideBtnLabel.color = Color.white;
			footerBase.SafeFind( "GetRewardSpr" ).gameObject.SetActive( true );
		}


	}

	/// <summary>
	/// 各セルを並べる感じの生成の動き
	/// </summary>
	/// <param name="parent_">開通先</param>
	/// <param name="baseCell_">開け始めの位置</param>
	/// <param name="list_">新しく開通するセルのリスト</param>
	/// <param name="isChild_">Vertical=戻る., Horizontal=進む</param>
	private void CreateCell( Transform parent_, FolderTreeCellBaseMain baseCell_, List<FolderTreeCellState> list_, bool isChild_ )
	{
		// Handles one entry, list_[m_createIdx]. baseLocalPos is where the new cell is spawned and
		// nextLocalPos is the position handed to Init, one cell size away from the base in the
		// entry's direction.
		Vector3 baseLocalPos = new Vector3();
		Vector3 nextLocalPos = new Vector3();

		// 一回目は上に配置したCellの閉じを行う
		// 次回以降は10時の方向に向かってコネクトするが、本来のところは↓で処理する。
		switch( list_[m_createIdx].direction )
		{
			// UP and DOWN offset from the base cell's localPosition by one cellH. For example, a
			// base at y -200 with cellH 100 gives -100 for UP and -300 for DOWN.
			case FolderTreeCellState.DIRECTION.UP:
				baseCell_.SetActiveLineUp( true );
				baseLocalPos = baseCell_.transform.localPosition;
				nextLocalPos = baseCell_.transform.localPosition + new Vector3( 0, cellH, 0 );
				break;

			case FolderTreeCellState.DIRECTION.RIGHT:
				baseCell_.SetActiveLineH( true );
				// For RIGHT with isChild_, the new cell is parented under the base cell, so its
				// positions are local to it: it spawns at (0,0,0) and is sent to (cellW,0,0).
				if( isChild_ ){baseLocalPos = new Vector3( 0, 0, 0 );nextLocalPos = new Vector3( cellW, 0, 0 );}
				else {baseLocalPos = baseCell_.transform.localPosition;nextLocalPos = baseCell_.transform.localPosition + new Vector3( cellW, 0, 0 );}
				break;

			case FolderTreeCellState.DIRECTION.DOWN:
				baseCell_.SetActiveLineDown( true );
				baseLocalPos = baseCell_.transform.localPosition;
				nextLocalPos = baseCell_.transform.localPosition + new Vector3( 0, -cellH, 0 );
				break;
		}

		// もし、作成予約されているならば、生成を切る
		if( m_createCellHash.ContainsKey( list_[m_createIdx].title ) )
		{
			OnFinishedCreateCell( baseCell_ );
			return;
		}

		// ステートによって、生成するCellを変更する
		FolderTreeCellBaseMain createCell = new FolderTreeCellBaseMain();
		GameObject obj = new GameObject();
		switch( list_[m_createIdx].type )
		{
			case FolderTreeCellState.TYPE.DATA:
				obj = (GameObject)GameObject.Instantiate( m_cellBase.gameObject );
				obj.transform.parent = parent_;
				obj.transform.localPosition = baseLocalPos;
				obj.transform.localScale = Vector3.one;
				obj.name = m_cellMainHash.Count.ToString() + "_" + list_[m_createIdx].title; // 名前を一意にしないとハッシュに入らないよ！
				obj.SetActive( true );

				createCell = obj.transform.GetSafeComponent<FolderTreeCellBaseMain>();

				// set Info
				list_[m_createIdx].clientData = new FolderTreeCellState.ClientData( createCell );
				// Only DATA cells get SetCellInfo. It needs clientData from the line before,
				// because it writes flags into it and calls back into the cell.
				SetCellInfo( obj, list_[m_createIdx] );

				break;

			case FolderTreeCellState.TYPE.CONNECT:
				obj = (GameObject)GameObject.Instantiate( m_connectBase.gameObject );
				obj.transform.parent = parent_;
				obj.transform.localPosition = baseLocalPos;
				obj.transform.localScale = Vector3.one;
				obj.name = m_cellMainHash.Count.ToString() + "_" + list_[m_createIdx].title; // 名前を一意にしないとハッシュに入らないよ！
				obj.SetActive( true );

				createCell = obj.transform.GetSafeComponent<FolderTreeCellBaseMain>();

				// set Info
				list_[m_createIdx].clientData = new FolderTreeCellState.ClientData( createCell );
				break;

			default:
				// An unknown type logs, destroys the placeholder object and returns without
				// calling Init, so no finish callback follows for this entry.
				Debug.Log( "unknown cell type = " + list_[m_createIdx].type );
				GameObject.Destroy( obj );
				return;
		}

		// m_checkHash receives every created cell so CheckNextCreate can expand it later.
		// m_createCellHash records the title for the duplicate check above.
		if( m_isAllSetting ){m_checkHash.Add( obj.name, createCell );}
		m_createCellHash.Add( list_[m_createIdx].title, obj );

		m_cellMainHash.Add( obj.name, createCell );
		obj.SetActive( true );
		m_currentList.Add( createCell );
		// Init receives OnFinishedCreateCell, which continues the chain. All bookkeeping is done
		// before this call, so the cell is already registered whenever the callback runs.
		createCell.Init( list_[m_createIdx], nextLocalPos, OnFinishedCreateCell, m_isAllSetting );

	}


	/// <summary>
	/// Cellを横に開く
	/// </summary>
	/// <param name="parent_">開通先</param>
	/// <param name="baseCell_">開け始めの位置</param>
	/// <param name="list_">新しく開通するセルのリスト</param>
	/// <param name="isChild_">Vertical=戻る., Horizontal=進む</param>
	private void OpenHorizontal( Transform parent_, FolderTreeCellBaseMain baseCell_, List<FolderTreeCellState> list_, bool isChild_ = false )
	{
		// Dispatches on the current entry's type. The H and V helpers differ from CreateCell: they
		// name objects by title alone, without the count prefix, and never consult
		// m_createCellHash.
		if( list_[m_createIdx].type == FolderTreeCellState.TYPE.DATA )
		{
			CreateCellH( parent_, baseCell_, list_, isChild_ );
		}
		else
		{
			CreateConnectH( parent_, baseCell_, list_, isChild_ );
		}
	}


	/// <summary>
	/// Cellベースを生成
	/// </summary>
	/// <param name="parent_">Parent.</param>
	/// <param name="baseCell_">Base cell.</param>
	/// <param name="list_">List.</param>
	/// <param name="isChild_">If set to <c>true</c> is child.</param>
	private void CreateCellH( Transform parent_, FolderTreeCellBaseMain baseCell_, List<FolderTreeCellState> list_, bool isChild_ = false )
	{
		baseCell_.SetActiveLineH( true );

		GameObject obj = (GameObject)GameObject.Instantiate( m_cellBase.gameObject );

		obj.transform.parent = parent_;
		// With isChild_ true, the cell is parented under the base and starts at its origin.
		// Otherwise it starts on the base cell's own local position in the shared parent.
		obj.transform.localPosition = isChild_ ? Vector3.zero : baseCell_.transform.localPosition;
		obj.transform.localScale = Vector3.one;
		obj.name = list_[m_createIdx].title; // 名前を一意にしないとハッシュに入らないよ！
		obj.SetActive( true );

		FolderTreeCellBaseMain createCell = obj.transform.GetSafeComponent<FolderTreeCellBaseMain>();
		// CreateCellH adds to m_checkHash but CreateConnectH does not, so only DATA cells can
		// later be expanded by CheckNextOpen; the same holds for the V helpers.
		if( m_isAllSetting ){m_checkHash.Add( obj.name, createCell );}

		if( isChild_ )
		{
			// The target is one cellW to the right: relative to the base when parented under it,
			// or the base's position plus cellW otherwise. OnFinishedCellOpenH continues the
			// chain.
			createCell.Init( list_[m_createIdx], new Vector3( cellW, 0, 0 ), OnFinishedCellOpenH, m_isAllSetting );
		}
		else
		{
			createCell.Init( list_[m_createIdx], baseCell_.transform.localPosition + new Vector3( cellW, 0, 0 ), OnFinishedCellOpenH, m_isAllSetting );
		}

		// 自分が閉じてしまうと、作っているやつが消えるので注意
		m_cellMainHash.Add( obj.name, createCell );
		obj.SetActive( true );
		m_currentList.Add( createCell );

	}
	/// <summary>
	/// Connectベースを生成
	/// </summary>
	/// <param name="parent_">Parent.</param>
	/// <param name="baseCell_">Base cell.</param>
	/// <param name="list_">List.</param>
	/// <param name="isChild_">If set to <c>true</c> is child.</param>
	private void CreateConnectH( Transform parent_, FolderTreeCellBaseMain baseCell_, List<FolderTreeCellState> list_, bool isChild_ = false )
	{
		baseCell_.SetActiveLineH( true );

		GameObject obj = (GameObject)GameObject.Instantiate( m_connectBase.gameObject );

		obj.transform.parent = parent_;
		obj.transform.localPosition = isChild_ ? Vector3.zero : baseCell_.transform.localPosition;
		obj.transform.localScale = Vector3.one;
		obj.name = list_[m_createIdx].title; // 名前を一意にしないとハッシュに入らないよ！
		obj.SetActive( true );

		FolderTreeCellBaseMain createCell = obj.transform.GetSafeComponent<FolderTreeCellBaseMain>();
		if( isChild_ )
		{
			createCell.Init( list_[m_createIdx], new Vector3( cellW, 0, 0 ), OnFinishedCellOpenH, m_isAllSetting );
		}
		else
		{
			createCell.Init( list_[m_createIdx], baseCell_.transform.localPosition + new Vector3( cellW, 0, 0 ), OnFinishedCellOpenH, m_isAllSetting );
		}

		// 自分が閉じてしまうと、作っているやつが消えるので注意
		m_cellMainHash.Add( obj.name, createCell );
		obj.SetActive( true );
		m_currentList.Add( createCell );
	}


	/// <summary>
	/// Cellを縦に開く
	/// </summary>
	/// <param name="parent_">開通先</param>
	/// <param name="baseCell_">開け始めの位置</param>
	/// <param name="list_">新しく開通するセルのリスト</param>
	private void OpenVertical( Transform parent_, FolderTreeCellBaseMain baseCell_, List<FolderTreeCellState> list_ )
	{
		// Used for every entry after the first in a horizontally opened list; each one stacks one
		// cellH below the previous cell.
		if( list_[m_createIdx].type == FolderTreeCellState.TYPE.DATA )
		{
			CreateCellV( parent_, baseCell_, list_ );
		}
		else
		{
			CreateConnectV( parent_, baseCell_, list_ );
		}
	}

	/// <summary>
	/// Cellベースを生成
	/// </summary>
	/// <param name="parent_">Parent.</param>
	/// <param name="baseCell_">Base cell.</param>
	/// <param name="list_">List.</param>
	private void CreateCellV( Transform parent_, FolderTreeCellBaseMain baseCell_, List<FolderTreeCellState> list_ )
	{
		baseCell_.SetActiveLineDown( true );

		GameObject obj = (GameObject)GameObject.Instantiate( m_cellBase.gameObject );

		obj.transform.parent = parent_;
		// The new cell starts on the previous cell and is handed a target one cellH lower; for
		// example, a base at y -100 with cellH 100 sends it to -200. It shares the base's parent,
		// which is why the callbacks pass that parent in.
		obj.transform.localPosition = baseCell_.transform.localPosition;
		obj.transform.localScale = Vector3.one;
		obj.name = list_[m_createIdx].title; // 名前を一意にしないとハッシュに入らないよ！
		obj.SetActive( true );

		FolderTreeCellBaseMain createCell = obj.transform.GetSafeComponent<FolderTreeCellBaseMain>();
		if( m_isAllSetting ){m_checkHash.Add( obj.name, createCell );}
		createCell.Init( list_[m_createIdx], baseCell_.transform.localPosition + new Vector3( 0, -cellH, 0 ), OnFinishedCellOpenV, m_isAllSetting );

		// 自分が閉じてしまうと、作っているやつが消えるので注意
		m_cellMainHash.Add( obj.name, createCell );
		obj.SetActive( true );
		m_currentList.Add( createCell );
	}
	/// <summary>
	/// Connectベースを生成
	/// </summary>
	/// <param name="parent_">Parent.</param>
	/// <param name="baseCell_">Base cell.</param>
	/// <param name="list_">List.</param>
	private void CreateConnectV( Transform parent_, FolderTreeCellBaseMain baseCell_, List<FolderTreeCellState> list_ )
	{
		baseCell_.SetActiveLineDown( true );

		GameObject obj = (GameObject)GameObject.Instantiate( m_connectBase.gameObject );

		obj.transform.parent = parent_;
		obj.transform.localPosition = baseCell_.transform.localPosition;
		obj.transform.localScale = Vector3.one;
		obj.name = list_[m_createIdx].title; // 名前を一意にしないとハッシュに入らないよ！
		obj.SetActive( true );

		FolderTreeCellBaseMain createCell = obj.transform.GetSafeComponent<FolderTreeCellBaseMain>();
		createCell.Init( list_[m_createIdx], baseCell_.transform.localPosition + new Vector3( 0, -cellH, 0 ), OnFinishedCellOpenV, m_isAllSetting );

		// 自分が閉じてしまうと、作っているやつが消えるので注意
		m_cellMainHash.Add( obj.name, createCell );
		obj.SetActive( true );
		m_currentList.Add( createCell );
	}



	/// <summary>
	/// 指定したセルの生成が終わった時
	/// </summary>
	/// <param name="createCell_">作成したセル</param>
	private void OnFinishedCreateCell( FolderTreeCellBaseMain createCell_ )
	{
		// インデックスを更新
		m_createIdx++;
		// At the end of the list, the all-setting pass either starts the next level or finishes.
		// The list callback runs only once CheckNextCreate finds nothing left, and is then cleared
		// so it cannot fire twice.
		if( m_createIdx >= m_targetList.Count )
		{
			// もし、情報取得していて、次のやつがあるならば、生成を続ける
			if( m_isAllSetting )
			{
				bool isNext = CheckNextCreate();
				if( isNext )
				{
					return;
				}
				else
				{
					if( m_listMakeCallback != null )
					{
						m_listMakeCallback();
						m_listMakeCallback = null;
					}
				}
			}

			// 生成中解除
			DispGuardMaskLayer( false, 0.5f, "OpenGuardMask" );
		}
		else
		{
			// Later entries are positioned from m_startCell, not from the cell just created. RIGHT
			// entries go under m_startCell itself, and every other direction goes under its
			// parent.
			if( m_targetList[m_createIdx].direction == FolderTreeCellState.DIRECTION.RIGHT )
			{
				CreateCell( m_startCell.transform, m_startCell, m_targetList, true );
			}
			else
			{
				CreateCell( m_startCell.transform.parent, m_startCell, m_targetList, false );
			}
		}
	}

	/// <summary>
	/// 指定したセルが開き終わった時の動作
	/// </summary>
	/// <param name="createCell_">作成したセル</param>
	private void OnFinishedCellOpenH( FolderTreeCellBaseMain createCell_ )
	{
		// 横方向に関しては、パネルの位置を動かす
		// 移動
		m_cameraTarget = createCell_.transform;

		// インデックスを更新
		m_createIdx++;
		// The list can only end here if it had a single entry, because later entries finish in
		// OnFinishedCellOpenV. When that entry is a CONNECT cell, its childList becomes the next
		// list and opens to its right, so connectors chain sideways.
		if( m_createIdx >= m_targetList.Count )
		{
			// 次のステートがコネクトだったら次の生成物を作成する
			if( createCell_.GetState().type == FolderTreeCellState.TYPE.CONNECT )
			{
				// m_createIdx is reset before OpenHorizontal reads m_targetList[m_createIdx].
				m_createIdx = 0;
				m_targetList = createCell_.GetState().childList;
				OpenHorizontal( createCell_.transform, createCell_, m_targetList, true );
			}
			else
			{
				// もし、情報取得していて、次のやつがあるならば、生成を続ける
				if( m_isAllSetting )
				{
					bool isNext = CheckNextOpen();
					if( isNext )
					{
						return;
					}
				}

				// 生成中解除
				DispGuardMaskLayer( false, 0.5f, "OpenGuardMask" );
			}
		}
		else
		{
			// The next entry is stacked below the one just opened, in that cell's parent space.
			OpenVertical( createCell_.transform.parent, createCell_, m_targetList );
		}

	}


	/// <summary>
	/// 指定したセルが開き終わった時の動作
	/// </summary>
	/// <param name="createCell_">作成したセル</param>
	private void OnFinishedCellOpenV( FolderTreeCellBaseMain createCell_ )
	{
		// インデックスを更新
		m_createIdx++;
		if( m_createIdx >= m_targetList.Count )
		{
			// The switch has only a default branch, so every cell type ends the same way: the next
			// pending cell is opened, or the guard is released. Unlike the H callback, a CONNECT
			// at the end of a vertical run is not followed.
			switch( createCell_.GetState().type )
			{
			default:
				// もし、情報取得していて、次のやつがあるならば、生成を続ける
				if( m_isAllSetting )
				{
					bool isNext = CheckNextOpen();
					if( isNext )
					{
						return;
					}
				}

				// 生成中解除
				DispGuardMaskLayer( false, 0.5f, "OpenGuardMask" );
				break;
			}
		}
		else
		{
			OpenVertical( createCell_.transform.parent, createCell_, m_targetList );
		}
	}

	/// <summary>
	/// 次の生成チェック
	/// </summary>
	public bool CheckNextCreate()
	{
		// Scans m_checkHash in the order its Keys enumerate, discards the leaves it passes and
		// stops at the first cell with children. That cell becomes the new start cell and current
		// base, and its children go through the same chain SettingCore starts. Returns false when
		// the hash is empty or holds only leaves.
		if( m_checkHash.Count > 0 )
		{
			// Leaves are collected here and removed after the loop, rather than removed from
			// m_checkHash while it is being enumerated.
			HashGeneric deleteHash = new HashGeneric();
			FolderTreeCellBaseMain nextBase = null;

			foreach( string key in m_checkHash.Keys )
			{
				FolderTreeCellBaseMain tempBase = (FolderTreeCellBaseMain)m_checkHash.Get<FolderTreeCellBaseMain>( key );
				FolderTreeCellState tempState = tempBase.GetState();

				// A null or empty childList marks a leaf that can never be expanded.
				if( tempState.childList == null || tempState.childList.Count == 0 )
				{
					deleteHash.Add( key, tempBase );
					continue;
				}
				else
				{
					// 次の生成と開通対象
					nextBase = tempBase;
					break;
				}

			}

			// 削除する
			foreach( string key in deleteHash.Keys )
			{
				m_checkHash.Remove( key );
			}

			// 作成対象がいるかどうか
			if( nextBase != null )
			{
				// The chosen cell leaves the hash so it is expanded only once. The cells its chain
				// creates are added back to the hash as they appear.
				m_checkHash.Remove( nextBase.gameObject.name );

				// 生成によるセットアップ
				m_currentBase = nextBase;
				// A new list replaces the old one, so the previous level's cells stay on screen
				// and only the new chain is tracked as current.
				m_currentList = new List<FolderTreeCellBaseMain>();
				m_createIdx = 0;
				m_startCell = nextBase;
				m_targetList = nextBase.GetState().childList;

				// Same parent choice as in OnFinishedCreateCell: RIGHT entries go under the new
				// start cell, and all others go under its parent.
				if( m_targetList[m_createIdx].direction == FolderTreeCellState.DIRECTION.RIGHT )
				{
					CreateCell( m_startCell.transform, m_startCell, m_targetList, true );
				}
				else
				{
					CreateCell( m_startCell.transform.parent, m_startCell, m_targetList, false );
				}
				m_currentBase.ChildOpen();
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 次の開通チェック
	/// </summary>
	public bool CheckNextOpen()
	{
		// Same selection as CheckNextCreate, but the chosen cell's children open through
		// OpenHorizontal under the cell itself, and m_startCell is left unchanged.
		if( m_checkHash.Count > 0 )
		{
			HashGeneric deleteHash = new HashGeneric();
			FolderTreeCellBaseMain nextBase = null;

			foreach( string key in m_checkHash.Keys )
			{
				FolderTreeCellBaseMain tempBase = (FolderTreeCellBaseMain)m_checkHash.Get<FolderTreeCellBaseMain>( key );
				FolderTreeCellState tempState = tempBase.GetState();

				// As in CheckNextCreate, an entry with a null or empty childList is dropped here.
				if( tempState.childList == null || tempState.childList.Count == 0 )
				{
					deleteHash.Add( key, tempBase );
					continue;
				}
				else
				{
					// 次の生成と開通対象
					nextBase = tempBase;
					break;
				}

			}

			// 削除する
			foreach( string key in deleteHash.Keys )
			{
				m_checkHash.Remove( key );
			}

			// 開通対象がいるかどうか
			if( nextBase != null )
			{
				m_checkHash.Remove( nextBase.gameObject.name );

				// 生成によるセットアップ
				m_currentBase = nextBase;
				m_currentList = new List<FolderTreeCellBaseMain>();
				m_createIdx = 0;
				m_targetList = nextBase.GetState().childList;
				OpenHorizontal( nextBase.transform, nextBase, m_targetList, true );
				m_currentBase.ChildOpen();
				return true;
			}
		}

		return false;
	}


//---------------------------------------------------------------------
//	event
//---------------------------------------------------------------------

	/// <summary>
	/// セルボタンが押された時
	/// </summary>
	public void OnTapCell()
	{
		Debug.Log( "Tap Button : " + UIButtonCustom.current.transform.parent.name );

		// The button's parent name is the key used at registration, so the button must sit
		// directly under the cell root.
		FolderTreeCellBaseMain cellBase = m_cellMainHash.Get<FolderTreeCellBaseMain>( UIButtonCustom.current.transform.parent.name );
		FolderTreeCellState cellState = cellBase.GetState();

		// 前の物と同じだったら無視する
		if( m_prevSelectName != null && m_prevSelectName == cellBase.gameObject.name )
		{
			return;
		}

		// 前に選択したやつがいたら、カーソルを戻す
		if( m_prevSelectName != null && m_cellMainHash.ContainsKey( m_prevSelectName ) )
		{
			// The previous cell may have been destroyed by a re-tap in OnTapCellOpen, so its key
			// is checked before its cursor is hidden.
			m_cellMainHash.Get<FolderTreeCellBaseMain>( m_prevSelectName ).transform.SafeFind( "CellBtnBase/CellBgSpr/CursorSpr" ).gameObject.SetActive( false );
		}

		cellBase.transform.SafeFind( "CellBtnBase/CellBgSpr/CursorSpr" ).gameObject.SetActive( true );

		SetFooterInfo( cellState );
		// Stored after the footer update so the next tap can compare against it and clear this
		// cursor.
		m_prevSelectName = cellBase.gameObject.name;
	}


	/// <summary>
	/// セルボタンが押された時
	/// </summary>
	public void OnTapCellOpen()
	{
		Debug.Log( "Tap Button : " + UIButtonCustom.current.transform.parent.name );

		// クリックされたベースのキーからセルの状態を見る
		FolderTreeCellBaseMain cellBase = m_cellMainHash.Get<FolderTreeCellBaseMain>( UIButtonCustom.current.transform.parent.name );
		FolderTreeCellState cellState = cellBase.GetState();

		// 子供がいなかったら何もしない
		if( cellState.childList == null || cellState.childList.Count == 0 )
		{
			Debug.Log( "no child" );
			return;
		}


		// 開いているのと同じ物を選んだら、現状維持してあたらしく生成して、下に進んで、カメラ調整する。
		if( cellBase == m_currentBase )
		{
		// 仮押し防止
		DispGuardMaskLayer( true, 1.0f / 255.0f, "OpenGuardMask" );

			// Re-tapping the open base collapses it: its current children are hidden, removed from
			// m_cellMainHash and destroyed. Then the cells under the base's parent are re-enabled,
			// and the one named like that parent becomes the new current base.
			cellBase.ChildClose();

			Debug.Log( "current count = " + m_currentList.Count );
			foreach( FolderTreeCellBaseMain baseMain in m_currentList )
			{
				Debug.Log( "destroy target = " + baseMain.name );
			}

			// Unity's Object.Destroy takes effect only after the current frame, so each object is
			// deactivated first to disappear immediately.
			foreach( FolderTreeCellBaseMain baseMain in m_currentList )
			{
				baseMain.gameObject.SetActive( false );
				m_cellMainHash.Remove( baseMain.name );
				UnityEngine.Object.Destroy( baseMain.gameObject );
			}
			m_currentList = new List<FolderTreeCellBaseMain>();

			m_currentBase.SetActiveLineH( false );

			// 親にあるやつを全部見る
			FolderTreeCellBaseMain[] baseMainList = m_currentBase.transform.parent.GetComponentsInChildren<FolderTreeCellBaseMain>();

			// 移動先のリセット
			m_cameraTarget = null;
			FolderTreeCellBaseMain newCurrentBase = null;

			// GetComponentsInChildren without the include-inactive flag returns only active cells,
			// and includes the parent object itself, which is how the parent cell is found by
			// name.
			foreach( FolderTreeCellBaseMain baseMain in baseMainList )
			{
				// 共通項目
				baseMain.SetDisable( false );

				// ライン差し替えと、新しいリストに挿入
				// 自分は下向き、他は自分自身の無効
				if( baseMain.name == m_currentBase.transform.parent.name )
				{
					baseMain.SetDisableLineDown( true );
					newCurrentBase = baseMain;

					// 下にあるやつを作る
					baseMain.ChildOpen();
				}
				else
				{
					// The first other cell met, in hierarchy order, becomes the camera target.
					if( m_cameraTarget == null )
					{
						m_cameraTarget = baseMain.transform;
					}

					baseMain.SetDisableLineDown( false );
					if( baseMain.gameObject.activeSelf )
					{
						m_currentList.Add( baseMain );
					}
				}
			}

			// newCurrentBase stays null when the parent carries no FolderTreeCellBaseMain.
			m_currentBase = newCurrentBase;

			// 仮押し防止を解除
			DispGuardMaskLayer( false, 0.5f, "OpenGuardMask" );
		}
		// 違うやつならば、現状の中からは消す。
		// 基準ベースに方向を作る。
		// 上下左右あるけど、下しか向かないことにする。
		else
		{
			// Tapping a different cell greys out every other cell of the current level together
			// with all cells nested under them. It keeps the tapped cell and opens that cell's
			// children to the right.
			foreach( FolderTreeCellBaseMain baseMain in m_currentList )
			{
				if( baseMain.name == cellBase.name )
				{
					continue;
				}

				FolderTreeCellBaseMain[] tempCells = baseMain.transform.GetComponentsInChildren<FolderTreeCellBaseMain>();

				foreach( FolderTreeCellBaseMain tempBase in tempCells )
				{
					tempBase.SetDisable( true );
				}
			}

			cellBase.SetDisableLineDown( true );

			// m_currentBase is null before the first open; after that, the previous base is
			// disabled here.
			if( m_currentBase != null )
			{
			// 一個前のやつを無効にする
			m_currentBase.SetDisable( true );
			}
			m_currentBase = cellBase;

			// The old list is replaced rather than destroyed, so the greyed cells remain in place.
			m_currentList = new List<FolderTreeCellBaseMain>();

			// 仮押し防止
			DispGuardMaskLayer( true, 1.0f / 255.0f, "OpenGuardMask" );

			// 開く前にリセットだけはかけておいて
			m_createIdx = 0;
			m_targetList = cellState.childList;

			// With isChild_ true, the first child is parented under the tapped cell, and the chain
			// continues through OnFinishedCellOpenH.
			OpenHorizontal( cellBase.transform, cellBase, m_targetList, true );
			m_currentBase.ChildOpen();
		}

	}

	/// <summary>
	/// cameraを移動前の動作
	/// </summary>
	private bool InitMovePanelCamera( object value_ )
	{
		// Moves the panel so the target lands on its origin: the target's world position, divided
		// by the root scale, is subtracted from the panel's localPosition. Worked example: a
		// target at world (0.4, -0.2) with root scale 0.002 gives (200, -100), so the tween runs
		// from p to p + (-200, 100).
		Vector3 cameraTarget = m_cameraTarget.position / m_uiRootScale;
		Vector3 result = new Vector3( 0 - cameraTarget.x , 0 - cameraTarget.y, 0 );


		// 移動の設定を更新する
		m_cameraTween.ResetToBeginning();
		// ResetToBeginning comes before from and to are set, so the tween restarts at the new
		// start instead of its last value.
		m_cameraTween.from = this.transform.localPosition;
		m_cameraTween.to = this.transform.localPosition + result;
		m_cameraTween.PlayForward();

		return true;
	}
	/// <summary>
	/// cameraを移動中の動作
	/// </summary>
	private bool UpdateMovePanelCamera( object value_ )
	{
		// Each update copies the tween value into the panel transform and sets clipOffset to its
		// negation, so the clipped region stays put on screen while the content shifts. Returns
		// true once the tween component has disabled itself.
		this.transform.localPosition = new Vector3( m_cameraTween.value.x, m_cameraTween.value.y, m_cameraTween.value.z );
		m_panel.clipOffset = new Vector2( -m_cameraTween.value.x, -m_cameraTween.value.y );

		if( m_cameraTween.enabled ){return false;}
		return true;
	}

	/// <summary>
	/// cameraを移動後の動作
	/// </summary>
	private bool TermMovePanelCamera( object value_ )
	{
		// 仮押し防止を解除
		DispGuardMaskLayer( false, 0.5f, "OpenGuardMask" );

		return true;
	}

	/// <summary>
	/// cameraを移動後の動作
	/// </summary>
	private bool TermMovePanelCameraRenewPosArea( object value_ )
	{
		// The bounds are rebuilt from scratch over every cell in m_cellMainHash, so cells removed
		// since the last pass no longer stretch the area. The scroll texture is then centred on
		// m_cameraTarget.
		m_posArea = new PosArea();
		foreach( string key in m_cellMainHash.Keys )
		{
			FolderTreeCellBaseMain cellBase = m_cellMainHash.Get<FolderTreeCellBaseMain>( key );
			RenewPosArea( cellBase.transform.position, m_cameraTarget.position );
		}

		// 仮押し防止を解除
		DispGuardMaskLayer( false, 0.5f, "OpenGuardMask" );

		return true;
	}



	/// <summary>
	/// ポジションエリアクラス
	/// </summary>
	private class PosArea
	{
		/// <summary>
		/// Edges are in OffsetBase-local units. All start at 0, and RenewPosAreaCore only pushes
		/// them outward.
		/// </summary>
		public float left;
		public float right;
		public float top;
		public float bottom;
	}
}
