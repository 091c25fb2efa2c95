/// <summary>
/// 課金通知画面
/// </summary>
using UnityEngine;

/// <summary>
/// 課金画面
/// </summary>
public class PurchaseSample : UnityEngine.MonoBehaviour , PaymentVerifyInterface, PurchaseInterface
{

	/// <summary>
	/// Holds the handle returned by PurchaseService.init and later handed to PurchaseService.dest.
	/// It stays 0 until the init button is pressed.
	/// </summary>
	private int PurchaseServiceId;

	private void Start()
	{
		Debug.Log("is Ready :" + PurchaseService.isReady());

		Dorbetor.Http.base_url = "http://localhost/symfony/web/app_dev.php/";
		// The base address is assigned first, and then Init is called with the connector factory.
		Dorbetor.Http.Init(Dorbetor.UniWebConnector.Factory);
	}

	// Update is called once per frame
	private void Update()
	{
	}

	/// <summary>
	/// Unity can call OnGUI several times per frame. GUI.Button returns true only for the event of
	/// a click, so each block runs once per press. Buttons sit 40 pixels apart, with an extra gap
	/// above the buy buttons.
	/// </summary>
	private void OnGUI()
	{
		if (GUI.Button(new Rect(10, 10, 300, 30), "init Purchase"))
		{
			// This component is passed as both callback interfaces, so the OnPayment and
			// On…Request methods below receive the results.
			PurchaseServiceId = PurchaseService.init(this, this);
		}
		if (GUI.Button(new Rect(10, 50, 300, 30), "dest Purchase"))
		{
			// The stored handle is released first, then the whole service is torn down, and
			// isReady is logged to show the resulting state.
			PurchaseService.dest(PurchaseServiceId);
			PurchaseService.destroy();
			Debug.Log("is Ready :" + PurchaseService.isReady());
		}

		if (GUI.Button(new Rect(10, 100, 300, 30), "iOS buyProduct"))
		{
			// The iOS and Android buttons call the same method and differ only in the product
			// identifier they send.
			PurchaseService.buyProduct("com.dorbetor.GachidamaTest.P000");
		}

		if (GUI.Button(new Rect(10, 140, 300, 30), "Android buyProduct"))
		{
			PurchaseService.buyProduct("com.company.theatre.test000");
		}

		if (GUI.Button(new Rect(10, 180, 300, 30), "getProductsList"))
		{
			PurchaseService.getProductsList();
		}

		if (GUI.Button(new Rect(10, 220, 300, 30), "setAge 2015/01"))
		{
			// A fixed year and month of 2015/01, matching the button label.
			int year = 2015;
			int month = 1;
			PurchaseService.setAge(year, month);
		}
		
		if (GUI.Button(new Rect(10, 260, 300, 30), "getAge"))
		{
			PurchaseService.getAge();
		}
		
		if (GUI.Button(new Rect(10, 300, 300, 30), "isReady"))
		{
			Debug.Log("is Ready :" + PurchaseService.isReady());
		}
	}


	/// <summary>
	/// Maps each transaction status to a log line, an error flag and a message key. CANCELED logs
	/// without flagging an error. NONE and unknown values set a key but leave isError false, so no
	/// error line is printed.
	/// </summary>
	public void OnPaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
	{
		Debug.Log("OnPaymentTransaction; status(" + status + ")");
		bool isError = false;
		string errmsg = string.Empty;

		switch (status)
		{
			case Purchase.PAYMENT_TRANSACTION.PURCHASING:
			case Purchase.PAYMENT_TRANSACTION.PURCHASED:
			case Purchase.PAYMENT_TRANSACTION.VERIFY:
				Debug.Log("課金処理中");
				break;
			case Purchase.PAYMENT_TRANSACTION.FAILED:
			case Purchase.PAYMENT_TRANSACTION.RESTORE_FAILED:
			// For FAILED, RESTORE_FAILED and NOT_FOUND, errmsg stays empty, so the later log
			// prints "error : " with no text.
			case Purchase.PAYMENT_TRANSACTION.NOT_FOUND:
				Debug.Log("課金失敗");
				isError = true;
				break;
			case Purchase.PAYMENT_TRANSACTION.NOT_ALLOWED:
				Debug.Log("未許可");
				errmsg = "Server.Purchase.PaymentUnAuth";
				isError = true;
				break;
			case Purchase.PAYMENT_TRANSACTION.CANCELED:
				Debug.Log("キャンセル");
				break;
			case Purchase.PAYMENT_TRANSACTION.ALREADY_PURCHASING:
				errmsg = "Server.Purchase.PaymentChecking";
				isError = true;
				break;
			case Purchase.PAYMENT_TRANSACTION.NONE:
			default:
				Debug.Log("原因不明エラー");
				errmsg = "Server.Purchase.NetworkError";
				break;
		}

		if (isError)
		{
			// Turns "<br>" into newlines and fills "[status]" with the enum name. The keys set
			// above contain neither token, so they pass through unchanged.
			errmsg = errmsg.Replace("<br>", "\n");
			errmsg = errmsg.Replace("[status]", status.ToString());
			Debug.Log("error : " + errmsg);
		}
	}

	public void OnPaymentVerify(PaymentVerify.STATUS_CODE status,PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon)
	{
		// The network code is appended only when positive. For example, 0 or -1 adds nothing,
		// while 404 adds "  netstate: 404".
		Debug.Log("OnPaymentVerify: " + status + ((neterr_code <= 0) ? string.Empty : "  netstate: " + neterr_code));
		// Every case is empty, so the status has no effect beyond the log line.
		switch (status)
		{
			case PaymentVerify.STATUS_CODE.FAILED:
				break;
			case PaymentVerify.STATUS_CODE.SVERROR:
				break;
			case PaymentVerify.STATUS_CODE.INVALID:
				break;
			case PaymentVerify.STATUS_CODE.SUCCESS:
				break;
		}	
	}
	
	public void OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE status, int neterr_code)
	{
		Debug.Log("OnUpdateAgeLimitRequest: " + status + ((neterr_code <= 0) ? string.Empty : "  netstate: " + neterr_code));
	}
	
	public void OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code)
	{
		Debug.Log("OnFindAgeLimitRequest: " + status + ((neterr_code <= 0) ? string.Empty : "  netstate: " + neterr_code));
		Debug.Log("Age data :" + year + "/" + month);
	}
	
	/// <summary>
	/// Logs the request status, then every field of each returned product.
	/// </summary>
	public void OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST status, PurchaseItemTypeData[] data, int neterr_code)
	{
		Debug.Log("OnProductsListRequest: " + status + ((neterr_code <= 0) ? string.Empty : "  netstate: " + neterr_code));

		foreach (PurchaseItemTypeData datatype in data)
		{
			Debug.Log("purchase_item_data_id : " + datatype.purchase_item_data_id);
			Debug.Log("name : " + datatype.name);
			Debug.Log("price : " + datatype.price);
			Debug.Log("item_identifier : " + datatype.item_identifier);
			Debug.Log("asset_type_id : " + datatype.asset_type_id);
			Debug.Log("asset_id : " + datatype.asset_id);
			Debug.Log("asset_count : " + datatype.asset_count);
			Debug.Log("effective_from : " + datatype.effective_from);
			Debug.Log("effective_to : " + datatype.effective_to);

			// The "Discount Data" header and its entries appear only when the product has at least
			// one discount asset.
			if (datatype.discount_assets.Length > 0)
			{
				Debug.Log("Discount Data");
				foreach(PurchaseDiscountTypeData ddatatype in datatype.discount_assets)
				{
					Debug.Log("discount asset_type_id : " + ddatatype.asset_type_id);
					Debug.Log("discount asset_id : " + ddatatype.asset_id);
					Debug.Log("discount asset_count : " + ddatatype.asset_count);
				}
			}

		}
	}
	
	public void OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code)
	{
		Debug.Log("OnCouldBuyPaymentFailed: " + status + ((neterr_code <= 0) ? string.Empty : "  netstate: " + neterr_code));
	}
	
	public void OnGetSCTL(Purchase.SCTL_REQUEST status, string url, int neterr_code)
	{
		Debug.Log("OnGetSCTL: " + status + ((neterr_code <= 0) ? string.Empty : "  netstate: " + neterr_code));
	}

}
