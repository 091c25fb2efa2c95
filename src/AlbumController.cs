/*
 * Runs the album scene as a per-frame state machine. Awake caches scene objects and loads shared
 * resources. Update first requests player and master data, then the player's home data and card
 * pictorial data. Once no request is pending, it shows the album menu, plays the BGM and fades in.
 * Album mode changes are queued by the AlbumMode setter and applied by UpdateAlbumMode over
 * several frames, while the connecting indicator follows the request manager's busy state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AlbumController : MonoBehaviour
{
	public enum MODE
	{
		NO,
		ALBUM,
		MAX,
	}
	enum STEP
	{
		NO,
		CONNECT,
		ALBUM_MAIN,
		EXIT,
		MAX,
	}

	public enum ALBUM_MODE
	{
		MAIN,
	}
    enum ALBUM_MODE_WORK_STEP
    {
        TERM,
        CONNECT,
        INIT,
    }

	MODE	m_mode	= MODE.NO;
	STEP	m_step	= STEP.NO;
	/// <summary>
	/// Starts at MAX, which m_step never takes, so the first Update sees a change and runs the
	/// entry work for STEP.NO.
	/// </summary>
	STEP	m_stepHis	= STEP.MAX;

	public Transform m_albumBase = null;

	public bool		isTestLogin = false;

	
    MenuCommonDisp      m_menuCommonDisp;
	Transform			m_header;
	Transform			m_statusDisp;
	Transform			m_footer;

	GameObject			m_guardMask;

	TweenPositionDisp 	m_dispHeader;
    DispTweenCtrl		m_dispTensionBase;
    DispTweenCtrl		m_dispEpBase;
	TweenPositionDisp	m_dispFooter;

	GameObject			m_goConnect;

	CheckTouch			m_checkTouch;
	FadeCtrl			m_fadeFillter;

	ALBUM_MODE			m_albumMode = AlbumController.ALBUM_MODE.MAIN;
	ALBUM_MODE			m_prevAlbumMode = AlbumController.ALBUM_MODE.MAIN;
	/// <summary>
	/// Pending album modes, applied front first by UpdateAlbumMode.
	/// </summary>
	List<ALBUM_MODE>	m_OrderAlbumModeList = null;
	/// <summary>
	/// Run once when a CONNECT sub-step finishes, then cleared.
	/// </summary>
	EventDelegate		m_OrderAlbumModeDelegate = null;
	
	/// <summary>
	/// Sub-step for the queue's front entry: TERM, then CONNECT if one was set up, then INIT, which
	/// applies the mode and returns to TERM.
	/// </summary>
	ALBUM_MODE_WORK_STEP	m_albumModeStep = ALBUM_MODE_WORK_STEP.TERM;

	int					m_baseCount;

	public ALBUM_MODE AlbumMode
	{
		get{return m_albumMode;}
		// Setting only queues the mode; the getter returns the old mode until UpdateAlbumMode
		// reaches INIT.
		set{SetAlbumMode(value);}
	}

	public ALBUM_MODE PrevAlbumMode
	{
		get{return m_prevAlbumMode;}
	}

	public MODE Mode
	{
		get{return m_mode;}
	}

	/// <summary>
	/// Needs scene objects named FadeFillter, GuardMask and UI Root (2D) with an Indicator child,
	/// and m_albumBase assigned beforehand.
	/// </summary>
	void Awake()
	{
        if (isTestLogin)
        {
            Singleton<DORVELIOCmnLib>.GetInstance().TestLogin();
        }
        Boot.DebugInit(false);
		m_checkTouch = transform.GetSafeComponent<CheckTouch>();
		m_fadeFillter = GameObject.Find("FadeFillter").GetSafeComponent<FadeCtrl>();

		m_guardMask = GameObject.Find("GuardMask").gameObject;

		m_menuCommonDisp = m_albumBase.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
        m_menuCommonDisp.SetBgAsset("cast_bg_common_yellow");
		m_header = m_menuCommonDisp.transform.FindChild("Header");
		m_statusDisp = m_header.transform.SafeFind("StatusBase");
		m_footer = m_menuCommonDisp.transform.FindChild("Footer");

		m_dispHeader = m_header.GetSafeComponent<TweenPositionDisp>();
		m_dispEpBase = m_header.SafeFind("EpBase").GetSafeComponent<DispTweenCtrl>();
		m_dispTensionBase = m_header.SafeFind ("TensionGageBase").GetSafeComponent<DispTweenCtrl> ();
		m_dispFooter = m_footer.GetSafeComponent<TweenPositionDisp>();

		Transform uiRoot = GameObject.Find("UI Root (2D)").transform;
		Transform indicatorBase = Utility.FindChild(uiRoot, "Indicator");

		m_goConnect = indicatorBase.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive(false);

		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();

		// Created here, so the mode queue methods rely on Awake having run first.
		m_OrderAlbumModeList = new List<ALBUM_MODE>();
		m_albumMode = ALBUM_MODE.MAIN;
		m_albumModeStep = ALBUM_MODE_WORK_STEP.TERM;

		AssetbundleLoader.UnloadUnusedAssets();
	}
	
	
	void Start () {
		m_step = STEP.NO;
	}
	
	/// <summary>
	/// True while a mode change is still queued.
	/// </summary>
	public bool IsOrderTheaterMode()
	{
		if(m_OrderAlbumModeList.Count <= 0)	return false;

		return true;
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
		STEP backStep = m_step;

		m_menuCommonDisp.FadeToLoadPrevLevel();
	}

	void SetDispConnect()
	{
		if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
		{
			if(!m_goConnect.activeSelf)	m_goConnect.SetActive(true);
		}else{
			if(m_goConnect.activeSelf)	m_goConnect.SetActive(false);
		}
	}
	
	/// <summary>
	/// MODE.NO asks for basic player data and, unless the request manager reports no host, the user
	/// system, card, skill and skill term master records. MODE.ALBUM asks for home data and, for
	/// MAIN, the card pictorial list. Both end with a player state request.
	/// </summary>
	void	SetRequest()
	{
		switch(m_mode)
		{
			case MODE.NO:
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
                if (!MonoSingleton<RequestManager>.GetInstance().isNoHost)
                {
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false, null);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false, null);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false, null);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false, null);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false, null);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false, null);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false, null);
                }
                
				break;
			case MODE.ALBUM:
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerHome(false, true, true);
				switch(AlbumMode)
				{

				case ALBUM_MODE.MAIN:
					// アルバム
				    MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true, true, true);
					break;
			
				default:
					Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: "+AlbumMode.ToString());
				
					break;
				}

				break;
			
			default:
				break;
			}
		
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(
			false
			,true
			,true
			,true
			);
	}
	
	void Update()
	{
        //デバツールのログイン後のリセットを拾うために最初に飛ばす
        if (Singleton<UserStatus>.GetInstance().sKey == null)
        {
            return;
        }

		Singleton<DorviTra>.GetInstance().Update();

		// Entry work runs only on the frame m_step changes, because m_stepHis is updated first.
		if(m_step != m_stepHis)
		{
			m_stepHis = m_step;

			switch(m_step)
			{
				// NO and CONNECT both call SetRequest, which picks requests by m_mode: NO on the
				// first frame, ALBUM once the NO step has finished waiting.
				case AlbumController.STEP.NO:
					SetRequest();
					break;
					
				case AlbumController.STEP.CONNECT:
					SetRequest();
					break;
				
				// Opens the album by activating the base and the shared menu and resetting the
				// menu's player state display; for MAIN it then starts the BGM, shows the status
				// and footer and starts the fade-in.
				case AlbumController.STEP.ALBUM_MAIN:
					m_albumBase.gameObject.SetActive(true);

					m_menuCommonDisp.gameObject.SetActive(true);
                    m_menuCommonDisp.Init(false, false, false, false);
                    m_menuCommonDisp.InitPlayerStateDisp();

					switch(AlbumMode)
					{
	
						case ALBUM_MODE.MAIN:
							Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong("bgm_home01");
							m_statusDisp.gameObject.SetActive(true);
							m_dispFooter.Show();
							m_fadeFillter.In(null, 0f);
							break;
				
						default:
							Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: "+AlbumMode.ToString());
				
							break;
					}
					break;
				
				default:
					break;
				}
		}
		
		
		// Each waiting step advances only when nothing is requesting, so NO moves to CONNECT with
		// mode ALBUM, then CONNECT moves to ALBUM_MAIN.
		switch(m_step)
		{
			case STEP.NO:
				if(!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
				{
					m_mode = MODE.ALBUM;
					
					m_step = STEP.CONNECT;
				}
				
				break;
				
			case STEP.CONNECT:
				if(!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
				{
					switch(m_mode)
					{
						case MODE.ALBUM:
							m_step = STEP.ALBUM_MAIN;
							break;
				
						default:
							break;
						}
				}
				break;
			
			case STEP.ALBUM_MAIN:
				break;
				
			default:
				break;
			}
		
		
		UpdateAlbumMode();
		
		
		SetDispConnect();
	}
	
	/// <summary>
	/// Stores the callback rebuilt from its target and method name, then puts the queue in CONNECT
	/// and shows the guard mask, which UpdateAlbumMode hides once requests finish.
	/// </summary>
	void SetAlbumModeConnectCallback(EventDelegate.Callback cb_)
	{
		if(cb_ != null)	
		{
			m_OrderAlbumModeDelegate = new EventDelegate();
			m_OrderAlbumModeDelegate.Set(cb_.Target as MonoBehaviour, cb_.Method.Name );
		}
		
		m_albumModeStep = ALBUM_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log("AlbumMode[Connecting]");
		
		m_guardMask.SetActive(true);
	}
	
	/// <summary>
	/// Works on the front of the queue, one sub-step per frame. An entry equal to the current mode
	/// is dropped unchanged. TERM moves to INIT unless the step was set to CONNECT. CONNECT waits
	/// for requests, then runs the callback. INIT shows the header and footer, records the previous
	/// mode, switches and dequeues. So a plain change takes two frames.
	/// </summary>
	void UpdateAlbumMode()
	{
		if(m_OrderAlbumModeList.Count <= 0)	return;
		
		ALBUM_MODE afterAbumMode = m_OrderAlbumModeList[0];
		if(afterAbumMode == m_albumMode)
		{
			m_OrderAlbumModeList.RemoveAt(0);
			return;
		}
		
		
		switch(m_albumModeStep)
		{
			case ALBUM_MODE_WORK_STEP.TERM:
				switch(m_albumMode)
				{
				
				}
				
				// Leaves the step alone when SetAlbumModeConnectCallback has put it in CONNECT.
				if(m_albumModeStep != ALBUM_MODE_WORK_STEP.CONNECT)
				{
					m_albumModeStep = ALBUM_MODE_WORK_STEP.INIT;
				}
				break;
				
			case ALBUM_MODE_WORK_STEP.CONNECT:
				
                if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
                {
                    return;
                }
				
				
				if(m_OrderAlbumModeDelegate != null)
				{
					m_OrderAlbumModeDelegate.Execute();
				}
				
				m_OrderAlbumModeDelegate = null;
				
				
				m_albumModeStep = ALBUM_MODE_WORK_STEP.INIT;
				
				m_guardMask.SetActive(false);
				
				break;
				
			case ALBUM_MODE_WORK_STEP.INIT:
				
				switch(afterAbumMode)
				{
					case ALBUM_MODE.MAIN:
						m_dispHeader.Show();
						m_dispFooter.Show();
						break;
				}
				
				m_prevAlbumMode = m_albumMode;
				m_albumMode = afterAbumMode;
				

				Singleton<LogCatcher>.GetInstance().Log("TheaterMode: "+m_prevAlbumMode+" -> "+m_albumMode);

				m_OrderAlbumModeList.RemoveAt(0);
				m_albumModeStep = ALBUM_MODE_WORK_STEP.TERM;
				break;
		}
	}
	
	/// <summary>
	/// Only the current mode and a repeat of the last queued entry are filtered out; a mode queued
	/// earlier can be queued again.
	/// </summary>
	void SetAlbumMode(ALBUM_MODE mode_)
	{
		if(m_albumMode == mode_)				return;
		if(m_OrderAlbumModeList.Count >= 1)
		{
			if(m_OrderAlbumModeList[m_OrderAlbumModeList.Count-1] == mode_)	return;
		}
		
		m_OrderAlbumModeList.Add(mode_);
		Singleton<LogCatcher>.GetInstance().Log("TheaterMode[Change Order]:"+m_albumMode+" -> "+mode_);
	}
		
		public bool IsAlbumModeOrder()
	{
		return (m_OrderAlbumModeList.Count > 0);
	}
	
}
