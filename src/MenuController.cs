/*
 * Runs the home theater menu scene. Awake caches every view and controller from the scene
 * hierarchy and takes the starting theater mode from statics set before the scene loaded. Update
 * then runs a startup step machine: it sends a player state request, issues the startup requests
 * one at a time in a coroutine, and finally shows the menu. Theater modes are never switched
 * directly. The TheaterMode setter and SetTheaterMode append to m_OrderTheaterModeList, and
 * UpdateTheaterMode carries the head entry through leave work, an optional wait for server
 * requests with a stored callback, and entry work, one step per frame. On scene start, CHECK_FIRST
 * fills m_firstWorkList with pending events (mini dramas, news, login and friend bonuses, the atom
 * check, a tutorial), and WORK_FIRST and END_FIRST walk through that list before MAIN.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuController : Base
{
	/// <summary>
	/// Update moves m_mode from NO to HOME once the startup requests have finished; SetRequest and
	/// CoroutineSetWaitRequest branch on it to choose which requests to send.
	/// </summary>
	public enum MODE
	{
		NO = 0,
		HOME,		// ホーム
		GACHA,		// ガチャ画面
		MAX,
	};

	/// <summary>
	/// Awake casts these values straight to THEATER_MODE, so each must equal a THEATER_MODE value.
	/// DEBUG and SCENE_IN share 0, which is THEATER_MODE.SCENE_IN, while MAIN and BACKSTAGE copy
	/// their THEATER_MODE numbers. Example: SetStartTheaterMode(BACKSTAGE) before the scene loads
	/// makes Awake start m_theaterMode at THEATER_MODE.BACKSTAGE.
	/// </summary>
	public enum START_THEATER_MODE
	{
		DEBUG = 0,
		SCENE_IN = 0,
		MAIN = (int)THEATER_MODE.MAIN,
		BACKSTAGE = (int)THEATER_MODE.BACKSTAGE,
	}

	/// <summary>
	/// Startup sequence run by Update. NO sends the player state request, CONNECT waits for the
	/// request coroutine and any system dialog, and HOME_MAIN shows the menu and processes the
	/// theater-mode queue every frame.
	/// </summary>
	private enum STEP
	{
		NO = 0,
		CONNECT,
		HOME_MAIN,
		EXIT,
		MAX,
	}

	/// <summary>
	/// Holder for the friend whose theater or profile is shown; one instance is kept in the static
	/// m_FriendTheaterData so it outlives a scene load.
	/// </summary>
	public class FriendTheaterData
	{
		public PlayerData.Friend friendData;
	}

	/// <summary>
	/// Layout choices handed in through SetRequestParamTheaterAvatar and sent with
	/// RequestOrderChangeTheatreAvatar when the layout screen is left through LAYOUT_DISPOFF.
	/// </summary>
	public class RequestParamTheaterAvatar
	{
		public int stage;
		public int wall;
		public int floor;
		public int chair;
		public List<int> interiors;
		public List<int> buyList;

		public RequestParamTheaterAvatar()
		{
			// 内装用IDリストの作成
			interiors = new List<int>();
			buyList = new List<int>();
		}
	}

	/// <summary>
	/// Filled by FriendOrder and read by three later modes: leaving TO_FRIEND_ORDER sends
	/// targetUid, FRIEND_ORDER puts targetName in the result message, and RETURN_FRIEND_ORDER runs
	/// finishCallback and queues returnTheaterMode.
	/// </summary>
	public class FRIEND_ORDER_INFO
	{
		public ulong			targetUid;
		public string			targetName;
		public EventDelegate	finishCallback;
		public THEATER_MODE		returnTheaterMode;
	}

	/// <summary>
	/// The numbers matter only where START_THEATER_MODE casts to them. Adding a member before MAIN
	/// or BACKSTAGE shifts those numbers and changes which mode a start value selects. NONE serves
	/// as "no replacement" in the step-work return values and as "nothing armed" in
	/// m_theaterWaitMode.
	/// </summary>
	public enum THEATER_MODE
	{	
		SCENE_IN = 0,			// シーン開始
		CHECK_FIRST,			// 初回起動時イベントチェック
		WORK_FIRST,				// 初回起動時イベント
		END_FIRST,				// 初回起動時イベント終了
		START_MAIN,				// シーン開始終了（演出あり）
		LOGIN_BONUS,			// ログインボーナス
		FRIEND_BONUS,			// フレンドボーナス
		LAYOUT_DISPOFF,			// 爆弾・宝箱の表示設定終了待ち
		CHECK_ATOM,				// アトムのチェック
		WAIT_ATOM,				// アトム待ち
		WAIT_ATOM_DIALOG,		// アトムのダイアログ待っている状態
		MT_UNLOCK_INTERIOR,		// 初回ミニチュートリアル(内装画面が解放された)

		FIRST_NEWS,				// 初回お知らせ
		MINI_DRAMA,				// ミニドラマ（株ネタなど）
		MINI_DRAMA_WAIT,		// ミニドラマ再生中待ち
		FOOTER_TUTORIAL,		// フッターチュートリアル

		MAIN,					// メイン画面
		THEATER_LOOK,			// 劇場の眺めタッチ待ち
		GET_FRUIT,				// フルーツ取得時のフェード暗転中
		GET_EFFECT,				// フルーツ取得時のフェード暗転中のエフェクト
		OPEN_MENU,				// メニューを開いた
		LAYOUT,					// 配置モード画面
		LAYOUT_LOOK,			// 配置モード上画面を眺める
		LAYOUT_INTERIOR,		// 配置モード上の内装配置画面
		LAYOUT_CHECK,			// 配置モード上の内容確認画面
		TO_BACKSTAGE,			// 楽屋手前
		BACKSTAGE,				// 楽屋

		CHECK_USER,				// 再開始による異動による確認ダイアログ中

		RETURN_BACKSTAGE,

		TO_INFORMATION,			// お知らせへ移動
		INFORMATION,			// お知らせ
		RETURN_INFORMATION,		// お知らせを戻る

		TO_PRESENT,				// プレゼントへ移動
		PRESENT,				// プレゼント
		RETURN_PRESENT,			// プレゼントを戻る

		FRIEND_TEATER,			// フレンドの劇場に遊びに行く

		TO_MARKLIST,			// マーク一覧へ移動
		MARKLIST,				// マーク一覧
		RETURN_MARKLIST,		// マーク一覧を戻る

		TO_FRIENDGO,			// フレンドROOMへ移動
		FRIENDGO,				// フレンドROOM一覧
		RETURN_FRIENDGO,		// フレンドROOM一覧を戻る

		TO_FRIEND_ORDER,		// フレンド申請
		FRIEND_ORDER,			// フレンド申請
		RETURN_FRIEND_ORDER,	// フレンド申請完了

		OPEN_ETC_MENU,			// その他メニュー

		NONE,
	}

	// 劇場・楽屋・キャラ選択画面の遷移ステップ
	private enum THEATER_MODE_WORK_STEP
	{
		/// <summary>
		/// Each queued change goes TERM then INIT. CONNECT sits between them only when the TERM
		/// work sent a request through SetTheaterModeConnectCallback. UpdateTheaterMode runs one
		/// step per frame and resets to TERM after INIT.
		/// </summary>
		TERM,	// モードの終了開始処理
		CONNECT,// 通信中
		INIT,	// モードの初期化処理
	}

	/// <summary>
	/// MAIN is the "nothing reserved" marker, so only the first reservation is kept until
	/// ReflectReserveNextTheaterMode clears it, and MAIN itself cannot be reserved.
	/// </summary>
	public void SetReserveNextTheaterMode(THEATER_MODE mode_)
	{
		if(m_reserveNextTheaterMode != THEATER_MODE.MAIN) return;	//複数入ることが無いように

		m_reserveNextTheaterMode = mode_;
	}

	public bool IsReserveNextTheaterMode()
	{
		if(m_reserveNextTheaterMode == THEATER_MODE.MAIN) return false;

		return true;
	}

	/// <summary>
	/// Queues the reserved mode through the TheaterMode setter, then resets the marker. With
	/// nothing reserved this queues MAIN, which SetTheaterMode drops when MAIN is current or
	/// already last in the queue.
	/// </summary>
	public void ReflectReserveNextTheaterMode()
	{
		TheaterMode = m_reserveNextTheaterMode;

		m_reserveNextTheaterMode = THEATER_MODE.MAIN;	//予約を解除
	}
	/// <summary>
	/// The getter reports the mode in force. The setter only queues a change through
	/// SetTheaterMode, so the getter shows the new value only after UpdateTheaterMode finishes that
	/// change's INIT step on a later frame.
	/// </summary>
	public THEATER_MODE TheaterMode
	{
		get
		{
			return m_theaterMode;
		}
		set
		{
			SetTheaterMode(value);
		}
	}
	/// <summary>
	/// Set by UpdateTheaterMode to the mode that was left on the most recently completed change;
	/// OnClickEtcMenu and TheaterModeBack return to it.
	/// </summary>
	public THEATER_MODE PrevTheaterMode
	{
		get
		{
			return m_prevTheaterMode;
		}
	}
	public void SetRequestParamTheaterAvatar(RequestParamTheaterAvatar param_)
	{
		m_RequestParamTheaterAvatar = param_;
	}
	public MODE Mode{get{return m_mode;}}

	/// <summary>
	/// The callback is rewrapped as an EventDelegate by target and method name, so cb_ must be an
	/// instance method of a MonoBehaviour. Calling again before the flow has ended replaces the
	/// stored info for every later step.
	/// </summary>
	public void FriendOrder(ulong targetUid_, string targetName_, THEATER_MODE returnMode_, EventDelegate.Callback cb_ = null)
	{
		m_friendOrderInfo = new FRIEND_ORDER_INFO();

		m_friendOrderInfo.targetUid = targetUid_;
		m_friendOrderInfo.targetName = targetName_;

		if (cb_ != null)
		{
			m_friendOrderInfo.finishCallback = new EventDelegate();
			m_friendOrderInfo.finishCallback.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
		}
		else
		{
			m_friendOrderInfo.finishCallback = null;
		}

		m_friendOrderInfo.returnTheaterMode = returnMode_;

		TheaterMode = THEATER_MODE.TO_FRIEND_ORDER;
	}

	public bool IsEtcMenuDisp
	{
		get{ return m_etcMenuDialog.activeSelf; }
	}

	public bool IsJewelShopDisp
	{
		get{ return m_jewelShopDialog.activeSelf; }
	}

	// View側の各パーツを設定
	public GameObject			m_menuBase;
	/// <summary>
	/// Set in the inspector. Awake finds the Theater and Backstage children under m_idolPanel and
	/// m_bgPanel and most menus and dialogs under m_menuPanel, so these must be assigned before
	/// Awake runs.
	/// </summary>
	public Transform			m_idolPanel;
	public Transform			m_bgPanel;
	public Transform			m_menuPanel;

	// ============================================================
	// 状態
	private MODE				m_mode;
	private STEP				m_step;
	/// <summary>
	/// Starts at MAX so it differs from STEP.NO, which makes Update run the entry work for NO on
	/// the first frame that passes the key check.
	/// </summary>
	private STEP				m_stepHis = STEP.MAX;
	private THEATER_MODE		m_reserveNextTheaterMode = THEATER_MODE.MAIN;
	/// <summary>
	/// Armed with LAYOUT_DISPOFF on entering that mode. UpdateTheaterMode checks it before the
	/// queue and queues MAIN once the layout view is inactive.
	/// </summary>
	private THEATER_MODE		m_theaterWaitMode = THEATER_MODE.NONE;

	/// <summary>
	/// Non-empty while the test login sequence runs; Update hands each of those frames to
	/// TestLoginWork until it becomes empty again.
	/// </summary>
	private string testLoginStep = string.Empty;
	public bool isTestLogin = false;

	// 画面の生成物
	private MenuCommonDisp		m_menuDisp					= null;

	// 各画面用Transform(HOME)
	private Transform			m_header					= null;
	private Transform			m_statusDisp				= null;
	private Transform			m_footer					= null;
	private Transform			m_floorObjects				= null;

	private Transform			m_btnCutPlane				= null;

	private GameObject			m_guardMask					= null;

	// トゥイーン系
	private TweenPositionDisp	m_dispHeader				= null;
	private DispTweenCtrl		m_dispTensionBase			= null;
	private DispTweenCtrl		m_dispEpBase				= null;
	private TweenPositionDisp	m_dispFooter				= null;
	private TweenPositionDisp	m_dispLoopBanner			= null;
	private TweenPositionDisp	m_dispFixBanner				= null;
	private TweenPositionDisp	m_dispBoxBtn				= null;
	private TweenPositionDisp	m_dispTheaterMenu			= null;

	private MenuDispCtrl		m_dispHuman					= null;
	private MenuDispCtrl		m_dispLayout				= null;
	private MenuDispCtrl		m_dispLayoutChairDammy		= null;
	private TweenAlphaDisp		m_dispBackstage				= null;
	private TweenAlphaDisp		m_dispBackstageMenu			= null;
	private TweenAlphaDisp		m_dispDarkFillter			= null;
	private TweenAlphaDisp		m_dispIdolComment			= null;

	private GameObject			m_backgroundTheater			= null;
	private GameObject			m_backgroundBackstage		= null;

	private GameObject			m_idolTheater				= null;
	private GameObject			m_idolBackstage				= null;

	private MenuHomeMain			m_homeMain;
	private GameObject			m_goConnect					= null;
	private TheaterMain			m_theaterMain				= null;
	private TheaterMenuMain		m_theaterMenuMain			= null;
	private AvatorEffectMain	m_avatorEffectMain			= null;
	private DragHitFruit		m_dragHitFruit				= null;
	private HumanMain			m_humanMain					= null;
	private	LayoutMain			m_layoutMain				= null;
	private BackstageMain		m_backstageMain				= null;
	private BackstageMenuMain	m_backstageMenuMain			= null;
	private IdolCommentCtrl		m_idolCommentCtrl			= null;

    private DialogCtrl          m_cmnDialog = null;
    private PresentDialogCtrl   m_presentDialog = null;
	private MarkListDialogCtrl	m_markListDialog = null;
	private FriendGoListCtrl	m_friendGoListDialog = null;

	private ShopDialogCtrl		m_shopDialog;

	private CheckTouch			m_checkTouch				= null;
	private FadeCtrl			m_fadeFillter				= null;
	private LoopBannerBaseCtrl	m_loopBannerCtrl			= null;

	private IdolCtrl			m_sdIdol					= null;
	/// <summary>
	/// Indices collected through OrderFruitGetIndexList. They are sent with the harvest request
	/// when GET_FRUIT moves to GET_EFFECT, and cleared only after the spectator update that
	/// follows.
	/// </summary>
	private List<int>			m_fruitGetIndexList			= null;
	private LoginBonusBaseMain	m_loginBonusBase			= null;
	private CommonDialogCtrl	m_friendBonusBase			= null;
	private MiniTutorialCtrl	m_miniTutorialCtrl			= null;
	private ItemUseDialogCtrl	m_itemUseDialogCtrl			= null;
	private FooterTutorialMain	m_footerTutorialMain		= null;
	private GameObject			m_etcMenuDialog				= null;
	private GameObject			m_jewelShopDialog			= null;

	private bool				m_isMiniTutorialLayout		= false;
	private bool				m_isMiniTutorialLayoutIn	= false;
	private int					m_baseCount					= 0;

	private THEATER_MODE				m_theaterMode;
	private THEATER_MODE				m_prevTheaterMode;
	/// <summary>
	/// First-in, first-out list of requested modes. Index 0 is the change in progress; it is
	/// removed only when its INIT step finishes or when it already equals the current mode.
	/// </summary>
	private List<THEATER_MODE>			m_OrderTheaterModeList	= null;
	/// <summary>
	/// Set during TERM work and run once by TheaterModeConnectStepWork after every request has
	/// finished.
	/// </summary>
	private EventDelegate				m_OrderTheaterModeDelegate = null;
	private THEATER_MODE_WORK_STEP		m_TheaterModeStep		= THEATER_MODE_WORK_STEP.TERM;
	private RequestParamTheaterAvatar	m_RequestParamTheaterAvatar = null;
	private bool						bFirstLoginBonus		= false;

	private FRIEND_ORDER_INFO	m_friendOrderInfo = null;

	private MiniDramaBaseMain			m_miniDramaBase			= null;
	private List<SdCommercialData>		m_miniDramaList			= null;

	private StampGeneratorMain			m_stampGenerator		= null;

	// 起動初期化のみ必要
	private static START_THEATER_MODE	m_StartTheaterMode		= START_THEATER_MODE.DEBUG;
	/// <summary>
	/// Static so the values survive the level load. Awake reads the start mode once and puts it
	/// back to DEBUG.
	/// </summary>
	private static ulong				m_StartTheaterValue		= 0;
	private static FriendTheaterData	m_FriendTheaterData		= new FriendTheaterData();

	private bool						m_isWaitRequest			= false;						// 追加した通信終了待ち
	/// <summary>
	/// Set when the atom dialog closes, so a later CHECK_FIRST pass does not queue CHECK_ATOM
	/// again.
	/// </summary>
	private bool						m_isCheckAtom			= false;
	/// <summary>
	/// Filled once in CHECK_FIRST in display order. Index 0 is the event running; END_FIRST removes
	/// it.
	/// </summary>
	private List<THEATER_MODE>			m_firstWorkList;		// 初回起動時イベント振り分け用

	/// <summary>
	/// Copies only friendData into the current static instance, whereas SetFriendTheaterData
	/// replaces the instance itself.
	/// </summary>
	public static void SetStartFriendTheaterMode(FriendTheaterData friendTheaterData_)
	{
		m_FriendTheaterData.friendData = friendTheaterData_.friendData; 
	}

	public static void SetFriendTheaterData(FriendTheaterData data_)
	{
		m_FriendTheaterData = data_;
	}
	public static FriendTheaterData GetFriendTheaterData()
	{
		return m_FriendTheaterData;
	}

	private void Awake()
	{
		// The test login starts before anything else. From then on Update sends every frame to
		// TestLoginWork until that sequence ends.
		if (isTestLogin)
		{
			Singleton<DORVELIOCmnLib>.GetInstance().TestLogin();
			testLoginStep = "start";
		}

		Boot.DebugInit();
		Singleton<TheaterComponent>.GetInstance().Init();
		// Registers this controller in the shared TheaterComponent so other components can reach
		// it through that singleton.
		Singleton<TheaterComponent>.GetInstance().menuCtrl = this;

		// 表示するインデックスを格納しておく
		m_fruitGetIndexList = new List<int>();

		// リーダーキャラのリアクション音声IDをランダムで選ぶ
		Singleton<DORVELIOCmnLib>.GetInstance().SetRandomReaderCharacterId();

		// ============================================================
		// 各コンポーネント取得
		m_checkTouch			= this.transform.GetSafeComponent<CheckTouch>();
		m_fadeFillter			= GameObject.Find("FadeFillter").GetSafeComponent<FadeCtrl>();

		m_idolTheater			= m_idolPanel.SafeFind("Theater").gameObject;
		m_idolBackstage			= m_idolPanel.SafeFind("Backstage").gameObject;

		m_backgroundTheater		= m_bgPanel.SafeFind("Theater").gameObject;
		m_backgroundBackstage	= m_bgPanel.SafeFind("Backstage").gameObject;

		Transform				menuPanelTrans = m_menuPanel;
		m_guardMask				= menuPanelTrans.SafeFind("GuardMask").gameObject;
		m_btnCutPlane			= menuPanelTrans.SafeFind("BtnCutPlane");

		Transform				menuInstasnceTrans = menuPanelTrans;
		Transform				dialogInstasnceTrans = menuPanelTrans;

		m_menuDisp					= menuInstasnceTrans.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_etcMenuDialog				= m_menuDisp.transform.SafeFind("MenuDialog").gameObject;
		m_jewelShopDialog			= m_menuDisp.transform.SafeFind("ShopDialog").gameObject;
		m_shopDialog				= m_jewelShopDialog.GetSafeComponent<ShopDialogCtrl>();

		// The ETC_MENU button is wired to OnClickEtcMenu, which toggles the OPEN_ETC_MENU mode.
		m_menuDisp.SetChangeWork(MenuCommonDisp.LEVEL_ID.ETC_MENU, OnClickEtcMenu);

		Singleton<TheaterComponent>.GetInstance().menuCommonDisp = m_menuDisp;

		// HEADER系
		m_header				= m_menuDisp.transform.FindChild("Header");
		m_statusDisp			= m_header.transform.SafeFind("StatusBase");
		
		// FOOTER系
		m_footer				= m_menuDisp.transform.FindChild("Footer");

		// Dialog.
		m_cmnDialog				= dialogInstasnceTrans.SafeFind("CmnDialogPanel/CmnDialog").GetSafeComponent<DialogCtrl>();
        m_presentDialog         = dialogInstasnceTrans.SafeFind("PresentDialogPanel/PresentDialog").GetSafeComponent<PresentDialogCtrl>();
		m_markListDialog		= dialogInstasnceTrans.SafeFind("MarkListDialog").GetSafeComponent<MarkListDialogCtrl>();
		m_friendGoListDialog	= dialogInstasnceTrans.SafeFind("FriendGoListDialog").GetSafeComponent<FriendGoListCtrl>();

		m_homeMain				= menuInstasnceTrans.Find("MenuHomeMain").GetSafeComponent<MenuHomeMain>();
		m_loopBannerCtrl		= (m_homeMain.transform.SafeFind("RightAnchor/LoopBannerPosBase/LoopBannerBase")).GetSafeComponent<LoopBannerBaseCtrl>();
		// Starts hidden; the HOME_MAIN entry work shows it for the SCENE_IN start.
		m_homeMain.gameObject.SetActive(false);

		Transform				theaterMainTrans =menuInstasnceTrans.Find("TheaterMain");
		m_theaterMain					= theaterMainTrans.GetSafeComponent<TheaterMain>();
		Singleton<TheaterComponent>.GetInstance().theaterMainCtrl = m_theaterMain;

		m_idolCommentCtrl				= (m_theaterMain.transform.SafeFind("IdolComment")).GetSafeComponent<IdolCommentCtrl>();
		m_dispIdolComment				= (theaterMainTrans.SafeFind("IdolComment")).GetSafeComponent<TweenAlphaDisp>();
		m_dispDarkFillter				= (theaterMainTrans.SafeFind("DarkFillter")).GetSafeComponent<TweenAlphaDisp>();		
		m_avatorEffectMain				= theaterMainTrans.SafeFind("Avator").GetSafeComponent<AvatorEffectMain>();
		m_dragHitFruit					= theaterMainTrans.GetSafeComponent<DragHitFruit>();

		// Holds only until the start mode is applied further down in Awake.
		m_theaterMode					= THEATER_MODE.MAIN;
		m_floorObjects					= theaterMainTrans.SafeFind("FloorObjects");
		Singleton<TheaterComponent>.GetInstance().effectFruitStarCtrl = m_floorObjects.SafeFind("EffectFruitStar").GetSafeComponent<EffectFruitStarCtrl>();
		m_humanMain						= m_floorObjects.FindChild("Human").GetSafeComponent<HumanMain>();

		m_layoutMain					= menuInstasnceTrans.SafeFind("TheaterLayoutMain").GetSafeComponent<LayoutMain>();
		m_theaterMenuMain				= menuInstasnceTrans.FindChild("TheaterMenuMain").GetSafeComponent<TheaterMenuMain>();

		m_backstageMain					= menuInstasnceTrans.SafeFind("TheaterBackstageMain").GetSafeComponent<BackstageMain>();
		m_dispBackstage					= m_backstageMain.transform.GetSafeComponent<TweenAlphaDisp>();
		m_backstageMenuMain				= menuInstasnceTrans.SafeFind("TheaterBackstageMenuMain").GetSafeComponent<BackstageMenuMain>();
		m_dispBackstageMenu				= m_backstageMenuMain.transform.GetSafeComponent<TweenAlphaDisp>();

		m_loginBonusBase				= m_menuPanel.SafeFind("LoginBonusBase").GetSafeComponent<LoginBonusBaseMain>();
		m_miniDramaBase					= m_menuPanel.SafeFind("MiniDramaBase").GetSafeComponent<MiniDramaBaseMain>();
		m_friendBonusBase				= m_menuPanel.SafeFind("FriendBonusBase").GetSafeComponent<CommonDialogCtrl>();
		m_miniTutorialCtrl				= m_menuPanel.SafeFind("MiniTutorial").GetSafeComponent<MiniTutorialCtrl>();
		m_itemUseDialogCtrl				= m_menuPanel.SafeFind("ItemUseDialog").GetSafeComponent<ItemUseDialogCtrl>();
		m_stampGenerator				= m_menuPanel.SafeFind("StampGenerator").GetSafeComponent<StampGeneratorMain>();
		m_footerTutorialMain			= m_menuPanel.SafeFind("FooterTutorialPanel").GetSafeComponent<FooterTutorialMain>();

		m_dispHeader					= m_header.GetSafeComponent<TweenPositionDisp>();
		m_dispEpBase					= m_header.SafeFind("EpBase").GetSafeComponent<DispTweenCtrl>();
		m_dispTensionBase				= m_header.SafeFind("TensionGageBase").GetSafeComponent<DispTweenCtrl>();
		m_dispFooter					= m_footer.GetSafeComponent<TweenPositionDisp>();

		Transform rightTrans			= m_homeMain.transform.SafeFind("RightAnchor");
		m_dispLoopBanner				= rightTrans.SafeFind("LoopBannerPosBase").GetSafeComponent<TweenPositionDisp>();
		m_dispFixBanner					= rightTrans.SafeFind("FixEventBannerBase").GetSafeComponent<TweenPositionDisp>();
		m_dispBoxBtn					= rightTrans.SafeFind("BoxBtnBase").GetSafeComponent<TweenPositionDisp>();
		m_dispTheaterMenu				= m_theaterMenuMain.transform.FindChild("LeftAnchor/MenuBase").GetSafeComponent<TweenPositionDisp>();
		m_dispHuman						= m_humanMain.transform.GetSafeComponent<MenuDispCtrl>();
		m_dispLayout					= m_layoutMain.transform.GetSafeComponent<MenuDispCtrl>();
		m_dispLayoutChairDammy			= m_floorObjects.SafeFind("LayoutChairDammy").GetSafeComponent<MenuDispCtrl>();

		// ============================================================
		// セーブデータ読込
		TestTheaterData		testData = Singleton<TestTheaterData>.GetInstance();
		testData.Load();
		testData.LoadIdolStat();

		// Indicator
		Transform canvasTrans = GameObject.Find("UI Root (2D)").transform;
		Transform indicatorTrans = Utility.FindChild(canvasTrans, "Indicator");
		m_goConnect = indicatorTrans.SafeFind("IndConnect").gameObject;
		// Starts hidden; SetDispConnect shows and hides it each frame according to request
		// activity.
		m_goConnect.SetActive(false);

		MonoSingleton<CommonWindow>.GetInstance().Load();

		Singleton<TextResourceManager>.GetInstance().Load();

		m_OrderTheaterModeList				= new List<THEATER_MODE>();
		m_firstWorkList						= new List<THEATER_MODE>();

		// The cast works because START_THEATER_MODE values equal THEATER_MODE values. With the
		// default DEBUG (0) the scene starts in SCENE_IN. Resetting the static right after means a
		// later load without SetStartTheaterMode also starts in SCENE_IN.
		m_theaterMode						= (THEATER_MODE)m_StartTheaterMode;
		Singleton<AppLog>.GetInstance().Log("START THEATER MODE ["+m_theaterMode+"]", AppLog.TYPE.INFO);
		m_StartTheaterMode					= START_THEATER_MODE.DEBUG;	// DEBUGで戻す
		m_TheaterModeStep					= THEATER_MODE_WORK_STEP.TERM;
		Singleton<DorviTra>.GetInstance().SetTapInvalid(false);
	}

	private void OnEnable()
	{
	}

	// Use this for initialization
	private void Start ()
	{
		// STEP.NO combined with m_stepHis at MAX makes the first eligible Update send the player
		// state request.
		m_step = STEP.NO;
	}

	public static void SetStartTheaterMode(START_THEATER_MODE mode_, ulong value_ = 0)
	{
		m_StartTheaterMode	= mode_;
		m_StartTheaterValue = value_;
	}

	/// <summary>
	/// Acts as a toggle. Closing queues PrevTheaterMode, which is the mode left when OPEN_ETC_MENU
	/// was entered, as long as no other change has completed since then.
	/// </summary>
	public void OnClickEtcMenu()
	{
		if(TheaterMode != THEATER_MODE.OPEN_ETC_MENU)
		{
			TheaterMode = THEATER_MODE.OPEN_ETC_MENU;
		}
		else
		{
			TheaterMode = PrevTheaterMode;
		}
	}

	public bool IsOrderTheaterMode()
	{
		// True while any change is queued or still in progress, since the head entry stays in the
		// list until its INIT step completes.
		if(m_OrderTheaterModeList.Count > 0)	return true;

		return false;
	}

	public void OrderFruitGetIndexList(int index_)
	{
		m_fruitGetIndexList.Add(index_);
	}

	//--------------------
	//--- ゲッター系
	public MenuCommonDisp GetMenuCommonDisp()
	{
		return m_menuDisp;
	}

	//-----------------------------------
	// フレンドのプロフィールを見る
	public void OpenFriendProfile()
	{
		// m_FriendTheaterData starts as an empty instance, but SetFriendTheaterData can replace it
		// with null, which is why this check exists; friendData inside it may still be unset.
		if(m_FriendTheaterData == null)
		{
			Debug.LogError("m_FriendTheaterData is null");
			return;
		}

		m_menuDisp.OpenProfileFriend(m_FriendTheaterData.friendData);
	}

	public CheckTouch GetCheckTouchCtrl()
	{
		return m_checkTouch;
	}

	public Transform GetFloorObjectsParent()
	{
		return m_floorObjects;
	}

	public Transform GetBackgroundParent()
	{
		return m_bgPanel;
	}

	public Transform GetBackgroundBackstage()
	{
		return m_backgroundBackstage.transform;
	}

	public Transform GetIdolPlaneBackstage()
	{
		return m_idolBackstage.transform;
	}

	public FadeCtrl GetFadeCtrl()
	{
		return m_fadeFillter;
	}

	public IdolCommentCtrl GetIdolCommentCtrl()
	{
		return m_idolCommentCtrl;
	}

	public TheaterMenuMain GetTheaterMenuMain()
	{ 
		return m_theaterMenuMain;
	}

	public ItemUseDialogCtrl GetItemUseDialogCtrl()
	{
		return m_itemUseDialogCtrl;
	}

	// 劇場のレイアウトを最初に呼び出す。
	public void LoadTheaterLayoutToStart()
	{
		// Every mode takes the same setup here, including the default that joins SCENE_IN. Once
		// the layout load completes, it reports back to OnFinishedTheaterLoad.
		switch(TheaterMode)
		{
			default:
			case THEATER_MODE.SCENE_IN:		// シーン変更後、劇場を表示する場合
				m_theaterMenuMain.gameObject.SetActive(true);
				m_layoutMain.Setting();
				break;
			case THEATER_MODE.BACKSTAGE:	// シーン変更後、楽屋を表示する場合
				m_theaterMenuMain.gameObject.SetActive(true);
				m_layoutMain.Setting();
				break;
		}

		// 劇場レイアウトを表示する
		m_layoutMain.SettingLoadDisp(Singleton<UserStatus>.GetInstance().theatreDeck, OnFinishedTheaterLoad);
	}

	private bool CheckLoginBonus()
	{
		return m_loginBonusBase.IsDispCheck();
	}

	public void OnFinishedTheaterLoad()
	{
		// From SCENE_IN this marks badges and queues CHECK_FIRST, which starts the first-launch
		// event chain. BACKSTAGE restores the header and hides the theater menu; other modes do
		// nothing.
		switch(TheaterMode)
		{
			case THEATER_MODE.SCENE_IN:
			{
				m_homeMain.CheckBadge();
				SetTheaterMode(THEATER_MODE.CHECK_FIRST);
				return;
			}
			case THEATER_MODE.BACKSTAGE:
				// ヘッダー、フッターはFadeCtrlAPI用の終了時コールバックで
				// 非表示化しているので、ここで初期化するしかない
				m_dispHeader.gameObject.SetActive(true);
				m_theaterMenuMain.gameObject.SetActive(false);
				break;
		}
	}

	// ミニチュートリアル用のロック解除トゥイーン終了コールバック
	public void OnFinishedFadeToMiniTutorialUnlockInterior()
	{
		// Uses the same tutorial setup as the MT_UNLOCK_INTERIOR mode and ends in
		// OnFinishedMiniTutorialUnlockInterior, so END_FIRST moves the first-launch chain on.
		m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.THEATER_UNLOCK_INTERIOR, true, OnFinishedMiniTutorialUnlockInterior);
	}

	// ミニチュートリアル終了コールバック
	public void OnFinishedMiniTutorialUnlockInterior()
	{
		SetTheaterMode(THEATER_MODE.END_FIRST);
	}

	// フレンド君劇場迎え時のミニチュートリアル用のロック解除トゥイーン終了コールバック
	public void OnFinishedFadeToMiniTutorialFriendTheater()
	{
		m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.THEATER_FRIEND_GO, true, null);
	}

	// 楽屋フェードイン終了
	public void OnFinishedFadeToBackstage()
	{
		// Swaps the theater visuals for the backstage ones and then loads the backstage
		// background. Its callback fades the screen in with zero duration.
		m_theaterMain.gameObject.SetActive(false);
		m_backgroundTheater.SetActive(false);
		m_backgroundBackstage.SetActive(true);

		m_idolTheater.SetActive(false);
		m_idolBackstage.SetActive(true);

		if (TheaterMode != THEATER_MODE.BACKSTAGE)
		{
			TheaterMode = THEATER_MODE.BACKSTAGE;
		}

		// 楽屋ロード
		m_backstageMain.LoadBackground(OnFinishedBackstageLoadBackground);
	}

	/// <summary>
	/// The loaded texture is not used here; the callback only starts an immediate fade-in with no
	/// callback of its own.
	/// </summary>
	void OnFinishedBackstageLoadBackground(UITexture tex_)
	{
		m_fadeFillter.In(null, 0.0f);
	}

	/// <summary>
	/// These fade callbacks hide the idol comment and queue the matching screen mode. The Return
	/// variants queue MAIN, whose entry work shows the main screen elements again.
	/// </summary>
	public void OnFinishedFadeToInformation()
	{
		m_idolCommentCtrl.gameObject.SetActive(false);
		if (TheaterMode != THEATER_MODE.INFORMATION)
		{
			TheaterMode = THEATER_MODE.INFORMATION;
		}
	}

	public void OnFinishedFadeReturnInformation()
	{
		TheaterMode = THEATER_MODE.MAIN;
	}

	public void OnFinishedFadeToPresent()
	{
		m_idolCommentCtrl.gameObject.SetActive(false);
		if (TheaterMode != THEATER_MODE.PRESENT)
		{
			TheaterMode = THEATER_MODE.PRESENT;
		}
	}

	public void OnFinishedFadeReturnPresent()
	{
		TheaterMode = THEATER_MODE.MAIN;
	}

	public void OnFinishedFadeToMarkList()
	{
		m_idolCommentCtrl.gameObject.SetActive(false);
		if (TheaterMode != THEATER_MODE.MARKLIST)
		{
			TheaterMode = THEATER_MODE.MARKLIST;
		}
	}
	
	public void OnFinishedFadeReturnMarkList()
	{
		TheaterMode = THEATER_MODE.MAIN;
	}

	public void SetReturn()
	{
		switch (m_step)
		{
			case STEP.NO:			break;
			case STEP.CONNECT:		break;
			case STEP.HOME_MAIN:	break;
			case STEP.EXIT:			break;
		}
	}

	// 通信中Guidを表示する
	private void SetDispConnect()
	{
		// Shows the connecting indicator while the RequestManager is busy or the startup coroutine
		// is running, and hides it once both are idle. The activeSelf checks mean SetActive is
		// called only on a change.
		if ((MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true || m_isWaitRequest == true) && m_goConnect.activeSelf == false)
		{
			m_goConnect.SetActive(true);
		}
		else if ((MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false && m_isWaitRequest == false) && m_goConnect.activeSelf == true)
		{
			m_goConnect.SetActive(false);
		}
	}

	/// <summary>
	/// Sent once on entering STEP.NO; Update leaves NO only after this request has finished.
	/// </summary>
	private void SetRequestFirst()
	{
		// ステータス
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
	}

	/// <summary>
	/// Sends requests strictly one after another, each followed by CoroutineWaitRequest, so each
	/// response is stored before the next request goes out. m_isWaitRequest stays true the whole
	/// time, so Update's CONNECT step cannot advance in the gaps between requests when
	/// GetIsRequesting is briefly false.
	/// </summary>
	IEnumerator CoroutineSetWaitRequest()
	{
		m_isWaitRequest = true;

		switch(m_mode)
		{
			case MODE.NO:
				{
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true, true, true);
					yield return StartCoroutine("CoroutineWaitRequest");
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail(true, true, true);
					yield return StartCoroutine("CoroutineWaitRequest");
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false, true, false);
					yield return StartCoroutine("CoroutineWaitRequest");

					// SCENE_IN loads everything the theater screen needs, including friends,
					// banners, login bonus, commercials, presents and stamps. BACKSTAGE needs only
					// the leader's talk data and the backstage status. Any other start mode sends
					// nothing more.
					switch(TheaterMode)
					{
						case THEATER_MODE.SCENE_IN:
							MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatarDeckData(0, false, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestUpdateTheatreSpectator(false, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataTheatreTalk(Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter, true, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestUpdateBackstageStatus(false, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestPlayerFriends(false, true, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestPlayerAcceptFriends(false, true, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestTheatreIsNewAvatar(true, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestPlayerBannerList(true, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestPlayerLoginBonus(true, true, false);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestSdCommercial();
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestCommercialStory(true, true, false);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum(true, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestgetActiveBingoCardList(false, false, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestGetRewardQuest(false, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestGetCheerStampAssetList(false, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestGetCheerStampList(true, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							break;
						case THEATER_MODE.BACKSTAGE:
							MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataTheatreTalk(Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter, false, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							MonoSingleton<RequestManager>.GetInstance().RequestUpdateBackstageStatus(true, true, true);
							yield return StartCoroutine("CoroutineWaitRequest");
							break;
					}
				}
				break;
			case MODE.HOME:
				{
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerHome(false, true, true);
					yield return StartCoroutine("CoroutineWaitRequest");
				}
				break;
		}

		// Cleared only after the last wait, which releases the CONNECT step in Update.
		m_isWaitRequest = false;
		yield break;
	}

	/// <summary>
	/// Checks once per frame until the RequestManager is idle; if it is idle already, the coroutine
	/// ends without waiting a frame. It is started by its name as a string, so renaming it breaks
	/// those calls.
	/// </summary>
	IEnumerator CoroutineWaitRequest()
	{
		while(true)
		{
			if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
			{
				yield break;
			}
			else
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Picks the BGM from the start mode, then starts the request coroutine by name; an unknown
	/// start mode only logs and still sends the common requests.
	/// </summary>
	private void SetRequest()
	{
		// プレイヤー情報の取得
		switch (m_mode)
		{
			case MODE.NO:
				switch (TheaterMode)
				{
					case THEATER_MODE.SCENE_IN:
						MonoSingleton<TheaterSound>.GetInstance().PlayBGMStrong(TheaterSound.BGM_LABEL.HOME);
						break;
					case THEATER_MODE.BACKSTAGE:
						MonoSingleton<TheaterSound>.GetInstance().PlayBGMStrong(TheaterSound.BGM_LABEL.BACKSTAGE);
						break;
					default:
						Singleton<AppLog>.GetInstance().Log("unknown start theater mode: " + TheaterMode.ToString(), AppLog.TYPE.INFO);
						break;
				}
				break;
			case MODE.HOME:
				break;
		}

		StartCoroutine("CoroutineSetWaitRequest");
	}

	// 通信を送信し終わったかの確認
	private void TestLoginWork()
	{
		// Four-stage string machine. It waits for the TestLogin request sent from Awake, sends
		// master and player requests in one batch, waits until all have finished, then clears the
		// step so Update runs normally from the next frame.
		switch (testLoginStep)
		{
			case "start":
			{
				if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()) return;

				testLoginStep = "request";
			}
			break;

			case "request":
			{
				//--- 通信テストであれば各種通信処理を開始
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false);	//エラーメッセージがあるので一応取りたい
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COMMON_NG_WORD, false);	//NG

				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);	//フルーツ一覧の基本情報

				MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(true, true, true);

				MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);

				MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, true);
				
				MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(true, true, true); //--- ﾌﾙｰﾂ特訓のデッキ情報取得

				testLoginStep = "requestWait";
			}
			break;

			case "requestWait":
			{
				if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()) return;

				testLoginStep = "finish";
			}
			break;

			case "finish":
				testLoginStep = string.Empty;
				break;
		}
	}

	// Update is called once per frame
	private void Update ()
	{
		// While the test login runs, the rest of Update is skipped, including the key check and
		// the step machine.
		if(testLoginStep != string.Empty)
		{
			TestLoginWork();
			return;
		}

		//--- Sキー取得前のネットワーキングを阻止
		if (Singleton<UserStatus>.GetInstance().sKey == null)
		{
			return;
		}

		// DorviTra internal update
		Singleton<DorviTra>.GetInstance().Update();

		// 初回呼びだし
		if (m_step != m_stepHis)
		{
			// Recording the step first makes the switch below run once for each step change, as
			// entry work for the new step.
			m_stepHis = m_step;
			switch (m_step)
			{
				case STEP.NO:
					SetRequestFirst();
					break;
				case STEP.CONNECT:
					SetRequest();
					break;
				case STEP.HOME_MAIN:
					// By this point every startup request has finished. The menu base and common
					// display are shown and the theater is set up before the start-mode branch.
					m_menuBase.SetActive(true);

					m_menuDisp.gameObject.SetActive(true);
					m_menuDisp.Init();
					m_menuDisp.InitPlayerStateDisp();

					m_theaterMain.Setting();
					switch (TheaterMode)
					{
						case THEATER_MODE.SCENE_IN:
							// playerBasic can be null here, so the UID is logged only when it
							// exists.
							if(Singleton<UserStatus>.GetInstance().playerBasic != null)
							{
								Singleton<AppLog>.GetInstance().Log("UID = " + Singleton<UserStatus>.GetInstance().playerBasic.id+"", AppLog.TYPE.INFO);
							}
							m_statusDisp.gameObject.SetActive(true);
							m_homeMain.gameObject.SetActive(true);
							m_loopBannerCtrl.Setting();
						
							break;
						case THEATER_MODE.BACKSTAGE:
							m_dispHeader.gameObject.SetActive(true);
							m_dispFooter.gameObject.SetActive(true);

							m_dispBackstage.Show();
							m_dispTensionBase.Show();
							// The backstage menu fade ends in OnFinishedFadeToBackstage, which
							// swaps to the backstage visuals and queues BACKSTAGE if it is not
							// already current.
							m_dispBackstageMenu.Show(OnFinishedFadeToBackstage);

							m_idolTheater.SetActive(false);

							m_menuDisp.SetActiveFuncButton(MenuFunctionBtnCtrl.SCENE_ID.BACKSTAGE);
							break;
						default:
							Debug.LogError("unknown start theater mode: " + TheaterMode.ToString());
							break;
					}
					break;
			}
		}

		switch (m_step)
		{
			case STEP.NO:
				// NO advances as soon as no request is running.
				if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
				{
					m_step = STEP.CONNECT;
				}
				break;
			case STEP.CONNECT:
				bool activeDialog = false;

				if(isTestLogin == false)
				{
					// In test login the system dialog check is skipped, so only the request state
					// can hold CONNECT.
					activeDialog = SystemDialogController.GetInstance().IsActiveDialog();
				}

				// Three things must be clear: the startup coroutine, any single request, and
				// system dialogs. Only then does m_mode become HOME.
				if (m_isWaitRequest == false && MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false && activeDialog == false)
				{
					m_mode = MODE.HOME;
					m_step = STEP.HOME_MAIN;
				}
				break;
			case STEP.HOME_MAIN:
				break;
		}

		// The theater-mode queue is processed only from HOME_MAIN on, so modes queued earlier wait
		// in m_OrderTheaterModeList until the menu is ready.
		if (m_step == STEP.HOME_MAIN)
		{
			UpdateTheaterMode();
		}

		// The indicator is refreshed every frame, also during the startup steps before HOME_MAIN.
		SetDispConnect();
	}

	//--------------------------------------------------------
	//--- モード変更通信でのエラー表示とコールバック・ロード
	//--------------------------------------------------------
	private void SetTheaterModeConnectCallback(EventDelegate.Callback cb_)
	{
		// Called right after TERM work has sent requests. The CONNECT step makes the next frames
		// wait for the RequestManager, and the guard mask stays up until
		// TheaterModeConnectStepWork hides it. With a null cb_ nothing is stored, and CONNECT only
		// waits.
		if (cb_ != null)
		{
			m_OrderTheaterModeDelegate = new EventDelegate();
			m_OrderTheaterModeDelegate.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
		}

		m_TheaterModeStep = THEATER_MODE_WORK_STEP.CONNECT;
		Singleton<AppLog>.GetInstance().Log("TheaterModeStep[Connecting]", AppLog.TYPE.INFO);
		m_guardMask.SetActive(true);
	}

	//-----------------------------------

	private void RequestCallbackUpdateTheatreSpectator()
	{
		// Runs after the spectator update returns. Clearing the indices here keeps them through
		// the harvest request and drops them only after the visitor refresh.
		m_theaterMain.UpdateAllVisitorData();
		m_fruitGetIndexList.Clear();
	}

	//------------------------------
	// 作業終了

	private void RequestCallbackTheatreAvatar()
	{
		// Resets the layout view after the avatar and deck data arrive, so the LAYOUT entry work
		// starts from fresh server data.
		m_layoutMain.ResetSetting();
	}

	//-------------------------------

	public void OnClickFriendOrderClose()
	{
		TheaterMode = THEATER_MODE.RETURN_FRIEND_ORDER;
	}

	//--------------------------------------------------
	//--- モード変更の処理振り分け
	//--------------------------------------------------
	// アプリ移行系ならモードを返してあげる、
	//--------------------------------------------------
	private THEATER_MODE TheaterModeTermStepWork(THEATER_MODE order_)
	{
		// Handles leaving m_theaterMode for order_: the outer switch selects the current mode and
		// the inner checks select the target. Work that needs the server sends requests and calls
		// SetTheaterModeConnectCallback, leaving the step at CONNECT; otherwise the step becomes
		// INIT. A return other than NONE replaces the target, and only the LAYOUT to MAIN case
		// returns one.
		THEATER_MODE ret_mode = THEATER_MODE.NONE;

		switch (m_theaterMode)
		{
			case THEATER_MODE.WORK_FIRST:
				break;

		// ここからノーマルメニュー画面遷移
			case THEATER_MODE.MAIN:
				switch (order_)
				{
					case THEATER_MODE.OPEN_MENU:	//メニューを開く
						// Fruit dragging is turned off while the menu is open; MAIN and START_MAIN
						// turn it back on.
						m_dragHitFruit.SetEnable(false);
						break;

					case THEATER_MODE.TO_INFORMATION:
						break;
				}
				break;


			case THEATER_MODE.THEATER_LOOK:		//劇場の眺め終了 MAINへ
				if(order_ == THEATER_MODE.MAIN)
				{
					m_theaterMain.SetDispVisitarFruit(true);
				}
				break;

			case THEATER_MODE.GET_FRUIT:
				if (order_ == THEATER_MODE.GET_EFFECT)
				{
					// Sends the collected indices; the list is not cleared until the spectator
					// update when GET_EFFECT moves to MAIN.
					MonoSingleton<RequestManager>.GetInstance().RequestOrderHarvestSpectator(m_fruitGetIndexList, false, true, true);
					SetTheaterModeConnectCallback(OnFinishedGetRewardQuest);
				}
				break;

			case THEATER_MODE.GET_EFFECT:
				if (order_ == THEATER_MODE.MAIN)
				{
					MonoSingleton<RequestManager>.GetInstance().RequestUpdateTheatreSpectator(false, true, true);
					MonoSingleton<RequestManager>.GetInstance().RequestIsNewItem(true, true, true);
					SetTheaterModeConnectCallback(RequestCallbackUpdateTheatreSpectator);
				}
				break;

			case THEATER_MODE.OPEN_MENU:
				switch (order_)
				{
					case THEATER_MODE.TO_MARKLIST:
						MonoSingleton<RequestManager>.GetInstance().RequestGetTheatreVisitorList(0, false, true, true);
						SetTheaterModeConnectCallback(null);
						break;
					case THEATER_MODE.TO_FRIENDGO:
						MonoSingleton<RequestManager>.GetInstance().RequestPlayerFriends(false, false, true, true);
						SetTheaterModeConnectCallback(null);
						break;
					case THEATER_MODE.LAYOUT:
						MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatarDeckData(0, false, true, true);
						MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);
						SetTheaterModeConnectCallback(RequestCallbackTheatreAvatar);
						break;
				}
				break;

		// ここから　劇場側画面遷移
			case THEATER_MODE.LAYOUT:
				if (order_ == THEATER_MODE.MAIN)
				{
					m_dispLayout.Hide(true);
					m_dispLayoutChairDammy.Hide(true);

					// もしタブが開いていたら閉じる
					m_layoutMain.ExecSwitchTabOffAll();

					// 爆弾・宝箱の表示設定を待ってから演出開始
					ret_mode = THEATER_MODE.LAYOUT_DISPOFF;
					// Rewrites the queue head as well as the return value. UpdateTheaterMode
					// therefore enters LAYOUT_DISPOFF instead of MAIN, and the later RemoveAt
					// drops this rewritten entry. MAIN comes afterwards, queued by
					// UpdateTheaterMode once the layout view is hidden.
					m_OrderTheaterModeList[0] = ret_mode;

					// GLOBALのクローズ通信
					MonoSingleton<RequestManager>.GetInstance().RequestOrderCloseTheatreAvatarNewbie(true, true, true);
					SetTheaterModeConnectCallback(null);
				}
				break;

			case THEATER_MODE.LAYOUT_DISPOFF:
				if(order_ == THEATER_MODE.MAIN)
				{
					// Leaving LAYOUT_DISPOFF for MAIN clears the new-avatar flag and refreshes the
					// new icon before the saved layout is sent.
					Singleton<UserStatus>.GetInstance().isNewAvatar = false;

					m_theaterMenuMain.RenewNewIconDisp();

					// もしタブが開いていたら閉じる
					m_layoutMain.ExecSwitchTabOffAll();

					//-------------------
					// 配置終了、配置リクエスト発行
					if (m_RequestParamTheaterAvatar != null)
					{
						foreach (int id in m_RequestParamTheaterAvatar.buyList)
						{
							Debug.Log("Buy Avatar Id = " + id);
						}

						// Sends the saved layout once and then clears it. A later exit without a
						// new SetRequestParamTheaterAvatar sends nothing and goes straight to
						// INIT. The reward quest badge is refreshed when the response arrives.
						MonoSingleton<RequestManager>.GetInstance().RequestOrderChangeTheatreAvatar(
							m_RequestParamTheaterAvatar.stage,
							m_RequestParamTheaterAvatar.wall,
							m_RequestParamTheaterAvatar.floor,
							m_RequestParamTheaterAvatar.chair,
							m_RequestParamTheaterAvatar.interiors,
							m_RequestParamTheaterAvatar.buyList,
							1,
							false, true, true);

						m_RequestParamTheaterAvatar = null;
						SetTheaterModeConnectCallback(OnFinishedGetRewardQuest);
					}
				}
				break;

			// Any exit restores the button label and shows again whichever layout panels are
			// active. Moving to LAYOUT_INTERIOR with a floor item also plays the theater move
			// tween forward.
			case THEATER_MODE.LAYOUT_LOOK:		//劇場の眺め終了 LAYOUTへ
				// 文字の変更
				m_layoutMain.SetBtnLookLabelText("全体図");
				// 選択画面
				if (m_layoutMain.GetDispAvatorSelect().gameObject.transform.gameObject.activeSelf)
				{
					m_layoutMain.GetDispAvatorSelect().Show();
				}
				// インフォ画面
				if (m_layoutMain.GetDispInteriorInfo().gameObject.transform.gameObject.activeSelf)
				{
					m_layoutMain.GetDispInteriorInfo().Show();
				}

				if (order_ == THEATER_MODE.LAYOUT_INTERIOR)
				{
					if(m_layoutMain.GetSelectAvatorData().interiorPlace == AvatarData.INTERIOR_PLACE.INTERIOR_FLOOR)
					{
						SetTheaterTweenMove(true);
					}

				}
				break;

			// Going back to LAYOUT or LAYOUT_LOOK plays the move tween in reverse from wherever
			// the theater currently is.
			case THEATER_MODE.LAYOUT_INTERIOR:		//劇場の眺め終了 LAYOUTへ
				if (order_ == THEATER_MODE.LAYOUT)
				{
					SetTheaterTweenMove(false);
				}
				else if(order_ == THEATER_MODE.LAYOUT_LOOK)
				{
					SetTheaterTweenMove(false);
				}
				break;

			case THEATER_MODE.LAYOUT_CHECK:			//内容確認終了 LAYOUTへ
				if (order_ == THEATER_MODE.MAIN)
				{
					m_layoutMain.GetDispAvatorSelect().Show(true);
				}
				break;



		// ここから楽屋画面遷移
			case THEATER_MODE.BACKSTAGE:
			// These modes need no leaving work; they share the break below, and the step then
			// moves to INIT.
			case THEATER_MODE.CHECK_USER:
			case THEATER_MODE.RETURN_BACKSTAGE:

		// ここからお知らせ画面遷移
			case THEATER_MODE.TO_INFORMATION:
			case THEATER_MODE.INFORMATION:
			case THEATER_MODE.RETURN_INFORMATION:

		// ここからプレゼント画面遷移
			case THEATER_MODE.TO_PRESENT:
			case THEATER_MODE.PRESENT:
			case THEATER_MODE.RETURN_PRESENT:
			
			// ここからマーク一覧画面遷移
			case THEATER_MODE.TO_MARKLIST:
			case THEATER_MODE.MARKLIST:
			case THEATER_MODE.RETURN_MARKLIST:

			// ここからフレンドROOM一覧画面遷移
			case THEATER_MODE.TO_FRIENDGO:
			case THEATER_MODE.FRIENDGO:
			case THEATER_MODE.RETURN_FRIENDGO:
				break;

			// ここからフレンド申請
			case THEATER_MODE.TO_FRIEND_ORDER:
				{
					// The request carries a one-element list with the stored target. FRIEND_ORDER
					// reads the result from UserStatus.orderFriendReq after CONNECT has finished.
					List<ulong> targetUidList = new List<ulong>();
					targetUidList.Add(m_friendOrderInfo.targetUid);
					MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReq(targetUidList, PlayerData.FRIEND_REQ_STAT.SEARCH, false, true, true);
					SetTheaterModeConnectCallback(null);
				}
				break;

			case THEATER_MODE.FRIEND_ORDER:
			case THEATER_MODE.RETURN_FRIEND_ORDER:

			case THEATER_MODE.OPEN_ETC_MENU:

				break;
		}

		// Keeps CONNECT if a request was sent above; otherwise the next frame runs INIT.
		if (m_TheaterModeStep != THEATER_MODE_WORK_STEP.CONNECT)
		{
			m_TheaterModeStep = THEATER_MODE_WORK_STEP.INIT;
		}

		return ret_mode;
	}
// モード変更の処理振り分け

	//--------------------------------------------------
	//--- モード変更通信待ち
	//--------------------------------------------------
	private bool TheaterModeConnectStepWork()
	{
		// Returns false while any request runs, so UpdateTheaterMode waits. Once idle it runs the
		// stored callback once, clears it, hides the guard mask and moves to INIT, which runs on
		// the following frame because the caller only breaks.
		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true) return false;


		if (m_OrderTheaterModeDelegate != null)
		{
			m_OrderTheaterModeDelegate.Execute();
		}

		m_OrderTheaterModeDelegate = null;
		m_TheaterModeStep = THEATER_MODE_WORK_STEP.INIT;
		m_guardMask.SetActive(false);

		return true;
	}

	//--------------------------------------------------
	//--- モード変更のシーケンス変更
	//--------------------------------------------------
	private THEATER_MODE TheaterModeInitStepWork(THEATER_MODE order_)
	{
		// Enters order_ by setting up views, opening dialogs, or queueing a follow-up mode. A
		// follow-up starts only after this change completes, because order_ is still at the head
		// of the queue. This method returns NONE in every case, so the target is never replaced
		// here.
		THEATER_MODE	ret_mode = THEATER_MODE.NONE;
		switch (order_)
		{
			//-- 初回起動時に入るべき遷移ノード
			case THEATER_MODE.SCENE_IN:
				// Reaching SCENE_IN as a target only logs an error; that mode is entered through
				// Awake instead.
				Debug.LogError("TheaterMode Init Error : SCENE IN");
				break;

			case THEATER_MODE.CHECK_FIRST:		// 初回起動時のイベントチェック
				// Builds m_firstWorkList in display order: mini dramas; then news and login bonus;
				// then friend bonus if the login bonus shows with a positive point value; then the
				// atom check if it has not been done; then the unlock tutorial. Example: a login
				// bonus with 3 help points on a first pass gives FIRST_NEWS, LOGIN_BONUS,
				// FRIEND_BONUS, CHECK_ATOM.
				m_dragHitFruit.SetEnable(false);

				//ミニドラマ
				m_miniDramaList = Singleton<UserStatus>.GetInstance().GetSdCommercialDataList();
				if (m_miniDramaList != null && m_miniDramaList.Count > 0)
				{
					m_miniDramaBase.gameObject.SetActive(true);
					m_firstWorkList.Add(THEATER_MODE.MINI_DRAMA);
				}

				// ログインボーナス
				if (CheckLoginBonus() == true)
				{
					m_firstWorkList.Add(THEATER_MODE.FIRST_NEWS);
					m_firstWorkList.Add(THEATER_MODE.LOGIN_BONUS);

					// フレンドボーナス
					int bonusValue = Singleton<UserStatus>.GetInstance().loginBonus.musicalHelpPoint;
					if (bonusValue > 0)
					{
						m_firstWorkList.Add(THEATER_MODE.FRIEND_BONUS);
					}
				}

				// アトム
				if (m_isCheckAtom == false)
				{
					m_firstWorkList.Add(THEATER_MODE.CHECK_ATOM);
				}

				// 初回ミニチュートリアル
				if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.THEATER_UNLOCK_INTERIOR) && Singleton<UserStatus>.GetInstance().isNewAvatar == true)
				{
					m_firstWorkList.Add(THEATER_MODE.MT_UNLOCK_INTERIOR);
				}

				// 何もない場合はメインへ
				if (m_firstWorkList.Count == 0)
				{
					SetTheaterMode(THEATER_MODE.START_MAIN);

					// FadeCtrlの処理で無駄な処理が行われるため、警告が出るが確認済み
					m_fadeFillter.In(null, 0.0f);
				}
				else if(m_firstWorkList[0] == THEATER_MODE.FIRST_NEWS || m_firstWorkList[0] == THEATER_MODE.MINI_DRAMA)
				{
					// News and mini drama play before the screen fades in, so WORK_FIRST is queued
					// at once. For any other first event the header and footer are shown and the
					// fade-in callback OnFinishedFadeSceneIn queues WORK_FIRST.
					TheaterMode = THEATER_MODE.WORK_FIRST;
				}
				else
				{
					m_dispHeader.gameObject.SetActive(true);
					m_dispFooter.gameObject.SetActive(true);
					m_fadeFillter.In(OnFinishedFadeSceneIn, 0.0f);
				}
				break;

			case THEATER_MODE.WORK_FIRST:
				// Starts the event at the head of the list. That event's finish callback queues
				// END_FIRST, which removes it and comes back here, until the empty list leads to
				// START_MAIN.
				if(m_firstWorkList.Count == 0)
				{
					SetTheaterMode(THEATER_MODE.START_MAIN);
				}
				else
				{
					SetTheaterMode(m_firstWorkList[0]);
				}
				break;

			case THEATER_MODE.END_FIRST:

				// Removes the finished event, then decides whether the fade-in is due. After
				// LOGIN_BONUS, or after MINI_DRAMA when CHECK_ATOM or MT_UNLOCK_INTERIOR comes
				// next, the header and footer are shown and the fade runs before WORK_FIRST.
				// Example: with MINI_DRAMA then CHECK_ATOM, the drama plays before the fade and
				// the atom check runs after it.
				THEATER_MODE buff = m_firstWorkList[0];
				m_firstWorkList.RemoveAt(0);
				if (buff == THEATER_MODE.LOGIN_BONUS || (buff == THEATER_MODE.MINI_DRAMA && m_firstWorkList[0] == THEATER_MODE.CHECK_ATOM) || (buff == THEATER_MODE.MINI_DRAMA && m_firstWorkList[0] == THEATER_MODE.MT_UNLOCK_INTERIOR))
				{
					m_dispHeader.gameObject.SetActive(true);
					m_dispFooter.gameObject.SetActive(true);
					m_fadeFillter.In(OnFinishedFadeSceneIn, 0.0f);
				}
				else
				{
					SetTheaterMode(THEATER_MODE.WORK_FIRST);
				}
				break;

// 初回起動時に入るべき遷移ノードはここまで
			case THEATER_MODE.MINI_DRAMA:
				// Plays the head of m_miniDramaList and queues MINI_DRAMA_WAIT.
				// OnFinishedMiniDrama removes that entry and queues either the next MINI_DRAMA or
				// END_FIRST.
				m_miniDramaBase.Setting(m_miniDramaList[0].masterId, m_miniDramaList[0].script_list, OnFinishedMiniDrama);
				SetTheaterMode(THEATER_MODE.MINI_DRAMA_WAIT);
				break;

			case THEATER_MODE.MINI_DRAMA_WAIT:
				//終わるのを待つ
				break;

			case THEATER_MODE.FIRST_NEWS:
				if(isTestLogin == false)
				{
					// The news web view opens only after all pending requests finish. Until then
					// UpdateTheaterMode holds the INIT step and retries it on the next frame while
					// FIRST_NEWS is still queued.
					if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true) break;
				}

				// An id of 0 opens the news index. Closing the web view calls OnFinishedFirstNews
				// by name, which queues END_FIRST.
				EventDelegate del = new EventDelegate();
				del.Set(this, "OnFinishedFirstNews");
				OpenNews(del, 0);
				break;

			case THEATER_MODE.LOGIN_BONUS:
				// Only shows the login bonus view; nothing in this case queues the next mode.
				m_loginBonusBase.gameObject.SetActive(true);

				break;

			case THEATER_MODE.FRIEND_BONUS:
				// The message is refreshed before the dialog opens; closing it calls
				// OnFinishedFriendBonus, which queues END_FIRST.
				m_friendBonusBase.transform.GetSafeComponent<FriendBonusBaseMain>().RenewMessage();
				m_friendBonusBase.Open(OnFinishedFriendBonus);
				Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_36", AdxSoundManager.CueSheetType.COMMON_SE);
				break;

			case THEATER_MODE.CHECK_ATOM:
				Singleton<AppLog>.GetInstance().Log(" Check Atom Code ", AppLog.TYPE.INFO);
				// The close callback is set before sending, so closing the dialog sets
				// m_isCheckAtom and queues END_FIRST. If SendUrlScheme reports false, the manager
				// is destroyed and the chain moves on at once; otherwise WAIT_ATOM is queued.
				AtomSchemeManager.Init();
				AtomSchemeManager.SetCloseCallback(OnClosedAtomDialog);
				bool flag = AtomSchemeManager.SendUrlScheme();
				if(!flag)
				{
					AtomSchemeManager.Destroy();
					SetTheaterMode(THEATER_MODE.END_FIRST);
				}
				else
				{
					SetTheaterMode(THEATER_MODE.WAIT_ATOM);
				}
				break;

			case THEATER_MODE.WAIT_ATOM:
				// Runs once on entry. If the scheme or the web view is still active it only logs;
				// otherwise it destroys the manager and queues WAIT_ATOM_DIALOG. The chain then
				// continues when OnClosedAtomDialog queues END_FIRST.
				Singleton<AppLog>.GetInstance().Log(" Wait Atom ", AppLog.TYPE.INFO);
				// ここでｴｰﾄﾑURL表示中
				if (AtomSchemeManager.IsWaiting() == true || m_menuDisp.WebView.IsActive())
				{
					break;
				}
				AtomSchemeManager.Destroy();
				TheaterMode = THEATER_MODE.WAIT_ATOM_DIALOG;
				break;

			case THEATER_MODE.WAIT_ATOM_DIALOG:
				Singleton<AppLog>.GetInstance().Log(" Wait Atom Dialog ", AppLog.TYPE.INFO);
				// ここでｴｰﾄﾑのダイアログ待ち
				break;

			case THEATER_MODE.FOOTER_TUTORIAL:
				// Function buttons are switched off before the footer tutorial is set up.
				m_menuDisp.SetFuncBtnActive(false);

				m_footerTutorialMain.Setting();
				break;

			case THEATER_MODE.MT_UNLOCK_INTERIOR:
				m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.THEATER_UNLOCK_INTERIOR, true, OnFinishedMiniTutorialUnlockInterior);
				break;

			// A pending commercial story takes priority: the scene loads the story view and MAIN
			// is not queued. Otherwise fruit dragging is turned back on, stamps are checked and
			// MAIN is queued.
			case THEATER_MODE.START_MAIN:
				//劇場アニメに飛ぶフラグがあれば飛ばす
				if (Singleton<UserStatus>.GetInstance().commercialStroryData != null)
				{
					EventStoryViewController.StoryType = DramaData.STORY_TYPE.COMMERCIAL;
					EventStoryViewController.StoryID = Singleton<UserStatus>.GetInstance().commercialStroryData.id;
					m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_STORY_VIEW);
				}
				else
				{
					m_dragHitFruit.SetEnable(true);

					m_stampGenerator.Check();
					SetTheaterMode(THEATER_MODE.MAIN);
				}
				break;

			case THEATER_MODE.MAIN:
				// Restores everything that THEATER_LOOK, GET_FRUIT and LAYOUT hide, so arriving at
				// MAIN from any of them shows the full screen again. The dark filter and avatar
				// darkening from GET_FRUIT are undone here too.
				MonoSingleton<TheaterSound>.GetInstance().PlayBGMStrong(TheaterSound.BGM_LABEL.HOME);
				m_idolPanel.gameObject.SetActive(true);
				m_dispHeader.Show();
				m_dispFooter.Show();
				m_dispLoopBanner.Show();
				m_dispFixBanner.Show();
				m_dispBoxBtn.Show();
				m_dispTheaterMenu.Show();
				m_dispHuman.Show(true);
				m_theaterMain.SetDispAllName(true);
				m_dragHitFruit.SetEnable(true);
				m_dispDarkFillter.Hide();
				m_avatorEffectMain.ExecColorDarkGrpC(false);

				m_dispIdolComment.Show();
				break;

		// ここから　劇場側画面遷移
			case THEATER_MODE.THEATER_LOOK:		//劇場の眺め
				// Hides the menu UI and waits for a touch. OnTouchTheaterLookReturn queues MAIN,
				// and leaving THEATER_LOOK for MAIN shows the visitor fruit again.
				m_dispHeader.Hide();
				m_dispFooter.Hide();

				m_dispLoopBanner.Hide();
				m_dispFixBanner.Hide();
				m_dispBoxBtn.Hide();
				m_dispTheaterMenu.Hide();

				m_dragHitFruit.SetEnable(false);

				m_theaterMain.SetDispVisitarFruit(false);

				m_dispIdolComment.Hide();

				m_stampGenerator.Check();

				// タッチを待つ
				EventDelegate.Set(m_checkTouch.GetDelegate(), OnTouchTheaterLookReturn);
				m_checkTouch.enabled = true;
				break;

			case THEATER_MODE.GET_FRUIT:		//表示できる感謝祭を受け取った時 報酬表示へ
				// The header stays visible while the rest darkens. The harvest request is sent
				// later, when GET_EFFECT is queued from here.
				m_dispFooter.Hide();
				m_dispLoopBanner.Hide();
				m_dispFixBanner.Hide();
				m_dispBoxBtn.Hide();
				m_dispTheaterMenu.Hide();

				m_theaterMain.SetDispAllName(false);

				m_dispDarkFillter.Show();
				m_avatorEffectMain.ExecColorDarkGrpC(true);

				break;

			case THEATER_MODE.GET_EFFECT:		//感謝祭受け取り後 演出へ
				break;

			case THEATER_MODE.OPEN_MENU:		// 各画面を開く
				break;

			case THEATER_MODE.LAYOUT:			// 劇場画面へ
				// Switches from the theater view to layout editing. It hides the main UI and
				// idols, shows the layout panels, and stops both fruit dragging and theater
				// dragging. When coming from OPEN_MENU, the avatar data was already fetched during
				// TERM.
				if(MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.THEATER_LAYOUT))
				{
					m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.THEATER_LAYOUT, true, null);
				}

				m_idolPanel.gameObject.SetActive(false);
				m_dispHeader.Hide();
				m_dispFooter.Hide();

				m_dispLoopBanner.Hide();
				m_dispFixBanner.Hide();
				m_dispBoxBtn.Hide();
				m_dispTheaterMenu.Hide();
				m_dispHuman.Hide(true);
				m_dispLayout.Show(true);
				m_dispLayoutChairDammy.Show(true);

				m_layoutMain.gameObject.SetActive(true);
				m_layoutMain.SetDispHeader(true);

				m_theaterMain.DispEffectLight(false);
				m_theaterMain.SetDragTransformEnable(false);

				m_dragHitFruit.SetEnable(false);

				m_dispIdolComment.Hide();

				m_layoutMain.GetDispAvatorSelect().Show(true);
				m_layoutMain.ExecSwitchTab();
				m_layoutMain.GetDispInteriorInfo().Hide(true);

				// 選択位置決め解除
				m_layoutMain.HideSelectPlaceBtn();
				break;

			case THEATER_MODE.LAYOUT_DISPOFF:	// 上のやつ終了待ち
				// Only arms the wait; UpdateTheaterMode queues MAIN once the layout view has
				// finished hiding.
				m_theaterWaitMode = THEATER_MODE.LAYOUT_DISPOFF;
				break;

			// Hides the layout header and panels and waits for a touch. OnTouchShowLayoutHeader
			// queues LAYOUT, and leaving LAYOUT_LOOK shows the panels that are still active again.
			case THEATER_MODE.LAYOUT_LOOK:		// 上の画面を眺める
				// 文字の変更
				m_layoutMain.SetBtnLookLabelText("メニュー表示");
				// 選択画面
				if (m_layoutMain.GetDispAvatorSelect().gameObject.transform.gameObject.activeSelf)
				{
					m_layoutMain.GetDispAvatorSelect().Hide();
				}
				// インフォ画面
				if (m_layoutMain.GetDispInteriorInfo().gameObject.transform.gameObject.activeSelf)
				{
					m_layoutMain.GetDispInteriorInfo().Hide();
				}

				// 選択位置決め解除
				m_layoutMain.HideSelectPlaceBtn();
				m_layoutMain.SetDispHeader(false);

				EventDelegate.Set(m_checkTouch.GetDelegate(), OnTouchShowLayoutHeader);
				m_checkTouch.enabled = true;
				break;

			// Floor items slide the theater forward with the move tween; leaving for LAYOUT or
			// LAYOUT_LOOK reverses the slide.
			case THEATER_MODE.LAYOUT_INTERIOR:	// 内装を配置してる画面
				m_layoutMain.ExecSwitchTabOffAll();
				m_layoutMain.GetDispAvatorSelect().Hide(true);
				m_layoutMain.SettingAvatorInfo();
				m_layoutMain.GetDispInteriorInfo().Show(true);
				m_layoutMain.SetDispHeader(false);
				m_theaterMain.SetDragTransformEnable(true);

				if(m_layoutMain.GetSelectAvatorData().interiorPlace == AvatarData.INTERIOR_PLACE.INTERIOR_FLOOR)
				{
					SetTheaterTweenMove(true);
				}

				m_layoutMain.SetDispSelectPlaceBtn(true);
				break;

			case THEATER_MODE.LAYOUT_CHECK:		// 内容確認
				m_layoutMain.ExecSwitchTabOffAll();
				m_layoutMain.GetDispAvatorSelect().Hide(true);

				break;


		// ここから楽屋側画面遷移
			case THEATER_MODE.TO_BACKSTAGE:
				// Leaves this scene through a faded level load; no further mode is queued here.
				m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.BACKSTAGE);
				break;

			case THEATER_MODE.BACKSTAGE:
				break;

			case THEATER_MODE.CHECK_USER:
			{
				m_dispLoopBanner.Hide();
				m_dispFixBanner.Hide();
			}
				break;

			case THEATER_MODE.RETURN_BACKSTAGE:
				break;

			case THEATER_MODE.TO_INFORMATION:
				break;

			case THEATER_MODE.INFORMATION:
				break;

			case THEATER_MODE.RETURN_INFORMATION:
				break;

			case THEATER_MODE.TO_PRESENT:
				break;

			case THEATER_MODE.PRESENT:
				break;

			case THEATER_MODE.RETURN_PRESENT:
				break;

			// マーク一覧を開く
			case THEATER_MODE.TO_MARKLIST:
				//一覧を表示
				m_markListDialog.OpenMarkList();
				//ボタンを隠す
				m_dispLoopBanner.Hide();
				m_dispFixBanner.Hide();
				m_dispBoxBtn.Hide();

				// Queues MARKLIST as a separate open state. RETURN_MARKLIST later queues MAIN,
				// which shows the hidden buttons again. The visitor list is fetched during TERM
				// when this change comes from OPEN_MENU.
				TheaterMode = THEATER_MODE.MARKLIST;
				break;

			case THEATER_MODE.MARKLIST:
				break;

			case THEATER_MODE.RETURN_MARKLIST:
				TheaterMode = THEATER_MODE.MAIN;
				break;


			// フレンドROOM一覧を開く
			case THEATER_MODE.TO_FRIENDGO:
				//一覧を表示
				m_friendGoListDialog.OpenFriendGoList();
				//ボタンを隠す
				m_dispLoopBanner.Hide();
				m_dispFixBanner.Hide();
				m_dispBoxBtn.Hide();

				// Same pattern as the mark list; the friend list request is sent during TERM when
				// this change comes from OPEN_MENU.
				TheaterMode = THEATER_MODE.FRIENDGO;
				break;

			case THEATER_MODE.FRIENDGO:
				break;

			case THEATER_MODE.RETURN_FRIENDGO:
				TheaterMode = THEATER_MODE.MAIN;
				break;

			// フレンド申請
			case THEATER_MODE.TO_FRIEND_ORDER:
				//ボタンを隠す
				m_dispLoopBanner.Hide();
				m_dispFixBanner.Hide();
				
				// Queueing FRIEND_ORDER makes the TERM work for leaving TO_FRIEND_ORDER send the
				// friend request, so the result is stored before FRIEND_ORDER opens its message.
				TheaterMode = THEATER_MODE.FRIEND_ORDER;
				break;

			case THEATER_MODE.FRIEND_ORDER:
				//----------------------------------------
				//--- メッセージ表示&再取得かトップか、
				switch(Singleton<UserStatus>.GetInstance().orderFriendReq[0])
				{
				// Only the first result is read because one target was sent. A value not listed
				// here opens no message, but the callbacks below are still set.
				case OrderData.FRIEND_RESULT.NO:	//通信に失敗したので最初からやって
					m_cmnDialog.OpenMessagePositive("フレンド申請", "フレンド申請が遅れませんでした。\n通信環境の良い場所で再度お試しください。");
					break;

				case OrderData.FRIEND_RESULT.ALREADY:	//既にフレンドだった
					m_cmnDialog.OpenMessagePositive("フレンド申請", "既にフレンドのユーザーです。");
					break;

				case OrderData.FRIEND_RESULT.SUCCESS:	//リクエストを送りました
					m_cmnDialog.OpenMessagePositive("フレンド申請", m_friendOrderInfo.targetName + " さんに\nフレンド申請を送りました。");
					break;

				case OrderData.FRIEND_RESULT.REQUESTED:	//既に送ってた
					m_cmnDialog.OpenMessagePositive("フレンド申請", "既にフレンド申請済みです。");
					break;

				case OrderData.FRIEND_RESULT.OVER_BY_SELF:	//自分が限界
					m_cmnDialog.OpenMessagePositive("フレンド申請", "フレンド数がMAXのため\n申請を送れません。");
					break;

				case OrderData.FRIEND_RESULT.OVER_BY_FRIEND:	//相手が限界
					m_cmnDialog.OpenMessagePositive("フレンド申請", m_friendOrderInfo.targetName + " さんのフレンド数が\nMAXのため申請を送れません。");
					break;

				case OrderData.FRIEND_RESULT.ERROR:	//限界ではないが、送れなかった
					m_cmnDialog.OpenMessagePositive("フレンド申請", "エラーが発生しました。通信環境の良い場所で再度お試しください。");
					break;
				}

				// The positive button and closing the dialog both queue RETURN_FRIEND_ORDER.
				m_cmnDialog.SetPositiveCallback(OnClickFriendOrderClose);
				m_cmnDialog.SetCloseCallback(OnClickFriendOrderClose);
				break;

			case THEATER_MODE.RETURN_FRIEND_ORDER:
				// Runs the caller's callback first, then queues the return mode stored by
				// FriendOrder.
				if(m_friendOrderInfo.finishCallback != null)
				{
					m_friendOrderInfo.finishCallback.Execute();
				}

				TheaterMode = m_friendOrderInfo.returnTheaterMode;
				break;

			// その他メニューを開く
			case THEATER_MODE.OPEN_ETC_MENU:
				// Fruit dragging stays off until MAIN or START_MAIN is entered again.
				m_dragHitFruit.SetEnable(false);
				break;
		}
		return ret_mode;
	}
	/// <summary>
	/// Advances the head change by one step per frame. Example: LAYOUT queued from OPEN_MENU first
	/// takes TERM (data requests sent, step CONNECT). It then spends CONNECT frames until the
	/// requests finish and the layout resets, then INIT shows the layout and makes LAYOUT current.
	/// A head equal to the current mode is dropped without any work.
	/// </summary>
	private void UpdateTheaterMode()
	{
		if(isTestLogin == false)
		{
			// While a system dialog is up nothing advances, including the layout wait.
			if(SystemDialogController.GetInstance().IsActiveDialog()) return;
		}

		switch (m_theaterWaitMode)
		{
			case THEATER_MODE.LAYOUT_DISPOFF:
				// Checked every frame while armed. Returning after queueing MAIN makes that change
				// start on the next frame.
				if (m_dispLayout.transform.gameObject.activeSelf == false)
				{
					TheaterMode = THEATER_MODE.MAIN;
					m_theaterWaitMode = THEATER_MODE.NONE;
					return;	// TheaterModeの演出中になってしまう
				}
				break;
		}

		if (m_OrderTheaterModeList.Count <= 0) return;

		THEATER_MODE	desire_mode = m_OrderTheaterModeList[0];

		if (m_theaterMode == desire_mode)
		{

			m_OrderTheaterModeList.RemoveAt(0);
			return;
		}

		switch (m_TheaterModeStep)
		{
			//--- モード移行の前処理実行時
			case THEATER_MODE_WORK_STEP.TERM:
				{
					THEATER_MODE	change_mode = TheaterModeTermStepWork(desire_mode);
					// Only LAYOUT to MAIN replaces the target here; in that case the queue head
					// has been rewritten as well.
					if (change_mode != THEATER_MODE.NONE)	desire_mode = change_mode;
				}
				break;

			//--- モード移行での通信実行時
			case THEATER_MODE_WORK_STEP.CONNECT:
				if (TheaterModeConnectStepWork() == false) return;
				break;

			//--- モード移行の初期化処理実行時
			case THEATER_MODE_WORK_STEP.INIT:
				if (desire_mode == THEATER_MODE.FIRST_NEWS && isTestLogin == false && MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true) return;
				{
					THEATER_MODE	change_mode = TheaterModeInitStepWork(desire_mode);
					if (change_mode != THEATER_MODE.NONE)	desire_mode = change_mode;
				}
				// Recorded after the INIT work, so TheaterModeInitStepWork still sees the old mode
				// in m_theaterMode. PrevTheaterMode then holds the mode that OnClickEtcMenu and
				// TheaterModeBack return to.
				m_prevTheaterMode = m_theaterMode;
				m_theaterMode = desire_mode;
				
 				Singleton<AppLog>.GetInstance().Log("TheaterMode: " + m_prevTheaterMode + " -> " + m_theaterMode,AppLog.TYPE.INFO);
				
				// The head is removed only now, so modes queued during the INIT work wait behind
				// it and start on later frames.
				m_OrderTheaterModeList.RemoveAt(0);
				m_TheaterModeStep = THEATER_MODE_WORK_STEP.TERM;
				break;
		}
	}

	void OnFinishedMiniDrama()
	{
		// A non-zero masterId must first be reported to the server, so removing the entry and
		// queueing the next step happen in the coroutine after that request. With 0 the drama list
		// moves on at once.
		if (m_miniDramaList[0].masterId != 0)
		{
			StartCoroutine("CoroutineSdCommercialEndRequest");
		}
		else
		{
			m_miniDramaList.RemoveAt(0);
			if (m_miniDramaList.Count <= 0)
			{
				m_miniDramaBase.gameObject.SetActive(false);
				SetTheaterMode(THEATER_MODE.END_FIRST);
			}
			else
			{
				SetTheaterMode(THEATER_MODE.MINI_DRAMA);
			}
		}
	}

	IEnumerator CoroutineSdCommercialEndRequest()
	{
		// Started by name. The list head is read for the request before the wait and removed only
		// afterwards.
		MonoSingleton<RequestManager>.GetInstance().RequestSdCommercialEnd(m_miniDramaList[0].masterId);
		yield return StartCoroutine("CoroutineWaitRequest");

		m_miniDramaList.RemoveAt(0);
		if (m_miniDramaList.Count <= 0)
		{
			m_miniDramaBase.gameObject.SetActive(false);
			SetTheaterMode(THEATER_MODE.END_FIRST);
		}
		else
		{
			SetTheaterMode(THEATER_MODE.MINI_DRAMA);
		}
	}

	void OnFinishedFirstNews()
	{
		SetTheaterMode(THEATER_MODE.END_FIRST);
	}

	// 開始フェードが終了したら
	void OnFinishedFadeSceneIn()
	{
		// Queued from the fade-in callback, so the first events that wait for the fade start only
		// once the screen is visible.
		SetTheaterMode(THEATER_MODE.WORK_FIRST);
	}

	public void OnClosedAtomDialog()
	{
		Singleton<AppLog>.GetInstance().Log(" Close Atom Dialog ", AppLog.TYPE.INFO);
		m_isCheckAtom = true;
		SetTheaterMode(THEATER_MODE.END_FIRST);
	}

	public void OnFinishedFriendBonus()
	{
		SetTheaterMode(THEATER_MODE.END_FIRST);
	}

	public void OrderRenewRewardQuestBadge()
	{
		if (m_loopBannerCtrl == null) return;

		m_loopBannerCtrl.RenewRewardQuestBadge();
	}

	private void OnFinishedGetRewardQuest()
	{
		// ランダム報酬ボタンのバッチ状態更新
		OrderRenewRewardQuestBadge();
	}

	/// <summary>
	/// Drops a request equal to the current mode or to the last queued entry, so repeated taps add
	/// one entry. Example: with MAIN current and the queue holding [LAYOUT], asking for LAYOUT or
	/// MAIN is ignored, while THEATER_LOOK is appended after LAYOUT.
	/// </summary>
	private void SetTheaterMode(THEATER_MODE mode_)
	{
		// 現在のモードとオーダー、引数が同じなら何もしない
		if (m_theaterMode == mode_) return;
		if(m_OrderTheaterModeList.Count >= 1 && m_OrderTheaterModeList[m_OrderTheaterModeList.Count-1] == mode_) return;

		// モードを上書きする
		m_OrderTheaterModeList.Add(mode_);

		Singleton<AppLog>.GetInstance().Log("TheaterMode[Change Order]:" + m_theaterMode + " -> " + mode_, AppLog.TYPE.INFO);
	}

	public bool IsTheaterModeOrder()
	{
		if(m_OrderTheaterModeList.Count <= 0)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	// 配置画面
	public void OnClickLayout()
	{
		TheaterMode = THEATER_MODE.LAYOUT;
	}

	public void OnClickBackstage()
	{
		TheaterMode = THEATER_MODE.TO_BACKSTAGE;
	}

	public void OnClickTheaterLook()
	{
		TheaterMode = THEATER_MODE.THEATER_LOOK;
	}

	public void OnTouchTheaterLookReturn()
	{
		TheaterMode = THEATER_MODE.MAIN;
	}

	public void OnClickVisit(FriendTheaterData friendTheaterData_ = null)
	{
		// The friend data goes into the static holder before the change to the friend home, so the
		// next scene can read it.
		if (friendTheaterData_ != null)
		{
			SetStartFriendTheaterMode(friendTheaterData_);
		}

		m_menuDisp.SetChangeHomeFriend(false);
	}

	public void OnClickMarkList()
	{
		TheaterMode = THEATER_MODE.TO_MARKLIST;
	}

	public void OnClickFriendGo()
	{	
		TheaterMode = THEATER_MODE.TO_FRIENDGO;
	}

	/// <summary>
	/// A positive id opens the single news entry for that id; 0 or less opens the index. The close
	/// callback is assigned before the page opens.
	/// </summary>
	public void OpenNews(EventDelegate cb_ = null, int info_mst_id_ = 0)
	{
		string url;

		if (info_mst_id_ > 0)
		{
			url = WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/detail_single/", "info_mst_id=" + info_mst_id_);
		}
		else
		{
			url = WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/index/");
		}

		m_menuDisp.WebView.closeCallback = cb_;
		m_menuDisp.WebView.OpenURL(url);
	}

	//--- WebViewを開く
	public void OnClickInformation()
	{
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_DECIDE, false, false);

		OpenNews();
	}

	//--- プレゼント箱
	public void OnClickPresent()
	{
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_DECIDE, false, false);

		m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.PRESENT_BOX);
	}

	//--- ビンゴ
	public void OnClickBingo()
	{
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_DECIDE, false, false);
		m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.BINGO_CARD_MAIN);
	}

	/// <summary>
	/// Builds the same addresses as OpenNews and sets the close callback the same way.
	/// </summary>
	public void OpenEventNotification(EventDelegate cb_ = null, int info_mst_id_ = 0)
	{
		string url;
		if (info_mst_id_ > 0)
		{
			url = WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/detail_single/", "info_mst_id=" + info_mst_id_);
		}
		else
		{
			url = WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/index/");
		}
		m_menuDisp.WebView.closeCallback = cb_;
		m_menuDisp.WebView.OpenURL(url);
	}

	public void TheaterModeBack()
	{
		// Queues the mode left on the last completed change; the current mode is unchanged until
		// UpdateTheaterMode processes it.
		TheaterMode = PrevTheaterMode;
	}

	public DialogCtrl GetDialogCtrl()
	{
		return m_cmnDialog;
	}

	public PresentDialogCtrl GetPresentDialogCtrl()
	{
		return m_presentDialog;
	}

	// tweenを切り替える
	private void SetTheaterTweenMove(bool flag_)
	{
		// Before reversing, the tween's end is set to the current position, so the reverse starts
		// from where the theater is now and moves back to the tween's start.
		if(flag_)
		{
			m_theaterMain.GetTweenMove().PlayForward();
		}
		else
		{
			TweenPosition tween = m_theaterMain.GetTweenMove();
			tween.to = tween.transform.localPosition;
			tween.PlayReverse();
		}
	}

	// 詳細ステータス編集画面を開く間の画面を最初から開く
	private void OnTouchShowLayoutHeader()
	{
		// Unhooks itself so a later touch does not queue LAYOUT again; THEATER_LOOK and
		// LAYOUT_LOOK attach their handlers with EventDelegate.Set, which replaces the list.
		EventDelegate.Remove(m_checkTouch.GetDelegate(), OnTouchShowLayoutHeader);
		TheaterMode = THEATER_MODE.LAYOUT;
	}

	public void PauseScene()
	{
		// Pauses through MonoBehaviourCtrl and shows the cut plane until ResumeScene hides it
		// again.
		MonoBehaviourCtrl.PauseAll();
		m_btnCutPlane.gameObject.SetActive(true);
		Singleton<AppLog>.GetInstance().Log("Pause on", AppLog.TYPE.INFO);
	}

	public void ResumeScene()
	{
		MonoBehaviourCtrl.ResumeAll();
		m_btnCutPlane.gameObject.SetActive(false);
		Singleton<AppLog>.GetInstance().Log("Resume on",AppLog.TYPE.INFO);
	}

	public void ReturnHome()
	{
		// Resets the static start mode to DEBUG, so the reloaded scene starts in SCENE_IN.
		SetStartTheaterMode(START_THEATER_MODE.DEBUG);
		m_menuDisp.SetChangeHome(false);
	}

	public void OnClickShopTest()
	{
		// Opens the shop only from MAIN and only when it is not open already. Taps stay invalid
		// until OnFinishedShopTest.
		if(TheaterMode != THEATER_MODE.MAIN) return;

		if(m_shopDialog.gameObject.activeSelf == false)
		{
			Singleton<DorviTra>.GetInstance().SetTapInvalid(true);
			m_shopDialog.gameObject.SetActive(true);
		}
	}

	public void OnFinishedShopTest()
	{
		Singleton<DorviTra>.GetInstance().SetTapInvalid(false);
	}
}
