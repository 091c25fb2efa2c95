/*
 * Wraps an Android purchase plugin, a Java object created by class name, and the game server's
 * purchase endpoints behind static methods, and reports results through one PurchaseInterface
 * callback set by init. Each server call puts the session id and other values in a Hashtable,
 * JSON-encodes it, encrypts it in X_OR mode, appends it to an endpoint path and sends a GET; the
 * handler's loaded and error delegates turn the reply into a status enum for the callback. A
 * purchase runs buyProduct, then the could_buy_payment check, then retryProduct into the plugin,
 * and the plugin's state strings come back through the public OnPlugin methods on the component
 * that init adds. Static fields hold the age-verification state and the product in progress, and
 * every path shares them; init must run before any method that touches mPurchase.
 */
using UnityEngine;
using System.Collections;
using Dorbetor;
using Ralnezo;

/// <summary>
/// App内課金
/// Androidをラップする
/// </summary>
public class Purchase : MonoBehaviour
{
 	//年齢認証-年齢確認OK
	private const string CONFRIM_AGE_LIMIT_OK	  = "ConfrimAgeLimitOK";
	//年齢認証-年齢確認キャンセル
	private const string CONFRIM_AGE_LIMIT_CANCEL = "ConfrimAgeLimitCancel";
	//年齢認証-年齢入力キャンセル
	private const string INPUT_AGE_LIMIT_CANCEL	  = "InputAgeLimitCancel";
	//年齢認証-年齢入力リトライ（送信）
	private const string INPUT_AGE_LIMIT_RETRY	  = "InputAgeLimitRetry";
	
	//決済-トランザクション状態を取得要求
	private const string PAYMENT_TRANSACTION_PURCHASING	= "PaymentTransactionPurchasing";
	//決済-トランザクション状態を取得完了
	private const string PAYMENT_TRANSACTION_PURCHASED	= "PaymentTransactionPurchased";
	//決済-トランザクション状態を取得失敗
	private const string PAYMENT_TRANSACTION_FAILED		= "PaymentTransactionFailed";
	//決済-トランザクション状態を取得復元失敗
	private const string PAYMENT_TRANSACTION_RESTORE_FAILED	= "PaymentTransactionRestoreFailed";
	//決済-トランザクション状態を取得検証
	private const string PAYMENT_TRANSACTION_VERIFY	    = "PaymentTransactionVerify";
	//決済-トランザクション状態を取得存在しない
	private const string PAYMENT_TRANSACTION_NOTFOUND	= "PaymentTransactionProductNotFound";
	//決済-トランザクション状態を取得キャンセル
	private const string PAYMENT_TRANSACTION_CANCEL     = "PaymentTransactionPushCancel";
	//決済-トランザクション状態を取得許可なし
	private const string PAYMENT_TRANSACTION_NOTALLOWED = "PaymentTransactionNotAllowed";
	//決済-トランザクション状態を取得ほかのの人から許可される
	private const string PAYMENT_TRANSACTION_DEFERRED   = "PaymentTransactionDeferred";
	//決済-トランザクション状態例外発生
	private const string PAYMENT_TRANSACTION_EXCEPTION  = "PaymentTransactionException";
	/// <summary>
	/// Wrapper holding a purchase_list array of PurchaseItemTypeData.
	/// </summary>
	protected class PurchaseListData
	{
	    public PurchaseItemTypeData[] purchase_list;
    }
	/// <summary>
	/// Typed data of age-limit replies as built by Ralnezo.Rpc; from find_age_limit, a nonzero
	/// error means the user is not yet verified, and input_year and input_month stay strings that
	/// the year and month properties parse.
	/// </summary>
	protected class AgeLimitData
	{
		public int error;
		public string input_year;
		public string input_month;
		public string confrim_msg;
	}
	/// <summary>
	/// Reply to could_buy_payment: error 1 is a refusal shown with dialog_msg, any other positive
	/// error counts as a server error, and 0 or below lets the purchase go on.
	/// </summary>
	protected class CouldBuyPaymentData
	{
		public int error;
		public string dialog_msg;
	}
	/// <summary>
	/// 購入一覧取得状態
	/// </summary>
	public enum PURCHASE_LIST_REQUEST
	{
		/// <summary>
		/// Passed to OnProductsListRequest: COMPLETED carries the item array, FAILED comes from a
		/// null body or a null decrypt result, and NETERROR carries the HTTP error code; the other
		/// cases pass -1 as the code.
		/// </summary>
		NONE,
	   	COMPLETED,
		FAILED,
		NETERROR
	}
	/// <summary>
	/// Outcomes reported to OnFindAgeLimitRequest: ALREADY with the cached year and month, FIRST
	/// when the server says the user is unverified and dialogs are off, CANCEL from either plugin
	/// dialog, INVALID for empty data or an unknown confirm status, FAILED when rpc.err is above 0,
	/// and NETERROR with the HTTP code.
	/// </summary>
	public enum AGE_LIMIT_REQUEST
	{
		NONE,
	   	COMPLETED,
		FAILED,
		SVERROR,
		INVALID,
		ALREADY,
		CANCEL,
		FIRST,
		NETERROR
	}
	/// <summary>
	/// Reported to OnUpdateAgeLimitRequest; SVERROR and NETERROR reach the callback only when
	/// system dialogs are off, because otherwise the retry dialog is shown in their place.
	/// </summary>
	public enum AGE_LIMIT_UPDATE
	{
		NONE,
	   	COMPLETED,
		SVERROR,
		NETERROR
	}
	/// <summary>
	/// Passed to OnCouldBuyPaymentFailed after finishPurchase has already cleared the pending
	/// product: AGE_LIMIT for server error 1, SVERROR for the other server failures, and NETERROR
	/// with the HTTP code.
	/// </summary>
	public enum COULD_BUY_PAYMENT_FAILED
	{
		NONE,
		AGE_LIMIT,
		FAILED,
		SVERROR,
		NETERROR
	}
	/// <summary>
	/// 決済状態
	/// </summary>
	public enum PAYMENT_TRANSACTION
	{
		/// <summary>
		/// NONE is also what the callback receives when the plugin sends a status string that none
		/// of the constants match; buyProductFailed turns NONE into FAILED.
		/// </summary>
		NONE,
		PURCHASING,		//ー決済-トランザクション状態を取得要求
		PURCHASED,		//ー決済-トランザクション状態を取得完了
		FAILED,			//ー決済-トランザクション状態を取得失敗
		RESTORE_FAILED,	//ー決済-トランザクション状態を取得復元失敗
		NOT_FOUND,		//ー決済-トランザクション状態を取得存在しない
		CANCELED,		//ー決済-トランザクション状態を取得キャンセル
		NOT_ALLOWED,	//ー決済-トランザクション状態を取得許可なし
		/// <summary>
		/// Produced locally by buyProduct, not mapped from a plugin string, when mProductsId is
		/// still set from an earlier purchase.
		/// </summary>
		ALREADY_PURCHASING,	//ー決済-既に購入処理中
		VERIFY,			//ー決済-トランザクション状態を取得検証
		DEFERRED,		//ー決済-トランザクション状態ほかのの人から許可される
		EXCEPTION,		//ー決済-トランザクション状態を取得例外発生
	}
	/// <summary>
	/// SCTL情報取得状態
	/// </summary>
	public enum SCTL_REQUEST
	{
		/// <summary>
		/// Reported to OnGetSCTL; only COMPLETED carries a url, and the other cases pass
		/// string.Empty.
		/// </summary>
		NONE,
		COMPLETED,
		SVERROR,
		NETERROR
	}
	/// <summary>
	/// Androidラップクラスの生成用
	/// </summary>
	private static AndroidJavaObject		mPurchase;
	/// <summary>
	/// コールバック通知用のインスタンス
	/// </summary>
	private static Purchase instance;

	/// <summary>
	/// Product id of the purchase in progress; while it is non-null, buyProduct refuses new
	/// purchases. finishPurchase, destroy and the failure and cancel statuses in
	/// OnPluginPaymentTransaction clear it, while PURCHASED leaves it set until finishPurchase
	/// runs.
	/// </summary>
	private static string mProductsId;
	/// <summary>
	/// コールバック受信用のGameObject
	/// </summary>
    private static GameObject mGameObject;
	//プラットフォーム毎の処理共通のコールバック
	private static PurchaseInterface callback;
	//ユーザ情報とセッションID
	private static string mSessionId;
	//年齢認証入力情報（年）
	private static string mAgeLimitInputYear;
	//年齢認証入力情報（月）
	private static string mAgeLimitInputMonth;
	//年齢認証ダイアログ表示状態
	private static bool bAgeLimitFirstAccess;
	//年齢認証確認
	private static bool bConfrimAgeLimit;
	//年齢認証に失敗した場合のエラーメッセージ
	private static string mErrorAgeLimitMsg;
	
	/// <summary>
	/// 年齢認証入力情報（年）のアクセサ
	/// </summary>
	/// <value>The year.</value>
	private static int year {
		// Parses the cached year string: "1990" gives 1990, while null, empty or non-numeric text
		// makes TryParse fail and gives 0.
		get { 
			int ret_val = 0;
			if (int.TryParse(Purchase.mAgeLimitInputYear, out ret_val)) {
				return ret_val;
			}
			return 0;
		}
	}
	/// <summary>
	/// 年齢認証入力情報（月）のアクセサ
	/// </summary>
	/// <value>The month.</value>
	private static int month {
		// Same rule for the month: "4" gives 4, and null or unparsable text gives 0.
		get { 
			int ret_val = 0;
			if (int.TryParse(Purchase.mAgeLimitInputMonth, out ret_val)) {
				return ret_val;
			}
			return 0;
		}
	}
	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start()
	{
		// Only the first Purchase component becomes instance; components added by later init calls
		// leave it unchanged.
		if(instance == null)
		{
			instance = this;
		}
	}
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="gameObj">Game object.</param>
	/// <param name="_callback">Callback.</param>
	public static void init(UnityEngine.GameObject gameObj,PurchaseInterface _callback)
	{
        // A GameObject the caller passes in is reused; otherwise a new one named PurchasePref is
        // created, and its name is the value the plugin receives in init.
        if( gameObj != null ){ mGameObject = gameObj; }
        else{ mGameObject = new GameObject("PurchasePref"); }
		// This component carries the public OnPlugin methods; each call to init adds another one,
		// even to the same GameObject.
		mGameObject.AddComponent<Purchase>();
		callback = _callback;
		//初回起動状態
		Purchase.bAgeLimitFirstAccess = true;
		//初期化
		mPurchase = new AndroidJavaObject("com.dorbetor.purchase.PurchasePlugin");
        // Every later mPurchase call depends on this object, so the static methods that use it
        // throw a null reference before init has run.
        mPurchase.Call( "init", mGameObject.name );
	}
	/// <summary>
	/// OSごとのダイアログによる通知を許可しダイアログを出すか
	/// 許可時は戻り値が返らない為こちらでハンドリングできない
	/// </summary>
	/// <param name="is_enable">If set to <c>true</c> is enable.</param>
	private static bool mIsEnableSystemDialog = true;	
	/// <summary>
	/// When false, the show methods return at once, and age-limit lookup and update failures go to
	/// the callback as FIRST, SVERROR or NETERROR; when true, those cases open a plugin dialog and
	/// the callback is not called for them.
	/// </summary>
	public static void enableSystemDialog(bool is_enable)
	{
		mIsEnableSystemDialog = is_enable;
	}
	/// <summary>
	/// 製品のリスト取得
	/// </summary>
	/// <param name="sid">Sid.</param>
	public static void getProductsList(string sid)
	{
		// The session id stored here is reused by later plugin callbacks, for example when the
		// input picker is opened.
		Purchase.mSessionId = sid;
		//リクエスト情報生成
		string purchaseUri = null;
		// The encrypted JSON is appended straight onto this path, so the request carries its
		// parameters in the URL of a GET.
		purchaseUri = "purchase/list_android/";
		Hashtable dataTable = new Hashtable();
		//ユーザ情報とコモンパラメータをsession_idに
		dataTable.Add("sid",sid);
		//JSON化してエンコードして
		string jsonData = NewJSON.JsonEncode(dataTable);
		string dcskey = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR,jsonData);
		//リクエスト情報生成 
		Dorbetor.HttpHandler hdl = new Dorbetor.HttpHandler(
                                                   purchaseUri + dcskey, 
                                                   Dorbetor.HttpHandler.Method.GET
                                                  );
		Purchase.trace(purchaseUri);
		// A null body reports FAILED with code -1, the value used in this class when there is no
		// network error code.
		hdl.loaded = delegate(byte[] data){
			Debug.Log("[s_d]purchase get item list");
			//失敗してないか
			if (data == null){
				if(callback != null){
					callback.OnProductsListRequest(
						Purchase.PURCHASE_LIST_REQUEST.FAILED,
						null,
						-1
					);
				}
				return;
			}
			//レスポンスをデコードして
			string responseData = System.Text.Encoding.UTF8.GetString(data); 
			// A null result from decrypt counts as an unusable reply and falls through to the
			// FAILED report below.
			string ralnezoResponse  = Ralnezo.Security.decrypt(Ralnezo.Security.Mode.X_OR,responseData);
			//有効な場合のみ
			if (ralnezoResponse != null)
			{
				//JSON文字列をニューJSONするっと
				Hashtable responseTable = (Hashtable) NewJSON.JsonDecode(ralnezoResponse);
				// Each purchase_list entry is a Hashtable given to the PurchaseItemTypeData
				// constructor, in server order; a list of three entries fills itemTypes[0] to
				// itemTypes[2].
				ArrayList serverItemList = (ArrayList)responseTable["purchase_list"];
				//ハッシュ持ってる配列からPurchaseItemTypeDataをいっぱい生成して
				PurchaseItemTypeData[] itemTypes = new PurchaseItemTypeData[serverItemList.Count];
				int index = 0;
				foreach (Hashtable values in serverItemList) {
					itemTypes[index++] = new PurchaseItemTypeData(values);
				}
				// purchase_info is optional; when present, its commercial_mst_list is stored on
				// the UserStatus singleton before the callback runs, so the callback can already
				// read it.
				if(responseTable["purchase_info"] != null)
				{
					Hashtable purchase_info = (Hashtable)responseTable["purchase_info"];
					Singleton<UserStatus>.GetInstance().purchaseCommercialList = (ArrayList)purchase_info["commercial_mst_list"];

				}
			
				if(callback != null)
				{
					callback.OnProductsListRequest(
					Purchase.PURCHASE_LIST_REQUEST.COMPLETED,
					itemTypes,
					-1
						);
				}
				return;
			}
			if(callback != null)
			{
				callback.OnProductsListRequest(
					Purchase.PURCHASE_LIST_REQUEST.FAILED,
					null,
					-1
				);
			}
			return;
		};		
		// The HTTP error code is passed through unchanged with NETERROR.
		hdl.error = delegate(int error_code, Dorbetor.HttpHandler handle){
			//失敗完了通知
			if (callback != null) {
				callback.OnProductsListRequest(
					Purchase.PURCHASE_LIST_REQUEST.NETERROR,
					null,
					error_code
				);
			}
			return;
		};
		Purchase.httpConnect(hdl);
	}
	/// <summary>
	/// 製品の購入
	/// </summary>
	public static void buyProduct(string sid,string products_id)
	{
		// A set mProductsId means a purchase is still open, so a second call is refused with
		// ALREADY_PURCHASING and the stored id and session stay as they were.
		if(Purchase.mProductsId != null){
			Purchase.buyProductFailed(Purchase.PAYMENT_TRANSACTION.ALREADY_PURCHASING);
			return;
		}
		// Stored before the server check, because couldBuyPaymentUserData sends mProductsId as
		// product_id and retryProduct later passes it to the plugin.
		Purchase.mProductsId = products_id;
		Purchase.mSessionId  = sid;
		Purchase.couldBuyPaymentUserData(sid);
	}
	/// <summary>
	/// 製品の再購入（AGEと通信が正常に終了した場合のみ）
	/// </summary>
	public static void retryProduct()
	{
		//初期値設定されていない
		if (Purchase.mProductsId == null){
			// buyProductFailed turns NONE into FAILED for the callback.
			Purchase.buyProductFailed(Purchase.PAYMENT_TRANSACTION.NONE);
			return;
		}
		// Reaches the plugin with the product kept from buyProduct; couldBuyPaymentUserData calls
		// this once the server allows the purchase.
		Purchase.calcBuyingProduct(Purchase.mProductsId);
	}
	/// <summary>
	/// Calcs the 製品の購入計算Android
	/// </summary>
	/// <param name="products_id">Products identifier.</param>
	private static void calcBuyingProduct(string products_id)
	{
		// Starts the plugin's purchase; its progress returns later as status strings handled by
		// OnPluginPaymentTransaction.
		Purchase.mPurchase.Call("buyProduct"/*Method*/, products_id/*args*/);
	}
	/// <summary>
	/// Buies the product failed.
	/// </summary>
	/// <param name="t">T.</param>
	private static void buyProductFailed(Purchase.PAYMENT_TRANSACTION t = Purchase.PAYMENT_TRANSACTION.NONE)
	{
		// With a callback, the caller receives the status and is left to end the transaction;
		// without one, finishPurchase clears mProductsId and ends it here.
		if (Purchase.callback != null){
			if (t == Purchase.PAYMENT_TRANSACTION.NONE){
				t = Purchase.PAYMENT_TRANSACTION.FAILED;
			}
			Purchase.callback.OnPaymentTransaction(t);
		}else{
			Purchase.finishPurchase();
		}
	}
	/// <summary>
	/// 署名付きのレシートデータを取得
	/// </summary>
	/// <returns>The signed recipt data.</returns>
	public static string getReceiptData()
	{
		// Synchronous calls into the plugin that return the strings it holds for the current
		// transaction, used together for receipt checks.
		return mPurchase.Call<string>("getSignedData");
	}
	/// <summary>
	/// レシート認証に必須のパラメータ署名（getReceiptData()と合わせて使用）
	/// </summary>
	/// <returns>The signature.</returns>
	public static string getSignature()
	{
		return mPurchase.Call<string>("getSignature");
	}
	/// <summary>
	/// レシート認証に必須のパラメータ署名（getReceiptData()と合わせて使用）
	/// Android用トランザクション情報取得
	/// </summary>
	/// <returns>The transaction.</returns>
	public static string getTransaction()
	{
		return mPurchase.Call<string>("getTransaction");
	}
	/// <summary>
	/// トランザクションの消費を行うと決済処理は終了する
	/// </summary>
	public static void finishPurchase()
	{
		// The id is cleared before the plugin call, so buyProduct accepts a new purchase even if
		// finishTransaction throws.
		Purchase.mProductsId = null;
		trace("[Purchase]finishPurchase");
		Purchase.mPurchase.Call("finishTransaction");
	}
	/// <summary>
	/// オブジェクトの破棄を行うと判断の終了
	/// 後の復元を行う場合には必要ない
	/// </summary>
	public static void destroy()
	{
		// Releases the plugin, destroys the GameObject that init used or created, and clears the
		// pending product; mPurchase keeps its reference until init replaces it.
		Purchase.mPurchase.Call("destroy");
		if(mGameObject != null){
			UnityEngine.GameObject.Destroy(mGameObject);
		}
		Purchase.mProductsId = null;
	}
	/// <summary>
	/// デバッグ用購入内容全クリア
	/// </summary>
	public static void debugAllClearPurchase(){
		// Ends the plugin transaction but, unlike finishPurchase, leaves mProductsId as it is.
		Purchase.mPurchase.Call("finishTransaction");
	}
	//========================================================================================
	/// <summary>
	/// 年齢認証情報の取得（決済する際に呼ぶ）
	/// </summary>
	/// <param name="sid">Sid.</param>
	public static void findAgeLimitUserData(string sid)
	{
		//既に年齢を聞いていた場合
		if (Purchase.bConfrimAgeLimit)
		{
			// Once verified in this session, it answers ALREADY from the cached year and month
			// without sending a request.
			if (callback != null) {
				callback.OnFindAgeLimitRequest(
					Purchase.AGE_LIMIT_REQUEST.ALREADY,
					Purchase.year,
					Purchase.month,
					-1
				);
			}
			return;
		}
		// Kept so that OnPluginConfrimAgeLimit can pass the same session to showInputAgeLimit.
		Purchase.mSessionId = sid;
		///リクエスト情報生成
		string purchaseUri = "purchase/find_age_limit/";
		Hashtable dataTable = new Hashtable();
		///ユーザ情報とコモンパラメータをsession_idに
		dataTable.Add("sid",sid);
		///JSON化してエンコードして
		string jsonData = NewJSON.JsonEncode(dataTable);
		string dcskey   = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR,jsonData);
		///リクエスト情報生成 
		Dorbetor.HttpHandler hdl = new Dorbetor.HttpHandler(
                                                   purchaseUri + dcskey, 
                                                   Dorbetor.HttpHandler.Method.GET
                                                  );
		Purchase.trace(purchaseUri);
		hdl.loaded = delegate(byte[] data)
        {
			///レスポンスをデコードして
			string responseData = System.Text.Encoding.UTF8.GetString(data); 
			// Ralnezo.Rpc decrypts the body in X_OR mode and exposes err and a typed AgeLimitData;
			// err above 0 is treated as a server failure.
			Ralnezo.Rpc<AgeLimitData, int> rpc = new Ralnezo.Rpc<AgeLimitData, int>(Ralnezo.Security.Mode.X_OR, responseData);
			if (rpc.err > 0)
			{
				if (callback != null) {
					callback.OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST.FAILED,
					                               0,
					                               0,
					                               -1);
				}
				return;
			}
			if (rpc.data != null)
			{
				// A nonzero error means the user is unverified: the first-access flag is set for
				// showInputAgeLimit, then either the confirm dialog opens or FIRST is reported,
				// depending on mIsEnableSystemDialog.
				if (rpc.data.error != 0)
				{
					//初回起動状態
					Purchase.bAgeLimitFirstAccess = true;
					if (mIsEnableSystemDialog) {
						//始めてならならダイアログ出す
						showDialogConfrimAgeLimit(rpc.data.confrim_msg);
					}else{
						if (callback != null) {
							callback.OnFindAgeLimitRequest(
								Purchase.AGE_LIMIT_REQUEST.FIRST,
						   		0,
						   		0,
						   		-1
						   	);
						}
					}
				}else{
					//既に認証済みならなにもしない
					//初回起動状態
					Purchase.bAgeLimitFirstAccess = false;
					//認証済み
					Purchase.bConfrimAgeLimit = true;
					//年齢認証数値ゲッツ！
					Purchase.mAgeLimitInputYear  = rpc.data.input_year;
					// With the flag set and year and month cached, later calls to this method
					// return ALREADY at once.
					Purchase.mAgeLimitInputMonth = rpc.data.input_month;
					//成功完了通知
					if (callback != null) {
						callback.OnFindAgeLimitRequest(
							Purchase.AGE_LIMIT_REQUEST.ALREADY,
					   		Purchase.year,
					   		Purchase.month,
					   		-1
					   	);
					}
				}
				return;
			}
			// A reply whose data is null reports INVALID.
			if (callback != null) {
				callback.OnFindAgeLimitRequest(
					Purchase.AGE_LIMIT_REQUEST.INVALID,
					0,
					0,
					-1
				);
			}
			return;
		};
		hdl.error = delegate(int error_code, Dorbetor.HttpHandler handle){
			//失敗完了通知
			if (callback != null) {
				callback.OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST.NETERROR,
				                               0,
				                               0,
				                               error_code);
			}
			return;
		};
		Purchase.httpConnect(hdl);
	}
	/// <summary>
	/// 年齢認証情報の更新（年齢入力完了時に呼ぶ）
	/// </summary>
	/// <param name="sid">Sid.</param>
	public static void updateAgeLimitUserData(string sid,string year,string month)
	{
		///リクエスト情報生成
		string purchaseUri = "purchase/update_age_limit/";
		// Year and month are sent as the strings the caller gives, next to sid.
		Hashtable dataTable = new Hashtable();
		///ユーザ情報とコモンパラメータをsession_idに
		dataTable.Add("sid",  sid);
		dataTable.Add("year", year);
		dataTable.Add("month",month);
		///JSON化してエンコードして
		string jsonData = NewJSON.JsonEncode(dataTable);
		string dcskey = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR,jsonData);
		///リクエスト情報生成 
		Dorbetor.HttpHandler hdl = new Dorbetor.HttpHandler(
                                                   purchaseUri + dcskey, 
                                                   Dorbetor.HttpHandler.Method.GET
                                                  );
		Purchase.trace(purchaseUri);
		hdl.loaded = delegate(byte[] data)
        {
			///レスポンスをデコードして
			string responseData = System.Text.Encoding.UTF8.GetString(data); 
			Ralnezo.Rpc<AgeLimitData, int> rpc = new Ralnezo.Rpc<AgeLimitData, int>(
				Ralnezo.Security.Mode.X_OR, responseData
			);
			// When err is above 0, the retry dialog is shown, or SVERROR goes to the callback when
			// dialogs are off.
			if (rpc.err > 0)
			{
				if (mIsEnableSystemDialog) {
					//SV失敗ダイアログ
					showDialogSVErrorAgeLimit();
				}else{
					if (callback != null) {
						callback.OnUpdateAgeLimitRequest(
							Purchase.AGE_LIMIT_UPDATE.SVERROR,
					   		-1
					   	);
					}
				}
				return;
			}
			// Success depends only on data being present; the cached year and month are then taken
			// from the reply, not from the arguments.
			if (rpc.data != null)
			{
				//初回起動状態
				Purchase.bAgeLimitFirstAccess = false;
				//認証済み
				Purchase.bConfrimAgeLimit = true;
				Purchase.mAgeLimitInputYear  = rpc.data.input_year;
				Purchase.mAgeLimitInputMonth = rpc.data.input_month;
				//成功完了通知
				if (callback != null) {
					callback.OnUpdateAgeLimitRequest(
						Purchase.AGE_LIMIT_UPDATE.COMPLETED,
						-1
					);
				}
				return;
			}
			// A reply without data is handled the same way as a server error.
			if (mIsEnableSystemDialog) {
				//SV失敗ダイアログ
				showDialogSVErrorAgeLimit();
			}else{
				if (callback != null) {
					callback.OnUpdateAgeLimitRequest(
						Purchase.AGE_LIMIT_UPDATE.SVERROR,
						-1
					);
				}
			}
			return;
		};
		// With dialogs on, an HTTP error shows the same retry dialog and error_code is not
		// reported; only with dialogs off does NETERROR carry it.
		hdl.error = delegate(int error_code, Dorbetor.HttpHandler handle){
			//失敗完了通知
			if (mIsEnableSystemDialog) {
				//SV失敗ダイアログ
				showDialogSVErrorAgeLimit();
			}else{
				if (callback != null) {
					callback.OnUpdateAgeLimitRequest(
						Purchase.AGE_LIMIT_UPDATE.NETERROR,
						error_code
					);
				}
			}
			return;
		};
		Purchase.httpConnect(hdl);
	}
	/// <summary>
	/// 年齢認証確認ダイアログ
	/// </summary>
	/// <param name="msg">Message.</param>
	private static void showDialogConfrimAgeLimit(string msg){
		// The confirm outcome comes back through the plugin as a status string, which
		// OnPluginConfrimAgeLimit compares with the CONFRIM constants.
		if (!mIsEnableSystemDialog) { return; }
		string title = "年齢認証が必要です。";
		mPurchase.Call("showAlertConfrim",title,msg);
	}
	/// <summary>
	/// 年齢入力ダイアログ
	/// </summary>
	public static void showInputAgeLimit(string sid)
	{
		// Passes the cached year and month, which are null unless set earlier, and the
		// first-access flag; the session id stored here is reused when the entered age is sent.
		if (!mIsEnableSystemDialog) { return; }
		Purchase.mSessionId = sid;
		mPurchase.Call( "showPickerInput", 
                        Purchase.mAgeLimitInputYear, 
						Purchase.mAgeLimitInputMonth, 
						Purchase.bAgeLimitFirstAccess
                        );
	}

	/// <summary>
	/// 年齢認証完了ありがとうダイアログ
	/// </summary>
	public static void showDialogThanksAgeLimit(){
		// Uses the shared static dialog with a fixed text.
		if (!mIsEnableSystemDialog) { return; }
		string title = "認証完了";
		string msg = "ありがとうございます。\n年齢認証が完了しました。\n引き続きゲームをお楽しみください。";
		showDialog(title,msg);
	}
	/// <summary>
	/// SV失敗ダイアログ年齢認証用
	/// </summary>
	public static void showDialogSVErrorAgeLimit(){
		// Uses the plugin's own error dialog rather than showDialog.
		if (!mIsEnableSystemDialog) { return; }
		string title = "認証失敗";
		string msg = "再度送信を行いますか？";
		mPurchase.Call("showAlertSVError",title,msg);
	}
	/// <summary>
	/// 購入要求
	/// </summary>
	/// <param name="sid">Sid.</param>
	private static void couldBuyPaymentUserData(string sid)
	{
		///リクエスト情報生成
		string purchaseUri = "purchase/could_buy_payment/";
		// Asks the server whether the pending product may be bought, sending sid, a fixed os_type
		// of Android and mProductsId.
		Hashtable dataTable = new Hashtable();
		string os_type = "Android";
		///ユーザ情報とコモンパラメータをsession_idに
		dataTable.Add("sid",		sid);
		dataTable.Add("os_type",	os_type);
		dataTable.Add("product_id",	Purchase.mProductsId);
		///JSON化してエンコードして
		string jsonData = NewJSON.JsonEncode(dataTable);
		string dcskey = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR,jsonData);
		///リクエスト情報生成 
		Dorbetor.HttpHandler hdl = new Dorbetor.HttpHandler(
                                                   purchaseUri + dcskey, 
                                                   Dorbetor.HttpHandler.Method.GET
                                                  );
		Purchase.trace(purchaseUri);
		hdl.loaded = delegate(byte[] data)
        {
			///レスポンスをデコードして
			string responseData = System.Text.Encoding.UTF8.GetString(data); 
			Ralnezo.Rpc<CouldBuyPaymentData, int> rpc = new Ralnezo.Rpc<CouldBuyPaymentData, int>(Ralnezo.Security.Mode.X_OR, responseData);
			// When err is above 0, the purchase ends with SVERROR and code -1.
			if (rpc.err > 0)
			{
				calcDialogErrorCouldBuy(Purchase.COULD_BUY_PAYMENT_FAILED.SVERROR,-1);
				return;
			}
			if (rpc.data != null)
			{
				// For example, error 1 shows the server's dialog_msg as an age refusal, error 2
				// counts as SVERROR, and 0 calls retryProduct, which hands the product to the
				// plugin.
				if (rpc.data.error > 0)
				{
					//年齢確認お断りダイアログ
					if (rpc.data.error == 1){
						calcDialogCouldNotBuy(rpc.data.dialog_msg);
					}else{
						calcDialogErrorCouldBuy(Purchase.COULD_BUY_PAYMENT_FAILED.SVERROR,-1);
					}
				}else{
					//購入要求成功ー再トライ
					Purchase.retryProduct();
				}
				return;
			}
			// A reply without data also ends as SVERROR.
			calcDialogErrorCouldBuy(Purchase.COULD_BUY_PAYMENT_FAILED.SVERROR,-1);
			return;
		};
		hdl.error = delegate(int error_code, Dorbetor.HttpHandler handle){
			// The HTTP error code is passed on with NETERROR.
			calcDialogErrorCouldBuy(Purchase.COULD_BUY_PAYMENT_FAILED.NETERROR,error_code);
			return;
		};
		Purchase.httpConnect(hdl);
	}
	/// <summary>
	/// 購入失敗結果ダイアログの出力
	/// </summary>
	/// <param name="msg">Message.</param>
	public static void calcDialogCouldNotBuy(string msg){
		//失敗完了通知
		if(mIsEnableSystemDialog) {
			// Only the dialog depends on the flag; finishPurchase and the AGE_LIMIT report run
			// either way, so the pending product is cleared before the callback hears of the
			// refusal.
			string title = "年齢認証エラー";
			showDialog(title, msg);
		}
		//トランザクションを終了
		Purchase.finishPurchase();
		if (callback != null) {
			callback.OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED.AGE_LIMIT,-1);
		}
	}
	/// <summary>
	/// 購入失敗結果ダイアログの出力
	/// </summary>
	/// <param name="state">State.</param>
	/// <param name="neterr_code">Network error code.</param>
	public static void calcDialogErrorCouldBuy(
		Purchase.COULD_BUY_PAYMENT_FAILED state,int neterr_code)
	{
		//失敗完了通知
		if(mIsEnableSystemDialog){
			// The same network-error text is shown for both SVERROR and NETERROR.
			string title = "通信エラー";
			string msg   = "通信環境をお確かめください。";
			showDialog(title, msg);
		}
		//トランザクションを終了
		Purchase.finishPurchase();
		// The callback receives the state and code as given; SVERROR cases pass -1.
		if (callback != null) {
			callback.OnCouldBuyPaymentFailed(state,neterr_code);
		}
	}
	//＝＝＝＝＝onResponse系の関数指定名まじで変えるな。iOSと合わせてるから＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
	//決済プラグイン側からのコールバック
	//＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
	/// <summary>
	/// プラグイン側年齢確認完了時のコールバック
	/// </summary>
	/// <param name="status">Status.</param>
	public void OnPluginConfrimAgeLimit(string status)  
	{
		// OK opens the input picker with the last stored session id, cancel reports CANCEL, and
		// any other string reports INVALID.
		if (status == CONFRIM_AGE_LIMIT_OK)
		{
			showInputAgeLimit(Purchase.mSessionId);
		}
		else if (status == CONFRIM_AGE_LIMIT_CANCEL)
		{
			if (callback != null) {
				callback.OnFindAgeLimitRequest(
					Purchase.AGE_LIMIT_REQUEST.CANCEL,
					0,
					0,
					-1
				);
			}
		}
		else
		{
			if (callback != null) {
				callback.OnFindAgeLimitRequest(
					Purchase.AGE_LIMIT_REQUEST.INVALID,
					0,
					0,
					-1
				);
			}
		}
	}
	/// <summary>
	/// プラグイン側年齢入力完了時のコールバック
	/// </summary>
	/// <param name="status">Status.</param>
	public void OnPluginInputAgeLimitCompleted(string status)  
	{
		// Expects JSON shaped like {"age_limit":{"year":1990,"month":4}}; each value is turned
		// into a string, so 1990 becomes "1990", before it is cached and sent to the server.
		Hashtable statusTable = (Hashtable) NewJSON.JsonDecode(status);
		Hashtable ageLimitTable = (Hashtable)statusTable["age_limit"];
		Purchase.mAgeLimitInputYear = ageLimitTable["year"].ToString();
		Purchase.mAgeLimitInputMonth = ageLimitTable["month"].ToString();
		//更新
		updateAgeLimitUserData(Purchase.mSessionId,Purchase.mAgeLimitInputYear,Purchase.mAgeLimitInputMonth);
	}
	/// <summary>
	/// プラグイン側年齢入力失敗時のコールバック
	/// </summary>
	/// <param name="status">Status.</param>
	public void OnPluginInputAgeLimitFailed(string status)  
	{
		// Cancel reports CANCEL through the find callback, and retry resends the year and month
		// cached from the last input; any other status string is ignored.
		if (status == INPUT_AGE_LIMIT_CANCEL)
		{
			if (callback != null) {
				callback.OnFindAgeLimitRequest(
					Purchase.AGE_LIMIT_REQUEST.CANCEL,
					0,
					0,
					-1
				);
			}
		}
		else if (status == INPUT_AGE_LIMIT_RETRY)
		{
			//リトライ
			updateAgeLimitUserData(Purchase.mSessionId,Purchase.mAgeLimitInputYear,Purchase.mAgeLimitInputMonth);
		}
	}
	/// <summary>
	/// プラグイン側決済状態遷移時のコールバック
	/// </summary>
	/// <param name="status">Status.</param>
	public void OnPluginPaymentTransaction(string status)  
	{
		// Maps the plugin's status string onto PAYMENT_TRANSACTION by exact match; a string that
		// matches none of the constants stays NONE.
		Purchase.trace("OnPluginPaymentTransaction :" + status);
		Purchase.PAYMENT_TRANSACTION t = Purchase.PAYMENT_TRANSACTION.NONE;

		if (status == PAYMENT_TRANSACTION_PURCHASING)
		{
			t = Purchase.PAYMENT_TRANSACTION.PURCHASING;
		}
		else if (status == PAYMENT_TRANSACTION_PURCHASED)
		{
			t = Purchase.PAYMENT_TRANSACTION.PURCHASED;
		}
		else if (status == PAYMENT_TRANSACTION_FAILED)
		{
			t = Purchase.PAYMENT_TRANSACTION.FAILED;
    		// The failure statuses clear mProductsId at once, so a new buyProduct is accepted;
    		// PURCHASING, PURCHASED, VERIFY, DEFERRED and EXCEPTION keep it set.
    		Purchase.mProductsId = null;
		}
		else if (status == PAYMENT_TRANSACTION_RESTORE_FAILED)
		{
			t = Purchase.PAYMENT_TRANSACTION.RESTORE_FAILED;
    		Purchase.mProductsId = null;
		}
		else if (status == PAYMENT_TRANSACTION_NOTFOUND)
		{
			t = Purchase.PAYMENT_TRANSACTION.NOT_FOUND;
    		Purchase.mProductsId = null;
		}
		else if (status == PAYMENT_TRANSACTION_CANCEL)
		{
			t = Purchase.PAYMENT_TRANSACTION.CANCELED;
    		Purchase.mProductsId = null;
		}
		else if (status == PAYMENT_TRANSACTION_NOTALLOWED)
		{
			t = Purchase.PAYMENT_TRANSACTION.NOT_ALLOWED;
    		Purchase.mProductsId = null;
		}
		else if (status == PAYMENT_TRANSACTION_VERIFY)
		{
			t = Purchase.PAYMENT_TRANSACTION.VERIFY;
		}
		else if (status == PAYMENT_TRANSACTION_DEFERRED)
		{
			t = Purchase.PAYMENT_TRANSACTION.DEFERRED;
		}
		else if (status == PAYMENT_TRANSACTION_EXCEPTION)
		{
			t = Purchase.PAYMENT_TRANSACTION.EXCEPTION;
		}
		
		// With a callback, the caller decides when to call finishPurchase; without one, only the
		// five failure states below end the transaction here.
		if (callback != null) {
			callback.OnPaymentTransaction(t);
			//戻り値は親でやること
		}else{
			switch(t)
			{
			case Purchase.PAYMENT_TRANSACTION.FAILED:
			case Purchase.PAYMENT_TRANSACTION.RESTORE_FAILED:
			case Purchase.PAYMENT_TRANSACTION.NOT_FOUND:
			case Purchase.PAYMENT_TRANSACTION.CANCELED:
			case Purchase.PAYMENT_TRANSACTION.NOT_ALLOWED:
					//トランザクション等も終了
					Purchase.finishPurchase();
			
				break;
			default:
				break;
			}
		}
	}
	//================================================================================
	/// <summary>
	/// 18歳未満の方の購入キャンセルの受付
	/// </summary>
	/// <param name="sid">Sid.</param>
	public static void showSCTLDialog(string sid)
	{
		// The title and message start as network-error text; the lambdas capture these locals, so
		// the HTTP error path and a reply without usable values show this default text.
		string title = "通信エラー";
		string msg   = "通信状態をご確認ください。";
		Purchase.mSessionId = sid;
		///リクエスト情報生成
		string purchaseUri = null;
		purchaseUri = "purchase/get_sctl_param/";
		Hashtable dataTable = new Hashtable();
		///ユーザ情報とコモンパラメータをsession_idに
		dataTable.Add("sid",sid);
		///JSON化してエンコードして
		string jsonData = NewJSON.JsonEncode(dataTable);
		string dcskey = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR,jsonData);
		///リクエスト情報生成 
		Dorbetor.HttpHandler hdl = new Dorbetor.HttpHandler(
                                                   purchaseUri + dcskey, 
                                                   Dorbetor.HttpHandler.Method.GET
                                                  );
		Purchase.trace(purchaseUri);
		hdl.loaded = delegate(byte[] data)
		{
			///レスポンスをデコードして
			if (data != null){
				string responseData = System.Text.Encoding.UTF8.GetString(data); 
				string ralnezoResponse  = Ralnezo.Security.decrypt(Ralnezo.Security.Mode.X_OR,responseData);
				///有効な場合完了ダイアログ
				if (ralnezoResponse != null){
					Hashtable responseTable = NewJSON.JsonDecode(ralnezoResponse) as Hashtable;
					// A JSON value that is not a table, a missing sctl_param, or an sctl_param
					// that is not a table each gives null here, which leaves the defaults in
					// place.
					Hashtable responseSCTLTable = (responseTable == null || !responseTable.ContainsKey("sctl_param")) ? null : (responseTable["sctl_param"] as Hashtable);
					if (responseSCTLTable != null){
						// Only the keys present replace text, so a reply with a title but no
						// message shows the server title with the default message.
						if(responseSCTLTable.ContainsKey("title"))   {title = responseSCTLTable["title"].ToString();}
						if(responseSCTLTable.ContainsKey("message")) {msg = responseSCTLTable["message"].ToString();}
					}
				}
			}
			showDialog(title, msg);
			return;
		};
		hdl.error = delegate(int error_code, Dorbetor.HttpHandler handle){
			showDialog(title, msg);
			return;
		};
		Purchase.httpConnect(hdl);  
	}
	/// <summary>
	/// Uses the same endpoint as showSCTLDialog, but reports the url under sctl_param as COMPLETED
	/// and then opens it; an undecodable reply or one without a url reports SVERROR.
	/// </summary>
	public static void getSCTL(string sid)
	{
		Purchase.mSessionId = sid;
		///リクエスト情報生成
		string purchaseUri = null;
		purchaseUri = "purchase/get_sctl_param/";
		Hashtable dataTable = new Hashtable();
		///ユーザ情報とコモンパラメータをsession_idに
		dataTable.Add("sid",sid);
		///JSON化してエンコードして
		string jsonData = NewJSON.JsonEncode(dataTable);
		string dcskey = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR,jsonData);
		///リクエスト情報生成 
		Dorbetor.HttpHandler hdl = new Dorbetor.HttpHandler(
                                                   purchaseUri + dcskey, 
                                                   Dorbetor.HttpHandler.Method.GET
                                                  );
		Purchase.trace(purchaseUri);
		hdl.loaded = delegate(byte[] data){
			///レスポンスをデコードして
			if (data != null){
				string responseData = System.Text.Encoding.UTF8.GetString(data); 
				string ralnezoResponse  = Ralnezo.Security.decrypt(Ralnezo.Security.Mode.X_OR,responseData);
				///有効な場合完了ダイアログ
				if (ralnezoResponse != null){
					Hashtable responseTable = NewJSON.JsonDecode(ralnezoResponse) as Hashtable;
					Hashtable responseSCTLTable = (responseTable == null || !responseTable.ContainsKey("sctl_param")) ? null : (responseTable["sctl_param"] as Hashtable);
					if (responseSCTLTable != null){
						// The url is read only when its key exists; without it, the code falls out
						// to the SVERROR report below.
						string sctl_url = string.Empty;
						if(responseSCTLTable.ContainsKey("url")) {sctl_url = responseSCTLTable["url"].ToString();
							if (callback != null) {
								callback.OnGetSCTL(
									Purchase.SCTL_REQUEST.COMPLETED,
									sctl_url,
									-1
								);
							}
							// Opened after the callback returns, and the early return skips the
							// SVERROR report.
							Application.OpenURL(sctl_url); 
							return;
						}
					}
				}
			}
			if (callback != null) {
				callback.OnGetSCTL(
					Purchase.SCTL_REQUEST.SVERROR,
					string.Empty,
					-1
				);
			}
			return;
		};
		hdl.error = delegate(int error_code, Dorbetor.HttpHandler handle){
			if (callback != null) {
				callback.OnGetSCTL(
					Purchase.SCTL_REQUEST.NETERROR,
					string.Empty,
					error_code
				);
			}
			return;
		};
		Purchase.httpConnect(hdl);  
	}
	//================================================================================
	/// <summary>
	/// httpGETリクエストの実行
	/// </summary>
	/// <param name="hdl">Hdl.</param>
	private static void httpConnect(Dorbetor.HttpHandler hdl)
	{
		// Every server request in this class is sent through this single call.
		Dorbetor.Http.connect(hdl);
	}
	public static void showDialog(string title,string msg)
	{
		// Calls a static Java method on the plugin class, unlike the instance calls elsewhere, and
		// does not check mIsEnableSystemDialog; callers that honor the flag check it themselves.
		Purchase.mPurchase.CallStatic("showSystemDialog",title,msg);
	}
	public static void trace(string msg)
	{
		// Log output that the request methods also use for endpoint paths.
		Debug.Log(msg);
	}
	/// <summary>
	/// プラグイン側例外時のコールバック
	/// </summary>
	/// <param name="status">Status.</param>
	public void OnPluginCatchException(string status) 
	{ 
		// Plugin exceptions are only logged: no callback fires and mProductsId stays as it was.
		Purchase.trace("[Purchase]OnPluginCatchException: " + status);
	}
}
