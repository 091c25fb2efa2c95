/*
 * Runs the item shop screen: it lists purchasable items, runs a paging ad carousel, and handles
 * the purchase flow. Awake calls Setting, which looks up the UI nodes once, shows the jewel
 * counts, and calls DataSetting to build m_itemList and m_rimitedAdInfo. Setting then clones one
 * row template per item and one ad template per ad. A buy click records the row index in
 * m_targetItemListIdx and opens either a confirm dialog or a jewel-purchase dialog. On
 * confirmation, OnRequestBuyItemShopItem sends the request and switches m_mode to
 * CHANGE_REQUEST_WAIT. Update polls until the request ends, refreshes the screen, and also
 * advances the carousel after a stretch of idle time.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemShopMainBaseMain : MonoBehaviour
{
	//--------------------------------------------------------------------------
	// メンバ変数
	//--------------------------------------------------------------------------

	//------------------------------------------
	// デザイン
	//------------------------------------------
	MenuCommonDisp m_menuCommonDisp = null;

	/// <summary>
	/// Shows playerState.jewelFree; m_premiereNumLabel shows playerState.jewelBuy. Setting,
	/// OnFinishedJewelShopDialog and Update all refresh both labels.
	/// </summary>
	UILabel m_jewelNumLabel = null;
	UILabel m_premiereNumLabel = null;
	UILabel m_infoLabel = null;
	
	/// <summary>
	/// Parent of the item rows; m_listFrame is the row template that Setting clones once per entry
	/// of m_itemList.
	/// </summary>
	Transform m_listPanel = null;
	GameObject m_listFrame = null;

	/// <summary>
	/// Clip panel of the ad carousel, which holds the clones of m_rimitedFrame; m_scrollView is the
	/// looping scroll component on the same node.
	/// </summary>
	Transform m_rimitedPanel = null;
	GameObject m_rimitedFrame = null;
	PagePositionFrameCtrl m_pagePosition = null;
	ScrollViewLoopCtrl m_scrollView = null;

	/// <summary>
	/// Both lists line up index for index with m_itemList, so the index recovered from a row's name
	/// reaches that row's remaining-count label and buy button.
	/// </summary>
	List<UILabel> m_restNumTextList = null;
	List<UIButtonCustom> m_itemBtnList = null;
	/// <summary>
	/// Seconds the carousel has sat idle; Update resets it whenever the scroll view is working or a
	/// page has just advanced.
	/// </summary>
	float m_scrollCount = 0f;

	CommonDialogCtrl m_changeCheckDialog = null;
	CommonDialogCtrl m_changeDecideDialog = null;

	CommonDialogCtrl m_jewelBuyCheckDialog = null;

	/// <summary>
	/// m_cardDetail is only a template that gets cloned; m_cardDetailAlpha belongs to the live
	/// clone and is used to fade it and later destroy it.
	/// </summary>
	CardDetailDisp m_cardDetail = null;
	TweenAlpha m_cardDetailAlpha = null;

	/// <summary>
	/// True while a card detail clone exists. It blocks a second detail from opening and pauses the
	/// carousel auto-scroll in Update.
	/// </summary>
	bool m_isDetailDisp = false;

	RequestCtrl m_requestCtrl = null;

	/// <summary>
	/// Set by OnClickChangeItem and read back by OnRequestBuyItemShopItem after the confirm dialog
	/// closes, so it must still hold the clicked row at that point.
	/// </summary>
	int m_targetItemListIdx = 0;

	//------------------------------------------
	// メンバ変数：
	//------------------------------------------
	enum MODE
	{
		SELECT = 0,
		CHANGE_REQUEST_WAIT,

		FINISH,
	};
	/// <summary>
	/// While SELECT, buy clicks are accepted. CHANGE_REQUEST_WAIT makes Update poll RequestManager
	/// and ignores further buy clicks.
	/// </summary>
	MODE m_mode = MODE.SELECT;

	/// <summary>
	/// One shop row. restType NO_RIMIT means an unlimited stock; for other trade types, restNum is
	/// the remaining count that disables the buy button once it reaches 0.
	/// </summary>
	class ITEM_INFO
	{
		public int mstId;
		public ItemShopData.BUY_TYPE buyType;
		public string name;
		public string detailText;
		public string assetName;
		public int price;
		public ItemShopData.TRADE_TYPE restType;
		public int restNum;
		public string endDate;
		public bool isSale;

		public ITEM_INFO() { }
		/// <summary>
		/// Sets only name, assetName, price and restNum. Every other field keeps its default value.
		/// </summary>
		public ITEM_INFO(int mstId_, string name_, AssetData.TYPE type_, string assetName_, int price_, int restNum_)
		{
			name = name_;
			assetName = assetName_;
			price = price_;
			restNum = restNum_;
		}
	}
	List<ITEM_INFO> m_itemList = null;
	/// <summary>
	/// Copied into m_itemList by DataSetting only when UserStatus.itemShopItemList is null.
	/// </summary>
	ITEM_INFO[] dummyItemList = new ITEM_INFO[]
	{
		new ITEM_INFO(0, "水無瀬天音のポスター",			AssetData.TYPE.AVATAR, "icon_dummy_a_5004",	1, 4),
		new ITEM_INFO(0, "【強化専用】N鈴木喪歩夫(M)",	AssetData.TYPE.CARD,"card_s_19001",	3, 10),
		new ITEM_INFO(0, "【強化専用】N鈴木喪歩夫(D)",	AssetData.TYPE.CARD,"card_s_19002",	3, 10),
		new ITEM_INFO(0, "【強化専用】N鈴木喪歩夫(S)",	AssetData.TYPE.CARD,"card_s_19003",	3, 10),
		new ITEM_INFO(0, "【強化専用】R鈴木喪歩夫(M)",	AssetData.TYPE.CARD,"card_s_29001",	10, 5),
		new ITEM_INFO(0, "【強化専用】R鈴木喪歩夫(D)",	AssetData.TYPE.CARD, "card_s_29002",10, 5),
		new ITEM_INFO(0, "【強化専用】R鈴木喪歩夫(S)",	AssetData.TYPE.CARD,"card_s_29003",10, 5),
		new ITEM_INFO(0, "【強化専用】SR鈴木喪歩夫(M)",	AssetData.TYPE.CARD,"card_s_39001",	30, 3),
		new ITEM_INFO(0, "【強化専用】SR鈴木喪歩夫(D)",	AssetData.TYPE.CARD, "card_s_39002",30, 3),
		new ITEM_INFO(0, "【強化専用】SR鈴木喪歩夫(S)",	AssetData.TYPE.CARD,"card_s_39003",30, 3),
	};

	/// <summary>
	/// One carousel page. When cardData is not null the page shows a detail button that opens
	/// CardDetailDisp for that card.
	/// </summary>
	private class RIMITED_AD_ITEM_INFO
	{
		public string startTime;
		public string endTime;
		public string assetName;
		public CardData cardData;

		public RIMITED_AD_ITEM_INFO() { }
		public RIMITED_AD_ITEM_INFO(string startTime_, string endTime_, string assetName_, CardData cardData_)
		{
			startTime = startTime_;
			endTime = endTime_;
			assetName = assetName_;
			cardData = cardData_;
		}
	}
	private class RIMITED_AD_INFO
	{
		public List<RIMITED_AD_ITEM_INFO> adList;

		public RIMITED_AD_INFO(List<RIMITED_AD_ITEM_INFO> adList_)
		{
			adList = adList_;
		}
	}
	RIMITED_AD_INFO m_rimitedAdInfo = null;
	/// <summary>
	/// Used by DataSetting only when UserStatus.itemShopItemList is null. Entries whose cardData is
	/// not null get their cardData replaced there.
	/// </summary>
	RIMITED_AD_ITEM_INFO[] dummyAdList = new RIMITED_AD_ITEM_INFO[]
	{
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve1",new CardData() ),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve2",new CardData() ),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve3",new CardData() ),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve4",new CardData() ),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_stage1",null ),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_wall_a1",null ),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_floor1",null ),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_chair1",null ),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_interior_a1",null ),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_interior_b1",null ),
	};

	//--------------------------------------------------------------------------
	// メソッド
	//--------------------------------------------------------------------------
	//------------------------------------------
	// Unity基本メソッド
	//------------------------------------------

	void Awake()
	{
		// Setting is public and can run again later; the lookup block inside it runs only on the
		// first call.
		Setting();
	}

	//------------------------------------------
	// データ設定
	//------------------------------------------
	/// <summary>
	/// データ設定
	/// </summary>
	void DataSetting()
	{
		// Both lists are rebuilt from scratch on every call, so repeated Setting calls never
		// append to old data.
		m_itemList = new List<ITEM_INFO>();
		List<RIMITED_AD_ITEM_INFO> AD_INFO = new List<RIMITED_AD_ITEM_INFO>();

		// Only itemShopItemList is null-checked; the later loop over itemShopCMList assumes that
		// list is present.
		if(Singleton<UserStatus>.GetInstance().itemShopItemList == null)
		{
			for (int i = 0; i < dummyItemList.Length; i++)
			{
				m_itemList.Add(dummyItemList[i]);
			}

			for(int i = 0; i< dummyAdList.Length; i++)
			{
				if (dummyAdList[i].cardData != null)
				{
					// Writes into the shared dummyAdList array itself, so the replacement persists
					// for later calls.
					dummyAdList[i].cardData = CardData.getTestData(0);
				}

				AD_INFO.Add(dummyAdList[i]);
			}

			m_rimitedAdInfo = new RIMITED_AD_INFO(AD_INFO);
			return;
		}
	

		for (int i = 0; i < Singleton<UserStatus>.GetInstance().itemShopItemList.Count; i++)
		{
			ITEM_INFO info = new ITEM_INFO();
			ItemShopData data = Singleton<UserStatus>.GetInstance().itemShopItemList[i];
			// A product with more than one asset is treated as a lineup. Its row takes its name
			// from lineup_text and its image from img, not from the first asset. Both branches
			// read data.asset, so at least one asset must exist.
			bool isLineUp = data.asset.Count > 1? true:false;
			if (!isLineUp)
			{
				AssetData.Asset asset = data.asset[0];

				info.mstId = data.id;
				info.buyType = (ItemShopData.BUY_TYPE)data.buy_type;
				// The display name is looked up in the local master by the asset's type and id.
				info.name = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)asset.assetType, asset.assetId);
				info.detailText = data.detail_text;
				info.assetName = asset.fileIconS;
				info.price = data.price;
				info.restType = (ItemShopData.TRADE_TYPE)data.trade_type;
				info.restNum = data.tradeNum;
				info.endDate = data.endDate;
				// sale_type 1 turns on the SaleSpr badge for the row.
				info.isSale = data.sale_type == 1 ? true : false;
			}
			else
			{
				info.mstId = data.id;
				info.buyType = (ItemShopData.BUY_TYPE)data.buy_type;
				info.name = data.lineup_text;
				info.detailText = data.detail_text;
				info.assetName = data.img;
				info.price = data.price;
				info.restType = (ItemShopData.TRADE_TYPE)data.trade_type;
				info.restNum = data.tradeNum;
				info.endDate = data.endDate;
				info.isSale = data.sale_type == 1 ? true : false;
			}

			m_itemList.Add(info);
		}

		for (int i = 0; i < Singleton<UserStatus>.GetInstance().itemShopCMList.Count; i++)
		{
			RIMITED_AD_ITEM_INFO adItemInfo = new RIMITED_AD_ITEM_INFO();
			ItemShopData data = Singleton<UserStatus>.GetInstance().itemShopCMList[i];
			AssetData.Asset asset = data.asset[0];

			adItemInfo.startTime = data.startDate;
			adItemInfo.endTime = data.endDate;
			adItemInfo.assetName = data.img;

			// Only assets of type 2 are looked up in cardPictorialTable by assetId. Every other
			// type leaves cardData null, so that page hides its detail button.
			if (asset.assetType == 2)
			{
				adItemInfo.cardData = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[asset.assetId];
			}
			else
			{
				adItemInfo.cardData = null;
			}

			AD_INFO.Add(adItemInfo);
		}

		m_rimitedAdInfo = new RIMITED_AD_INFO(AD_INFO);
	}

	//------------------------------------------
	// セッティング
	//------------------------------------------
	/// <summary>
	/// セッティング
	/// </summary>
	public void Setting()
	{
		// m_jewelNumLabel is the marker for whether the node lookups have run; once set, later
		// Setting calls skip straight to refreshing data.
		if (m_jewelNumLabel == null)
		{
			// インタンス取得系
			m_menuCommonDisp = Extensions.GetSafeComponent<MenuCommonDisp>(Extensions.SafeFind(this.transform.parent, "MenuCommonDisp"));

			Transform listBase = Extensions.SafeFind(this.transform, "ListBase/BaseFrame");
			m_jewelNumLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(listBase, "JewelNumBase/NumLabel"));
			m_premiereNumLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(listBase, "JewelNumBase/PremiereLabel"));
			m_listPanel = Extensions.SafeFind(listBase, "ClipPanel");
			m_listFrame = Extensions.SafeFind(m_listPanel, "ItemFrameBase").gameObject;

			Transform rimitedBase = Extensions.SafeFind(this.transform, "RimitedBase/BaseFrame");
			m_rimitedPanel = Extensions.SafeFind(rimitedBase, "ItemBase/BgBase/ClipPanel");
			m_scrollView = Extensions.GetSafeComponent<ScrollViewLoopCtrl>(m_rimitedPanel.transform);
			// Each page move of the carousel calls OnMoveScrollView, which updates the page dots
			// and the period text.
			m_scrollView.SetMoveCallback(this.OnMoveScrollView);
			m_rimitedFrame = Extensions.SafeFind(m_rimitedPanel, "ContainsBase").gameObject;
			m_pagePosition = Extensions.GetSafeComponent<PagePositionFrameCtrl>(Extensions.SafeFind(rimitedBase, "PagePositionFrame2"));
			m_infoLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(rimitedBase, "TitleBase/Bg/InfoLabel"));
			m_changeCheckDialog = Extensions.GetSafeComponent<CommonDialogCtrl>(Extensions.SafeFind(this.transform.parent, "ChangeCheckDialog"));
			m_changeDecideDialog = Extensions.GetSafeComponent<CommonDialogCtrl>(Extensions.SafeFind(this.transform.parent, "ChangeDecideDialog"));
			m_jewelBuyCheckDialog = Extensions.GetSafeComponent<CommonDialogCtrl>(Extensions.SafeFind(this.transform.parent, "JewelBuyCheckDialog"));
			// The card detail template sits two levels up, beside this screen's parent rather than
			// inside it.
			m_cardDetail = Extensions.GetSafeComponent<CardDetailDisp>(Extensions.SafeFind(this.transform.parent.parent, "CardDetailDisp"));
			m_requestCtrl = Extensions.GetSafeComponent<RequestCtrl>(Extensions.SafeFind(this.transform, "RequestCtrl"));
		}

		m_jewelNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelFree.ToString();
		m_premiereNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelBuy.ToString();

		// データセット
		DataSetting();

		m_itemBtnList = new List<UIButtonCustom>();
		m_restNumTextList = new List<UILabel>();
		// 引かれるアイテムリスト部分----------------
		for (int i = 0; i < m_itemList.Count; i++)
		{
			GameObject item = UnityEngine.Object.Instantiate(m_listFrame) as GameObject;
			ITEM_INFO info = m_itemList[i];

			item.transform.parent = m_listPanel;
			item.transform.localScale = Vector3.one;
			// Rows are stacked 150 units apart going downward: row 0 sits at y 168, row 1 at 18,
			// and row 2 at -132.
			item.transform.localPosition = new Vector3(2, 168 - i * 150, 0);

			UITexture tex = Extensions.GetSafeComponent<UITexture>(Extensions.SafeFind(item.transform, "IconTex"));
			// Loads info.assetName into the row's icon texture; OnFinishedLoadTex then hides the
			// LoadingIcon under that texture.
			TextureAssetCallBack callBack = new TextureAssetCallBack(ref tex, info.assetName, OnFinishedLoadTex);

			UILabel nameLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(item.transform, "ItemLabel"));	//アイテム名
			nameLabel.text = info.name;
			UILabel priceLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(item.transform, "ChangeIcon/ChangeBase/ChangeLabel"));
			priceLabel.text = info.price.ToString();										//アイテムの値段

			if (info.buyType == ItemShopData.BUY_TYPE.PREMIERE)
			{
				Extensions.SafeFind(item.transform, "ChangeIcon/ChangeBase/PremiereTitleLabel").gameObject.SetActive(true);
			}

			UILabel restNumLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(item.transform, "RestNumBase/RestNumLabel"));	//残数
			// Unlimited items show a dash placeholder instead of a count.
			if (info.restType == ItemShopData.TRADE_TYPE.NO_RIMIT)
			{
				restNumLabel.text = "－－";
			}
			else
			{
				restNumLabel.text = m_itemList[i].restNum.ToString();
			}

			string t_time = string.Empty;
			if (info.endDate != null)
			{
				// Keeps the middle of the endDate string. For a value shaped "Y-M-D h:m:s",
				// splitting on '-' gives "M-D h:m:s", and splitting that on ':' joins back to "M-D
				// h:m". A null endDate leaves the label empty.
				string t_date = info.endDate.Split('-')[1] + "-" + info.endDate.Split('-')[2];
				t_time = t_date.Split(':')[0] + ":" + t_date.Split(':')[1];
			}
			UILabel limitLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(item.transform, "TimeLimitBase/TimeLimitLabel"));  //終了時間
			limitLabel.text = t_time;

			UILabel infoLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(item.transform, "InfoPanel/InfoLabel"));
			infoLabel.text = info.detailText;
			infoLabel.AssumeNaturalSize();

			// Labels 340 units wide or more become a marquee. The text is doubled with spacing,
			// then tweened left by half the doubled width so the second copy ends where the first
			// began. The duration is 2 seconds per 340 units, so a width of 1020 moves to x -510
			// over 6 seconds.
			if(infoLabel.width >= 340)
			{
				infoLabel.text = infoLabel.text + "　　" + infoLabel.text + "　　";
				infoLabel.AssumeNaturalSize();
				TweenPosition tp = Extensions.GetSafeComponent<TweenPosition>(infoLabel.transform);
				tp.to = new Vector3(-(infoLabel.width / 2),0,0);
				tp.duration = (((float)infoLabel.width / 340.0f) * 2.0f);
				tp.PlayForward();
			}

			Extensions.SafeFind(item.transform, "SaleSpr").gameObject.SetActive(info.isSale);

			UIButtonCustom buyBtn = Extensions.SafeFind(item.transform, "BuyBtn").GetComponent<UIButtonCustom>();
			// A limited item with no stock left gets a black button sprite, grey text, and a
			// disabled collider. CheckAllBtnEnable and OnRequestBuyItemShopItem apply the same
			// styling.
			if (info.restType != ItemShopData.TRADE_TYPE.NO_RIMIT &&
				info.restNum <= 0)
			{
				UISprite btnSprite = Extensions.GetSafeComponent<UISprite>(Extensions.SafeFind(buyBtn.transform, "ButtonImage"));
				Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(btnSprite, "layout_button_black");
				UILabel btnLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(btnSprite.transform, "ButtonLabel"));
				btnLabel.color = Singleton<DorviTra>.GetInstance().Color(197, 197, 197, 255);
				buyBtn.collider.enabled = false;
			}

			// The "i_" prefix is how OnClickChangeItem recovers the row index from the clicked
			// button's hierarchy.
			item.name = i + "_" + item.name;
			item.SetActive(true);

			m_restNumTextList.Add(restNumLabel);
			m_itemBtnList.Add(buyBtn);
		}

		// 広告部分--------------------
		for (int i = 0; i < m_rimitedAdInfo.adList.Count; i++)
		{
			GameObject ad = UnityEngine.Object.Instantiate(m_rimitedFrame) as GameObject;

			ad.transform.parent = m_rimitedPanel;
			ad.transform.localScale = Vector3.one;
			// Ad pages are laid out left to right, 546 units apart.
			ad.transform.localPosition = new Vector3(0+(546*i),0 , 0);
			// OnClickCardDetail parses this prefix to find the ad whose card to show.
			ad.name = i + "_" + ad.name;
			UITexture tex = Extensions.GetSafeComponent<UITexture>(Extensions.SafeFind(ad.transform, "AdFrameBase/AdTex"));
			TextureAssetCallBack callBack = new TextureAssetCallBack(ref tex, m_rimitedAdInfo.adList[i].assetName, null);


			if (m_rimitedAdInfo.adList[i].cardData != null)
			{
				Extensions.SafeFind(ad.transform, "AdFrameBase/DetailBtn").gameObject.SetActive(true);
			}
			else
			{
				Extensions.SafeFind(ad.transform, "AdFrameBase/DetailBtn").gameObject.SetActive(false);
			}

			ad.SetActive(true);
		}

		// With exactly two ads, two extra pages are cloned at positions 2 and 3. They show ads 0
		// and 1 again (i % 2) and carry the prefixes 0_ and 1_, which gives four pages in all.
		if(m_rimitedAdInfo.adList.Count == 2)
		{
			for (int i = 2; i < 4; i++)
			{
				GameObject ad = UnityEngine.Object.Instantiate(m_rimitedFrame) as GameObject;

				ad.transform.parent = m_rimitedPanel;
				ad.transform.localScale = Vector3.one;
				ad.transform.localPosition = new Vector3(0 + (546 * i), 0, 0);
				ad.name = (i%2) + "_" + ad.name;
				UITexture tex = Extensions.GetSafeComponent<UITexture>(Extensions.SafeFind(ad.transform, "AdFrameBase/AdTex"));
				TextureAssetCallBack callBack = new TextureAssetCallBack(ref tex, m_rimitedAdInfo.adList[i%2].assetName, null);


				// There is no else branch here, so a duplicate page with null cardData keeps the
				// DetailBtn state of the template.
				if (m_rimitedAdInfo.adList[i%2].cardData != null)
				{
					Extensions.SafeFind(ad.transform, "AdFrameBase/DetailBtn").gameObject.SetActive(true);
				}
				ad.SetActive(true);
			}
		}

		// The page dots count only the real ads, not the duplicate pages; OnMoveScrollView maps
		// scroll pages back onto this range.
		m_pagePosition.Setting(m_rimitedAdInfo.adList.Count);

		// With zero or one ad, the arrow buttons are hidden and flicking is disabled; Update also
		// skips auto-scroll below two ads.
		if (m_rimitedAdInfo.adList.Count < 2)
		{
			Transform bgBase = Extensions.SafeFind(this.transform, "RimitedBase/BaseFrame/ItemBase/BgBase");
			Extensions.SafeFind(bgBase, "AllowBtnL").gameObject.SetActive(false);
			Extensions.SafeFind(bgBase, "AllowBtnR").gameObject.SetActive(false);

			m_scrollView.SetFlickFlag(false);
		}

		if(m_rimitedAdInfo.adList.Count > 0)
		{
			// Shows the first ad's start and end times on two lines, the starting state before any
			// scroll callback fires.
			m_infoLabel.text =  m_rimitedAdInfo.adList[0].startTime + "\n～ " + m_rimitedAdInfo.adList[0].endTime + "まで";
		}

		m_mode = MODE.SELECT;
	}

	//------------------------------------------
	// コールバック
	//------------------------------------------
	public void OnFinishedLoadTex(UITexture tex_)
	{
		// Called by TextureAssetCallBack with the texture it filled; expects a LoadingIcon child
		// under that texture.
		Extensions.SafeFind(tex_.transform,"LoadingIcon").gameObject.SetActive(false);
	}

	//現在のステータスから各ボタンのアクティブ状態をセット
	void CheckAllBtnEnable()
	{
		// Only ever greys out sold-out buttons; it never re-enables a button.
		for (int i = 0; i < m_itemList.Count; i++)
		{
			ITEM_INFO info = m_itemList[i];

			if (info.restType != ItemShopData.TRADE_TYPE.NO_RIMIT &&
				info.restNum <= 0)
			{
				UISprite btnSprite = Extensions.GetSafeComponent<UISprite>(Extensions.SafeFind(m_itemBtnList[i].transform, "ButtonImage"));
				Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(btnSprite, "layout_button_black");
				UILabel btnLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(btnSprite.transform, "ButtonLabel"));
				btnLabel.color = Singleton<DorviTra>.GetInstance().Color(197, 197, 197, 255);
				m_itemBtnList[i].collider.enabled = false;
			}
		}
	}

	//スクロール移動時コールバック
	public void OnMoveScrollView()
	{
		// Folds scroll pages onto ad indexes: with two ads and four pages, page 3 becomes ad 1.
		int pageNum = m_scrollView.GetPageNo()%m_rimitedAdInfo.adList.Count;
		m_pagePosition.SetActivePoint(pageNum);

		if (m_rimitedAdInfo.adList.Count > 0)
		{
			m_infoLabel.text = m_rimitedAdInfo.adList[pageNum].startTime + "\n～ " + m_rimitedAdInfo.adList[pageNum].endTime + "まで";
		}
	}

	//アイテム情報から購入に使用する夢石数を取得
	int GetJewelNum(ITEM_INFO info_)
	{
		// Non-premiere items are checked against playerState.jewel, premiere items against
		// jewelBuy only.
		int holdNum = Singleton<UserStatus>.GetInstance().playerState.jewel;
		if (info_.buyType == ItemShopData.BUY_TYPE.PREMIERE)
		{
			holdNum = Singleton<UserStatus>.GetInstance().playerState.jewelBuy;
		}

		return holdNum;
	}

	// アイテム購入
	public void OnClickChangeItem()
	{
		// Ignores clicks while a purchase request is pending.
		if(m_mode != MODE.SELECT)
		{
			return;
		}

		// UITweener.current is the tween on the clicked button, and two parents up is the row
		// clone. A name like "3_ItemFrameBase(Clone)" yields row 3.
		string btnObjectName = UITweener.current.transform.parent.parent.name;
		int pageNo = int.Parse(btnObjectName.Split('_')[0]);
		m_targetItemListIdx = pageNo;

		ITEM_INFO info = m_itemList[pageNo];

		// 購入に必要な夢石をチェック
		int jewelNum = GetJewelNum(info);
		// A price equal to the holding is allowed. With 50 held and a price of 30, the result
		// label reads 50→20.
		if (info.price <= jewelNum)
		{
			Transform baseTrans = Extensions.SafeFind(m_changeCheckDialog.transform, "DialogPanel/InfoDialogBase");
			string beforeStr = jewelNum.ToString();
			string afterStr = (jewelNum - info.price).ToString();

			UITexture tex = Extensions.GetSafeComponent<UITexture>(Extensions.SafeFind(baseTrans, "ItemInfoBase/IconFrame/IconTex"));
			TextureAssetCallBack callBack = new TextureAssetCallBack(ref tex, info.assetName, null);

			Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(baseTrans, "ItemInfoBase/LabelBase/NameLabel")).text = info.name;
			Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(baseTrans, "ItemInfoBase/LabelBase/PriceNumLabel")).text = info.price.ToString()+"個";
			if (info.buyType == ItemShopData.BUY_TYPE.PREMIERE)
			{
				Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(baseTrans, "ChangeLabel")).text =  "有償夢石：";
			}
			else
			{
				Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(baseTrans, "ChangeLabel")).text = "所持夢石：";
			}
			// The bracketed hex codes and [-] are NGUI inline color tags around the before and
			// after values.
			Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(baseTrans, "ResultLabel")).text = "[575757]" + beforeStr + "→[009cff]" + afterStr + "[-]";

			// The confirm dialog reports its closing button to OnCloseCallbackDecideChange, which
			// starts the request.
			m_changeCheckDialog.Open(OnCloseCallbackDecideChange);
		}
		else
		{
			// 夢石が足りないので購入ダイアログへ
			if (info.buyType == ItemShopData.BUY_TYPE.FREE)
			{
				// Only the FREE type gets the plain shortage text; every other buy type gets the
				// paid-jewel wording.
				Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(m_jewelBuyCheckDialog.transform, "DialogPanel/InfoDialogBase/TitleLabel")).text = "夢石が足りません";
				Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(m_jewelBuyCheckDialog.transform, "DialogPanel/InfoDialogBase/MsgLabel")).text = "購入に必要な夢石が不足しています。\n夢石を購入しますか？\n\n所持夢石：有償" + Singleton<UserStatus>.GetInstance().playerState.jewelBuy+ "個　無償" + Singleton<UserStatus>.GetInstance().playerState.jewelFree + "個";
			}
			else
			{
				Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(m_jewelBuyCheckDialog.transform, "DialogPanel/InfoDialogBase/TitleLabel")).text = "このアイテムは有償夢石で購入できます";
				Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(m_jewelBuyCheckDialog.transform, "DialogPanel/InfoDialogBase/MsgLabel")).text = "購入に必要な有償夢石が不足しています。\n夢石を購入しますか？\n\n所持夢石：有償" + Singleton<UserStatus>.GetInstance().playerState.jewelBuy + "個　無償" + Singleton<UserStatus>.GetInstance().playerState.jewelFree + "個";
			}
			// OnCloseCallbackJewelBuyCheck decides whether to move on to the jewel shop.
			m_jewelBuyCheckDialog.Open(OnCloseCallbackJewelBuyCheck);
		}
	}

	// 夢石購入確認ダイアログコールバック
	void OnCloseCallbackJewelBuyCheck()
	{
		// Only DecideBtn acts; CancelBtn, CloseBtn and any other name fall through with no effect.
		string btnName = m_jewelBuyCheckDialog.GetClickBtnName();
		switch (btnName)
		{
			case "DecideBtn":
				// 夢石ショップへ
				m_menuCommonDisp.OpenJewelShopDialog();
				break;
			case "CancelBtn":
			case "CloseBtn":
				// なにもしない
				break;
		}
	}

	// 夢石ショップから戻ってきた
	public void OnFinishedJewelShopDialog()
	{
		// Re-reads both balances after the jewel shop closes, since a purchase there may have
		// changed them.
		m_jewelNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelFree.ToString();
		m_premiereNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelBuy.ToString();
	}



	//広告カードの詳細ボタン
	public void OnClickCardDetail()
	{
		if (m_isDetailDisp)
		{
			return;
		}
		// The detail button sits two levels below its ad page clone, whose name prefix is the ad
		// index.
		string btnObjectName = UITweener.current.transform.parent.parent.name;
		int pageNo = int.Parse(btnObjectName.Split('_')[0]);

		// Folds any index past the end of adList back into range by modulo.
		if(pageNo >= m_rimitedAdInfo.adList.Count)
		{
			pageNo = pageNo % m_rimitedAdInfo.adList.Count;
		}
		// The template is cloned rather than shown, so it stays untouched; the clone is destroyed
		// in OnFinishedTweenCardDetail.
		GameObject cardDetailObject = Object.Instantiate(m_cardDetail.gameObject) as GameObject;
		m_cardDetailAlpha = Extensions.GetSafeComponent<TweenAlpha>(cardDetailObject.transform);
		cardDetailObject.transform.parent = m_cardDetail.transform.parent;
		cardDetailObject.transform.localPosition = m_cardDetail.transform.localPosition;
		cardDetailObject.transform.localScale = m_cardDetail.transform.localScale;
		cardDetailObject.SetActive(true);
		CardDetailDisp cardDetail = Extensions.GetSafeComponent<CardDetailDisp>(cardDetailObject.transform);
		cardDetail.Init(CardDetailDisp.DetailType.DEFAULT);
		cardDetail.Setting(m_rimitedAdInfo.adList[pageNo].cardData);
		m_cardDetailAlpha.PlayForward();
		m_isDetailDisp = true;
	}
	public void OnClickDecideCardDetail()
	{
		// Fades the clone out; OnFinishedTweenCardDetail removes it once alpha reaches 0.
		m_cardDetailAlpha.PlayReverse();
	}
	//カード詳細ダイアログ
	public void OnFinishedTweenCardDetail()
	{
		// The finished callback fires after both the fade in and the fade out; only an alpha of 0
		// marks the fade out, and only then is the clone destroyed and the flag cleared.
		if (m_cardDetailAlpha.value == 0)
		{
			Object.Destroy(m_cardDetailAlpha.gameObject);
			m_isDetailDisp = false;
		}
	}

	// 変更確認ダイアログコールバック
	public void OnCloseCallbackDecideChange()
	{
		// Only DecideBtn starts a request; any other button just closes the dialog.
		string btnName = m_changeCheckDialog.GetClickBtnName();
		switch (btnName)
		{
			case "DecideBtn":
				// 購入リクエスト発行へ
				m_requestCtrl.OrderRequest(OnRequestBuyItemShopItem, OnFinishedRequestBuyItemShopItem);
				break;
		}
	}

	// ウェイト管理
	public void OnRequestBuyItemShopItem()
	{
		// Uses the index captured at click time, which the SELECT mode guard has kept unchanged
		// since then.
		ITEM_INFO targetItemInfo = m_itemList[m_targetItemListIdx];

		// 購入したので残数を減らす
		if (targetItemInfo.restType != ItemShopData.TRADE_TYPE.NO_RIMIT)
		{
			// Stock is decremented and shown locally before the request is sent.
			targetItemInfo.restNum--;
			m_restNumTextList[m_targetItemListIdx].text = targetItemInfo.restNum.ToString();
		}

		if (targetItemInfo.restType != ItemShopData.TRADE_TYPE.NO_RIMIT &&
			targetItemInfo.restNum <= 0)
		{
			UIButtonCustom btnObj = m_itemBtnList[m_targetItemListIdx];
			UISprite btnSprite = Extensions.GetSafeComponent<UISprite>(Extensions.SafeFind(btnObj.transform, "ButtonImage"));
			Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(btnSprite, "layout_button_black");
			UILabel btnLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(btnSprite.transform, "ButtonLabel"));
			btnLabel.color = Singleton<DorviTra>.GetInstance().Color(197, 197, 197, 255);
			btnObj.collider.enabled = false;
		}

		// リクエスト発行
		RequestManager.GetInstance().RequestOrderBuyItemShopItem(targetItemInfo.mstId, 1, false, true, true);

		// From here Update takes over until RequestManager stops reporting a request in progress.
		m_mode = MODE.CHANGE_REQUEST_WAIT;
	}
	public void OnFinishedRequestBuyItemShopItem()
	{

	}

	//広告カードの自動スクロール
	public float m_scrollTime = 5.0f;

	//------------------------------------------
	// Updateメソッド
	//------------------------------------------
	void Update()
	{
		switch (m_mode)
		{
			case MODE.SELECT:			// 購入アイテム選択中
				break;

			case MODE.CHANGE_REQUEST_WAIT:		// リクエスト通信待ち
				// Returns early while the request runs, which also skips the carousel handling
				// below for that frame.
				if (RequestManager.GetInstance().GetIsRequesting())
				{
					return;
				}
				m_jewelNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelFree.ToString();
				m_premiereNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelBuy.ToString();
				// After the request, both balances are reloaded, all buttons are rechecked, the
				// completion dialog opens, and buy clicks are accepted again.
				CheckAllBtnEnable();
				m_changeDecideDialog.Open(null);
				m_mode = MODE.SELECT;
				break;

		}

		// An open card detail pauses carousel auto-scroll.
		if(m_isDetailDisp == true)
		{
			return;
		}

		if(m_rimitedAdInfo.adList.Count >= 2)
		{
			// While the user drags or the view is animating, the idle timer restarts. After
			// m_scrollTime idle seconds (5 by default) the carousel moves one page.
			if (m_scrollView.IsWorking())
			{
				m_scrollCount = 0;
				return;
			}
			m_scrollCount += Time.deltaTime;
			if (m_scrollCount >= m_scrollTime)
			{
				m_scrollView.PageScrollNext();
				m_scrollCount = 0.0f;
			}
		}
	}
}
