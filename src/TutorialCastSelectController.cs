/*
 * Drives a tutorial cast-selection scene in Unity. Awake finds the shared UI objects and loads
 * common text and window resources. After that, each Update waits for a session key and runs a NO,
 * CONNECT, MAIN step machine. On entering a step it sends server requests or shows the scene, and
 * it moves on only once RequestManager reports nothing pending. Scene-mode changes go through the
 * SceneMode setter into a queue, and UpdateSceneMode handles the head of that queue over several
 * frames. Reaching FINISH loads the next scene that startMode picks, and a connect indicator shows
 * while any request is pending.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class TutorialCastSelectController : MonoBehaviour
{
	/// <summary>
	/// Picks the tutorial variant: at MAIN, SELECT skips the fade-in, and on FINISH each value
	/// loads a different scene.
	/// </summary>
	public enum CAST_SELECT_MODE
	{
		ALL_IN,
		SELECT,
		GACHA,
		DECK
	}
	public CAST_SELECT_MODE startMode = CAST_SELECT_MODE.ALL_IN;

	private enum STEP {
		NO = 0,
		CONNECT,
		MAIN,
		EXIT,
		MAX
	}
	/// <summary>
	/// Starts at MAX so it differs from m_step (NO), and the first Update therefore runs the entry
	/// actions for NO.
	/// </summary>
	private STEP m_stepHis = STEP.MAX;
	private STEP m_step = STEP.NO;

	public enum MODE
	{
		NO = 0,

		MAIN,

		MAX
	};
	private MODE m_mode = MODE.NO;
	public MODE Mode
	{
		get
		{
			return this.m_mode;
		}
	}

	public enum SCENE_MODE
	{
		MAIN = 0,
		FINISH,
	}
	private SCENE_MODE m_sceneMode = SCENE_MODE.MAIN;
	public SCENE_MODE SceneMode
	{
		get
		{
			return this.m_sceneMode;
		}
		set
		{
			SetSceneMode(value);
		}
	}

	/// <summary>
	/// A new SCENE_MODE() is value 0, which is MAIN.
	/// </summary>
	private SCENE_MODE m_prevSceneMode = new SCENE_MODE();
	public SCENE_MODE PrevSceneMode
	{
		get
		{
			return this.m_prevSceneMode;
		}
	}

	/// <summary>
	/// Pending scene-mode changes in FIFO order; SetSceneMode appends and UpdateSceneMode consumes
	/// index 0.
	/// </summary>
	private List<SCENE_MODE> m_OrderSceneModeList;
	private EventDelegate m_OrderSceneModeDelegate = null;
	private enum SCENE_MODE_WORK_STEP
	{
		TERM,
		CONNECT,
		INIT
	}
	/// <summary>
	/// Sub-step of the transition at the queue head: TERM goes to INIT, or to CONNECT and then
	/// INIT, and applying INIT returns to TERM.
	/// </summary>
	private SCENE_MODE_WORK_STEP m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;

	public Transform m_sceneBase;

	private string m_bootStep = "start";

	private GameObject m_goConnect;
	private CheckTouch m_checkTouch;
	private FadeCtrl2 m_fadeFillter;
	private GameObject m_guardMask;
	private CommonDialogCtrl m_dialogCtrl;

	public bool isTestLogin = false;
	
	private int m_baseCount;

	public static int decideMainCastId = -1;

	private void Awake()
	{
	
		// Runs before any other setup whenever isTestLogin is set in the inspector.
		if (isTestLogin) {
			DORVELIOCmnLib.GetInstance().TestLogin();
		}

		Boot.DebugInit(false);


		m_checkTouch = transform.GetSafeComponent<CheckTouch>();
		m_fadeFillter = GameObject.Find( "FadeFillterPanel" ).GetSafeComponent<FadeCtrl2>();
		m_dialogCtrl = GameObject.Find("CommonDialogBase").GetSafeComponent<CommonDialogCtrl>();
		// The dialog and guard mask start hidden; the guard mask is shown only while a scene-mode
		// connect is in progress.
		m_dialogCtrl.gameObject.SetActive( false );
		m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
		m_guardMask.SetActive(false);

		var root = GameObject.Find("UI Root (2D)").transform;
		var indicator = Utility.FindChild(root, "Indicator");
		m_goConnect = indicator.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive( false );

		CommonWindow comm = CommonWindow.GetInstance();
		comm.Load();

		TextResourceManager textResource = TextResourceManager.GetInstance();
		textResource.Load();


		// Must exist before Update or the SceneMode setter runs, because both read this list
		// unconditionally.
		m_OrderSceneModeList = new List<SCENE_MODE>();

		m_sceneMode = SCENE_MODE.MAIN;
		m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
	}

	void Start()
	{
		m_step = STEP.NO;
	}

	private void OnDestroy()
	{
	}

	/// <summary>
	/// True while at least one scene-mode change is queued.
	/// </summary>
	public bool IsOrderSceneMode()
	{
		if (this.m_OrderSceneModeList.Count > 0)
			return true;
		return false;
	}

	public CheckTouch GetCheckTouchCtrl()
	{
		return this.m_checkTouch;
	}

	public FadeCtrl2 GetFadeCtrl()
	{
		return this.m_fadeFillter;
	}
	public CommonDialogCtrl GetDialogCtrl()
	{
		return this.m_dialogCtrl;
	}
	
	public void SetReturn()
	{
		switch(this.m_step)
		{
		}
	}

	private void SetDispConnect()
	{
		// Changes the indicator only when its state differs from the request state, so it is not
		// re-activated every frame.
		if( RequestManager.GetInstance().GetIsRequesting( false ) )
		{
			if( false == this.m_goConnect.activeSelf )
				this.m_goConnect.SetActive( true );
		}else
		{
			if( this.m_goConnect.activeSelf )
				this.m_goConnect.SetActive( false );
		}
	
	}
	/// <summary>
	/// Runs on entry to NO and to CONNECT. On the first entry m_mode is NO, so basic and detail
	/// data are requested; Update sets MAIN before CONNECT, so the second entry requests home,
	/// characters and pictorial data. Both end with a player-state request.
	/// </summary>
	private void SetRequest()
	{

		switch ( this.m_mode )
		{
		case MODE.NO:
			RequestManager.GetInstance().RequestPlayerBasic( false, true, false );
			RequestManager.GetInstance().RequestPlayerDetail( true, true, false );
			break;
		case MODE.MAIN:
			RequestManager.GetInstance().RequestPlayerHome( false, true, false );

			switch( this.SceneMode )
			{
			case SCENE_MODE.MAIN:
				RequestManager.GetInstance().RequestCharacterDataList(false, true, false);

				// In test-login mode the master records are also requested here, as they are not
				// loaded elsewhere in this scene.
				if( isTestLogin ) {
					MasterManager.GetInstance().RequestOrderMstVersionMaster(true, false);
					MasterManager.GetInstance().UpdateMasterRecode();
					MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false);
					MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false);
					MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);
					MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false);
					MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false);
					MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false);
					MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false);
					MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false);
					MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false);
					MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false);
				}

				RequestManager.GetInstance().RequestCardPictorial( true, true, false );
				break;
			default:
				Singleton<LogCatcher>.GetInstance().LogError( "unknown start theater mode: " + this.SceneMode.ToString() );
				break;
			}
			break;
		}



		
		RequestManager.GetInstance().RequestPlayerState( false, true, false, true );

	}

	void Update()
	{
		// Until a session key exists nothing runs, including the step machine, the scene-mode
		// queue and the indicator.
		if( Singleton<UserStatus>.GetInstance().sKey == null )
			return;

		DorviTra.GetInstance().Update();

		// Entry actions run once per step change, on the first frame the new step is seen.
		if( this.m_step != this.m_stepHis )
		{
			this.m_stepHis = this.m_step;

			switch( this.m_step )
			{
			case STEP.NO:
				this.SetRequest();
				break;
			case STEP.CONNECT:
				this.SetRequest();
				break;
			case STEP.MAIN:
				this.m_sceneBase.gameObject.SetActive(true);
				switch( this.SceneMode )
				{
				case SCENE_MODE.MAIN:
					if (startMode != CAST_SELECT_MODE.SELECT) {
						this.m_fadeFillter.In ();
					}
					break;
				default:
					Singleton<LogCatcher>.GetInstance().LogError( "unknown start scene mode: " + this.SceneMode.ToString() );
					break;
				}

				break;
			}
		}

		switch( this.m_step )
		{
		// Waits for the NO requests to finish, then switches to MAIN mode; on the next frame,
		// entering CONNECT calls SetRequest again with the MAIN request set.
		case STEP.NO:
			if( RequestManager.GetInstance().GetIsRequesting( false ) == false )
			{
				this.m_mode = MODE.MAIN;
				this.m_step = STEP.CONNECT;
			}
			break;
		case STEP.CONNECT:
			// MAIN is reached only after the CONNECT requests finish; MAIN itself does nothing per
			// frame.
			if( RequestManager.GetInstance().GetIsRequesting( false ) == false )
			{
				switch( this.m_mode )
				{
				case MODE.MAIN:
					this.m_step = STEP.MAIN;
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

	private void SetSceneModeConnectCallback(EventDelegate.Callback cb_ )
	{
		if( cb_ != null )
		{
			this.m_OrderSceneModeDelegate = new EventDelegate();
			this.m_OrderSceneModeDelegate.Set( cb_.Target as MonoBehaviour, cb_.Method.Name ); 
		}
		this.m_sceneModeStep = SCENE_MODE_WORK_STEP.CONNECT;
		
		Singleton<LogCatcher>.GetInstance().Log( "SceneMode[Connecting]" );

		m_guardMask.SetActive( true );
	}
	private void UpdateSceneMode()
	{


		// An empty queue means no transition is in progress.
		if( m_OrderSceneModeList.Count <= 0 )
			return;

		SCENE_MODE nextSceneMode = m_OrderSceneModeList[0];
		// A queued mode equal to the current one is dropped without any transition steps.
		if ( nextSceneMode == this.m_sceneMode ) {
			m_OrderSceneModeList.RemoveAt( 0 );
			return;
		}

		switch( this.m_sceneModeStep )
		{
		case SCENE_MODE_WORK_STEP.TERM:
			switch (this.m_sceneMode) {
			case SCENE_MODE.MAIN:
				break;
			}
			
			// Leaves CONNECT in place if something set it; otherwise INIT. So a transition takes
			// at least two frames: one in TERM and one in INIT.
			if( this.m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT )
				this.m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
			break;
		case SCENE_MODE_WORK_STEP.CONNECT:

			// Stays here while any request is pending, then runs the stored callback once, clears
			// it and removes the guard mask.
			if( RequestManager.GetInstance().GetIsRequesting( false ) )// if sending
				return; // waiting

			if( m_OrderSceneModeDelegate != null)
				m_OrderSceneModeDelegate.Execute();

			m_OrderSceneModeDelegate = null;
			this.m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;

			m_guardMask.SetActive( false );

			break;

		case SCENE_MODE_WORK_STEP.INIT:
			switch( nextSceneMode )
			{

			case SCENE_MODE.FINISH:
				// ALL_IN and DECK record tutorial progress and set tutorialType before loading
				// SelRhythm; SELECT and GACHA only load their follow-up scene.
				switch (startMode) {
				case CAST_SELECT_MODE.ALL_IN:
				case CAST_SELECT_MODE.DECK:
					RequestManager.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN005,false, true, false);
					Rhythm.RhythmRamData.GetInstance().tutorialType = 2;
					Application.LoadLevel ("SelRhythm");
					break;
				case CAST_SELECT_MODE.SELECT:
					Application.LoadLevel ("TutorialCastGachaOnly");
					break;
				case CAST_SELECT_MODE.GACHA:
					Application.LoadLevel ("TutorialCastDeckOnly");
					break;
				}
				break;


			}

			// The mode change is recorded after the scene load is requested; then the head entry
			// is removed and the sub-step resets to TERM.
			this.m_prevSceneMode = this.m_sceneMode;
			this.m_sceneMode = nextSceneMode;

			Singleton<LogCatcher>.GetInstance().Log( "SceneMode: " + this.m_prevSceneMode + " -> " + this.m_sceneMode  );
			this.m_OrderSceneModeList.RemoveAt( 0 );
			this.m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
			break;
		}
	}

	private void SetSceneMode( SCENE_MODE mode_ )
	{
		// Ignores the current mode and a repeat of the last queued entry. For example, with queue
		// [FINISH], setting FINISH again adds nothing, but setting MAIN appends it.
		if( this.m_sceneMode == mode_ )
			return;
		if( 1 <= this.m_OrderSceneModeList.Count )
		{
			if( this.m_OrderSceneModeList[ this.m_OrderSceneModeList.Count-1 ] == mode_ )
				return;
		}
		this.m_OrderSceneModeList.Add( mode_ );
		Singleton<LogCatcher>.GetInstance().Log( "GoodsMode[Change Order]:" + this.m_sceneMode + " -> " + mode_ );
	}

	/// <summary>
	/// Same test as IsOrderSceneMode: true while any change is queued.
	/// </summary>
	public bool IsSceneModeOrder(){
		return 0 < this.m_OrderSceneModeList.Count ? true : false;
	}
}
