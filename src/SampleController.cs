/*
 * Drives a two-panel sample menu scene as a step machine polled in Update. Entering a step fires
 * that step's action once, and each step then waits on RequestManager or on a change of Mode. Mode
 * is written from outside, by SampleMain's button or by the menu's return delegate. The controller
 * reacts by fading the current panel out and going back through CONNECT, which sends fresh
 * requests before it opens the panel for the new mode. Nothing runs until UserStatus has an sKey.
 */
using UnityEngine;

public class SampleController : Base
{
    public enum MODE
    {
        NO,

        SAMPLE_MAIN,
        SAMPLE_SUB,

        MAX
    }

    enum STEP
    {
        NO,

        CONNECT,

        SAMPLE_MAIN,
        SAMPLE_SUB,

        MAX
    }
    private MODE m_mode = MODE.NO;
    public MODE Mode { get { return m_mode; } set { m_mode = value; } }

    private STEP m_step = STEP.NO;
    /// <summary>
    /// Starts at MAX, unlike m_step, so the first Update treats NO as a newly entered step and
    /// sends its requests.
    /// </summary>
    private STEP m_stepHis = STEP.MAX;

    private MenuCommonDisp m_menuDisp = null;
    private SampleMain m_sampleMain = null;
    private SampleSub m_sampleSub = null;

    private GameObject m_goConnect = null;

    // Use this for initialization
    void Awake()
    {
        Boot.DebugInit(false);

        Transform tTransCanvas = GameObject.Find("SamplePanel").transform;
        m_menuDisp = tTransCanvas.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
        m_menuDisp.SetBgAsset("menu_bg_system");
        // The menu's return button calls SetReturn by name.
        m_menuDisp.SetReturnDelegate(this, "SetReturn");

        m_sampleMain = tTransCanvas.Find("SampleMain").GetComponent<SampleMain>();
        m_sampleMain.gameObject.SetActive(false);
        m_sampleSub = tTransCanvas.Find("SampleSub").GetComponent<SampleSub>();
        m_sampleSub.gameObject.SetActive(false);

        Transform tTransRoot = GameObject.Find("UI Root (2D)").transform;
        Transform tIndicatorRoot = Utility.FindChild(tTransRoot, "Indicator");
        m_goConnect = tIndicatorRoot.SafeFind("IndConnect").gameObject;
        m_goConnect.SetActive(false);

        //Windows設定
        MonoSingleton<CommonWindow>.GetInstance().Load();
        Singleton< TextResourceManager >.GetInstance().Load();
    }

    void OnEnable()
    {
    }

    // Use this for initialization
    void Start()
    {
        m_step = STEP.NO;
    }

    // Update is called once per frame
    void Update()
    {
        // Until a session key exists, the step machine is frozen, including the connect indicator.
        if (Singleton<UserStatus>.GetInstance().sKey == null) {
            return ;
        }

        // Entry actions run once per step change, in the frame the new step is first seen.
        if (m_step != m_stepHis)
        {
            m_stepHis = m_step;
            switch (m_step)
            {
                case STEP.NO: SetRequest(); break;

                case STEP.CONNECT: SetRequest(); break;
                case STEP.SAMPLE_MAIN:
                    m_sampleMain.gameObject.SetActive(true);
                    m_menuDisp.gameObject.SetActive(true);
                    break;
                case STEP.SAMPLE_SUB:
                    m_sampleSub.gameObject.SetActive(true);
                    m_menuDisp.gameObject.SetActive(true);
                    break;
            }
        }

        switch (m_step)
        {
            case STEP.NO:
            {
                // Once the initial requests finish, the scene always opens on SAMPLE_MAIN by way
                // of CONNECT, which sends the home and state requests.
                if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
                {
                    m_mode = MODE.SAMPLE_MAIN;
                    m_menuDisp.Init(false, true, true, true);

                    { m_step = STEP.CONNECT; }
                }
                break;
            }

            case STEP.CONNECT:
            {
                // Waits for both the requests sent on entry and the menu's assets; any mode other
                // than the two samples leaves the step at CONNECT.
                if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)
                    && m_menuDisp.GetIsReceivedAssets())
                {
                    switch (m_mode)
                    {
                        case MODE.SAMPLE_MAIN: { m_step = STEP.SAMPLE_MAIN; break; }
                        case MODE.SAMPLE_SUB: { m_step = STEP.SAMPLE_SUB; break; }
                    }
                }
                break;
            }

            case STEP.SAMPLE_MAIN:
            {
                // Pressing the sub-mode button sets Mode to SAMPLE_SUB. On the next frame the main
                // panel fades out and CONNECT is entered, and once its requests finish the sub
                // panel is shown.
                if (m_mode != MODE.SAMPLE_MAIN)
                {
                    m_menuDisp.Init(true, false, false, true);
                    m_sampleMain.SetEnd();
                    m_step = STEP.CONNECT;
                }
                break;
            }
            case STEP.SAMPLE_SUB:
            {
                if (m_mode != MODE.SAMPLE_SUB)
                {
                    m_menuDisp.Init(false, true, true, true);
                    m_sampleSub.SetEnd();
                    m_step = STEP.CONNECT;
                }
                break;
            }
        }

        SetDispConnect();
    }

    /// <summary>
    /// Only changes Mode, and the SAMPLE_SUB step then performs the switch. Returning while on the
    /// main panel does nothing.
    /// </summary>
    public void SetReturn()
    {
        switch (m_step)
        {
            case STEP.SAMPLE_MAIN: break;
            case STEP.SAMPLE_SUB:
            {
                if (m_sampleSub.GetIsReturn())
                {
                    m_mode = MODE.SAMPLE_MAIN;
                }
                break;
            }
        }
    }

    void SetDispConnect()
    {
        // The indicator is shown exactly while a request is in flight, and SetActive is called
        // only when that changes.
        if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
        {
            if (!m_goConnect.activeSelf)
            {
                m_goConnect.SetActive(true);
            }
        }
        else
        {
            if (m_goConnect.activeSelf)
            {
                m_goConnect.SetActive(false);
            }
        }
    }

    void SetRequest()
    {
        // MODE.NO fetches basic player data, and both sample modes fetch home data. Player state
        // is requested in every case.
        switch (m_mode)
        {
            case MODE.NO:
                MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
                break;
            case MODE.SAMPLE_MAIN:
                MonoSingleton<RequestManager>.GetInstance().RequestPlayerHome(false, true, true);
                break;
            case MODE.SAMPLE_SUB:
                MonoSingleton<RequestManager>.GetInstance().RequestPlayerHome(false, true, true);
                break;
        }

        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
    }
}
