/*
 * Drives a debug boot screen for a Unity client. Before login it shows IMGUI fields for a UUID and
 * a server choice. After login it shows pages of buttons, and each button fires one RequestManager
 * or MasterManager call with fixed test arguments. A start button stores or deletes the saved UUID
 * in PlayerPrefs and calls the static Init, which sets the HTTP base URLs and then logs in with a
 * stored UUID, creates a new user, or, with no host, marks the player as logged in at once. The
 * login and create callbacks store the returned keys in UserStatus, or fetch player_basic first
 * when booted through DebugInit, then set is_login so OnGUI switches to the button pages; on
 * errors they grow a shared timeout and retry, fall back to testCreateUser, or reload the Boot
 * scene.
 */
using UnityEngine;
using System;

/// <summary>
/// ゲーム起動時の分岐処理などの起動に必要な準備を行うクラス。
/// </summary>
public class PurchaseTest : MonoBehaviour {

	/// <summary>
	/// Copied from deleteClientMaster in Awake; Init reads it and, when true, deletes the client
	/// master records before any login or create request is sent.
	/// </summary>
	public static bool bStaticMstDelete = false;
	/// <summary>
	/// Inspector-facing value that only reaches Init through bStaticMstDelete, so changing it after
	/// Awake has run does not affect the boot.
	/// </summary>
	public bool deleteClientMaster = true;

	// 初期化や接続を行ったか
	private static bool done_init = false;
	/// <summary>
	/// Guards Init against a second run; only the failed-login branches in LoginCb clear it again,
	/// right before reloading the Boot scene.
	/// </summary>
	private static bool is_init = false;
	/// <summary>
	/// Set by Init from its is_debug argument, which only DebugInit passes as true; the callbacks
	/// read it to route a successful result through RequestDebugBasic instead of storing the keys
	/// directly.
	/// </summary>
	private static bool is_debugboot = false;
	/// <summary>
	/// Only read and written through the isCache property; nothing else in this class uses it.
	/// </summary>
	private static bool is_cache = false;

	// ログインしたか
	private static bool is_login = false;
	/// <summary>
	/// Set from the start flag at the end of each pre-login OnGUI pass, so once a start button has
	/// been pressed the login form stops being drawn while the boot waits for is_login.
	/// </summary>
	private bool push_start = false;

	// 表示ページに利用する変数
	private int page_num = 0;
	/// <summary>
	/// Number of button pages in the logged-in view, pages 0 to 2; the arrow buttons wrap page_num
	/// using this value.
	/// </summary>
	private int page_length = 3;

	// 引継ぎ用の変数
	private Ralnezo.CmnAccount.LoginKey mL = new Ralnezo.CmnAccount.LoginKey();
	/// <summary>
	/// This class does not use mL and mS itself; their names match the ret.data.mL and ret.data.mS
	/// that testCreateUser reads from a response parsed as Ralnezo.Rpc&lt;PurchaseTest,int&gt;.
	/// </summary>
	private Ralnezo.CmnAccount.SessionKey mS = new Ralnezo.CmnAccount.SessionKey();

	// テストサーバのアドレス (ローカル接続はこの値が入っていればおｋ)
	public static string test_ip_addr = "localhost";
	public static string lanvania_ip_addr = "10.25.144.31";
	public static string cloud_ip_addr = "203.0.113.10";
	/// <summary>
	/// Overwritten by every server button in OnGUI before Init is called; DebugInit passes whatever
	/// it holds at that moment.
	/// </summary>
	public static string ip_addr = lanvania_ip_addr;

	// server
	static bool is_nohost		= true;
	/// <summary>
	/// PlayerPrefs key for the saved UUID: Start loads it into the form, OnGUI writes or deletes
	/// it, Init chooses login or create by whether it exists, and the create callbacks store the
	/// server's UUID under it.
	/// </summary>
	static readonly string UUIDPrefKey = "GaiaUserUUID";
	/// <summary>
	/// Seconds passed to every login, create and test-create request; only addTimeout changes it,
	/// so it grows across retries for the life of the process and never goes back to 15.
	/// </summary>
	static int timeout = 15; // secで

	/// <summary>
	/// 接続先uuidの保持
	/// </summary>
	public static string uuid = string.Empty;

	/// <summary>
	/// 動作確認用実行メソッド
	/// </summary>
	public static void DebugInit() {
		// Same boot as the normal start buttons, except that is_debug is true, so a successful
		// login or create goes through RequestDebugBasic.
		Init(ip_addr, true);
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="is_debug">異常系テスト等をするかどうか</param>
	public static void Init( string ip, bool is_debug = false ) {

		// Init runs once because the flag is static, so a server picked in the boot screen after
		// the first call is ignored until a failed login reloads the Boot scene and clears it.
		if( is_init ){
			Dorbetor.Log.w( "already call Boot.Init" );
			return;
		}

		// Stored before any request is sent, because the asynchronous callbacks read it later to
		// decide how the keys are stored.
		is_debugboot = is_debug;
		is_init = true;

		Dorbetor.Log.level( Dorbetor.Log.LEVEL.VERBOSE );

		//---------------
		Dorbetor.Scene.Init( null );
		BackgroundSystem.Init();
		//---------------

		// デバッグビルド時は、app_dev.phpを参照する
		bool is_debug_server = false;
		// Only the loopback names and the LAN server count as debug servers; the cloud server and
		// any other typed address get false here.
		if( ip == "localhost" || ip == "127.0.0.1" || ip == lanvania_ip_addr ) {
			is_debug_server = true;
		}

		// The base URL is the host followed by the app.php path; it is replaced with the
		// app_dev.php path only when the build is a debug build and the server matched the check
		// above.
		Dorbetor.Http.base_url = "http://" + ip + "/symfony/web/app.php/";
		if( Debug.isDebugBuild ){
			if( is_debug_server ) {
				Dorbetor.Http.base_url = "http://" + ip + "/symfony/web/app_dev.php/";
			}
		}

		// Dorbetor.JsonDataの処理を行う UniWebConnecterハンドラを登録
		Dorbetor.Http.Init( Dorbetor.UniWebConnector.Factory );

		// 現状はSGNの物はGaia本体と揃える
		if( ip == lanvania_ip_addr) {
			// The LAN server gets a fixed separate host for this second base URL, while every
			// other server, typed ones included, gets the same host on port 8080.
			DataBase.Base.SetUrlBase("http://10.25.144.32");
		}
		else {
			DataBase.Base.SetUrlBase("http://" + ip + ":8080/" );
		}

		// The value comes from Awake, so the component's deleteClientMaster setting decides
		// whether the records are deleted before the account requests go out.
		if (bStaticMstDelete) {
			MonoSingleton<MasterManager>.GetInstance().DeleteMasterRecode();
		}

		//-----------------------
		// ユーザーの作成 or ログイン
		//-----------------------
		Ralnezo.CmnAccount acc = new Ralnezo.CmnAccount();
		// is_nohost is true by default and after START NoHost, and false after any server button.
		// With a host, a saved UUID leads to login and a missing one to user creation, and the
		// result arrives later in LoginCb or CreateCb.
		if(!is_nohost) {
			// OnGUI stores or deletes this key just before calling Init, so the NewUser buttons
			// always reach the create branch and the plain start buttons always reach login, even
			// when the UUID field is empty.
			if( PlayerPrefs.HasKey( UUIDPrefKey ) ) {
				acc.login_key.uuid = PlayerPrefs.GetString( UUIDPrefKey );
				Dorbetor.Log.i( "ログイン開始 uuid：" + acc.login_key.uuid );
				acc.login( LoginCb, timeout );
			}
			else {
				Dorbetor.Log.i( "ユーザーを新規作成" );
				acc.create( CreateCb, timeout );
			}
		}
		else {
			// No-host mode sends no account request: UserStatus gets newly constructed keys,
			// RequestManager is put into no-host mode, and is_login is set at once so the next
			// OnGUI pass shows the button pages.
			Singleton<UserStatus>.GetInstance().lKey = new Ralnezo.CmnAccount.LoginKey();
			Singleton<UserStatus>.GetInstance().sKey = new Ralnezo.CmnAccount.SessionKey();
			MonoSingleton<RequestManager>.GetInstance().isNoHost = true;
			is_login = true;
		}

		// This is set as soon as the requests are sent, so isDoneInit() returning true does not
		// mean login has finished; is_login is set later by the callbacks, or above with no host.
		done_init = true;
	}

	/// <summary>
	/// Boot.Init の処理が完了しているかを返します。
	/// </summary>
	/// <returns>完了していれば true。していなければ false。</returns>
	public static bool isDoneInit() {
		// Stays true from the end of the first Init call onward; a failed login clears is_init but
		// never this flag.
		return done_init;
	}

	/// <summary>
	/// Plain accessor over the static is_cache.
	/// </summary>
	public static bool isCache {
		set { is_cache = value; }
		get { return is_cache; }
	}

	/// <summary>
	/// 認証エラー時に通信するタイミングを稼ぐ
	/// </summary>
	static void addTimeout() {
		// Example: starting at 15, each call adds 10 (25, 35 and so on); the tenth call would
		// reach 125, so it is clamped to 120, and later calls leave it there.
		timeout += 10;
		if(timeout > 120)
			timeout = 120;
	}

	/// <summary>
	/// ログインコールバック
	/// </summary>
	/// <param name="mes">結果メッセージ</param>
	/// <param name="acc">ユーザー情報</param>
	/// <param name="net_err_code">通信のステータスコード</param>
	private static void LoginCb( Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc, int net_err_code ) {

		// Only SUCCESS, FAILED and SVERROR are handled; any other result, such as INVALID, leaves
		// is_login false and starts no retry.
		switch( mes ) {
		case Ralnezo.CmnAccount.RetMes.SUCCESS:
			Dorbetor.Log.i( "ログイン成功" );

			// In a debug boot the keys reach UserStatus only after player_basic answers
			// successfully, while is_login below is set right away.
			if( is_debugboot ) {
				RequestDebugBasic( acc.session_key );
			}
			else {
				Singleton<UserStatus>.GetInstance().lKey = acc.login_key;
				Singleton<UserStatus>.GetInstance().sKey = acc.session_key;
			}

			is_login = true;
			break;

		// FAILED and SVERROR do the same thing: grow the timeout, then either create the user
		// under the UUID typed in the form, or clear is_init and reload the Boot scene so Init can
		// run again.
		case Ralnezo.CmnAccount.RetMes.FAILED:
			Dorbetor.Log.w( "ログイン出来ませんでした" );
			addTimeout();
			// A non-empty form UUID turns a failed login into a testCreateUser call answered by
			// TestCreateUserCb; an empty one restarts the whole boot.
			if( uuid.Length > 0 ) testCreateUser(uuid, acc, TestCreateUserCb, timeout );
			else { is_init = false; Dorbetor.Scene.LoadLevel("Boot"); }	// やり直し
			break;

		case Ralnezo.CmnAccount.RetMes.SVERROR:
			Dorbetor.Log.w( "ログイン　ネットワークエラー -> 再接続" );
			addTimeout();
			if( uuid.Length > 0 ) testCreateUser(uuid, acc, TestCreateUserCb, timeout );
			else { is_init = false; Dorbetor.Scene.LoadLevel("Boot"); }	// やり直し
			break;
		}
	}

	/// <summary>
	/// ユーザー作成時のコールバック
	/// </summary>
	/// <param name="mes">結果メッセージ</param>
	/// <param name="acc">ユーザー情報</param>
	/// <param name="net_err_code">通信のステータスコード</param>
	private static void CreateCb( Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc, int net_err_code ) {

		// Unlike LoginCb, a FAILED creation has no retry and no reload; only SVERROR sends
		// acc.create again.
		switch( mes ) {
		case Ralnezo.CmnAccount.RetMes.SUCCESS:
			// The server-issued UUID is saved, so the next Init takes the login branch instead of
			// creating another user.
			PlayerPrefs.SetString( UUIDPrefKey, acc.login_key.uuid );
			Dorbetor.Log.i( "ユーザー生成成功" );

			if( is_debugboot ) {
				RequestDebugBasic( acc.session_key );
			}
			else {
				Singleton<UserStatus>.GetInstance().lKey = acc.login_key;
				Singleton<UserStatus>.GetInstance().sKey = acc.session_key;
			}

			// Sent on every successful creation, debug boot or not, with the fixed argument 1,
			// before is_login is set.
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerCreate(1);
			is_login = true;
			break;

		case Ralnezo.CmnAccount.RetMes.FAILED:
			Dorbetor.Log.e( "ユーザー生成出来ませんでした" );
			break;

			// やり直し
		case Ralnezo.CmnAccount.RetMes.SVERROR:
			// Resends creation on the same acc object with the grown timeout, and keeps doing so
			// for as long as the server answers SVERROR, each attempt allowed 10 more seconds, up
			// to 120.
			Dorbetor.Log.w( "ユーザー生成　ネットワークエラー -> 再接続" );
			addTimeout();
			acc.create( CreateCb, timeout );
			break;
		}
	}

	/// <summary>
	/// デバッグビルド時の通信テスト処理（player_basicへ接続）
	/// </summary>
	static void RequestDebugBasic( Ralnezo.CmnAccount.SessionKey skey ) {
		// 通信で送る時間
		int sendTime = ( int )Time.realtimeSinceStartup;

		// プレイヤー情報を取得・保持
		MonoSingleton<RequestManager>.GetInstance().connectStd<PlayerData.Basic>(
			"player_basic",
			skey,
			false,
		delegate( PlayerData.Basic dat, RequestManager.ErrorResponse err, int httpcode, RequestManager.Reconnector recon ) {
				// A positive httpcode counts as a network failure and a non-null err as an
				// application error; both invoke the reconnector that RequestManager passes in,
				// and only the remaining case stores the player data.
				if( httpcode > 0 ) { //ネットワークエラー
					Dorbetor.Log.w( "network error:" + httpcode );
					recon.Invoke();
				}
				else if( err != null ) { //libgaia基底のアプリエラー
					Dorbetor.Log.w( "app error:" + err );
					recon.Invoke();
				}
				else {
					// Whole seconds since app start, taken when the request was sent, not when the
					// answer arrived; a request sent at 12.8 seconds stores 12.
					dat.localTime = sendTime;
					// The login key is rebuilt from the static form uuid and copied into
					// UserStatus, while the session key is the one handed over by the login or
					// create callback.
					Ralnezo.CmnAccount.LoginKey Test = new Ralnezo.CmnAccount.LoginKey();
					Test.uuid = uuid;
					Singleton<UserStatus>.GetInstance().lKey = new Ralnezo.CmnAccount.LoginKey( Test );
					Singleton<UserStatus>.GetInstance().sKey = skey;

					Singleton<UserStatus>.GetInstance().playerBasic = dat;
				}
			}
		);
	}

	/// <summary>
	/// Sets up logging, the scene system and the background system before Start and OnGUI run; Init
	/// repeats these same calls when it runs.
	/// </summary>
	void Awake() {
		Dorbetor.Log.level( Dorbetor.Log.LEVEL.VERBOSE );
		Dorbetor.Scene.Init(null);

		// backgroundsystemの生成
		BackgroundSystem.Init();

		// Copies the inspector flag into the static that Init reads.
		bStaticMstDelete = deleteClientMaster;
	}

	// Use this for initialization
	void Start () {
		// Prefills the form with the saved UUID, so pressing a plain start button without editing
		// logs in again as the same user.
		if( PlayerPrefs.HasKey( UUIDPrefKey ) ) {
			uuid = PlayerPrefs.GetString( UUIDPrefKey );
		}

	}

	// Update is called once per frame
	void Update () {
	}

	void OnGUI() {
		// OnGUI serves two views: the login form until is_login becomes true, then the paged API
		// buttons. Unity can call it several times per frame, and each pass both draws the
		// controls and reports button presses.
		if( !is_login ) {
			// Once a start button has been pressed this form is skipped, so the screen stays empty
			// until a callback sets is_login.
			if( !push_start ) {
				GUI.Label( new Rect( 20, 20, 50, 20 ), "uuid:" );
				// Both text fields write straight back into statics on each pass, so the typed
				// uuid is what LoginCb, RequestDebugBasic and TestCreateUserCb read later.
				uuid = GUI.TextField( new Rect( 20+32 , 20, 180, 100 ), uuid);
				GUI.Label( new Rect( 20, 20+105, 50, 20 ), "ip:" );
				test_ip_addr = GUI.TextField( new Rect( 20+32 , 125, 180, 100 ), test_ip_addr);

				bool		start = false;
				bool		newUser = false;
				// Each server button picks an address, turns off no-host mode and raises start;
				// the NewUser variants also raise newUser.
				if ( GUI.Button( new Rect( 240, 20, 200, 60 ), "START IP_Server" ) ) {
					ip_addr = test_ip_addr;
					is_nohost = false;
					start = true;
				}
				if ( GUI.Button( new Rect( 445, 20, 200, 60 ), "NewUser Start IP_Server" ) ) {
					ip_addr = test_ip_addr;
					is_nohost = false;
					start = true;
					newUser = true;
				}

				if ( GUI.Button( new Rect( 240, 90, 200, 60 ), "START LANVANIA" ) ) {
					ip_addr = lanvania_ip_addr;
					is_nohost = false;
					start = true;
				}

				if ( GUI.Button( new Rect( 445, 90, 200, 60 ), "NewUser Start LANVANIA" ) ) {
					ip_addr = lanvania_ip_addr;
					is_nohost = false;
					start = true;
					newUser = true;
				}

				if ( GUI.Button( new Rect( 240, 160, 200, 60 ), "START Cloud" ) ) {
					ip_addr = cloud_ip_addr;
					is_nohost = false;
					start = true;
				}

				if ( GUI.Button( new Rect( 445, 160, 200, 60 ), "NewUser Start Cloud" ) ) {
					ip_addr = cloud_ip_addr;
					is_nohost = false;
					start = true;
					newUser = true;
				}

				// Empty address with no-host mode on; Init still builds its URLs from it, but the
				// no-host branch sends no account request.
				if ( GUI.Button( new Rect( 20, 240, 210, 100 ), "START NoHost" ) ) {
					ip_addr = string.Empty;
					is_nohost = true;
					start = true;
				}

				// Deletes the master records at once, whatever bStaticMstDelete holds and whether
				// or not a start button is pressed.
				if ( GUI.Button( new Rect( 240, 240, 210, 50 ), "Delete Client Mst" ) ) {
					MonoSingleton<MasterManager>.GetInstance().DeleteMasterRecode();
				}
				if( start ) {
					// Deleting the key forces Init into the create branch; otherwise the typed
					// uuid, even an empty one, is saved and Init logs in with it.
					if( newUser ) {
						Dorbetor.Log.i( "UUIDを削除" );
						PlayerPrefs.DeleteKey( UUIDPrefKey );
					}
					else {
						Dorbetor.Log.i( "UUIDを設定：" + uuid );
						PlayerPrefs.SetString( UUIDPrefKey, uuid );
					}
					// If Init has already run and is_init is still set, this call only logs a
					// warning and returns, so the newly chosen address is not used.
					Init( ip_addr );
				}

				push_start = start;
			}
		} else {
			// Button pages use columns 150 wide and rows 34 tall. offset_y starts one row above
			// zero because each button adds a row before drawing, so the first button sits at y 0,
			// and each extra offset_y += tall leaves an empty row between groups.
			int length		= 150;
			int tall		= 34;
			int offset_x	= 0;
			int offset_y	= -tall;

			// ゲームで使うAPI
			if( page_num == 0 ) {

				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "TestMemcache" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestTestMemcache();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "TestApc" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestTestApc();
				}
				
				// player
				offset_y += tall;
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "PlayerBasic" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "PlayerState" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true);
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "PlayerDetail" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "EntryPlayerName" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderEntryPlayerName("Hogeほげ保下");
				}

				// master data
				offset_y += tall;
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "MasterData" ) ) {
					MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.USER_DATA_SYSTEM );
					MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.USER_DATA_LV );
				}
				
				// 二列目
				offset_x += length;
				// Each new column moves right by one width (0, 150, 300, 450) and resets offset_y
				// to -tall, so it starts again at the top.
				offset_y = -tall;

				// card
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "CardList" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestCardList();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "SellCardList" ) ) {
					var cidx = new System.Collections.Generic.List<ulong>();
					cidx.Add(1);
					MonoSingleton<RequestManager>.GetInstance().RequestOrderCardSell( cidx ); 
				}

				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "MergCardList" ) ) {
					var cidx = new System.Collections.Generic.List<ulong>();
					cidx.Add(2);
					cidx.Add(3);
					MonoSingleton<RequestManager>.GetInstance().RequestOrderCardMerg(1, cidx ); 
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "AwakeCardList" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderCardAwake(1, 2);
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "ChangeProtected" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderCardChangeProtected(4193, 1);
				}

				// loginbonus
				offset_y += tall;
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "GetLoginBonus" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerLoginBonus();
				}

				// item
				offset_y += tall;
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "GetItemList" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestItemList();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderUseItem" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderUseItem(401, 1);
				}

				// 三列目
				offset_x += length;
				offset_y = -tall;

				// series
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "SeriesList" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestSeriesData();
				}

				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "TheatreAvatar" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "TheatreDeckGet" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatarDeckData(0);
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "TheatreDeckChange" ) ) {
					int	id1 = 100;
					int	id2 = 200;
					int	id3 = 300;
					int	id4 = 400;
					System.Collections.Generic.List<int>	class_cids	= new System.Collections.Generic.List<int>();
					// Builds twelve ids, 500 through 511.
					for( int i = 0; i < 12; i++ ) {
						class_cids.Add( 500 + i );
					}

					// The ex list is sent as null, not as an empty list.
					System.Collections.Generic.List<int>	ex_cids		= null;

					MonoSingleton<RequestManager>.GetInstance().RequestOrderChangeTheatreAvatar( id1, id2, id3, id4, class_cids, ex_cids, 1 );
				}

				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "GetTheatreSpectator" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestGetTheatreSpectator();
				}

				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "UpdateTheatreSpectator" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestUpdateTheatreSpectator();
				}

				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderHarvestSpectator" ) ) {
					System.Collections.Generic.List<int> cids = new System.Collections.Generic.List<int>();
					cids.Add( 1 );
					cids.Add( 2 );
					MonoSingleton<RequestManager>.GetInstance().RequestOrderHarvestSpectator( cids );
				}

				// gacha
				offset_y += tall;
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "GachaDataList" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestGachaDataList();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderGachaDraw" ) ) {
					int kind  = 1;
					int times = 10;
					MonoSingleton<RequestManager>.GetInstance().RequestOrderGachaResult(kind,times,0,false,false,true,true);
				}

				// musical/offers
				offset_x += length;
				offset_y = -tall;

				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "MusicalList" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestMusicalList();
				}
				
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "FindFriendActorList" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestFindFriendActorList();
				}

				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderSpendByMusical" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderSpendByMusical( 100111, 0, 0 );
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderRetryByMusical" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderRetryByMusical( 100111 );
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderFinishByMusical" ) ) {
					int musicalId = 100111;
					// The log id is read from the musical game data that UserStatus holds for the
					// same id, so this button needs that entry to be present.
					int logId = Singleton<UserStatus>.GetInstance().GetMusicalGameData( musicalId ).md_playingLogId;
					System.Collections.Generic.List<int> live_action_ids = new System.Collections.Generic.List<int>();
					live_action_ids.Add( 0 );
					live_action_ids.Add( 1 );
					live_action_ids.Add( 2 );
					live_action_ids.Add( 3 );
					live_action_ids.Add( 4 );
					live_action_ids.Add( 5 );
					MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishByMusical(
						musicalId,
						logId,
						123455,
						2,
						145,
						live_action_ids,
						1,
						MusicalData.ComboStatus.NO_ACHIEVED,
						false,
						0,
						0,
						0,
						true,
						true,
						false
					);
				}

				// friend
				offset_y += tall;
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "UpdateBackstageStatus" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestUpdateBackstageStatus();
				}

				// gift
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "GiftItemList" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderGiftItem" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderGiftItem(1, 1001, 0);
				}

				// 二列目
				offset_x += length;
				offset_y = -tall;
			}

			//デッキ
			else if (page_num == 1) {
				// deck
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "GetDeckList" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderChangeDeckName" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderChangeDeckName(2, "Hogeほげ保下");
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderChangeDeckCard" ) ) {
					int did = 3;

					System.Collections.Generic.List<ulong> card_index = new System.Collections.Generic.List<ulong>();

					card_index.Add(9);
					card_index.Add(8);
					card_index.Add(7);
					card_index.Add(6);
					card_index.Add(5);
					card_index.Add(4);
					card_index.Add(3);

					MonoSingleton<RequestManager>.GetInstance().RequestOrderChangeDeckCard(did, card_index);
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderSetMainDeck" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderSetMainDeck(3);
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderResetDeck" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderResetDeck(3);
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderAutoDeck" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderAutoDeck(3, DeckData.AUTO.MAXIMAM);
				}

				offset_y += tall;

				// card
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "CardPictorial" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial();
				}

				// player2
				offset_y += tall;
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderHealStamina" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderHealStamina();
				}

				// 二列目
				offset_x += length;
				offset_y = -tall;

				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "PlayerFriends" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerFriends();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "PlayerAcceptFriends" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerAcceptFriends();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "PlayerRequestFriends" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerRequestFriends();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "FindAutoFriends" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestFindAutoFriends();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "FindFriendsByName" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestFindFriendsByName("H");
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "FindFriendByPublicId" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestFindFriendByPublicId("107859264");
				}

				// theatre
				offset_y += tall;
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "GetTheatreVisitorList" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestGetTheatreVisitorList();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderVisitFriendTheatre" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderVisitFriendTheatre(79);
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderCheerFriendTheatre" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderCheerFriendTheatre(65, 1, 0, 0);
				}

				// 三列目
				offset_x += length;
				offset_y = -tall;

				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderFriendReq" ) ) {
					var reqIdxs = new System.Collections.Generic.List<ulong>();
					reqIdxs.Add(1);
					reqIdxs.Add(4);
					reqIdxs.Add(79);
					MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReq(reqIdxs, PlayerData.FRIEND_REQ_STAT.MUSICAL);
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderFriendCancel" ) ) {
					var reqIdxs = new System.Collections.Generic.List<ulong>();
					reqIdxs.Add(1);
					reqIdxs.Add(4);
					reqIdxs.Add(79);
					MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendCancel(reqIdxs);
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderFriendDel" ) ) {
					var reqIdxs = new System.Collections.Generic.List<ulong>();
					reqIdxs.Add(65);
					MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendDel(reqIdxs);
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderFriendAccept" ) ) {
					var reqIdxs = new System.Collections.Generic.List<ulong>();
					reqIdxs.Add(65);
					MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendAccept(reqIdxs);
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderFriendReject" ) ) {
					var reqIdxs = new System.Collections.Generic.List<ulong>();
					reqIdxs.Add(65);
					MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReject(reqIdxs);
				}

				offset_y += tall;

				// story
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "StoryDataList" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderStartStory" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderStartStory(DramaData.STORY_TYPE.MEMBER,110002);
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderFinishStory" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishStory(DramaData.STORY_TYPE.MEMBER,110002);
				}

				// present
				offset_x += length;
				offset_y = -tall;

				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "PresentBoxList" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxList(0, 300);
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "PresentBoxLog" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxLog(0, 300);
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderPresentAccept" ) ) {
					var presentIdxs = new System.Collections.Generic.List<ulong>();
					presentIdxs.Add(1);
					presentIdxs.Add(2);
					presentIdxs.Add(4);
					MonoSingleton<RequestManager>.GetInstance().RequestOrderPresentBoxAccept(presentIdxs);
				}

				// goodsShop
				offset_y += tall;

				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "GetGoodsShopList" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestGetGoodsShopList();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "GetGoodsCommercialList" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestGetGoodsCommercialList();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderBuyGoodsShopItem" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderBuyGoodsShopItem(1, 1);
				}

				// バナーリスト
				offset_y += tall;

				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "PlayerBannerList" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerBannerList();
				}
			}
			//引き継ぎ
			else if(page_num == 2) {
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "GetTakeOverData" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestGetTakeOverData();
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderTakeOverUser" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderTakeOverUser("TAKEOVER_ID","TAKEOVER_PASSWORD");
				}

				offset_y += tall;

				// tutorialStep
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderTutorialMain" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN007);
				}
				if ( GUI.Button( new Rect( offset_x, offset_y += tall, length, tall ), "OrderTutorialMini" ) ) {
					MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMini(PlayerData.TutorialMiniID.MINI001);
				}

				offset_x += length;
				offset_y = -tall;
			}

			// ページ送り
			int bg = tall;
			int bi = 17;

			// The three page buttons sit in the bottom-right corner of the first camera's pixel
			// area, each 34 wide and 17 tall, placed 102, 68 and 34 pixels in from the right edge.
			if ( GUI.Button( new Rect( Camera.allCameras[0].pixelWidth - ( bg * 3 ), Camera.allCameras[0].pixelHeight - bi, bg, bi ), "←" ) ) {
				// Steps back one page with wrap-around: page 2 goes to 1, and page 0 goes to
				// page_length - 1, which is 2.
				page_num = ( page_num - 1 >= 0 ) ? ( page_num - 1 ) % page_length : page_length - 1;
			}

			// Shows the current page number and jumps back to page 0 when pressed.
			if ( GUI.Button( new Rect( Camera.allCameras[0].pixelWidth - ( bg * 2 ), Camera.allCameras[0].pixelHeight - bi, bg, bi ), "" + page_num ) ) {
				page_num = 0;
			}

			if ( GUI.Button( new Rect( Camera.allCameras[0].pixelWidth - ( bg * 1 ), Camera.allCameras[0].pixelHeight - bi, bg, bi ), "→" ) ) {
				// Example: from page 2, adding one gives 3, and 3 % 3 brings it back to 0.
				page_num = ( page_num + 1 ) % page_length;
			}
		}
	}

	/// <summary>
	/// Asks the test endpoint to create a user under a given UUID and passes the result to cb using
	/// the same RetMes codes as Ralnezo.CmnAccount.
	/// </summary>
	public static void testCreateUser( string _uuid,
						  Ralnezo.CmnAccount acc, Ralnezo.CmnAccount.ConnectCallBack cb,
						  int timeout = -1 ) {
		// Request body: a fixed type value, a device description and the UUID to create.
		System.Collections.Hashtable send = new System.Collections.Hashtable();

		// The device description joins the operating system, device model and processor type with
		// colons.
		String	date = SystemInfo.operatingSystem;
		date += ":" + SystemInfo.deviceModel;
		date += ":" + SystemInfo.processorType;

		// オブラシ
		send.Add( "type", "2" );
		send.Add( "info", date );

		send.Add( "uuid", _uuid );

		// 送信情報の作成
		var handle = new Dorbetor.HttpHandler();
		// The body is JSON-encoded, passed through Ralnezo.Security.encrypt in X_OR mode and
		// appended to the test endpoint path, so the whole payload travels in the URL.
		handle.url = "test/test_create_user/" + Ralnezo.Security.encrypt( Ralnezo.Security.Mode.X_OR, Dorbetor.NewJSON.JsonEncode( send ) );
		// The caller's timeout is used as given; the default is -1.
		handle.timeout = timeout;

		Dorbetor.Log.i( "Connecting URL: " + handle.url );
		// Runs when a response body arrives; the bytes are read as UTF-8 and parsed in the same
		// X_OR mode before the error code is checked.
		handle.loaded = delegate( byte[] data ) {
			String str = System.Text.Encoding.UTF8.GetString( data );
			var ret = new Ralnezo.Rpc<PurchaseTest,int>( Ralnezo.Security.Mode.X_OR, str );

			// エラー
			if( ret.err > 0 ) {
				// Server error codes map to account results: FAIL becomes FAILED, KEY_VALID
				// becomes SVERROR, and any other positive code becomes INVALID. The third argument
				// is a fixed 500 or 200 here, not a status read from the response.
				if( ret.err == ( int )Ralnezo.CmnAccount.Err.FAIL ) {
					cb( Ralnezo.CmnAccount.RetMes.FAILED, acc, 500 );
				}
				else if( ret.err == ( int )Ralnezo.CmnAccount.Err.KEY_VALID ) {
					cb( Ralnezo.CmnAccount.RetMes.SVERROR, acc, 500 );
				}
				else {
					cb( Ralnezo.CmnAccount.RetMes.INVALID, acc, 500 );
				}
			}
			// SUCCESS
			else {
				// Success needs both keys in the response. They are copied into acc before cb sees
				// it, and a response missing either one is reported as INVALID.
				if( ret.data.mL != null && ret.data.mS != null ) {
					acc.login_key = new Ralnezo.CmnAccount.LoginKey( ret.data.mL );
					acc.session_key = new Ralnezo.CmnAccount.SessionKey( ret.data.mS );
					cb( Ralnezo.CmnAccount.RetMes.SUCCESS, acc, 200 );
				}
				else {
					cb( Ralnezo.CmnAccount.RetMes.INVALID, acc, 500 );
				}
			}
		};

		// エラー情報
		handle.error = delegate( int error_code, Dorbetor.HttpHandler hndl ) {
			// Any connection error is reported as SVERROR, which TestCreateUserCb answers with
			// another attempt.
			Dorbetor.Log.w( "CmnAccount.create connection error : code " + error_code );
			cb( Ralnezo.CmnAccount.RetMes.SVERROR, acc, 500 ); // とりあえず
		};

		// 送信
		Dorbetor.Http.connect( handle );
	}

	/// <summary>
	/// Handles testCreateUser results like CreateCb, except that a server error calls
	/// testCreateUser again instead of acc.create.
	/// </summary>
	private static void TestCreateUserCb( Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc, int net_err_code ) {

		switch( mes ) {
		case Ralnezo.CmnAccount.RetMes.SUCCESS:
			// The saved UUID is replaced by the one the server returned, so the next boot logs in
			// as this user.
			PlayerPrefs.DeleteKey( UUIDPrefKey );
			PlayerPrefs.SetString( UUIDPrefKey, acc.login_key.uuid );
			Dorbetor.Log.i( "ユーザー生成成功" );

			if( is_debugboot ) {
				RequestDebugBasic( acc.session_key );
			}
			else {
				Singleton<UserStatus>.GetInstance().lKey = acc.login_key;
				Singleton<UserStatus>.GetInstance().sKey = acc.session_key;
			}

			// As in CreateCb, this path sets is_login.
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerCreate(1);
			is_login = true;
			break;

		// A FAILED result is only logged; no retry or reload follows, and is_login stays false.
		case Ralnezo.CmnAccount.RetMes.FAILED:
			Dorbetor.Log.e( "ユーザー生成出来ませんでした" );
			break;

			// やり直し
		case Ralnezo.CmnAccount.RetMes.SVERROR:
			Dorbetor.Log.w( "ユーザー生成　ネットワークエラー -> 再接続" );
			addTimeout();
			// Passes the static form uuid again with the grown timeout, so repeated server errors
			// keep retrying with longer waits, up to 120 seconds.
			testCreateUser( uuid, acc, TestCreateUserCb, timeout );
			break;
		}
	}
}
