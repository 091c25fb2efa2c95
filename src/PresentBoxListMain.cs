/*
 * Shows the player's present box as a two-tab scroll list and receives presents from it.
 * CreateDataList splits user status data into unreceived and received lists, and the active tab's
 * list feeds the scroll view. A single receive button or a bulk receive fills the shared
 * m_receive* fields, then sends one accept request. When that request finishes, first-time cards
 * play one by one in a newbie scene, two or more card copies go to the card list panel, and
 * otherwise a result dialog opens. Closing that dialog refetches all data and rebuilds the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Acts as the CardNewbieSceneInterface handed to each spawned newbie scene in SettingCardNewbie;
/// OnStorySceneFinish then decides the next step of the receive flow.
/// </summary>
public class PresentBoxListMain : SystemTreeCtrlBase, CardNewbieSceneInterface
{
    // プレゼントボックス受取時に開くカードニュービー演出用シーンのプレハブ
    public CardNewbieScene cardNewbieScenePrefab;

    private List<PresentBoxData> m_presentInfoList; // プレゼントボックス未受取アイテム情報リスト
    private List<PresentBoxData> m_historyInfoList; // プレゼントボックス受取履歴情報リスト

    /// <summary>
    /// Filled by the receive handlers and sent as-is by RequestReceive; it holds present IDs, not
    /// asset IDs.
    /// </summary>
    private List<ulong> m_receiveItemList; // プレゼントボックスActメッセージ用のID
    /// <summary>
    /// Parallel to m_receiveItemList, with one asset per received present; OnFinishedRequestReceive
    /// builds the result text from it.
    /// </summary>
    private List<AssetData.Asset> m_receiveItemInfoList; // 獲得アイテム情報リスト
    /// <summary>
    /// Holds one entry per card copy, so a present of 3 copies adds the same CardData 3 times; a
    /// count of 2 or more picks the card list route.
    /// </summary>
    private List<CardData> m_receiveCardList; // 獲得カードリスト

    /// <summary>
    /// Queue of first-time cards that have a newbie story, deduplicated by mstId; SettingCardNewbie
    /// consumes it from the front.
    /// </summary>
    private List<CardData> m_cardNewbieList; // 図鑑初登録のカードのリスト
    /// <summary>
    /// Set to true only by OnClickAllReceive, when a card present would exceed the cap; it adds a
    /// line and 30 px to the result dialog.
    /// </summary>
    private bool m_isCardError; // カード獲得時の最大所持数オーバー判定

    /// <summary>
    /// Its default value is PRESENT, since that is the first enum member, so it already matches the
    /// present list built in Awake before the explicit assignment.
    /// </summary>
    private PresentBoxListMain.INFO_MODE m_infoMode; // インフォモード

    private ScrollListBuilder m_scrollView;

    private TabSwitchAction m_presentTab; // タブ切り替え(未受取)
    private TabSwitchAction m_historyTab; // タブ切り替え(受取済み)

    private CardNewbieScene m_cardNewbieScene; // カードニュービー演出用シーンのインスタンス

    // 獲得カードリスト
    public List<CardData> ReceiveCardList
    {
        get { return m_receiveCardList; }
    }

    private enum INFO_MODE
    {
        PRESENT, // 受け取り可能な項目(未受取)
        HISTORY, // 受け取り可能な項目(受取済み)  
    }

    private void Awake()
    {
        SearchBasicComponent(false);
        AppendComponent<UIButtonCustom>();
        
        // Both tab buttons must exist under this node; their TabSwitchAction components are
        // flipped together in OnClickTab.
        m_presentTab = AccessComponent<UIButton>("PresentTab").transform.GetSafeComponent<TabSwitchAction>();
        m_historyTab = AccessComponent<UIButton>("HistoryTab").transform.GetSafeComponent<TabSwitchAction>();

        AppendComponent<ScrollListBuilder>();
        m_scrollView = AccessComponent<ScrollListBuilder>("ScrollListBuilderBase");
        // The lists must exist before Build, which is sized from the present list count.
        CreateDataList();
        // The init delegate fills cells from the list of the current mode; the term delegate
        // starts the fade-in.
        m_scrollView.Build(m_presentInfoList.Count).
            SetCellSettingInitDelegate(OnInitScrollList).
            SetCellSettingTermDelegate(OnTermScrollListToFadeIn);

        m_infoMode = PresentBoxListMain.INFO_MODE.PRESENT;
    }

    // データリスト作成
    private void CreateDataList()
    {
        int presentCount = 0;
        int historyCount = 0;
        m_presentInfoList = new List<PresentBoxData>();
        m_historyInfoList = new List<PresentBoxData>();

        // Only entries with DEFAULT status count as unreceived, and the badge shows this count.
        foreach (PresentBoxData item in Singleton<UserStatus>.GetInstance().presentBoxList)
        {
            if (item.status == PresentBoxData.STATUS.DEFAULT)
            {
                m_presentInfoList.Add(item);
                presentCount++;
            }
        }

        // History comes from the separate log and keeps only entries with POP status.
        foreach (PresentBoxData item in Singleton<UserStatus>.GetInstance().presentBoxLog)
        {
            if (item.status == PresentBoxData.STATUS.POP)
            {
                m_historyInfoList.Add(item);
                historyCount++;
            }
        }

        // With zero unreceived presents the badge is hidden instead of showing 0.
        if (presentCount == 0)
        {
            SetActiveObject<UISprite>("PresentBadgeSpr", false);
        }
        else
        {
            SetActiveObject<UISprite>("PresentBadgeSpr", true);
            ChangeLabel("PresentBadgeLabel", presentCount.ToString());
        }
    }

    // セル対応のアイテム情報設定
    private void SetCellInfoData(ScrollListBuilderObject cellObj_, PresentBoxData info_)
    {
        AssetData.Asset temp = info_.asset;
        cellObj_.Contents.AppendComponent<UIButtonCustom>();
        // OnFinishedLoadTex hides the cell's loading icon once the icon texture arrives.
        cellObj_.Contents.ChangeTexture("IconTex", temp.fileIconS, OnFinishedLoadTex);
        // The title is the master name plus the count, such as the name followed by " x3" for an
        // assetNum of 3.
        cellObj_.Contents.ChangeLabel("TitleLabel", Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster(temp.AssetType, temp.assetId) + " x" + temp.assetNum.ToString());
        cellObj_.Contents.ChangeLabel("DetailLabel", "獲得：" + info_.message + "\n付与日時：" + info_.createDate);
        // Only the unreceived tab gets a working receive button, with the received label hidden;
        // the history tab hides the button instead.
        if (m_infoMode == INFO_MODE.PRESENT)
        {
            cellObj_.Contents.SetActiveObject<UILabel>("ReceiveLabel", false);
            // アイテム受取ボタンのセットアップ               
            cellObj_.AttachOnClickDelegate(cellObj_.Contents.AccessComponent<UIButtonCustom>("ReceiveBtn").onClick, OnClickReceive);
        }
        else
        {
            cellObj_.Contents.SetActiveObject<UIButtonCustom>("ReceiveBtn", false);
        }
    }

    #region スクロールリスト関連
    // スクロールリスト初期化時デリゲート
    private bool OnInitScrollList(List<ScrollListBuilderObject> cellList_)
    {
        //セル内アイテム情報
        foreach (ScrollListBuilderObject cellObj in cellList_)
        {          
            // ContentsNo indexes the list of the current mode, so m_infoMode must be changed
            // before Build is called with that list's count.
            if (m_infoMode == INFO_MODE.PRESENT)
            {
                SetCellInfoData(cellObj, m_presentInfoList[cellObj.ContentsNo]);
            }
            else if (m_infoMode == INFO_MODE.HISTORY)
            {
                SetCellInfoData(cellObj, m_historyInfoList[cellObj.ContentsNo]);
            }             
        }

        // 空白時の追加
        if (cellList_.Count == 0)
        {
            // An empty list gets a tab-specific message on the shared label; a non-empty list
            // hides that label.
            if (m_infoMode == INFO_MODE.PRESENT)
            {
                ChangeLabel("NoItemInfoLabel", "受け取っていないアイテムはありません");
            }
            else if (m_infoMode == INFO_MODE.HISTORY)
            {
                ChangeLabel("NoItemInfoLabel", "受け取ったアイテムはありません");
            }
            SetActiveObject<UILabel>("NoItemInfoLabel", true);
        }
        else
        {
            SetActiveObject<UILabel>("NoItemInfoLabel", false);
        }

        return true;
    }

    // アイテム画像ロード完了時デリゲート
    public void OnFinishedLoadTex(UITexture tex_)
    {
        // Expects each icon texture to have a LoadingIcon child, because the SafeFind result is
        // used directly.
        tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
    }

    // スクロールリスト終了時デリゲート ※フェードイン処理用
    public bool OnTermScrollListToFadeIn(List<ScrollListBuilderObject> cellList_)
    {
        // Fades in over 0.5 seconds from white, matching the white guard fade-out the scene
        // controller sets when the scene initializes.
        this.BeginGuardFadeIn(0.5f, Color.white, null);

        return false;
    }
    #endregion

    // 初期起動
    private void Start()
    {
        // OnClickTab calls Switch on both tabs at every change, so this single call on the present
        // tab sets the starting pair state to match PRESENT mode.
        m_presentTab.Switch();
    }

    #region UI関連イベント
    // タブ切り替えボタン
    public void OnClickTab()
    {
        // Clicks are ignored until the scroll view reports IsInit.
        if (!m_scrollView.IsInit)
        {
            return;
        }

        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);

        // The clicked tab is identified by the name of UIButton.current, so the button objects
        // must keep the names PresentTab and HistoryTab.
        string nameKey = UIButton.current.name;
        if (nameKey == "PresentTab")
        {
            // 未受取画面に切り替わらない様にガード
            if (m_infoMode == INFO_MODE.PRESENT)
            {
                return;
            }
            // Both tabs flip together, and the mode is set before Build so the init delegate reads
            // the right list.
            m_presentTab.Switch();
            m_historyTab.Switch();
            m_infoMode = INFO_MODE.PRESENT;
            m_scrollView.Build(m_presentInfoList.Count);
        }
        else if (nameKey == "HistoryTab")
        {
            // 受取済み画面に切り替わらない様にガード
            if (m_infoMode == INFO_MODE.HISTORY)
            {
                return;
            }
            m_presentTab.Switch();
            m_historyTab.Switch();
            m_infoMode = INFO_MODE.HISTORY;
            m_scrollView.Build(m_historyInfoList.Count);
        }
    }

    // アイテム受取押下時イベント
    public void OnClickReceive(ScrollListBuilderObject obj_)
    {
        // All receive state is reset on each click. The request callbacks read these fields later,
        // so nothing may reset them until the flow ends.
        m_receiveItemList = new List<ulong>();
        m_receiveItemInfoList = new List<AssetData.Asset>();
        m_receiveCardList = new List<CardData>();
        m_cardNewbieList = new List<CardData>();
        m_isCardError = false;

        int index = obj_.ContentsNo;
        PresentBoxData receiveInfo = m_presentInfoList[index];
        AssetData.Asset receiveAllset = receiveInfo.asset;

        // キャスト獲得ならば最大所持数を確認(現在の所持数＋アセットの獲得数が最大所持数を超えていないか)
        if (receiveAllset.AssetType == AssetData.TYPE.CARD)
        {
            // Example: holding 98 cards with CardMax 100, a present of 3 gives 98 + 3 > 100, so
            // the error dialog opens and no request is sent.
            if (UserStatus.GetInstance().CardStockNum + receiveAllset.assetNum > UserStatus.GetInstance().playerState.CardMax)
            {
                DialogBuilder().
                    PartsActive<UISprite>("DialogBaseSpr").
                    ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 280)).
                    PartsActive<UILabel>("TitleBaseLabel").
                    ChangeLabel("TitleBaseLabel", "受け取りエラー").
                    PartsActive<UILabel>("MessageBaseLabel").
                    ChangeLabel("MessageBaseLabel", "\nカード所持数が最大の為、受け取る事ができません").
                    PartsActive<UIButtonCustom>("BtnBase").
                    ChangePos<UIButtonCustom>("BtnBase", new Vector3(0f, -20f, 0f)).
                    PartsActive<UIButtonCustom>("CloseBtnBase").
                    Open();

                // Both dialog buttons only close the dialog; no state changes on this path.
                EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("BtnBase").onClick, OnClickErrorDialogDecide);
                EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickErrorDialogDecide);
                return;
            }

            // Adds one list entry per copy, so an assetNum of 2 alone sends the flow to the card
            // list panel.
            for (int i = 0; i < receiveAllset.assetNum; i++)
            {
                m_receiveCardList.Add((CardData)UserStatus.GetInstance().cardPictorialTable[receiveAllset.assetId]);
            }

            // 初取得の場合はカードニュービー演出リストへ登録(かつカードニュービー演出を入れる事が分かっている場合)
            CardData receiveCard = (CardData)UserStatus.GetInstance().cardPictorialTable[receiveAllset.assetId];
            // A newbie scene is queued only for a card never held before (totalNum 0) that also
            // has a newbie story ID.
            if (receiveCard.totalNum == 0 && receiveCard.storyNewbieMstId != 0)
            {
                bool duplicateFlg = true;
                foreach (CardData cardData in m_cardNewbieList)
                {
                    if (cardData.mstId == receiveCard.mstId)
                    {
                        duplicateFlg = false; // 重複登録なし
                        break;
                    }
                }

                if (duplicateFlg)
                {
                    m_cardNewbieList.Add(receiveCard); 
                }
            }
        }

        // Non-card presents skip straight here, so they always end in the plain result dialog.
        m_receiveItemList.Add(receiveInfo.id);
        m_receiveItemInfoList.Add(receiveAllset);

        // Newbie playback takes priority; the card list or the result dialog then follows from
        // OnStorySceneFinish after the last newbie scene.
        if (m_cardNewbieList.Count > 0)
        {
            Debug.Log("New Cast");
            // カードニュービー演出処理へ
            Request(RequestReceive, OnFinishedRequestReceiveToCardNewbie);
        }
        else if (m_receiveCardList.Count >= 2)
        {
            Debug.Log("Count Cast");
            // カードリストへ
            Request(RequestReceive, OnFinishedRequestReceiveToCardList);
        }
        else
        {
            Debug.Log("Receive Cast");
            Request(RequestReceive, OnFinishedRequestReceive);
        }
    }
    
    // プレゼントボックス受取リクエスト
    private void RequestReceive()
    {
        // Sends every ID the caller collected in one accept request; the callback passed to
        // Request runs after it finishes.
        MonoSingleton<RequestManager>.GetInstance().RequestOrderPresentBoxAccept(m_receiveItemList);
    }

    // カードニュービー演出関連処理開始
    private void OnFinishedRequestReceiveToCardNewbie()
    {
        // Shows the newbie panel node, then starts the first queued scene.
        OrderActiveNode("CardNewbiePanel");
        SettingCardNewbie();     
    }

    // カードニュービー演出関連セットアップ処理
    private void SettingCardNewbie()
    {
        // Each newbie scene is a fresh clone placed under the prefab's parent with zero offset and
        // unit scale; OnStorySceneFinish destroys it.
        GameObject temp = (GameObject)GameObject.Instantiate(cardNewbieScenePrefab.gameObject);
        m_cardNewbieScene = temp.GetSafeComponent<CardNewbieScene>();
        m_cardNewbieScene.transform.parent = cardNewbieScenePrefab.transform.parent;
        m_cardNewbieScene.transform.localPosition = Vector3.zero;
        m_cardNewbieScene.transform.localScale = Vector3.one;
        m_cardNewbieScene.name = "CardNewbieScene";
        // Plays the front of the queue and then removes it, so the queue's count tells
        // OnStorySceneFinish whether more scenes remain.
        m_cardNewbieScene.Init(m_cardNewbieList[0]);
        m_cardNewbieScene.SetCardNewbieSceneInterface(this); // インターフェイスセット
        m_cardNewbieScene.CallStartScene();
        m_cardNewbieScene.gameObject.SetActive(true);
        m_cardNewbieList.RemoveAt(0);
    }

    // カードニュービー演出開始時処理
    public void OnStorySceneStart()
    {
        
    }

    // カードニュービー演出終了時処理
    public void OnStorySceneFinish()
    {
        // カードニュービー演出用シーンのインスタンスを破棄
        Object.Destroy(m_cardNewbieScene.gameObject);

        // Loops through SettingCardNewbie until the queue is empty, then applies the same card
        // count rule as the receive handlers; only the last branch returns to the list panel
        // before showing the result dialog.
        if (m_cardNewbieList.Count > 0)
        {
            // 獲得済みカードニュービー演出があればセットアップ処理へ
            SettingCardNewbie();
        }
        else if (m_receiveCardList.Count >= 2)
        {
            // カードリスト演出終了処理へ
            OnFinishedRequestReceiveToCardList();
        }
        else
        {
            OrderActiveNode("PresentBoxListPanel");
            OnFinishedRequestReceive();
        }
    }

    // エラーダイアログ押下イベント
    private void OnClickErrorDialogDecide()
    {
        // Only closes the dialog; the list is not refetched after an error.
        DialogBuilder().Close();
    }

    // カードリスト演出関連処理開始
    private void OnFinishedRequestReceiveToCardList()
    {
        OrderActiveNode("CardListPanel");
    }

    // カードリスト演出完了時の処理
    public void OnFinishedReceiveCardList()
    {
        // The accept request was already sent before the card list path, so only the result
        // dialog is shown here.
        OnFinishedRequestReceive();
    }
    
    // プレゼントボックスリクエストレスポンス完了時処理
    private void OnFinishedRequestReceive()
    {
        string receiveItemStr = string.Empty;
        Vector2 dialogSpriteSize = new Vector2(680, 280);
        Vector3 dialogButtonPos = new Vector3(0f, -20f, 0f);

        // Up to 5 items are listed by name, and the dialog grows 30 px per extra line. For
        // example, 3 items give a height of 280 + 60 = 340 and a button y of -20 - 60 = -80.
        // Beyond 5 items only the count is shown, at the base size.
        if (m_receiveItemInfoList.Count <= 5)
        {
            foreach (AssetData.Asset item in m_receiveItemInfoList)
            {
                string tempRecieveItemStr = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster(item.AssetType, item.assetId) + " x" + item.assetNum.ToString();
                receiveItemStr += tempRecieveItemStr + "\n";
            }
            receiveItemStr += "\nを獲得しました。";

            dialogSpriteSize.y += (m_receiveItemInfoList.Count - 1) * 30;
            dialogButtonPos.y -= (m_receiveItemInfoList.Count - 1) * 30;
        }
        else
        {
            receiveItemStr = "\n\nアイテムを" + m_receiveItemInfoList.Count.ToString() + "件獲得しました。";
        }

        // The card-cap line adds another 30 px on top of either layout.
        if (m_isCardError)
        {
            receiveItemStr += "\n最大所持数を超えるキャストは受け取れませんでした。";

            dialogSpriteSize.y += 30;
            dialogButtonPos.y -= 30;
        }

        DialogBuilder().
            PartsActive<UISprite>("DialogBaseSpr").
            ChangeSpriteSize("DialogBaseSpr", dialogSpriteSize).
            PartsActive<UILabel>("TitleBaseLabel").
            ChangeLabel("TitleBaseLabel", "受け取り完了").
            PartsActive<UILabel>("MessageBaseLabel").
            ChangeLabel("MessageBaseLabel", receiveItemStr).
            PartsActive<UIButtonCustom>("BtnBase").
            ChangePos<UIButtonCustom>("BtnBase", dialogButtonPos).
            PartsActive<UIButtonCustom>("CloseBtnBase").
            Open();

        // Both buttons lead to OnClickReceiveDialogDecide, so closing the dialog either way
        // triggers the data refresh.
        EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("BtnBase").onClick, OnClickReceiveDialogDecide);
        EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickReceiveDialogDecide);
    }

    // アイテム受取ダイアログOK押下
    private void OnClickReceiveDialogDecide()
    {
        DialogBuilder().Close();
        // The lists are rebuilt only after this refetch finishes, when CreateDataList reads the
        // refreshed user status.
        Request(RequestDispRenew, OnFinishedRequestDispRenew);
    }

    // 表示データ再取得リクエスト 受取後表示更新のため
    private void RequestDispRenew()
    {
        // Refetches the present box data together with the card, deck, avatar and player state
        // requests in one batch.
        MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxList();
        MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum();
        MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxLog(0, 300, true);
        MonoSingleton<RequestManager>.GetInstance().RequestCardList();
        MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial();
        MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList();
        MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar();
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();
    }
    
    // 受取時のスクロールリスト再構築
    private void OnFinishedRequestDispRenew()
    {
        // Rebuilds both lists and the badge, then rebuilds the scroll view for whichever tab is
        // showing.
        CreateDataList();
        if (m_infoMode == INFO_MODE.PRESENT)
        {
            m_scrollView.Build(m_presentInfoList.Count);
        }
        else
        {
            m_scrollView.Build(m_historyInfoList.Count);
        }
    }

    // 一括受取時押下イベント
    // カード以外の受け取れるアイテムのみ受け取る
    public void OnClickAllItemReceive()
    {
        // Card presents are skipped entirely, so m_receiveCardList stays empty and this path
        // always ends in the plain result dialog.
        m_receiveItemList = new List<ulong>();
        m_receiveItemInfoList = new List<AssetData.Asset>();
        m_receiveCardList = new List<CardData>();
        m_isCardError = false;

        int listCount = 0;

        foreach (PresentBoxData info in m_presentInfoList)
        {
            if (info.asset.AssetType == AssetData.TYPE.CARD)
            {
                listCount++;
                continue;
            }

            m_receiveItemList.Add(info.id);
            m_receiveItemInfoList.Add(info.asset);
            listCount++;           
        }

        // When only card presents remain, nothing is sent and an error dialog opens.
        if (m_receiveItemList.Count > 0)
        {
            Request(RequestReceive, OnFinishedRequestReceive);
        }
        else
        {
            DialogBuilder().
                PartsActive<UISprite>("DialogBaseSpr").
                ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 280)).
                PartsActive<UILabel>("TitleBaseLabel").
                ChangeLabel("TitleBaseLabel", "受け取りエラー").
                PartsActive<UILabel>("MessageBaseLabel").
                ChangeLabel("MessageBaseLabel", "\n受け取れるアイテムがありません。").
                PartsActive<UIButtonCustom>("BtnBase").
                ChangePos<UIButtonCustom>("BtnBase", new Vector3(0f, -20f, 0f)).
                PartsActive<UIButtonCustom>("CloseBtnBase").
                Open();

            EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("BtnBase").onClick, OnClickErrorDialogDecide);
            EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickErrorDialogDecide);
            return;
        }
    }

    // 一括受取時押下イベント
    public void OnClickAllReceive()
    {
        m_receiveItemList = new List<ulong>();
        m_receiveItemInfoList = new List<AssetData.Asset>();
        m_receiveCardList = new List<CardData>();
        m_cardNewbieList = new List<CardData>();

        // Remaining card capacity, drawn down greedily in list order.
        int sotckCount = UserStatus.GetInstance().playerState.CardMax - UserStatus.GetInstance().CardStockNum;
        m_isCardError = false;

        int listCount = 0;

        foreach (PresentBoxData info in m_presentInfoList)
        {
            if (info.asset.AssetType == AssetData.TYPE.CARD)
            {
                CardData temp = (CardData)UserStatus.GetInstance().cardPictorialTable[info.asset.assetId];
                // Example: with capacity 3, a present of 2 fits and leaves 1. A later present of 2
                // is rejected and sets m_isCardError, but a following present of 1 still fits.
                if (sotckCount - info.asset.assetNum >= 0)
                {
                    sotckCount -= info.asset.assetNum;
                    for (int i = 0; i < info.asset.assetNum; i++)
                    {
                        m_receiveCardList.Add(temp);
                    }
                }
                else
                {
                    m_isCardError = true;
                    listCount++; // 最大所持数超え(カードを所持できない時)はこのアイテムの受け取りを却下
                    continue;
                }

                // 初取得の場合はカードニュービー演出リストへ登録(かつカードニュービー演出を入れる事が分かっている場合)           
                if (temp.totalNum == 0 && temp.storyNewbieMstId != 0)
                {
                    // Deduplicating by mstId means a new card that arrives in two presents gets
                    // only one newbie scene.
                    bool duplicateFlg = true;
                    foreach (CardData cardData in m_cardNewbieList)
                    {
                        if (cardData.mstId == temp.mstId)
                        {
                            duplicateFlg = false; // 重複登録なし
                            break;
                        }
                    }

                    if (duplicateFlg)
                    {
                        m_cardNewbieList.Add(temp);
                    }
                }
            }

            // Accepted card presents and all non-card presents reach here; rejected card presents
            // never enter the request.
            m_receiveItemList.Add(info.id);
            m_receiveItemInfoList.Add(info.asset);
            listCount++;
        }

        // Uses the same routing as the single receive: newbie scenes first, then the card list for
        // 2 or more card copies, otherwise the result dialog.
        if (m_receiveItemList.Count > 0)
        {
            if (m_cardNewbieList.Count > 0)
            {
                // カードニュービー演出処理へ
                Request(RequestReceive, OnFinishedRequestReceiveToCardNewbie);
            }
            else if (m_receiveCardList.Count >= 2)
            {
                // カードリスト演出処理へ
                Request(RequestReceive, OnFinishedRequestReceiveToCardList);
            }
            else
            {
                Request(RequestReceive, OnFinishedRequestReceive);
            }
        }
        else
        {
            string noReceiveItemStr = "\n受け取れるアイテムがありません。";
            // When every present was a card over the cap, the error also notes that the card stock
            // is full.
            if (m_isCardError)
            {
                noReceiveItemStr += "\nカード所持数が最大です。";
            }

            DialogBuilder().
                PartsActive<UISprite>("DialogBaseSpr").
                ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 280)).
                PartsActive<UILabel>("TitleBaseLabel").
                ChangeLabel("TitleBaseLabel", "受け取りエラー").
                PartsActive<UILabel>("MessageBaseLabel").
                ChangeLabel("MessageBaseLabel", noReceiveItemStr).
                PartsActive<UIButtonCustom>("BtnBase").
                ChangePos<UIButtonCustom>("BtnBase", new Vector3(0f, -20f, 0f)).
                PartsActive<UIButtonCustom>("CloseBtnBase").
                Open();

            EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("BtnBase").onClick, OnClickErrorDialogDecide);
            EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickErrorDialogDecide);
            return;
        }
    }
    #endregion
}
