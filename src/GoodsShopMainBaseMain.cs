/*
 * Builds a ticket-exchange shop screen from two parts: a vertical list of goods bought with
 * tickets, and a looping horizontal carousel of time-limited ads, some of which open a card detail
 * view. Setting caches child UI references once and calls DataSetting to fill m_itemList and
 * m_rimitedAdInfo, from UserStatus or from the built-in arrays when the shop list is null. It then
 * clones one list row per item and one carousel page per ad. A purchase flows from
 * OnClickChangeItem to the check dialog's close callback, then through RequestCtrl into
 * OnRequestBuyGoodsShopItem; Update waits in CHANGE_REQUEST_WAIT until RequestManager stops
 * requesting, then refreshes tickets and buttons. Update also auto-advances the carousel while it
 * is idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoodsShopMainBaseMain : MonoBehaviour
{
  /// <summary>
  /// Row data for one exchangeable item; restNum is lowered locally on each purchase and drives the
  /// remaining-stock label and the disabling of the row's button.
  /// </summary>
  private class GOODS_INFO
  {
    public int mstId;
    public string name;
    public string assetName;
    public int price;
    public int restNum;

    public GOODS_INFO() { }

    public GOODS_INFO(int mstId_, string name_, AssetData.TYPE type_, string assetName_, int price_, int restNum_)
    {
      this.name      = name_;
      this.assetName = assetName_;
      this.price     = price_;
      this.restNum   = restNum_;
    }
  };

  /// <summary>
  /// One carousel page: its image asset, the period strings shown in m_infoLabel, and cardData,
  /// which when non-null turns on the page's detail button and is what OnClickCardDetail displays.
  /// </summary>
  private class RIMITED_AD_GOODS_INFO
  {
    public string   startTime;
    public string   endTime;
    public string   assetName;
    
    public CardData cardData;

    public RIMITED_AD_GOODS_INFO() { }

    public RIMITED_AD_GOODS_INFO(string startTime_, string endTime_, string assetName_, CardData cardData_)
    {
      this.startTime = startTime_;
      this.endTime   = endTime_;
      this.assetName = assetName_;
      this.cardData  = cardData_;
    }
  };

  /// <summary>
  /// Wraps the ad list; adList.Count drives the page-dot count, arrow visibility, auto-scroll and
  /// the page-number modulo in OnMoveScrollView.
  /// </summary>
  private class RIMITED_AD_INFO
  {
    public List<RIMITED_AD_GOODS_INFO> adList;

    public RIMITED_AD_INFO(List<RIMITED_AD_GOODS_INFO> adList_)
    {
      this.adList = adList_;
    }
  };

  #region MEMBER_VALIABLE
  private UILabel                   m_ticketNumLabel       = null;
  private UILabel                   m_infoLabel            = null;

  private Transform                 m_listPanel            = null;
  private GameObject                m_listFrame            = null;
  
  private Transform                 m_rimitedPanel         = null;
  private GameObject                m_rimitedFrame         = null;
  
  private PagePositionFrameCtrl                   m_pagePosition            = null;
  private ScrollViewLoopCtrl        m_scrollView           = null;
  
  /// <summary>
  /// Parallel to m_itemList by index: entry i holds row i's stock label and exchange button, so the
  /// same idx addresses all three lists in CheckAllBtnEnable and OnRequestBuyGoodsShopItem.
  /// </summary>
  private List<UILabel>             m_restNumTextList      = null;
  private List<UIButtonCustom>      m_itemBtnList          = null;

  /// <summary>
  /// Seconds of carousel inactivity before Update advances a page; m_scrollCount accumulates frame
  /// time toward it and is reset whenever the scroll view is working.
  /// </summary>
  public  float                     m_scrollTime           = 5.0f;
  private float                     m_scrollCount          = 0.0f;

  private CommonDialogCtrl          m_changeCheckDialog    = null;
  private CommonDialogCtrl          m_changeDecideDialog   = null;

  private CardDetailDisp            m_cardDetail           = null;
  private TweenAlpha                m_cardDetailAlpha      = null;

  /// <summary>
  /// True while a cloned card detail is shown; it blocks further OnClickCardDetail calls and pauses
  /// auto-scroll in Update.
  /// </summary>
  private bool                      m_isDetailDisp         = false;

  private RequestCtrl               m_requestCtrl          = null;

  /// <summary>
  /// Index into m_itemList of the item chosen in OnClickChangeItem, read again by
  /// OnRequestBuyGoodsShopItem after the dialog and request round trip.
  /// </summary>
  private int                       m_targetItemListIdx    = 0;

  /// <summary>
  /// SELECT is the only mode in which OnClickChangeItem acts; CHANGE_REQUEST_WAIT makes Update poll
  /// RequestManager each frame.
  /// </summary>
  private enum MODE
  {
    SELECT,
    CHANGE_REQUEST_WAIT,
    FINISH,
  }
  private MODE                      m_mode                 = MODE.SELECT;

  private List<GOODS_INFO>          m_itemList             = null;
  /// <summary>
  /// Item list DataSetting uses when UserStatus has no goods shop list; mstId stays 0 for every
  /// entry, and each sets a price in tickets and a stock count, e.g. price 3 with 10 left.
  /// </summary>
  private GOODS_INFO[]              dummyGoodsList         = new GOODS_INFO[] 
  { 
    new GOODS_INFO(0, "水無瀬天音のポスター",     AssetData.TYPE.AVATAR, "icon_dummy_a_5004", 1, 4),
    new GOODS_INFO(0, "【強化専用】N鈴木喪歩夫(M)", AssetData.TYPE.CARD,   "card_s_19001",     3, 10),
    new GOODS_INFO(0, "【強化専用】N鈴木喪歩夫(D)", AssetData.TYPE.CARD,   "card_s_19002",     3, 10),
    new GOODS_INFO(0, "【強化専用】N鈴木喪歩夫(S)", AssetData.TYPE.CARD,   "card_s_19003",     3, 10),
    new GOODS_INFO(0, "【強化専用】R鈴木喪歩夫(M)", AssetData.TYPE.CARD,   "card_s_29001",     10, 5),
    new GOODS_INFO(0, "【強化専用】R鈴木喪歩夫(D)", AssetData.TYPE.CARD,   "card_s_29002",     10, 5),
    new GOODS_INFO(0, "【強化専用】R鈴木喪歩夫(S)", AssetData.TYPE.CARD,   "card_s_29003",     10, 5),
    new GOODS_INFO(0, "【強化専用】SR鈴木喪歩夫(M)", AssetData.TYPE.CARD,   "card_s_39001",     30, 3),
    new GOODS_INFO(0, "【強化専用】SR鈴木喪歩夫(D)", AssetData.TYPE.CARD,   "card_s_39002",     30, 3),
    new GOODS_INFO(0, "【強化専用】SR鈴木喪歩夫(S)", AssetData.TYPE.CARD,   "card_s_39003",     30, 3)
 };

  private RIMITED_AD_INFO           m_rimitedAdInfo         = null;
  /// <summary>
  /// Ad pages for the same case; DataSetting replaces each non-null CardData with
  /// CardData.getTestData(0), while entries with null cardData get no detail button.
  /// </summary>
  private RIMITED_AD_GOODS_INFO[]   dummyAdList   = new RIMITED_AD_GOODS_INFO[]
  {
    new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve1", new CardData()),
    new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve2", new CardData()),
    new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve3", new CardData()),
    new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve4", new CardData()),
    new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_stage1", null),
    new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_wall_a1", null),
    new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_floor1", null),
    new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_chair1", null),
    new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_interior_a1", null),
    new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_interior_b1", null),
  };
  #endregion

  #region UNITY_FUNCTION
  /// <summary>
  /// Builds the whole screen as soon as the object wakes.
  /// </summary>
  private void Awake()
  {
    this.Setting();
  }

  /// <summary>
  /// Recreates m_itemList and the ad list on each call. Only a null goodsShopItemList selects the
  /// built-in path, which returns early; otherwise both goodsShopItemList and goodsShopCMList are
  /// read.
  /// </summary>
  private void DataSetting()
  {
    m_itemList     = new List<GOODS_INFO>();
    var rimitedAdList = new List<RIMITED_AD_GOODS_INFO>();

    if (Singleton<UserStatus>.GetInstance().goodsShopItemList == null)
    {
      for (int idx = 0; idx < this.dummyGoodsList.Length; ++idx)
      {
        m_itemList.Add(this.dummyGoodsList[idx]);
      }
      for (int idx = 0; idx < this.dummyAdList.Length; ++idx)
      {
        if (this.dummyAdList[idx].cardData != null)
        {
          // This writes into the shared array element, so the entry stays non-null and is fetched
          // again on any later call.
          this.dummyAdList[idx].cardData = CardData.getTestData(0);
        }
        rimitedAdList.Add(this.dummyAdList[idx]);
      }
      m_rimitedAdInfo = new RIMITED_AD_INFO(rimitedAdList);
      return;
    }

    for (int idx = 0; idx < Singleton<UserStatus>.GetInstance().goodsShopItemList.Count; ++idx)
    {
      var data = new GOODS_INFO();
      var shopData = Singleton<UserStatus>.GetInstance().goodsShopItemList[idx];
      
      var asset = shopData.asset;

      data.mstId     = shopData.id;
      // The display name comes from the local master, looked up by asset type and id, not from the
      // shop record.
      data.name      = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)asset.assetType, asset.assetId);
      data.assetName = asset.fileIconS;
      data.price     = shopData.price;
      // The shop record's tradeNum becomes the remaining stock shown on the row.
      data.restNum   = shopData.tradeNum;

      m_itemList.Add(data);
    }

    for (int idx = 0; idx < Singleton<UserStatus>.GetInstance().goodsShopCMList.Count; ++idx)
    {
      var data = new RIMITED_AD_GOODS_INFO();
      var shopData = Singleton<UserStatus>.GetInstance().goodsShopCMList[idx];
      
      var asset = shopData.asset;

      data.startTime = shopData.startDate;
      data.endTime   = shopData.endDate;
      data.assetName = shopData.img;
      // Only card assets get a CardData, fetched by assetId from cardPictorialTable and cast;
      // every other asset type leaves cardData null, which hides the page's detail button.
      if (asset.assetType == (int)AssetData.TYPE.CARD)
      {
        data.cardData = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[asset.assetId];
      }
      else
      {
        data.cardData  = null;
      }

      rimitedAdList.Add(data);
    }

    m_rimitedAdInfo = new RIMITED_AD_INFO(rimitedAdList);
  }

  public void Setting()
  {
    // m_ticketNumLabel doubles as the marker that child lookups were done, so the SafeFind chain
    // runs only on the first call.
    if (m_ticketNumLabel == null)
    {
      var goodsBaseTra = this.transform.SafeFind("ListBase/BaseFrame");
      m_ticketNumLabel = goodsBaseTra.SafeFind("TicketNumBase/NumLabel").GetSafeComponent<UILabel>();
      m_listPanel      = goodsBaseTra.SafeFind("ClipPanel");
      m_listFrame      = m_listPanel.SafeFind("ItemFrameBase").gameObject;

      var rimitedBaseTra = this.transform.SafeFind("RimitedBase/BaseFrame");
      m_rimitedPanel   = rimitedBaseTra.SafeFind("ItemBase/BgBase/ClipPanel");
      m_scrollView     = m_rimitedPanel.transform.GetSafeComponent<ScrollViewLoopCtrl>();
      // Registering OnMoveScrollView keeps the page dots and period label in step with the scroll
      // position.
      m_scrollView.SetMoveCallback(OnMoveScrollView);

      m_rimitedFrame   = m_rimitedPanel.SafeFind("ContainsBase").gameObject;
      m_pagePosition   = rimitedBaseTra.SafeFind("PagePositionFrame2").GetSafeComponent<PagePositionFrameCtrl>();

      m_infoLabel      = rimitedBaseTra.SafeFind("TitleBase/Bg/InfoLabel").GetSafeComponent<UILabel>();

      // The two dialogs are found under the parent, and the card detail template under the
      // grandparent, so this object must sit at that depth.
      m_changeCheckDialog  = transform.parent.SafeFind("ChangeCheckDialog").GetSafeComponent<CommonDialogCtrl>();
      m_changeDecideDialog = transform.parent.SafeFind("ChangeDecideDialog").GetSafeComponent<CommonDialogCtrl>();

      m_cardDetail     = transform.parent.parent.SafeFind("CardDetailDisp").GetSafeComponent<CardDetailDisp>();
      m_requestCtrl    = this.transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();
    }

    m_ticketNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.ticket.ToString();

    this.DataSetting();

    m_itemBtnList     = new List<UIButtonCustom>();
    m_restNumTextList = new List<UILabel>();

    for (int idx = 0; idx < m_itemList.Count; ++idx)
    {
      // Each row is a clone of the template frame m_listFrame, parented into the clip panel.
      var itemObj = (GameObject)Instantiate(m_listFrame);
      itemObj.transform.parent     = m_listPanel;
      itemObj.transform.localScale = Vector3.one;
      // Rows stack downward 116 units apart from y=168: row 0 at 168, row 1 at 52, row 2 at -64.
      itemObj.transform.localPosition = new Vector3(-5.0f, 168.0f - idx * 116.0f, 0.0f);

      var itemTex = itemObj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
      // The callback loads the icon into itemTex and then calls OnFinishedLoadTex, which hides
      // that texture's LoadingIcon child.
      var callback = new TextureAssetCallBack(ref itemTex, m_itemList[idx].assetName, OnFinishedLoadTex);

      var itemLabel = itemObj.transform.SafeFind("ItemLabel").GetSafeComponent<UILabel>();
      itemLabel.text = m_itemList[idx].name;

      var priceLabel = itemObj.transform.SafeFind("ChangeLabel").GetSafeComponent<UILabel>();
      priceLabel.text = m_itemList[idx].price.ToString();

      var stockLabel = itemObj.transform.SafeFind("RestNumLabel").GetSafeComponent<UILabel>();
      stockLabel.text = m_itemList[idx].restNum.ToString();

      var itemBtn = itemObj.transform.SafeFind("ChangeBtn").GetComponent<UIButtonCustom>();
      // A row is greyed out and its collider disabled when the price exceeds the current tickets
      // or the stock is zero or less, e.g. price 10 with 9 tickets.
      if (m_itemList[idx].price > Singleton<UserStatus>.GetInstance().playerState.ticket ||
          m_itemList[idx].restNum <= 0)
      {
        var btnImage = itemBtn.transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
        Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(btnImage, "layout_button_black");

        var btnLabel = btnImage.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>();
        btnLabel.color = Singleton<DorviTra>.GetInstance().Color(197, 197, 197, 255);

        itemBtn.collider.enabled = false;
      }

      // OnClickChangeItem recovers the row from this index prefix: it takes the name of the
      // clicked tweener's grandparent and parses the text before the first underscore.
      itemObj.name = idx.ToString() + "_" + itemObj.name;
      itemObj.SetActive(true);

      m_restNumTextList.Add(stockLabel);
      m_itemBtnList.Add(itemBtn);
    }

    for (int idx = 0; idx < m_rimitedAdInfo.adList.Count; ++idx)
    {
      var itemObj = (GameObject)Instantiate(m_rimitedFrame);
      itemObj.transform.parent        = m_rimitedPanel;
      itemObj.transform.localScale    = Vector3.one;
      // Pages sit 546 units apart along x: page 0 at 0, page 1 at 546, page 2 at 1092.
      itemObj.transform.localPosition = new Vector3(0.0f + 546.0f * idx, 0.0f, 0.0f);
      // OnClickCardDetail reads this index prefix to find the ad.
      itemObj.transform.name          = idx.ToString() + "_" + itemObj.name;

      var adImage = itemObj.transform.SafeFind("AdFrameBase/AdTex").GetSafeComponent<UITexture>();
      var callback = new TextureAssetCallBack(ref adImage, m_rimitedAdInfo.adList[idx].assetName);

      if (m_rimitedAdInfo.adList[idx].cardData != null)
      {
        itemObj.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(true);
      }
      else
      {
        itemObj.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(false);
      }

      itemObj.SetActive(true);
    }

    // With exactly two ads, pages 2 and 3 are cloned as copies of ads 0 and 1, giving four pages;
    // their names use idx % 2, so page 3 is named with prefix 1 and resolves to ad 1.
    if (m_rimitedAdInfo.adList.Count == 2)
    {
      for (int idx = 2; idx < 4; ++idx)
      {
        var itemObj = (GameObject)Instantiate(m_rimitedFrame);
        itemObj.transform.parent        = m_rimitedPanel;
        itemObj.transform.localScale    = Vector3.one;
        itemObj.transform.localPosition = new Vector3(0.0f + 546.0f * idx, 0.0f, 0.0f);
        itemObj.transform.name          = (idx % 2).ToString() + "_" + itemObj.name;

        var adImage = itemObj.transform.SafeFind("AdFrameBase/AdTex").GetSafeComponent<UITexture>();
        var callback = new TextureAssetCallBack(ref adImage, m_rimitedAdInfo.adList[idx % 2].assetName);

        if (m_rimitedAdInfo.adList[idx % 2].cardData != null)
        {
          itemObj.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(true);
        }

        itemObj.SetActive(true);
      }
    }

    // Page dots count only real ads, not the copied pages.
    m_pagePosition.Setting(m_rimitedAdInfo.adList.Count);

    // With fewer than two ads the arrows are hidden and flicking is off; Update likewise skips
    // auto-scroll in that case.
    if (m_rimitedAdInfo.adList.Count < 2)
    {
      var tempTra = this.transform.SafeFind("RimitedBase/BaseFrame/ItemBase/BgBase");
      tempTra.SafeFind("AllowBtnL").gameObject.SetActive(false);
      tempTra.SafeFind("AllowBtnR").gameObject.SetActive(false);
      m_scrollView.SetFlickFlag(false);
    }

    // The label shows the first ad's start time, a line break and its end time; with no ads it is
    // left unchanged.
    if (m_rimitedAdInfo.adList.Count > 0)
    {
      m_infoLabel.text = m_rimitedAdInfo.adList[0].startTime + "\n～ " + m_rimitedAdInfo.adList[0].endTime + "まで";
    }
    
    m_mode = MODE.SELECT;
  }

  /// <summary>
  /// Completion handler passed to TextureAssetCallBack for list icons.
  /// </summary>
  public void OnFinishedLoadTex(UITexture tex_)
  {
    tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
  }

  /// <summary>
  /// Re-applies the disabled look after a purchase changes the ticket count; it only disables
  /// buttons and never re-enables one.
  /// </summary>
  private void CheckAllBtnEnable()
  {
    for (int idx = 0; idx < m_itemList.Count; ++idx)
    {
      if (m_itemList[idx].price > Singleton<UserStatus>.GetInstance().playerState.ticket ||
          m_itemList[idx].restNum <= 0)
      {
        var btnImage = m_itemBtnList[idx].transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
        Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(btnImage, "layout_button_black");

        var btnLabel = btnImage.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>();
        btnLabel.color = Singleton<DorviTra>.GetInstance().Color(197, 197, 197, 255);

        m_itemBtnList[idx].collider.enabled = false;
      }
    }
  }

  public void OnMoveScrollView()
  {
    // The loop page number wraps to an ad index, e.g. page 3 with 2 ads lights dot 1.
    int pageNo = m_scrollView.GetPageNo() % m_rimitedAdInfo.adList.Count;
    m_pagePosition.SetActivePoint(pageNo);

    if (m_rimitedAdInfo.adList.Count > 0)
    {
      m_infoLabel.text = m_rimitedAdInfo.adList[pageNo].startTime + "\n～ " + m_rimitedAdInfo.adList[pageNo].endTime + "まで";
    }
  }

  public void OnClickChangeItem()
  {
    if (m_mode != MODE.SELECT) return;

    // The row index comes from the prefix that Setting wrote into the row's name.
    var pathList = UITweener.current.transform.parent.parent.name.Split('_');
    var idx      = int.Parse(pathList[0]);
    m_targetItemListIdx = idx;

    var itemInfo = m_itemList[m_targetItemListIdx];

    var dialog = m_changeCheckDialog.transform.SafeFind("DialogPanel/InfoDialogBase");
    string oldValNumText = Singleton<UserStatus>.GetInstance().playerState.ticket.ToString();
    // Preview only: with 25 tickets and price 10 the dialog shows 25→15; nothing is deducted here.
    string newValNumText = (Singleton<UserStatus>.GetInstance().playerState.ticket - itemInfo.price).ToString();
    var itemImage = dialog.SafeFind("ItemInfoBase/IconFrame/IconTex").GetSafeComponent<UITexture>();
    var callback = new TextureAssetCallBack(ref itemImage, itemInfo.assetName);

    var itemNameLabel = dialog.SafeFind("ItemInfoBase/LabelBase/NameLabel").GetSafeComponent<UILabel>();
    itemNameLabel.text = itemInfo.name;
    var priceLabel = dialog.SafeFind("ItemInfoBase/LabelBase/PriceNumLabel").GetSafeComponent<UILabel>();
    priceLabel.text = itemInfo.price.ToString() + "枚";
    var changeLabel = dialog.SafeFind("ResultLabel").GetSafeComponent<UILabel>();
    // The bracketed hex codes are NGUI colour tags, grey for the old value and blue for the new
    // one, and [-] ends the colour.
    changeLabel.text = "[575757]" + oldValNumText + "→" + "[009cff]" + newValNumText + "[-]";

    m_changeCheckDialog.Open(OnCloseCallbackDecideChange);
  }

  public void OnClickCardDetail()
  {
    if (m_isDetailDisp) return;

    var pathList = UITweener.current.transform.parent.parent.name.Split('_');
    var idx      = int.Parse(pathList[0]);
    // Indices past the ad count come only from the copied pages; the modulo maps them back, e.g.
    // page 3 of 2 ads gives ad 1.
    if (idx >= m_rimitedAdInfo.adList.Count)
    {
      idx %= m_rimitedAdInfo.adList.Count;
    }

    // The CardDetailDisp object acts as a template: a clone is placed at its position and scale
    // under the same parent, and the clone's TweenAlpha is kept so it can be faded out later.
    var detailDispObj              = (GameObject)Instantiate(m_cardDetail.gameObject);
    m_cardDetailAlpha              = detailDispObj.transform.GetSafeComponent<TweenAlpha>();
    detailDispObj.transform.parent = m_cardDetail.transform.parent;
    detailDispObj.transform.localPosition = m_cardDetail.transform.localPosition;
    detailDispObj.transform.localScale = m_cardDetail.transform.localScale;
    detailDispObj.SetActive(true);

    var dispCmp = detailDispObj.transform.GetSafeComponent<CardDetailDisp>();
    dispCmp.Init(CardDetailDisp.DetailType.DEFAULT);
    dispCmp.Setting(m_rimitedAdInfo.adList[idx].cardData);

    m_cardDetailAlpha.PlayForward();
    m_isDetailDisp = true;
  }

  /// <summary>
  /// Fades the clone out; OnFinishedTweenCardDetail then removes it once alpha reaches 0.
  /// </summary>
  public void OnClickDecideCardDetail()
  {
    m_cardDetailAlpha.PlayReverse();
  }

  public void OnFinishedTweenCardDetail()
  {
    // The tween finish fires in both directions; only the faded-out end, alpha exactly 0, destroys
    // the clone and clears m_isDetailDisp.
    if (m_cardDetailAlpha.value == 0.0f)
    {
      m_cardDetail.gameObject.SetActive(false);
      Destroy(m_cardDetailAlpha.gameObject);
      m_isDetailDisp = false;
    }
  }

  /// <summary>
  /// Only a DecideBtn press starts the purchase; any other close leaves the mode at SELECT.
  /// </summary>
  public void OnCloseCallbackDecideChange()
  {
    if (m_changeCheckDialog.GetClickBtnName() == "DecideBtn")
    {
      m_requestCtrl.OrderRequest(OnRequestBuyGoodsShopItem, OnFinishedRequestBuyGoodsShopItem);
    }
  }

  /// <summary>
  /// RequestCtrl calls this to update the chosen row's stock on screen, send the order for the
  /// item's mstId, and switch to CHANGE_REQUEST_WAIT so that Update refreshes the screen once the
  /// request ends.
  /// </summary>
  public void OnRequestBuyGoodsShopItem()
  {
    var itemInfo = m_itemList[m_targetItemListIdx];
    itemInfo.restNum--;
    m_restNumTextList[m_targetItemListIdx].text = itemInfo.restNum.ToString();

    // Stock reaching zero disables the button here, since CheckAllBtnEnable only runs after the
    // request finishes.
    if (itemInfo.restNum <= 0)
    {
      var itemBtn = m_itemBtnList[m_targetItemListIdx];
      var btnImage = itemBtn.transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
      Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(btnImage, "layout_button_black");

      var btnLabel = btnImage.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>();
      btnLabel.color = Singleton<DorviTra>.GetInstance().Color(197, 197, 197, 255);

      itemBtn.collider.enabled = false;
    }

    RequestManager.GetInstance().RequestOrderBuyGoodsShopItem(itemInfo.mstId, 1, false, true);
    m_mode = MODE.CHANGE_REQUEST_WAIT;
  }

  public void OnFinishedRequestBuyGoodsShopItem()
  {

  }

  private void Update()
  {
    switch (m_mode)
    {
      case MODE.SELECT:
        break;

      case MODE.CHANGE_REQUEST_WAIT:
        // Returning here also skips the auto-scroll code below for as long as the request is
        // running.
        if (RequestManager.GetInstance().GetIsRequesting())
        {
          return;
        }

        // Tickets are re-read from UserStatus after the request, then every row is checked against
        // the new count before the result dialog opens.
        m_ticketNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.ticket.ToString();
        this.CheckAllBtnEnable();
        m_changeDecideDialog.Open();

        m_mode = MODE.SELECT;
        break;
    }

    if (m_isDetailDisp) return;

    if (m_rimitedAdInfo.adList.Count >= 2)
    {
      // Any user-driven scrolling restarts the idle timer.
      if (m_scrollView.IsWorking())
      {
        m_scrollCount = 0.0f;
        return;
      }

      m_scrollCount += Time.deltaTime;

      // With the default 5 seconds, the carousel moves one page after about 5 s without
      // interaction.
      if (m_scrollCount >= m_scrollTime)
      {
        m_scrollView.PageScrollNext();
        m_scrollCount = 0.0f;
      }
    }
  }
  #endregion
}
