/*
 * Drives the reward quest screen. Awake wires up scene objects, dialogs and the connect indicator.
 * Update then runs a per-frame step machine: it first requests basic player data, then home,
 * master, item and reward quest data, and shows the scene with a fade-in once no request is
 * pending. Scene-mode changes are queued through SceneMode and applied one at a time by
 * UpdateSceneMode, which may send a server request, hold a guard mask up while it is pending, then
 * commit the new mode. Update returns early until the user session key exists, so neither machine
 * advances before that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardQuestController : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Selects which request set SetRequest sends: NO for the first round, MAIN once that round has
    /// finished.
    /// </summary>
    public enum MODE {
        NO,
        MAIN,
        MAX,
    }
    
    /// <summary>
    /// Committed scene modes; assigning one only queues it, and it becomes current when
    /// UpdateSceneMode commits it.
    /// </summary>
    public enum SCENE_MODE {
        MAIN,
        REQUEST_REWARD_GET,
        FINISH,
    }
    
    /// <summary>
    /// Start-up stages handled in Update; each change of value triggers that stage's entry work on
    /// the next frame.
    /// </summary>
    private enum STEP {
        NO,
        CONNECT,
        MAIN,
        EXIT,
        MAX,
    }
    
    /// <summary>
    /// Sub-steps of one queued scene-mode change: TERM may send its request, CONNECT waits for
    /// requests to finish, INIT commits the change and returns to TERM.
    /// </summary>
    private enum SCENE_MODE_WORK_STEP {
        TERM,
        CONNECT,
        INIT,
    }
    
    /// <summary>
    /// Ids stored by SetOrderRewardGetRequestInfo and sent with the reward get request when
    /// REQUEST_REWARD_GET is applied.
    /// </summary>
    private class ORDER_REWARD_GET_REQUEST_INFO {
        public int manager_mst_id;
        
        public int mst_id;
    }
    
    [SerializeField]
    public Transform m_sceneBase;
    
    public bool isTestLogin;
    
    private RewardQuestController.MODE m_mode;
    
    private RewardQuestController.STEP m_step;
    
    private RewardQuestController.SCENE_MODE m_sceneMode;
    
    private RewardQuestController.SCENE_MODE m_prevSceneMode;
    
    /// <summary>
    /// Pending scene modes in request order; only the head is worked on, and it is removed when
    /// committed or when it already equals the current mode.
    /// </summary>
    private System.Collections.Generic.List<RewardQuestController.SCENE_MODE> m_OrderSceneModeList;
    
    /// <summary>
    /// Set by SetSceneModeConnectCallback and run once, after the pending requests of a change have
    /// finished.
    /// </summary>
    private EventDelegate m_OrderSceneModeDelegate;
    
    private RewardQuestController.SCENE_MODE_WORK_STEP m_sceneModeStep;
    
    private GameObject m_goConnect;
    
    private CheckTouch m_checkTouch;
    
    private FadeCtrl m_fadeFillter;
    
    /// <summary>
    /// Shown while a scene-mode change waits on its server request.
    /// </summary>
    private GameObject m_guardMask;
    
    private CommonDialogCtrl m_detailDialogCtrl;
    
    private CommonDialogCtrl m_rewardDialogCtrl;
    
    private CommonDialogCtrl m_completeRewardDialogCtrl;
    
    private CommonDialogCtrl m_nextRewardQuestDialogCtrl;
    
    private MenuCommonDisp m_menuCommonDisp;
    
    private RewardQuestBaseMain m_baseMain;
    
    private RewardQuestController.ORDER_REWARD_GET_REQUEST_INFO m_rewardGetRequestInfo;
    
    private Int32 m_baseCount;
    
    /// <summary>
    /// Starts at MAX so the first Update sees a step change to NO and sends the first requests.
    /// </summary>
    private RewardQuestController.STEP m_stepHis = RewardQuestController.STEP.MAX;
    
    /// <summary>
    /// Reading gives the committed mode; assigning does not switch at once but queues the mode
    /// through SetSceneMode.
    /// </summary>
    public RewardQuestController.SCENE_MODE SceneMode {
        get {
            return this.m_sceneMode;
        }
        set {
            this.SetSceneMode(value);
        }
    }
    
    public RewardQuestController.SCENE_MODE PrevSceneMode {
        get {
            return this.m_prevSceneMode;
        }
    }
    
    public RewardQuestController.MODE Mode {
        get {
            return this.m_mode;
        }
    }
    
    /// <summary>
    /// Call this before REQUEST_REWARD_GET is queued, because UpdateSceneMode reads these ids from
    /// this object when it sends the reward get request.
    /// </summary>
    public void SetOrderRewardGetRequestInfo(Int32 manager_mst_id_, Int32 mst_id_) {
        this.m_rewardGetRequestInfo = new RewardQuestController.ORDER_REWARD_GET_REQUEST_INFO();
        this.m_rewardGetRequestInfo.manager_mst_id = manager_mst_id_;
        this.m_rewardGetRequestInfo.mst_id = mst_id_;
    }
    
    /// <summary>
    /// Runs before Start. The dialogs, guard mask and connect indicator are found and then hidden,
    /// so the screen starts with none of them visible.
    /// </summary>
    private void Awake() {
        if(this.isTestLogin) {
            Singleton<DORVELIOCmnLib>.GetInstance().TestLogin();
        }
        Boot.DebugInit(false);
        this.m_checkTouch = Extensions.GetSafeComponent<CheckTouch>(base.transform);
        this.m_fadeFillter = Extensions.GetSafeComponent<FadeCtrl>(GameObject.Find("FadeFillterPanel"));
        this.m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
        this.m_guardMask.SetActive(false);
        this.m_menuCommonDisp = Extensions.GetSafeComponent<MenuCommonDisp>(this.m_sceneBase.Find("MenuCommonDisp"));
        // The return handler is passed by name as a string, so renaming SetReturn requires
        // changing this string too.
        this.m_menuCommonDisp.SetReturnDelegate(this, "SetReturn");
        this.m_detailDialogCtrl = Extensions.GetSafeComponent<CommonDialogCtrl>(GameObject.Find("DetailDialogBase"));
        this.m_detailDialogCtrl.gameObject.SetActive(false);
        this.m_rewardDialogCtrl = Extensions.GetSafeComponent<CommonDialogCtrl>(GameObject.Find("RewardDialogBase"));
        this.m_rewardDialogCtrl.gameObject.SetActive(false);
        this.m_completeRewardDialogCtrl = Extensions.GetSafeComponent<CommonDialogCtrl>(GameObject.Find("CompleteRewardDialogBase"));
        this.m_completeRewardDialogCtrl.gameObject.SetActive(false);
        this.m_nextRewardQuestDialogCtrl = Extensions.GetSafeComponent<CommonDialogCtrl>(GameObject.Find("NextRewardQuestDialogBase"));
        this.m_nextRewardQuestDialogCtrl.gameObject.SetActive(false);
        this.m_baseMain = Extensions.GetSafeComponent<RewardQuestBaseMain>(this.m_sceneBase);
        Transform transform = GameObject.Find("UI Root (2D)").transform;
        Transform transform2 = Utility.FindChild(transform, "Indicator");
        this.m_goConnect = Extensions.SafeFind(transform2, "IndConnect").gameObject;
        this.m_goConnect.SetActive(false);
        MonoSingleton<CommonWindow>.GetInstance().Load();
        Singleton<TextResourceManager>.GetInstance().Load();
        this.m_OrderSceneModeList = new System.Collections.Generic.List<RewardQuestController.SCENE_MODE>();
        this.m_sceneMode = RewardQuestController.SCENE_MODE.MAIN;
        this.m_sceneModeStep = RewardQuestController.SCENE_MODE_WORK_STEP.TERM;
    }
    
    private void Start() {
        // Together with m_stepHis starting at MAX, this makes the first Update run the NO entry
        // work.
        this.m_step = RewardQuestController.STEP.NO;
    }
    
    /// <summary>
    /// True while any scene-mode change is queued or still being applied; same check as
    /// IsSceneModeOrder.
    /// </summary>
    public Boolean IsOrderSceneMode() {
        if(this.m_OrderSceneModeList.Count > 0) {
            return true;
        }
        return false;
    }
    
    public CheckTouch GetCheckTouchCtrl() {
        return this.m_checkTouch;
    }
    
    public FadeCtrl GetFadeCtrl() {
        return this.m_fadeFillter;
    }
    
    public CommonDialogCtrl GetDetailDialogCtrl() {
        return this.m_detailDialogCtrl;
    }
    
    public CommonDialogCtrl GetRewardDialogCtrl() {
        return this.m_rewardDialogCtrl;
    }
    
    public CommonDialogCtrl GetCompleteRewardDialogCtrl() {
        return this.m_completeRewardDialogCtrl;
    }
    
    public CommonDialogCtrl GetNextRewardQuestDialogCtrl() {
        return this.m_nextRewardQuestDialogCtrl;
    }
    
    public void FadeToLoadLebel(MenuCommonDisp.LEVEL_ID id_) {
        this.m_menuCommonDisp.FadeToLoadLevel(id_);
    }
    
    /// <summary>
    /// Leaves the screen by fading to the menu level; registered in Awake as the common menu's
    /// return handler.
    /// </summary>
    public void SetReturn() {
        this.m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MENU);
    }
    
    /// <summary>
    /// Shows the connect indicator while a request is pending and hides it otherwise, calling
    /// SetActive only when the state differs.
    /// </summary>
    private void SetDispConnect() {
        if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
            if(!this.m_goConnect.activeSelf) {
                this.m_goConnect.SetActive(true);
            }
        }
        else {
            if(this.m_goConnect.activeSelf) {
                this.m_goConnect.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// In mode NO it asks for basic and detail player data; in mode MAIN with scene mode MAIN it
    /// asks for home data, three master tables, the item list and the reward quest data. Player
    /// state is requested in every case.
    /// </summary>
    private void SetRequest() {
        RewardQuestController.MODE m_MODE = this.m_mode;
        if(m_MODE != RewardQuestController.MODE.MAIN) {
            if(m_MODE == RewardQuestController.MODE.NO) {
                MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
                MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail(true, true, true);
            }
        }
        else {
            MonoSingleton<RequestManager>.GetInstance().RequestPlayerHome(false, true, true);
            RewardQuestController.SCENE_MODE sceneMode = this.SceneMode;
            if(sceneMode == RewardQuestController.SCENE_MODE.MAIN) {
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.THEATRE_AVATAR_MST, false, null);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.BACKSTAGE_PRESENT_MST, false, null);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
                MonoSingleton<RequestManager>.GetInstance().RequestItemList(false, true, true);
                MonoSingleton<RequestManager>.GetInstance().RequestGetRewardQuest(false, true, true);
            }
            else {
                Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: " + this.SceneMode);
            }
        }
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
    }
    
    private void Update() {
        // Nothing advances, not even the connect indicator, until the user session key is set.
        if(Singleton<UserStatus>.GetInstance().sKey == null) {
            return;
        }
        Singleton<DorviTra>.GetInstance().Update();
        // Entry work runs once per step change. The transitions below happen after this block, so
        // a step set in one frame gets its entry work on the next. Example: the first frame enters
        // NO and sends the first round; once those requests finish, CONNECT is set, and its
        // requests go out the following frame.
        if(this.m_step != this.m_stepHis) {
            this.m_stepHis = this.m_step;
            RewardQuestController.STEP m_STEP = this.m_step;
            if(m_STEP != RewardQuestController.STEP.NO) {
                if(m_STEP != RewardQuestController.STEP.CONNECT) {
                    if(m_STEP == RewardQuestController.STEP.MAIN) {
                        // MAIN step: show the scene, set up the common menu and player state
                        // display, then fade in.
                        this.m_sceneBase.gameObject.SetActive(true);
                        this.m_menuCommonDisp.Init(true, false, false, true);
                        this.m_menuCommonDisp.InitPlayerStateDisp();
                        RewardQuestController.SCENE_MODE sceneMode = this.SceneMode;
                        if(sceneMode == RewardQuestController.SCENE_MODE.MAIN) {
                            this.m_fadeFillter.In(null, 0f);
                        }
                        else {
                            Singleton<LogCatcher>.GetInstance().LogError("unknown start scene mode: " + this.SceneMode);
                        }
                    }
                }
                else {
                    this.SetRequest();
                }
            }
            else {
                this.SetRequest();
            }
        }
        RewardQuestController.STEP m_STEP2 = this.m_step;
        if(m_STEP2 == RewardQuestController.STEP.NO) {
            if(!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
                // Mode becomes MAIN before CONNECT's entry work calls SetRequest, so the second
                // round requests home and reward quest data instead of basic data.
                this.m_mode = RewardQuestController.MODE.MAIN;
                this.m_step = RewardQuestController.STEP.CONNECT;
            }
        }
        else if(m_STEP2 == RewardQuestController.STEP.CONNECT) {
            // Waits for the second round of requests to finish before showing the scene.
            if(!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
                if(this.m_mode == RewardQuestController.MODE.MAIN) {
                    this.m_step = RewardQuestController.STEP.MAIN;
                }
            }
        }
        // The scene-mode queue and the indicator are updated every frame after the step machine,
        // including during start-up.
        this.UpdateSceneMode();
        this.SetDispConnect();
    }
    
    /// <summary>
    /// The callback's Target is cast to MonoBehaviour and bound by method name, so it must be an
    /// instance method of a MonoBehaviour. Moving to CONNECT and showing the guard mask holds the
    /// change until UpdateSceneMode sees no request pending.
    /// </summary>
    private void SetSceneModeConnectCallback(EventDelegate.Callback cb_) {
        if(cb_ != null) {
            this.m_OrderSceneModeDelegate = new EventDelegate();
            this.m_OrderSceneModeDelegate.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
        }
        this.m_sceneModeStep = RewardQuestController.SCENE_MODE_WORK_STEP.CONNECT;
        Singleton<LogCatcher>.GetInstance().Log("SceneMode[Connecting]");
        this.m_guardMask.SetActive(true);
    }
    
    /// <summary>
    /// Handles only the head of the queue, one sub-step per frame. Example: from MAIN with
    /// REQUEST_REWARD_GET queued, TERM sends the reward get request and moves to CONNECT. Later
    /// frames wait in CONNECT until requests finish, then hide the mask and move to INIT. The next
    /// frame closes the reward dialog, commits the mode and returns to TERM.
    /// </summary>
    private void UpdateSceneMode() {
        if(this.m_OrderSceneModeList.Count <= 0) {
            return;
        }
        RewardQuestController.SCENE_MODE sCENE_MODE = this.m_OrderSceneModeList[0];
        // A head equal to the current mode needs no work and is dropped; the next entry is handled
        // in a later frame.
        if(sCENE_MODE == this.m_sceneMode) {
            this.m_OrderSceneModeList.RemoveAt(0);
            return;
        }
        RewardQuestController.SCENE_MODE_WORK_STEP m_sceneModeStep = this.m_sceneModeStep;
        if(m_sceneModeStep != RewardQuestController.SCENE_MODE_WORK_STEP.CONNECT) {
            if(m_sceneModeStep != RewardQuestController.SCENE_MODE_WORK_STEP.INIT) {
                if(this.m_sceneModeStep == RewardQuestController.SCENE_MODE_WORK_STEP.TERM) {
                    RewardQuestController.SCENE_MODE sceneMode = this.m_sceneMode;
                    if(sceneMode == RewardQuestController.SCENE_MODE.MAIN) {
                        // Only MAIN to REQUEST_REWARD_GET sends a request; every other pair goes
                        // straight to INIT without contacting the server.
                        if(sCENE_MODE == RewardQuestController.SCENE_MODE.REQUEST_REWARD_GET) {
                            MonoSingleton<RequestManager>.GetInstance().RequestOrderRewardQuestGet(this.m_rewardGetRequestInfo.manager_mst_id, this.m_rewardGetRequestInfo.mst_id, false, true, true);
                            this.SetSceneModeConnectCallback(null);
                        }
                    }
                    // Skipped when a request was just sent, which leaves the step at CONNECT.
                    if(this.m_sceneModeStep != RewardQuestController.SCENE_MODE_WORK_STEP.CONNECT) {
                        this.m_sceneModeStep = RewardQuestController.SCENE_MODE_WORK_STEP.INIT;
                    }
                }
            }
            else {
                RewardQuestController.SCENE_MODE sceneMode = sCENE_MODE;
                if(sceneMode == RewardQuestController.SCENE_MODE.REQUEST_REWARD_GET) {
                    this.m_rewardDialogCtrl.Close();
                }
                // Commit: remember the old mode, make the head current, dequeue it and reset to
                // TERM for the next entry.
                this.m_prevSceneMode = this.m_sceneMode;
                this.m_sceneMode = sCENE_MODE;
                Singleton<LogCatcher>.GetInstance().Log("SceneMode: " + this.m_prevSceneMode + " -> " + this.m_sceneMode);
                this.m_OrderSceneModeList.RemoveAt(0);
                this.m_sceneModeStep = RewardQuestController.SCENE_MODE_WORK_STEP.TERM;
            }
        }
        else {
            // Stays in CONNECT for as long as the request manager reports a request in flight.
            if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
                return;
            }
            if(this.m_OrderSceneModeDelegate != null) {
                this.m_OrderSceneModeDelegate.Execute();
            }
            // Cleared so the callback runs at most once.
            this.m_OrderSceneModeDelegate = null;
            this.m_sceneModeStep = RewardQuestController.SCENE_MODE_WORK_STEP.INIT;
            this.m_guardMask.SetActive(false);
        }
    }
    
    /// <summary>
    /// Ignores a mode that is already current or already last in the queue, so repeated assignments
    /// queue it once. Example: current MAIN with [REQUEST_REWARD_GET] queued; setting FINISH gives
    /// [REQUEST_REWARD_GET, FINISH], setting FINISH again changes nothing, and setting MAIN is
    /// ignored because MAIN is current.
    /// </summary>
    private void SetSceneMode(RewardQuestController.SCENE_MODE mode_) {
        if(this.m_sceneMode == mode_) {
            return;
        }
        if(this.m_OrderSceneModeList.Count >= 1 && this.m_OrderSceneModeList[this.m_OrderSceneModeList.Count - 1] == mode_) {
            return;
        }
        this.m_OrderSceneModeList.Add(mode_);
        Singleton<LogCatcher>.GetInstance().Log("SceneMode[Change Order]:" + this.m_sceneMode + " -> " + mode_);
    }
    
    public Boolean IsSceneModeOrder() {
        return (this.m_OrderSceneModeList.Count > 0);
    }
}
