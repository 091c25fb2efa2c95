/*
 * Runs an item shop scene. Awake looks up the UI pieces and loads shared managers. Update then
 * runs a step machine that sends server requests, waits until RequestManager reports no request
 * pending, and then shows the menu and fades in. Each step's entry actions run once, on the first
 * frame after step stops matching step_his. A queue of ordered item-mode changes is filled through
 * the ItemMode setter and advanced by UpdateItemMode, one stage per frame. Every frame, the
 * connection indicator is matched to whether a request is pending.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemShopController : MonoBehaviour {

	public enum MODE {
		NO,
		ITEM,
		MAX,
	}
	/// <summary>
	/// Starts at NO so that the first request batch is the player-basic and master-record set.
	/// Update switches it to ITEM once that batch finishes.
	/// </summary>
	MODE	mode		= MODE.NO;


	public enum ITEM_MODE {
		MAIN,
	}

	enum ITEM_MODE_WORK_STEP {
		TERM,
		CONNECT,
		INIT,
	}

	enum STEP {
		NO,
		CONNECT,
		MAIN,
		EXIT,
		MAX,
	}
	STEP		step		= STEP.NO;
	/// <summary>
	/// Starts at MAX, which differs from every real step, so the entry actions for STEP.NO run on
	/// the first frame that passes the session-key check.
	/// </summary>
	STEP		step_his	= STEP.MAX;


	public bool		isTestLogin;

	public Transform		m_itemBase;
	MenuCommonDisp			m_menuCommonDisp;
	Transform				m_footer;
	GameObject				m_guardMask;
	TweenPositionDisp		m_dispFooter;
	GameObject				m_goConnect;
	CheckTouch				m_checkTouch;
	FadeCtrl				m_fadeFillter;
	MiniTutorialCtrl		m_miniTutorial;

	ITEM_MODE			m_itemMode;
	ITEM_MODE			m_prevItemMode;

	/// <summary>
	/// Pending item-mode changes; the front entry is the one being worked through the stages.
	/// </summary>
	List<ITEM_MODE>		m_OrderItemModeList;
	EventDelegate		m_OrderItemModeDelegate;
	/// <summary>
	/// Stage of the front queued change. It goes TERM, then INIT, which applies it; CONNECT, when
	/// set, waits for requests and runs the stored callback before INIT.
	/// </summary>
	ITEM_MODE_WORK_STEP	m_itemModeStep;

	int					m_baseCount;



	//	Use this for initialization
	void Awake () {
		if( isTestLogin ) {
			DORVELIOCmnLib.GetInstance().TestLogin();
		}
		Boot.DebugInit( false );

		m_checkTouch = transform.GetSafeComponent<CheckTouch>();
		m_fadeFillter = GameObject.Find("FadeFillter").GetSafeComponent<FadeCtrl>();

		m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
		// Hidden until SetItemModeConnectCallback raises it to cover the connect wait;
		// UpdateItemMode lowers it again.
		m_guardMask.SetActive( false );

		m_menuCommonDisp = m_itemBase.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();

		m_menuCommonDisp.SetBgAsset( "cast_bg_common_yellow" );
		m_menuCommonDisp.SetReturnDelegate( this, "SetReturn" );

		m_miniTutorial = m_itemBase.Find("MiniTutorial").GetSafeComponent<MiniTutorialCtrl>();

		m_footer = m_menuCommonDisp.transform.FindChild("Footer");
		m_dispFooter = m_footer.GetSafeComponent<TweenPositionDisp>();


		Transform	uiRootInfo = GameObject.Find("UI Root (2D)").transform;
		Transform	goIndicator = Utility.FindChild( uiRootInfo, "Indicator" );
		m_goConnect = goIndicator.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive( false );

		// クラス作成
		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();

		//	オーダーモードリスト
		m_OrderItemModeList = new List<ITEM_MODE>();
		m_itemMode = ITEM_MODE.MAIN;

		// TERM means no queued change has started its stages.
		m_itemModeStep = ITEM_MODE_WORK_STEP.TERM;
	}

	//	Use this for initialization
	void Start () {
		// Resetting to NO while step_his is still MAX makes Update run the STEP.NO entry requests.
		step = STEP.NO;
	}

	/// <summary>
	/// True while at least one item-mode change is queued; gives the same result as
	/// IsItemModeOrder.
	/// </summary>
	public bool	IsOrderGoodsMode()
	{
		if( 0 < m_OrderItemModeList.Count ) { return( true ); }
		return( false );
	}

	public CheckTouch GetCheckTouchCtrl()
	{
		return( m_checkTouch );
	}

	public FadeCtrl GetFadeCtrl()
	{
		return( m_fadeFillter );
	}

	public void	SetReturn()
	{
		STEP	step_his = step;

		m_menuCommonDisp.FadeToLoadPrevLevel();
	}


	/// <summary>
	/// The activeSelf checks make SetActive run only when the indicator's state actually has to
	/// flip.
	/// </summary>
	void SetDispConnect()
	{
		if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() ) {
			if( !m_goConnect.activeSelf ) {
				m_goConnect.SetActive( true );
			}
		} else if( m_goConnect.activeSelf )	
		{
			m_goConnect.SetActive( false );
		}
	}


	/// <summary>
	/// The NO case asks for player basics and ten master record types. The ITEM case asks for
	/// player home plus the MAIN lists. A mode with no case sends only the player-state request
	/// below.
	/// </summary>
	void SetRequest()
	{
		switch( mode ) {
		case MODE.NO:
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic();
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.USER_DATA_SYSTEM );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_MST );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_MST );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_PROC );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.THEATRE_AVATAR_MST );
			break;
		case MODE.ITEM:
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerHome();
			switch( ItemMode ) {
			case ITEM_MODE.MAIN:
				MonoSingleton<RequestManager>.GetInstance().RequestItemList();
				MonoSingleton<RequestManager>.GetInstance().RequestGetItemShopList();
				MonoSingleton<RequestManager>.GetInstance().RequestGetItemCommercialList();
				MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial();
				MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList();
				break;
			default:
				Singleton<LogCatcher>.GetInstance().LogError( "unknown start item mode: " + ItemMode.ToString() );
				break;
			}
			break;
		}
		// Sent after every batch, whatever the mode.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();
	}

	//	Update is called once per frame
	void Update () {
		// Until a session key exists, nothing below runs, including the step machine and the
		// item-mode queue.
		if( global::Singleton<UserStatus>.GetInstance().sKey == null ) { return; }
		Singleton<DorviTra>.GetInstance().Update();

		if( step != step_his ) {
			step_his = step;

			switch( step ) {
			case STEP.NO:
				SetRequest();
				break;
			case STEP.CONNECT:
				// At this point mode is already ITEM, because it was set in the same frame that
				// step became CONNECT, so the ITEM batch is sent.
				SetRequest();
				break;
			case STEP.MAIN:

				m_itemBase.gameObject.SetActive( true );
				m_menuCommonDisp.gameObject.SetActive( true );
				m_menuCommonDisp.Init( true );
				m_menuCommonDisp.InitPlayerStateDisp();

				switch( ItemMode ) {
				case ITEM_MODE.MAIN:
					m_dispFooter.Show();
					m_fadeFillter.In();
					break;
				default:
					Singleton<LogCatcher>.GetInstance().LogError( "unknown start item mode: " + ItemMode.ToString() );
					break;
				}
				break;
			}
		}

		// Example: requests issued on NO entry finish, so mode becomes ITEM and step becomes
		// CONNECT. Next frame the ITEM requests go out. When they finish, step becomes MAIN and
		// the menu shows on the following frame.
		switch( step ) {
		case STEP.NO:
			if( !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() ) {
				mode = MODE.ITEM;
				step = STEP.CONNECT;
			}
			break;
		case STEP.CONNECT:
			if( !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() ) {
				switch( mode ) {
				case MODE.ITEM:
					step = STEP.MAIN;
					break;
				}
			}
			break;

		case STEP.MAIN:
			break;
		}

		UpdateItemMode();

		SetDispConnect();
	}

	public void	OnFinishedFadeToMiniTutorialGoodsShop()
	{
		m_miniTutorial.gameObject.SetActive( true );
	}


	/// <summary>
	/// The callback is rebuilt by target, cast to MonoBehaviour, and method name, then stored. The
	/// stage moves to CONNECT so UpdateItemMode waits for requests before running it.
	/// </summary>
	void SetItemModeConnectCallback( EventDelegate.Callback cb_ )
	{
		if( cb_ != null ) {
			m_OrderItemModeDelegate = new EventDelegate();
			m_OrderItemModeDelegate.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
		}

		m_itemModeStep = ITEM_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log( "ItemMode[Connecting]" );
		m_guardMask.SetActive( true );
	}


	/// <summary>
	/// Advances one stage per frame. Example: with current MAIN and queue [X], frame one moves TERM
	/// to INIT, and frame two applies X, pops it, and returns to TERM. A front entry equal to the
	/// current mode is simply dropped.
	/// </summary>
	void UpdateItemMode()
	{
		if( m_OrderItemModeList.Count <= 0 ) { return; }

		ITEM_MODE	itemMode = m_OrderItemModeList[0];
		if( itemMode == m_itemMode ) {
			m_OrderItemModeList.RemoveAt( 0 );
			return;
		}

		switch( m_itemModeStep ) {
		case ITEM_MODE_WORK_STEP.TERM:
			switch( m_itemMode ) {
			case ITEM_MODE.MAIN:
				break;
			default:
				break;
			}

			// TERM moves on to INIT unless the stage already reads CONNECT.
			if( m_itemModeStep != ITEM_MODE_WORK_STEP.CONNECT ) {
				m_itemModeStep = ITEM_MODE_WORK_STEP.INIT;
			}
			break;
		case ITEM_MODE_WORK_STEP.CONNECT:
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() ) { return; }

			//	Connectした後の処理
			if( m_OrderItemModeDelegate != null ) {
				m_OrderItemModeDelegate.Execute();
			}
			// Cleared after running so the callback fires once per connect.
			m_OrderItemModeDelegate = null;
			m_itemModeStep = ITEM_MODE_WORK_STEP.INIT;
			m_guardMask.SetActive( false );
			break;

		case ITEM_MODE_WORK_STEP.INIT:
			switch( itemMode ) {
			case ITEM_MODE.MAIN:
				m_dispFooter.Show();
				break;
			}

			// The previous mode is recorded before the overwrite so PrevItemMode reports the mode
			// just left.
			m_prevItemMode = m_itemMode;
			m_itemMode = itemMode;
			Singleton<LogCatcher>.GetInstance().Log( "ItemMode: " + m_prevItemMode + " -> " + m_itemMode );
			m_OrderItemModeList.RemoveAt( 0 );
			m_itemModeStep = ITEM_MODE_WORK_STEP.TERM;
			break;
		}
	}

	void SetItemMode( ITEM_MODE mode_ )
	{
		// Requests equal to the current mode, or to the last queued entry, are ignored. For
		// example, with current MAIN and queue [A], setting A adds nothing, but with queue [A, B],
		// setting A appends it.
		if( m_itemMode == mode_ ) { return; }
		if( 1 <= m_OrderItemModeList.Count ) {
			if( m_OrderItemModeList[m_OrderItemModeList.Count-1] == mode_ ) { return; }
		}

		m_OrderItemModeList.Add( mode_ );
		Singleton<LogCatcher>.GetInstance().Log( "ItemMode[Change Order]:" + m_itemMode + " -> " + mode_ );

	}

	public bool IsItemModeOrder()
	{
		return( 0 < m_OrderItemModeList.Count ? true : false );
	}

	/// <summary>
	/// The setter only queues a change, so the getter keeps returning the old mode until
	/// UpdateItemMode reaches INIT.
	/// </summary>
	public ITEM_MODE	ItemMode{ get{ return  m_itemMode; } set { SetItemMode( value ); } }
	public ITEM_MODE	PrevItemMode{ get { return  m_prevItemMode; } }

	public MODE	Mode { get { return  mode; } }

}
