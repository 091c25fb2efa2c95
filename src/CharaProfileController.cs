/*
 * Drives the character profile screen. Awake finds the menu, footer, fade, guard mask and
 * connection indicator and loads common resources; Update does nothing until UserStatus has a
 * session key, then steps NO → CONNECT → MAIN. Each step change issues server requests through
 * SetRequest, and a step moves on only once RequestManager has no request pending. Entering MAIN
 * shows the menu and title, starts the BGM and fades in. Scene mode changes are queued by the
 * SceneMode setter and worked off by UpdateSceneMode, which runs every frame after the step
 * handling.
 */
using System.Collections.Generic;

using UnityEngine;

public class CharaProfileController : MonoBehaviour {
	public enum MODE {
		NO = 0,			// なし
		MAIN,			// メインシーン

		MAX,			// 最大
	}

	private enum STEP {
		NO = 0,			// リクエストなし
		CONNECT,		// 通信中
		MAIN,			// メインシーンに紐づく処理

		EXIT,			// 終了
		MAX,			// 最大
	}

	public Transform m_sceneBase;
	public bool isTestLogin;

	/// <summary>
	/// Picks which requests SetRequest sends: NO for the first batch, MAIN for the one after it.
	/// </summary>
	private MODE			m_mode = MODE.NO;			// 現在のモード
	private STEP			m_step = STEP.NO;			// 現在のステップ

	private MenuCommonDisp	m_menuCommonDisp;
	private Transform		m_footer;
	private GameObject		m_guardMask;
	private TweenPositionDisp	m_dispFooter = null;
	private GameObject		m_goConnect;

	private CheckTouch		m_checkTouch = null;
	private FadeCtrl		m_fadeFillter = null;

	public enum SCENE_MODE {
		MAIN = 0,
	}

	private enum SCENE_MODE_WORK_STEP{
		TERM = 0,
		CONNECT,
		INIT
	}

	private SCENE_MODE				m_sceneMode;
	private SCENE_MODE				m_prevSceneMode;
	/// <summary>
	/// Queue of requested scene modes; the front entry is the one UpdateSceneMode is working
	/// toward.
	/// </summary>
	private List<SCENE_MODE>		m_OrderSceneModeList = null;
	/// <summary>
	/// Stage of the current queued change: TERM leaves the old mode, CONNECT waits for requests,
	/// INIT enters the new mode.
	/// </summary>
	private SCENE_MODE_WORK_STEP	m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
	private EventDelegate 			m_OrderSceneModeDelegate = null;

	/// <summary>
	/// Starts at MAX so the first Update sees STEP.NO as a change and sends the first requests.
	/// </summary>
	private STEP					m_stepHis = STEP.MAX;		// 前回のステップ

	public CharaProfileCastView m_castView = null;

	private int						m_baseCount;

	public CheckTouch GetCheckTouchCtrl(){
		return  m_checkTouch;
	}

	public FadeCtrl GetFadeCtrl(){
		return m_fadeFillter;
	}

	public SCENE_MODE SceneMode
	{
		get { return m_sceneMode;}
		  set { SetSceneMode(value); }
	}

	public SCENE_MODE PrevSceneMode
	{
		get { return m_prevSceneMode; }
	}

	public MODE Mode{
		get{ return m_mode; }
	}

	/////////
	/// UnityEngine関数

	void Awake(){
		// The test login runs before anything else is loaded.
		if( isTestLogin ){
			DORVELIOCmnLib.GetInstance().TestLogin();
		}

		Boot.DebugInit(false);

		m_checkTouch = transform.GetSafeComponent<CheckTouch>();
		m_fadeFillter = GameObject.Find("FadeFillter").GetSafeComponent<FadeCtrl>();

		m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
		// Hidden until a scene mode change has to wait on requests.
		m_guardMask.SetActive( false );

		m_menuCommonDisp = m_sceneBase.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_menuCommonDisp.SetBgAsset( "cast_bg_common_yellow" );
		// The return button calls SetReturn by name.
		m_menuCommonDisp.SetReturnDelegate( this, "SetReturn" );

		m_footer              = m_menuCommonDisp.transform.FindChild( "Footer" );
		m_dispFooter          = m_footer.GetSafeComponent<TweenPositionDisp>();

		var uiRoot = GameObject.Find("UI Root (2D)").transform;
		var indicator = Utility.FindChild(uiRoot, "Indicator");
		m_goConnect = indicator.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive(false);

		// cmn
		MonoSingleton   <CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();

		// The queue has to exist before the SceneMode setter or UpdateSceneMode runs.
		m_OrderSceneModeList = new List<SCENE_MODE>();
		m_sceneMode = SCENE_MODE.MAIN;
		m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
	}

	// Use this for initialization
	void Start () {
		m_step = STEP.NO;
	}

	public bool IsOrderGoodsMode(){
		if( m_OrderSceneModeList.Count > 0 ){ return true; }
		return false;
	}

	/// <summary>
	/// Back button: closes the cast view if it is showing, otherwise leaves for the previous scene.
	/// </summary>
	public void SetReturn(){
		STEP step = m_step;

		if( m_castView.gameObject.activeSelf ){
			m_castView.OnClickCastViewOff();
		}else{
			m_menuCommonDisp.FadeToLoadPrevLevel();
		}
	}

	/// <summary>
	/// 通信中のぐるぐる処理
	/// </summary>
	private void SetDispConnect()
	{
		// Checked every frame, so the indicator follows any pending request, not only the ones
		// sent here.
		if(RequestManager.GetInstance().GetIsRequesting()) {
			if (!m_goConnect.activeSelf) m_goConnect.SetActive(true);
		}else{
			if (m_goConnect.activeSelf) m_goConnect.SetActive(false);
		}
	}

	/// <summary>
	/// Sends the server requests for the current mode; every call, whatever the mode, ends with a
	/// player state request.
	/// </summary>
	private void SetRequest(){
		switch(m_mode){
		case MODE.NO:
			RequestManager.GetInstance().RequestPlayerBasic(false, true, true);

			// テスト
			if( isTestLogin ){
				//	ユーザー系
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);

				//	カード系
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false, null);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false, null);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false, null);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false, null);

				//	スキル用
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false, null);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false, null);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false, null);

				//	イベントストーリー
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER, false, null);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY, false, null);
			}

			break;
		case MODE.MAIN:
			//ホーム情報取得リクエスト
			RequestManager.GetInstance().RequestPlayerHome(false, true, true);

			switch( SceneMode ){
				case SCENE_MODE.MAIN:
					RequestManager.GetInstance().RequestCharacterDataList(false, true, true);
					RequestManager.GetInstance().RequestStoryDataList(false, true, true);
					RequestManager.GetInstance().RequestCardPictorial(true, true, true);
					RequestManager.GetInstance().RequestWatchCharaProfile(false, true, true);

					break;
				default:
					Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: "+SceneMode.ToString());
					break;
			}
			break;
		}

		//プレイヤーステータス情報
		RequestManager.GetInstance().RequestPlayerState(false, true, true, true);
	}

	// Update is called once per frame
	void Update ()
	{
		// Until the session key exists nothing below runs, including the DorviTra update.
		if( Singleton<UserStatus>.GetInstance().sKey == null ){ return; }
		// cmn
		DorviTra.GetInstance().Update();

		// Entry actions run once per step change, in the frame the new step is first seen.
		if( m_step != m_stepHis ){
			m_stepHis = m_step;

			switch(m_step){
			case STEP.NO:
				SetRequest();
				break;
			case STEP.CONNECT:
				SetRequest();
				break;
			case STEP.MAIN:
				m_sceneBase.gameObject.SetActive(true);
				m_menuCommonDisp.gameObject.SetActive(true);
				m_menuCommonDisp.Init( true, false, false, true ); // ステータスバー付きフッターボタンつきのメニュー
				m_menuCommonDisp.InitTitle( true, "キャラクター紹介", true ); // ヘッダーアリ、テキスト、戻るボタンアリ
				m_menuCommonDisp.InitPlayerStateDisp();

				switch( SceneMode ){
					case SCENE_MODE.MAIN:
						DORVELIOCmnLib.GetInstance().PlayBGMStrong("bgm_home01");
						m_fadeFillter.In();
						break;
					default:
						Singleton<LogCatcher>.GetInstance().LogError("unknown start scene mode: "+SceneMode.ToString());
						break;
				}
				break;
			}
		}

		// Trace: the first frame enters NO and sends the first batch; once nothing is pending, the
		// mode becomes MAIN and the step CONNECT. The next frame sends the MAIN batch; when that
		// is done the step becomes MAIN, and the frame after shows the screen. MAIN has no
		// per-frame work.
		switch(m_step){
		case STEP.NO:
			if(!RequestManager.GetInstance().GetIsRequesting()) {
				m_mode = MODE.MAIN;
				m_step = STEP.CONNECT;
			}
			break;
		case STEP.CONNECT:
			if(!RequestManager.GetInstance().GetIsRequesting()) {
				switch(m_mode){
				case MODE.MAIN:
					m_step = STEP.MAIN;
					break;
				}
			}
			break;
		case STEP.MAIN:
			break;
		}

		UpdateSceneMode();

		SetDispConnect();
	}

	/// <summary>
	/// Makes the current change wait for requests: stores cb_ as target and method name, switches
	/// to the CONNECT stage and shows the guard mask until that stage ends.
	/// </summary>
	private void SetSceneModeConnectCallback( EventDelegate.Callback cb_ ){
		if( cb_ != null ){
			m_OrderSceneModeDelegate = new EventDelegate();
			m_OrderSceneModeDelegate.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
		}

		m_sceneModeStep = SCENE_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log("SceneMode[Connecting]");

		m_guardMask.SetActive( true );
	}

	private void UpdateSceneMode(){
		// One stage per frame; with an empty queue there is nothing to do.
		if( m_OrderSceneModeList.Count == 0 ){ return; }

		SCENE_MODE p_mode = m_OrderSceneModeList[0];

		// A queued mode equal to the current one is dropped without any transition.
		if( p_mode == m_sceneMode ){ m_OrderSceneModeList.RemoveAt(0); return; }

		switch( m_sceneModeStep ){
		case SCENE_MODE_WORK_STEP.TERM:
			switch( m_sceneMode ){
			case SCENE_MODE.MAIN:
				break;
			}

			// Keeps a CONNECT stage set during TERM; otherwise moves straight on to INIT.
			if( m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT ){
				m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
			}
			break;
		case SCENE_MODE_WORK_STEP.CONNECT:
			// Waits until no request is pending, then runs the stored callback once and lifts the
			// guard mask.
			if( RequestManager.GetInstance().GetIsRequesting() ){ return; }
			if( m_OrderSceneModeDelegate != null ){ m_OrderSceneModeDelegate.Execute(); }
			m_OrderSceneModeDelegate = null;

			m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
			m_guardMask.SetActive( false );
			break;
		case SCENE_MODE_WORK_STEP.INIT:
			switch( p_mode ){
			case SCENE_MODE.MAIN:
				break;
			}

			// Records the old mode for PrevSceneMode, then dequeues and returns to TERM for the
			// next entry.
			m_prevSceneMode = m_sceneMode;
			m_sceneMode = p_mode;
			Singleton<LogCatcher>.GetInstance().Log("SceneMode: "+(m_prevSceneMode+" -> "+m_sceneMode));
			m_OrderSceneModeList.RemoveAt(0);
			m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
			break;
		}
	}

	private void SetSceneMode( SCENE_MODE mode_ ){
		// Ignored when the mode is already current or already last in the queue. Example: if X was
		// queued last, setting X again adds nothing, but X, Y, X queues three changes.
		if( m_sceneMode == mode_ ){ return; }
		if( m_OrderSceneModeList.Count >= 1 ){
			if( m_OrderSceneModeList[ m_OrderSceneModeList.Count-1 ] == mode_ ){ return; }
		}

		m_OrderSceneModeList.Add(mode_);
		Singleton<LogCatcher>.GetInstance().Log("GoodsMode[Change Order]:"+(m_sceneMode+" -> "+mode_));
	}

	/// <summary>
	/// Same test as IsOrderGoodsMode: true while any change is queued.
	/// </summary>
	public bool IsSceneModeOrder(){
		return m_OrderSceneModeList.Count > 0 ? true : false;
	}


	/// <summary>
	/// Restores the header and title set up when the MAIN step is entered.
	/// </summary>
	public void HeadON()
	{
		m_menuCommonDisp.Init( true, false, false, true ); // ステータスバー付きフッターボタンつきのメニュー
		m_menuCommonDisp.InitTitle( true, "キャラクター紹介", true ); // ヘッダーアリ、テキスタ、戻るボタンアリ
	}

	public void HeadOFF()
	{
		// Hides the header and clears the title, keeping the last flag of each call as in HeadON.
		m_menuCommonDisp.Init(false, false, false, true);
		m_menuCommonDisp.InitTitle(false, string.Empty, true);
	}
}
