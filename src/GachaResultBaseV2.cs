/*
 * Builds the screen shown after a gacha draw and offers the follow-up actions. Init destroys the
 * previous thumbnails, then shows one large card for a single draw or a grid of ten medium
 * thumbnails otherwise, and writes the summary label. Depending on the result's draw type, it then
 * fills the free-point frame, or either the ticket or the jewel frame, with counts, costs,
 * discount colours and balloon messages. The Press methods either request a repeat draw through
 * the GachaMainInterface using kDrawCount, or store the drawn cards' ids in UserStatus and move to
 * the deck menu. Tapping a thumbnail opens a card detail view.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GachaResultBaseV2 : GachaBase, CardThumbnailInterface
{
    //------------------------------------------------------------------------

    private enum LABEL_LIST_ID
    {
        /// <summary>
        /// Indices into LabelList; the serialized array must keep this order.
        /// </summary>
        FREE_POINT_TOP = 0,
        FREE_TIMES_TEXT,
        FREE_TIMES_BTN,
        TICKET_NUM_TOP,
        TICKET_NUM_TEXT,
        TICKET_NUM_BTN,
        JEWEL_TIMES_TOP,
        JEWEL_TIMES_TEXT,
        JEWEL_TIMES_BTN,
        INFORMATION,
        JEWEL_BALLON_TEXT,
        TICKET_BALLON_TEXT,
        TICKETCOST_NAME_TEXT,
        JEWEL_TITLE_TEXT,
        JEWEL_TIMES_NAME_TEXT,

        MAX
    };

    //------------------------------------------------------------------------

    private const float RESULT_SINGLE_SCALE = 0.65f;
    /// <summary>
    /// A single draw uses PrefabCardThumbnailL scaled by RESULT_SINGLE_SCALE and placed at this
    /// local position under TransResultSingle.
    /// </summary>
    private const float RESULT_SINGLE_START_X = 380f;
    private const float RESULT_SINGLE_START_Y = -240f;

    /// <summary>
    /// Multiple draws fill a grid under TransResultList, with RESULT_LIST_LENGTH thumbnails per
    /// row: columns step right by RESULT_LIST_BETWEEN_W and rows step down by
    /// RESULT_LIST_BETWEEN_H.
    /// </summary>
    private const float RESULT_LIST_START_X = 90f;
    private const float RESULT_LIST_START_Y = -120f;

    private const float RESULT_LIST_BETWEEN_W = 140f;
    private const float RESULT_LIST_BETWEEN_H = -220f;
    private const int RESULT_LIST_LENGTH = 5;

    //------------------------------------------------------------------------

    public GachaMainController controller;
    public GameObject CardDetailDispPrefab;
    public CardThumbnail PrefabCardThumbnailL;
    public CardThumbnail PrefabCardThumbnailM;

    public Transform TransResultSingle;
    public Transform TransResultList;
    /// <summary>
    /// Unity replaces this initial array with the one serialized in the inspector, so that array
    /// must hold a label at every index Init writes.
    /// </summary>
    public UILabel[] LabelList = new UILabel[(int)LABEL_LIST_ID.MAX];

    public GameObject FrameFreeGacha;
    public GameObject FrameTicketGacha;
    public GameObject FrameJewelGacha;

    //------------------------------------------------------------------------

    private OrderData.GachaResultData mResultData;
    /// <summary>
    /// Thumbnails from the last Init; the next Init destroys them before building new ones.
    /// </summary>
    private List<GameObject> mResultCardList;

    //------------------------------------------------------------------------

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// getBox must hold at least one entry: an empty list takes the single-card branch and fails on
    /// getBox[0].
    /// </summary>
    public void Init(OrderData.GachaResultData _resultData, GachaData _gachaData)
    {
        mGachaData = _gachaData;
        mResultData = _resultData;

        // Starts as the number of cards drawn; only the free branch below replaces it, with the
        // number of draws the points allow.
        kDrawCount = _resultData.getBox.Count;

        //表示の初期化
        TransResultSingle.gameObject.SetActive(false);
        TransResultList.gameObject.SetActive(false);

        FrameFreeGacha.SetActive(false);
        FrameTicketGacha.SetActive(false);
        FrameJewelGacha.SetActive(false);

        //前回の表示物を除去 
        if (mResultCardList != null)
        {
            foreach (GameObject obj in mResultCardList)
            {
                GameObject.Destroy(obj);
            }
        }

        mResultCardList = new List<GameObject>();

        //結果の生成
        bool isGotoPresentBox = false;

        if (_resultData.getBox.Count > 1)
        {
            //複数枚
            TransResultList.gameObject.SetActive(true);

            //必ず10枚呼ばれる
            var mstIdList = new List<int>();
            // Always builds ten thumbnails. Slots past getBox.Count get null card data, no
            // interface and no icon setup. Cards past the tenth get no thumbnail, though the count
            // label includes them.
            for (int i = 0; i < 10; i++)
            {
                int idx = i + 1;

                CardData cardData = (i >= _resultData.getBox.Count) ? null : _resultData.getBox[i].card;

                GameObject cardThumb = (GameObject)GameObject.Instantiate(PrefabCardThumbnailM.gameObject);
                cardThumb.transform.parent = TransResultList;
                cardThumb.transform.localScale = new Vector3(1f, 1f, 1f);

                // Example: i = 7 gives column 2 and row 1, so px = 90 + 2 * 140 = 370 and py =
                // -120 + 1 * -220 = -340.
                int x = i % RESULT_LIST_LENGTH;
                int y = i / RESULT_LIST_LENGTH;
                float px = RESULT_LIST_START_X + x * RESULT_LIST_BETWEEN_W;
                float py = RESULT_LIST_START_Y + y * RESULT_LIST_BETWEEN_H;
                cardThumb.transform.localPosition = new Vector3(px, py);

                // Names run 1 to 10, matching the idx passed to the thumbnail.
                cardThumb.name = (idx).ToString();

                CardThumbnail cardThumbClass = cardThumb.GetComponent<CardThumbnail>();
                cardThumbClass.Init(idx, cardData, false, true);

                if (cardData != null)
                {
                    // A card counts as new only at its first mstId in this draw, so a new card
                    // drawn twice gets one NEW mark.
                    bool isNew = _resultData.getBox[i].isNew && mstIdList.IndexOf(cardData.mstId) < 0;

                    cardThumbClass.SetInterface(this);
                    cardThumbClass.SettingIcon(false, idx, isNew);

                    mstIdList.Add(cardData.mstId);
                }

                mResultCardList.Add(cardThumb);

                if (cardData != null)
                {
                    // Any one card routed to the present box adds the overflow notice to the
                    // information label.
                    if (_resultData.getBox[i].isGotoPresentBox)
                    {
                        isGotoPresentBox = true;
                    }
                }
            }
        }
        else
        {
            int idx = 1;
            TransResultSingle.gameObject.SetActive(true);

            //単品
            CardData cardData = _resultData.getBox[0].card;
            // A single draw uses the large thumbnail and passes isNew straight through, with no
            // mstId check.
            GameObject cardThumb = (GameObject)GameObject.Instantiate(PrefabCardThumbnailL.gameObject);
            cardThumb.transform.parent = TransResultSingle;
            cardThumb.transform.localScale = new Vector3(RESULT_SINGLE_SCALE, RESULT_SINGLE_SCALE, 1f);
            cardThumb.transform.localPosition = new Vector3(RESULT_SINGLE_START_X, RESULT_SINGLE_START_Y);
            cardThumb.name = (idx).ToString();

            CardThumbnail cardThumbClass = cardThumb.GetComponent<CardThumbnail>();
            cardThumbClass.Init(idx, cardData, false, true);
            cardThumbClass.SetInterface(this);
            cardThumbClass.SettingIcon(false, idx, _resultData.getBox[0].isNew);

            mResultCardList.Add(cardThumb);

            if (_resultData.getBox[0].isGotoPresentBox)
            {
                isGotoPresentBox = true;
            }
        }

        // The count is getBox.Count, including cards sent to the present box, and the number
        // itself is wrapped in the [FF9600] colour tag.
        LabelList[(int)LABEL_LIST_ID.INFORMATION].text = Utility.ColorDefaultTextStr + "キャスト [FF9600]" + _resultData.getBox.Count + Utility.ColorDefaultTextStr + " 枚獲得";

        if (isGotoPresentBox)
        {
            LabelList[(int)LABEL_LIST_ID.INFORMATION].text += "：あふれたキャストはプレゼントＢＯＸに送られました";
        }


        //ボタンの表示
        GachaData.TYPE type = _resultData.type;

        // The branch follows the result's type, not the selected gacha's; any type other than
        // FREE, JEWEL and TOLL_JEWEL leaves all three frames hidden.
        switch (type)
        {
            case GachaData.TYPE.FREE:
                FrameFreeGacha.SetActive(true);
                if (_resultData.getBox.Count > 1)
                {
                    // For a multiple free draw the repeat count becomes what
                    // CalcGachaPlayNumByFree returns, raised to 1 when it is 0 or less.
                    kDrawCount = Singleton<UserStatus>.GetInstance().CalcGachaPlayNumByFree(mGachaData);
                    
                    //不正は1回
                    if (kDrawCount <= 0) kDrawCount = 1;
                }
                
                int playerPoint = Singleton<UserStatus>.GetInstance().playerState.gacha;
                int onePoint = mGachaData.costP;
                // Example: kDrawCount 10 with costP 200 shows 2000 on the free button; a single
                // free draw keeps kDrawCount 1.
                int totalPoint = kDrawCount * onePoint;

                LabelList[(int)LABEL_LIST_ID.FREE_POINT_TOP].text = playerPoint.ToString();
                LabelList[(int)LABEL_LIST_ID.FREE_TIMES_TEXT].text = kDrawCount + "回";
                LabelList[(int)LABEL_LIST_ID.FREE_TIMES_BTN].text = totalPoint.ToString();

                LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].color = new Color(1f, 0.925f, 0.1f, 1f);
                break;

            case GachaData.TYPE.JEWEL:
            case GachaData.TYPE.TOLL_JEWEL:
                // Stores which gacha to replay on the controller's main class before the buttons
                // are set up.
                controller.gachaMainClass.playGachaId = _gachaData.gachaID;

                GachaData.TicketInfoData ticketData = new GachaData.TicketInfoData();

                // IsPossibleTicketGachaResult fills ticketData. The ticket frame is chosen only
                // when it returns true and ticketData.ticketId also appears among
                // _resultData.usedAssets; otherwise the jewel frame is shown.
                bool enableTicket = _gachaData.IsPossibleTicketGachaResult(ref ticketData, kDrawCount);

                // Written even when the jewel frame ends up shown.
                LabelList[(int)LABEL_LIST_ID.TICKETCOST_NAME_TEXT].text = ticketData.ticketName + ":";

                //チケット数チェック
                if (enableTicket)
                {
                    enableTicket = false;

                    foreach (AssetData.Asset asset in _resultData.usedAssets)
                    {
                        if (asset.assetId == ticketData.ticketId)
                        {
                            enableTicket = true;
                        }
                    }
                }
                if (enableTicket)
                {
                    FrameTicketGacha.SetActive(true);
                    LabelList[(int)LABEL_LIST_ID.TICKET_NUM_TOP].text = ticketData.ticketNum.ToString();

                    UITexture iconImg = FrameTicketGacha.transform.FindChild("btnBuy/frame/img").GetComponent<UITexture>();
                    iconImg.mainTexture = null;
                    // The icon texture is cleared first and then loaded by ticket id.
                    new TextureAssetCallBack(ref iconImg, "item_i_" + ticketData.ticketId);

                    LabelList[(int)LABEL_LIST_ID.TICKET_NUM_TEXT].text = kDrawCount + "回";
                    LabelList[(int)LABEL_LIST_ID.TICKET_NUM_BTN].text = kDrawCount.ToString();
                    LabelList[(int)LABEL_LIST_ID.TICKET_NUM_BTN].text = ticketData.ticketCost.ToString();
                }
                else
                {
                    FrameJewelGacha.SetActive(true);
                    int myJewel = _gachaData.GetJewelNum();
                    // times equals kDrawCount here, since only the free branch changes it; for
                    // example, 10 cards at costCP 300 give 3000.
                    int times = _resultData.getBox.Count;
                    int cost = times * mGachaData.costCP;
                    LabelList[(int)LABEL_LIST_ID.JEWEL_TITLE_TEXT].text = _gachaData.GetJewelName() + ":";
                    LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_NAME_TEXT].text = _gachaData.GetJewelShortName();
                    LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_TOP].text = myJewel.ToString();
                    LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_TEXT].text = times + "回";
                    LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].text = cost.ToString();

                    // 割引表示
                    LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].color = new Color(1f, 1f, 1f, 1f);

                    // Single draw: a nonzero settingDataOnce.costCP that differs from costCP
                    // replaces the price, so for example 300 becomes 150 in the highlight colour.
                    if (kDrawCount == 1 && _gachaData.isSettingDataOnce() && _gachaData.settingDataOnce.costCP != 0 && _gachaData.settingDataOnce.costCP != _gachaData.costCP)
                    {
                        LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].text = _gachaData.settingDataOnce.costCP.ToString();
                        LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].color = new Color(1f, 0.925f, 0.1f, 1f);
                    }
                    // Multiple draw: the settings price is compared with costCP * kDrawCount. For
                    // example, 10 draws at 300 make 3000, so a settingDataTimes.costCP of 2700
                    // shows 2700 highlighted.
                    if (kDrawCount > 1 && _gachaData.isSettingDataTimes() && _gachaData.settingDataTimes.costCP != 0 && _gachaData.settingDataTimes.costCP != _gachaData.costCP*kDrawCount)
                    {
                        LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].text = _gachaData.settingDataTimes.costCP.ToString();
                        LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].color = new Color(1f, 0.925f, 0.1f, 1f);
                    }
                }

                ((FrameJewelGacha.transform.FindChild("btnBuy/balloon"))as Transform).gameObject.SetActive(false);
                ((FrameTicketGacha.transform.FindChild("btnBuy/balloon")) as Transform).gameObject.SetActive(false);
                // Both balloons were just hidden. Each comes back only when its setting has a
                // message and the result returned one, and the result's text then overwrites the
                // stored message.
                if (kDrawCount == 1 && _gachaData.isSettingDataOnce())
                {
                    //ガチャ回数が少なくAPIで返してきたら減らす
                    if (_gachaData.settingDataOnce.canPlayCounts > 0 && _resultData.canPlayCount == 0)
                    {
                        _gachaData.settingDataOnce.canPlayCounts = _resultData.canPlayCount;
                    }

                    // 吹き出しの制御
                    if (_gachaData.settingDataOnce.message != null && _resultData.message != null)
                    {
                        _gachaData.settingDataOnce.message = _resultData.message;

                        ((FrameJewelGacha.transform.FindChild("btnBuy/balloon")) as Transform).gameObject.SetActive(true);
                        LabelList[(int)LABEL_LIST_ID.JEWEL_BALLON_TEXT].text = _gachaData.settingDataOnce.message;

                    }
                    // The ticket balloon also takes its text from _resultData.message.
                    if (_gachaData.settingDataOnce.ticketMessage != null && _resultData.message != null)
                    {
                        _gachaData.settingDataOnce.ticketMessage = _resultData.message;
                        ((FrameTicketGacha.transform.FindChild("btnBuy/balloon")) as Transform).gameObject.SetActive(true);
                        LabelList[(int)LABEL_LIST_ID.TICKET_BALLON_TEXT].text = _gachaData.settingDataOnce.ticketMessage;
                    }
                }
                // Same handling as above, but for multiple draws with settingDataTimes.
                if (kDrawCount > 1 && _gachaData.isSettingDataTimes())
                {
                    //ガチャ回数が少なくAPIで返してきたら減らす
                    if (_gachaData.settingDataTimes.canPlayCounts > 0 && _resultData.canPlayCount == 0)
                    {
                        _gachaData.settingDataTimes.canPlayCounts = _resultData.canPlayCount;
                    }

                    // 吹き出しの制御
                    if (_gachaData.settingDataTimes.message != null && _resultData.message != null)
                    {
                        _gachaData.settingDataTimes.message = _resultData.message;
                        ((FrameJewelGacha.transform.FindChild("btnBuy/balloon")) as Transform).gameObject.SetActive(true);
                        LabelList[(int)LABEL_LIST_ID.JEWEL_BALLON_TEXT].text = _gachaData.settingDataTimes.message;
                    }
                    if (_gachaData.settingDataTimes.ticketMessage != null && _resultData.message != null)
                    {
                        _gachaData.settingDataTimes.ticketMessage = _resultData.message;
                        ((FrameTicketGacha.transform.FindChild("btnBuy/balloon")) as Transform).gameObject.SetActive(true);
                        LabelList[(int)LABEL_LIST_ID.TICKET_BALLON_TEXT].text = _gachaData.settingDataTimes.ticketMessage;
                    }

                }

                // && binds tighter than ||, so this means a single draw with a once-setting adding
                // items, or a multiple draw with a times-setting adding items.
                if (kDrawCount == 1 && _gachaData.isSettingDataOnce() && _gachaData.settingDataOnce.addItemCounts > 0
                    || kDrawCount > 1 && _gachaData.isSettingDataTimes() && _gachaData.settingDataTimes.addItemCounts > 0)
                {
                    string title = "おまけアイテム";
                    string info = "\nガチャのおまけが\nプレゼントＢＯＸに送られました。";
                    var btns = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                    btns.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
                    // mDialogCtrl must have been set through SetDialogCtrl before Init reaches
                    // this point.
                    mDialogCtrl.Open(title, info, btns, false, null, null, new Vector2(680, 300));
                }

                break;

            default:
                break;

        }

    }

    // FetchButtleTutorialに時間がかかるのでそのときに見れるように呼ぶ
    IEnumerator UpdateStoryBadge()
    {
        // Requests the badge state and waits one frame at a time while RequestManager reports a
        // request in progress. It then refreshes the controller's badges if a controller is set.
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false, true, false);
        while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
        {
            yield return null;
        }
        if (controller != null)
        {
            controller.UpdateBadge();
        }
    }

    void OnEnable()
    {
        // Runs on every activation; OnDisable stops all coroutines, so hiding the screen
        // mid-request skips the controller refresh.
        StartCoroutine(this.UpdateStoryBadge());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    private void SetNextFreeGacha(OrderData.GachaResultData _resutlData)
    {
    }

    public void PressFreeGacha()
    {
        Debug.Log("PressFreeDailyGacha");
        // kDrawCount is the repeat count settled in Init, which for a multiple free draw is the
        // affordable count.
        mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.FREE, mGachaData, kDrawCount, false);
    }

    public void PressTicketGacha()
    {
        Debug.Log("PressTicketGacha");
        // A ticket replay is sent as the JEWEL type with the last flag set; PressJewelGacha sends
        // the same call with it cleared.
        mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL, mGachaData, kDrawCount, true);
    }
    
    public void PressJewelGacha()
    {
        Debug.Log("PressJewelOnceGacha");
        mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL, mGachaData, kDrawCount, false);
    }

    public void OnFinishedShopDialog()
    {
        // Reads the balance from UserStatus, while Init used GachaData.GetJewelNum; only the top
        // jewel label is refreshed.
        int myJewel = Singleton<UserStatus>.GetInstance().playerState.jewel;
        LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_TOP].text = myJewel.ToString();
    }

    public void PressToMergScene()
    {
        Debug.Log("PressToMergScene");

        // Collects the dataId of each drawn card not flagged isGotoPresentBox; with none, the
        // dialog explains that all went to the present box.
        List<ulong> buyCast = new List<ulong>();
        foreach (var card in mResultData.getBox)
        {
            if (!card.isGotoPresentBox)
            {
                buyCast.Add(card.card.dataId);
            }
        }

        if (buyCast.Count > 0)
        {
            // The id list is handed over through UserStatus before moving to the deck menu.
            Singleton<UserStatus>.GetInstance().gachaResultMergList = buyCast;
            controller.GetMenuCommonDisp().SetChangeDeckMenu(false);
        }
        else
        {
            var btns = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
            btns.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "キャスト"));
            btns.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
            
            mDialogCtrl.Open(
                "注意",
                DialogMasssageTemplate[0] + "一括合成できません", 
                btns, 
                true, 
                new SimpleDialogCtrl.Callback(this.OnClickGotoCastingScene)
            );
        }
    }

    /// <summary>
    /// Shared opening of the two notices; the merge and sell handlers append their own endings.
    /// </summary>
    private static readonly string[] DialogMasssageTemplate = new string[]
    {
        "獲得したキャストが全て\nプレゼントＢＯＸに送られたため\n",
    };

    /// <summary>
    /// Only idx 0 leads to the deck menu; any other value does nothing here.
    /// </summary>
    public void OnClickGotoCastingScene(int idx)
    {
        if (idx == 0)
        {
            controller.GetMenuCommonDisp().SetChangeDeckMenu(false);
        }
    }

    public void PressToBuyScene()
    {
        Debug.Log("PressToBuyScene");

        // Same collection as PressToMergScene, but the ids go to gachaResultBuyList.
        List<ulong> buyCast = new List<ulong>();
        foreach (var card in mResultData.getBox)
        {
            if (!card.isGotoPresentBox)
            {
                buyCast.Add(card.card.dataId);
            }
        }

        if (buyCast.Count > 0)
        {
            Singleton<UserStatus>.GetInstance().gachaResultBuyList = buyCast;
            controller.GetMenuCommonDisp().SetChangeDeckMenu(false);
        }
        else
        {
            var btns = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
            btns.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "キャスト"));
            btns.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

            mDialogCtrl.Open(
                "注意",
                DialogMasssageTemplate[0] + "一括売却できません",
                btns, 
                true,
                new SimpleDialogCtrl.Callback(this.OnClickGotoCastingScene)
            );
        }
    }

    public void PressToGachaTop()
    {
        Debug.Log("PressJewelOnceGacha");
        // Returns to the gacha menu through the common display.
        controller.GetMenuCommonDisp().SetChangeGacha(false);
    }

    //カードサムネイル側からのコールバック
    public bool onPressCardThumbnail(int _idx, CardData _data)
    {
        // A tap is handled the same as a hold.
        return onHoldCardThumbnail(_idx, _data);
    }

    /// <summary>
    /// Builds the detail from a new CardData made from the master record for _data.mstId, not from
    /// _data itself, and returns false when no such record exists.
    /// </summary>
    public bool onHoldCardThumbnail(int _idx, CardData _data)
    {
        GameObject baseObj = (GameObject)GameObject.Instantiate(CardDetailDispPrefab.gameObject);

        CardDetailDisp detail = baseObj.GetComponent<CardDetailDisp>();

        //Cardデータから取れるのはコモンまで
        MasterData.CardMst mst = Singleton<MasterStatus>.GetInstance().GetCardMst(_data.mstId);

        if (mst != null)
        {
            CardData cardData = new CardData(mst);
            detail.Init(CardDetailDisp.DetailType.DEFAULT);
            detail.Setting(cardData);
            return true;
        }
        else
        {
            return false;
        }
    }

}
