/*
 * Sets up a scene that shows only the common menu. Awake loads shared windows and text, sets the
 * menu background and return handler, and hides the connection indicator. Update binds a file and
 * initialises the menu once, on the first frame with no request in flight, and on every frame
 * keeps the indicator in step with running requests. Returning loads the Menu scene.
 */
using UnityEngine;
using Rhythm;

public class UIBaseController : MonoBehaviour
{
    private MenuCommonDisp m_menuDisp = null;

    private GameObject m_goConnect = null;

    // Use this for initialization
    void Awake()
    {
        SelMusicalManager.SettingByNohost();

        Boot.DebugInit(false);

        //Windows設定
        MonoSingleton<CommonWindow>.GetInstance().Load();
        Singleton< TextResourceManager >.GetInstance().Load();

        m_menuDisp = GameObject.Find("MenuCommonDisp").transform.GetSafeComponent<MenuCommonDisp>();
        m_menuDisp.SetBgAsset("cast_bg_common_yellow");
        m_menuDisp.SetReturnDelegate(this, "SetReturn");

        Transform tTransRoot = GameObject.Find("UI Root (2D)").transform;
        Transform tIndicatorRoot = Utility.FindChild(tTransRoot, "Indicator");
        m_goConnect = tIndicatorRoot.SafeFind("IndConnect").gameObject;
        m_goConnect.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
    }
    bool isInit = false;

    // Update is called once per frame
    void Update()
    {
        // isInit makes this block run once, and only after every request in flight has finished.
        if (!isInit && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
        {
            AdxFileManager.GetInstance(true).BindCpkFile("Etcetera000", 0);
            m_menuDisp.Init(true, true, true, true);

            isInit = true;
        }

        SetDispConnect();
    }

    public void SetReturn()
    {
        Application.LoadLevel("Menu");
    }

    void SetDispConnect()
    {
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
}
