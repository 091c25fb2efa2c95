/*
 * Runs a Unity scene that first loads player data through RequestManager, then shows the item
 * menu, and handles item-use requests through a queue of scene-mode changes. Update drives the
 * boot steps: each time the step changes, its entry work runs once, and the next step waits until
 * RequestManager reports no request in flight. SetSceneMode only queues a mode, and
 * UpdateSceneMode applies the queue head in stages across frames. ItemUseRequest stores the item
 * and a callback and queues ITEM_USE, and that callback runs after the use request finishes.
 * Update does nothing until UserStatus has an sKey.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemSelectController : MonoBehaviour {
    /// <summary>
    /// Selects which batch of requests SetRequest sends: NO sends the first player-data batch and
    /// MAIN sends the home and item-list batch. Fields start at NO, the enum's zero value.
    /// </summary>
    public enum MODE {
        NO,
        MAIN,
        MAX
    }
    /// <summary>
    /// Boot stages advanced by Update: NO waits on the first batch, CONNECT waits on the second,
    /// and MAIN shows the menu.
    /// </summary>
    enum STEP {
        NO,
        CONNECT,
        MAIN,
        EXIT,
        MAX
    }
    public enum SCENE_MODE {
        MAIN,
        ITEM_USE,
        FINISH,
    }
    /// <summary>
    /// Stages for applying the queue head: TERM leaves the current mode and may send requests,
    /// CONNECT waits for them, and INIT switches to the new mode.
    /// </summary>
    private enum SCENE_MODE_WORK_STEP {
        TERM,
        CONNECT,
        INIT,
    }
    /// <summary>
    /// Pending item-use data, built fresh by each ItemUseRequest and read when the ITEM_USE order
    /// is processed.
    /// </summary>
    private class USE_REQUEST_INFO {
        public int  itemId;
        public string responseTitle;
        public string responseComment;
        public EventDelegate callback;
    };
    /// <summary>
    /// One instance is created in Awake and reused for every use. In this class only isUse is
    /// written, set true when ITEM_USE is applied.
    /// </summary>
    public class USE_REQUEST_RESULT {
        public bool     isUse;
        public string   title;
        public string   numText;
        public string   efcText;
    };

    public Transform m_sceneBase = null;
    public bool isTestLogin = false;

    MODE            m_mode;
    STEP            m_step = STEP.NO;
    /// <summary>
    /// Starts unequal to m_step so that the first Update runs the entry work for STEP.NO.
    /// </summary>
    STEP            m_stepHis = STEP.MAX;

    SCENE_MODE      m_sceneMode;
    SCENE_MODE      m_prevSceneMode;
    /// <summary>
    /// FIFO of requested scene modes. The head is removed only after it is applied in INIT, or
    /// dropped if it already equals the current mode.
    /// </summary>
    List<SCENE_MODE> m_OrderSceneModeList;
    /// <summary>
    /// Optional callback run once when the CONNECT stage's requests finish, then cleared.
    /// </summary>
    EventDelegate                   m_OrderSceneModeDelegate;
    SCENE_MODE_WORK_STEP            m_sceneModeStep;

    GameObject      m_goConnect;
    CheckTouch      m_checkTouch;
    FadeCtrl        m_fadeFillter;
    GameObject      m_guardMask;

    MenuCommonDisp  m_menuCommonDisp;
    Transform       m_header;
    Transform       m_footer;
    TweenPositionDisp   m_dispHeader;
    TweenPositionDisp   m_dispFooter;

    USE_REQUEST_INFO    m_useRequestInfo;
    USE_REQUEST_RESULT  m_useRequestResult;

    int             m_baseCount;

    /// <summary>
    /// The setter queues the change instead of switching, so the getter shows the new mode only
    /// after UpdateSceneMode has applied it.
    /// </summary>
    public SCENE_MODE SceneMode { get { return m_sceneMode; }
                                set { SetSceneMode(value);  } }
    public SCENE_MODE PrevSceneMode { get { return m_prevSceneMode; } }
    public MODE Mode { get { return m_mode; } }
    //=========================================================================
    // native method
    //=========================================================================
    // 初期化
    void Awake()
    {
        // デバック時ログイン処理適時
        if( isTestLogin == true )
        {
            DORVELIOCmnLib.GetInstance().TestLogin();
        }

        Boot.DebugInit(false);
        m_checkTouch = transform.GetSafeComponent<CheckTouch>();
        m_fadeFillter = GameObject.Find("FadeFillterPanel").GetSafeComponent<FadeCtrl>();
        m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
        // Stays hidden until a scene-mode connect starts. SetSceneModeConnectCallback shows it and
        // the end of the CONNECT stage hides it again.
        m_guardMask.SetActive(false);

        m_menuCommonDisp = m_sceneBase.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
        m_header = m_menuCommonDisp.transform.FindChild("Header");
        m_footer = m_menuCommonDisp.transform.FindChild("Footer");
        m_dispHeader = m_header.GetSafeComponent<TweenPositionDisp>();
        m_dispFooter = m_footer.GetSafeComponent<TweenPositionDisp>();

        m_useRequestResult = new USE_REQUEST_RESULT();

        Transform uiRoot = GameObject.Find("UI Root (2D)").transform;
        Transform ind = Utility.FindChild(uiRoot, "Indicator");
        m_goConnect = ind.SafeFind("IndConnect").gameObject;
        // Hidden at start. After that, SetDispConnect sets it every frame from the request state.
        m_goConnect.SetActive( false );

        CommonWindow.GetInstance().Load();
        TextResourceManager.GetInstance().Load();

        m_OrderSceneModeList = new List<SCENE_MODE>();
        m_sceneMode = SCENE_MODE.MAIN;
        m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
    }
    // 初期化
    void Start()
    {
        // m_stepHis stays MAX, so the first Update past the sKey check calls SetRequest for
        // STEP.NO.
        m_step = STEP.NO;
    }
    //=====================================================
    //
    //=====================================================
    public bool IsOrderSceneMode()
    {
        // True while a change is queued or still in progress, because the head stays in the list
        // until INIT applies it.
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

    public void SetReturn()
    {
        m_menuCommonDisp.FadeToLoadPrevLevel();
    }

    void SetDispConnect()
    {
        // Changes the indicator only when its state differs, so it is not toggled every frame.
        if( RequestManager.GetInstance().GetIsRequesting(false) == true )
        {
            if( m_goConnect.activeSelf == false )
            {
                m_goConnect.SetActive( true );
            }
        }
        else
        {
            if( m_goConnect.activeSelf == true )
            {
                m_goConnect.SetActive( false );
            }
        }
    }

    void SetRequest()
    {
        // Called once on entering STEP.NO, while m_mode is still NO, and once on entering
        // STEP.CONNECT, after Update has set m_mode to MAIN.
        switch( m_mode )
        {
        case MODE.NO:
            if (isTestLogin == true)
            {
                MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false);
            }
            RequestManager.GetInstance().RequestPlayerBasic(false);
            RequestManager.GetInstance().RequestPlayerDetail();
            break;
        case MODE.MAIN:
            {
                RequestManager.GetInstance().RequestPlayerHome(false);
                switch (SceneMode)
                {
                case SCENE_MODE.MAIN:
                    {
                        RequestManager.GetInstance().RequestItemList(true);
                    }
                    break;
                default:
                    LogCatcher.GetInstance().LogError("unknown start theater mode: " + SceneMode.ToString());
                    break;
                }
            }
            break;
        }
            
            // Player state is requested in both batches.
            RequestManager.GetInstance().RequestPlayerState(false);
    }
    // 更新
    void Update()
    {
        // Until a session key exists, the boot steps, the scene-mode queue and the indicator all
        // pause.
        if (UserStatus.GetInstance().sKey == null)
        {
            return;
        }

        DorviTra.GetInstance().Update();
        // Entry work runs only on the frame the step changes. On later frames only the polling
        // switch below runs.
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
                m_menuCommonDisp.gameObject.SetActive(true);

                m_menuCommonDisp.Init(false, false, false, false);
                m_menuCommonDisp.InitPlayerStateDisp();
                switch (SceneMode)
                {
                case SCENE_MODE.MAIN:
                    // BGM開始処理
                    DORVELIOCmnLib.GetInstance().PlayBGMStrong( "bgm_home01" );
                    m_dispHeader.gameObject.SetActive(true);
                    m_dispFooter.gameObject.SetActive(true);

                    m_fadeFillter.In(null);
                    break;
                default:
                    LogCatcher.GetInstance().LogError("unknown start scene mode: " + SceneMode.ToString());
                    break;
                }
                break;
            }
        }
        switch (m_step)
        {
        case STEP.NO:
            {
                // Trace: the NO batch finishes, the mode becomes MAIN and the step CONNECT, and
                // the CONNECT entry sends the second batch. When that batch finishes, the step
                // becomes MAIN.
                if (RequestManager.GetInstance().GetIsRequesting(false) == false)
                {
                    m_mode = MODE.MAIN;
                    m_step = STEP.CONNECT;
                }
            }
            break;
        case STEP.CONNECT:
            {
                if (RequestManager.GetInstance().GetIsRequesting(false) == false)
                {
                    switch (m_mode)
                    {
                    case MODE.MAIN:
                        {
                            {
                                m_step = STEP.MAIN;
                            }
                        }
                        break;
                    }
                }
            }
            break;
        case STEP.MAIN:
            break;
        }

        // Runs every frame whatever the step, so a scene-mode order can be processed even before
        // STEP.MAIN.
        UpdateSceneMode();
        SetDispConnect();
    }
    //=====================================================
    //
    //=====================================================
    public void ItemUseRequest( int itemId_, EventDelegate.Callback cb_ )
    {
        // Replaced on each call even when SetSceneMode then ignores the order, for example when
        // ITEM_USE is already queued last. The pending use then takes the newest item and
        // callback.
        m_useRequestInfo = new USE_REQUEST_INFO();
        m_useRequestInfo.itemId = itemId_;
        m_useRequestInfo.callback = new EventDelegate();
        // The callback is stored as a target and method name. A target that is not a MonoBehaviour
        // becomes null through the cast.
        m_useRequestInfo.callback.Set( cb_.Target as MonoBehaviour, cb_.Method.Name);
        SceneMode = SCENE_MODE.ITEM_USE;
    }

    public void FinishUse()
    {
        // Going from ITEM_USE to MAIN sends no request: TERM finds no matching case, moves to
        // INIT, and the next frame applies MAIN.
        SceneMode = SCENE_MODE.MAIN;
    }

    public USE_REQUEST_RESULT GetUseRequestResult()
    {
        return m_useRequestResult;
    }

    /// <summary>
    /// With a null cb_, the delegate field is left as it is. The CONNECT stage clears it after each
    /// use.
    /// </summary>
    void SetSceneModeConnectCallback( EventDelegate.Callback cb_ )
    {
        if( cb_ != null )
        {
            m_OrderSceneModeDelegate = new EventDelegate();
            m_OrderSceneModeDelegate.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
        }
        m_sceneModeStep = SCENE_MODE_WORK_STEP.CONNECT;

        LogCatcher.GetInstance().Log( "SceneMode[Connecting]" );

        m_guardMask.SetActive( true );
    }

    void UpdateSceneMode()
    {
        if( m_OrderSceneModeList.Count <= 0 )
        {
            return ;
        }
        // Only the head is handled, one stage per call. For MAIN to ITEM_USE, one frame runs TERM,
        // CONNECT polls until the requests end, and the following frame runs INIT.
        SCENE_MODE order = m_OrderSceneModeList[0];
        // A head that already equals the current mode is dropped without running any stage.
        if( order == m_sceneMode )
        {
            m_OrderSceneModeList.RemoveAt(0);
            return ;
        }


        switch( m_sceneModeStep )
        {
        case SCENE_MODE_WORK_STEP.TERM:
            switch( m_sceneMode )
            {
            case SCENE_MODE.MAIN:
                {
                    switch( order )
                    {
                    case SCENE_MODE.ITEM_USE:
                        {
                            RequestManager.GetInstance().RequestOrderUseItem( m_useRequestInfo.itemId, 1, true, true, true );
                            RequestManager.GetInstance().RequestPlayerBasic( true, true, true );
                            SetSceneModeConnectCallback( null );
                        }
                        break;
                    }
                }
                break;
            }
            // If TERM sent no requests, it skips CONNECT and goes straight to INIT on the next
            // call.
            if( m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT )
            {
                m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
            }
            break;

        case SCENE_MODE_WORK_STEP.CONNECT:
            // Waits while any request is still pending, keeping the guard mask up.
            if( RequestManager.GetInstance().GetIsRequesting(false) == true )
            {
                return ;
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
            switch( order )
            {
            case SCENE_MODE.MAIN:
                break;
            case SCENE_MODE.ITEM_USE:
                // The callback runs before m_sceneMode changes, so inside it SceneMode still
                // reports the old mode. It can read isUse through GetUseRequestResult.
                m_useRequestResult.isUse = true;
                m_useRequestInfo.callback.Execute();
                break;
            case SCENE_MODE.FINISH:
                break;
            }

            m_prevSceneMode = m_sceneMode;
            m_sceneMode = order;
            LogCatcher.GetInstance().Log( "SceneMode: " + m_prevSceneMode + " -> " + m_sceneMode );

            // Removing the head only now keeps IsOrderSceneMode true through every stage.
            m_OrderSceneModeList.RemoveAt(0);
            m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
            break;
        }

    }

    void SetSceneMode( SCENE_MODE mode_ )
    {
        // The check uses the current mode, not the queued one. For example, with the mode at MAIN
        // and ITEM_USE queued, setting MAIN is ignored, so an early FinishUse has no effect.
        if( m_sceneMode == mode_ )
        {
            return ;
        }
        // Ignores a mode equal to the last queued entry, so neighbouring entries in the queue
        // always differ.
        if( m_OrderSceneModeList.Count >= 1 && m_OrderSceneModeList[m_OrderSceneModeList.Count - 1] == mode_ )
        {
            return ;
        }
        m_OrderSceneModeList.Add( mode_ );
        LogCatcher.GetInstance().Log( "SceneMode[Change Order]:" + m_sceneMode + " -> " + mode_ );
    }

    public bool IsSceneModeOrder()
    {
        // Gives the same result as IsOrderSceneMode.
        return m_OrderSceneModeList.Count > 0 ? true : false;
    }
}
