/*
 * Shows TestTheaterData present entries as a two-tab list in a recycled LoadScrollView. Awake
 * loads the data once and splits it into unopened entries and opened (history) entries. m_infoMode
 * picks which of the two lists both cell handlers read. OnEnable resets the mode to PRESENT,
 * registers OnInitCellInfo and OnRenewCellInfo with the scroll view and passes it the present
 * count. OnClickTab changes the mode and count, and it and OnClickReturn switch both tabs together
 * whenever they change m_infoMode.
 */
using UnityEngine;
using System.Collections;

public class MarkListMain : MonoBehaviour
{
    private Transform m_infoPanel;
    /// <summary>
    /// Selects the list that the cell handlers and the tab logic read; each OnEnable resets it to
    /// PRESENT.
    /// </summary>
    private INFO_MODE m_infoMode;
    private TabSwitchAction m_presentTab;
    private TabSwitchAction m_historyTab;
    private LoadScrollView m_scrollView;
    /// <summary>
    /// Entries whose isOpen is false. The list is filled in Awake and is not rebuilt anywhere else
    /// in this component.
    /// </summary>
    private ArrayList m_presentInfoList;
    /// <summary>
    /// Entries whose isOpen is true, shown on the HISTORY tab.
    /// </summary>
    private ArrayList m_historyInfoList;

    private enum INFO_MODE
    {
        PRESENT = 0,
        HISTORY = 1
    }

    /*****************************************************************************
     * 各種ビルトイン関数
     *****************************************************************************/

    //********************************
    //メインスレッドでの初期化.
    //********************************
    private void Awake()
    {
        m_infoPanel = transform.SafeFind("InfoPanel");
        m_scrollView = m_infoPanel.GetSafeComponent<LoadScrollView>();

        m_presentTab = transform.SafeFind("PresentTab").GetSafeComponent<TabSwitchAction>();
        m_historyTab = transform.SafeFind("HistoryTab").GetSafeComponent<TabSwitchAction>();

        // Loading runs before the list is read and split below. The split happens only here, so
        // later changes to the data do not change which entries this component lists.
        TestTheaterData.GetInstance().LoadPresentInfoList();

        m_presentInfoList = new ArrayList();
        m_historyInfoList = new ArrayList();

        ArrayList presentInfoList = TestTheaterData.GetInstance().GetPresentInfoList();

        // isOpen true sends an entry to history and false sends it to the present list, so every
        // loaded entry lands in exactly one list.
        foreach (TestTheaterData.PresentInfo info in presentInfoList)
        {
            if (info.isOpen)
            {
                m_historyInfoList.Add(info);
            }
            else
            {
                m_presentInfoList.Add(info);
            }
        }
    }

    /*****************************************************************************
     * 独自関数
     *****************************************************************************/

    //********************************
    //セルの初期化ハンドラ
    //********************************
    public void OnInitCellInfo()
    {
        // Fills cell i with entry i of the list chosen by m_infoMode. There is no top offset here,
        // and cell visibility is not changed.
        ArrayList cellList = m_scrollView.GetCellList();
        bool isDebugMsg = false;

        for (int i = 0; i < cellList.Count; ++i)
        {
            LoadScrollView.CellInfo cell = (LoadScrollView.CellInfo) cellList[i];

            if(m_infoMode == INFO_MODE.PRESENT)
            {
                TestTheaterData.PresentInfo info = (TestTheaterData.PresentInfo)m_presentInfoList[i];

                //画像の初期化.
                UITexture tex = cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
                // The cell's IconTex texture and the entry's asset are handed to a new
                // TextureAssetCallBack, which is not kept.
                new TextureAssetCallBack(ref tex, info.asset);

                //テキストの初期化.
				cell.label[3].text = i.ToString() + ":" + info.name + " x"+ info.num.ToString();
				// The label above gets position, name and count; for example, i 2, name A and num
				// 3 give "2:A x3". This label gets the acquisition type and, on a second line, the
				// grant time.
				cell.label[0].text = "獲得：" + info.getType + "\n付与日時：" + info.time;
            }
            else if (m_infoMode == INFO_MODE.HISTORY)
            {
                // Same fill as the PRESENT branch, but reading the history list.
                TestTheaterData.PresentInfo info = (TestTheaterData.PresentInfo)m_historyInfoList[i];

                //画像の初期化.
                UITexture tex = cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
                new TextureAssetCallBack(ref tex, info.asset);

                //テキストの初期化.
				cell.label[3].text = i.ToString() + ":" + info.name + " x"+ info.num.ToString();
                cell.label[0].text = "獲得：" + info.getType + "\n付与日時：" + info.time;
            }
        }
    }

    //********************************
    //セルの再描画ハンドラ
    //********************************
    public void OnRenewCellInfo()
    {
        // Cell i shows entry toIdx + i. For example, toIdx 5 with 4 cells and 7 entries shows
        // entries 5 and 6 in cells 0 and 1 and hides cells 2 and 3.
        int toIdx = m_scrollView.GetTopIdx();
        ArrayList cellList = m_scrollView.GetCellList();
        bool isDebugMsg = false;

        // maxIdx becomes the selected list's length and bounds toIdx + i below.
        int maxIdx = 0;

        if (m_infoMode == INFO_MODE.PRESENT)
        {
            maxIdx = m_presentInfoList.Count;
        }
        else if (m_infoMode == INFO_MODE.HISTORY)
        {
            maxIdx = m_historyInfoList.Count;
        }

        for (int i = 0; i < cellList.Count; ++i)
        {
            LoadScrollView.CellInfo cell = (LoadScrollView.CellInfo)cellList[i];

            // Past the end of the list this cell is hidden, and so is every cell after it.
            if((toIdx + i) >= maxIdx)
            {
                cell.obj.SetActive(false);

                continue;
            }

            // A cell hidden on an earlier pass is reactivated here when scrolling brings its entry
            // back into range.
            cell.obj.SetActive(true);
            // The cell object is renamed to its entry index, so the name follows the row as cells
            // are reused.
            cell.obj.name = (toIdx + i).ToString();


            if (m_infoMode == INFO_MODE.PRESENT)
            {
                TestTheaterData.PresentInfo info = (TestTheaterData.PresentInfo)m_presentInfoList[(toIdx + i)];

                //画像の初期化.
                UITexture tex = cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
                new TextureAssetCallBack(ref tex, info.asset);

                //テキストの初期化.
				cell.label[3].text = (toIdx + i).ToString() + ":" + info.name + " x"+ info.num.ToString();
                // The number shown is the list index toIdx + i, not the cell index.
                cell.label[0].text = "獲得：" + info.getType + "\n付与日時：" + info.time;
            }
            else if (m_infoMode == INFO_MODE.HISTORY)
            {
                TestTheaterData.PresentInfo info = (TestTheaterData.PresentInfo)m_historyInfoList[(toIdx + i)];

                //画像の初期化.
                UITexture tex = cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
                new TextureAssetCallBack(ref tex, info.asset);

                //テキストの初期化.
				cell.label[3].text = (toIdx + i).ToString() + ":" + info.name + " x"+ info.num.ToString();
                cell.label[0].text = "獲得：" + info.getType + "\n付与日時：" + info.time;
            }
        }
    }

    // Use this for initialization
    private void OnEnable()
    {
        // Every enable starts on the PRESENT tab, whatever mode was left when the object was
        // disabled.
        m_infoMode = INFO_MODE.PRESENT;

        // Handlers are registered again on each enable, before Setting receives the present count.
        m_scrollView.SetInitCallback(new EventDelegate.Callback(OnInitCellInfo));
        m_scrollView.SetRenewCallback(new EventDelegate.Callback(OnRenewCellInfo));

        m_scrollView.Setting(m_presentInfoList.Count);
    }

	// Use this for initialization
	private void Start ()
    {
        // Only the present tab is switched, once; OnEnable does not touch the tab objects.
        m_presentTab.Switch();
    }

    //********************************
    //戻るボタンを押した時の定義
    //********************************
    public void OnClickReturn()
    {
        // Leaving from HISTORY flips both tabs back and restores PRESENT. The scroll view keeps
        // the history count until the next Setting call, which OnEnable makes.
        if (m_infoMode == INFO_MODE.HISTORY)
        {
            m_presentTab.Switch();
            m_historyTab.Switch();

            m_infoMode = INFO_MODE.PRESENT;
        }

        TheaterComponent.GetInstance().menuCtrl.TheaterMode = MenuController.THEATER_MODE.RETURN_MARKLIST;
    }

    //********************************
    //タブを押した時の定義
    //********************************
    public void OnClickTab()
    {
        // The tap sound plays even when the pressed tab is already selected.
        MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_TAP);

        // UIButton.current names the clicked button. Only PresentTab and HistoryTab are handled;
        // any other name leaves everything unchanged.
        string tabName = UIButton.current.name;

        if (tabName == "PresentTab")
        {
            // Pressing the active tab again returns early, so the tabs are not flipped out of step
            // with the mode.
            if (m_infoMode == INFO_MODE.PRESENT)
            {
                return;
            }

            m_presentTab.Switch();
            m_historyTab.Switch();

            m_infoMode = INFO_MODE.PRESENT;

            // The mode is set before Setting gets the new count, so the cell handlers read the
            // matching list.
            m_scrollView.Setting(m_presentInfoList.Count);
        }
        else if (tabName == "HistoryTab")
        {
            if (m_infoMode == INFO_MODE.HISTORY)
            {
                return;
            }

            m_presentTab.Switch();
            m_historyTab.Switch();

            m_infoMode = INFO_MODE.HISTORY;

            m_scrollView.Setting(m_historyInfoList.Count);
        }
    }
}
