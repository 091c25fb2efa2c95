/*
 * Runs an event story screen. Once the user's session key exists, each frame moves through a
 * request phase: player basics and story start, then player state. It waits for the request
 * manager to go idle, then shows the scene base and fades in. Scene changes are queued through
 * SceneMode and handled one step per frame by UpdateSceneMode, passing through TERM, an optional
 * CONNECT and INIT, where FINISH leaves either for home or for the previous level. Story type and
 * id are static, so callers set them before the first Update sends the start request.
 */
using UnityEngine;
using System.Collections.Generic;


public class EventStoryViewController : MonoBehaviour {
	public	enum	MODE {	//	MASTER 動作用.
		NO = 0,
		MAIN,
		MAX,
	}

	public enum SCENE_MODE {	//	MAIN メニューで表示する部分.
		MAIN,		//SummaryTop
		FINISH,
	}
	/// <summary>
	/// Read and cleared only by the FINISH transition: when true and the event is no longer
	/// enabled, FINISH goes home instead of back to the previous level.
	/// </summary>
	public	static	bool	EventEnableCheck = false;
	/// <summary>
	/// Static so a value set before this screen loads is still there when SetRequest sends the
	/// story start order in MODE.NO.
	/// </summary>
	static	DramaData.STORY_TYPE	m_story_type;
	static	int				m_story_id;
	//	小説の場合、情報格納先としてシーンを選ぶ仕様.
	public	Transform	m_sceneBase;
	private	MODE		m_mode;

	private enum STEP {
		NO = 0,
		CONNECT,
		MAIN,
		EXIT,
		MAX,
	}
	private STEP m_step;
	/// <summary>
	/// Starts at MAX so the first Update sees NO as a new step and runs its entry action once.
	/// </summary>
	private STEP m_stepHis = STEP.MAX;
	private enum SCENE_MODE_WORK_STEP {	//	と重場面転 変更処理の 作業ステップ.
		TERM,
		CONNECT,
		INIT,
	}
	//	状態情報群.
	private	SCENE_MODE					m_sceneMode;
	private	SCENE_MODE					m_prevSceneMode;
	private	List<SCENE_MODE>			m_OrderSceneModeList;
	/// <summary>
	/// Holds the callback given to SetSceneModeConnectCallback; run at most once by the CONNECT
	/// step, then cleared.
	/// </summary>
	private	EventDelegate				m_OrderSceneModeDelegate	= null;
	private	SCENE_MODE_WORK_STEP		m_sceneModeStep;

	private	GameObject					m_goConnect;
	private	FadeCtrl					m_fadeFillter;
	private	GameObject					m_guardMask;
	private	CommonDialogCtrl			m_dialogCtrl;
	private	CommonDialogCtrl			m_errorCtrl;
	public	MenuCommonDisp				m_menuCommonDisp;	//アセット情報の取得

	public static DramaData.STORY_TYPE StoryType
	{
		get
		{
			return m_story_type;
		}
		set
		{
			m_story_type = value;
		}
	}
	public static int StoryID
	{
		get
		{
			return m_story_id;
		}
		set
		{
			m_story_id = value;
		}
	}

	public SCENE_MODE SceneMode {
		get {
			return m_sceneMode;
		}
		set {
			SetSceneMode ( value );
		}
	}
	public SCENE_MODE PrevSceneMode { get { return m_prevSceneMode;}}
	public MODE Mode { get { return m_mode;}}
	/// <summary>
	/// The named scene objects looked up here must be present, since their results are used
	/// directly without checks.
	/// </summary>
	private void Awake() {
		Boot.DebugInit(false);

		//	フィルタ要素.
		m_fadeFillter = GameObject.Find("FadeFillterPanel").GetSafeComponent<FadeCtrl>();
		//	汎用ウインドウ要素.
		m_dialogCtrl = GameObject.Find ( "CommonDialogBase" ).GetSafeComponent<CommonDialogCtrl>();
		m_dialogCtrl.gameObject.SetActive ( false );
		m_errorCtrl = GameObject.Find ( "ErrorDialogBase" ).GetSafeComponent<CommonDialogCtrl>();
		m_errorCtrl.gameObject.SetActive ( false );
		m_guardMask = GameObject.Find ( "GuardMaskPanel" ).gameObject;
		m_guardMask.SetActive ( false );
		//	インジケータ表示.
		Transform		UIRoot = GameObject.Find ( "UI Root (2D)" ).transform;
		Transform		Ind = Utility.FindChild ( UIRoot, "Indicator" );
		m_goConnect = Ind.SafeFind ( "IndConnect" ).gameObject;
		m_goConnect.SetActive ( false );
		//	認証ウインドウ エラーメッセージ読み込み.
		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load ();

		m_OrderSceneModeList = new List<SCENE_MODE>();
		m_sceneMode = SCENE_MODE.MAIN;			//	 Ctrl対応するオブジェクトがActiveでないと処理被ります.
												//	例）アクティベートを Start のみで行うと、何らかのシーンへ次の部品が遷移した際に、
												//	当部品のアクティベートが行われない可能性があります
		m_sceneModeStep	= SCENE_MODE_WORK_STEP.TERM;
	}


	/// <summary>
	/// With m_stepHis still MAX, this makes the next Update treat NO as newly entered and send the
	/// first requests.
	/// </summary>
	private void Start ( ) {
		m_step = STEP.NO;
	}
	//---------------------------------------------------------------	Sceneモード一覧.
	//	指定優先モードがあるかどうか.
	public bool IsOrderSceneMode()
	{
		if ( m_OrderSceneModeList.Count > 0 ) return	true;
		return	false;
	}
	//----------------------------------------------------------	外部アクセスｆｕｎｃ．
	public FadeCtrl GetFadeCtrl() { return m_fadeFillter; }
	public CommonDialogCtrl GetDialogCtrl() { return m_dialogCtrl; }
	public CommonDialogCtrl GetErrorCtrl() { return m_errorCtrl; }
	public void SetReturn ( ) {
		switch ( m_step ) {
		default:
			break;
		}
	}

	//--------------------------------------------------------------------	／＊＊／		
	//	接続ステータス更新.
	private void SetDispConnect() {
		// The indicator is only toggled when its active state differs from the request state.
		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting ()) {
			if ( !m_goConnect.activeSelf ) {
				m_goConnect.SetActive ( true );
			}
		} else {
			if ( m_goConnect.activeSelf ) {
				m_goConnect.SetActive ( false );
			}
		}
	}
	//--------------------------------------------------------------------	／＊＊／		
	private void SetRequest ( ) {
		// In MODE.NO this sends player basic and story start requests; in MODE.MAIN it only checks
		// the scene mode. Both paths then request player state, so entering NO and then CONNECT
		// asks for it twice.
		switch ( m_mode ) {
		case MODE.NO:	// 動作なし（コールされない時、初めの状態）.
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false);
			MonoSingleton<RequestManager>.GetInstance().RequestOrderStartStory(m_story_type, m_story_id);
			break;
		case MODE.MAIN:
			switch (SceneMode)
			{
				case SCENE_MODE.MAIN:
					break;
				default:
					Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: " + SceneMode.ToString());
					break;
			}
			break;
		}

		// プレイヤーの状態を取得する
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false);
	}

	//---------------------------------------------------------------	Update
	private void Update ( ) {
		// Without a session key nothing runs, including the scene mode queue and the connect
		// indicator.
		if ( Singleton<UserStatus>.GetInstance().sKey == null ) return;
		Singleton<DorviTra>.GetInstance().Update();
		// Entry actions fire once per step change because m_stepHis is updated before the switch.
		if ( m_step != m_stepHis ) {
			m_stepHis = m_step;
			switch ( m_step ) {
			case STEP.NO:
				SetRequest ( );
				break;
			case STEP.CONNECT:
				SetRequest ( );
				break;
			case STEP.MAIN:
				m_sceneBase.gameObject.SetActive ( true );
				switch ( SceneMode ) {
				case SCENE_MODE.MAIN:
					m_fadeFillter.In();
					break;
				default:
					Singleton<LogCatcher>.GetInstance().LogError("unknown start scene mode: " + SceneMode.ToString());
					break;
				}
				break;
			}
		}

		// Example: NO entry sends requests; frames pass while requesting; once idle, mode becomes
		// MAIN and step CONNECT, whose entry requests player state; once idle again, MAIN
		// activates m_sceneBase and fades in.
		switch ( m_step ) {
		case STEP.NO:
			if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting ()) {
				m_mode = MODE.MAIN;
				m_step = STEP.CONNECT;
			}
			break;
		case STEP.CONNECT:
			if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting ()) {
				switch ( m_mode ) {
				case MODE.MAIN:
					m_step = STEP.MAIN;
					break;
				}
			}
			break;
		case STEP.MAIN:					//	完了後に通常ループ.
			break;
		}

		//	場面遷移状態コントロール.
		UpdateSceneMode();
		//	通信状態コントロール.
		SetDispConnect();
	}

	//	コールバック設定 場面遷移なので それ以外は使用禁止.
	public	void	SetSceneModeConnectCallback(EventDelegate.Callback cb_)
	{
		// A null callback still switches the work step to CONNECT and shows the guard mask;
		// CONNECT then only waits for requests to finish before moving on.
		if(cb_ != null)
		{
			//	EventDelegateのインスタンスを新規作成しておく.
			m_OrderSceneModeDelegate = new EventDelegate();
			//	EventDelegateに、コールを行う関数のデリゲート（関数）を登録する
			m_OrderSceneModeDelegate.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
		}
		m_sceneModeStep		= SCENE_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log("SceneMode[Connecting]");
		m_guardMask.SetActive ( true );
	}
	//--------------------------------------------------------------------	／＊＊／		
	/*	遷移設定一覧.......................................................................	*/
	private void UpdateSceneMode() {

		//	変更要求ない場合（やる必要ない）調整場所に飛ばす.
		if ( m_OrderSceneModeList.Count <= 0 ) return;

		//	次要求シーン名を取得.
		SCENE_MODE which_scene = m_OrderSceneModeList [ 0 ];

		//	次要求シーンと、現在の要求シーンが違ってない場合、
		//	その要求を削除（ゴミ情報となっている）.
		if ( which_scene == m_sceneMode ) { 
			// A front order equal to the current mode is dropped without any transition, one entry
			// per frame.
			m_OrderSceneModeList.RemoveAt ( 0 );
			return; 
		}

		// One work step runs per frame, so a plain change needs two frames: TERM sets INIT, then
		// INIT applies it.
		switch ( m_sceneModeStep	) {
		//	Offで遷移有効.
		case SCENE_MODE_WORK_STEP.TERM:
			//	 変更予定の場面の終了処理を行う.
			switch ( m_sceneMode ) {
			default:
				break;
			}
			//	終了処理で、コールバック情報が設定された場合.
			if(m_sceneModeStep	== SCENE_MODE_WORK_STEP.CONNECT) break;
			//	現在の場面情報を 変更要求場面情報に入れ替える.
			m_sceneModeStep	= SCENE_MODE_WORK_STEP.INIT;
			
			break;
			//-------------------------------
		case SCENE_MODE_WORK_STEP.CONNECT:	//	終了処理後、コールバック興失敗時の追跡動作用ループ.
			//	通信実行中なら.
			if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting ()) {
				break;
			}
			//	コールしたいメソッドが設定されていたら.
			if(m_OrderSceneModeDelegate != null){
				m_OrderSceneModeDelegate.Execute ();
			}
			//	コールできたら、次の手順に移行.
			m_OrderSceneModeDelegate	= null;
			// The delegate is cleared whether or not it was set, so a callback fires once per
			// CONNECT.
			m_sceneModeStep	= SCENE_MODE_WORK_STEP.INIT;
			m_guardMask.SetActive ( false );
			break;
			//-------------------------------
		case SCENE_MODE_WORK_STEP.INIT:		//	場面変更初期化処理.
			//	指定場面の、初期化処理を アクティブ取りながら行う(Startを 同時にアクティブにし忘れると死ぬ).
			switch ( which_scene ) {
			case SCENE_MODE.MAIN:
				break;
			case SCENE_MODE.FINISH:
				// Expired event with the check flag set: go home; in every other case go back one
				// level. The flag is cleared either way.
				if(EventEnableCheck && !EventDataAccessor.Common.isEventEnable) {	//イベント有効期限切れの場合にImpressionへ戻る
					EventEnableCheck = false;
					m_menuCommonDisp.ChangeLevelHome();
				}
				else {
					EventEnableCheck = false;
					m_menuCommonDisp.FadeToLoadPrevLevel();	//一つ前の画面に戻る
				}
				break;
			}
			// Commits the change, pops the handled order and resets to TERM so the next queued
			// order starts fresh.
			m_prevSceneMode = m_sceneMode;
			m_sceneMode = which_scene;
			Singleton<LogCatcher>.GetInstance().Log ("SceneMode: " + m_prevSceneMode + " -> " + m_sceneMode);
			m_OrderSceneModeList.RemoveAt(0);
			m_sceneModeStep	= SCENE_MODE_WORK_STEP.TERM;
			break;
		}
	}

	//	外部から場面遷移依頼.
	private	void	SetSceneMode ( SCENE_MODE mode_ )
	{
		//	現実行場面が、依頼場面と一緒か.
		if ( m_sceneMode == mode_ ) return;
		//	直前要求が同じなら.
		if ( m_OrderSceneModeList.Count >= 1 && m_OrderSceneModeList[m_OrderSceneModeList.Count-1	] == mode_ ) return;
		// Duplicates are skipped against the current mode and the last queued entry only. Example:
		// current MAIN, SceneMode=FINISH twice gives [FINISH]; then SceneMode=MAIN gives [FINISH,
		// MAIN].
		m_OrderSceneModeList.Add ( mode_ );
		Singleton<LogCatcher>.GetInstance().Log ( "GoodsMode[Change Order]:" + m_sceneMode + " -> " + mode_ );
	}
	
	//	何か優先場面遷移要求が来ているか.
	public bool	IsSceneModeOrder() {
		// Same test as IsOrderSceneMode: true while any order is still queued.
		return m_OrderSceneModeList.Count > 0;
	}
	
}
