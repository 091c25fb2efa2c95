/*
 * Sends an Android in-app purchase receipt to the server for checking and reports the outcome
 * through one static PaymentVerifyInterface callback. verifyData RSA-encrypts the sid and appends
 * it to the URL path, and RSA-encrypts the signed receipt and signature into the POST field
 * receiptData. It then decodes the reply with Ralnezo.Rpc and maps it to a STATUS_CODE. All state
 * is static, so one callback and one timeout are shared app-wide. Start passes a null callback, so
 * setCallback must be called after it. Each result from a response or a network error carries a
 * Reconnector that resends the same handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
* 各アセットの個数データ
*/
public class PaymentVerifyTypeData{
    public int 			purchase_item_data_id;
	public string 		name;
	public float 		price;
	
	public int 			asset_type_id;
	public int 			asset_id;
	public int 			asset_count;
	public long 		purchase_date_ms;
	public string 		product_id;
	public long			transaction_id;
	public List<PaymentDiscountData>	discount_assets;
	/// <summary>
	/// A value of 1 makes verifyData report ALREADY; with non-null data, any other value is
	/// reported as SUCCESS.
	/// </summary>
	public int			already_inserted;
}

/**
* 各アセットの個数データ
*/
public class PaymentDiscountData{
    public int 			purchase_discount_id;
	public int 			asset_type_id;
	public int 			asset_id;
	public int 			asset_count;
}

/**
*	Server通信-レシート検証
*  purchase_receive/{energy_id}/
*/
public class PaymentVerify : MonoBehaviour {
	/// <summary>
	/// Host object for the Update timeout loop; destroy removes it.
	/// </summary>
	private static GameObject mGameObject = null;
	private static PaymentVerifyInterface callback;
	private static float			mTime;
	private static EventDelegate.Callback	mCallback;
	
	/// <summary>
	/// FAILED comes only from rpc.err == 1. INVALID covers null arguments, any other positive err,
	/// and a reply without data. SVERROR covers network errors and the timeout.
	/// </summary>
	public enum STATUS_CODE { NONE, SUCCESS, FAILED, ALREADY, SVERROR, INVALID };
	/// <summary>
	/// Each instance resends the already-built handler, so a retry reuses the same URL and body
	/// without re-encrypting.
	/// </summary>
	public delegate void Reconnector();
	/**
	*	初期化.
	*	static srtart()が呼ばれない時があるので、ゲームオブジェクトをつかってStart()をつかう
	*/
	public void Start() {
		init(gameObject, null);

	}

	/**
	*	破棄.
	*/
	public static void destroy(){
		if(mGameObject != null){
			GameObject.Destroy(mGameObject);
		}
		// With no callback, later results fall through to finishPaymentVerify.
		callback	= null;

	}
	
	/**
	*	PaymentVerify初期化.
	*	初期化で親ゲームオブジェクトを指定できる
	*/
	public static void init(GameObject gameObj, PaymentVerifyInterface _callback){
		// A supplied object is used as the host as is, with no component added. Otherwise a new
		// object gets a PaymentVerify component so its Update runs.
		if(gameObj != null){
			mGameObject	= gameObj;
		}
		else{
			mGameObject	= new GameObject("PaymentVerifyPref");
			mGameObject.AddComponent<PaymentVerify>();
		}
		
		setCallback(_callback);
	}

	/**
	*	コールバック設定.
	*/
	public static void setCallback(PaymentVerifyInterface _callback){
		callback	= _callback;
	}
	
	/**
	*	アプリ内購入レシート検証.
	*	@param sid
	*	@param receipt
	*	@param signature
	*/
	public static void verifyData(string sid , string receipt, string signature){
		// If any argument is null, nothing is sent and INVALID is reported with no Reconnector.
		if(sid == null || receipt == null || signature == null){
			Dorbetor.Log.e("sid:"+(sid != null)+"   receipt:"+(receipt != null)+"   signature:"+(signature != null));
			callbackStatus(STATUS_CODE.INVALID, null, -1, null); 
			return;
		}

		string	url	= null;
		
		Hashtable		receipt_data	= new Hashtable();
		Hashtable		sign_data	= new Hashtable();
		receipt_data.Add("sid", sid);
		string json		= Dorbetor.NewJSON.JsonEncode(receipt_data);//各パラメータ出力
		// The encrypted sid becomes part of the URL path, not a form field.
		string encJson	= Ralnezo.Security.encrypt(Ralnezo.Security.Mode.RSA , json);
		
		sign_data.Add("signedData", receipt);
		sign_data.Add("signature", signature);
		
		url	= "purchase/receive_android/";
		
		string	sign_json		= Dorbetor.NewJSON.JsonEncode(sign_data);//各パラメータ出力
		string	sign_encJson	= Ralnezo.Security.encrypt(Ralnezo.Security.Mode.RSA , sign_json);
		
		Debug.Log("[Server]PaymentVerify - verifyData(Json): "+json.Length );
		Debug.Log("[Server]PaymentVerify - verifyData(URL): "+url+encJson );
		
		//コネクション作成
		
		Dictionary<string,string>	httpGetValue	= new Dictionary<string, string>();
		httpGetValue.Add("receiptData", sign_encJson);
		Dorbetor.HttpHandler	hdl = new Dorbetor.HttpHandler(url + encJson, Dorbetor.HttpHandler.Method.POST, httpGetValue, -1);
		
		// The lambda captures hdl, so retries go through httpConnect with the same handler.
		Reconnector  recon = () => {
            httpConnect(hdl);
        };
		Dorbetor.Log.d(hdl.url );
		hdl.loaded = (data) => {
			string encStr = System.Text.Encoding.UTF8.GetString(data);
			Debug.Log("[s_d]PaymentVerify - verifyData(Response): "+encStr );//レスポンスを出力
			hdl.loaded 	= null;
			
			Ralnezo.Rpc<PaymentVerifyTypeData, int>	rpc = new Ralnezo.Rpc<PaymentVerifyTypeData, int>(	Ralnezo.Security.Mode.X_OR,
																													encStr
																													);
			// Any positive err is an error: 1 means FAILED and any other value means INVALID. Both
			// keep recon so the caller can retry.
			if(rpc.err > 0){//エラー時
				if(rpc.err == 1){
					callbackStatus(STATUS_CODE.FAILED, null, -1, recon);
					return; 
				}
				else{
					Dorbetor.Log.e("Has Error Data : "+rpc.err);
					callbackStatus(STATUS_CODE.INVALID, null, -1, recon); 
					return;
				}
			}
			else{
				// The already_inserted check runs before the success branch, so duplicate
				// registrations are never reported as SUCCESS.
				if(rpc.data != null
				&& rpc.data.already_inserted == 1 ){//二重登録
					Dorbetor.Log.e("already_inserted");
					callbackStatus(STATUS_CODE.ALREADY, rpc.data, -1, recon);
					return; 
				}
				else if( rpc.data != null){//成功 
					callbackStatus(STATUS_CODE.SUCCESS, rpc.data, -1, recon);
					return;
				}
				else{
					Dorbetor.Log.e("Dont Has Error Data : " + Dorbetor.NewJSON.JsonEncode(rpc));
					callbackStatus(STATUS_CODE.INVALID, null, -1, recon);
					return; 
				}
				
				
			}
		};
		
		hdl.error = (error_code, handle) =>{
			// Only this path forwards a real network error code; response paths pass -1.
			callbackStatus(STATUS_CODE.SVERROR, null, error_code, recon);
			return;
		};
		
		httpConnect(hdl);
	}
	
	/**
	*	タイムアウト時.
	*/
	private static void OnTimeOut(){
		Dorbetor.Log.i("OnTimeOut");
		// A timeout reports SVERROR with code 0 and no Reconnector.
		callbackStatus(STATUS_CODE.SVERROR, null, 0, null);
	}
	
	/**
	*	タイムアウト設定
	*	@param sec_ タイムアウトまでの時間
	*	@param callback_ タイムアウト時に呼び出すメソッド
	*/
	private static void StartTimeOutCheck(float sec_, EventDelegate.Callback cb_){
		Dorbetor.Log.d("StartTimeOutCheck");
		// A non-zero mTime starts the countdown in Update.
		mTime		= sec_;
		mCallback	= cb_;
	}
	
	/**
	*	更新処理
	*/
	void Update() {
		// Zero means no timeout is pending.
		if(mTime == 0f){return;}
		
		mTime	-= Time.deltaTime;
		Dorbetor.Log.d("mTime:"+mTime);
		if(mTime > 0f){return;}
		
		Dorbetor.Log.i("Time Out.");
		
		// Resetting mTime and clearing mCallback makes the timeout fire only once. For example,
		// with 3 seconds at 60 fps it fires after about 180 frames.
		mTime	= 0.0f;
		if(mCallback != null){
			mCallback.Invoke();
			mCallback	= null;
		}
	}
	
	/**
	*	コールバックステータス取得
	*/
	public static void callbackStatus(STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, Reconnector recon)
	{
		if(callback != null){
			callback.OnPaymentVerify(status, data, neterr_code, recon);
		}
		else{
			// finishPaymentVerify is empty, so without a callback the result is dropped.
			finishPaymentVerify();
		}
	}
	
	/**
	*	PaymentVerify終了処理.
	*/
	public static void finishPaymentVerify()
	{
	}
	
	/// <summary>
	//=============================================
	//HTTP接続
	//=============================================
	/// </summary>
	static void httpConnect(Dorbetor.HttpHandler hdl){
	    Dorbetor.Http.connect(hdl);
	}
}
