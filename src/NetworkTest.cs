/*
 * Boots a client session against a chosen server, or with no host at all, and then exposes a debug
 * panel of buttons that fire game server requests. OnGUI first shows a login form. A start button
 * stores or clears the saved UUID in PlayerPrefs and calls Init, which sets the HTTP base URLs and
 * starts an asynchronous login or account creation through CmnAccount. LoginCb, CreateCb and
 * TestCreateUserCb then store the returned keys in UserStatus, and most success paths set
 * is_login. From then on OnGUI draws three pages of request buttons. Static fields carry the
 * chosen address, retry timeout and login state across the static callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorbetor;
using Ralnezo;

public class NetworkTest : MonoBehaviour, PaymentVerifyInterface, PurchaseInterface
{
	/// <summary>
	/// Address used by the "START IP_Server" buttons; OnGUI binds it to the "ip:" text field, so
	/// typing there changes it on every GUI event.
	/// </summary>
	public static string test_ip_addr = "localhost";
	public static string lanvania_ip_addr = "10.25.144.31";
	public static string cloud_ip_addr = "203.0.113.175";
    /// <summary>
    /// Address handed to Init; it starts as the second preset, and each start button overwrites it
    /// (the no-host button sets it to an empty string).
    /// </summary>
    public static string ip_addr = lanvania_ip_addr;

    /// <summary>
    /// Static copy of deleteClientMaster, set in Awake, so that the static Init can decide whether
    /// to wipe the locally stored master records.
    /// </summary>
    public static bool bStaticMstDelete;

    /// <summary>
    /// Inspector toggle; it only takes effect through bStaticMstDelete, which Awake copies from it
    /// before any start button can call Init.
    /// </summary>
    public bool deleteClientMaster = true;

	/// <summary>
	/// Set on the first Init call and never cleared, so every later Init call only logs a warning
	/// and returns.
	/// </summary>
	static bool is_init = false;
	/// <summary>
	/// Becomes true as soon as Init returns, which is before the asynchronous login or creation
	/// callbacks have run, so it does not mean a session exists.
	/// </summary>
	static private bool done_init = false;
	/// <summary>
	/// Chosen by Init's is_debug argument; when true, the success callbacks fetch player_basic
	/// through RequestDebugBasic instead of storing the keys directly.
	/// </summary>
	static bool is_debugboot = false;
	static bool is_cache = false;

	/// <summary>
	/// Switches OnGUI from the login form to the request panel; LoginCb and CreateCb set it on
	/// success.
	/// </summary>
	static bool is_login = false;

    /// <summary>
    /// Defaults to true, so calling Init without first pressing a server button (for example
    /// through DebugInit) takes the no-host branch with empty keys.
    /// </summary>
    static private bool is_nohost = true;

	/// <summary>
	/// Seconds passed to the login, create and test-create calls; it is shared by all retries, only
	/// grows through addTimeout, and is never reset.
	/// </summary>
	static int timeout = 15;

	/// <summary>
	/// Set once any start button has been pressed, hiding the login form even while is_login is
	/// still false.
	/// </summary>
	bool push_start = false;

	/// <summary>
	/// Index of the request page drawn by OnGUI, kept in 0..page_length-1 by the arrow buttons.
	/// </summary>
	private int page_num;
	private int page_length = 3;

	/// <summary>
	/// mL and mS are read back as rpc.data.mL and rpc.data.mS in testCreateUser, where the reply is
	/// parsed with NetworkTest as the Rpc data type.
	/// </summary>
	private CmnAccount.LoginKey mL = new CmnAccount.LoginKey();
	private CmnAccount.SessionKey mS = new CmnAccount.SessionKey();

    /// <summary>
    /// PlayerPrefs key that holds the UUID reused for login between runs.
    /// </summary>
    static readonly string UUIDPrefKey = "GaiaUserUUID";
    /// <summary>
    /// Shared UUID: Start loads it from PlayerPrefs, OnGUI lets it be edited, LoginCb uses it for
    /// the forced-UUID fallback, and RequestDebugBasic copies it into the stored LoginKey.
    /// </summary>
    static public string uuid = string.Empty;

    /// <summary>
    /// Starts in debug mode against ip_addr, so a successful login goes through RequestDebugBasic.
    /// </summary>
    static public void DebugInit()
    {
        Init(ip_addr, true);
    }

	/// <summary>
	/// Runs once per process. It configures logging, scenes and the HTTP layer, points the
	/// master-data URL at a host derived from ip, optionally wipes local master records, and then
	/// starts login, user creation or no-host mode. The network result arrives later in LoginCb or
	/// CreateCb.
	/// </summary>
	static public void Init(string ip, bool is_debug = false)
	{
		// Guard so that repeated start presses or a later DebugInit cannot configure the HTTP
		// layer twice.
		if (is_init) {
			Log.w("already call Boot.Init");
			return;
		}
		is_debugboot = is_debug;
		is_init = true;

		Log.level(Log.LEVEL.VERBOSE);
		Scene.Init();
        BackgroundSystem.Init();

		// Loopback names and the second preset count as local, which only matters for choosing the
		// dev endpoint below.
		bool is_localhost = false;
		if (ip == "localhost" || ip == "127.0.0.1" || ip == lanvania_ip_addr) {
			is_localhost = true;
		}
		// Release endpoint by default; only a debug build talking to a local host switches to
		// app_dev.php.
		Http.base_url = "http://" + ip + "/symfony/web/app.php/";
		if (Debug.isDebugBuild) {
			if (is_localhost) {
				Http.base_url = "http://" + ip + "/symfony/web/app_dev.php/";
			}
		}

		// Must follow the base_url assignment so that requests made after initialisation use the
		// URL chosen above.
		Http.Init(UniWebConnector.Factory);

        // The second preset gets a fixed master-data host; every other ip, including the empty
        // no-host value, gets port 8080 on the same host.
        if (ip == lanvania_ip_addr) {
            DataBase.Base.SetUrlBase("http://10.25.144.32");   // for LANVANIA
        } else {
            DataBase.Base.SetUrlBase("http://" + ip + ":8080/"); // for LocalHost
        }

        // Runs before login so that master data is fetched fresh once the session exists.
        if (NetworkTest.bStaticMstDelete)
        {
            MasterManager.GetInstance().DeleteMasterRecode();
        }
		// ログイン (ユーザーがいなければ、自動的に生成)
		CmnAccount acc = new CmnAccount();
		// With a host, a stored UUID means log in, and no stored UUID means create a new account.
		// The OnGUI start buttons write or delete that key just before calling Init, which decides
		// the branch taken.
		if (!is_nohost) {
			if (PlayerPrefs.HasKey (UUIDPrefKey)) {
				acc.login_key.uuid = PlayerPrefs.GetString (UUIDPrefKey);
				Log.i ("ログイン開始 uuid：" + acc.login_key.uuid);
				acc.login (LoginCb, timeout);
			} else {
				Log.i ("ユーザーを新規作成");
				acc.create (CreateCb, timeout);
			}
		} else {
			// No-host mode skips the network and leaves UserStatus with empty keys, while
			// RequestManager is told it has no host.
			UserStatus.GetInstance ().lKey = new CmnAccount.LoginKey ();
			UserStatus.GetInstance ().sKey = new CmnAccount.SessionKey ();
			RequestManager.GetInstance ().isNoHost = true;
		}
		// Set in every branch, even though the login or creation has only been started at this
		// point.
		done_init = true;
	}
	static public bool isDoneInit()
	{
		return done_init;
	}

	/// <summary>
	/// Static cache flag with a plain getter and setter.
	/// </summary>
	static public bool isCache {
		get { return is_cache; }
		set { is_cache = value; }
	}

	/// <summary>
	/// Widens the timeout by 10 seconds per failed attempt, capped at 120: 15, 25, ... 115, and
	/// then 120 from the eleventh call on.
	/// </summary>
	static private void addTimeout()
	{
		timeout += 10;
		if (timeout > 120) timeout = 120;
	}

	/// <summary>
	/// Handles the CmnAccount.login result. On success it stores the keys, or fetches player_basic
	/// in debug mode, and sets is_login. On FAILED or SVERROR it lengthens the timeout and either
	/// forces creation of a user with the typed UUID or reloads the Boot scene. Any other status,
	/// such as INVALID, does nothing.
	/// </summary>
	static void LoginCb(CmnAccount.RetMes mes, CmnAccount acc, int net_err_code)
	{
		switch (mes) {
		case CmnAccount.RetMes.SUCCESS:
			Log.i ("ログイン成功");
			if (is_debugboot) {
				RequestDebugBasic (acc.session_key);
			} else {
				UserStatus.GetInstance ().lKey = acc.login_key;
				UserStatus.GetInstance ().sKey = acc.session_key;
			}
			is_login = true;
			break;
		case CmnAccount.RetMes.FAILED:
			Log.w ("ログイン出来ませんでした");
			addTimeout();
            // A non-empty uuid (loaded in Start or typed in the form) lets a rejected login fall
            // back to creating a test user under that exact UUID instead of restarting.
            if (uuid.Length > 0) {
                // test 強制UUID設定
                testCreateUser(uuid, acc, TestCreateUserCb, timeout);
            } else {
                Scene.LoadLevel("Boot", false);
            }
			break;
		case CmnAccount.RetMes.SVERROR:
			Log.w ("ログイン　ネットワークエラー -> 再接続");
			addTimeout();
            if (uuid.Length > 0) {
                // test 強制UUID設定
                testCreateUser(uuid, acc, TestCreateUserCb, timeout);
            } else {
                Scene.LoadLevel("Boot", false);
            }
			break;
		}
	}

	/// <summary>
	/// Handles the CmnAccount.create result. Success persists the new UUID, stores or fetches the
	/// keys, asks RequestManager to create the player record and sets is_login. SVERROR retries the
	/// creation with a longer timeout, and FAILED only logs, leaving is_login false while
	/// push_start keeps the form hidden.
	/// </summary>
	static void CreateCb(CmnAccount.RetMes mes, CmnAccount acc, int net_err_code)
	{
		switch (mes) {
		case CmnAccount.RetMes.SUCCESS:
			// ユーザーのUUIDを保管
			PlayerPrefs.SetString (UUIDPrefKey, acc.login_key.uuid);

			Log.i ("ユーザー生成成功");
			if (is_debugboot) {
				RequestDebugBasic (acc.session_key);
			} else {
				UserStatus.GetInstance ().lKey = acc.login_key;
				UserStatus.GetInstance ().sKey = acc.session_key;
			}
			// PlayerCreate呼びます
			RequestManager.GetInstance ().RequestPlayerCreate (1, true, false, true, false);
			is_login = true;
			break;
		case CmnAccount.RetMes.FAILED:
			Log.e ("ユーザー生成出来ませんでした");
			break;
		case CmnAccount.RetMes.SVERROR:
			Log.w ("ユーザー生成　ネットワークエラー -> 再接続");
			addTimeout();
			// The retry has no count limit; only the timeout stops growing, at 120 seconds.
			acc.create (CreateCb, timeout);
			break;
		}
	}
	/// <summary>
	/// Debug-mode completion of login: fetches player_basic with the new session key, retrying
	/// through recon on any network or application error. On success it fills UserStatus with a
	/// LoginKey built from the static uuid, the session key and the fetched data.
	/// </summary>
	static void RequestDebugBasic(CmnAccount.SessionKey skey)
	{
		// Captured when the request is sent, truncated to whole seconds since startup, so
		// localTime records when it was sent rather than when the reply arrived.
		int sendTime = (int)Time.realtimeSinceStartup;
		RequestManager.GetInstance ().connectStd<PlayerData.Basic> ("player_basic", skey, false, (dat, err, httpcode, recon) => {
			// A positive httpcode is treated as a transport failure and a non-null err as a
			// server-side failure; both call recon with no limit on attempts.
			if (httpcode > 0) {
				Log.w("network error:" + httpcode);
				recon.Invoke();
			} else if (err != null) {
				Log.w("app error:" + err);
				recon.Invoke();
			} else {
				// Only the success path writes to UserStatus, so the keys stay unset while retries
				// continue.
				dat.localTime = sendTime;
                CmnAccount.LoginKey key = new CmnAccount.LoginKey();
                key.uuid = uuid;
                UserStatus.GetInstance ().lKey = new CmnAccount.LoginKey (key);
				UserStatus.GetInstance ().sKey = skey;
				UserStatus.GetInstance ().playerBasic = dat;
			}
		}, 15);
	}

	/// <summary>
	/// Runs before any GUI event. It sets up logging, scenes and background systems so the login
	/// form works before Init, and publishes the inspector toggle to the static field that Init
	/// reads.
	/// </summary>
	void Awake() {
        // コード追加↓
        Log.level(Log.LEVEL.VERBOSE);
        Scene.Init();
        BackgroundSystem.Init();
        NetworkTest.bStaticMstDelete = deleteClientMaster;
        // コード追加ここまで↑
	}

    /// <summary>
    /// Loads the saved UUID so the form's uuid field starts with the value from the last run.
    /// </summary>
    void Start()
    {
        if (PlayerPrefs.HasKey(UUIDPrefKey)) {
            uuid = PlayerPrefs.GetString(UUIDPrefKey);
        }
    }

    void Update()
    {
    }

	/// <summary>
	/// Immediate-mode GUI, so it is called several times per frame and each GUI.Button returns true
	/// only on the event of a click. Before login it shows the address form and start buttons.
	/// After login it shows the request page selected by page_num plus the paging buttons.
	/// </summary>
	void OnGUI()
	{
		if (!is_login) {
			if (!push_start) {
				GUI.Label (new Rect (20, 20, 50, 20), "uuid:");
				// The text field returns the edited string, so assigning it back to uuid is what
				// keeps the user's typing.
				uuid = GUI.TextField (new Rect (52, 20, 180, 100), uuid);
				GUI.Label (new Rect (20, 125, 50, 20), "ip:");
				test_ip_addr = GUI.TextField (new Rect (52, 125, 180, 100), test_ip_addr);

                bool dev_push = false;
                bool new_user_push = false;
                if (GUI.Button (new Rect (240, 240, 210, 50), "Delete Client Mst")) {
                    MasterManager.GetInstance().DeleteMasterRecode();
                }
                // Each start button only records the target address, the host mode and whether a
                // new user is wanted. Init is called once below after all buttons have been
                // checked.
                if (GUI.Button (new Rect (20, 240, 210, 100), "START NoHost")) {
                    ip_addr = string.Empty;
                    is_nohost = true;
                    dev_push = true;
                }
                if (GUI.Button (new Rect (240, 20, 200, 60), "START IP_Server")) {
                    ip_addr = test_ip_addr;
                    is_nohost = false;
                    dev_push = true;
                }
                if (GUI.Button(new Rect(445, 20, 200, 60), "NewUser Start IP_Server")) {
                    ip_addr = test_ip_addr;
                    is_nohost = false;
                    dev_push = true;
                    new_user_push = true;

                }
				if (GUI.Button (new Rect (240, 90, 200, 60), "START LANVANIA")) {
					ip_addr = lanvania_ip_addr;
					is_nohost = false;
                    dev_push = true;
				}
                if (GUI.Button(new Rect(445, 90, 200, 60), "NewUser Start LANVANIA")) {
                    ip_addr = lanvania_ip_addr;
                    is_nohost = false;
                    dev_push = true;
                    new_user_push = true;
                }
				if (GUI.Button (new Rect (240, 160, 200, 60), "START Cloud")) {
					ip_addr = cloud_ip_addr;
					is_nohost = false;
                    dev_push = true;
				}
                if (GUI.Button(new Rect(445, 160, 200, 60), "NewUser Start Cloud")) {
                    ip_addr = cloud_ip_addr;
                    is_nohost = false;
                    dev_push = true;
                    new_user_push = true;
                }
                // A new-user button deletes the saved UUID so that Init takes the create branch.
                // Any other start button saves the typed UUID so that Init logs in with it, even
                // if the field is empty.
                if (dev_push) {
                    if (new_user_push) {
                        // 強制NewUser生成のためにUUIDを破棄
                        Log.i("UUIDを削除");
                        PlayerPrefs.DeleteKey(UUIDPrefKey);
                    } else {
                        Log.i("UUIDを設定：" + uuid);
                        PlayerPrefs.SetString(UUIDPrefKey, uuid);
                    }
                    Init (ip_addr, false);
                }
                // Hides the form after a start, since a second Init call would only be rejected by
                // the is_init guard.
                push_start = dev_push;

			}
		} else {
			// http test
			int width = 150;
			int height = 34;
			int offset_x = 0;
			// Starts one row above zero because each button pre-increments offset_y, so the first
			// button lands at y = 0, the next at 34, and so on.
			int offset_y = -height;

            if (page_num == 0)
            {
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "TestMemcache"))
                {
                    RequestManager.GetInstance().RequestTestMemcache();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "TestApc"))
                {
                    RequestManager.GetInstance().RequestTestApc();
                }
                // An extra increment leaves one empty 34-pixel row between button groups.
                offset_y += height;//one space
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "PlayerBasic"))
                {
                    RequestManager.GetInstance().RequestPlayerBasic();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "PlayerState"))
                {
                    RequestManager.GetInstance().RequestPlayerState();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "PlayerDetail"))
                {
                    RequestManager.GetInstance().RequestPlayerDetail();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "EntryPlayerName"))
                {
                    RequestManager.GetInstance().RequestOrderEntryPlayerName("Hogeほげ保下");
                }
                offset_y += height;//one space
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "MasterData"))
                {
                    MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);
                    MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_LV, false, null);
                }


                // Begins a new 150-pixel column and resets the row so its first button is again at
                // y = 0.
                offset_x = width;
                offset_y = -height;
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "CardList"))
                {
                    RequestManager.GetInstance().RequestCardList();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "SellCardList"))
                {
                    var cards = new List<ulong>();
                    cards.Add(1);
                    RequestManager.GetInstance().RequestOrderCardSell(cards);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "MergCardList"))
                {
                    var cards = new List<ulong>();
                    cards.Add(2);
                    cards.Add(3);
                    RequestManager.GetInstance().RequestOrderCardMerg(1, cards);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "AwakeCardList"))
                {
                    RequestManager.GetInstance().RequestOrderCardAwake(1, 2);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "ChangeProtected"))
                {
                    RequestManager.GetInstance().RequestOrderCardChangeProtected(4193, 1);
                }
                offset_y += height;//one space
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "GetLoginBonus"))
                {
                    RequestManager.GetInstance ().RequestPlayerLoginBonus (true, true, false);
                }
                offset_y += height;//one space
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "GetItemList"))
                {
                    RequestManager.GetInstance ().RequestItemList ();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderUseItem"))
                {
                    RequestManager.GetInstance ().RequestOrderUseItem (401, 1);
                }
                offset_x += width;
                offset_y = -height;


                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "SeriesList"))
                {
                    RequestManager.GetInstance().RequestSeriesData();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "TheatreAvatar"))
                {
                    RequestManager.GetInstance().RequestTheatreAvatar();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "TheatreDeckGet"))
                {
                    RequestManager.GetInstance().RequestTheatreAvatarDeckData(0);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "TheatreDeckChange"))
                {
					int themeId = 100;
					int produceId = 200;
					int seriesId = 300;
					int seriesLogId = 400;
					var allocateds = new List<int>();
					// Builds twelve allocated ids, 500 to 511, as fixed test data for the theatre
					// deck change request.
					for (int i = 0; i < 12; ++i){
						allocateds.Add(500 + i);
					}
					List<int> actorSortVo = null;
                    RequestManager.GetInstance ().RequestOrderChangeTheatreAvatar (themeId,produceId,seriesId,seriesLogId, allocateds,actorSortVo, 1);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "GetTheatreSpectator"))
                {
                    RequestManager.GetInstance().RequestGetTheatreSpectator();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "UpdateTheatreSpectator"))
                {
                    RequestManager.GetInstance().RequestUpdateTheatreSpectator();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderHarvestSpectator"))
                {
                    var ids = new List<int>();
                    ids.Add(1);ids.Add(2);
                    RequestManager.GetInstance().RequestOrderHarvestSpectator(ids);
                }
                offset_y += height;//one space
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "GachaDataList"))
                {
                    RequestManager.GetInstance().RequestGachaDataList();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderGachaDraw"))
                {
                    int gachaId = 1;
                    int drawType = 10;
                    RequestManager.GetInstance().RequestOrderGachaResult(gachaId, drawType, 0);
                }


                offset_x += width;
                offset_y = -height;

                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "MusicalList"))
                {
                    RequestManager.GetInstance().RequestMusicalList();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "FindFriendActorList"))
                {
                    RequestManager.GetInstance().RequestFindFriendActorList();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderSpendByMusical"))
                {
                    RequestManager.GetInstance().RequestOrderSpendByMusical(100111);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderRetryByMusical"))
                {
                    RequestManager.GetInstance().RequestOrderRetryByMusical(100111, true);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderFinishByMusical"))
                {
                    var musicalId = 100111;
                    // The finish request reuses the playing log id that UserStatus holds for
                    // musical 100111, so it reads whatever UserStatus holds for that id at the
                    // time of the click.
                    var logId = UserStatus.GetInstance().GetMusicalGameData(musicalId).md_playingLogId;
                    var idxs = new List<int> {0,1,2,3,4,5};
                    RequestManager.GetInstance().RequestOrderFinishByMusical(musicalId, logId, 123455, 2, 145, idxs, 1, MusicalData.ComboStatus.NO_ACHIEVED, false);
                }
                offset_y += height;//one space
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "UpdateBackstageStatus"))
                {
                    RequestManager.GetInstance ().RequestUpdateBackstageStatus ();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "GiftItemList"))
                {
                    RequestManager.GetInstance ().RequestGiftItemList ();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderGiftItem"))
                {
                    RequestManager.GetInstance ().RequestOrderGiftItem (1,1001);
                }

                offset_x += width;
                offset_y = -height;
            } else if (page_num == 1) {
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "GetDeckList"))
                {
                    RequestManager.GetInstance().RequestGetDeckList();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderChangeDeckName"))
                {
                    RequestManager.GetInstance().RequestOrderChangeDeckName(2, "Hogeほげ保下");
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderChangeDeckCard"))
                {
                    int deckId = 3;
                    var cards = new List<ulong>();
                    cards.Add(9);cards.Add(8);cards.Add(7);cards.Add(6);cards.Add(5);cards.Add(4);cards.Add(3);
                    RequestManager.GetInstance().RequestOrderChangeDeckCard(deckId, cards );
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderSetMainDeck"))
                {
                    RequestManager.GetInstance().RequestOrderSetMainDeck(3);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderResetDeck"))
                {
                    RequestManager.GetInstance().RequestOrderResetDeck(3);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderAutoDeck"))
                {
                    RequestManager.GetInstance().RequestOrderAutoDeck(3, DeckData.AUTO.MAXIMAM);
                }
                offset_y += height;//one space
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "CardPictorial"))
                {
                    RequestManager.GetInstance().RequestCardPictorial();
                }
                offset_y += height;//one space
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderHealStamina"))
                {
                    RequestManager.GetInstance().RequestOrderHealStamina();
                }


                offset_x += width;
                offset_y = -height;
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "PlayerFriends"))
                {
                    RequestManager.GetInstance().RequestPlayerFriends();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "PlayerAcceptFriends"))
                {
                    RequestManager.GetInstance().RequestPlayerAcceptFriends();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "PlayerRequestFriends"))
                {
                    RequestManager.GetInstance().RequestPlayerRequestFriends();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "FindAutoFriends"))
                {
                    RequestManager.GetInstance().RequestFindAutoFriends();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "FindFriendsByName"))
                {
                    RequestManager.GetInstance().RequestFindFriendsByName("H");
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "FindFriendByPublicId"))
                {
                    RequestManager.GetInstance().RequestFindFriendByPublicId("100000001");
                }
                offset_y += height;//one space
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "GetTheatreVisitorList"))
                {
                    RequestManager.GetInstance().RequestGetTheatreVisitorList(0);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderVisitFriendTheatre"))
                {
                    RequestManager.GetInstance().RequestOrderVisitFriendTheatre(79,false);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderCheerFriendTheatre"))
                {
                    RequestManager.GetInstance().RequestOrderCheerFriendTheatre (65, 1,0.0f,0.0f);
                }

                offset_x += width;
                offset_y = -height;
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderFriendReq"))
                {
                    var ids = new List<ulong>();
                    ids.Add(1);ids.Add(4);ids.Add(79);
                    RequestManager.GetInstance ().RequestOrderFriendReq (ids, PlayerData.FRIEND_REQ_STAT.MUSICAL);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderFriendCancel"))
                {
                    var ids = new List<ulong>();
                    ids.Add(1);ids.Add(4);ids.Add(79);
                    RequestManager.GetInstance ().RequestOrderFriendCancel (ids);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderFriendDel"))
                {
                    var ids = new List<ulong>();
                    ids.Add(65);
                    RequestManager.GetInstance ().RequestOrderFriendDel (ids);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderFriendAccept"))
                {
                    var ids = new List<ulong>();
                    ids.Add(65);
                    RequestManager.GetInstance ().RequestOrderFriendAccept (ids);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderFriendReject"))
                {
                    var ids = new List<ulong>();
                    ids.Add(65);
                    RequestManager.GetInstance ().RequestOrderFriendReject (ids);
                }
                offset_y += height;//one space
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "StoryDataList"))
                {
                    RequestManager.GetInstance().RequestStoryDataList();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderStartStory"))
                {
                    RequestManager.GetInstance().RequestOrderStartStory(DramaData.STORY_TYPE.MEMBER,110002);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderFinishStory"))
                {
                    RequestManager.GetInstance().RequestOrderFinishStory(DramaData.STORY_TYPE.MEMBER,110002);
                }


                offset_x += width;
                offset_y = -height;
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "PresentBoxList"))
                {
                    RequestManager.GetInstance().RequestGetPresentBoxList(0);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "PresentBoxLog"))
                {
                    RequestManager.GetInstance().RequestGetPresentBoxLog(0);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderPresentAccept"))
                {
                    var ids = new List<ulong>();
                    ids.Add(1);ids.Add(2);ids.Add(4);
                    RequestManager.GetInstance().RequestOrderPresentBoxAccept(ids);
                }
                offset_y += height;//one space
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "GetGoodsShopList"))
                {
                    RequestManager.GetInstance().RequestGetGoodsShopList();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "GetGoodsCommercialList"))
                {
                    RequestManager.GetInstance().RequestGetGoodsCommercialList();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderBuyGoodsShopItem"))
                {
                    RequestManager.GetInstance().RequestOrderBuyGoodsShopItem(1,1);
                }
                offset_y += height;//one space

                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "PlayerBannerList"))
                {
                    RequestManager.GetInstance().RequestPlayerBannerList();
                }
            } else if (page_num == 2) {
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "GetTakeOverData"))
                {
                    RequestManager.GetInstance().RequestGetTakeOverData();
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderTakeOverUser"))
                {
                    RequestManager.GetInstance().RequestOrderTakeOverUser("TAKEOVER_ID_PLACEHOLDER", "TAKEOVER_PASSWORD_PLACEHOLDER");
                }

                offset_y += height;//one space
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderTutorialMain"))
                {
                    RequestManager.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN007);
                }
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "OrderTutorialMini"))
                {
                    RequestManager.GetInstance().RequestOrderUpdateTutorialMini(PlayerData.TutorialMiniID.MINI001);
                }
                offset_y += height;//one space

                // The purchase service is given this object both as the PaymentVerifyInterface and
                // as the PurchaseInterface, so its callbacks arrive in the region at the end of
                // this class.
                int _purchaseInstanceId = 0;
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "purchase init"))
                {
                    _purchaseInstanceId = PurchaseService.init(this, this);
                }
                offset_y += height;
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "buyProduct"))
                {
                    PurchaseService.buyProduct("com.android.theatre.test000");
                }
                offset_y += height;
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "purchase dest"))
                {
                    PurchaseService.dest(_purchaseInstanceId);
                }
                offset_y += height;
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "purchase finish"))
                {
                    Purchase.finishPurchase();
                }
                offset_y += height;
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "PushAprove"))
                {
                    // Both checks return from OnGUI entirely, so the remaining buttons and the
                    // paging controls are not drawn for that GUI event.
                    if (UserStatus.GetInstance().playerBasic  == null) {
                        UnityEngine.Debug.Log("playerBasic null");
                        return;
                    }
                    if (UserStatus.GetInstance().lKey  == null) {
                        UnityEngine.Debug.Log("uuid null");
                        return;
                    }
                    pNoteSupport.pNotePushAprove(UserStatus.GetInstance().playerBasic.publicId.ToString(), UserStatus.GetInstance().lKey.uuid);
                }
                offset_y += height;
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "RegistDeviceToken"))
                {
                    pNoteSupport.pNoteRegistDeviceToken();
                }
                offset_y += height;
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "UnRegistDeviceToken"))
                {
                    pNoteSupport.pNoteUnRegistDeviceToken();
                }
                offset_x += width;
                offset_y = -height;

                AtomInviteManager _atominvite = null;
                if (GUI.Button(new Rect(offset_x, offset_y += height, width, height), "Atom Init"))
                {
                    if( _atominvite == null )
                        _atominvite = new AtomInviteManager();
                    _atominvite.Init();
                }
                offset_x += width;
                offset_y = -height;
            }

            // Paging buttons are 34 by 17 pixels and sit in the bottom-right corner of the first
            // camera's pixel area: left arrow, page number, right arrow.
            int btnW = height;
            int btnH = height/2;
            if(GUI.Button(new Rect(Camera.allCameras[0].pixelWidth - (btnW * 3), Camera.allCameras[0].pixelHeight - btnH, btnW, btnH), "←"))
            {
                // Wraps backwards. With page_length 3, page 0 goes to 2 because 0 - 1 < 0, and
                // page 2 goes to 1.
                page_num = page_num - 1 >= 0 ? (page_num - 1) % page_length : page_length - 1;
            }
            // Shows the current page number and jumps back to page 0 when clicked.
            if(GUI.Button(new Rect(Camera.allCameras[0].pixelWidth - (btnW * 2), Camera.allCameras[0].pixelHeight - btnH, btnW, btnH), "" + page_num))
            {
                page_num = 0;
            }
            if(GUI.Button(new Rect(Camera.allCameras[0].pixelWidth - (btnW), Camera.allCameras[0].pixelHeight - btnH, btnW, btnH), "→"))
            {
                // Wraps forwards. Page 2 becomes (2 + 1) % 3 = 0.
                page_num = (page_num + 1) % page_length;
            }
		}
	}

	/// <summary>
	/// Requests a test account for a given UUID. It sends the device description and the UUID,
	/// JSON-encoded and passed through Security.encrypt in X_OR mode, as the last segment of a test
	/// path. It then reports through cb in the same shape as CmnAccount callbacks, so LoginCb's
	/// fallback and TestCreateUserCb can handle the result.
	/// </summary>
	static public void testCreateUser(string _uuid, CmnAccount acc, CmnAccount.ConnectCallBack cb, int timeout = -1)
	{
		// テスト用ユーザー作成 端末情報取得
		Hashtable table = new Hashtable();
		// The device description is operating system, model and processor joined with colons.
		string info = SystemInfo.operatingSystem;
		info += ":" + SystemInfo.deviceModel;
		info += ":" + SystemInfo.processorType;
		// Type is always sent as "2", the value commented as android, whatever platform this runs
		// on.
		table.Add ("type", "2"); // android
		table.Add ("info", info);
		table.Add ("uuid", _uuid );

		HttpHandler handler = new HttpHandler();
		handler.url = "test/test_create_user/" + Security.encrypt( Security.Mode.X_OR, NewJSON.JsonEncode( table ) );
		handler.timeout = timeout;
		Log.i("Connecting URL: " + handler.url);
		// The reply body is decoded as UTF-8 and parsed by Rpc in the same X_OR mode that was used
		// to encode the request.
		handler.loaded += delegate(byte[] data){
			string result_data = System.Text.Encoding.UTF8.GetString( data );
			var rpc = new Rpc<NetworkTest, int>(Security.Mode.X_OR, result_data);

			// A positive err is mapped to a status: 1 means FAILED, 2 means SVERROR (which the
			// callbacks retry), and any other positive value means INVALID. Every one of them
			// passes 500 as the network code.
			if (rpc.err > 0) {
				if (rpc.err == 1) {
					cb(CmnAccount.RetMes.FAILED, acc, 500);
				} else if (rpc.err == 2) {
					cb(CmnAccount.RetMes.SVERROR, acc, 500); // 遅延あり
				} else {
					cb(CmnAccount.RetMes.INVALID, acc, 500);
				}
				return;
			}

			// A success needs both keys in the reply; the keys are copied into acc through the
			// LoginKey and SessionKey constructors, and a reply missing either one becomes
			// INVALID.
			if (rpc.data.mL != null && rpc.data.mS != null) {
				acc.login_key = new CmnAccount.LoginKey(rpc.data.mL);
				acc.session_key = new CmnAccount.SessionKey(rpc.data.mS);
				cb(CmnAccount.RetMes.SUCCESS, acc, 200);
			} else {
				cb(CmnAccount.RetMes.INVALID, acc, 500);
			}

		};
		// Any transport error is reported as SVERROR, so TestCreateUserCb retries it.
		handler.error += delegate(int error_code, HttpHandler handle){
			Log.w("CmnAccount.create connection error : code " + error_code);
			cb (CmnAccount.RetMes.SVERROR, acc, 500); // 遅延あり
		};
		Http.connect(handler);
	}
	/// <summary>
	/// Handles the result of testCreateUser. On success it replaces the saved UUID with the one the
	/// server returned, stores or fetches the keys and requests player creation. SVERROR retries
	/// with a longer timeout, and FAILED only logs.
	/// </summary>
	static private void TestCreateUserCb(CmnAccount.RetMes mes, CmnAccount acc, int net_err_code)
	{
		switch (mes) {
		case CmnAccount.RetMes.SUCCESS:
			// The key is deleted and then set again, so after success PlayerPrefs always holds
			// acc.login_key.uuid.
			PlayerPrefs.DeleteKey(UUIDPrefKey);
			// ユーザーのUUIDを保管
			PlayerPrefs.SetString (UUIDPrefKey, acc.login_key.uuid);

			Log.i ("ユーザー生成成功");
			if (is_debugboot) {
				RequestDebugBasic (acc.session_key);
			} else {
				UserStatus.GetInstance ().lKey = acc.login_key;
				UserStatus.GetInstance ().sKey = acc.session_key;
			}
			// PlayerCreate呼びます
			RequestManager.GetInstance ().RequestPlayerCreate (1, true, false, true, false);
			break;
		case CmnAccount.RetMes.FAILED:
			Log.e ("ユーザー生成出来ませんでした");
			break;
		case CmnAccount.RetMes.SVERROR:
			Log.w ("ユーザー生成　ネットワークエラー -> 再接続");
			addTimeout();
			// The retry passes the static uuid, which is the same value LoginCb passed on the
			// first attempt.
			testCreateUser(uuid, acc, TestCreateUserCb, timeout);
			break;
		}
	}

#region PurchaseInterface
	//--------------------------------------------------
	// 年齢認証
	//--------------------------------------------------
	public void OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE status, int neterr_code)
	{
		// The purchase callbacks in this region only trace their status, except where a branch
		// below acts on it.
		Purchase.trace("OnUpdateAgeLimitRequest: "+status);
	}
	//--------------------------------------------------
	// SCTL URL取得
	//--------------------------------------------------
	public void OnGetSCTL(Purchase.SCTL_REQUEST status, string url, int neterr_code)
	{
		Purchase.trace("OnGetSCTL: "+status);
	}
	//--------------------------------------------------
	// 年齢照合の結果
	//--------------------------------------------------
	public void OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code)
	{
		Purchase.trace("OnFindAgeLimitRequest: "+status);
	}

	//--------------------------------------------------
	// チケット購入アイテムリスト取得
	//--------------------------------------------------
	public void OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST status, PurchaseItemTypeData[] data, int neterr_code)
	{
		Purchase.trace("OnProductsListRequest: "+status);
	}
	//--------------------------------------------------
	// Couldbuyの失敗
	//--------------------------------------------------
	public void OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code)
	{
		Purchase.trace("OnCouldBuyPaymentFailed: "+status);
	}
	//--------------------------------------------------
	// 購入処理の結果
	//--------------------------------------------------
	public void OnPaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
	{
		Purchase.trace("OnPaymentTransaction: "+status);
		// Only FAILED closes the purchase through finishPurchase; PURCHASED and VERIFY leave it
		// open, and "purchase finish" on page 2 can close it by hand.
		switch(status)
		{
		case Purchase.PAYMENT_TRANSACTION.FAILED:
			Purchase.finishPurchase();
			break;
		case Purchase.PAYMENT_TRANSACTION.PURCHASED:
			break;
		case Purchase.PAYMENT_TRANSACTION.VERIFY:
			break;
		}
		// Every transaction status, including those the switch does not list, ends with a dialog
		// showing it.
		Purchase.showDialog("Purchase", "OnPaymentTransaction: "+status);
	}
	//--------------------------------------------------
	// レシート照合結果
	//--------------------------------------------------
	public void OnPaymentVerify(PaymentVerify.STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon)
	{
		// Receipt verification results are traced and shown in a dialog whatever their status.
		Purchase.trace("OnPaymentVerify: "+status);
		if(status == PaymentVerify.STATUS_CODE.FAILED ||
		   status == PaymentVerify.STATUS_CODE.SVERROR ||
		   status == PaymentVerify.STATUS_CODE.INVALID)
		{

		}else if(status == PaymentVerify.STATUS_CODE.SUCCESS)
		{

		}

		Purchase.showDialog("Purchase", "OnPaymentVerify: "+status);
	}
#endregion // PurchaseInterface

}
