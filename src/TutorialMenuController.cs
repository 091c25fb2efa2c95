using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// チュートリアル時のメニュー挙動制御
/// </summary>
public class TutorialMenuController : MonoBehaviour
{
	//=====================================================================
	// define
	//=====================================================================
	// テータ取得状況
	public enum MODE
	{
		NO,
		MAIN,
		MAX
	}

	// モード
	public enum SCENE_MODE
	{
		// 初回主観シーン
		SCENE_IN,		// 読み込みを見せる
		CHECK_FIRST,	// 初回フラグを確認
		WORK_FIRST,		// 初回ミニドラマ処理
		END_FIRST,		// 初回終了後

		// 2014/5/14追加 リビング開始ミニドラマ再生用
		START_MAIN,

		// ミニドラマのシーケンスを準備
		LOGIN_BONUS,		// ログインボーナス受取
		FRIEND_BONUS,		// フレンド登録数に応じてお祝いするかどうか
		LAYOUT_DISPOFF,		// DISPOFFにしておく
		CHECK_ATOM,			// ミニドラマの番組を確認
		WAIT_ATOM,			// ダウンロード待ち
		WAIT_ATOM_DIALOG,	// ダウンロード待ち
		MT_UNLOCK_INTERIOR, // MT解放したアイテムを使う際のシーン
		FIRST_NEWS,			// 初回ミニドラマ
		MINI_DRAMA,			// ミニドラマ再生
		MINI_DRAMA_WAIT,

		/** @brief 2014/04/21 追加 チュートリアルのラストベル押下シーン */
		FOOTER_TUTORIAL,

		MAIN,         // リビング
		THEATER_LOOK,
		GET_FRUIT,
		GET_EFFECT,
		OPEN_MENU,    // ベルから沸いた複合メニュー画面
		LAYOUT,
		LAYOUT_LOOK,
		LAYOUT_INTERIOR,
		LAYOUT_CHECK,
		TO_BACKSTAGE,
		BACKSTAGE,
		CHECK_USER,
		RETURN_BACKSTAGE,

		TO_INFORMATION,
		INFORMATION,
		RETURN_INFORMATION,

		TO_PRESENT,
		PRESENT,
		RETURN_PRESENT,

		// ２０１３/１２/６: ロケーションメニュー追加
		FRIEND_TEATER,
		TO_MARKLIST,
		MARKLIST,
		RETURN_MARKLIST,

		TO_FRIENDGO,
		FRIENDGO,
		RETURN_FRIENDGO,

		TO_FRIEND_ORDER,
		FRIEND_ORDER,
		RETURN_FRIEND_ORDER,

		OPEN_ETC_MENU,
		FINISH
	}

	/// <summary> シーンモードの処理内の状態 </summary>
	private enum SCENE_MODE_WORK_STEP
	{
		TERM,
		CONNECT,
		INIT
	}

	// 遷移処理
	private enum STEP
	{
		NO,
		CONNECT,
		MAIN,
		EXIT,
		MAX
	}

	// モード
	private MODE m_mode;
	private STEP m_step;
	private STEP m_stepHis = STEP.MAX;	// ステップ変化取得用
	private string testLoginStep = string.Empty;

	private MenuCommonDisp m_menuCommonDisp;
	private	Transform	m_header;
	private	Transform	m_footer;
	private	GameObject	m_guardMask;
	private	GameObject	m_blackFillter;
	private	GameObject	m_allowBase;

	// ヘッダ表示
	private	TweenPositionDisp	m_dispHeader;
	// フッター表示
	private	TweenPositionDisp	m_dispFooter;
	// 通信中表示
	private	GameObject	m_goConnect;

	// シーンモード
	private CheckTouch m_checkTouch = null;
	private FadeCtrl m_fadeFillter = null;
	private	TweenPositionDisp	m_dispTheaterMenu;
	private	TweenAlphaDisp		m_dispDarkFillter;

	private TweenPositionDisp	 m_dispBanner;
	private TweenPositionDisp	 m_dispBoxBtn;

	private TheaterMain m_theaterMain = null;
	private TheaterMenuMain m_theaterMenuMain = null;
	private DragHitFruit m_dragHitFruit = null;
	private Transform m_floorObjects = null;

	private CharaMsgWndCtrl m_charaMsgWndCtrl = null;

	private SCENE_MODE m_sceneMode;
	private SCENE_MODE m_prevSceneMode;
	public SCENE_MODE SceneMode {
		get {
			return this.m_sceneMode;
		}
		set {
			this.SetSceneMode(value);
		}
	}
	public SCENE_MODE PrevSceneMode {
		get {
			return this.m_prevSceneMode;
		}
	}

	private List<SCENE_MODE> m_OrderSceneModeList;
	private EventDelegate m_OrderSceneModeDelegate = null;
	private SCENE_MODE_WORK_STEP m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;

	private bool m_isTutorialPlay = false;
	public bool isTestLogin = false;

	public Transform m_sceneBase;

	private int m_baseCount = 0;

	//=====================================================================
	// accessor
	//=====================================================================
	public MenuController.THEATER_MODE GetTheaterMode() {
		return (MenuController.THEATER_MODE)SceneMode;
	}
	public void SetTheaterMode(MenuController.THEATER_MODE mode_) {
		SceneMode = (SCENE_MODE)mode_;
	}

	public MODE Mode {
		get {
			return m_mode;
		}
	}

	//=====================================================================
	// function
	//=====================================================================

	/// <summary>
	/// リセット
	/// </summary>
	private void Awake()
	{
		if( isTestLogin ) {
			Singleton<DORVELIOCmnLib>.GetInstance().TestLogin();
			testLoginStep = "start";
		}

		Boot.DebugInit();

		Singleton<TheaterComponent>.GetInstance().Init();
		Singleton<TheaterComponent>.GetInstance().tutorialMenuCtrl = this;

		m_checkTouch = base.transform.GetSafeComponent<CheckTouch>();
		m_fadeFillter = GameObject.Find("FadeFillter").GetSafeComponent<FadeCtrl>();

		m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
		m_guardMask.SetActive(false);

		Transform menuPanel = m_sceneBase.Find("MenuPanel");
		m_blackFillter = menuPanel.SafeFind("BlackFillter").gameObject;
		m_allowBase = menuPanel.SafeFind("TutorialAllowBase").gameObject;

		// メニュー共通表示
		m_menuCommonDisp = m_sceneBase.Find("MenuPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		Singleton<TheaterComponent>.GetInstance().menuCommonDisp = this.m_menuCommonDisp;
		// ヘッダ（という名の背景）
		m_header = m_menuCommonDisp.transform.FindChild("Header");
		// フッター（という名の背景）
		m_footer = m_menuCommonDisp.transform.FindChild("Footer");

		// Menu
		Transform menu = m_sceneBase.SafeFind("MenuPanel");
		// Theater
		Transform theaterRoot = menu;
		// Theater Main
		Transform theaterMain = theaterRoot.Find("TheaterMain");
		this.m_theaterMain = theaterMain.GetSafeComponent<TheaterMain>();
		Singleton<TheaterComponent>.GetInstance().theaterMainCtrl = this.m_theaterMain;
		this.m_dragHitFruit = theaterMain.GetSafeComponent<DragHitFruit>();
		this.m_floorObjects = theaterMain.SafeFind("FloorObjects");
		Singleton<TheaterComponent>.GetInstance().effectFruitStarCtrl = this.m_floorObjects.SafeFind("EffectFruitStar").GetSafeComponent<EffectFruitStarCtrl>();

		// Theater Menu Main
		this.m_theaterMenuMain = theaterRoot.FindChild("TheaterMenuMain").GetSafeComponent<TheaterMenuMain>();

		// Character Message Window
		this.m_charaMsgWndCtrl = m_sceneBase.Find("CharacterMessageWindow").GetSafeComponent<CharaMsgWndCtrl>();

		// ヘッダ表示位置
		m_dispHeader = m_header.GetSafeComponent<TweenPositionDisp>();
		// フッター表示位置
		m_dispFooter = m_footer.GetSafeComponent<TweenPositionDisp>();

		// Theater Menu
		this.m_dispTheaterMenu = this.m_theaterMenuMain.transform.FindChild("LeftAnchor/MenuBase").GetSafeComponent<TweenPositionDisp>();
		this.m_dispDarkFillter = theaterMain.SafeFind("DarkFillter").GetSafeComponent<TweenAlphaDisp>();

		{
			Transform rightAnchor = theaterRoot.SafeFind("MenuHome/RightAnchor");
			// バナー
			this.m_dispBanner = rightAnchor.SafeFind("BannerBase").GetSafeComponent<TweenPositionDisp>();
			// BOXボタン
			this.m_dispBoxBtn = rightAnchor.SafeFind("BoxBtnBase").GetSafeComponent<TweenPositionDisp>();
		}

		// 通信中表示
		GameObject uiRoot2D = GameObject.Find("UI Root (2D)");
		Transform ind = Utility.FindChild(uiRoot2D.transform, "Indicator");
		m_goConnect = ind.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive( false );

		// 共通ウィンドウ読み込み開始
		MonoSingleton<CommonWindow>.GetInstance().Load();
		// テキスト読み込み開始
		Singleton<TextResourceManager>.GetInstance().Load();

		this.m_OrderSceneModeList = new List<SCENE_MODE>();
		m_sceneMode = SCENE_MODE.MAIN;
		this.m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;

		Singleton<DorviTra>.GetInstance().SetTapInvalid( false );
	}

	private void Start()
	{
		m_step = STEP.NO;
	}

	public bool IsOrderSceneMode() {
		if (this.m_OrderSceneModeList.Count > 0) {
			return true;
		}
		return false;
	}

	public CheckTouch GetCheckTouchCtrl() {
		return this.m_checkTouch;
	}
	public Transform GetFloorObjectsParent() {
		return this.m_floorObjects;
	}
	public CharaMsgWndCtrl GetCharaMsgWndCtrl() {
		return this.m_charaMsgWndCtrl;
	}
	public DragHitFruit GetDragHitFruitCtrl() {
		return this.m_dragHitFruit;
	}

	/// <summary>
	/// ミニドラマプレイ中か
	/// </summary>
	/// <returns></returns>
	public bool IsTutorialPlay(){ return m_isTutorialPlay; }

	/// <summary>
	/// フィルター取得
	/// </summary>
	/// <returns></returns>
	public FadeCtrl GetFadeCtrl(){ return m_fadeFillter; }

	/// <summary>
	/// 黒フィルター表示設定
	/// </summary>
	public void SetBlackFillterShow(Boolean flag_){ m_blackFillter.SetActive(flag_); }

	/// <summary>
	/// 下の空間が使えるフィルター表示設定
	/// </summary>
	public void SetAllowBaseShow(Boolean flag_){ m_allowBase.SetActive(flag_); }
	
	public void SetReturn()
	{
		m_menuCommonDisp.FadeToLoadPrevLevel();
	}

	/// <summary>
	/// 通信中の表示
	/// </summary>
	private void SetDispConnect()
	{
		if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() ) {
			// フラグ表示
			if( !m_goConnect.activeSelf ) {
				m_goConnect.SetActive( true );
			}
		} else {
			// フラグ非表示
			if( m_goConnect.activeSelf ) {
				m_goConnect.SetActive( false );
			}
		}
	}

	/// <summary>
	/// 通信リクエスト
	/// </summary>
	private void SetRequest()
	{
		switch( m_mode ){
		case MODE.NO:
			// PlayerBasic取得
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, false);
			// PlayerDetail取得
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail(true, true, false);
			break;
		case MODE.MAIN:
			// オーダーがあれば取得する
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerHome(false, true, true);
			switch( this.SceneMode ) {
			case SCENE_MODE.MAIN:
				MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(false, true, false);
				break;
			default:
				Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: " + this.SceneMode.ToString());
				break;
			}

			break;
		}
		//プレイヤーステータス取得
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, false, true);
	}

	/// <summary>
	/// 通信終了のチェック
	/// </summary>
	private void Update()
	{
		if( this.testLoginStep != string.Empty ) {
			// 通信完了を待つようテスト用
			switch( this.testLoginStep ) {
			case "start":
				if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() ) break;	// 通信形態が成功したら
				this.testLoginStep = "request";
				break;
			case "request":
				// PlayerState取得
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( true, true, true, true );
				// 持っているカード情報取得
				MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList( true, true, true );
				// 持っているショー衣装情報取得
				MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar( true, true, true );
				// 持っているギフトアイテム一覧取得
				MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList( true, true, true );
				// 持っているキャラ一覧
				MonoSingleton<RequestManager>.GetInstance().RequestCardList( true, true, true );
				// 持っているデッキ情報一覧取得
				MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList( true, true, true );

				// マスタ情報取得
				MonoSingleton<MasterManager>.GetInstance().RequestOrderMstVersionMaster( true, false );
				// USER_DATA_SYSTEM(空)
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false );
				// COMMON_NG_WORD(空)
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.COMMON_NG_WORD, false );

				this.testLoginStep = "requestWait";
				break;
			case "requestWait":
				if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() ) break;	// 通信形態が成功したら
				this.testLoginStep = "finish";
				break;
			case "finish":
				this.testLoginStep = string.Empty;
				break;
			}

			return;
		}

		if( Singleton<UserStatus>.GetInstance().sKey == null ) {		// ユーザー情報取得前
			return;
		}

		// DorviTraの回転タッチ判定を更新
		Singleton<DorviTra>.GetInstance().Update();

		// ステップチェック
		if( m_step != m_stepHis ) {
			m_stepHis = m_step;
			switch( m_step ) {
			// 通信要求
			case STEP.NO:
				SetRequest();
				break;
			// 通信待ち
			case STEP.CONNECT:
				this.SetRequest();
				break;
			// メインロビーなど
			case STEP.MAIN:
				m_sceneBase.gameObject.SetActive(true);

				// メニュー共通
				m_menuCommonDisp.gameObject.SetActive(true);
				m_menuCommonDisp.Init(true, true, true, true);
				// プレイヤー・ステータスの初期化
				m_menuCommonDisp.InitPlayerStateDisp();
				// ショップボタンを非アクティブにしておく
				m_menuCommonDisp.JewelShopBtnActive(false);

				// シアターメニュー
				m_theaterMenuMain.gameObject.SetActive(true);
				m_theaterMenuMain.SetColliderEnable(false);
				// シアターメイン
				this.m_theaterMain.Setting();

				switch( this.SceneMode ) {
				case SCENE_MODE.MAIN:
					MonoSingleton<TheaterSound>.GetInstance().PlayBGM( TheaterSound.BGM_LABEL.HOME );
					this.m_dragHitFruit.SetEnable( false );
					//FadeInでリビングへ
					this.m_fadeFillter.In( null, 0.0f );
					break;
				default:
					Singleton<LogCatcher>.GetInstance().LogError("unknown start scene mode: " + this.SceneMode.ToString());
					break;
				}
				break;
			}
		}

		switch( m_step ) {
		// 情報取得
		case STEP.NO:
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false ) {		// 通信形態が成功したら
				m_mode = MODE.MAIN;
				m_step = STEP.CONNECT;
			}
			break;
		// 情報取得後
		case STEP.CONNECT:
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false ) {		// 通信形態が成功したら
				switch( m_mode ) {
				case MODE.MAIN:
					m_step = STEP.MAIN;
					break;
				}
			}
			break;
		// 終了チェック
		case STEP.MAIN :
			break;
		}

		this.UpdateSceneMode();

		//通信中の表示
		SetDispConnect();
	}

	/// <summary> シーン遷移モードの変更（通信中のみ）の受け付け </summary>
	/// <remarks> OrderSceneModeを使って、通信終了後に任意の関数を坐してシーン遷移モードを変更する。（ゲートの様なFadeでの画面遷移からの復帰用） </remarks>
	private void SetSceneModeConnectCallback(EventDelegate.Callback cb_) {
		// 関数指定
		if( cb_ != null ) {
			this.m_OrderSceneModeDelegate = new EventDelegate();
			this.m_OrderSceneModeDelegate.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
		}
		// 通信中モードへ
		this.m_sceneModeStep = SCENE_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log( "SceneMode[Connecting]" );
		// インジケーター
		m_guardMask.SetActive( true );
	}

	// 各画面のシーンモードの更新
	private void UpdateSceneMode() {
		if (this.m_OrderSceneModeList.Count <= 0) {
			return;
		}

		SCENE_MODE nextSceneMode = this.m_OrderSceneModeList[0];
		if( nextSceneMode == this.m_sceneMode ) {
			this.m_OrderSceneModeList.RemoveAt( 0 );
			return;		// セットしたモードと、今回のモードが同じだったらおかしい
		}

			switch( this.m_sceneModeStep ) {
			case SCENE_MODE_WORK_STEP.TERM:
				switch( this.m_sceneMode ) {
				case SCENE_MODE.MAIN:
					break;
				case SCENE_MODE.GET_EFFECT:
					switch( nextSceneMode ) {
					case SCENE_MODE.MAIN:
						this.m_isTutorialPlay = true;
						break;
					}
					break;
				}
				// 通信に切り替われるかチェック
				if (this.m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT) {
					this.m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
				}
				break;

			case SCENE_MODE_WORK_STEP.CONNECT:
				// 通信処理が終わるまで待つ
				if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() ) {
					return;
				}

				// 通信終了後も画面遷移
				if (this.m_OrderSceneModeDelegate != null) {
					this.m_OrderSceneModeDelegate.Execute ();
				}
				this.m_OrderSceneModeDelegate = null;

				this.m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
				m_guardMask.SetActive( false );	// インジケーターを止める
				break;

			case SCENE_MODE_WORK_STEP.INIT:

				switch( nextSceneMode ) {
				case SCENE_MODE.MAIN:
					this.m_dispTheaterMenu.Show();
					this.m_dispBanner.Show();
					this.m_dispBoxBtn.Show();
					this.m_dispDarkFillter.Hide();
					break;
				case SCENE_MODE.GET_FRUIT:
					this.m_dispFooter.Hide();
					this.m_dispTheaterMenu.Hide();
					this.m_dispBanner.Hide();
					this.m_dispBoxBtn.Hide();
					this.m_dispDarkFillter.Show();

					m_blackFillter.gameObject.SetActive( false );
					m_allowBase.gameObject.SetActive( false );
					break;
				case SCENE_MODE.FINISH:
					m_menuCommonDisp.SetFuncBtnActive( true );
					m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.TITLE_LOAD );
					// チュートリアルメイン更新
					MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN007, false, true, false );
						
						
					#if UNITY_IOS
					var foxCode = 6159;
					var userId = Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString();
					//FOX計測
					FoxPlugin.sendLtv(foxCode,userId);
					Debug.Log("send FOX : "+foxCode.ToString()+ "," +userId.ToString());
					#endif
						
					break;
				}
				this.m_prevSceneMode = this.m_sceneMode;
				this.m_sceneMode = nextSceneMode;
				Singleton<LogCatcher>.GetInstance().Log( "SceneMode: " + this.m_prevSceneMode + " -> " + this.m_sceneMode ); 

				this.m_OrderSceneModeList.RemoveAt( 0 );
				this.m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
				break;
			}
	}

	// シーンモードのセット
	private void SetSceneMode( SCENE_MODE mode_ ) {
		if (this.m_sceneMode == mode_) {	// すでにそのシーンモードだったら
			return;
		}

		if (this.m_OrderSceneModeList.Count >= 1 && this.m_OrderSceneModeList[this.m_OrderSceneModeList.Count - 1] == mode_) {   // 1個前のモードと同じだったらおかしい
			return;
		}

		this.m_OrderSceneModeList.Add(mode_);
		Singleton<LogCatcher>.GetInstance().Log("GoodsMode[Change Order]:" + this.m_sceneMode + " -> " + mode_);
	}

	public bool IsSceneModeOrder() {
		return this.m_OrderSceneModeList.Count > 0 ? true : false;
	}
}
