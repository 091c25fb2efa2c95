/*
 * Runs the tutorial name-entry scene in two layers. Once a session key exists, a request step
 * machine moves NO → CONNECT → MAIN, waiting each time for RequestManager to be idle, and then
 * shows the scene base. Alongside it, a queue of requested scene modes is consumed one head at a
 * time by UpdateSceneMode every frame: the SceneMode setter only enqueues, and
 * SetSceneModeConnectCallback makes the next change wait for requests and run a callback first.
 * Reaching FINISH requests the tutorial progress update and loads the Rhythm scene. The fade,
 * touch and dialog controls are handed out to the scene's other components.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialNameEntryController : MonoBehaviour
{
	// ===========================================================
	// Variables
	// ===========================================================
	public enum MODE {
		NO = 0,
		MAIN,

		MAX,
	}
	public enum SCENE_MODE {
		MAIN = 0,	// シナリオ再生中
		ENTRY,		// 名前入力終了
		FINISH,		// プレイヤー登録後
	}

	private MODE		m_mode = MODE.NO;
	private STEP		m_step = STEP.NO;
	
	SCENE_MODE			m_sceneMode = SCENE_MODE.MAIN;
	SCENE_MODE			m_prevSceneMode = SCENE_MODE.MAIN;
	/// <summary>
	/// Pending scene-mode changes, oldest first; only index 0 is ever processed, and SetSceneMode
	/// refuses to append a value equal to the current mode or to the tail.
	/// </summary>
	private List<SCENE_MODE> m_OrderSceneModeList;
	/// <summary>
	/// Set by SetSceneModeConnectCallback, run at most once when the CONNECT sub-step sees requests
	/// finished, then cleared.
	/// </summary>
	private EventDelegate m_OrderSceneModeDelegate = null;


	/// <summary>
	/// Sub-step for applying the head order: TERM is ready, CONNECT waits on requests, INIT applies
	/// the change.
	/// </summary>
	SCENE_MODE_WORK_STEP	m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;

	private enum SCENE_MODE_WORK_STEP {
		TERM = 0,
		CONNECT,	// 通信中
		INIT,
	}

	private enum STEP {
		NO = 0,
		CONNECT,		// 通信
		MAIN,			
		EXIT,			// 終了
			
		MAX,
	}
	/// <summary>
	/// Starting at MAX, which no step uses, makes the first Update see a change from NO and run its
	/// entry action.
	/// </summary>
	private STEP m_stepHis = STEP.MAX;
	
	GameObject m_goConnect;

	public Transform 	m_sceneBase;


	public CheckTouch				m_checkTouch;
	public FadeCtrl					m_fadeFillter;
	GameObject m_guardMask;
		
	public CommonDialogCtrl			m_dialogCtrl;
	public CommonDialogCtrl			m_errorCtrl;
		
#region プロパティ

	/** シーンモードの変更*/
	public SCENE_MODE SceneMode
	{
		get
		{
			return m_sceneMode;
		}
		set
		{
			SetSceneMode( value );
		}
	}

	/** 直前のシーンモード*/
	public SCENE_MODE PrevSceneMode
	{
		get
		{
			return m_prevSceneMode;
		}
	}

	/** @brief モードの取得
	  * @return モードの取得をする */
	public MODE Mode
	{
		get
		{
			return m_mode;
		}
	}
#endregion	// プロパティ
	
	
	
#region Unity標準メソッド

    /** 初期化*/
	void Awake()
	{
		Boot.DebugInit( false );

		m_dialogCtrl.gameObject.SetActive(false);
		m_errorCtrl.gameObject.SetActive(false);

		// GuardMaskPanel, "UI Root (2D)" and Indicator/IndConnect must exist in the loaded scene,
		// since each result is dereferenced straight away.
		m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
		m_guardMask.SetActive( false );


		Transform ui_root;
		ui_root = GameObject.Find( "UI Root (2D)" ).transform;
		
		// インジケーター
		Transform wk = Utility.FindChild( ui_root, "Indicator" );
		m_goConnect = wk.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive(false);

		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();



		// The queue is created here, so IsOrderSceneMode, IsSceneModeOrder and the SceneMode
		// setter depend on Awake having run.
		m_OrderSceneModeList = new List<SCENE_MODE>();

		m_sceneMode = SCENE_MODE.MAIN;
		m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;

		
		
	}

	void Start()
	{
		m_step = STEP.NO;
	}
	
	/** @brief オーダーのチェック
	  * @return オーダーを返す */
	public bool IsOrderSceneMode()
	{
		if( m_OrderSceneModeList.Count > 0 ){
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

	/** エラーコントローラーを返す*/
	public CommonDialogCtrl GetErrorCtrl()
	{
		return m_errorCtrl;
	}

	public void SetReturn()
	{
		switch ( m_step )
		{
		}
	}
	
	/// <summary>
	/// Keeps the connect indicator in step with RequestManager's busy flag, calling SetActive only
	/// when the visibility actually differs.
	/// </summary>
	void SetDispConnect()
	{
		if ( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() )
		{
			if ( !m_goConnect.activeSelf )
			{
				m_goConnect.SetActive(true);
			}
		}
		else
		{
			if ( m_goConnect.activeSelf )
			{
				m_goConnect.SetActive(false);
			}
		}
	}
	
	// 通信系初期
	void SetRequest()
	{
		// In MODE.NO it asks for player basic data. In MAIN, nothing extra is sent for MAIN or
		// ENTRY, and other modes are logged. Player state is requested in every case, so the NO
		// step and the CONNECT step each issue a state request.
		switch( m_mode )
		{
		case MODE.NO:
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic( _isForce: false );
			break;

		case MODE.MAIN:
			if( SceneMode == SCENE_MODE.MAIN ) {
			} else if( SceneMode == SCENE_MODE.ENTRY ) {
			} else {
				Singleton<LogCatcher>.GetInstance().LogError( "unknown start theater mode: " + SceneMode.ToString() );
			}
			break;
		}

		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( _isForce: false );

	}
	
	void Update()
	{
		// The whole scene stays idle until a session key is present.
		if( Singleton<UserStatus>.GetInstance().sKey == null ) {
			return;
		}
		
		Singleton<DorviTra>.GetInstance().Update();

		// モード変更
		if ( this.m_step != this.m_stepHis )
		{
			this.m_stepHis = this.m_step;

			switch ( this.m_step )
			{
			case STEP.NO:
				SetRequest();
				break;

			case STEP.CONNECT:	
				SetRequest();
			break;
				
			case STEP.MAIN:
				this.m_sceneBase.gameObject.SetActive(true);
				switch( SceneMode ) {
				case SCENE_MODE.MAIN:
					m_fadeFillter.In( null , 0.0f );
					break;

				case SCENE_MODE.ENTRY:
					break;

				default:
					Singleton<LogCatcher>.GetInstance().LogError( "unknown start scene mode: " + SceneMode.ToString() );
					break;
				}
				break;
			}
		}

		// Polling runs every frame. NO moves to CONNECT with MODE.MAIN once no request is in
		// flight, and CONNECT moves to MAIN under the same condition.
		switch ( this.m_step )
		{
		case STEP.NO:
			if ( !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( ) )
			{
				m_mode = MODE.MAIN;
				m_step = STEP.CONNECT;
			}
			break;
			
		case STEP.CONNECT:
			if ( !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( ) )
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
		
		// The scene-mode queue is processed after the step logic, and the indicator is refreshed
		// last so it reflects any requests started this frame.
		UpdateSceneMode();

		SetDispConnect();
	}

	/// <summary>
	/// cb_ is rebound by target and method name, so it must be a method on a MonoBehaviour. CONNECT
	/// stays pending, with the guard mask blocking input, until an order is queued and
	/// UpdateSceneMode reaches it.
	/// </summary>
	public void SetSceneModeConnectCallback( EventDelegate.Callback cb_ )
	{
		if( null != cb_ ) {
			this.m_OrderSceneModeDelegate = new EventDelegate();
			this.m_OrderSceneModeDelegate.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
		}

		this.m_sceneModeStep = SCENE_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log( "SceneMode[Connecting]" );
		m_guardMask.SetActive( true );
	}
	
	void UpdateSceneMode()
	{
		//オーダーにある?
		if( this.m_OrderSceneModeList.Count <= 0 ){
			return;
		}

		// An order equal to the current mode is discarded without any transition.
		SCENE_MODE	mode = this.m_OrderSceneModeList[0];	//前のモードと同じだったらオーダーを破棄
		if( mode == m_sceneMode ){
			this.m_OrderSceneModeList.RemoveAt( 0 );
			return;
		}

		switch( this.m_sceneModeStep )
		{
		// A plain order takes two frames: this pass moves to INIT, and the next pass applies the
		// change.
		case SCENE_MODE_WORK_STEP.TERM:
			switch( this.m_sceneMode ) {
			case SCENE_MODE.MAIN:
			default:
				break;
			}
		
			if( this.m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT ) {
				this.m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;		// 終了待ちステップへ
			}
			break;

		case SCENE_MODE_WORK_STEP.CONNECT:
			// Waits for every request to finish before firing the callback and lifting the guard
			// mask. For example, ENTRY is queued after a name send: the first frames wait here,
			// then the callback runs, and ENTRY is applied on the following frame.
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( ) ) {
				return;
			}
			
			if( null != this.m_OrderSceneModeDelegate ) {
				this.m_OrderSceneModeDelegate.Execute();
			}
			this.m_OrderSceneModeDelegate = null;

			this.m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;		// 開始ステップへ;
			m_guardMask.SetActive( false );
			break;
		
		case SCENE_MODE_WORK_STEP.INIT:
			SCENE_MODE	after_mode = mode;
			
			switch( after_mode ) {
			case SCENE_MODE.MAIN:
				break;

			// FINISH leaves the scene by requesting the MAIN002 tutorial update, setting the
			// rhythm tutorial type to 1 and loading "Rhythm". The bookkeeping below still runs in
			// the same call.
			case SCENE_MODE.FINISH:
				MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain( PlayerData.TutorialMainID.MAIN002, _isForce:false );
				Singleton<Rhythm.RhythmRamData>.GetInstance().tutorialType = 1;		// リズムゲームノメイン
				Application.LoadLevel("Rhythm");
				break;
			}
			
			m_prevSceneMode = m_sceneMode;
			m_sceneMode = after_mode;
			Singleton<LogCatcher>.GetInstance().Log( "SceneMode: " + m_prevSceneMode + " -> " + m_sceneMode );
			// The head is removed only after the change is applied, so IsSceneModeOrder stays true
			// for the whole transition.
			this.m_OrderSceneModeList.RemoveAt( 0 );
			this.m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;		// 終了ステップへ

			break;
		}
	}

	
	/// <summary>
	/// Ignored when mode_ equals the current mode or the last queued one. For example, with the
	/// current mode MAIN and the queue [ENTRY], setting ENTRY again does nothing, while setting
	/// FINISH gives [ENTRY, FINISH].
	/// </summary>
	void SetSceneMode( SCENE_MODE mode_ )
	{
		if( m_sceneMode == mode_ ) {
			return;
		}
		if( m_OrderSceneModeList.Count >= 1 ){
			if( m_OrderSceneModeList[ m_OrderSceneModeList.Count - 1] == mode_ ){
				return;
			}
		}

		m_OrderSceneModeList.Add( mode_ );
		Singleton<LogCatcher>.GetInstance().Log( "GoodsMode[Change Order]:" + m_sceneMode + " -> " + mode_ );
	}

	/** シーンモードオーダーが残っているか*/
	public bool IsSceneModeOrder()
	{
		return this.m_OrderSceneModeList.Count > 0 ? true : false;
	}

#endregion	// Unity標準メソッド
}
