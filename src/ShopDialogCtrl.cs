/*
 * Drives an in-app currency shop dialog. On enable it caches its child dialog controllers,
 * registers itself with PurchaseService and queues a product-list and age lookup, then reacts to
 * the service's callbacks. The product list becomes display data for the jewel dialog. A BUY
 * choice goes through age registration if needed and then to the platform store, and transaction
 * and verification callbacks open info dialogs or grant purchased assets. Update polls two state
 * machines: one closes the jewel dialog and shows a success message after verification; the other
 * refreshes player data, cancels an unfinished order, waits for requests to finish and then tears
 * the shop down through TermWork.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShopDialogCtrl : MonoBehaviour, PaymentVerifyInterface, PurchaseInterface
{
	/// <summary>
	/// Tracks how far the current purchase got. CHECK_IN is set when a buy is sent, and a state of
	/// CHECK_IN or CANCEL_OR_ERROR makes the shutdown sequence send a cancel-order request for
	/// m_buyProductData.
	/// </summary>
	private enum PAYMENT_TRANSACTION_STATE
	{
		NO_CHECK = 0,
		CHECK_IN,
		PARCHASING,
		SUCCESS,
		CANCEL_OR_ERROR
	}

	/// <summary>
	/// Shutdown sequence stepped by Update: REQUEST sends refresh requests, WAIT polls until
	/// RequestManager is idle, and FINISH runs TermWork; NONE means the sequence is idle.
	/// </summary>
	private enum REQUEST_STATE
	{
		NONE = 0,
		REQUEST,
		WAIT,
		FINISH
	}

	/// <summary>
	/// Post-verification sequence stepped by Update: close the jewel dialog, wait for it to
	/// deactivate, then open the success dialog and return to NONE.
	/// </summary>
	private enum SUCCESS_MODE
	{
		NONE = 0,
		CLOSE_JEWEL_DIALOG,
		CLOSE_JEWEL_DIALOG_WAIT,
		OPEN_RESULT_DIALOG,
	}

	/// <summary>
	/// Executed by TermWork just before the shop object is deactivated.
	/// </summary>
	public EventDelegate OnFinished = null;

	private RequestCtrl m_requestCtrl = null;
	private MenuCommonDisp m_menuCommonDisp = null;
    private JewelDialogCtrl m_jewelDialogCtrl = null;
    private AgeCheckDialog2Ctrl m_ageCheckDialogCtrl = null;
    private ShopInfoPanelCtrl m_shopInfoDialogCtrl = null;
    private AgeCheckInfoDialogCtrl m_ageCheckInfoDialogCtrl = null;

    /// <summary>
    /// Session id returned by PurchaseService.init and handed back to PurchaseService.dest in
    /// TermWork.
    /// </summary>
    private int m_purchaseServiceId = 0;
	/// <summary>
	/// Raw product list from the last COMPLETED list request. It is indexed by the jewel dialog's
	/// listIdx when buying, so it must stay in the same order as m_shopItemDataList.
	/// </summary>
	private PurchaseItemTypeData[] m_getItemTypeList = null;
	private List<JewelDialogCtrl.ShopItemData> m_shopItemDataList = null;

	private PaymentVerify.STATUS_CODE m_paymentResult = PaymentVerify.STATUS_CODE.NONE;

	/// <summary>
	/// Product of the last buy request; it is sent with the cancel-order request if the purchase
	/// did not reach SUCCESS.
	/// </summary>
	private PurchaseItemTypeData m_buyProductData = null;

	/// <summary>
	/// Banner clones made by CreateBannerList and destroyed in TermWork.
	/// </summary>
	private List<GameObject> m_bannerObjList = null;

	/// <summary>
	/// Static, so the value survives across shop openings. The age find and update callbacks set
	/// it, and the BUY branch of OnFinishedJewel reads it.
	/// </summary>
	private static bool isAgeSet = false;
	private SUCCESS_MODE m_successMode = SUCCESS_MODE.NONE;

	private PAYMENT_TRANSACTION_STATE m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.NO_CHECK;

	private REQUEST_STATE m_requestState = REQUEST_STATE.NONE;

	/// <summary>
	/// Child lookups run only while a cached reference is null, so later enables reuse them. Every
	/// enable starts a fresh service session and queues the product-list request.
	/// </summary>
	void OnEnable()
	{
		if (m_menuCommonDisp == null)
		{
			m_menuCommonDisp = transform.parent.GetSafeComponent<MenuCommonDisp>();
		}

		if (m_requestCtrl == null)
		{
            m_requestCtrl = transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();
		}

		if (m_jewelDialogCtrl == null)
		{
			m_jewelDialogCtrl = transform.SafeFind("JewelDialogBase").GetSafeComponent<JewelDialogCtrl>();
		}

        if (m_ageCheckDialogCtrl == null)
        {
            m_ageCheckDialogCtrl = transform.SafeFind("AgeCheckDialog2Base").GetSafeComponent<AgeCheckDialog2Ctrl>();
        }

        if (m_shopInfoDialogCtrl == null)
        {
            m_shopInfoDialogCtrl = transform.SafeFind("ShopInfoPanel/ShopInfoDialogBase").GetSafeComponent<ShopInfoPanelCtrl>();
        }

        if (m_ageCheckInfoDialogCtrl == null)
        {
            m_ageCheckInfoDialogCtrl = transform.SafeFind("AgeCheckInfoDialogBase").GetSafeComponent<AgeCheckInfoDialogCtrl>();
        }

		// A new empty list on each enable means CreateBannerList sees Count 0 and builds the
		// banners again.
		m_bannerObjList = new List<GameObject>();

		// Registers this object for both verify and purchase callbacks. Results arrive later
		// through OnProductsListRequest, OnFindAgeLimitRequest and the other callback methods.
		m_purchaseServiceId = PurchaseService.init(this, this);

		// OrderRequest takes a start and a finish callback. The actual list arrives through
		// OnProductsListRequest, not through OnFinishedPurchaseGetProductsList.
		m_requestCtrl.OrderRequest(OnRequestPurchaseGetProductsList, OnFinishedPurchaseGetProductsList);

		m_successMode = SUCCESS_MODE.NONE;
        m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.NO_CHECK;
	}

	/// <summary>
	/// Starts both the product list and the stored-age lookup; the answers come back in
	/// OnProductsListRequest and OnFindAgeLimitRequest.
	/// </summary>
	private void OnRequestPurchaseGetProductsList()
	{
		Dorbetor.Log.i("OnRequestPurchaseGetProductsList");
		PurchaseService.getProductsList();
		PurchaseService.getAge();
	}

	private void OnFinishedPurchaseGetProductsList()
	{
	}

    /// <summary>
    /// Acts only once the age dialog has scaled to zero. If an age was entered, the confirm dialog
    /// opens with the birth year and month; otherwise the purchase is treated as cancelled.
    /// </summary>
    public void OnFinishedAgeCheck()
    {
        if (m_ageCheckDialogCtrl.transform.localScale == Vector3.zero)
        {
            if (m_ageCheckDialogCtrl.isAgeSet)
            {
                m_ageCheckInfoDialogCtrl.Begin(m_ageCheckDialogCtrl.birthYear, m_ageCheckDialogCtrl.birthMonth);
            }
            else
            {
                OpenCancelDialog();
            }
        }
    }

    /// <summary>
    /// Runs after the age confirmation closes. OK sends the age to the service, and CANCEL reopens
    /// the age input dialog so it can be entered again.
    /// </summary>
    public void OnFinishedAgeCheckInfo()
    {
        if (m_ageCheckInfoDialogCtrl.transform.localScale == Vector3.zero)
        {
            switch (m_ageCheckInfoDialogCtrl.result)
            {
                case AgeCheckInfoDialogCtrl.RESULT.OK:
                    m_requestCtrl.OrderRequest(OnRequestPurchaseSetAge, OnFinishedPurchaseSetAge);
                    break;
                case AgeCheckInfoDialogCtrl.RESULT.CANCEL:
                    m_ageCheckDialogCtrl.gameObject.SetActive(true);
                    break;
            }
        }
    }

    void OnRequestPurchaseSetAge()
    {
        Dorbetor.Log.i("OnRequestPurchaseSetAge");
        // The age dialog keeps the birth year as the year itself and the month zero-based, e.g.
        // month 0 is sent as 1.
        PurchaseService.setAge(m_ageCheckDialogCtrl.birthYear, m_ageCheckDialogCtrl.birthMonth + 1);
    }

    void OnFinishedPurchaseSetAge()
    {
    }

    /// <summary>
    /// WorkFinish and TermShopDialog only arm the shutdown sequence; Update does the work on the
    /// following frames.
    /// </summary>
    private void WorkFinish()
    {
        m_requestState = REQUEST_STATE.REQUEST;
    }

    private void TermShopDialog()
    {
        m_requestState = REQUEST_STATE.REQUEST;
    }

    /// <summary>
    /// Final teardown, reached from Update's FINISH step. It refreshes the stone display, notifies
    /// OnFinished, hides the shop, ends the service session and resets state so a later enable
    /// starts clean.
    /// </summary>
    private void TermWork()
    {
        m_menuCommonDisp.RenewDispStoneNum();

        if (OnFinished != null)
        {
            OnFinished.Execute();
        }

        gameObject.SetActive(false);

        PurchaseService.dest(m_purchaseServiceId);

        PurchaseService.destroy();

        // Resetting m_requestState to NONE stops Update from calling TermWork again.
        m_paymentResult = PaymentVerify.STATUS_CODE.NONE;
        m_requestState = REQUEST_STATE.NONE;
        m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.NO_CHECK;

        // The banner clones are destroyed after the object has been deactivated.
        foreach (GameObject objOne in m_bannerObjList)
        {
            Destroy(objOne);
        }
    }

    /// <summary>
    /// Handles the jewel dialog result. Without a registered age, BUY opens the age dialog instead
    /// of buying; after OnUpdateAgeLimitRequest the jewel dialog is set up again and BUY must be
    /// chosen once more. RESUME does nothing.
    /// </summary>
    public void OnFinishedJewel()
    {
        switch (m_jewelDialogCtrl.result)
        {
            case JewelDialogCtrl.RESULT.BUY:
                if(!isAgeSet)
                {
                    //年齢登録
                    m_ageCheckDialogCtrl.gameObject.SetActive(true);
                }
                else
                {
                    //年齢登録が登録済なら購入処理にすすむ
                    m_requestCtrl.OrderRequest(OnRequestPurchaseBuyProduct, OnFinishedPurchaseBuyProduct);
                }
                break;
            case JewelDialogCtrl.RESULT.CANCEL:
				OpenCancelDialog();
                break;
            case JewelDialogCtrl.RESULT.RESUME:
                break;
        }
    }

    /// <summary>
    /// The jewel dialog's selected index picks the product from m_getItemTypeList. The state stays
    /// CHECK_IN until a transaction callback moves it on.
    /// </summary>
    void OnRequestPurchaseBuyProduct()
    {
        Dorbetor.Log.i("OnRequestPurchaseBuyProduct");
        var select_indx_ = m_jewelDialogCtrl.listIdx;
        var get_itemTp_data = m_getItemTypeList[select_indx_];
        m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.CHECK_IN;
        m_buyProductData = get_itemTp_data;

        var platform = Application.platform;

        // iOS and Android pass the product identifier to the store. On any other platform the
        // store is skipped: the state is marked SUCCESS, so no cancel-order request follows, and a
        // dummy notice opens whose close arms the shutdown.
        if (platform == RuntimePlatform.IPhonePlayer)
        {
            PurchaseService.buyProduct(get_itemTp_data.item_identifier);
        }
        else if (platform == RuntimePlatform.Android)
        {
            PurchaseService.buyProduct(get_itemTp_data.item_identifier);
        }
        else
        {
            m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.SUCCESS;
            m_shopInfoDialogCtrl.Begin("夢石購入ダミー", "夢石を購入したつもり。\n(デバッグ用にUNITY_EDITOR起動時のみ追加)", TermShopDialog);
        }
        
    }

    void OnFinishedPurchaseBuyProduct()
    {

    }

	#region Delegate関数
	/// <summary>
	/// Called when the success dialog finishes its tween. It acts only once the dialog has scaled
	/// to zero, then arms the shutdown.
	/// </summary>
	public void OnFinishedInfo()
	{
		if (m_shopInfoDialogCtrl.transform.localScale == Vector3.zero)
		{
			Dorbetor.Log.i("Purchase Finish.");
			this.WorkFinish();
		}
	}
	#endregion	//	Delegate関数

	#region 購入リストリクエスト関数
	/// <summary>
	/// The network code is logged only when it is positive. Any status other than COMPLETED opens
	/// an error dialog and stops here. COMPLETED keeps the raw list and waits for the service to
	/// become ready before building display data.
	/// </summary>
	public void OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST status_, PurchaseItemTypeData[] data_, int neterr_code_)
	{
		Debug.Log("OnProductsListRequest: " + status_ + ((neterr_code_ <= 0) ? "" : "  netstate: " + neterr_code_));

		switch (status_)
		{
		case Purchase.PURCHASE_LIST_REQUEST.COMPLETED:
			break;

		case Purchase.PURCHASE_LIST_REQUEST.NETERROR:
			this.OpenNetErrorDialog();
			break;

		case Purchase.PURCHASE_LIST_REQUEST.NONE:
		case Purchase.PURCHASE_LIST_REQUEST.FAILED:
			this.OpenCommonErrorDialog();
			break;
		}

		if (status_ != Purchase.PURCHASE_LIST_REQUEST.COMPLETED)
		{
			return;
		}
		m_getItemTypeList = data_;
        StartCoroutine(shopItemDataListSetting(data_));

	}

    /// <summary>
    /// Polls isReady once per frame, then builds m_shopItemDataList and hands it to the jewel
    /// dialog.
    /// </summary>
    public System.Collections.IEnumerator shopItemDataListSetting(PurchaseItemTypeData[] data_)
    {
        while(!PurchaseService.isReady())
        {
            yield return 0;
        }
        CreateShopList(data_);
        m_jewelDialogCtrl.Setting(this, m_shopItemDataList);
    }
	#endregion	//	購入リストリクエスト関数

    /// <summary>
    /// Builds banners only when none exist yet. With a non-empty commercial list it hides the none
    /// label and clones the BannerBase template once per entry; otherwise it only shows the label.
    /// </summary>
    public void CreateBannerList()
    {
        if (m_bannerObjList.Count == 0)
        {
            if (Singleton<UserStatus>.GetInstance().purchaseCommercialList != null && Singleton<UserStatus>.GetInstance().purchaseCommercialList.Count > 0)
            {
                GameObject bannerObj = transform.SafeFind("JewelDialogBase/CampaignBase/BannerListPanel/BannerBase").gameObject;
                transform.SafeFind("JewelDialogBase/CampaignBase/CampaignUIBase/NoneLabel").gameObject.SetActive(false);
                for (int i = 0; i < Singleton<UserStatus>.GetInstance().purchaseCommercialList.Count; i++)
                {
                    GameObject obj = (GameObject)Instantiate(bannerObj);
                    obj.transform.parent = bannerObj.transform.parent;
                    // Entries step 106 units down from y = 58: index 0 sits at 58, index 1 at -48
                    // and index 2 at -154.
                    obj.transform.localPosition = new Vector3(0,58.0f - i * 106.0f,0);
                    obj.transform.localScale = Vector3.one;

                    UITexture bannerTex = obj.transform.SafeFind("BannerTex").GetSafeComponent<UITexture>();
                    // Each entry is cast to a Hashtable and its "img" value to a string; an entry
                    // of another type throws at the cast.
                    Hashtable hashData = (Hashtable)Singleton<UserStatus>.GetInstance().purchaseCommercialList[i];
                    string url = (string)hashData["img"];
                    // Texture loading is handed off with the entry's image URL, and bannerTex is
                    // passed by ref.
                    new TextureAssetCallBack(ref bannerTex, url, null);
                    m_bannerObjList.Add(obj);
                    obj.SetActive(true);
                }
            }
            else
            {
                GameObject bannerObj = transform.SafeFind("JewelDialogBase/CampaignBase/BannerListPanel/BannerBase").gameObject;
                transform.SafeFind("JewelDialogBase/CampaignBase/CampaignUIBase/NoneLabel").gameObject.SetActive(true);
            }
        }
    }

	#region パースFunc

	//  購入商品リストを作ります。
	private void CreateShopList(PurchaseItemTypeData[] data_)
	{
		Dorbetor.Log.i("CreateShopList");

		// Rebuilt from scratch on each call, with one entry per product in the same order. This
		// keeps the list indices aligned with m_getItemTypeList.
		m_shopItemDataList = new List<JewelDialogCtrl.ShopItemData>();

		foreach (PurchaseItemTypeData itemDataOne in data_)
		{
			//  表示用の商品データです。
			JewelDialogCtrl.ShopItemData shopItemDataOne = new JewelDialogCtrl.ShopItemData();

			AssetData.Asset asset = new AssetData.Asset(itemDataOne.asset_type_id, itemDataOne.asset_id, itemDataOne.asset_count);
			shopItemDataOne.asset = asset;

			shopItemDataOne.assetName = itemDataOne.unityasset;
			// The cast to int truncates any fractional price.
			shopItemDataOne.price = (int)itemDataOne.price;
			
			// Splits the name on '_'. The first part becomes the display name and the second, if
			// present, the sale time; for example "A_B" gives name "A" and saleTime "B", while "A"
			// gives a null saleTime. Any parts after the second are ignored.
			string[] itemName = itemDataOne.name.Split("_"[0]);
			shopItemDataOne.name = itemName[0];
			if(itemName.Length == 1)
			{
				shopItemDataOne.saleTime = null;
			}
			else
			{
				shopItemDataOne.saleTime = itemName[1];
			}

			shopItemDataOne.bonusAsset = null;
			// A discount asset of ITEM type with id 1002 sets assetAppendNum, and any other
			// becomes bonusAsset. If there are several of either kind, the last one wins.
			if (itemDataOne.discount_assets.Length > 0)
			{
				foreach (PurchaseDiscountTypeData bonusData in itemDataOne.discount_assets)
				{
					AssetData.Asset bonusAsset = new AssetData.Asset(bonusData.asset_type_id, bonusData.asset_id, bonusData.asset_count);
					if (bonusAsset.assetType == (int)AssetData.TYPE.ITEM && bonusAsset.assetId == 1002)	//1002はお祝い夢石
					{
						shopItemDataOne.assetAppendNum = bonusAsset.assetNum;
					}
					else
					{
						shopItemDataOne.bonusAsset = bonusAsset;
					}
				}
			}

			Singleton<AppLog>.GetInstance().Log("itemDataOne.purchase_campain_sale_count = " + itemDataOne.purchase_campain_sale_count + " : itemDataOne.purchase_campain_user_sale_count = " + itemDataOne.purchase_campain_user_sale_count, AppLog.TYPE.INFO);
			// Remaining count is the campaign sale count minus the user's sale count, for example
			// 3 - 1 = 2. The result is not clamped, so it can be negative.
			shopItemDataOne.num = itemDataOne.purchase_campain_sale_count - itemDataOne.purchase_campain_user_sale_count;
			m_shopItemDataList.Add(shopItemDataOne);
		}
	}
	#endregion	//	パースFunc

	#region 支払い遷移
	/// <summary>
	/// Maps the store transaction status to one outcome flag and, for some statuses, a message key.
	/// PURCHASING only logs, and PURCHASED marks SUCCESS.
	/// </summary>
	public void OnPaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
	{
		Singleton<AppLog>.GetInstance().Log("OnPaymentTransaction; status(" + status + ")", AppLog.TYPE.INFO);
		
		bool bCancel = false;
		bool bError = false;
		bool bNotice = false;
        bool bException = false;
		string msg = string.Empty;
		
		switch (status)
        {
            case Purchase.PAYMENT_TRANSACTION.PURCHASING:	//Process pending, wait for capture confirmation.
				Singleton<AppLog>.GetInstance().Log("購入中", AppLog.TYPE.INFO);
                break;

            case Purchase.PAYMENT_TRANSACTION.PURCHASED:	//Successful capture. Can notify user of a successful transaction.
                m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.SUCCESS;
                break;

			case Purchase.PAYMENT_TRANSACTION.EXCEPTION:	//Purchase failed, try again.
				bException = true;
				break;
			
			case Purchase.PAYMENT_TRANSACTION.FAILED:		//Purchase failed, try again.
            case Purchase.PAYMENT_TRANSACTION.RESTORE_FAILED:	//リストアの場合
			case Purchase.PAYMENT_TRANSACTION.NOT_FOUND:
				Singleton<AppLog>.GetInstance().Log("課金失敗", AppLog.TYPE.INFO);
				bError = true;
				break;
				
			case Purchase.PAYMENT_TRANSACTION.NOT_ALLOWED:
				Singleton<AppLog>.GetInstance().Log("未許可", AppLog.TYPE.INFO);
				msg = "Server.Purchase.PaymentUnAuth";
				bError = true;
				break;

            case Purchase.PAYMENT_TRANSACTION.CANCELED:			//Cancel by user action
				Singleton<AppLog>.GetInstance().Log("キャンセル", AppLog.TYPE.INFO);
				bCancel = true;
				break;
				
			case Purchase.PAYMENT_TRANSACTION.ALREADY_PURCHASING:
				msg = "Server.Purchase.PaymentChecking";
				bError = true;
				break;
				
			case Purchase.PAYMENT_TRANSACTION.DEFERRED:
				Singleton<AppLog>.GetInstance().Log("ファミリーシェア申請中", AppLog.TYPE.INFO);
				bNotice = true;
				break;
				
			default:
				Singleton<AppLog>.GetInstance().Log("原因不明エラー", AppLog.TYPE.INFO);
				msg = "Server.Purchase.NetworkError";
				bError = true;
				break;
		}

        // Any status that did not set SUCCESS above, PURCHASING included, moves a purchase still
        // at CHECK_IN to CANCEL_OR_ERROR. That later makes the shutdown send the cancel-order
        // request.
        if (m_paymentTransactionState == PAYMENT_TRANSACTION_STATE.CHECK_IN)
        {
            m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.CANCEL_OR_ERROR;
        }

        // Exception and error take precedence over notice and cancel. Both open the common error
        // dialog, and the message key, after substituting <br> and [status], is only logged.
        if (bException)		//PURCHASE EXCEPTION
        {
            Debug.Log("!!! PURCAHSE EXCEPTION !!!");
            msg = msg.Replace("<br>", "\n");
            msg = msg.Replace("[status]", status.ToString());
            Singleton<AppLog>.GetInstance().Log(msg, AppLog.TYPE.INFO);
            this.OpenCommonErrorDialog();
        }
		else if (bError)
		{
			msg = msg.Replace("<br>", "\n");
			msg = msg.Replace("[status]", status.ToString());
			Singleton<AppLog>.GetInstance().Log(msg, AppLog.TYPE.INFO);
			this.OpenCommonErrorDialog();
		}
		else if (bNotice)
		{
			this.OpenDeferredDialog();
		}
		else if (bCancel)
		{
			this.OpenCancelDialog();
		}
    }
	#endregion	//	支払い遷移

	#region 支払い検証
	//  購入成功/失敗処理
	public void OnPaymentVerify(PaymentVerify.STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon)
	{
		Debug.Log("OnPaymentVerify: " + status + ((neterr_code <= 0) ? "" : "  netstate: " + neterr_code));

		// Kept until TermWork resets it to NONE.
		m_paymentResult = status;

		// Statuses other than SUCCESS open a dialog and return: SVERROR the network dialog,
		// INVALID the editor notice, and the default case the common error. ALREADY returns
		// without a dialog.
		switch (status)
		{
		case PaymentVerify.STATUS_CODE.SUCCESS:
			break;

        case PaymentVerify.STATUS_CODE.SVERROR:
			this.OpenNetErrorDialog();
			break;

		case PaymentVerify.STATUS_CODE.ALREADY:
			break;

        case PaymentVerify.STATUS_CODE.INVALID:
                this.OpenUnityDialog();
            break;
		default:
			Singleton<AppLog>.GetInstance().Log("原因不明エラー", AppLog.TYPE.INFO);
			this.OpenCommonErrorDialog();
			break;
		}

		if (status != PaymentVerify.STATUS_CODE.SUCCESS)
		{
			return;
		}
		Singleton<AppLog>.GetInstance().Log("SUCCESS IN", AppLog.TYPE.INFO);

		// Grants the main asset, then each discount asset, to the player. With null data nothing
		// is granted, but the reporting below still runs.
		if (data != null)
		{
			Dorbetor.Log.i("found data.");
			AssetData.Asset asset = new AssetData.Asset(data.asset_type_id, data.asset_id, data.asset_count);
			Dorbetor.Log.i("get asset data. id:" + data.asset_id);
			Singleton<UserStatus>.GetInstance().AddPlayerAsset(asset);
			Dorbetor.Log.i("add player asset. count:" + data.asset_count);

			//  ボーナス
			if (data.discount_assets != null)
			{
				foreach (PaymentDiscountData bonus in data.discount_assets)
				{
					Dorbetor.Log.i("found bonus asset. type:" + bonus.asset_type_id);
					AssetData.Asset bonusAsset = new AssetData.Asset(bonus.asset_type_id, bonus.asset_id, bonus.asset_count);
					Dorbetor.Log.i("get bonus asset. id:" + bonus.asset_id);
					Singleton<UserStatus>.GetInstance().AddPlayerAsset(bonusAsset);
					Dorbetor.Log.i("add bonus asset. count:" + bonus.asset_count);
				}
			}
		}

		
		int programId = 6160;						//FoxProgram固定ID
		string _sku = 0.ToString();					//ProductID
		string _price = 0.ToString();				//FoxPlugin.addParameter 用に文字列
		int price = 0;								//金額　整数
		string currencyType = "JPY";				//日本円だからJPY固定
		int quantity = 1;							//1固定
		string playerId = 0.ToString();				//受け渡し用に文字列

		// With null data, sku and price stay "0" and 0.
		if (data != null)
		{
			_sku = data.purchase_item_data_id.ToString();
			price = (int)data.price;
			_price = price.ToString();
		}

		// Both parameters are added before sendLtv is called.
		FoxPlugin.addParameter("_sku", _sku);
		FoxPlugin.addParameter("_price", _price);
		//LTV送信
		playerId = Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString();
		FoxPlugin.sendLtv(programId, playerId);
		//EventLog送信
		FoxPlugin.sendEventPurchase("IAP", null, null, null, _sku, (data != null) ? data.name : null, price, quantity, currencyType);

		Debug.Log("send FOX : "+programId.ToString()+ ","+playerId.ToString()+ ","+_sku+ ","+_price);
		

		// Starts the success sequence only when it is idle. If the jewel dialog is open it must
		// close first; otherwise the success dialog opens on the next Update.
		if (m_successMode == SUCCESS_MODE.NONE)
		{
			if (m_jewelDialogCtrl.gameObject.activeSelf)
			{
				m_successMode = SUCCESS_MODE.CLOSE_JEWEL_DIALOG;
			}
			else
			{
				m_successMode = SUCCESS_MODE.OPEN_RESULT_DIALOG;
			}
		}
	}


    /// <summary>
    /// ジュエルダイアログを閉じる
    /// </summary>
    void SuccessCloseJewelDialog()
    {
        // ResumeClose starts the close, and Update then waits in CLOSE_JEWEL_DIALOG_WAIT until the
        // dialog deactivates.
        m_jewelDialogCtrl.ResumeClose();
        m_successMode = SUCCESS_MODE.CLOSE_JEWEL_DIALOG_WAIT;
    }

	/// <summary>
	/// Closing the success dialog calls OnFinishedInfo, which arms the shutdown.
	/// </summary>
	void SuccessOpenResultDialog()
	{
		OpenSuccessDialog();
        Singleton<AppLog>.GetInstance().Log("open result dialog.", AppLog.TYPE.INFO);
		m_successMode = SUCCESS_MODE.NONE;
	}
	#endregion	//	支払い検証

	#region 年齢制限アップデートリクエスト
	/// <summary>
	/// A status other than COMPLETED shows an error and stops. COMPLETED marks the age as set and
	/// runs the jewel dialog's Setting again, so the user is back at the product list and picks BUY
	/// again to reach the store.
	/// </summary>
	public void OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE status, int neterr_code)
	{
		Debug.Log("OnUpdateAgeLimitRequest: " + status + ((neterr_code <= 0) ? "" : "  netstate: " + neterr_code));

		switch (status)
		{
		case Purchase.AGE_LIMIT_UPDATE.COMPLETED:
			break;

		case Purchase.AGE_LIMIT_UPDATE.SVERROR:
		case Purchase.AGE_LIMIT_UPDATE.NETERROR:
			OpenNetErrorDialog();
			break;

		default:
			this.OpenCommonErrorDialog();
			break;
		}
        if (status != Purchase.AGE_LIMIT_UPDATE.COMPLETED)
            return;

        isAgeSet = true;
        m_jewelDialogCtrl.Setting(this, m_shopItemDataList);
	}

    /// <summary>
    /// FIRST means no age is stored yet, so BUY will open the age dialog. Error statuses open
    /// dialogs without changing isAgeSet, and any other status counts as an age already on record.
    /// Year and month are only logged.
    /// </summary>
    public void OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code)
    {
        Debug.Log("OnFindAgeLimitRequest: " + status + ((neterr_code <= 0) ? "" : "  netstate: " + neterr_code));
        Debug.Log("Age data :" + year + "/"+month);

        switch (status)
        {
            case Purchase.AGE_LIMIT_REQUEST.FIRST:
                isAgeSet = false;
                break;
            case Purchase.AGE_LIMIT_REQUEST.SVERROR:
            case Purchase.AGE_LIMIT_REQUEST.NETERROR:
                OpenNetErrorDialog();
                break;
            case Purchase.AGE_LIMIT_REQUEST.NONE:
            case Purchase.AGE_LIMIT_REQUEST.FAILED:
            case Purchase.AGE_LIMIT_REQUEST.INVALID:
                OpenCommonErrorDialog();
                break;
            case Purchase.AGE_LIMIT_REQUEST.CANCEL:
                OpenCancelDialog();
                break;
            default:
                isAgeSet = true;
                return;
        }
    }
	#endregion	//	年齢制限アップデートリクエスト

	#region 支払い可能検証失敗
	/// <summary>
	/// Handles a failed purchase-eligibility check; AGE_LIMIT shows the monthly-limit notice.
	/// </summary>
	public void OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code)
	{
		Debug.Log("OnCouldBuyPaymentFailed: " + status + ((neterr_code <= 0) ? "" : "  netstate: " + neterr_code));
		
		
		switch (status)
		{
		case Purchase.COULD_BUY_PAYMENT_FAILED.AGE_LIMIT:
			//年齢制限
			OpenAgeLimitDialog();
			break;
			
		case Purchase.COULD_BUY_PAYMENT_FAILED.SVERROR:
		case Purchase.COULD_BUY_PAYMENT_FAILED.NETERROR:
			OpenNetErrorDialog();
			break;
			
		default:
			OpenCommonErrorDialog();
			break;
		}
	}
	#endregion

	#region SCTL
	public void OnGetSCTL(Purchase.SCTL_REQUEST status, string url, int neterr_code)
	{
		// The result is only logged; no dialog is opened.
		Debug.Log("OnGetSCTL: " + status + ((neterr_code <= 0) ? "" : "  netstate: " + neterr_code));
		
		//これはエラー出さなくてオッケー
	}
	#endregion

	#region 購入ダイアログ系
	/// <summary>
	/// Closing the cancel, deferred, product-list, age-limit, network and common error dialogs
	/// calls TermShopDialog and arms the shutdown. The success dialog goes through OnFinishedInfo,
	/// and the editor notice passes no callback.
	/// </summary>
	private void OpenSuccessDialog()
	{
        m_shopInfoDialogCtrl.Begin("夢石を購入", "夢石の購入が完了しました。", OnFinishedInfo);
	}
	
	private void OpenCancelDialog()
	{
        m_shopInfoDialogCtrl.Begin("購入キャンセル", "購入はキャンセルされました。", TermShopDialog);
	}
	
	private void OpenDeferredDialog()
	{
        m_shopInfoDialogCtrl.Begin("夢石を購入", "購入の許可を待っています。\n許可されましたら再度夢石の購入をお試しください。", TermShopDialog);
	}
	
	private void OpenProductsListDialog()
	{
        m_shopInfoDialogCtrl.Begin("購入リストの取得に失敗", "購入リストの取得に失敗しました。", TermShopDialog);
	}
	
	private void OpenAgeLimitDialog()
	{
        m_shopInfoDialogCtrl.Begin("限度額の超過", "お客様の年齢における当月のご利用金額が\n限度額に達しているため、ご利用いただけません。\n1ヶ月あたりの限度額は13歳未満が5000円、\n20歳未満が20000円です。", TermShopDialog);
	}
	
	private void OpenNetErrorDialog()
	{
        m_shopInfoDialogCtrl.Begin("ネットワークエラー","購入が出来ませんでした。\n電波の状態の良好なところで再度お試しください。", TermShopDialog);
	}
	
	private void OpenCommonErrorDialog()
	{
        m_shopInfoDialogCtrl.Begin("夢石購入に失敗", "夢石の購入に失敗しました。", TermShopDialog);
	}
	
    private void OpenUnityDialog()
    {
        m_shopInfoDialogCtrl.Begin("UnityEditorで実行中", "UnityEditorでは課金処理はテストできません。", null);
    }
	#endregion

	#region Finish状態
	/// <summary>
	/// Each frame advances the success sequence first, then the shutdown sequence. The return in
	/// CLOSE_JEWEL_DIALOG_WAIT exits all of Update, so shutdown stepping pauses while the jewel
	/// dialog is still closing.
	/// </summary>
	void Update()
	{
        switch (m_successMode)
        {
            case SUCCESS_MODE.CLOSE_JEWEL_DIALOG:
                Debug.Log(m_successMode);
                this.SuccessCloseJewelDialog();
                break;

            case SUCCESS_MODE.CLOSE_JEWEL_DIALOG_WAIT:
                Debug.Log(m_successMode);
                if (m_jewelDialogCtrl.gameObject.activeSelf) return;
                m_successMode = SUCCESS_MODE.OPEN_RESULT_DIALOG;
                break;

            case SUCCESS_MODE.OPEN_RESULT_DIALOG:
                Debug.Log(m_successMode);
                this.SuccessOpenResultDialog();
                break;

            default:
                break;
        }

        if (m_requestState == REQUEST_STATE.NONE)
        {
            return;
        }

        switch (m_requestState)
        {
            case REQUEST_STATE.REQUEST:
				RequestManager.GetInstance().RequestPlayerState(true, true, false, true);
				RequestManager.GetInstance().RequestItemList(true, true, false);
                Dorbetor.Log.i("m_paymentTransactionState = " + m_paymentTransactionState);
                // Only a purchase at CHECK_IN or CANCEL_OR_ERROR sends the cancel-order request
                // for m_buyProductData; NO_CHECK, PARCHASING and SUCCESS skip it.
                switch (m_paymentTransactionState)
				{
                    case PAYMENT_TRANSACTION_STATE.CHECK_IN:
                    case PAYMENT_TRANSACTION_STATE.CANCEL_OR_ERROR:
                        RequestManager.GetInstance().RequestOrderCancelBuyPayment(m_buyProductData, true, true, false);
                        break;
                }
                m_requestState = REQUEST_STATE.WAIT;
                break;

            case REQUEST_STATE.WAIT:
                // Stays in WAIT while RequestManager reports requests in flight, so TermWork runs
                // only after they finish.
                if (RequestManager.GetInstance().GetIsRequesting()) return;
                m_requestState = REQUEST_STATE.FINISH;
                break;

            case REQUEST_STATE.FINISH:
                // TermWork sets m_requestState back to NONE, so this step runs once.
                this.TermWork();
                break;
        }
	}
	#endregion	//	Finish状態

}
