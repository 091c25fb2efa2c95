/*
 * Checks a launch URL that was saved to PlayerPrefs, sends its scheme, campaign ID and serial to
 * the server, and reports a status to one registered listener. Init creates a persistent host
 * GameObject once and stores the listener. SetSessionID and SetValidSchemeList configure later
 * requests, and SetUrlSchemeInfoAtPlayerPrefs stores the raw URL. GetUrlSchemeInfo parses and
 * validates that URL and returns null if it is unusable. SendServer posts the data and holds
 * mIsRequesting true until a response or HTTP error arrives. All state is static, so every caller
 * shares one session ID, one scheme list and one listener.
 */
using UnityEngine;
using System.Collections;
using NoahUnity;
using Dorbetor;
using System;
using Ralnezo;
using System.Text.RegularExpressions;

public class AtomLib : MonoBehaviour
{
	
	// **************************************************
    // Private
	// **************************************************
	
	private static bool mInitialized = false;
	
	// セッションID
	private static string mSessionId = string.Empty;
	
	// URLスキーマ情報保存用キー
	private const string PLAYER_PREFS_KEY = "URLScheme";
	
	// 有効なスキーマ
	private static string[] mValidSchemeList = new string[0] {};
	
	// 連携ライブラリリクエスト中
	private static bool mIsRequesting = false;
	
	
	/// <summary>
	/// True from the end of SendServer until its loaded or error handler runs and clears it.
	/// </summary>
	public static bool IsRequesting() {
		return mIsRequesting;
	}
	
	// インスタンス
	private static AtomLib instance;
	
	// GameObject
	private static GameObject mGameObject = null;
	
	// コールバック通知先
	private static AtomDelegateInterface callback;

	// 初回のみstart()が呼ばれる
	public void start()
	{
		// Keeps only the first component that runs this. Later instances leave the static
		// reference unchanged.
		if(instance == null)
		{
			instance = this;
		}
	}
	public static void Destroy()
	{
		Debug.Log("AtomLib::Destroy");
		// Only the GameObject is destroyed. mInitialized stays true, so a later Init returns at
		// once without creating a new host or replacing the listener.
		GameObject.Destroy(mGameObject);
	}
	
	public static void Init(AtomDelegateInterface _callback)
	{
		// Repeat calls are ignored, including any new listener passed to them.
		if (mInitialized) {
			return;
		}
		
		if (mGameObject == null) {
			mGameObject = new GameObject("AtomLib");
			mGameObject.AddComponent<AtomLib>();
			
			// ゲームオブジェクトを破棄しない(遷移してもCallバック処理を受け取れるようにするため
	        GameObject.DontDestroyOnLoad(mGameObject);
		}
		
		callback = _callback;
		mInitialized = true;
	}
	public static void SetSessionID(string sid)
	{
		mSessionId = sid;
	}
	
	public interface AtomDelegateInterface {
		void OnFinishSendServer(AtomServerResultStatus status, AtomServerResponse r);
	}
	
	// サーバへ送信する際のリザルト status
	public enum AtomServerResultStatus {
		/// <summary>
		/// The server's integer resultStatus is cast straight to this enum. An integer not listed
		/// here becomes an unnamed enum value, not an error. RESULT_NETWORK_ERROR is produced
		/// locally by the HTTP error handler and never by the cast.
		/// </summary>
		RESULT_NULL                                     = 0,
        RESULT_SUCCESS                                  = 1,
        RESULT_CODE_USED                                = 2,
        RESULT_INVALID_PARAM                            = 3,
        RESULT_ERROR                                    = 4,
        RESULT_ALREADY_ACCEPTED_INVITE_CODE             = 5,
        RESULT_MYSELF_INVITE_CODE                       = 6,
        RESULT_NOT_EXIST_INVITE_CAMPAIGN                = 7,
        RESULT_ALREADY_PRESENT_RECIVED                  = 8,
        RESULT_NETWORK_ERROR                            = 99,
		
	};
	

	
	
	// コールバック関数
	static Dorbetor.HttpHandler.LoadedCallback mLoadedCallback;
	
	/// <summary>
	/// Both handlers are built on the first SendServer and reused for every later request. This
	/// works because they use only static state, never per-request data.
	/// </summary>
	static Dorbetor.HttpHandler.ErrorCallback mErrorCallback;
	
	public class AtomServerResponse {
		public int resultStatus = 0;   //サーバのチェック結果コード
		public string campaignName = string.Empty; // キャンペーン名
		public string acceptanceMessage = string.Empty; // プレゼントメッセージ
		public AtomServerResponse(){}
	}
	
	public class AtomData{
        public string urlScheme = string.Empty;
        public string campaignID = string.Empty;
        public string serialCode = string.Empty;
		
		public AtomData()
		{
			
		}
		
        public AtomData(string schemeFormat)
        {
            // Parses into a temporary instance and copies its three fields, so an unparseable
            // string leaves all three empty.
            AtomData ret = ParseSchemeFormat(schemeFormat);
            urlScheme = ret.urlScheme;
            campaignID = ret.campaignID;
            serialCode = ret.serialCode;
        }
		
        private AtomData ParseSchemeFormat(string schemeFormat)
        {
            AtomData ret = new AtomData();
			
            // URLスキーマ解析用の正規表現
            // 例：com.xxx.gotukya://?cid=12345abcd&serial=9876543210
            Regex regex = new Regex(@"^(.+)://.*?\?(.*)$", RegexOptions.Compiled);

            // Group 1 is the text before "://" and group 2 is everything after the first "?" that
            // follows it. The example above gives scheme "com.xxx.gotukya" and query
            // "cid=12345abcd&serial=9876543210".
            Match match = regex.Match(schemeFormat);
			
            if (match.Success)
            {
                ret.urlScheme = match.Groups[1].Value;
                // If there is no match, this block is skipped and the returned object keeps empty
                // strings. GetUrlSchemeInfo then rejects it as an invalid format.
                string[] cidSerialPair = match.Groups[2].Value.Split('&');
				
                foreach (var t in cidSerialPair)
                {
                    // Pairs without "=" are skipped. A value that contains "=" is cut at its first
                    // "=". If a key repeats, the last occurrence wins.
                    string[] v = t.Split('=');
                    if (v.Length >= 2)
                    {
                        if (v[0] == "cid"){
                            ret.campaignID = v[1];
                        }
                        if (v[0] == "serial"){
                            ret.serialCode = v[1];
                        }
                    }
                }
            }
			
            return ret;
        }

    }
	

	
	
	// **************************************************
    // Public
	// **************************************************
	
	
	
	public static AtomData GetUrlSchemeInfo()
	{
		// Returns null when no URL has been saved, for example after a completed SendServer has
		// cleared it.
		if(PlayerPrefs.HasKey(PLAYER_PREFS_KEY) == false)
		{
			Debug.Log("[AtomLib] Not Found URLscheme");
			return null;
		}
		
		string schemeData = PlayerPrefs.GetString(PLAYER_PREFS_KEY);
		Debug.Log("[AtomLib] URLscheme: "+schemeData);
		
		// Checks run in order: empty scheme, then a missing cid or serial, then a scheme not in
		// the valid list. The first check that fails logs a message and leads to the null return.
		AtomData atomData = new AtomData(schemeData); //インスタンス
		
		
		// URLスキーマ情報保存用キーと、有効なスキーマ情報リストのチェック
		// 不正なURLスキーマ情報なら、nullを返す。
		
		if(atomData.urlScheme == string.Empty) {
			Debug.Log("[AtomLib] Invalid Format");
		} else if(atomData.campaignID == string.Empty || atomData.serialCode == string.Empty) {
			Debug.Log("[AtomLib] Invalid Paramas");
		} else if(IsValidSchemeList(atomData.urlScheme) == false) {
			Debug.Log("[AtomLib] Invalid Scheme Name");
		} else {
			return atomData;
		}
		
		return null;
	}
	
	/// <summary>
	/// atomData must not be null. mSessionId should already be set through SetSessionID, or an
	/// empty sid is sent.
	/// </summary>
	public static void SendServer(AtomData atomData)
	{
		
		Debug.Log("AtomLib::SendServer!!!" );
		

		string access_point = "atom/auth/";

		// perameters
		Hashtable o = new Hashtable();
		o.Add( "sid", mSessionId );
		
		o.Add( "schm", atomData.urlScheme );
		o.Add( "cid", atomData.campaignID );
		o.Add( "serial", atomData.serialCode );

        string jsonstr = NewJSON.JsonEncode( o );

        string strSendData = Security.encrypt (Security.Mode.X_OR, jsonstr);
		
		HttpHandler httpHandle = new HttpHandler(access_point+strSendData, HttpHandler.Method.GET);
		
		Debug.Log (httpHandle.url);

		// On the first call this assigns the new delegate to mLoadedCallback and to loaded in one
		// step. Later calls reuse it.
		httpHandle.loaded = mLoadedCallback != null ? mLoadedCallback : mLoadedCallback = delegate(byte[] data)
			{
				Debug.Log("calback loaded");
				// The saved URL is deleted on every loaded response, even one that reports an
				// error, so GetUrlSchemeInfo will not return it again.
				mIsRequesting = false;

				// CallBack to UnitySide
				// PlayerPrefsに保存されているスキーマ情報を削除する。
				ClearPlayerPrefs();
				string recv = System.Text.Encoding.UTF8.GetString( data );
				
				Rpc<AtomServerResponse, int> r = new Rpc<AtomServerResponse, int>(Security.Mode.X_OR, recv);
				
				// A server-side error is reported as RESULT_ERROR with an empty response, whatever
				// status the data held.
				if( r.err > 0 ){ 
					// error
					Debug.Log("callback response err: "+r.err);
					if(callback != null){
						callback.OnFinishSendServer(AtomServerResultStatus.RESULT_ERROR,new AtomServerResponse());
					}
					return;
				}
		
				// Missing data is replaced with defaults, so resultStatus 0 is reported as
				// RESULT_NULL.
				if (r.data == null) {
					r.data = new AtomServerResponse();
				}
				
				if(callback != null){
					// For example, a resultStatus of 2 becomes RESULT_CODE_USED, and the listener
					// gets that status together with the campaign name and message.
					AtomServerResultStatus status = (AtomServerResultStatus)r.data.resultStatus;
					callback.OnFinishSendServer(status,r.data);
				}
			};
		
		// An HTTP failure does not clear the saved URL, so the same data can be sent again later.
		httpHandle.error = mErrorCallback != null? mErrorCallback : mErrorCallback = delegate(int error_code, HttpHandler handle) 
			{
				
				Debug.Log("calback http error: "+error_code);
				mIsRequesting = false;

				// ネットワークerrorCallback 
				if(callback != null){
					callback.OnFinishSendServer(AtomServerResultStatus.RESULT_NETWORK_ERROR,new AtomServerResponse());
				}
			};
		
		AtomLib.HttpConnect(httpHandle);
		mIsRequesting = true;
	}
	
	// **************************************************
	// 起動情報 PlayerPrefs 関連
	// **************************************************
	private static void ClearPlayerPrefs() 
	{
		if (PlayerPrefs.HasKey(PLAYER_PREFS_KEY) == true) {
			PlayerPrefs.DeleteKey(PLAYER_PREFS_KEY);
	    }
	}
	
	public static void SetUrlSchemeInfoAtPlayerPrefs(string scheme) 
	{
        PlayerPrefs.SetString(PLAYER_PREFS_KEY,scheme);
	}
	
	// **************************************************
	// 有効なスキーマ情報リスト関連
	// **************************************************
	public static void SetValidSchemeList(string[] schemeList)
	{
		// The array reference is stored as given. An empty array turns off scheme checking.
		mValidSchemeList = schemeList;
	}
	
	/// <summary>
	/// 有効スキーマリストのチェック
	/// 何も設定していない、空配列なら、有効スキーマリストのチェックしない。true を返す。
	/// </summary>
	/// <param name="scheme">Scheme.</param>
	private static bool IsValidSchemeList(string scheme)
	{
		// The comparison is an exact, case-sensitive string match. For example, with the list
		// {"a","b"}, "b" passes and "B" fails.
		int count = mValidSchemeList.Length;
		
		if(count == 0) {
			//有効スキーマ名が１件もなければ、チェックしない。(true)
			return true;
		}
		for(int i=0; i<count; i++) {
			if(mValidSchemeList[i] == scheme) {
				return true;
			}
		}
		return false;
	}
	
	
	
	//---------------------------------------------------------------
	// Http通信
	//---------------------------------------------------------------
	static void HttpConnect(HttpHandler hdl)
	{
		Http.connect( hdl );
	}
	
}
