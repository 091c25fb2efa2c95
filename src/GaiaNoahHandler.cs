/*
 * Runs the Noah SDK from one persistent MonoBehaviour. It connects at Start and again on each
 * resume, and commits the action once a connection completes. The SDK reports results as JSON
 * strings through the On… methods. Each of these decodes the string to a Hashtable, reads "result"
 * and converts it to a ResultState. OnConnect and OnCommit retry on TIME_OUT and store the final
 * state in public fields. OnBannerView only records the latest banner state, and most other
 * handlers parse the result without acting on it. The instance property finds or creates the
 * object, and Awake destroys any duplicate. A GUID passed to SetGUID is applied only when a
 * connection completes.
 */
using UnityEngine;
using System;
using System.Collections;
using NoahUnity;
using Dorbetor;

public class GaiaNoahHandler : MonoBehaviour, NoahHandlerInterface
{
	//コールバック設定
	public delegate void Callback(NoahUnity.Noah.ResultState result);
	
	/// <summary>
	/// Applied to Noah only in OnConnect on COMPLETE. A value set after that is not applied by this
	/// class until the next completed connection.
	/// </summary>
	private string guid;
	
	//Noah SAMPLE
	private static string consumer_key = "YOUR_CONSUMER_KEY";
	private static string secret_key = "YOUR_SECRET_KEY";
	private static string action_id = "YOUR_ACTION_ID";

	//Noah情報に対する接続先を設定
	public static bool noahDebug;
	

	//接続リトライ設定
	private bool reconnect = true;
	
	/// <summary>
	/// Decides whether a resume from pause starts a new Connect. Nothing inside this class changes
	/// it.
	/// </summary>
	public bool Reconnect
	{
		get {return reconnect;}
		set {reconnect = value;}
	}
	
	/// <summary>
	/// noahDebug is read only in Awake, so it must be set before this component awakes to take
	/// effect.
	/// </summary>
	public static bool NoahDebug{
		get {return noahDebug;}
	}
	
	public static string Consumer_Key{
		get {return consumer_key;}
	}
	
	public static string Secret_Key{
		get {return secret_key;}
	}
	
	public static string Action_Id{
		get {return action_id;}
	}
	
	
	
	
	//Noah SAMPLE
	private static GaiaNoahHandler s_Instance;
	/// <summary>
	/// Creates a GameObject named "Noah" only if no GaiaNoahHandler exists in the scene.
	/// </summary>
	public static GaiaNoahHandler instance {
		get {
			if (s_Instance == null) {
				GaiaNoahHandler noah = FindObjectOfType(typeof(GaiaNoahHandler)) as GaiaNoahHandler;
				if (noah == null) {
	                GameObject go = new GameObject();
	                go.name = "Noah";
	                s_Instance = go.AddComponent(typeof(GaiaNoahHandler)) as GaiaNoahHandler;
	            }else{
					s_Instance = noah;
				}
			}
			return s_Instance;
		}
	}
	
	public void Awake(){
		// A second component destroys its own GameObject. The check in OnDestroy then stops it
		// from closing the SDK.
		if( s_Instance != null && s_Instance != this )  // 最初に作ったものがある
		{
			Debug.Log(this.name);
			Destroy( this.gameObject );
			return;
		}
		if(s_Instance == null){
			s_Instance = this;
		}
		
		GameObject.DontDestroyOnLoad( this.transform.gameObject );
		
		//		デバッグモードか
		if (noahDebug == true) {
			Noah.Instance.SetDebugMode(true);
			Debug.Log("[ Noah ] : Version :" + Noah.Instance.GetVersion());
		}else{
			Noah.Instance.SetDebugMode(false);
		}
	}
	
	public  void Start(){
		//自動スリープを無効化
		Screen.sleepTimeout = 0;
		
		//Noah接続処理を開始
		Connect();
		
	}
	
	public void OnApplicationPause(bool flag){
		// On pause the banner is closed and the SDK suspended. On resume the SDK resumes and, if
		// Reconnect is true, Connect resets its retry count and connects again.
		if (flag) {
			Noah.Instance.CloseBanner();
			Noah.Instance.Suspend();
		}else{
			Noah.Instance.Resume();
			//コネクトが失敗してるなら再トライ
			if(reconnect){
				Debug.Log ("Noah resume");
				Connect();
			}
		}
	}
	
	
	
	//アプリケーション終了時に呼ばれる
	public void OnDestroy(){
		// Only the primary instance suspends and closes the SDK and clears the static reference.
		if (s_Instance != this) {
			return;
		}
		Noah.Instance.Suspend();
		Noah.Instance.Close();
		
		if (s_Instance == this) {
			s_Instance = null;
		}
	}
	
	//接続時間制限（未使用）
	public void On15minutes(){
		
	}
	
	//Noahにデータを送信する関数（成果計測）
	public void Commit(){
		// Each Commit starts a fresh retry count and clears the previous result.
		mCommitCount = 0;
		Noah.Instance.Commit(action_id);
		mCommitResult = Noah.ResultState.NONE;
		
	}
	
	//Noah.Commit(action_id) の通信結果（JSON形式で通知される）
	private int mCommitCount = 0;
	public NoahUnity.Noah.ResultState mCommitResult = NoahUnity.Noah.ResultState.NONE;
	public void OnCommit(string arg){
		Hashtable item = Dorbetor.NewJSON.JsonDecode( arg ) as Hashtable;
		if( item == null ) return;
		
		string resultStr = item["result"].ToString();
		string action_id = item["action_id"].ToString();
		
		NoahUnity.Noah.ResultState result = NoahUnity.Noah.ConvertResultState(int.Parse(resultStr));
		switch(result)
		{
		case NoahUnity.Noah.ResultState.NONE:
			break;
		case NoahUnity.Noah.ResultState.TIME_OUT:
			// With <= 3, retries happen at counts 0 to 3, so there are four retries. The fifth
			// timeout records TIME_OUT. Connect uses < 3 and allows only three.
			if( mCommitCount <= 3 )
			{
				mCommitCount++;
				// The retry uses the action_id from the reply, which hides the static field with
				// the same name.
				Noah.Instance.Commit(action_id);
				break;
			}
			else
				mCommitResult = NoahUnity.Noah.ResultState.TIME_OUT;
			break;
		case NoahUnity.Noah.ResultState.COMPLETE:
			mCommitResult = NoahUnity.Noah.ResultState.COMPLETE;
			break;
		case NoahUnity.Noah.ResultState.RUNNING:
			mCommitResult = NoahUnity.Noah.ResultState.RUNNING;
			break;
		}
		
		//Offerフラグの取得
		int v = Noah.Instance.GetRewardNum();
		// This runs after every commit result, including a retry.
		if( v != 0 ){
			Noah.Instance.GetRewardView(0, 50);
		}
		
	}
	
	//Noah_IDと接続の関連付け
	private int mConnectCount = 0;
	public NoahUnity.Noah.ResultState mConnectResult = NoahUnity.Noah.ResultState.NONE;
	public void Connect(){
		
		Noah.Instance.Connect(consumer_key, secret_key, action_id);
		// The count is reset after the request is made. A retry from OnConnect does not reset it,
		// because only Connect clears it.
		mConnectCount = 0;
		mConnectResult = NoahUnity.Noah.ResultState.NONE;
	}
	
	public void OnConnect(string arg){
		Hashtable item = Dorbetor.NewJSON.JsonDecode( arg ) as Hashtable;
		if( item == null ) return;
		
		string resultStr = item["result"].ToString();
		
		NoahUnity.Noah.ResultState result = NoahUnity.Noah.ConvertResultState(int.Parse(resultStr));
		switch(result)
		{
		case NoahUnity.Noah.ResultState.NONE:
			break;
		case NoahUnity.Noah.ResultState.TIME_OUT:
			if( mConnectCount < 3 )
			{
				mConnectCount++;
				Noah.Instance.Connect(consumer_key, secret_key, action_id);
			}
			else
				mConnectResult = NoahUnity.Noah.ResultState.TIME_OUT;
			break;
		case NoahUnity.Noah.ResultState.COMPLETE:
			mConnectResult = NoahUnity.Noah.ResultState.COMPLETE;
			// The stored GUID is set before Commit so that the commit runs after it.
			if( guid != null )
				Noah.Instance.SetGUID(guid);
			
			// Commit is called on every completed connection, including the one that follows each
			// resume.
			Commit();
			break;
		}
	}
	
	//Noah_IDの削除(aster_deleteにて使用する機能)
	public void OnDelete(string arg){
		Hashtable item = Dorbetor.NewJSON.JsonDecode( arg ) as Hashtable;
		// Like the handlers below it, this one parses the result but does nothing with it. A reply
		// that lacks "result" throws on ToString, and one with a non-integer result throws in
		// int.Parse.
		if( item == null ) return;
		
		string resultStr = item["result"].ToString();
		
		NoahUnity.Noah.ResultState result = NoahUnity.Noah.ConvertResultState(int.Parse(resultStr));
		switch(result)
		{
		case NoahUnity.Noah.ResultState.NONE:
			break;
		case NoahUnity.Noah.ResultState.TIME_OUT:
			break;
		case NoahUnity.Noah.ResultState.COMPLETE:
			break;
		}
	}
	
	//ポイント取得
	public void OnGetPoint(string arg){
		Hashtable item = Dorbetor.NewJSON.JsonDecode( arg ) as Hashtable;
		if( item == null ) return;
		
		string resultStr = item["result"].ToString();
		// pointStr is read but not used. A reply without "point" still throws here.
		string pointStr = item["point"].ToString();
		
		NoahUnity.Noah.ResultState result = NoahUnity.Noah.ConvertResultState(int.Parse(resultStr));
		switch(result)
		{
		case NoahUnity.Noah.ResultState.NONE:
			break;
		case NoahUnity.Noah.ResultState.TIME_OUT:
			break;
		case NoahUnity.Noah.ResultState.COMPLETE:
			break;
		}
	}
	
	//NoahIDセット
	public void OnGUID(string arg){
		Hashtable item = Dorbetor.NewJSON.JsonDecode( arg ) as Hashtable;
		if( item == null ) return;
		
		string resultStr = item["result"].ToString();
		
		NoahUnity.Noah.ResultState result = NoahUnity.Noah.ConvertResultState(int.Parse(resultStr));
		switch(result)
		{
		case NoahUnity.Noah.ResultState.NONE:
			break;
		case NoahUnity.Noah.ResultState.TIME_OUT:
			break;
		case NoahUnity.Noah.ResultState.COMPLETE:
			break;
		}
		
	}
	
	//商品購入確定成果報告（課金実装した場合使う）
	public void OnPurchased(string arg){
		Hashtable item = Dorbetor.NewJSON.JsonDecode( arg ) as Hashtable;
		if( item == null ) return;
		
		string resultStr = item["result"].ToString();
		string goodsCountStr = item["goods_count"].ToString();
		
		NoahUnity.Noah.ResultState result = NoahUnity.Noah.ConvertResultState(int.Parse(resultStr));
		switch(result)
		{
		case NoahUnity.Noah.ResultState.NONE:
			break;
		case NoahUnity.Noah.ResultState.TIME_OUT:
			break;
		case NoahUnity.Noah.ResultState.COMPLETE:
			break;
		}
	}
	
	//ポイント消費
	public void OnUsedPoint(string arg){
		Hashtable item = Dorbetor.NewJSON.JsonDecode( arg ) as Hashtable;
		if( item == null ) return;
		
		string resultStr = item["result"].ToString();
		string pointStr = item["point"].ToString();
		
		NoahUnity.Noah.ResultState result = NoahUnity.Noah.ConvertResultState(int.Parse(resultStr));
		switch(result)
		{
		case NoahUnity.Noah.ResultState.NONE:
			break;
		case NoahUnity.Noah.ResultState.TIME_OUT:
			break;
		case NoahUnity.Noah.ResultState.COMPLETE:
			break;
		case NoahUnity.Noah.ResultState.MISSING_PARAM:
			break;
		case NoahUnity.Noah.ResultState.WITHOUT_GUID:
			break;
		}
	}
	/// <summary>
	/// Holds the latest banner result. A state not listed in OnBannerView leaves it unchanged.
	/// </summary>
	public NoahUnity.Noah.ResultState mBannerState = NoahUnity.Noah.ResultState.NONE;
	public void OnBannerView(string arg){
		Hashtable item = Dorbetor.NewJSON.JsonDecode( arg ) as Hashtable;
		if( item == null ) return;
		
		string resultStr = item["result"].ToString();
		
		NoahUnity.Noah.ResultState result = NoahUnity.Noah.ConvertResultState(int.Parse(resultStr));
		switch(result)
		{
		case NoahUnity.Noah.ResultState.NONE:
			mBannerState = NoahUnity.Noah.ResultState.NONE;
			break;
		case NoahUnity.Noah.ResultState.TIME_OUT:
			mBannerState = NoahUnity.Noah.ResultState.TIME_OUT;
			break;
		case NoahUnity.Noah.ResultState.COMPLETE:
			mBannerState = NoahUnity.Noah.ResultState.COMPLETE;
			break;
		case NoahUnity.Noah.ResultState.ERROR:
			mBannerState = NoahUnity.Noah.ResultState.ERROR;
			break;
		case NoahUnity.Noah.ResultState.CANCEL:
			mBannerState = NoahUnity.Noah.ResultState.CANCEL;
			break;
		case NoahUnity.Noah.ResultState.NETWORK_ERROR:
			mBannerState = NoahUnity.Noah.ResultState.NETWORK_ERROR;
			break;
		}
	}
	
	public void OnReview(string arg){
		Hashtable item = Dorbetor.NewJSON.JsonDecode( arg ) as Hashtable;
		if( item == null ) return;
		
		string resultStr = item["result"].ToString();
		
		NoahUnity.Noah.ResultState result = NoahUnity.Noah.ConvertResultState(int.Parse(resultStr));
		switch(result)
		{
		case NoahUnity.Noah.ResultState.NONE:
			break;
		case NoahUnity.Noah.ResultState.TIME_OUT:
			break;
		case NoahUnity.Noah.ResultState.COMPLETE:
			break;
		case NoahUnity.Noah.ResultState.ERROR:
			break;
		case NoahUnity.Noah.ResultState.CANCEL:
			break;
		}
	}
	
	//リワード表示結果
	public void OnRewardView(string arg){
		Hashtable item = Dorbetor.NewJSON.JsonDecode( arg ) as Hashtable;
		if( item == null ) return;
		
		string resultStr = item["result"].ToString();
		
		NoahUnity.Noah.ResultState result = NoahUnity.Noah.ConvertResultState(int.Parse(resultStr));
		switch(result)
		{
		case NoahUnity.Noah.ResultState.NONE:
			break;
		case NoahUnity.Noah.ResultState.TIME_OUT:
			break;
		case NoahUnity.Noah.ResultState.COMPLETE:
			break;
		}
	}
	
	
	
	//CALLBACKが動くのはココ！
	public void OnOffer(string arg){
		Hashtable item = Dorbetor.NewJSON.JsonDecode( arg ) as Hashtable;
		if( item == null ) return;
		
		string resultStr = item["result"].ToString();
		
		NoahUnity.Noah.ResultState result = NoahUnity.Noah.ConvertResultState(int.Parse(resultStr));
		switch(result)
		{
		case NoahUnity.Noah.ResultState.COMPLETE:
			break;
		case NoahUnity.Noah.ResultState.CANCEL:
			//Offerフラグの取得
			int v = Noah.Instance.GetRewardNum();
			if( v != 0 ){
				Noah.Instance.GetRewardView(0, 50);
			}
			break;
		}
	}
	
	//アプリ内決済　※未使用
	public void OnShop(string arg){
		Hashtable item = Dorbetor.NewJSON.JsonDecode( arg ) as Hashtable;
		if( item == null ) return;
		
		string resultStr = item["result"].ToString();
		
		NoahUnity.Noah.ResultState result = NoahUnity.Noah.ConvertResultState(int.Parse(resultStr));
		switch(result)
		{
		case NoahUnity.Noah.ResultState.COMPLETE:
			break;
		case NoahUnity.Noah.ResultState.CANCEL:
			break;
		}
	}
	
	//追加部分
	//NoahIDセット
	public void SetGUID(string _guid){
		// Only stores the value; OnConnect applies it on the next COMPLETE result.
		guid = _guid;
	}

	//Noah Offerボタンフラグ
	public bool GetOfferFlag(){
		// Asks the SDK directly on each call; nothing is cached here.
		return Noah.Instance.GetOfferFlag();
	}
	
	
	//終了時に呼ばれる
	public void NoahBannerWallViewControllerDidFnish(string arg){
		//何もせず
	}
	//終了時に呼ばれる
	public void NoahOfferViewControllerDidDisappear(string arg){
	}
}
