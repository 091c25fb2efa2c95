/*
 * Drives the gacha screen with a frame-based state machine. Mode exposes only the requested mode;
 * Update compares it with the current mode, and any difference sends the step to CONNECT. The
 * CONNECT entry issues the server requests for the new mode through SetRequest. CONNECT then waits
 * until no request is running and the menu has its assets, moves the step to the matching mode,
 * and reports each stage to the optional interface. Start begins at NO, which loads player and
 * master data and then runs through WAIT to MAIN; the return button and other screens move on by
 * setting Mode.
 */
using UnityEngine;

//-----------------------------------------------------------------------------
//■ガチャメイン画面コントローラー
//-----------------------------------------------------------------------------
public class GachaMainController : Base
{
	public enum MODE
    {
        NO,
        CONNECT,
		WAIT,
		MAIN,
		LINENAP,
		DETAIL_LIST,
		ANIME,
		RESULT,
        MAX,
	}
	
	public string scene_name;
	public bool DebugMode = false;
	
	/// <summary>
	/// m_mode is the mode whose requests were last issued, m_preMode the requested next mode,
	/// m_step the step being run, and m_stepHis the step whose entry actions already ran; starting
	/// at MAX makes the first frame run the NO entry.
	/// </summary>
	MODE m_mode;
	MODE m_preMode;
	MODE m_step;
	MODE m_stepHis = MODE.MAX;
	
	MenuCommonDisp			m_menuDisp;
	SimpleDialogCtrl		m_dialogCtrl;
	Transform				m_camera;
	
	GachaMain				m_gachaMain;
	
	GameObject				m_goConnect;

	private GachaMainControllerInterface mInterface;

	/// <summary>
	/// Reads and writes the requested mode, not the current one; a change takes effect on the next
	/// Update.
	/// </summary>
	public MODE Mode
	{
		get{return m_preMode;}
		set{m_preMode = value;}
	}

	public SimpleDialogCtrl dialogCtrl
	{
		get {return m_dialogCtrl;}
	}
	
	public Transform UIRootCamera
	{
		get {return m_camera;}
	}
	
	public GachaMain gachaMainClass
	{
		get {return m_gachaMain;}
	}

	/// <summary>
	/// 内部状態遷移時のコールバック
	/// </summary>
	public void SetInterface (GachaMainControllerInterface _interface) {
		mInterface = _interface;
	}

	public void UpdateBadge() {
		if (m_menuDisp != null) {
			m_menuDisp.FooterBadgeCheck();
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// 動作開始時の呼び出し
	/// </summary>
	private void Awake()
    {
	    //---------------------------------------------------------
	    // パネル作成
	    //デバッグ用
	    if ( DebugMode ){
		    Boot.DebugInit(true);
	    }
	
		// Looks up panels by fixed scene names, so these objects must exist when Awake runs.
		// GachaMain and the connect indicator stay hidden until the WAIT entry and running
		// requests show them.
		Transform	parentPanel		= GameObject.Find("GachaMainPanel").transform;
		m_menuDisp					= parentPanel.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_menuDisp.SetBgAsset("cast_bg_common_yellow");
		m_menuDisp.SetReturnDelegate(this,"SetReturn");
		
		m_gachaMain 				= parentPanel.Find("GachaMain").GetComponent<GachaMain>();
		m_gachaMain.gameObject.SetActive(false);

		Transform	UIRoot			= GameObject.Find("UI Root (2D)").transform;
		var			tmp				= Utility.FindChild( UIRoot, "Indicator" );
		m_goConnect					= tmp.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive(false);
		
		m_camera					= UIRoot.Find("Camera").transform;
		
		Transform	DialogFind		= m_camera.FindChild("DialogPanelSimple/Dialog");
		m_dialogCtrl				= DialogFind.GetComponent<SimpleDialogCtrl>();
		
		m_gachaMain.SetMenuDisp(m_menuDisp);
		m_gachaMain.SetDialogCtrl(m_dialogCtrl);

        MonoSingleton<CommonWindow> .GetInstance().Load();
        Singleton<TextResourceManager> .GetInstance().Load();
	}

	public MenuCommonDisp GetMenuCommonDisp()
	{
		return m_menuDisp;
	}
	
	//--------------------------------------------------
	/// <summary>
	/// 画面アクティブ化の呼び出し
	/// </summary>
	private void OnEnable()
	{
	}
	
	//--------------------------------------------------
	/// <summary>
	/// 動作開始の呼び出し
	/// </summary>
	private void Start ()
	{
		m_step = MODE.NO;
	}

	//--------------------------------------------------
	/// <summary>
	/// 毎フレーム実行
	/// </summary>
	private void Update ()
	{
		// Nothing runs until the user status has a session key.
		if(Singleton<UserStatus>.GetInstance().sKey == null)
		{
			return;
		}

		// Entry actions run once per step change. NO and CONNECT call SetRequest, which picks
		// requests by m_mode, not by the step.
		if(m_step != m_stepHis)
		{
			m_stepHis = m_step;
			switch(m_step)
			{
			case	MODE.NO:
				SetRequest();
				break; 

			case	MODE.CONNECT:
				SetRequest();
				break;
				
			case	MODE.WAIT:
				m_gachaMain.gameObject.SetActive(true);
				m_menuDisp.gameObject.SetActive(true);
				break;
				
			case	MODE.MAIN:
				break;

			case	MODE.LINENAP:
				break;
				
			case	MODE.DETAIL_LIST:
				break;
				
			case	MODE.ANIME:
				break;
				
			case	MODE.RESULT:
				break;
			}
		}

		switch(m_step)
		{
		// Trace from Start: the NO entry sends the NO requests. Once those finish, m_preMode
		// becomes WAIT, the check below sets the step to CONNECT and m_mode to WAIT, and the next
		// frame's CONNECT entry sends the WAIT requests.
		case	MODE.NO:
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
			{
				m_preMode = MODE.WAIT;
				m_menuDisp.Init( false, true, true, true );
				m_menuDisp.SetHeaderEpDisp( false );
				m_menuDisp.InitTitle(true, "選抜会場", true);
				m_step = MODE.CONNECT;
			}
			break;
			
		// WAIT lasts one frame: its entry shows the panels, then MAIN is requested and the CONNECT
		// entry issues MAIN's requests.
		case	MODE.WAIT:
			m_preMode = MODE.MAIN;
			m_step = MODE.CONNECT;
			break;

		case	MODE.CONNECT:
			// Leaves CONNECT only when all requests are done and the menu has its assets; the
			// interface sees the mode before the mapping and the resulting step after it.
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false  &&	m_menuDisp.GetIsReceivedAssets() == true)
			{
				if (mInterface != null) {
					mInterface.onRequestCompleted(m_mode);
				}
				switch(m_mode)
				{
				case	MODE.WAIT:
					m_step = MODE.WAIT;
					break;

				case	MODE.MAIN:
					m_step = MODE.MAIN;
					break;

				case	MODE.LINENAP:
					m_step = MODE.LINENAP;
					break;
					
				case	MODE.DETAIL_LIST:
					m_step = MODE.DETAIL_LIST;
					break;
					
				case	MODE.ANIME:
					// ANIME is entered only if a draw result arrived; otherwise the screen falls
					// back to MAIN.
					if(Singleton<UserStatus>.GetInstance().orderGachaResult != null)
					{
						m_step = MODE.ANIME;
					}
					else
					{
						m_step = MODE.MAIN;
					}
					break;
					
				case	MODE.RESULT:
					m_step = MODE.RESULT;
					break;
				}
				if (mInterface != null) {
					mInterface.onRequestFinished(m_step);
				}
				// Aligning both modes with the step keeps the check below from returning to
				// CONNECT.
				m_preMode = m_step;
				m_mode = m_preMode;
			}
			break;
			
		}

		// A mode set through Mode or SetReturn differs from m_mode here; the interface gets the
		// new mode first and the old mode second. If the step is already CONNECT, its entry does
		// not run again, so no new requests are issued.
		if(m_mode != m_preMode)
		{
			if (mInterface != null) {
				mInterface.onRequestAdvanced(m_preMode, m_mode);
			}
			m_step = MODE.CONNECT;
		}
		
		m_mode = m_preMode;

		SetDispConnect();
	}

	/// <summary>
	/// Back handler registered with the menu in Awake; what it does depends on the current step.
	/// </summary>
	public void SetReturn()
	{
		switch(m_step)
		{
		case	MODE.MAIN:
			if(m_gachaMain.GetIsReturn() == true)
			{
				Application.LoadLevel("Menu");
			}
			break;
			
		case	MODE.DETAIL_LIST:
			m_preMode = MODE.LINENAP;
			break;
			
		case	MODE.LINENAP:
		case	MODE.ANIME:
		case	MODE.RESULT:
			// If RESULT is already requested, the menu is told through SetChangeGacha instead of
			// returning to MAIN.
			if(m_preMode == GachaMainController.MODE.RESULT)
			{
				m_menuDisp.SetChangeGacha(true);
			}
			else
			{
				m_preMode = MODE.MAIN;
			}
			break;
			
		}
	}

	/////////////////////////////////////
	// 通信中のインジケータ表示
	/////////////////////////////////////
	private void SetDispConnect()
	{
		//--------------------------------------
		// 表示要求
		//--------------------------------------
		if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()){
			if (!m_goConnect.activeSelf) {
				m_goConnect.SetActive(true);
			}
		}
		//--------------------------------------
		// 通常時
		//--------------------------------------
		else {
			if (m_goConnect.activeSelf) {
				m_goConnect.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Chooses requests by m_mode; every call ends with a player state request.
	/// </summary>
	private void SetRequest()
	{
		switch(m_mode)
		{
		case	MODE.NO:
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true);
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false);
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false);
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false);
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false);
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false);
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false);
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false);
			break; 
			
		case	MODE.WAIT:
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true);
			MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(false, true);
			MonoSingleton<RequestManager>.GetInstance().RequestItemList(true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestGachaDataList(false, true);
			MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum(false, true);
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.GACHA_SYSTEM, false);
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.GACHA_COMMERCIAL, false);
			break;
			
		case	MODE.MAIN:
			break;
			
		case	MODE.LINENAP:
			break;
			
		case	MODE.DETAIL_LIST:
			break;
			
		case	MODE.ANIME:
			// Draws using the gacha, count, setting and rare ticket flag selected in GachaMain.
			MonoSingleton<RequestManager>.GetInstance().RequestOrderGachaResult(
				m_gachaMain.SelectGachaData.gachaID, m_gachaMain.SelectGachaDrawCount
				, m_gachaMain.SelectGachaData.selectGachaSettingId
				, m_gachaMain.SelectGachaData.used_rare_ticket, false, true);
			break;
			
		case	MODE.RESULT:
			MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum(false, true);
			break;
		}
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true);
	}
}
