/*
 * Drives the event top screen in the mode held in the static topMode, which OnInitBoot copies from
 * startTopMode. Boot requests player data and master records, and scene init finds the menu,
 * footer and background parts. After the scene requests finish, RequestEventData loads data for
 * the mode, and OnFinishedRequestEventData shows that mode's base. In SCORE and DRAMA it loads the
 * background first, fades in and starts the scene, and may show a completion-reward dialog.
 * Closing that dialog on an EVENT card hands the card to cardNewbieMain and fades over to it.
 * Button handlers move to ranking, manual, reward, music select or bingo.
 */
using UnityEngine;

public class EventAllTopController : SceneCtrlBase
{
	/// <summary>
	/// The _TEST modes skip the data request and the background load and fade in at once; MAX is
	/// not used here.
	/// </summary>
	public enum EVENT_TOP_MODE
	{
		NONE = 0,

		SCORE,
		DRAMA,
		SNS,

		SCORE_TEST,
		DRAMA_TEST,
		SNS_TEST,

		MAX,
	}

	public EVENT_TOP_MODE startTopMode = EVENT_TOP_MODE.SCORE;
	/// <summary>
	/// Static, so the value is shared by every instance and outlives this object; OnInitBoot
	/// overwrites it with startTopMode on every boot.
	/// </summary>
	static public  EVENT_TOP_MODE topMode = EVENT_TOP_MODE.SCORE;

	public EventAllTopCardNewbieMain cardNewbieMain;

	MenuCommonDisp     m_menuCommonDisp;
	UITexture          m_bgTex;
	TweenPositionDisp  m_footer;

	/// <summary>
	/// Holds the completion reward from OnFinishedRequestEventData until the dialog closes; null
	/// means no dialog is shown.
	/// </summary>
	AssetData.Asset    m_endingReward = null;

	EventAllTopCardNewbieMain m_cardNewbieMain;

	//========================================
	//デフォルト
	//========================================
	protected override void OnInitBoot()
	{
		//遷移前のパラメータをここで記録しとこう。
		topMode = startTopMode;
	}

	protected override void OnRequestBoot()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic( _isForce:true );
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( _isForce:false );

		//出来る芸用（スコア録画用）マスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.PERFORM_MST );
		//ユニット編成用
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_MST );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_MST );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL );
		//スキル効果表示用
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_PROC );

		//以下を追加
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_MANAGER );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.USER_AGREE_MST );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.STORY_EVENT );
	}
	
	protected override void OnFinishedRequestBoot()
	{
	}

	protected override void OnInitScene()
	{
		//BGM
		Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong( "bgm_home01" );

		// The screen starts covered by a white guard; each path that starts the scene removes it
		// with BeginGuardFadeIn.
		SetGuardFadeOut( Color.white );

		Boot.DebugInit();

		SetController( this );

		DialogBuilder().AppendComponent<UIButtonCustom>();
		// Every dialog part stays hidden until SettingDialog turns them all on for the reward.
		DialogBuilder().PartsAllActive( false );

		// These paths must exist under sceneMain; the footer is found inside MenuCommonDisp, not
		// under sceneMain.
		m_menuCommonDisp = sceneMain.SafeFind( "MenuCommonDisp" ).GetSafeComponent<MenuCommonDisp>();
		m_footer         = m_menuCommonDisp.transform.SafeFind( "Footer" ).GetSafeComponent<TweenPositionDisp>();
		m_bgTex          = sceneMain.SafeFind( "BgTex" ).GetSafeComponent<UITexture>();
	}

	protected override void OnRequestScene()
	{
		//常設リクエスト
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( _isForce:false );
		MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial( _isForce:true );
		MonoSingleton<RequestManager>.GetInstance().RequestgetActiveBingoCardList( _isForce:false );
	}

	protected override void OnFinishedRequestScene()
	{
		//表示用のリクエスト
		Request( RequestEventData, OnFinishedRequestEventData );
	}

	void RequestEventData()
	{
		// SNS and the test modes send nothing here; DRAMA asks for story contents only while the
		// event is enabled.
		switch( topMode )
		{
		case EVENT_TOP_MODE.SCORE:
			MonoSingleton<RequestManager>.GetInstance().RequestMusicalList( _isForce:true );
			break;
		case EVENT_TOP_MODE.DRAMA:
			MonoSingleton<RequestManager>.GetInstance().RequestMusicalList( _isForce:true );
			if( EventDataAccessor.Common.isEventEnable )
			{
				MonoSingleton<RequestManager>.GetInstance().RequestGetEventStoryContentsList( EventDataAccessor.Common.eventMstID, _isForce:false );
			}
			break;
		case EVENT_TOP_MODE.SNS:
			break;
		}
	}

	void OnFinishedRequestEventData()
	{
		//報酬獲得
		if( topMode == EVENT_TOP_MODE.DRAMA && EventDataAccessor.Common.isEventEnable )
		{
			// Only the first completeReward entry is kept. The list on UserStatus is then cleared,
			// so a later pass through here does not show the dialog again.
			if( Singleton<UserStatus>.GetInstance().eventStoryContents.completeReward != null )
			{
				//達成報酬はここで取得しておく
				m_endingReward = Singleton<UserStatus>.GetInstance().eventStoryContents.completeReward[0];
				Singleton<UserStatus>.GetInstance().eventStoryContents.completeReward = null;
			}
		}

		//各モード別の表示
		switch( topMode )
		{
		case EVENT_TOP_MODE.SCORE:
			//背景ロード>表示へ
			new TextureAssetCallBack( ref m_bgTex, "event_top_bg_"+EventDataAccessor.Common.eventMstID.ToString(), OnFinishedBgAssetLoad );
			//有効化
			sceneMain.SafeFind( "TypeScoreBase" ).gameObject.SetActive( true );

			//ビンゴチェック
			sceneMain.SafeFind( "TypeScoreBase/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo" ).GetSafeComponent<BingoButtonCtrl>().CheckShow();
			break;
		case EVENT_TOP_MODE.DRAMA:
			//背景ロード>表示へ
			new TextureAssetCallBack( ref m_bgTex, "event_top_bg_"+EventDataAccessor.Common.eventMstID.ToString(), OnFinishedBgAssetLoad );
			//有効化
			sceneMain.SafeFind( "TypeDramaBase" ).gameObject.SetActive( true );

			//ビンゴチェック
			sceneMain.SafeFind( "TypeDramaBase/TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo" ).GetSafeComponent<BingoButtonCtrl>().CheckShow();
			break;
		case EVENT_TOP_MODE.SNS:
			break;

		//テスト用
		case EVENT_TOP_MODE.SCORE_TEST:
			//有効化
			sceneMain.SafeFind( "TypeScoreBase" ).gameObject.SetActive( true );
			// The test modes fade in at once, with no background load and no reward check.
			BeginGuardFadeIn( 0.1f );
			StartSceneMain();
			break;
		case EVENT_TOP_MODE.DRAMA_TEST:
			//有効化
			sceneMain.SafeFind( "TypeDramaBase" ).gameObject.SetActive( true );
			BeginGuardFadeIn( 0.1f );
			StartSceneMain();
			break;
		case EVENT_TOP_MODE.SNS_TEST:
			BeginGuardFadeIn( 0.1f );
			StartSceneMain();
			break;
		}
	}

	void OnFinishedBgAssetLoad( UITexture tex_ )
	{
		// The reward dialog opens only after the footer is shown and the scene main has started.
		m_footer.Disp( true );

		//ここで表示類をゴソゴソ
		BeginGuardFadeIn( 0.1f );
		StartSceneMain();

		//獲得報酬があったら表示
		if( m_endingReward != null )
		{
			SettingDialog();
		}
	}

	void SettingDialog()
	{
		// A click does not close the dialog directly: it first refreshes the player data, and the
		// close comes from OnFinishedRequestDataRenew.
		EventDelegate.Set( DialogBuilder().AccessComponent<UIButtonCustom>( "BtnBase" ).onClick, OnClickEndingRewardDecide );

		// This placeholder is always replaced, by one branch or the other below.
		string item_name = "アイテム名";

		// Non-card rewards take their name from the local master; a card shows a fixed label with
		// its rarity string in brackets.
		if( m_endingReward.AssetType != AssetData.TYPE.CARD )
		{
			item_name = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster( m_endingReward.AssetType, m_endingReward.assetId );
		}
		else
		{
			//カードならレア度を表示
			item_name = "キャスト"+"（"+Singleton<DORVELIOCmnLib>.GetInstance().GetCardRarityString( m_endingReward )+"）";
		}
		DialogBuilder()
						.PartsAllActive( true )
						.ChangeTexture( "DispItemIconTex", m_endingReward.fileIconS )
						.ChangeLabel( "DispItemNameLabel", item_name )
						.SetCloseCallback( OnCloseEndingRewardDecide )
						.Open();

		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_36", AdxSoundManager.CueSheetType.COMMON_SE );
	}

	//最終報酬受け取り通知
	void OnClickEndingRewardDecide()
	{
		//再リクエスト
		Request( RequestDataRenew, OnFinishedRequestDataRenew );
	}

	/// <summary>
	/// Reloads the cards, items, avatars, gifts and state, so the stored data includes the reward
	/// just granted.
	/// </summary>
	void RequestDataRenew()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestCardList( _isForce:false );
		MonoSingleton<RequestManager>.GetInstance().RequestItemList( _isForce:false );
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar( _isForce:false );
		MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList( true, true, true );		//エピソードカードを表示するため
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( _isForce:false );
	}

	void OnFinishedRequestDataRenew()
	{
		// Closing runs the close callback set in SettingDialog, OnCloseEndingRewardDecide.
		DialogBuilder().Close();
	}

	void OnCloseEndingRewardDecide()
	{
		//Cチャレイベントで無ければこの先なし
		if( m_endingReward.AssetType != AssetData.TYPE.CARD )
		{
			// A non-card reward ends the flow here, and the newbie scene is not opened.
			return;
		}

		//獲得したカードがCチャレイベントかチェック
		CardData card = Singleton<UserStatus>.GetInstance().cardPictorialTable[m_endingReward.assetId] as CardData;
		// Only EVENT-type cards open the newbie scene, but any card reward reaching here is added
		// to the pictorial table below.
		if( card.cardType == CardData.CARD_TYPE.EVENT )
		{
			//教育カードをセット
			cardNewbieMain.SetNewbieCard( card );

			//教育シーンを開く
			BeginGuardFadeOut( 0.5f, Color.white, OnFinishedFadeToOpenNewbie );
		}
		
		//Cチャレ用に受け取ったカードを図鑑のテーブルへ登録する
		Singleton<UserStatus>.GetInstance().AddCardPictorial( card );
	}
	
	//教育シーンを開く時のフェードコール
	void OnFinishedFadeToOpenNewbie()
	{
		// Activating cardNewbieMain runs its Start, which builds the scene from the card set just
		// before.
		sceneMain.gameObject.SetActive( false );
		cardNewbieMain.gameObject.SetActive( true );
	}



	//ランキングへ
	public void OnClickRanking()
	{
		// Each mode has its own ranking level; SCORE uses the vote ranking when it is enabled, and
		// SNS has none.
		switch( topMode )
		{
		case EVENT_TOP_MODE.SCORE:
			//投票ランキングがあればそっち
			if( EventDataAccessor.Common.isEnableVoteRanking )
			{
				m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_RANK_SCORE_VOTE );
			}
			else
			{
				m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_RANK_SCORE );
			}
			break;

		case EVENT_TOP_MODE.DRAMA:
			m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_RANK_DRAMA );
			break;

		case EVENT_TOP_MODE.SNS:
			//無
			break;
		}
	}
	
	// マニュアル画面
	public void OnClickManual()
	{
		// The event ID goes into the query string, so the how-to page matches the current event.
		string url = WebViewWindow.CreateAccessURL( "symfony/web/app.php/event_web/howto/", "event_mst_id=" + EventDataAccessor.Common.eventMstID );
		m_menuCommonDisp.WebView.OpenURL( url, _fullpath:false );
	}

	//リワードへ
	public void OnClickReward()
	{
		//ここではアセット取得はしない
		m_menuCommonDisp.SetChangeEventReward( true );
	}

	//公演開始
	public void OnClickStartPerform()
	{
		//演目データ確認 音楽IDは必ずある前提
		Singleton<Rhythm.RhythmRamData>.GetInstance().playMusicalId = EventDataAccessor.Common.TargetMusicalCurrentId;

		//開始
		m_menuCommonDisp.SetChangeMusicSel( true );
	}

	//ビンゴカードへ
	public void OnClickBingo()
	{
		// The sound plays first, then the menu fades out and loads the bingo card level.
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_03", AdxSoundManager.CueSheetType.COMMON_SE );
		m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.BINGO_CARD_MAIN );
	}
}
