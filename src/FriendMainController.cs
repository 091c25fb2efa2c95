/*
 * Runs a three-tab friends screen (friend list, incoming requests, search) that shows lists held
 * in Singleton<UserStatus> through a scroll list and sends friend operations to the server through
 * RequestManager. Each request records its kind in m_connectStatus, and Update calls
 * ObserverConnect every frame; once no request is running and the dialog tween is idle,
 * ObserverConnect handles the result and may send the next request, so opening the screen chains
 * BASIC, then HAVE_LIST, then PENDING_LIST, then NONE. OnClickTabInternal is the one place that
 * rebuilds m_targetInfoList through SetTargetInfoList (copy, filter, sort) and calls Build on the
 * scroll view. Build leads to OnInitCellInfo, which fills each cell with UpdateFriendPanel and
 * UpdateFriendButton. Row buttons open a confirmation dialog through OpenCmnWindow, and
 * OnClickWindowButton turns the confirmed dialog type into a request, storing the target in
 * m_currentFriendData between the two clicks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// フレンドメイン画面コントローラー
/// </summary>
public class FriendMainController : MonoBehaviour
{
    // ---------------------------------------
    // enum

    /// <summary>
    /// 接続状況
    /// </summary>
    private enum ConnectStatus
    {
        /// <summary>
        /// なし
        /// </summary>
        NONE = 0,

        /// <summary>
        /// プレイヤー基本情報
        /// </summary>
        BASIC,

        /// <summary>
        /// フレンドリスト
        /// </summary>
        HAVE_LIST,

        /// <summary>
        /// オススメ検索
        /// </summary>
        AUTO_SEARCH_LIST,

        /// <summary>
        /// ID検索
        /// </summary>
        INPUT_ID_SEARCH_LIST,

        /// <summary>
        /// 名前検索
        /// </summary>
        INPUT_NAME_SEARCH_LIST,

        /// <summary>
        /// フレンドリストから削除
        /// </summary>
        HAVE_FRIEND_DELETE,

        /// <summary>
        /// フレンド申請
        /// </summary>
        REQUEST_FRIEND,

        /// <summary>
        /// 申請リスト
        /// </summary>
        PENDING_LIST,

        /// <summary>
        /// 申請承認
        /// </summary>
        PENDING_FRIEND_ACCEPT,

        /// <summary>
        /// 申請拒否
        /// </summary>
        PENDING_FRIEND_REJECT,
    }

    /// <summary>
    /// フレンド情報モード
    /// </summary>
    public enum INFO_MODE
    {
        /// <summary>
        /// 未設定
        /// </summary>
        NONE = -1,

        /// <summary>
        /// フレンドリスト
        /// </summary>
        HAVE = 0,

        /// <summary>
        /// 申請来てるリスト
        /// </summary>
        PENDING,

        /// <summary>
        /// さがすリスト
        /// </summary>
        SEARCH,

        /// <summary>
        /// 最大
        /// </summary>
        MAX
    }

    // ---------------------------------------
    // private

    /// <summary>
    /// モード文字列用
    /// </summary>
    private readonly string[] MODE_STRING =
    {
        "TabHave",          // フレンドリスト
        "TabPending",       // 申請
        "TabSearch",        // さがす
    };

    /// <summary>
    /// ソート文字列リスト
    /// </summary>
    private readonly List<List<string>> SortTextList = new List<List<string>>()
    {
        // フレンドリスト
        new List<string>() 
        {
            "最終ログイン",
            "Rank",
            "パフォーマンス",
            "タフネス"
        },
        // 申請リスト
        new List<string>() 
        {
            "申請日時",
            "Rank",
            "パフォーマンス",
            "タフネス"
        },
        // オススメリスト             
        new List<string>() 
        {
            "最終ログイン",
            "Rank",
            "パフォーマンス",
            "タフネス"
        },
    };

    /// <summary>
    /// ソート対象index
    /// </summary>
    private int[] m_sortIndexList = new int[(int)INFO_MODE.MAX];

    /// <summary>
    /// 検索用：id/名前
    /// </summary>
    private UIInput m_searchInput;

    /// <summary>
    /// パネル：情報
    /// </summary>
    private Transform m_infoPanel;

    /// <summary>
    /// パネル：さがす
    /// </summary>
    private Transform m_searchPanel;

    /// <summary>
    /// パネル：検索結果
    /// </summary>
    private Transform m_resultPanel;

    /// <summary>
    /// フレンド数
    /// </summary>
    private UILabel m_friendNumLabel;

    /// <summary>
    /// 申請数
    /// </summary>
    private UILabel m_pendingNumLabel;

    /// <summary>
    /// タイトル表記用
    /// </summary>
    private UISprite m_titleLabelOption;

    /// <summary>
    /// ボタン：戻る
    /// </summary>
    private UIButtonCustom m_returnButton;
    /// <summary>
    /// ボタン：戻る
    /// </summary>
    public UIButtonCustom ReturnButton
    {
        // Looks up Header/ReturnBtn on first access and caches it, so later reads skip the Find.
        get
        {
            if (m_returnButton == null)
            {
                m_returnButton = transform.Find("Header/ReturnBtn").GetComponent<UIButtonCustom>();
            }
            return m_returnButton;
        }
    }

    /// <summary>
    /// 情報モード
    /// </summary>
    private INFO_MODE m_infoMode = INFO_MODE.NONE;

    /// <summary>
    /// タブ切替ボタン
    /// </summary>
    private TabSwitchAction[] m_tabList = new TabSwitchAction[(int)INFO_MODE.MAX];

    /// <summary>
    /// スクロールビュー
    /// </summary>
    private ScrollListBuilder m_scrollView;

    /// <summary>
    /// コモンウィンドウ
    /// </summary>
    private Transform m_cmnWindow;

    /// <summary>
    /// ウィンドウ拡縮トゥイーン
    /// </summary>
    private TweenScale m_windowScale;

    /// <summary>
    /// 対象情報リスト
    /// </summary>
    private ArrayList m_targetInfoList = new ArrayList();

    /// <summary>
    /// リセットフラグ
    /// </summary>
    private bool m_isReset = true;

    /// <summary>
    /// 未接続ガードマスク
    /// </summary>
    private GameObject m_guardMask;

    /// <summary>
    /// 接続状況
    /// </summary>
    private ConnectStatus m_connectStatus = ConnectStatus.NONE;

    /// <summary>
    /// タブバッジ：フレンド
    /// </summary>
    private GameObject m_tabBadgeByHave;

    /// <summary>
    /// タブバッジ：申請
    /// </summary>
    private GameObject m_tabBadgeByPending;

    /// <summary>
    /// 現在の対象フレンド
    /// </summary>
    private PlayerData.Friend m_currentFriendData;

    /// <summary>
    /// 最大申請数
    /// </summary>
    public static int PendingMaxNum
    {
        get 
        {
            // Fixed cap used only as the denominator of the pending count label in
            // OnClickTabInternal, for example "3 / 50"; nothing in this class enforces it.
            return 50;
        }
    }

    /// <summary>
    /// ソートパネル制御
    /// </summary>
    private SortPanelController m_sortPanel;

    /// <summary>
    /// メニュー共通
    /// </summary>
    private MenuCommonDisp m_menuDisp;

    /// <summary>
    /// 新規フレンドリスト
    /// </summary>
    private List<ulong> m_newFriendList = new List<ulong>();

    /// <summary>
    /// コモンウィンドウ最大数
    /// (※画像切り替え用で使用)
    /// </summary>
    public enum CmnWindowType
    {
        /// <summary>
        /// Initial value of m_currentWindowType; with NONE, OnClickWindowButton sends no request
        /// and only closes the window, and OpenCmnWindowSP leaves it on the one-button layout.
        /// </summary>
        NONE = 0,

        /// <summary>
        /// フレンド申請
        /// </summary>
        REQUEST_FRIEND,
        /// <summary>
        /// Result windows for a friend request; ObserverConnect picks one of these from the first
        /// entry of orderFriendReq.
        /// </summary>
        REQUEST_FRIEND_OK,
        REQUEST_FRIEND_NG_OVER_BY_FRIEND,
        REQUEST_FRIEND_NG_OVER_BY_SELF,
        REQUEST_FRIEND_NG_REQUESTED,
        REQUEST_FRIEND_NG_ALREADY,
        REQUEST_FRIEND_NG_OTHER,

        /// <summary>
        /// フレンド申請承認
        /// </summary>
        PENDING_FRIEND_ACCEPT,
        /// <summary>
        /// Result windows for accepting a request, chosen in ObserverConnect from the first entry
        /// of orderFriendAdmit, or NG_OTHER when that list is null.
        /// </summary>
        PENDING_FRIEND_ACCEPT_OK,
        PENDING_FRIEND_ACCEPT_NG_OVER_BY_FRIEND,
        PENDING_FRIEND_ACCEPT_NG_OVER_BY_SELF,
        PENDING_FRIEND_ACCEPT_NG_ALREADY,
        PENDING_FRIEND_ACCEPT_NG_OTHER,

        /// <summary>
        /// フレンド申請拒否
        /// </summary>
        PENDING_FRIEND_REJECT,
        PENDING_FRIEND_REJECT_OK,
        /// <summary>
        /// The reject-all types carry no single friend; their dialog text does not use the friend's
        /// name.
        /// </summary>
        PENDING_ALL_FRIEND_REJECT,
        PENDING_ALL_FRIEND_REJECT_OK,

        /// <summary>
        /// フレンドリストから削除
        /// </summary>
        HAVE_FRIEND_DELETE,
        /// <summary>
        /// Result windows for removing a friend; only the DELETE_OVER server result maps to the
        /// limit window, and every other result shows the success text.
        /// </summary>
        HAVE_FRIEND_DELETE_OK,
        HAVE_FRIEND_DELETE_NG_OVER_LIMIT,
    };

    /// <summary>
    /// 現在のウィンドウ
    /// </summary>
    private CmnWindowType m_currentWindowType = CmnWindowType.NONE;

    /// <summary>
    /// 状況更新できるかのフラグ
    /// </summary>
    private bool IsUpdateEnable
    {
        get
        {
            // True when the scroll view is hidden, or shown and already initialised; tab switches,
            // sorting and the sort panel's collision all wait on it, so the list is never rebuilt
            // while it is still building.
            return !m_scrollView.gameObject.activeInHierarchy || m_scrollView.IsInit;
        }
    }

    // ---------------------------------------
    // MonoBehaviour

    /// <summary>
    /// 起動時の初期化処理
    /// </summary>
    private void Awake ()
    {
        // メニュー
        m_menuDisp = GameObject.Find("MenuCommonDisp").transform.GetSafeComponent<MenuCommonDisp>();

        // ソートパネル
        m_sortPanel = transform.Find("SortPanel").GetComponent<SortPanelController>();

        // フレンドパネル
        m_infoPanel = transform.SafeFind("InfoPanel");

        // さがすパネル
        m_searchPanel = transform.SafeFind("SearchPanel");

        // 検索結果パネル
        m_resultPanel = transform.SafeFind("ResultPanel");

        // スクロールビュー
        m_scrollView = m_infoPanel.SafeFind("ScrollListBuilder/ScrollListBuilderBase").transform.GetSafeComponent<ScrollListBuilder>();
        // Every later Build call fills its cells through OnInitCellInfo, so the cell contents
        // depend on m_infoMode and m_targetInfoList at the moment Build runs.
        m_scrollView.SetCellSettingInitDelegate(OnInitCellInfo);

        // ウィンドウ
        m_cmnWindow = transform.SafeFind("CmnWindowPanel");
        // This is the same BaseSprite TweenScale that OpenCmnWindowSP plays forward;
        // ObserverConnect checks its enabled flag so server results are not handled while the
        // dialog is opening or closing.
        m_windowScale = m_cmnWindow.SafeFind("BaseSprite").transform.GetSafeComponent<TweenScale>();

        // ヘッダー
        m_friendNumLabel = transform.SafeFind("Header/HaveBaseSprite/NumLabel").GetSafeComponent<UILabel>();
        m_pendingNumLabel = transform.SafeFind("Header/PendingBaseSprite/NumLabel").GetSafeComponent<UILabel>();

        // Both header count displays stay hidden until the first OnClickTabInternal turns on the
        // ones that fit the chosen mode.
        m_friendNumLabel.transform.parent.gameObject.SetActive(false);
        m_pendingNumLabel.transform.parent.gameObject.SetActive(false);

        // タイトルオプションスプライト
        m_titleLabelOption = m_menuDisp.transform.FindChild("LeftAnchor/TitleFrameBase/TitleFrameBaseSub").transform.GetSafeComponent<UISprite>();
        // The sub-sprite of the shared title frame is shown here; OnClickTabInternal sets its
        // width to 240 for the pending tab and 130 for the others.
        m_titleLabelOption.gameObject.SetActive(true);

        // 検索入力パネル
        m_searchInput = m_searchPanel.FindChild("BaseSprite/SearchInputPanel/TextInput/Input").GetComponent<UIInput>();

        // モードボタンリスト
        for (int i = 0; i < (int)INFO_MODE.MAX; ++i)
        {
            // Tab i is found by MODE_STRING[i], so the order of MODE_STRING must match INFO_MODE
            // (HAVE = 0, PENDING = 1, SEARCH = 2), and its three entries cover every index below
            // MAX.
            m_tabList[i] = transform.SafeFind(MODE_STRING[i]).transform.GetSafeComponent<TabSwitchAction>();
        }
        // The New badges are the "Badge" children of the friend and pending tabs; UpdateBadgeHave,
        // ObserverConnect and OnClickTabInternal switch them on and off.
        m_tabBadgeByHave = m_tabList[(int)INFO_MODE.HAVE].transform.FindChild("Badge").gameObject;
        m_tabBadgeByPending = m_tabList[(int)INFO_MODE.PENDING].transform.FindChild("Badge").gameObject;

        // ガードマスク
        m_guardMask = transform.parent.FindChild("GuardMask").gameObject;
    }

    /// <summary>
    /// セルの初期化処理
    /// </summary>
    /// <returns></returns>
    private bool OnInitCellInfo( List<ScrollListBuilderObject> cellList_ )
    {
        // For each new cell, adds a button component, fills the panel and its buttons for the
        // current mode, and wires LeftBtn, RightBtn and SubButton to OnClickFriendButton, which
        // tells them apart by UIButtonCustom.current.name.
        foreach (var obj in cellList_)
        {
            // ボタンコンポーネント追加
            obj.Contents.AppendComponent<UIButtonCustom>();
            // オブジェクト初期化
            UpdateFriendPanel(obj.Contents, obj.ContentsNo);
            // Which buttons a cell shows depends on m_infoMode when Build runs, so any mode change
            // must rebuild the list, as OnClickTabInternal does.
            UpdateFriendButton(obj.Contents, obj.ContentsNo);
            // フレンドボタン
            obj.AttachOnClickDelegate(
                obj.Contents.AccessComponent<UIButtonCustom>("LeftBtn").onClick,
                OnClickFriendButton);
            // フレンドボタン
            obj.AttachOnClickDelegate(
                obj.Contents.AccessComponent<UIButtonCustom>("RightBtn").onClick,
                OnClickFriendButton);
            // フレンドボタン
            obj.AttachOnClickDelegate(
                obj.Contents.AccessComponent<UIButtonCustom>("SubButton").onClick,
                OnClickFriendButton);
        }
        // Always reports success to the scroll builder.
        return true;
    }


    /// <summary>
    /// 活動開始
    /// </summary>
    private void OnEnable()
    {
        // When the flag is set, starts the load chain by requesting basic player data;
        // ObserverConnect carries on with the friend list and the pending list once each request
        // finishes.
        if (m_isReset)
        {
            // 通信
            RequestManager.GetInstance().RequestPlayerBasic(false, true, true);
            // Any status other than NONE makes Update show the guard mask until the chain ends.
            m_connectStatus = ConnectStatus.BASIC;
            // データ初期化
            Singleton<UserStatus>.GetInstance().findFriends = null;
            // パネル
            m_infoPanel.gameObject.SetActive(false);
            // 未接続ガードマスク活効化
            Singleton<DorviTra>.GetInstance().Update();
        }
        // The flag is set back to true after every enable, so each later enable reloads from the
        // server in the same way.
        m_isReset = true;
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    private void Start ()
    {
        // 情報モードを初期化
        m_infoMode = INFO_MODE.NONE;
        // Builds the scroll view with whatever m_targetInfoList holds at this point, but only if
        // the builder is already initialised.
        if (m_scrollView.IsInit)
        {
            m_scrollView.Build(m_targetInfoList.Count);
        }
        // さがすパネルを非表示
        m_searchPanel.gameObject.SetActive(false);
        // 検索結果パネルを非表示
        m_resultPanel.gameObject.SetActive(false);
        // メニュー
        m_menuDisp.Init(false, true, true, true);
        // The EP and TP parts of the shared header are turned off for this screen.
        m_menuDisp.SetHeaderEpDisp(false);
        m_menuDisp.SetHeaderTpDisp(false);
        // タイトルを設定
        m_menuDisp.InitTitle(true, "フレンド", true);
    }

    /// <summary>
    /// フレーム更新
    /// </summary>
    private void Update ()
    {
        // 更新可能判別
        m_sortPanel.collisionEnable = IsUpdateEnable;
        // ガードマスク
        m_guardMask.gameObject.SetActive(m_connectStatus != ConnectStatus.NONE);
        // 未接続ガードマスク活効化
        Singleton<DorviTra>.GetInstance().Update();
        // 監視用
        ObserverConnect();
    }

    // ---------------------------------------
    // public

    /// <summary>
    /// フレンドパネルにメッセージ表記
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    static public string MessageConvert(string message)
    {
        // Cuts the message at its first line feed, then to at most 13 characters, and adds an
        // ellipsis if either cut happened: "Hello\nWorld" gives "Hello…", a 20-character single
        // line gives its first 13 characters plus "…", and "Hi" comes back unchanged. A null
        // message throws at IndexOf.
        string strMessage = message;
        bool isConvert = false;
        int indexLF = strMessage.IndexOf("\n");
        if (indexLF != -1)
        {
            strMessage = strMessage.Substring(0, indexLF);
            isConvert = true;
        }
        // The length check runs on what is left after the line-feed cut, so a short first line
        // followed by more lines still gets the ellipsis from the first cut.
        if (strMessage.Length > 13)
        {
            strMessage = strMessage.Substring(0, 13);
            isConvert = true;
        }
        if (isConvert)
        {
            strMessage += "…";
        }
        return strMessage;
    }

    /// <summary>
    /// フレンドパネル情報セット
    /// </summary>
    /// <param name="panel"></param>
    private void UpdateFriendPanel( SystemCtrlObject panel, int infoIndex )
    {
        // In pending mode cell 0 holds no data and cell n shows entry n - 1; cell 0 is mapped to
        // Count, which is out of range and gives the empty frame. With 3 requests, Build makes
        // cells 0 to 4: cell 0 maps to 3 (empty), cells 1 to 3 map to entries 0 to 2, and cell 4
        // maps to 3 (empty).
        if (m_infoMode == INFO_MODE.PENDING)
        {
            // 0が表示無しオブジェクトの為
            infoIndex = (infoIndex <= 0) ? m_targetInfoList.Count : infoIndex - 1;
        }

        // An out-of-range index gives null and the sub frame, which is how the extra trailing
        // cells that OnClickTabInternal adds in pending and search modes show up.
        PlayerData.Friend targetInfo = (infoIndex < m_targetInfoList.Count) ? m_targetInfoList[infoIndex] as PlayerData.Friend : null;
        if (targetInfo != null)
        {
            // 表示モード切替
            panel.SetActiveObject<UISprite>("InfoFrameMain", true);
            panel.SetActiveObject<UISprite>("InfoFrameSub", false);
            // New表記切替
            panel.SetActiveObject<UISprite>("SpriteNew", m_infoMode == INFO_MODE.HAVE && m_newFriendList.Contains(targetInfo.id));
            // ランク
            panel.ChangeLabel("RankLabel", "Rank:" + targetInfo.level.ToString());
            // 名前
            if (targetInfo.name == null)
            {
                panel.ChangeLabel("TitleLabel", "NULL@ID" + targetInfo.id.ToString());
            }
            else
            {
                panel.ChangeLabel("TitleLabel", targetInfo.name.ToString());
            }
            // ステータスメッセージ
            string strMessage = MessageConvert(targetInfo.message);
            panel.ChangeLabel("DetailLabel", strMessage);
            // リーダーカード表記
            panel.ChangeSprite(
                "SpriteMainCharaPanel",
                MusicalGameUtill.ElementType2FriendSprName(targetInfo.leaderCardDataForDebug.attribute),
                false);
            // The icon texture loads through a callback, and OnFinishedLoadTex hides the loading
            // icon when it is done.
            panel.ChangeTexture(
                "SpriteMainCharaIcon",
                targetInfo.leaderCardDataForDebug.fileIconS,
                OnFinishedLoadTex);
            panel.ChangeLabel(
                "LabelMainCharaLevel",
                targetInfo.leaderCardDataForDebug.levelNum.ToString());

            // ソート表記
            switch (SortTextList[(int)m_infoMode][m_sortIndexList[(int)m_infoMode]])
            {
                // The bottom label follows the active sort key of the current mode, so changing
                // the sort also changes what each row shows here.
                case "最終ログイン":
                    string strElapTime0 = string.Empty;
                    Utility.GetElapTime(targetInfo.time, out strElapTime0);
                    panel.ChangeLabel(
                        "RimitLabel",
                        "最終ログイン：" + strElapTime0 + "前");
                    break;

                // Used by the pending list, whose first sort key is the request time
                // (statUpdateTime) instead of the last login.
                case "申請日時":
                    string strElapTime1 = string.Empty;
                    Utility.GetElapTime(targetInfo.statUpdateTime, out strElapTime1);
                    panel.ChangeLabel(
                        "RimitLabel",
                        "申請日時：" + strElapTime1 + "前");
                    break;

                // Rank is already shown in RankLabel, so under the Rank sort this label shows the
                // request time on the pending tab and the last login on the other tabs.
                case "Rank":
                    if (m_infoMode == INFO_MODE.PENDING)
                    {
                        string strElapTime2 = string.Empty;
                        Utility.GetElapTime(targetInfo.statUpdateTime, out strElapTime2);
                        panel.ChangeLabel(
                            "RimitLabel",
                            "申請日時：" + strElapTime2 + "前");
                    }
                    else
                    {
                        string strElapTime2 = string.Empty;
                        Utility.GetElapTime(targetInfo.time, out strElapTime2);
                        panel.ChangeLabel(
                            "RimitLabel",
                            "最終ログイン：" + strElapTime2 + "前");
                    }
                    break;

                // The performance and toughness values come from leaderCardDataForDebug, the same
                // field that SetTargetInfoList sorts on for these keys.
                case "パフォーマンス":
                    panel.ChangeLabel(
                        "RimitLabel",
                        "パフォーマンス：" + targetInfo.leaderCardDataForDebug.performance.ToString());
                    break;

                case "タフネス":
                    panel.ChangeLabel(
                        "RimitLabel",
                        "タフネス：" + targetInfo.leaderCardDataForDebug.toughness.ToString());
                    break;
            }
        }
        else
        {
            // Cells without data show only the sub frame and hide the main one.
            panel.SetActiveObject<UISprite>("InfoFrameMain", false);
            panel.SetActiveObject<UISprite>("InfoFrameSub", true);
        }
    }

    /// <summary>
    /// フレンドボタンオブジェクト操作
    /// </summary>
    /// <param name="panel"></param>
    private void UpdateFriendButton( SystemCtrlObject panel, int infoIndex )
    {
        // Friend rows get one red release button; search rows get a blue request button and a
        // re-search SubButton; pending rows get red reject and blue accept buttons, plus a
        // SubButton that depends on the cell index.
        switch (m_infoMode)
        {
            case INFO_MODE.HAVE:
                panel.SetActiveObject<UIButtonCustom>("LeftBtn", false);
                panel.SetActiveObject<UIButtonCustom>("RightBtn", true);
                panel.ChangeSprite("RightButtonImage", "cmn_win_button_red", false);
                panel.ChangeLabel("RightButtonLabel", "解除");
                break;
            case INFO_MODE.SEARCH:
                panel.SetActiveObject<UIButtonCustom>("LeftBtn", false);
                panel.SetActiveObject<UIButtonCustom>("RightBtn", true);
                panel.ChangeSprite("RightButtonImage", "cmn_win_button_blue", false);
                panel.ChangeLabel("RightButtonLabel", "申請");
                panel.SetActiveObject<UIButtonCustom>("SubButton", true);
                panel.SetActiveObject<UISprite>("SubPanel", false);
                panel.ChangeSprite("SubButtonImage", "cmn_win_button_blue", false);
                panel.ChangeLabel("SubButtonLabel", "再検索");
                break;
            case INFO_MODE.PENDING:
                panel.SetActiveObject<UIButtonCustom>("LeftBtn", true);
                panel.ChangeSprite("LeftButtonImage", "cmn_win_button_red", false);
                panel.ChangeLabel("LeftButtonLabel", "拒否");
                panel.SetActiveObject<UIButtonCustom>("RightBtn", true);
                panel.ChangeSprite("RightButtonImage", "cmn_win_button_blue", false);
                panel.ChangeLabel("RightButtonLabel", "承認");
                // The SubButton labelled reject-all appears on every cell except cell 0, the
                // non-data cell, which shows SubPanel instead.
                if (infoIndex != 0)
                {
                    panel.SetActiveObject<UIButtonCustom>("SubButton", true);
                    panel.SetActiveObject<UISprite>("SubPanel", false);
                    panel.ChangeSprite("SubButtonImage", "cmn_win_button_red", false);
                    panel.ChangeLabel("SubButtonLabel", "すべて拒否");
                }
                else
                {
                    panel.SetActiveObject<UIButtonCustom>("SubButton", false);
                    panel.SetActiveObject<UISprite>("SubPanel", true);
                }
                break;
        }
    }

    /// <summary>
    /// テクスチャロード完了時処理
    /// </summary>
    /// <param name="tex"></param>
    public void OnFinishedLoadTex( UITexture tex_ )
    {
        // Called when a row icon texture finishes loading; it hides the LoadingIcon child under
        // that texture.
        tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
    }

    /// <summary>
    /// #1105 フレンド未登録時表示
    /// 検索結果パネルを更新
    /// </summary>
    private void UpdateResultPanel( ref Transform panel )
    {
        // Fills the empty-state panel for the current mode: an empty friend list offers a
        // recommended search through CenterButton, an empty pending list hides the button, and an
        // empty search offers a re-search. OnClickResultButton handles the button press.
        Transform middleButton  = panel.transform.SafeFind("CenterButton");
        UILabel   buttonLabel   = middleButton.SafeFind("ButtonImage/ButtonLabel").GetSafeComponent<UILabel>();
        UILabel   resultLabel   = panel.transform.SafeFind("BaseSprite/ResultLabel").GetSafeComponent<UILabel>();

        switch (m_infoMode)
        {
            case INFO_MODE.HAVE:
                middleButton.gameObject.SetActive(true);
                buttonLabel.text = "オススメ検索";
                resultLabel.text = "フレンドがいません。\nオススメ検索で探してフレンド申請を送ろう！";
                break;

            case INFO_MODE.PENDING:
                middleButton.gameObject.SetActive(false);
                resultLabel.text = "フレンド申請はきていません。";
                break;

            case INFO_MODE.SEARCH:
                middleButton.gameObject.SetActive(true);
                buttonLabel.text = "再検索";
                resultLabel.text = "条件に合うユーザーがいませんでした。\n条件を変えて検索してください。";
                break;
        }
    }

    /// <summary>
    /// サーバ参照データ有効状態
    /// </summary>
    private bool IsEnableByFindFriends
    {
        get
        {
            // True only when findFriends is not null, has at least one entry, and its first entry
            // has a non-zero id; ObserverConnect and the search tab both use this to tell valid
            // results from none.
            return Singleton<UserStatus>.GetInstance().findFriends != null &&
                   Singleton<UserStatus>.GetInstance().findFriends.Count > 0 &&
                   Singleton<UserStatus>.GetInstance().findFriends[0].id != 0;
        }
    }

    /// <summary>
    /// サーバ通信の監視
    /// </summary>
    private void ObserverConnect()
    {
        // ウィンドウ開閉時は処理を行わない
        // 通信が完了してない時は処理を行わない
        if (!m_windowScale.enabled &&
            !RequestManager.GetInstance().GetIsRequesting(false))
        {
            // ビルドフラグ
            bool isInitHaveList = false;
            // These flags collect which badges the handled result should refresh; the badges are
            // updated once, after the switch.
            bool isUpdateBadgeHave = false;
            bool isInitPendingList = false;
            bool isUpdateBadgePending = false;

            // Each case handles the finished request named by m_connectStatus; most cases set it
            // back to NONE, but the load chain and the ID-search fallback move it on to the next
            // request.
            switch (m_connectStatus)
            {
                // 検索リスト
                case ConnectStatus.AUTO_SEARCH_LIST:
                // Recommended and name searches always go on to show the search tab, even with no
                // results; only an ID search with no valid result falls through to a name search.
                case ConnectStatus.INPUT_ID_SEARCH_LIST:
                case ConnectStatus.INPUT_NAME_SEARCH_LIST:
                    // オススメ検索＋有効データか、さがす[ID検索]失敗
                    if (IsEnableByFindFriends || m_connectStatus != ConnectStatus.INPUT_ID_SEARCH_LIST)
                    {
                        // #910 さがすリストから自分自身のIDを除去する (v1.12.0)
                        ulong myUid = (ulong)Singleton<UserStatus>.GetInstance().playerBasic.id;

                        // Removes any entry whose id equals the player's own id, converted to
                        // ulong, so the player never appears in their own search results.
                        Singleton<UserStatus>.GetInstance().findFriends.RemoveAll((item) => { return item.id == myUid; });

                        // Shows the results by rebuilding the search tab from findFriends, then
                        // ends the search state.
                        OnClickTabInternal(INFO_MODE.SEARCH);
                        m_connectStatus = ConnectStatus.NONE;
                    }
                    else
                    {
                        // さがす[ID検索]失敗、名前検索開始
                        RequestManager.GetInstance().RequestFindFriendsByName(m_searchInput.value, 0, 20, false, true, true);
                        // Retries with a name search using the same input text, fetching up to 20
                        // from offset 0. For example, input "abc" that matches no public id
                        // becomes a name search for "abc", and the next finished request lands in
                        // the name-search case.
                        m_connectStatus = ConnectStatus.INPUT_NAME_SEARCH_LIST;
                    }
                    break;

                // プレイヤー基本情報
                case ConnectStatus.BASIC:
                    // Once basic data is loaded, requests the friend list and moves the chain to
                    // HAVE_LIST; the player's own public id is also written onto the search panel.
                    RequestManager.GetInstance().RequestPlayerFriends(true, true, true, true); // #1192 [フレンド]申請タブが更新されていない
                    m_connectStatus = ConnectStatus.HAVE_LIST;
                    m_searchPanel.SafeFind("BaseSprite/PublicIdPanel/DispIdSprite/PublicIdLabel").GetSafeComponent<UILabel>().text
                        = Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString();
                    break;

                // フレンド申請
                case ConnectStatus.REQUEST_FRIEND:
                    // On success, the requested player is removed from the search results. If that
                    // empties the list, it is set to null so the search tab returns to the input
                    // panel rather than the "no users" panel.
                    if (Singleton<UserStatus>.GetInstance().orderFriendReq != null)
                    {
                        Debug.Log(Singleton<UserStatus>.GetInstance().orderFriendReq[0]);
                        switch (Singleton<UserStatus>.GetInstance().orderFriendReq[0])
                        {
                            case OrderData.FRIEND_RESULT.SUCCESS:
                                OpenCmnWindow(CmnWindowType.REQUEST_FRIEND_OK);
                                Singleton<UserStatus>.GetInstance().findFriends.Remove(m_currentFriendData);
                                if (Singleton<UserStatus>.GetInstance().findFriends.Count == 0)
                                {
                                    Singleton<UserStatus>.GetInstance().findFriends = null;
                                }
                                OnClickTabInternal(INFO_MODE.SEARCH);
                                break;
                            case OrderData.FRIEND_RESULT.OVER_BY_SELF:
                                OpenCmnWindow(CmnWindowType.REQUEST_FRIEND_NG_OVER_BY_SELF);
                                break;
                            case OrderData.FRIEND_RESULT.OVER_BY_FRIEND:
                                OpenCmnWindow(CmnWindowType.REQUEST_FRIEND_NG_OVER_BY_FRIEND);
                                break;
                            case OrderData.FRIEND_RESULT.REQUESTED:
                                OpenCmnWindow(CmnWindowType.REQUEST_FRIEND_NG_REQUESTED);
                                break;
                            case OrderData.FRIEND_RESULT.ALREADY:
                                OpenCmnWindow(CmnWindowType.REQUEST_FRIEND_NG_ALREADY);
                                break;
                            default:
                                OpenCmnWindow(CmnWindowType.REQUEST_FRIEND_NG_OTHER);
                                break;
                        }
                    }
                    else
                    {
                        // A null result list is reported as an unspecified failure.
                        OpenCmnWindow(CmnWindowType.REQUEST_FRIEND_NG_OTHER);
                    }
                    // Every path of a friend request ends the connection state here.
                    m_connectStatus = ConnectStatus.NONE;
                    break;

                // フレンドリスト
                case ConnectStatus.HAVE_LIST:
                    // The friend list has arrived: the friend badge is marked for refresh, and the
                    // chain goes on to request incoming requests.
                    isInitHaveList = true;
                    m_connectStatus = ConnectStatus.PENDING_LIST;
                    RequestManager.GetInstance().RequestPlayerAcceptFriends(true, true, true, true);
                    break;

                // 申請リスト
                case ConnectStatus.PENDING_LIST:
                    // Last step of the load chain: the badge is refreshed and the tab saved in
                    // EtcMenuData.currentModeByFriend is opened.
                    isInitPendingList = true;
                    m_connectStatus = ConnectStatus.NONE;
                    OnClickTabInternal(Singleton<EtcMenuData>.GetInstance().currentModeByFriend);
                    break;

                // フレンド申請承認
                case ConnectStatus.PENDING_FRIEND_ACCEPT:
                    // The result is taken from the first entry of orderFriendAdmit and stays NO
                    // when that list is null, which falls to the default failure window. Success
                    // and ALREADY both remove the request from the local pending list, and success
                    // also re-checks the friend badge.
                    m_connectStatus = ConnectStatus.NONE;
                    OrderData.FRIEND_RESULT result = OrderData.FRIEND_RESULT.NO;
                    if (Singleton<UserStatus>.GetInstance().orderFriendAdmit != null)
                    {
                        result = Singleton<UserStatus>.GetInstance().orderFriendAdmit[0];
                    }
                    bool isRemove = false;
                    switch (result)
                    {
                        case OrderData.FRIEND_RESULT.SUCCESS:
                            isInitHaveList = true;
                            isUpdateBadgePending = true;
                            isRemove = true;
                            OpenCmnWindow(CmnWindowType.PENDING_FRIEND_ACCEPT_OK);
                            break;
                        case OrderData.FRIEND_RESULT.OVER_BY_SELF:
                            OpenCmnWindow(CmnWindowType.PENDING_FRIEND_ACCEPT_NG_OVER_BY_SELF);
                            break;
                        case OrderData.FRIEND_RESULT.OVER_BY_FRIEND:
                            OpenCmnWindow(CmnWindowType.PENDING_FRIEND_ACCEPT_NG_OVER_BY_FRIEND);
                            break;
                        case OrderData.FRIEND_RESULT.ALREADY:
                            isRemove = true;
                            OpenCmnWindow(CmnWindowType.PENDING_FRIEND_ACCEPT_NG_ALREADY);
                            break;
                        default:
                            OpenCmnWindow(CmnWindowType.PENDING_FRIEND_ACCEPT_NG_OTHER);
                            break;
                    }
                    if (isRemove)
                    {
                        Singleton<UserStatus>.GetInstance().playerAcceptFriends.Remove(m_currentFriendData);
                    }
                    // Rebuilds the pending tab so that a removed request disappears from the list
                    // and from the count label.
                    OnClickTabInternal(INFO_MODE.PENDING);
                    break;

                // フレンド申請拒否
                case ConnectStatus.PENDING_FRIEND_REJECT:
                    // A non-null current friend removes just that request from the local pending
                    // list; a null one clears the whole list. The pending tab is rebuilt before
                    // the result window opens.
                    m_connectStatus = ConnectStatus.NONE;
                    isUpdateBadgePending = true;
                    if (m_currentFriendData != null)
                    {
                        Singleton<UserStatus>.GetInstance().playerAcceptFriends.Remove(m_currentFriendData);
                        OnClickTabInternal(INFO_MODE.PENDING);
                        OpenCmnWindow(CmnWindowType.PENDING_FRIEND_REJECT_OK);
                    }
                    else
                    {
                        Singleton<UserStatus>.GetInstance().playerAcceptFriends.Clear();
                        OnClickTabInternal(INFO_MODE.PENDING);
                        OpenCmnWindow(CmnWindowType.PENDING_ALL_FRIEND_REJECT_OK);
                    }
                    break;

                // フレンドリストから削除
                case ConnectStatus.HAVE_FRIEND_DELETE:
                    // After a removal the friend tab is rebuilt from playerFriends, and the badge
                    // can only be turned off. Only DELETE_OVER shows the daily-limit window; every
                    // other result shows the success window.
                    isUpdateBadgeHave = true;
                    m_connectStatus = ConnectStatus.NONE;
                    OnClickTabInternal(INFO_MODE.HAVE);
                    Debug.Log(Singleton<UserStatus>.GetInstance().orderFriendDel[0]);
                    switch (Singleton<UserStatus>.GetInstance().orderFriendDel[0])
                    {
                        case OrderData.FRIEND_RESULT.DELETE_OVER:
                            OpenCmnWindow(CmnWindowType.HAVE_FRIEND_DELETE_NG_OVER_LIMIT);
                            break;
                        default:
                            OpenCmnWindow(CmnWindowType.HAVE_FRIEND_DELETE_OK);
                            break;
                    }
                    break;
            }

            // フレンドバッジ更新
            if (isInitHaveList || isUpdateBadgeHave)
            {
                // After a list load the badge is set on or off to match; after a removal
                // (isOffOnly) it can only be turned off.
                UpdateBadgeHave(isUpdateBadgeHave);
            }

            // 申請バッジ更新
            if (isInitPendingList || isUpdateBadgePending)
            {
                // The same rule applies to the pending badge: it is on if any incoming request is
                // still flagged isNew.
                bool isExist = false;
                var list = Singleton<UserStatus>.GetInstance().playerAcceptFriends;
                if (list != null &&
                    list.FindIndex(item => item.isNew) >= 0)
                {
                    isExist = true;
                }

                // After an accept or reject, the badge is only turned off. If other new requests
                // remain, isExist is true and the badge is left as it is; on a list load it is set
                // to isExist either way.
                if (!isUpdateBadgePending ||
                    !isExist)
                {
                    m_tabBadgeByPending.SetActive(isExist);
                }
            }
        }
    }

    /// <summary>
    /// フレンドバッジ更新
    /// </summary>
    /// <param name="isOffOnly"></param>
    private void UpdateBadgeHave( bool isOffOnly )
    {
        // Friends flagged isNew have their ids added to m_newFriendList, which lasts as long as
        // this component, so their New mark and badge stay even after the server stops flagging
        // them. Contains is checked first, so no id is added twice.
        bool isExist = false;
        var list = Singleton<UserStatus>.GetInstance().playerFriends;
        if (list != null)
        {
            foreach( var item in list )
            {
                if (m_newFriendList.Contains(item.id))
                {
                    isExist = true;
                }
                else if (item.isNew)
                {
                    isExist = true;
                    m_newFriendList.Add(item.id);
                }
            }
        }

        // With isOffOnly false the badge shows whether any new friend exists; with it true the
        // badge may only go from on to off.
        if (!isOffOnly ||
            !isExist)
        {
            m_tabBadgeByHave.SetActive(isExist);
        }
    }

    /// <summary>
    /// コモンウィンドウの活動開始
    /// </summary>
    /// <param name="cmnWindow"></param>
    static public void OpenCmnWindowSP( CmnWindowType cwt, Transform cmnWindow, PlayerData.Friend friend )
    {
        // コモンウィンドウの活動開始
        cmnWindow.gameObject.SetActive(true);
        // Works only on the passed window transform and friend plus the UserStatus and DorviTra
        // singletons. It turns on the dialog's own guard mask, hides the title and shows the
        // detail text before filling it in.
        cmnWindow.SafeFind("DialogGuardMask").gameObject.SetActive(true);
        cmnWindow.SafeFind("BaseSprite/TitleLabel").gameObject.SetActive(false);
        cmnWindow.SafeFind("BaseSprite/DetailLabel").gameObject.SetActive(true);

        // ボタン設定の初期値は、1ボタン
        int btnType = 1;

        // コモンウィンドウ表示タイプごとの操作
        switch (cwt)
        {
            // The five confirmation types use two buttons, and OnClickWindowButton treats RightBtn
            // as the confirm button; every result type below uses only the centre button.
            case CmnWindowType.REQUEST_FRIEND:
                btnType = 2;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = "[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "さんに\nフレンド申請を送りますか？[-]";
                break;

            // フレンド申請承認
            case CmnWindowType.PENDING_FRIEND_ACCEPT:
                btnType = 2;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = "[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "さんからの\nフレンド申請を承認しますか？[-]";
                break;

            // フレンド申請拒否
            case CmnWindowType.PENDING_FRIEND_REJECT:
                btnType = 2;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = "[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "さんからの\nフレンド申請を拒否しますか？[-]";
                break;

            // フレンド申請拒否
            case CmnWindowType.PENDING_ALL_FRIEND_REJECT:
                btnType = 2;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = string.Empty + Utility.ColorDefaultTextStr + "フレンドリストにある申請を\nすべて拒否しますか？[-]";
                break;

            // フレンドリストから削除
            case CmnWindowType.HAVE_FRIEND_DELETE:
                btnType = 2;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = "[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "さんを\nフレンドから解除しますか？[-]";
                break;

            // Every type that puts friend.name into the text needs a non-null friend; only the
            // reject-all types and the self-limit and unspecified accept failures leave it out.
            case CmnWindowType.REQUEST_FRIEND_OK:
                btnType = 1;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = "[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "さんに\nフレンド申請を送りました。[-]";
                break;

            case CmnWindowType.REQUEST_FRIEND_NG_OVER_BY_FRIEND:
                btnType = 1;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = string.Empty + Utility.ColorDefaultTextStr + "フレンドの申請に失敗しました。[-]\n" +
                    "[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "さんの\nフレンド数が上限に達しています。[-]";
                break;

            case CmnWindowType.REQUEST_FRIEND_NG_OVER_BY_SELF:
                btnType = 1;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = string.Empty + Utility.ColorDefaultTextStr + "フレンドの申請に失敗しました。[-]\n" +
                    Utility.ColorDefaultTextStr + "フレンド数が上限に達しています。[-]";
                break;

            case CmnWindowType.REQUEST_FRIEND_NG_ALREADY:
                btnType = 1;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = string.Empty + Utility.ColorDefaultTextStr + "フレンドの申請に失敗しました。[-]\n" +
                    "[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "さんとは\n既にフレンドになっています。[-]";
                break;

            // Checks whether the target is already in the player's own incoming requests, to
            // choose between "they have already sent you a request" and "you have already sent
            // them one".
            case CmnWindowType.REQUEST_FRIEND_NG_REQUESTED:
                var pendingFriendList = Singleton<UserStatus>.GetInstance().playerAcceptFriends;
                bool isPending = pendingFriendList != null &&
                    pendingFriendList.FindIndex(item => item.id == friend.id) >= 0;
                btnType = 1;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = string.Empty + Utility.ColorDefaultTextStr + "フレンドの申請に失敗しました。[-]\n" +
                    (isPending ?
                    "[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "さんから\n既にフレンド申請が来ています。[-]" :
                    "[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "さんには\n既にフレンド申請を送っています。[-]");
                break;

            case CmnWindowType.REQUEST_FRIEND_NG_OTHER:
                btnType = 1;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = string.Empty + Utility.ColorDefaultTextStr + "フレンドの申請に失敗しました。[-]\n" +
                    "[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "さんに\nフレンド申請を送れませんでした。[-]";
                break;

            // An ALREADY result for an accept shows the same "accepted" text as success.
            case CmnWindowType.PENDING_FRIEND_ACCEPT_OK:
            case CmnWindowType.PENDING_FRIEND_ACCEPT_NG_ALREADY:
                btnType = 1;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = "[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "さんからの\nフレンド申請を承認しました。[-]";
                break;

            case CmnWindowType.PENDING_FRIEND_ACCEPT_NG_OVER_BY_SELF:
                btnType = 1;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = string.Empty + Utility.ColorDefaultTextStr + "フレンドの承認に失敗しました。[-]\n" +
                    Utility.ColorDefaultTextStr + "フレンド数が上限に達しています。[-]";
                break;

            case CmnWindowType.PENDING_FRIEND_ACCEPT_NG_OVER_BY_FRIEND:
                btnType = 1;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = string.Empty + Utility.ColorDefaultTextStr + "フレンドの承認に失敗しました。[-]\n" +
                    "[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "さんの\nフレンド数が上限に達しています。[-]";
                break;

            case CmnWindowType.PENDING_FRIEND_ACCEPT_NG_OTHER:
                btnType = 1;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text = string.Empty +
                    Utility.ColorDefaultTextStr + "フレンドの承認に失敗しました。[-]\n";
                break;

            case CmnWindowType.PENDING_FRIEND_REJECT_OK:
                btnType = 1;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = "[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "さんからの\nフレンド申請を拒否しました。[-]";
                break;

            case CmnWindowType.PENDING_ALL_FRIEND_REJECT_OK:
                btnType = 1;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text = string.Empty +
                    Utility.ColorDefaultTextStr + "フレンドリストにある申請を\nすべて拒否しました。[-]";
                break;

            case CmnWindowType.HAVE_FRIEND_DELETE_OK:
                btnType = 1;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = "[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "さんを\nフレンドから解除しました。[-]";
                break;

            case CmnWindowType.HAVE_FRIEND_DELETE_NG_OVER_LIMIT:
                btnType = 1;
                cmnWindow.SafeFind("BaseSprite/DetailLabel").GetSafeComponent<UILabel>().text
                    = Utility.ColorDefaultTextStr + "フレンドの解除に失敗しました。\n１日に解除できる上限に達しています。[-]";
                break;
        }

        // 決定／キャンセル
        switch (btnType)
        {
            // １ボタン
            case 1:
                // One-button layout: only the centre button shows. Any type not listed in the
                // switch above, such as NONE, keeps this default.
                cmnWindow.SafeFind("BaseSprite/LeftBtn").gameObject.SetActive(false);
                cmnWindow.SafeFind("BaseSprite/RightBtn").gameObject.SetActive(false);
                cmnWindow.SafeFind("BaseSprite/CenterBtn").gameObject.SetActive(true);
                break;
            // ２ボタン
            case 2:
                cmnWindow.SafeFind("BaseSprite/LeftBtn").gameObject.SetActive(true);
                cmnWindow.SafeFind("BaseSprite/RightBtn").gameObject.SetActive(true);
                cmnWindow.SafeFind("BaseSprite/CenterBtn").gameObject.SetActive(false);
                break;
            // ３ボタン
            case 3:
                cmnWindow.SafeFind("BaseSprite/LeftBtn").gameObject.SetActive(true);
                cmnWindow.SafeFind("BaseSprite/RightBtn").gameObject.SetActive(true);
                cmnWindow.SafeFind("BaseSprite/CenterBtn").gameObject.SetActive(true);
                break;
        }

        // 開く
        TweenScale tsWindow = cmnWindow.SafeFind("BaseSprite").transform.GetSafeComponent<TweenScale>();
        // The window opens by playing the scale tween forward, and taps are turned off through
        // DorviTra until OnFinishedWindowScale sees the window fully closed.
        tsWindow.PlayForward();

        Singleton<DorviTra>.GetInstance().SetTapInvalid(true);
    }

    /// <summary>
    /// コモンウィンドウの活動開始
    /// </summary>
    /// <param name="cmnWindow"></param>
    private void OpenCmnWindow( CmnWindowType cwt )
    {
        // Records the type so that OnClickWindowButton knows which request to send;
        // m_currentFriendData must already be set, which OnClickFriendButton does before opening
        // any row dialog.
        m_currentWindowType = cwt;
        OpenCmnWindowSP(cwt, m_cmnWindow, m_currentFriendData);
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
	public void OnClickReturn()
    {
    }

    /// <summary>
    /// ソートボタン
    /// </summary>
    /// <returns></returns>
    public bool OnClickSortButton(int selectIndex)
    {
        // Stores the chosen sort index for the current mode only, so each tab keeps its own sort.
        // It then rebuilds with the same mode, which skips the tab animation and just re-sorts and
        // rebuilds.
        m_sortIndexList[(int)m_infoMode] = selectIndex;
        OnClickTabInternal(m_infoMode);

        return true;
    }

    /// <summary>
    /// フレンドパネル長押し
    /// </summary>
    public void OnLongPressFrientPanel()
    {
        // Finds the row from the name of the hovered object's great-grandparent, which must be the
        // cell index as a number. Pending mode subtracts one for the leading non-data cell, and
        // the index is range-checked at both ends, so pending cell 0 (index -1) opens nothing.
        if (UICamera.hoveredObject != null && UICamera.hoveredObject.transform.parent)
        {
            var infoName = UICamera.hoveredObject.transform.parent.parent.parent.name;
            // 整数変形成功
            int infoIndex;
            if (int.TryParse(infoName, out infoIndex))
            {
                if (m_infoMode == INFO_MODE.PENDING)
                {
                    infoIndex--;
                }
                PlayerData.Friend targetInfo = (infoIndex < m_targetInfoList.Count && infoIndex >= 0) ? m_targetInfoList[infoIndex] as PlayerData.Friend : null;
                if (targetInfo != null)
                {
                    m_menuDisp.OpenProfileFriend(targetInfo);
                }
            }
        }
    }

    /// <summary>
    /// #1180 フレンドIDをコピペ出来るように (v2.0.0)
    /// </summary>
    public void OnClickCopyPublicId()
    {
        // Copies the player's own public id, as text, to the device clipboard.
        CopyClipBoardPlugin.SetClipBoard(Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString());
    }

    /// <summary>
    /// #1105 フレンド未登録時表示
    /// 検索結果パネル：結果ボタン
    /// </summary>
    public void OnClickResultButton()
    {
        // On the friend tab this starts a recommended search, which ObserverConnect shows on the
        // search tab. On the search tab it clears the results and reopens the tab on the input
        // panel. Pending mode does nothing, since the button is hidden there.
        switch (m_infoMode)
        {
            case INFO_MODE.HAVE:
                RequestManager.GetInstance().RequestFindAutoFriends(false, true, true);
                m_connectStatus = ConnectStatus.AUTO_SEARCH_LIST;
                break;
            case INFO_MODE.SEARCH:
                Singleton<UserStatus>.GetInstance().findFriends = null;
                OnClickTabInternal(INFO_MODE.SEARCH);
                break;
        }
    }

    /// <summary>
    /// さがす内容ボタン
    /// </summary>
    public void OnClickSearchButton()
    {
        // Recommended search needs no input. Input search does nothing on empty text; otherwise it
        // searches by public id first, and ObserverConnect falls back to a name search.
        string btnName = UIButtonCustom.current.name;
        // オススメ検索
        if (btnName == "AutoSearchButton")
        {
            RequestManager.GetInstance().RequestFindAutoFriends(false, true, true);
            m_connectStatus = ConnectStatus.AUTO_SEARCH_LIST;
        }
        // 入力検索
        else if (btnName == "InputSearchButton")
        {
            if (m_searchInput.value != string.Empty)
            {
                // ID検索
                RequestManager.GetInstance().RequestFindFriendByPublicId(m_searchInput.value, false, true, true);
                m_connectStatus = ConnectStatus.INPUT_ID_SEARCH_LIST;
            }
        }
        // The mask is shown even when no request was sent; Update resets it every frame from
        // m_connectStatus, so with NONE it is hidden again on the next frame.
        m_guardMask.gameObject.SetActive(true);
    }

    /// <summary>
    /// フレンド内容ボタン
    /// </summary>
    public void OnClickFriendButton( ScrollListBuilderObject obj_ )
    {
        // Chooses the action from the clicked button's name and the cell's index.
        string btnName = UIButtonCustom.current.name;

        // The cell index is turned into a list index the same way as in UpdateFriendPanel, with
        // one subtracted in pending mode; an out-of-range index leaves m_currentFriendData null.
        int infoIndex = obj_.ContentsNo;

        // 対象フレンドを記録：フレンド申請はfindFriendsから削除する為
        if (m_infoMode == INFO_MODE.PENDING)
        {
            infoIndex--;
        }
        m_currentFriendData = (infoIndex < m_targetInfoList.Count && infoIndex >= 0) ? m_targetInfoList[infoIndex] as PlayerData.Friend : null;

        // 表示モードによって操作切替
        switch (m_infoMode)
        {
            // ■フレンドリスト
            case INFO_MODE.HAVE:
                if (btnName == "RightBtn")
                {
                    OpenCmnWindow(CmnWindowType.HAVE_FRIEND_DELETE);
                }
                break;

            // ■さがす
            case INFO_MODE.SEARCH:
                if (btnName == "RightBtn")
                {
                    OpenCmnWindow(CmnWindowType.REQUEST_FRIEND);
                }
                else if (btnName == "SubButton")
                {
                    // Re-search: clearing the results makes the search tab show the input panel
                    // again.
                    Singleton<UserStatus>.GetInstance().findFriends = null;
                    OnClickTabInternal(INFO_MODE.SEARCH);
                }
                break;

            // ■申請
            case INFO_MODE.PENDING:
                if (btnName == "RightBtn")
                {
                    OpenCmnWindow(CmnWindowType.PENDING_FRIEND_ACCEPT);
                }
                else if (btnName == "LeftBtn")
                {
                    OpenCmnWindow(CmnWindowType.PENDING_FRIEND_REJECT);
                }
                else if (btnName == "SubButton")
                {
                    OpenCmnWindow(CmnWindowType.PENDING_ALL_FRIEND_REJECT);
                }
                break;
        }
    }

    /// <summary>
    /// ウィンドウボタン
    /// </summary>
    public void OnClickWindowButton()
    {
        // Only RightBtn confirms; any other button only closes the window. Each confirm sends a
        // list with the one current friend's id, except reject-all, which sends every id in
        // playerAcceptFriends and reuses the PENDING_FRIEND_REJECT state.
        string objName = UIButtonCustom.current.name;

        List<ulong> idList = new List<ulong>();
        switch (m_currentWindowType)
        {
            case CmnWindowType.REQUEST_FRIEND:
                if (objName == "RightBtn")
                {
                    idList.Add(m_currentFriendData.id);
                    RequestManager.GetInstance().RequestOrderFriendReq(idList,
                        PlayerData.FRIEND_REQ_STAT.SEARCH, false, true, true);
                    m_connectStatus = ConnectStatus.REQUEST_FRIEND;
                }
                break;

            case CmnWindowType.PENDING_FRIEND_ACCEPT:
                if (objName == "RightBtn")
                {
                    idList.Add(m_currentFriendData.id);
                    RequestManager.GetInstance().RequestOrderFriendAccept(idList, false, true, true);
                    m_connectStatus = ConnectStatus.PENDING_FRIEND_ACCEPT;
                }
                break;

            case CmnWindowType.HAVE_FRIEND_DELETE:
                if (objName == "RightBtn")
                {
                    idList.Add(m_currentFriendData.id);
                    RequestManager.GetInstance().RequestOrderFriendDel(idList, false, true, true);
                    m_connectStatus = ConnectStatus.HAVE_FRIEND_DELETE;
                }
                break;

            case CmnWindowType.PENDING_FRIEND_REJECT:
                if (objName == "RightBtn")
                {
                    idList.Add(m_currentFriendData.id);
                    RequestManager.GetInstance().RequestOrderFriendReject(idList, false, true, true);
                    m_connectStatus = ConnectStatus.PENDING_FRIEND_REJECT;
                }
                break;

            case CmnWindowType.PENDING_ALL_FRIEND_REJECT:
                if (objName == "RightBtn")
                {
                    // Gathers every incoming request id so that one reject call covers them all.
                    foreach (var item in Singleton<UserStatus>.GetInstance().playerAcceptFriends)
                    {
                        idList.Add(item.id);
                    }
                    RequestManager.GetInstance().RequestOrderFriendReject(idList, false, true, true);
                    m_connectStatus = ConnectStatus.PENDING_FRIEND_REJECT;
                }
                break;
        }

        // 非活動開始 Tweenによる処理
        m_windowScale.PlayReverse();
    }

    /// <summary>
    /// ウィンドウ：拡縮終了時
    /// </summary>
    public void OnFinishedWindowScale()
    {
        // The tween calls this at both ends; an x scale of 0 means the window has fully closed, so
        // taps are turned back on and the dialog guard mask is hidden. Nothing happens when the
        // window finishes opening.
        if (m_windowScale.value.x == 0.0f)
        {
            Singleton<DorviTra>.GetInstance().SetTapInvalid(false);
            m_cmnWindow.SafeFind("DialogGuardMask").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// タブボタン
    /// </summary>
    public void OnClickTab()
    {
        // 状況更新出来ない場合処理を行わない
        if (!IsUpdateEnable)
        {
            // Tab presses are ignored while the list is still initialising.
            return;
        }
        // 接続中は処理を行わない
        if (m_connectStatus != ConnectStatus.NONE)
        {
            // Tab presses are also ignored while any request or load chain is pending, so a tab
            // switch cannot race a server result.
            return;
        }

        // Matches the button name against MODE_STRING; a name with no match keeps the current
        // mode, which just refreshes the current tab.
        string uiName = UIButton.current.name;
        INFO_MODE targetInfo = m_infoMode;
        for (int i = 0; i < (int)INFO_MODE.MAX; ++i)
        {
            if (uiName == MODE_STRING[i])
            {
                targetInfo = (INFO_MODE)i;
                break;
            }
        }
        OnClickTabInternal(targetInfo);
    }

    // ---------------------------------------
    // private


    /// <summary>
    /// タブボタン：内部
    /// </summary>
    /// <param name="targetInfo"></param>
    private void OnClickTabInternal(INFO_MODE targetInfo)
    {
        // 状況更新出来ない場合処理を行わない
        if (!IsUpdateEnable)
        {
            return;
        }

        // モードが違う場合は切替操作
        if (targetInfo != m_infoMode)
        {
            // 表示切替演出
            if (m_infoMode != INFO_MODE.NONE)
            {
                // Switch is called on the tab being left and then on the new tab; on the first
                // call the mode is NONE, so only the new tab is switched.
                m_tabList[(int)m_infoMode].Switch();
            }
            // The sort panel is loaded with the new mode's sort labels and that mode's saved
            // index.
            m_tabList[(int)targetInfo].Switch();

            // ソートパネルセットアップ
            m_sortPanel.Setting(SortTextList[(int)targetInfo], OnClickSortButton, m_sortIndexList[(int)targetInfo]);

            // Leaving the friend or pending tab turns off its badge, so the badge counts as seen
            // once the tab has been shown.
            if (m_infoMode == INFO_MODE.HAVE)
            {
                m_tabBadgeByHave.SetActive(false);
            }

            if (m_infoMode == INFO_MODE.PENDING)
            {
                m_tabBadgeByPending.SetActive(false);
            }
        }

        // The mode is set before the lists are rebuilt, because SetTargetInfoList and the cell
        // callbacks read m_infoMode to choose the sort key and layout.
        m_infoMode = targetInfo;

        // フレンド数・申請数
        int friendCount = (Singleton<UserStatus>.GetInstance().playerFriends == null) ? 0 : Singleton<UserStatus>.GetInstance().playerFriends.Count;
        // A null friend list counts as 0; the label reads as count / friendMax, for example "12 /
        // 30".
        m_friendNumLabel.text = friendCount.ToString() + " / " + Singleton<UserStatus>.GetInstance().playerState.friendMax.ToString();
        m_pendingNumLabel.text = 
            Singleton<UserStatus>.GetInstance().playerAcceptFriends.Count.ToString() + " / " + PendingMaxNum;
        
        // リスト更新
        switch (m_infoMode)
        {
            case INFO_MODE.HAVE:
                // 対象データ作り直し
                SetTargetInfoList(Singleton<UserStatus>.GetInstance().playerFriends);
                // 空判定
                if (m_targetInfoList.Count > 0)
                {
                    m_infoPanel.gameObject.SetActive(true);
                    m_searchPanel.gameObject.SetActive(false);
                    m_resultPanel.gameObject.SetActive(false);
                }
                else
                {
                    m_infoPanel.gameObject.SetActive(false);
                    m_searchPanel.gameObject.SetActive(false);
                    m_resultPanel.gameObject.SetActive(true);
                    UpdateResultPanel(ref m_resultPanel);
                }
                // The friend tab builds exactly one cell per friend, and 0 cells when it is empty.
                m_scrollView.Build(m_targetInfoList.Count);
                // 状況
                m_friendNumLabel.transform.parent.gameObject.SetActive(true);
                m_pendingNumLabel.transform.parent.gameObject.SetActive(false);
                m_titleLabelOption.width = 130;
                break;

            case INFO_MODE.PENDING:
                SetTargetInfoList(Singleton<UserStatus>.GetInstance().playerAcceptFriends);
                if (m_targetInfoList.Count > 0)
                {
                    m_infoPanel.gameObject.SetActive(true);
                    m_searchPanel.gameObject.SetActive(false);
                    m_resultPanel.gameObject.SetActive(false);
                    // Pending builds Count + 2 cells: the leading non-data cell plus one trailing
                    // empty cell, so 3 requests give 5 cells. An empty list builds 0 cells.
                    m_scrollView.Build(m_targetInfoList.Count + 2);
                }
                else
                {
                    m_infoPanel.gameObject.SetActive(false);
                    m_searchPanel.gameObject.SetActive(false);
                    m_resultPanel.gameObject.SetActive(true);
                    m_scrollView.Build(0);
                    UpdateResultPanel(ref m_resultPanel);
                }
                // 状況
                m_friendNumLabel.transform.parent.gameObject.SetActive(true);
                m_pendingNumLabel.transform.parent.gameObject.SetActive(true);
                // The pending tab shows both count displays, and the title sub-sprite is widened
                // to 240, against 130 on the other tabs.
                m_titleLabelOption.width = 240;
                break;

            case INFO_MODE.SEARCH:
                // Valid results build Count + 1 cells, with one empty cell at the end. Null
                // findFriends shows the input panel; a non-null list that is empty or starts with
                // id 0 shows the empty-result panel.
                if (IsEnableByFindFriends)
                {
                    m_infoPanel.gameObject.SetActive(true);
                    m_searchPanel.gameObject.SetActive(false);
                    m_resultPanel.gameObject.SetActive(false);
                    // 対象データ作り直し
                    SetTargetInfoList(Singleton<UserStatus>.GetInstance().findFriends);
                    m_scrollView.Build(m_targetInfoList.Count + 1);
                }
                else
                {
                    if (Singleton<UserStatus>.GetInstance().findFriends == null)
                    {
                        m_infoPanel.gameObject.SetActive(false);
                        m_searchPanel.gameObject.SetActive(true);
                        m_resultPanel.gameObject.SetActive(false);
                        SetTargetInfoList(null);
                    }
                    else
                    {
                        m_infoPanel.gameObject.SetActive(false);
                        m_searchPanel.gameObject.SetActive(false);
                        m_resultPanel.gameObject.SetActive(true);
                        SetTargetInfoList(null);
                        UpdateResultPanel(ref m_resultPanel);
                    }
                }
                // 状況
                m_friendNumLabel.transform.parent.gameObject.SetActive(true);
                m_pendingNumLabel.transform.parent.gameObject.SetActive(false);
                m_titleLabelOption.width = 130;
                break;
        }

        // The sort panel is visible only while the list panel is, so it hides on the input and
        // empty-result panels.
        m_sortPanel.gameObject.SetActive(m_infoPanel.gameObject.activeSelf);
    }

    /// <summary>
    /// 対象情報リストのセット
    /// </summary>
    /// <param name="list"></param>
    private void SetTargetInfoList( List<PlayerData.Friend> list )
    {
        // パネルを非表示の場合
        if (list == null)
        {
            // A null source gives an empty list, so later index lookups fall out of range and show
            // empty frames.
            m_targetInfoList = new ArrayList();
            return;
        }

        // Works on a copy, so filtering and sorting never change the list held in UserStatus.
        var targetList = new List<PlayerData.Friend>(list);

        #region データ欠損除去
        // Entries with a null name or null leaderCardData are dropped, so the list can be shorter
        // than the count shown in the header.
        targetList.RemoveAll((item) => { return item.name == null; });
        targetList.RemoveAll((item) => { return item.leaderCardData == null; });
        #endregion データ欠損除去

        // Every key sorts in descending order because each comparison takes b minus a; for
        // example, levels 5, 12 and 8 become 12, 8, 5.
        switch (SortTextList[(int)m_infoMode][m_sortIndexList[(int)m_infoMode]])
        {
            case "最終ログイン":
                // Ties compare as 0, but List.Sort is not a stable sort, so the order of tied
                // entries is not guaranteed.
                targetList.Sort((a, b) => { return (b.time == a.time) ? 0 : b.time - a.time; });
                break;

            case "申請日時":
                targetList.Sort((a, b) => { return (b.statUpdateTime == a.statUpdateTime) ? 0 : b.statUpdateTime - a.statUpdateTime; });
                break;

            case "Rank":
                targetList.Sort((a, b) => { return (b.level == a.level) ? 0 : b.level - a.level; });
                break;

            case "パフォーマンス":
                targetList.Sort((a, b) => { return (b.leaderCardDataForDebug.performance == a.leaderCardDataForDebug.performance) ? 0
                    : b.leaderCardDataForDebug.performance - a.leaderCardDataForDebug.performance; });
                break;

            case "タフネス":
                targetList.Sort((a, b) => { return (b.leaderCardDataForDebug.toughness == a.leaderCardDataForDebug.toughness) ? 0
                    : b.leaderCardDataForDebug.toughness - a.leaderCardDataForDebug.toughness; });
                break;
        }

        // Stored as an ArrayList; readers cast entries back with "as PlayerData.Friend".
        m_targetInfoList = new ArrayList(targetList);
    }
}
