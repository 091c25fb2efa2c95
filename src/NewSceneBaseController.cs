/*
 * Drives a scene's startup and its scene-mode changes. Awake caches the fade, dialog, guard mask
 * and connection indicator objects found by name, and loads common windows and text resources.
 * Update waits until a session key exists, then ticks DorviTra and runs a step machine: NO and
 * CONNECT issue player requests and advance once RequestManager is idle, and MAIN shows the scene
 * base with a fade-in. Scene-mode changes are queued through the SceneMode setter and applied one
 * at a time by UpdateSceneMode, and the connection indicator follows whether a request is in
 * flight.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewSceneBaseController : MonoBehaviour
{
	public enum MODE
	{
		NO = 0,
		MAIN,

		MAX,
	}

	public enum SCENE_MODE
	{
		MAIN = 0,
		FINISH,
	};

	private enum STEP
	{
		NO = 0,
		CONNECT,
		MAIN,
		EXIT,
		MAX,
	}

	private enum SCENE_MODE_WORK_STEP
	{
		TERM = 0,
		CONNECT,
		INIT,
	}

	public Transform m_sceneBase;

	private MODE m_mode;
	private STEP m_step;
	/// <summary>
	/// Starts at MAX, so the first Update sees a change and runs the entry actions for STEP.NO.
	/// </summary>
	private STEP m_stepHis = STEP.MAX;
	
	private SCENE_MODE					m_sceneMode;
	private SCENE_MODE					m_prevSceneMode;
	/// <summary>
	/// Queue of requested scene modes; UpdateSceneMode works on the head entry and removes it once
	/// it is applied.
	/// </summary>
	private List<SCENE_MODE>			m_OrderSceneModeList;
	private EventDelegate				m_OrderSceneModeDelegate;
	/// <summary>
	/// Sub-step for the head of the queue: TERM decides whether to connect, CONNECT waits for
	/// requests, and INIT switches the mode.
	/// </summary>
	private SCENE_MODE_WORK_STEP		m_sceneModeStep;

	private GameObject		m_goConnect;
	private CheckTouch		m_checkTouch;
	private FadeCtrl		m_fadeFillter;
	private GameObject 		m_guardMask;
	private CommonDialogCtrl	m_dialogCtrl;
	private int m_baseCount = 0;

	//----------------------------------------------------
	public SCENE_MODE		SceneMode{ get{ return m_sceneMode;} set{ SetSceneMode(value); } }
	public SCENE_MODE		PrevSceneMode{ get{ return m_prevSceneMode;} }

	public MODE Mode{ get{ return m_mode;}  }
	
	//----------------------------------------------------
	private void Awake()
	{
		Boot.DebugInit(false);
		m_checkTouch = transform.GetSafeComponent<CheckTouch>();
		m_fadeFillter = GameObject.Find("FadeFillterPanel").GetSafeComponent<FadeCtrl>();
		m_dialogCtrl = GameObject.Find("CommonDialogBase").GetSafeComponent<CommonDialogCtrl>();
		m_dialogCtrl.gameObject.SetActive(false);
		
		// The guard mask and the dialog are found here and start hidden.
		m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
		m_guardMask.SetActive( false );

		Transform uiRoot = GameObject.Find( "UI Root (2D)" ).transform;
		Transform indicator = Utility.FindChild( uiRoot, "Indicator" );
		m_goConnect = indicator.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive( false );

		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();

		m_OrderSceneModeList		= new List<SCENE_MODE>();
		// The scene starts in MAIN with an empty queue, so setting SceneMode to MAIN is ignored.
		m_sceneMode			= SCENE_MODE.MAIN;

		m_sceneModeStep		= SCENE_MODE_WORK_STEP.TERM;
	}

	private void Start()
	{
		m_step = STEP.NO;
	}
	
	public bool IsOrderSceneMode()
	{
		if( m_OrderSceneModeList.Count > 0 )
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
	
	public CommonDialogCtrl GetDialogCtrl()
	{
		return m_dialogCtrl;
	}

	public void SetReturn()
	{
		STEP step = m_step;
	}

	private void SetDispConnect()
	{
		RequestManager requestMan = MonoSingleton<RequestManager>.GetInstance();
		// Shows the indicator only while a request is in flight, and calls SetActive only when the
		// state actually differs.
		if( requestMan.GetIsRequesting(false) )
		{
			if( m_goConnect.activeSelf == false )
			{
				m_goConnect.SetActive( true );
			}
		}
		else
		{
			if( m_goConnect.activeSelf )
			{
				m_goConnect.SetActive( false );
			}
		}
	}
	
	private void SetRequest()
	{
		RequestManager requestMan = MonoSingleton<RequestManager>.GetInstance();
		switch( m_mode )
		{
		// MODE.NO fetches basic and detail player data and MODE.MAIN fetches home data; player
		// state is requested in both.
		case MODE.NO:
			requestMan.RequestPlayerBasic( false, true, true );
			requestMan.RequestPlayerDetail( true, true, true );
			break;

		case MODE.MAIN:
			requestMan.RequestPlayerHome( false, true, true );

			switch( this.SceneMode )
			{
			case NewSceneBaseController.SCENE_MODE.MAIN:
				break;

			default:
				Singleton<LogCatcher>.GetInstance().LogError( "unknown start theater mode: " + this.SceneMode.ToString() );
				break;
			}
			break;
		}

		// プレイヤー状態取得.
		requestMan.RequestPlayerState( false, true, true, true );
	}

	private void Update()
	{
		// Nothing runs until a session key is set, including DorviTra's per-frame update.
		if( Singleton<UserStatus>.GetInstance().sKey == null )
		{
			return;
		}

		Singleton<DorviTra>.GetInstance().Update();

		// Entry actions run only on the frame the step changes, detected by comparing with
		// m_stepHis.
		if( m_step != m_stepHis )
		{
			m_stepHis = m_step;
			switch( m_step )
			{
			case STEP.NO:
				SetRequest();
				break;
			case STEP.CONNECT:
				SetRequest();
				break;
			case STEP.MAIN:
				m_sceneBase.gameObject.SetActive(true);

                switch (SceneMode)
                {
                    case SCENE_MODE.MAIN:
                        m_fadeFillter.In(null, 0f);
                        break;

                    default:
                        Singleton<LogCatcher>.GetInstance().LogError("unknown start scene mode: " + this.SceneMode.ToString());
                        break;
                }
				break;
			}
		}
		
		switch( m_step )
		{
		case STEP.NO:
			// Leaving NO sets the mode to MAIN, so the CONNECT entry action sends the MAIN
			// requests. The sequence is the NO requests, then the MAIN requests, then the scene
			// shows once those finish.
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) == false )
			{
				m_mode = MODE.MAIN;
				m_step = STEP.CONNECT;
			}
			break;
		case STEP.CONNECT:
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) == false )
			{
				switch( m_mode )
				{
				case MODE.MAIN:
					m_step = STEP.MAIN;
					break;
				}
			}
			break;
		case STEP.MAIN:
			break;
		}
		
		this.UpdateSceneMode();
		
		this.SetDispConnect();
	}
	
	//----------------------------------------------------
	// private.

	// 表示テーマ通信完了時処理登録.
	private void SetSceneModeConnectCallback( EventDelegate.Callback cb_ )
	{
		// The callback is stored as an EventDelegate bound by target and method name, so
		// cb_.Target must be a MonoBehaviour. Without cb_, any earlier delegate is kept.
		if( cb_ != null )
		{
			m_OrderSceneModeDelegate = new EventDelegate();
			m_OrderSceneModeDelegate.Set( cb_.Target as MonoBehaviour, cb_.Method.Name);
		}

		m_sceneModeStep			= SCENE_MODE_WORK_STEP.CONNECT;

		Singleton<LogCatcher>.GetInstance().Log( "SceneMode[Connecting]" );
		// The guard mask stays up until the CONNECT sub-step finishes in UpdateSceneMode.
		m_guardMask.SetActive( true );
	}

	private void UpdateSceneMode()
	{
		if( m_OrderSceneModeList.Count <= 0 )
		{
			return;
		}

		SCENE_MODE mode = m_OrderSceneModeList[ 0 ];
		// A queued mode equal to the current one is dropped without running any sub-step.
		if( mode == m_sceneMode )
		{
			// 次回へ
			m_OrderSceneModeList.RemoveAt( 0 );
			return;
		}

		switch( m_sceneModeStep )
		{
		case SCENE_MODE_WORK_STEP.TERM:
			// 通信必須画面かのチェック.
			switch( m_sceneMode )
			{
			case SCENE_MODE.MAIN:
				break;
			}

			// Inside this case the step is still TERM, so it always moves straight to INIT without
			// connecting.
			if( m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT )
			{
				// 通信しないのでインイベットへそのまま
				m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
			}
			break;
		case SCENE_MODE_WORK_STEP.CONNECT:
			// 接続中.
			RequestManager requestMan = MonoSingleton<RequestManager>.GetInstance();
			// Waits frame by frame while requests are in flight. Once they finish, the stored
			// callback runs once and the guard mask is hidden.
			if( requestMan.GetIsRequesting( false ) )
			{
				return;
			}

			if( m_OrderSceneModeDelegate != null )
			{
				m_OrderSceneModeDelegate.Execute();
			}

			m_OrderSceneModeDelegate = null;

			m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;

			m_guardMask.SetActive( false );
			break;
		case SCENE_MODE_WORK_STEP.INIT:
			switch( mode )
			{
			case SCENE_MODE.MAIN:
				break;
			case SCENE_MODE.FINISH:
				break;
			}

			// Starting from TERM, a queued change such as MAIN to FINISH takes two Updates: the
			// first moves to INIT and the second applies the mode.
			m_prevSceneMode = m_sceneMode;
			m_sceneMode = mode;

			Singleton<LogCatcher>.GetInstance().Log( "SceneMode: " + m_prevSceneMode + " -> " + m_sceneMode );
			
			m_OrderSceneModeList.RemoveAt( 0 );
			m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
			break;
		}
	}
	
	private void SetSceneMode( SCENE_MODE mode_ )
	{
		// A request equal to the current mode or to the last queued mode is ignored, so
		// consecutive duplicates never enter the queue.
		if( m_sceneMode == mode_ )
		{
			return;
		}

		if( m_OrderSceneModeList.Count >= 1 )
		{
			if( m_OrderSceneModeList[ m_OrderSceneModeList.Count-1 ] == mode_ )
			{
				return;
			}
		}

		m_OrderSceneModeList.Add( mode_ );

		Singleton<LogCatcher>.GetInstance().Log( "SceneMode[Change Order]:" + m_sceneMode + " -> " + mode_ );
	}

	public bool IsSceneModeOrder()
	{
		if( m_OrderSceneModeList.Count <= 0 )
		{
			return false;
		}

		return true;
	}
}
