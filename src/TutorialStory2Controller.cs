/*
 * Drives a tutorial story scene with two state machines. Update advances a step machine that sends
 * player requests, waits until RequestManager reports no request in progress, then shows the scene
 * base and fades in. Scene-mode changes are not applied at once: setting SceneMode queues them,
 * and UpdateSceneMode works on the queue head one phase per frame, optionally pausing in a connect
 * phase with the guard mask shown. Awake must run before other calls, since it caches the fade,
 * dialog, mask and indicator objects they use.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.XPath;
using Ionic.Zlib;
using System.Linq;

public class TutorialStory2Controller : MonoBehaviour
{
	public enum MODE
	{
		NO,
		MAIN,

		MAX
	};

	public Transform m_sceneBase;

	//===============================================
	//		ステップ
	//===============================================
	MODE m_mode;

	enum STEP
	{
		NO,
		CONNECT,
		MAIN,
		EXIT,

		MAX
	};
	STEP m_step;
	/// <summary>
	/// Starts at MAX so the first Update sees a change to STEP.NO and runs its entry actions once.
	/// </summary>
	STEP m_stepHis = STEP.MAX;

	public enum SCENE_MODE {
		MAIN,
		FINISH,
	};
	SCENE_MODE m_sceneMode;
	SCENE_MODE m_prevSceneMode;

	public SCENE_MODE SceneMode {
		set { SetSceneMode(value); }
		get { return m_sceneMode; }
	}
	public SCENE_MODE PrevSceneMode {
		get { return m_prevSceneMode; }
	}
	public MODE Mode
	{
		get{ return m_mode; }
	}

	/// <summary>
	/// Pending scene-mode changes, applied front first by UpdateSceneMode.
	/// </summary>
	List<SCENE_MODE> m_OrderSceneModeList;
	EventDelegate m_OrderSceneModeDelegate = null;
	enum SCENE_MODE_WORK_STEP {
		TERM,
		CONNECT,
		INIT,
	};
	/// <summary>
	/// Phase of applying the queue head: TERM leaves the current mode, CONNECT waits for requests
	/// and runs the stored callback, INIT enters the new mode.
	/// </summary>
	SCENE_MODE_WORK_STEP m_sceneModeStep;
	
	GameObject m_goConnect;
	FadeCtrl m_fadeFillter;
	GameObject m_guardMask;
	CommonDialogCtrl m_dialogCtrl;
	CommonDialogCtrl m_errorCtrl;
	
	/// <summary>
	/// Finds scene objects by name and hides the dialogs, guard mask and connection indicator until
	/// they are needed.
	/// </summary>
	void Awake()
	{
		Boot.DebugInit(false);

		m_fadeFillter = GameObject.Find("FadeFillterPanel").GetSafeComponent<FadeCtrl>();

		m_dialogCtrl = GameObject.Find("CommonDialogBase").GetSafeComponent<CommonDialogCtrl>();
		m_dialogCtrl.gameObject.SetActive(false);

		m_errorCtrl = GameObject.Find("ErrorDialogBase").GetSafeComponent<CommonDialogCtrl>();
		m_errorCtrl.gameObject.SetActive(false);

		m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
		m_guardMask.SetActive(false);

		Transform rootTransform = GameObject.Find("UI Root (2D)").transform;
		Transform indicatorTransform = Utility.FindChild(rootTransform, "Indicator");
		m_goConnect = indicatorTransform.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive(false);

		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();

		m_OrderSceneModeList = new List<SCENE_MODE>();
		m_sceneMode = SCENE_MODE.MAIN;
		m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
	}

	void Start()
	{
		m_step = STEP.NO;
	}

	public bool IsOrderSceneMode() {
		if( m_OrderSceneModeList.Count > 0 ) {
			return true;
		}
		return false;
	}
	public FadeCtrl GetFadeCtrl() {
		return m_fadeFillter;
	}
	public CommonDialogCtrl GetDialogCtrl() {
		return m_dialogCtrl;
	}
	public CommonDialogCtrl GetErrorCtrl() {
		return m_errorCtrl;
	}

	public void SetReturn()
	{
		switch (m_step)
		{
		}
	}

	/// <summary>
	/// Shows the connecting indicator only while a request is running and a scene-mode change is
	/// past TERM; otherwise it hides it.
	/// </summary>
	void SetDispConnect()
	{
		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true &&
		    m_sceneModeStep != SCENE_MODE_WORK_STEP.TERM)
		{
			if( !m_goConnect.activeSelf )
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

	/// <summary>
	/// MODE.NO also requests basic player data; in every mode player state is requested afterwards.
	/// </summary>
	void SetRequest()
	{
		switch( m_mode )
		{
		case MODE.NO:
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic (false, true, true);
			break;
		case MODE.MAIN:
			switch ( SceneMode )
			{
			case SCENE_MODE.MAIN: {
				break;
			}
			default: {
				Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: " + SceneMode.ToString());
				break;
			}
			}
			break;
		}
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
	}

	void Update()
	{
		// Nothing runs until a session key exists.
		if( Singleton<UserStatus>.GetInstance().sKey==null ){ return; }

		Singleton<DorviTra>.GetInstance().Update();

		// Entry actions run once per step change, found by comparing with the step seen last
		// frame.
		if (m_step != m_stepHis)
		{
			m_stepHis = m_step;
			switch (m_step)
			{
			case STEP.NO:
				SetRequest();
				break;
			case STEP.CONNECT:
				SetRequest();
				break;
			case STEP.MAIN:
				m_sceneBase.gameObject.SetActive(true);
				switch ( SceneMode )
				{
				case SCENE_MODE.MAIN: {
					m_fadeFillter.In(null, 0.0f);
					break;
				}
				default: {
					Singleton<LogCatcher>.GetInstance().LogError("unknown start scene mode: " + SceneMode.ToString());
					break;
				}
				}
				break;
			}
		}

		switch (m_step)
		{
		// Once requests finish, NO moves to CONNECT, whose entry sends requests again; when those
		// finish, CONNECT moves to MAIN.
		case STEP.NO:
			if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
			{
				//通信が終わったら
				m_mode = MODE.MAIN;

				m_step = STEP.CONNECT;
			}
			break;
		case STEP.CONNECT:
			if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
			{
				switch (m_mode)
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
        
		UpdateSceneMode();

        SetDispConnect();
	}

	/// <summary>
	/// Puts the scene-mode work into CONNECT and raises the guard mask; the callback is rebuilt
	/// from its target's MonoBehaviour and method name, so the target has to be a MonoBehaviour.
	/// </summary>
	public void SetSceneModeConnectCallback(EventDelegate.Callback cb_) {
		if( cb_ != null ) {
			m_OrderSceneModeDelegate = new EventDelegate();
			m_OrderSceneModeDelegate.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
		}
		m_sceneModeStep = SCENE_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log("SceneMode[Connecting]");
		m_guardMask.SetActive( true );
	}
	/// <summary>
	/// One phase per frame. Example: current MAIN, queue [FINISH], step TERM; frame 1 moves TERM to
	/// INIT; frame 2 sends the tutorial update request, loads TutorialCastSelectOnly, sets mode
	/// FINISH, dequeues and returns to TERM.
	/// </summary>
	private void UpdateSceneMode() {
		if( m_OrderSceneModeList.Count <= 0 ) {
			return;
		}
		
		// 先頭のシーンモード
		SCENE_MODE mode_ = m_OrderSceneModeList[0];
		// 先頭と同じなら削除して終了
		if( mode_ == m_sceneMode ) {
			m_OrderSceneModeList.RemoveAt(0);
			return;
		}
		
		switch( m_sceneModeStep ) {
		case SCENE_MODE_WORK_STEP.TERM: {
			switch( m_sceneMode ) {
			case SCENE_MODE.MAIN: {
				break;
			}
			}
			if( m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT ) {
				m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
			}
			break;
		}
		case SCENE_MODE_WORK_STEP.CONNECT: {
			// Holds here, guard mask up, until no request is in flight; then the callback runs
			// once and is cleared.
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true ) {
				return;
			}
			if( m_OrderSceneModeDelegate != null ) {
				m_OrderSceneModeDelegate.Execute();
			}
			m_OrderSceneModeDelegate = null;
			m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
			
			m_guardMask.SetActive( false );
			break;
		}
		case SCENE_MODE_WORK_STEP.INIT: {
			switch( mode_ ) {
			case SCENE_MODE.MAIN: {
				break;
			}
			case SCENE_MODE.FINISH: {
				MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN004,false, true, false);
				Application.LoadLevel("TutorialCastSelectOnly");
				break;
			}
			}
			// The head is removed only here, so a queued mode stays at the front through all
			// phases.
			m_prevSceneMode = m_sceneMode;
			m_sceneMode = mode_;
			
			Singleton<LogCatcher>.GetInstance().Log("SceneMode: " + m_prevSceneMode + " -> " + m_sceneMode);
			
			m_OrderSceneModeList.RemoveAt(0);
			m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
			break;
		}
		}
	}
	/// <summary>
	/// Queues a change unless it equals the current or last queued mode. Example: current MAIN,
	/// empty queue; setting FINISH gives [FINISH], setting FINISH again changes nothing, and
	/// setting MAIN is ignored because MAIN is current.
	/// </summary>
	private void SetSceneMode(SCENE_MODE mode_) {
		// 現在と同じSceneModeなら何もしない
		if( m_sceneMode == mode_ ) {
			return;
		}
		// リストの最後と同じSceneModeなら何もしない
		if( m_OrderSceneModeList.Count >= 1 && m_OrderSceneModeList[m_OrderSceneModeList.Count-1] == mode_ ) {
			return;
		}
		m_OrderSceneModeList.Add( mode_ );
		Singleton<LogCatcher>.GetInstance().Log("GoodsMode[Change Order]:" + m_sceneMode + " -> " + mode_ );
	}
	public bool IsSceneModeOrder() {
		return m_OrderSceneModeList.Count > 0 ? true : false;
	}
}
