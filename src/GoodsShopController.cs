/*
 * Runs the goods shop screen. Awake finds scene objects and loads common resources, and Update
 * waits until UserStatus has an sKey before stepping NO, CONNECT and then MAIN. On entering each
 * step it sends server requests, and it moves on once RequestManager reports no pending request.
 * On entering MAIN it shows the shop, menu display and footer, then fades in, opening the mini
 * tutorial after the fade when one should be shown. Goods mode changes made through the GoodsMode
 * setter are queued and applied by UpdateGoodsMode across frames, while the connect indicator
 * follows the request state.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoodsShopController : UnityEngine.MonoBehaviour
{
	//-----------------------------------------------------------
	
	public enum MODE
	{
		/// <summary>
		/// Picks the request set in SetRequest: NO for the initial load, GOODS for the shop data.
		/// It becomes GOODS when STEP.NO finishes.
		/// </summary>
		NO = 0,
		GOODS,
		
		MAX,
	}
	
	
	/// <summary>
	/// When set, Awake runs a test login before anything else.
	/// </summary>
	public bool isTestLogin;		// テスト用
	private MODE m_mode = MODE.NO;
	
	
	private enum STEP
	{
		NO = 0,
		CONNECT,
		MAIN,
		EXIT,
		
		MAX,
	}
	private STEP m_step = STEP.NO;
	/// <summary>
	/// Starts at MAX so the first Update sees a change and runs the entry action for STEP.NO.
	/// </summary>
	private STEP m_stepHis = STEP.MAX;
	
	
	public enum GOODS_MODE
	{
		MAIN = 0,
	}
	
	/// <summary>
	/// Sub-steps of a queued mode change: TERM is idle, CONNECT waits for requests and then runs
	/// the queued delegate, and INIT applies the mode.
	/// </summary>
	private enum GOODS_MODE_WORK_STEP
	{
		TERM = 0,
		CONNECT,
		INIT,
	}	
	
	private GOODS_MODE m_goodsMode;
	private GOODS_MODE m_prevGoodsMode;
	/// <summary>
	/// Pending mode changes in order. SetGoodsMode appends to it, and UpdateGoodsMode consumes the
	/// head.
	/// </summary>
	private List<GOODS_MODE> m_OrderGoodsModeList;
	/// <summary>
	/// Runs once, when the CONNECT sub-step's requests have finished.
	/// </summary>
	EventDelegate m_OrderGoodsModeDelegate = null;
	private GOODS_MODE_WORK_STEP m_goodsModeStep;
	private int m_baseCount;
	
	
	public Transform m_goodsBase;

	private MenuCommonDisp	m_menuCommonDisp;
	private Transform m_footer;				// フッター
	private GameObject m_guardMask;			// ガードマスク
	private TweenPositionDisp m_dispFooter;	// 表示切り替え

	private GameObject m_goConnect;

	private CheckTouch m_checkTouch;
	private FadeCtrl m_fadeFillter;
	private MiniTutorialCtrl m_miniTutorial;


	//------------------------------------------------------------

	public GOODS_MODE GoodsMode
	{
		get{return m_goodsMode;}
		// Assigning queues the change rather than switching immediately.
		set{ SetGoodsMode(value);}
	}

	public GOODS_MODE PrevGoodsMode
	{
		get{return m_prevGoodsMode;}
	}

	public MODE Mode
	{
		get{return m_mode;}
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{		
		// 初期化
		if(isTestLogin == true){Singleton<DORVELIOCmnLib>.GetInstance().TestLogin();}
		Boot.DebugInit(false);
		
		
		m_checkTouch	= gameObject.GetSafeComponent<CheckTouch>();
		m_fadeFillter	= GameObject.Find("FadeFillter").GetSafeComponent<FadeCtrl>();
		
		
		// Shown while a mode change waits on requests in the CONNECT sub-step.
		m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
		m_guardMask.SetActive(false);
		
		m_menuCommonDisp = m_goodsBase.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_menuCommonDisp.SetBgAsset("cast_bg_common_yellow");
		// The return button calls SetReturn by method name.
		m_menuCommonDisp.SetReturnDelegate(this,"SetReturn");

		m_miniTutorial=m_goodsBase.Find("MiniTutorial").GetSafeComponent<MiniTutorialCtrl>();	

		m_footer = m_menuCommonDisp.transform.FindChild("Footer");	
		m_dispFooter =  m_footer.GetSafeComponent<TweenPositionDisp>();		
		
		Transform root = GameObject.Find("UI Root (2D)").transform;
		Transform indicatorTr = Utility.FindChild(root, "Indicator");
		
		m_goConnect = indicatorTr.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive(false);
		
		// 共通画面挙動
		MonoSingleton<CommonWindow>.GetInstance().Load();

        Singleton<TextResourceManager>.GetInstance().Load();

		m_OrderGoodsModeList = new List<GOODS_MODE>();
		// The mode starts as MAIN, so assigning MAIN queues nothing.
		m_goodsMode = GOODS_MODE.MAIN;
		m_goodsModeStep = GOODS_MODE_WORK_STEP.TERM;
	}
	
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// Only the step is reset. m_stepHis stays at MAX, so the entry action still runs on the
		// first Update.
		m_step = STEP.NO;
	}
	
	/// <summary>
	/// True while queued mode changes remain.
	/// </summary>
	public bool IsOrderGoodsMode()
	{
		if(m_OrderGoodsModeList.Count > 0)
		{
			return true;
		}
		return false;
	}

	public CheckTouch GetCheckTouchCtrl()
	{
		return m_checkTouch;
	}
	
	public FadeCtrl GetFadeCtrl()
	{
		return m_fadeFillter;
	}
	
	public void SetReturn()
	{
		m_menuCommonDisp.FadeToLoadPrevLevel();
	}	

	
	/// <summary>
	/// Shows the connect indicator while any request is pending, touching it only when its state
	/// must change.
	/// </summary>
	void SetDispConnect()
	{
		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting ()) 
		{
			if (m_goConnect.activeSelf == false)
			{
				m_goConnect.SetActive(true);
			}
		}
		else
		{
			if (m_goConnect.activeSelf == true)
			{
				m_goConnect.SetActive(false);
			}
		}
	}
	



	/// <summary>
	/// Called on entry to NO and CONNECT. In mode NO it requests player basics and master records;
	/// in mode GOODS it requests home data and the shop lists.
	/// </summary>
	void SetRequest()
	{
		MODE mode = m_mode;
		switch(mode)
		{

		
		case MODE.NO:
			
			// グッズショップってマスターデータも必要なことあるよなぁ
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);
            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false, null);
            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false, null);
            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false, null);
            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false, null);
            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false, null);
            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false, null);
            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false, null);
            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.THEATRE_AVATAR_MST, false, null);
			break;
			
		case MODE.GOODS:

			MonoSingleton<RequestManager>.GetInstance().RequestPlayerHome(false, true, true);
			
		
			GOODS_MODE goodsMode = GoodsMode;
			switch(goodsMode)
			{
			case GOODS_MODE.MAIN:
				MonoSingleton<RequestManager>.GetInstance().RequestGetGoodsShopList(true, true ,true);
				MonoSingleton<RequestManager>.GetInstance().RequestGetGoodsCommercialList(true, true ,true);
				MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(false, true, true);
				break;
				
			default:
				Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: " + GoodsMode.ToString());
				break;
			}
			
			break;
		}

		// Sent for both modes, after the mode-specific requests.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
	}


	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{

		
		// スレッド通信でユーザステータスを取るまで待たねばホームに戻されてしまう
		// サーバ関係のヘッダを作る最初のステップなので、これは重要
		if (Singleton<UserStatus>.GetInstance().sKey == null)
		{
			return;
		}

		Singleton<DorviTra>.GetInstance().Update();

		// Entry actions run once, on the first frame after the step changes.
		if(m_step != m_stepHis)
		{
			m_stepHis = m_step;
			switch(m_step)
			{
			case STEP.NO:
				SetRequest();
				break;

			// By now m_mode is GOODS, set when STEP.NO finished, so this sends the shop requests.
			case STEP.CONNECT:
				SetRequest();
				break;
				
			case STEP.MAIN:
				{
					// グッズショップ
					m_goodsBase.gameObject.SetActive(true);

					// プレイヤー情報: 　初期化　自分のプレイヤー情報ボードを出す
					// ( 処理重いので、ロード画面への移動時にはやめた方がいい)
					m_menuCommonDisp.transform.gameObject.SetActive(true);
					m_menuCommonDisp.Init(true, false, false, false);

					m_menuCommonDisp.InitPlayerStateDisp();

					switch(GoodsMode)
					{
						case GOODS_MODE.MAIN:
							// フッター出す
							m_dispFooter.Show();

							// When the ticket tutorial should be shown, it is opened by the
							// fade-in callback.
							if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.GATYA_TICKET)){
								m_fadeFillter.In(OnFinishedFadeToMiniTutorialGoodsShop);
							}
							else{
								m_fadeFillter.In();
							}
							break;

						default:
							Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: " + GoodsMode.ToString());
							break;
					}
				}
				
				break;
				
			}
		}
		
		
		// STEP.NO moves to CONNECT once the first requests finish. Its entry action sends the shop
		// requests on the next Update, and CONNECT moves to MAIN once those finish.
		switch(m_step)
		{
			
		case STEP.NO:
			//サーバーからの返信待ち
			if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
			{
				m_mode = MODE.GOODS;
				m_step = STEP.CONNECT;
			}
			break;
			
		case STEP.CONNECT:
			// サーバーからの返信待ち
			if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
			{
				switch(m_mode)
				{
				case MODE.GOODS:
					m_step = STEP.MAIN;
					break;
				}
			}
			break;
		
			
		case STEP.MAIN:
			break;
			
		}
		
		// Runs every frame after the UserStatus check, whatever the step.
		UpdateGoodsMode();
		
		
		SetDispConnect();
	}
	
	
	public void OnFinishedFadeToMiniTutorialGoodsShop()
	{
		m_miniTutorial.gameObject.SetActive(true);
	}

	/// <summary>
	/// Stores the callback as an EventDelegate built from its target and method name; the target is
	/// cast to MonoBehaviour. It then enters the CONNECT sub-step and shows the guard mask.
	/// </summary>
	private void SetGoodsModeConnectCallback(EventDelegate.Callback cb_)
	{
		if(cb_ != null)
		{
			m_OrderGoodsModeDelegate = new EventDelegate();
			m_OrderGoodsModeDelegate.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
		}
		
		m_goodsModeStep = GOODS_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log( "GoodsMode[Connecting]");
		m_guardMask.SetActive(true);
	}
	
	void UpdateGoodsMode()
	{
		if(m_OrderGoodsModeList.Count <= 0)
		{
			return;
		}
		
		GOODS_MODE nextMode = m_OrderGoodsModeList[0];
		
		// A queued mode equal to the current one is simply dropped.
		if(nextMode == m_goodsMode)
		{
			m_OrderGoodsModeList.RemoveAt(0);
			return;
		}
		
		switch(m_goodsModeStep)
		{
		// From TERM the change moves to INIT, so it is applied on the following Update.
		case GOODS_MODE_WORK_STEP.TERM:
			if(m_goodsModeStep != GOODS_MODE_WORK_STEP.CONNECT)
			{
				m_goodsModeStep = GOODS_MODE_WORK_STEP.INIT;
			}
			break;
			
			
		// Waits until requests finish, runs the stored callback once, then hides the guard mask.
		case GOODS_MODE_WORK_STEP.CONNECT:
			// リクエスト中は待つ
			if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				return;
			}
			
			// 次の処理を呼ぶ
			if(m_OrderGoodsModeDelegate != null)
			{
				m_OrderGoodsModeDelegate.Execute();
			}
			m_OrderGoodsModeDelegate = null;
			
			m_goodsModeStep = GOODS_MODE_WORK_STEP.INIT;
			m_guardMask.SetActive(false);
			break;
			
		// Applies the head mode, records the previous one, removes the head and returns to TERM.
		case GOODS_MODE_WORK_STEP.INIT:
			
			switch(nextMode)
			{
			case GOODS_MODE.MAIN:
				m_dispFooter.Show();
				break;
				
			}

			m_prevGoodsMode = m_goodsMode;
			m_goodsMode = nextMode;
			Singleton<LogCatcher>.GetInstance().Log("GoodsMode: " + m_prevGoodsMode + " -> " + m_goodsMode);
			m_OrderGoodsModeList.RemoveAt(0);
			
			m_goodsModeStep = GOODS_MODE_WORK_STEP.TERM;
			break;
		}
	}
	
	/// <summary>
	/// Ignores a request for the current mode or one equal to the last queued entry, so repeated
	/// assignments queue nothing.
	/// </summary>
	void SetGoodsMode(GOODS_MODE mode_)
	{
		if(m_goodsMode == mode_)
		{
			return;
		}
		
		if(m_OrderGoodsModeList.Count >= 1)
		{
			if(m_OrderGoodsModeList[m_OrderGoodsModeList.Count - 1] == mode_)
			{
				return;
			}
		}

		m_OrderGoodsModeList.Add(mode_);
		Singleton<LogCatcher>.GetInstance().Log("GoodsMode[Change Order]:" + m_goodsMode + " -> " + mode_);
	}

	
	public bool IsGoodsModeOrder()
	{
		if(m_OrderGoodsModeList.Count > 0)
		{
			return true;
		}
		return false;
	}



}
