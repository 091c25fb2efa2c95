/*
 * Boots the game. It picks a server from the IPADDR chosen in the inspector, asks a
 * ServerConnector for the base, asset-bundle and adx URLs, then runs Init. Init sets up the scene,
 * background, button and HTTP systems and starts account login or creation. Account state passes
 * through static fields and the callbacks LoginCb, CreateCb and TestCreateUserCb. These store the
 * keys in UserStatus, or fetch player basics first in debug mode. On failure they show a retry
 * dialog, switch to maintenance mode, or Reboot and reload the Boot scene. Update polls each frame
 * and moves on once Init has run and the sound manager is ready.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using Dorbetor;

public class Boot : MonoBehaviour {
	public static string ip_addr = "intra-game.example";
	public static string test_ip_addr = "127.0.0.1";
	public static string intra_ip_addr = "intra-game.example";
	public static string staging_2_ip_addr = "stg2-game.example";
	public static string staging_3_ip_addr = "stg3-game.example";
	public static string intra_2_ip_addr = "intra-game-02.example";
	public static string cloud_ip_addr = "dev-game.example";
	public static string qa_ip_addr = "qa-game.example";
	public static string staging_ip_addr = "stg-game.example";
	public static string final_ip_addr = "android-game.example";

	public enum IPADDR {
		Final		= 0,
		Staging		= 1,
		QA			= 2,
		Cloud		= 3,
		Intra2		= 4,
		Staging2	= 5,
		Staging3	= 6,
		Intra		= 7,
		Local		= 8
	}
	/// <summary>
	/// The array is indexed by (int)IPADDR, so its order must follow the enum values: Final (0)
	/// picks the first entry and Local (8) picks the last. Static initializers run in text order,
	/// so the string fields above are already set when this array is built.
	/// </summary>
	private static string[] ip_addr_tbl = {
		final_ip_addr,
		staging_ip_addr,
		qa_ip_addr,
		cloud_ip_addr,
		intra_2_ip_addr,
		staging_2_ip_addr,
		staging_3_ip_addr,
		intra_ip_addr,
		test_ip_addr
	};
	public static string assetbundle_url = null;
	public static string adx_url = null;
	public static string base_url = null;
	/// <summary>
	/// Set in the inspector. ServerConnection, and the direct-path branch of ConnectCallBack, use
	/// it to index ip_addr_tbl.
	/// </summary>
	public IPADDR IPAddrType;

	private static bool is_nohost = false;
	/// <summary>
	/// Loaded by Update when boot finishes, and by the maintenance branch of ConnectCallBack.
	/// </summary>
	private static string next_scene = "Title";

	public GameObject m_goUIRoot;

	// マスタ全DELETE用
	public static bool bStaticMstDelete = false;
	/// <summary>
	/// Copied into bStaticMstDelete in Awake, so the static Init can read it. When it is true, Init
	/// deletes the master records.
	/// </summary>
	public bool deleteClientMaster = false;

	public static string GetBaseUrl(string _ip) {
		return "http://" + _ip + "/symfony/web/app.php/";
	}

	public static string GetAdxUrl(string _ip) {
		return "http://" + _ip + "/contents/asset/";
	}

	public static string GetAssetBundleUrl(string _ip) {
		return "http://" + _ip + "/contents/asset/AssetBundles/";
	}

	// 初期値
	private static int timeout = 15;
	/// <summary>
	/// is_init guards against a second entry at the top of Init, while done_init is set at the end
	/// and polled by Update. Reboot clears both.
	/// </summary>
	private static bool done_init        = false;
	private static bool done_login       = false;
	private static bool is_init          = false;
	private static bool is_debugboot     = false;
	private static bool is_cache          = false;

	/// <summary>
	/// PlayerPrefs key for the account uuid. Init logs in when the key exists and creates a new
	/// account when it does not.
	/// </summary>
	private static readonly string UUIDPrefKey = "GaiaUserUUID";

	#region local var
	private Ralnezo.CmnAccount.LoginKey mL = new Ralnezo.CmnAccount.LoginKey();
	private Ralnezo.CmnAccount.SessionKey mS = new Ralnezo.CmnAccount.SessionKey();
	#endregion

	private static bool m_bIsCallFox = false;

	/// <summary>
	/// Loaded from PlayerPrefs in Start. When it is non-empty, a failed login can fall back to
	/// testCreateUser with this same uuid.
	/// </summary>
	public static string uuid = string.Empty;
	private static bool push_start = false;
	private static bool is_tutorialSkip = false;

	//デバッグ用初期化関数
	public static void DebugInit( bool isLocalHost = false ) {
	}

	//接続先IPアドレスを指定して初期化する
	public static void InitByIP(string url) {
		Init(GetBaseUrl(url), GetAdxUrl(url), GetAssetBundleUrl(url), false);
	}

	//基準となるURL・デバッグフラグを指定して初期化する
	public static void Init(string url, string adx_url, string assetbundle_url, bool is_debug = false) {
		//初期化処理はアプリケーション終了まで一度だけ
		if(is_init) {
			// Later calls only log a warning. Reboot clears is_init, which allows one more full
			// Init.
			Log.w("already call Boot.Init");
			return;
		}
		is_debugboot = is_debug;
		is_init = true;



		// ログレベルセット
		Log.level(Log.LEVEL.VERBOSE);

		//シーンマネージャ初期化
		Scene.Init(null);
		//BackgroundMusicの作成
		BackgroundSystem.Init();
		//BtnControllerの作成
		AllBtnControllSystem.Init();

		//HTTP通信のBaseURLを設定する
		Http.base_url = url;

		// Existing connections are torn down before Http is rebuilt, so every new request uses the
		// base URL set above.
		Http.Destroy();
		Http.Init(new HttpConnector.Creater(UniWebConnector.Factory));

		//Adxファイルを管理しているマネージャのIPを設定

		AdxFileManager.GetInstance( true ).SetupIP( adx_url );


		if(bStaticMstDelete) {
			MonoSingleton<MasterManager>.GetInstance().DeleteMasterRecode();
		}

		//ここから通信開始
		Ralnezo.CmnAccount acc = new Ralnezo.CmnAccount();

		// In no-host mode, empty keys are stored and RequestManager is told not to contact the
		// server. In both branches done_init is set as soon as the request is sent, not when it
		// completes. Update may therefore change scene before login finishes; isDoneLogin reports
		// completion separately.
		if(is_nohost == false) {
			//端末にUUIDがセーブされているか
			if(PlayerPrefs.HasKey(UUIDPrefKey) == true) {
				acc.login_key.uuid = PlayerPrefs.GetString(UUIDPrefKey);
				Log.i("ログイン開始");
				acc.login(LoginCb ,timeout);
			} else {
				Log.i("ユーザーを新規作成");
				acc.create(CreateCb, timeout);
			}
		} else {
			Singleton<UserStatus>.GetInstance().lKey = new Ralnezo.CmnAccount.LoginKey();
			Singleton<UserStatus>.GetInstance().sKey = new Ralnezo.CmnAccount.SessionKey();
			//サーバー非接続モードをON
			MonoSingleton<RequestManager>.GetInstance().isNoHost = true;
		}
		//アプリケーション初期化中とDirectory開始フラグを立てる
		done_init = true;
	}

	//サーバー接続モードON・OFF
	public static void enableHost(bool is_enable = false) {
		// The flag is inverted: enableHost(true) clears is_nohost, and the default argument turns
		// the server off.
		is_nohost = !is_enable;
	}

	//アプリケーション初期化が終了したか？
	public static bool isDoneInit() {
		return done_init;
	}

	//ログイン処理が終了したか？
	public static bool isDoneLogin() {
		return done_login;
	}

	public static bool isCache {
		get {
			return is_cache;
		}
		set {
			is_cache = value;
		}
	}

	//アプリケーション再初期化
	public static void Reboot() {
		// Reboot does not touch timeout, uuid or is_debugboot, so the next attempt keeps the
		// raised timeout.
		done_init  = false;
		done_login = false;
		is_init    = false;
		push_start = false;

		//すべてのHTTP接続を切る
		Http.Destroy();

		//ユーザー状態を初期化
		Singleton<UserStatus>.GetInstance().sKey = null;
	}

	/// <summary>
	/// Each failure adds 10 seconds: 15, 25, ... 115, then 120. From the eleventh call on, the
	/// value stays at the 120 cap.
	/// </summary>
	private static void addTimeout() {
		timeout+=10;
		if(timeout> 120) {
			timeout = 120;
		}
	}

	//ログインコールバック
	private static void LoginCb(Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc, int net_err_code) {

		// A result not listed here, such as INVALID, matches no case and does nothing.
		switch( mes ){
		case Ralnezo.CmnAccount.RetMes.SUCCESS://ログイン成功
			Log.i("ログイン成功");

			// In a debug boot, the keys are stored only after player_basic succeeds inside
			// RequestDebugBasic.
			if(is_debugboot != false) {
				//デバッグのみ使用可能
				RequestDebugBasic(acc.session_key);
			} else {
				//ログイン情報をスタティック領域に記録
				Singleton<UserStatus>.GetInstance().lKey = acc.login_key;
				Singleton<UserStatus>.GetInstance().sKey = acc.session_key;
			}

			//ログインオーケー、ログイン終了フラグを立てる
			done_login = true;
			break;
		case Ralnezo.CmnAccount.RetMes.FAILED://ログイン失敗(新規作成させる)
			Log.w("ログイン出来ませんでした");
			addTimeout();

			// A stored uuid that no longer logs in leads to the data-transfer-complete dialog,
			// whose button starts fresh through testCreateUser. Without a uuid, the whole boot
			// restarts.
			if(uuid.Length > 0) {
				const string subject = "引き継ぎ完了";
				const string body = "データ引き継ぎが完了しました。\n引き継ぎ先の端末をご確認下さい。";
				SystemDialogController.GetInstance().Open(subject, body);
				SystemDialogController.GetInstance().SetBtn("新規で開始する", ()=>{
					testCreateUser(uuid, acc, new Ralnezo.CmnAccount.ConnectCallBack(TestCreateUserCb), timeout);
				});
			} else {
				Reboot();
				Scene.LoadLevel("Boot");
			}


			break;
		case Ralnezo.CmnAccount.RetMes.SVERROR://ログイン失敗(サーバー死亡による接続不可)
			Log.w("ログイン\u3000ネットワークエラー -> 再接続");
			addTimeout();
			// Codes 0 and 200 show a retry dialog that repeats the login with the raised timeout.
			// 1003 and 503 switch the title to maintenance mode. Any other code falls back the
			// same way as FAILED, but with no dialog.
			if(net_err_code == 0 || net_err_code == 200) {
				const string subject = "通信エラー";
				const string body = "通信エラーです。\n通信状況をご確認ください。";
				SystemDialogController.GetInstance().Open(subject, body);
				SystemDialogController.GetInstance().SetBtn("リトライ", ()=>{
					acc.login(LoginCb ,timeout);
				});
			} else if( net_err_code == 1003 || net_err_code == 503 ) {
				//メンテナンス
				TitleController.SetMentenanceMode();
			}else {
				if(uuid.Length > 0) {
					testCreateUser(uuid, acc, new Ralnezo.CmnAccount.ConnectCallBack(TestCreateUserCb), timeout);
				} else {
					Reboot();
					Scene.LoadLevel("Boot");
				}
			}

			break;
		}
	}

	//新規キャラ作成コールバック
	private static void CreateCb(Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc, int net_err_code) {

		switch( mes ) {
		case Ralnezo.CmnAccount.RetMes.SUCCESS:
			// Saving the uuid here means the next boot takes the login path in Init.
			PlayerPrefs.SetString(UUIDPrefKey, acc.login_key.uuid);
			Log.i("ユーザー生成成功");

			if( is_debugboot != false ) {
				//デバッグ時デバッガ使用可能
				RequestDebugBasic(acc.session_key);
			} else {
				//ログイン情報をスタティック領域に記録
				Singleton<UserStatus>.GetInstance().lKey = acc.login_key;
				Singleton<UserStatus>.GetInstance().sKey = acc.session_key;
			}

			//初回プレイヤー生成
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerCreate(1, false, false, true, false);
			break;

		// Reboot and reload Boot. No uuid was saved by this call, so unless one was stored
		// earlier, Init tries to create an account again.
		case Ralnezo.CmnAccount.RetMes.FAILED:	//あきらめる
			Log.e("ユーザー生成出来ませんでした");
			Reboot();
			Dorbetor.Scene.LoadLevel("Boot");
			break;

		case Ralnezo.CmnAccount.RetMes.SVERROR:	//再挑戦
			Log.w("ユーザー生成\u3000ネットワークエラー -> 再接続");
			addTimeout();
			if(net_err_code == 0 || net_err_code == 200) {
				const string subject = "通信エラー";
				const string body = "通信エラーです。\n通信状況をご確認ください。";
				SystemDialogController.GetInstance().Open(subject, body);
				SystemDialogController.GetInstance().SetBtn("リトライ", ()=>{
					acc.create(CreateCb, timeout);
				});
			} else if( net_err_code == 1003 || net_err_code == 503 ) {
				//メンテナンス
				TitleController.SetMentenanceMode();
			} else {
				// Retries at once, with no dialog and a larger timeout each time, and keeps
				// retrying while the server answers this way.
				acc.create(CreateCb, timeout);
			}

			break;
		}
	}

	private static void RequestDebugBasic(Ralnezo.CmnAccount.SessionKey skey) {
		//ローカル時間セット
		int sendTime = (int)Time.realtimeSinceStartup;

		RequestManager.StdCallback<PlayerData.Basic> cb = (dat, err, httpcode, recon)=>{
			// A positive HTTP code counts as a network error and a non-null err as an app error.
			// Both call recon to send again, with no retry limit here.
			if( httpcode > 0 ) {
				//リトライ
				Log.w("network error:" + httpcode);
				recon();
			} else if( err != null ) {
				Log.w("app error:" + err);
				recon();
			} else {
				//ローカル時間を記録
				dat.localTime = sendTime;

				// The login key is rebuilt from the static uuid rather than taken from the account
				// object.
				Ralnezo.CmnAccount.LoginKey lkey = new Ralnezo.CmnAccount.LoginKey();
				lkey.uuid = uuid;
				//ログイン情報をスタティック領域に記録
				Singleton<UserStatus>.GetInstance().lKey = new Ralnezo.CmnAccount.LoginKey(lkey);
				Singleton<UserStatus>.GetInstance().sKey = skey;
				Singleton<UserStatus>.GetInstance().playerBasic = dat;
			}
		};

		//リクエスト送出
		MonoSingleton<RequestManager>.GetInstance().connectStd<PlayerData.Basic>("player_basic", skey, false, cb);
	}

	private void Awake() {
		QualitySettings.SetQualityLevel(-1, true);
		Application.targetFrameRate = 60;
		// ログレベルセット
		Log.level(Log.LEVEL.VERBOSE);
		// Awake runs the same Scene, background and button setup that Init runs again later.
		Dorbetor.Scene.Init(null);
		BackgroundSystem.Init();
		AllBtnControllSystem.Init();
		MonoSingleton<RequestManager>.GetInstance().NowRebootSeq(false);

		bStaticMstDelete = deleteClientMaster;
		Singleton<OptionMenuData>.GetInstance().InitData();

		// m_bIsCallFox is static, so the conversion call is sent once per app run, even when
		// Reboot reloads the Boot scene.
		if(m_bIsCallFox == false) {
			FoxPlugin.sendConversion("com.example.game.fox://");
			m_bIsCallFox = true;
		}
	}

	void Start () {
		// uuid must be loaded before the server callbacks run, since the login fallbacks check
		// uuid.Length.
		if(PlayerPrefs.HasKey(UUIDPrefKey)==true) {
			uuid = PlayerPrefs.GetString(UUIDPrefKey);
		}

		ServerConnection();

		// The mask camera is optional. Its clear colour is set only when that child exists under
		// the sound manager object.
		Transform tr = AdxSoundManager.GetInstance().transform.FindChild("MaskCamera");
		if(tr!=null) {
			tr.gameObject.GetSafeComponent<LetterBoxMask>().SetClearFlagColor();
		}
	}

	void Update () {
		// This runs every frame, so LoadLevel is requested on each frame in which both conditions
		// hold.
		if(isDoneInit() && AdxSoundManager.GetInstance().IsReady==true) {
			if(is_tutorialSkip==false) {
				Dorbetor.Scene.LoadLevel(next_scene);
			} else {
				Dorbetor.Scene.LoadLevel("TutorialSkip");
			}
		}
	}

	public static void DebugServerConnection( Boot.IPADDR _ip_type ) {
	}

	void ServerConnection()
	{
		// Sets a provisional base URL straight from the table. ConnectCallBack then replaces it
		// through Init.
		ip_addr = ip_addr_tbl[(int)IPAddrType];
		Http.base_url = "http://" + ip_addr + "/symfony/web/app.php/";

		Http.Destroy();
		Http.Init(new HttpConnector.Creater(UniWebConnector.Factory));
		
		Ralnezo.ServerConnector server = new Ralnezo.ServerConnector ();
		server.connections (ConnectCallBack, -1);
	}

	void ConnectCallBack(Ralnezo.ServerConnector.RetMes mes, Ralnezo.ServerConnector scon, int net_err_code) 
	{
		Debug.Log( mes );
		switch (mes) {
		case Ralnezo.ServerConnector.RetMes.SUCCESS:
			//接続成功
			base_url       = null;
			assetbundle_url= null;
			adx_url        = null;

			// The returned hash must contain host, assetbundle_url and adx_url. A missing key
			// yields null, and ToString on it throws.
			if( !string.IsNullOrEmpty(scon.ResultBaseUrl) ) {
				//サーチで問題なく目当てのサーバが見つかった場合
				base_url        = scon.ResultBaseUrl;
				Hashtable ht    = scon.ReturnHash;
				ip_addr         = ht["host"].ToString();
				assetbundle_url = ht["assetbundle_url"].ToString();
				adx_url         = ht["adx_url"].ToString();
				Log.d ("接続先:" + scon.ResultBaseUrl);
				Log.d ("adx:" + adx_url);
				Log.d ("assetbundle:" + assetbundle_url);
				Log.d ("ip_adress:" + ip_addr);
			} else
			{
				//直接パスの通ったサーバを見に行った場合
				ip_addr         = ip_addr_tbl[(int)IPAddrType];
				base_url        = GetBaseUrl(ip_addr);
				assetbundle_url = GetAssetBundleUrl(ip_addr);
				adx_url         = GetAdxUrl(ip_addr);
			}

			// Init is guarded by is_init, so a second SUCCESS after a Reboot-free retry only logs
			// a warning.
			Init(base_url, adx_url, assetbundle_url , false);

			break;
		case Ralnezo.ServerConnector.RetMes.SVERROR:
			//メンテナンス
			if (net_err_code == 1003 || net_err_code == 503) {
				TitleController.SetMentenanceMode();
				Scene.LoadLevel(next_scene);
			} else {
				string subject = "通信エラー";
				string body = "通信エラーです。\n通信状況をご確認ください。";
				SystemDialogController.GetInstance().Open(subject, body);
				SystemDialogController.GetInstance().SetBtn("リトライ", ServerConnection);
			}
			break;
		}
	}

	//test 新規作成
	public static void testCreateUser(string _uuid, Ralnezo.CmnAccount acc, Ralnezo.CmnAccount.ConnectCallBack cb, int timeout = -1)
	{
		// The payload holds type "2", the OS, device model and processor joined with colons, and
		// the uuid. It is JSON-encoded, passed through X_OR mode of Security.encrypt, and appended
		// to the URL path.
		Hashtable hash = new Hashtable ();
		string info = SystemInfo.operatingSystem ;
		info = info + ":" + SystemInfo.deviceModel;
		info = info + ":" + SystemInfo.processorType;
		
		hash.Add( "type", "2" );
		hash.Add( "info", info );
		hash.Add ("uuid", _uuid);
		
		HttpHandler handle 	= new HttpHandler();
		handle.url 			= "test/test_create_user/" + Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, NewJSON.JsonEncode(hash) );
		handle.timeout 		= timeout;
		
		Log.i ("Connecting URL: test/test_create_user/");
		
		handle.loaded = delegate(byte[] data)
		{
			string cs = System.Text.Encoding.UTF8.GetString( data ) ;
			Ralnezo.Rpc<Boot, int> res = new Ralnezo.Rpc<Boot, int>(Ralnezo.Security.Mode.X_OR, cs);
			
			// A positive err maps 1 to FAILED, 2 to SVERROR and any other value to INVALID, each
			// reported with code 500.
			if (res.err > 0)
			{
				if (res.err == 1) 
				{
					cb(Ralnezo.CmnAccount.RetMes.FAILED, acc, 500);
				}
				else if (res.err == 2)
				{
					cb(Ralnezo.CmnAccount.RetMes.SVERROR, acc, 500);
				}
				else 
				{
					cb(Ralnezo.CmnAccount.RetMes.INVALID, acc, 500);
				}
				return;
			}
			
			// Success needs both keys in the response. They are copied into new key objects on acc
			// before the callback runs.
			if( res.data.mL != null && res.data.mS != null )
			{
				acc.login_key 	= new Ralnezo.CmnAccount.LoginKey(res.data.mL);
				acc.session_key = new Ralnezo.CmnAccount.SessionKey(res.data.mS);
				
				cb(Ralnezo.CmnAccount.RetMes.SUCCESS, acc, 200);
			}
			else
			{
				cb(Ralnezo.CmnAccount.RetMes.INVALID, acc, 500);
			}
		};
		
		handle.error = delegate( int error_code, HttpHandler handle_) {
			Log.w("CmnAccount.create connection error : code " + error_code);
			// 503 goes straight to maintenance without calling cb. Every other HTTP error is
			// reported as SVERROR with code 500.
			if( error_code == 503 ) {
				TitleController.SetMentenanceMode();
			} else {
				cb(Ralnezo.CmnAccount.RetMes.SVERROR, acc, 500);
			}
		};
		
		Http.connect(handle);
	}

	//test 新規作成コールバック
	private static void TestCreateUserCb(Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc, int net_err_code) {
		switch( mes ) {
		case Ralnezo.CmnAccount.RetMes.SUCCESS:
			PlayerPrefs.SetString(UUIDPrefKey, acc.login_key.uuid);
			Log.i("ユーザー生成成功");
			
			if( is_debugboot != false ) {
				//デバッグ時デバッガ使用可能
				RequestDebugBasic(acc.session_key);
			} else {
				Singleton<UserStatus>.GetInstance().lKey = acc.login_key;
				Singleton<UserStatus>.GetInstance().sKey = acc.session_key;
			}
			
			//初回プレイヤー生成
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerCreate(1, false, false, true, false);
			break;
			
		case Ralnezo.CmnAccount.RetMes.FAILED:	//あきらめる
			Log.e("ユーザー生成出来ませんでした");
			Reboot();
			Dorbetor.Scene.LoadLevel("Boot");
			break;
			
		case Ralnezo.CmnAccount.RetMes.SVERROR:	//再挑戦
			Log.w("ユーザー生成\u3000ネットワークエラー -> 再接続");
			addTimeout();
			// Every SVERROR that testCreateUser reports carries code 500, so through that path
			// this branch always shows the retry dialog.
			if(net_err_code == 0 || net_err_code == 200 || net_err_code == 500) {
				const string subject = "通信エラー";
				const string body = "通信エラーです。\n通信状況をご確認ください。";
				SystemDialogController.GetInstance().Open(subject, body);
				SystemDialogController.GetInstance().SetBtn("リトライ", ()=>{
					// The retry uses the static uuid, not the uuid the failed call was given.
					testCreateUser(uuid, acc, new Ralnezo.CmnAccount.ConnectCallBack(TestCreateUserCb), timeout);
				});
			} else if( net_err_code == 1003 || net_err_code == 503 ) {
				//メンテナンス
				TitleController.SetMentenanceMode();
			} else {
				testCreateUser(uuid, acc, new Ralnezo.CmnAccount.ConnectCallBack(TestCreateUserCb), timeout);
			}

			break;
		}
	}


}
