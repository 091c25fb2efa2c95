/*
 * Shows the user's present box as a two-tab list in a recycled LoadScrollView. One list holds
 * DEFAULT-status entries from UserStatus's presentBoxList, the other USED ones from presentBoxLog.
 * Awake filters both once, and m_infoMode selects which list OnInitCellInfo and OnRenewCellInfo
 * read, with the scroll view's top index mapping cells to entries. OnEnable resets the mode,
 * registers the cell handlers, passes the present count, replays the header tweens and turns off
 * the theater menu's colliders. OnClickReturn turns the colliders back on before handing control
 * to the menu controller, and OnClickTab swaps the mode and the count.
 */
using UnityEngine;
using System.Collections;

public class PresentMain : MonoBehaviour
{
    private Transform m_infoPanel;
    private INFO_MODE m_infoMode;
    private TabSwitchAction m_presentTab;
    private TabSwitchAction m_historyTab;
    private LoadScrollView m_scrollView;
    /// <summary>
    /// Entries of presentBoxList whose status is DEFAULT; built once in Awake.
    /// </summary>
    private System.Collections.Generic.List<PresentBoxData> m_presentInfoList;
    /// <summary>
    /// Entries of presentBoxLog whose status is USED.
    /// </summary>
    private System.Collections.Generic.List<PresentBoxData> m_historyInfoList;

    /// <summary>
    /// Slide tweens for the header title and the return button, restarted on each enable.
    /// </summary>
    private TweenPosition m_titleTween;
    private TweenPosition m_returnTween;

    private RequestCtrl m_requestCtrl;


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

        m_titleTween = transform.SafeFind("Header/Title").GetSafeComponent<TweenPosition>();
        m_returnTween = transform.SafeFind("Header/ReturnBtn").GetSafeComponent<TweenPosition>();

        m_requestCtrl = transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();

        m_presentInfoList = new System.Collections.Generic.List<PresentBoxData>();
        m_historyInfoList = new System.Collections.Generic.List<PresentBoxData>();

        // Entries with any other status are left out of both lists. OnEnable does not filter
        // again, so the lists keep the entries UserStatus held at Awake.
        foreach (PresentBoxData info in UserStatus.GetInstance().presentBoxList)
        {
            if (info.status == PresentBoxData.STATUS.DEFAULT)
            {
                m_presentInfoList.Add(info);
            }
        }

        foreach (PresentBoxData info in UserStatus.GetInstance().presentBoxLog)
        {
            if (info.status == PresentBoxData.STATUS.USED)
            {
                m_historyInfoList.Add(info);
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
        // Maps cell i to entry i with no top offset. Unlike OnRenewCellInfo, this does not
        // reactivate or rename in-range cells.
        ArrayList cellList = m_scrollView.GetCellList();
        bool isDebugMsg = false;

        // maxIdx becomes the length of the list that m_infoMode selects.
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
            LoadScrollView.CellInfo cell = (LoadScrollView.CellInfo) cellList[i];

            // A short list hides every unused cell.
            if (i >= maxIdx)
            {
                cell.obj.SetActive(false);

                continue;
            }

            if (m_infoMode == INFO_MODE.PRESENT)
            {
                PresentBoxData presentData = m_presentInfoList[i];
                // Icon, name and count come from the entry's asset; message and creation date come
                // from the entry itself.
                AssetData.Asset info = presentData.asset;

                //画像の初期化.
                UITexture tex = cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
                // The small icon file is handed, with the cell's IconTex texture, to a new
                // TextureAssetCallBack.
                new TextureAssetCallBack(ref tex, info.fileIconS);

                //テキストの初期化.
                cell.label[3].text = DORVELIOCmnLib.GetInstance().GetNameFromLocalMaster(info.AssetType, info.assetId) + " x" + info.assetNum.ToString();
                // The label above shows the display name from the local master, looked up by asset
                // type and id, plus the count, such as " x5" after the name for assetNum 5. This
                // label shows the message and, on a second line, the creation date.
                cell.label[0].text = "獲得：" + presentData.message + "\n付与日時：" + presentData.createDate;
                // label[2] is emptied so no earlier text stays on a reused cell.
                cell.label[2].text = string.Empty;
            }
            else if (m_infoMode == INFO_MODE.HISTORY)
            {
                // Same fill as above, read from the history list.
                PresentBoxData presentData = m_historyInfoList[i];
                AssetData.Asset info = presentData.asset;

                //画像の初期化.
                UITexture tex = cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
                new TextureAssetCallBack(ref tex, info.fileIconS);

                //テキストの初期化.
				cell.label[3].text = DORVELIOCmnLib.GetInstance().GetNameFromLocalMaster(info.AssetType, info.assetId) + " x" + info.assetNum.ToString();
                cell.label[0].text = "獲得：" + presentData.message + "\n付与日時：" + presentData.createDate;
                cell.label[2].text = string.Empty;
            }
        }
    }

    //********************************
    //セルの再描画ハンドラ
    //********************************
    public void OnRenewCellInfo()
    {
        // Cell i shows entry topIdx + i; for example with topIdx 3 and 6 cells and 7 entries,
        // cells 0 to 3 show entries 3 to 6 and cells 4 and 5 are hidden.
        int toIdx = m_scrollView.GetTopIdx();
        ArrayList cellList = m_scrollView.GetCellList();
        bool isDebugMsg = false;

        // maxIdx bounds toIdx + i for the selected list.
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

            // Once toIdx + i reaches maxIdx, this cell and every later one are hidden, because the
            // sum only grows with i.
            if((toIdx + i) >= maxIdx)
            {
                cell.obj.SetActive(false);

                continue;
            }

            // A cell hidden on an earlier pass comes back when scrolling brings its entry into
            // range.
            cell.obj.SetActive(true);
            // The cell object is renamed to its entry index.
            cell.obj.name = (toIdx + i).ToString();


            if (m_infoMode == INFO_MODE.PRESENT)
            {
                PresentBoxData presentData = m_presentInfoList[(toIdx + i)];
                AssetData.Asset info = presentData.asset;

                //画像の初期化.
                UITexture tex = cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
                new TextureAssetCallBack(ref tex, info.fileIconS);

                //テキストの初期化.
				cell.label[3].text = DORVELIOCmnLib.GetInstance().GetNameFromLocalMaster(info.AssetType, info.assetId) + " x" + info.assetNum.ToString();
                cell.label[0].text = "獲得：" + presentData.message + "\n付与日時：" + presentData.createDate;
                cell.label[2].text = string.Empty;
            }
            else if (m_infoMode == INFO_MODE.HISTORY)
            {
                PresentBoxData presentData = m_historyInfoList[(toIdx + i)];
                AssetData.Asset info = presentData.asset;

                //画像の初期化.
                UITexture tex = cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
                new TextureAssetCallBack(ref tex, info.fileIconS);

                //テキストの初期化.
				cell.label[3].text = DORVELIOCmnLib.GetInstance().GetNameFromLocalMaster(info.AssetType, info.assetId) + " x" + info.assetNum.ToString();
                cell.label[0].text = "獲得：" + presentData.message + "\n付与日時：" + presentData.createDate;
                cell.label[2].text = string.Empty;
            }
        }
    }

    // Use this for initialization
    private void OnEnable()
    {
        // Each enable starts on PRESENT, whatever tab was last shown.
        m_infoMode = INFO_MODE.PRESENT;

        // Handlers are registered again on each enable, before Setting receives the count.
        m_scrollView.SetInitCallback(new EventDelegate.Callback(OnInitCellInfo));
        m_scrollView.SetRenewCallback(new EventDelegate.Callback(OnRenewCellInfo));

        m_scrollView.Setting(m_presentInfoList.Count);

        // Resetting first makes each enable replay the header slide from its start position.
        m_titleTween.ResetToBeginning();
        m_titleTween.PlayForward();

        m_returnTween.ResetToBeginning();
        m_returnTween.PlayForward();

        // The theater menu's colliders stay off while this screen is shown; OnClickReturn turns
        // them back on.
        TheaterComponent.GetInstance().menuCtrl.GetTheaterMenuMain().SetColliderEnable(false);
    }

	// Use this for initialization
	private void Start ()
    {
        // Only the present tab is switched, once.
        m_presentTab.Switch();
    }

    //********************************
    //戻るボタンを押した時の定義
    //********************************
    public void OnClickReturn()
    {
        // Returning from HISTORY flips both tabs and restores PRESENT.
        if (m_infoMode == INFO_MODE.HISTORY)
        {
            m_presentTab.Switch();
            m_historyTab.Switch();

            m_infoMode = INFO_MODE.PRESENT;
        }

        // Restores the colliders that OnEnable disabled before the mode change hands control back.
        TheaterComponent.GetInstance().menuCtrl.GetTheaterMenuMain().SetColliderEnable(true);

        TheaterComponent.GetInstance().menuCtrl.TheaterMode = MenuController.THEATER_MODE.RETURN_PRESENT;
    }

    //********************************
    //タブを押した時の定義
    //********************************
    public void OnClickTab()
    {
        // The tap sound plays even when the pressed tab is already active.
        MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_TAP);

        // Only buttons named PresentTab or HistoryTab change anything.
        string tabName = UIButton.current.name;

        if (tabName == "PresentTab")
        {
            // Pressing the active tab returns early, which keeps the tab pair and m_infoMode in
            // step.
            if (m_infoMode == INFO_MODE.PRESENT)
            {
                return;
            }

            m_presentTab.Switch();
            m_historyTab.Switch();

            m_infoMode = INFO_MODE.PRESENT;

            // The mode is set before Setting, so the cell handlers read the matching list.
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
