/*
 * Keeps a per-key table of in-flight request flags, sends server calls through connectStd and
 * routes each reply through GetErrorResponce before a request method stores the data in UserStatus
 * and clears its flag. connectStd adds session, version, platform, a time-based value and login
 * fields to the query, encodes it into the URL and passes the handler to Http, along with a
 * reconnect closure that resends that same handler. GetErrorResponce returns false only when there
 * is neither an HTTP code nor an error object; otherwise it retries, shows a dialog or reboots,
 * and the request flag stays set. In no-host mode the request methods fill UserStatus with local
 * placeholder data and make no network call. GetIsRequesting and WaitForRequesting let callers
 * wait until every flag, the reboot flag and the master-update flag are clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dorbetor;
using Ralnezo;

/// <summary>
/// リクエストマネージャ
/// </summary>
public partial class RequestManager : MonoSingleton<RequestManager>
{
	/// <summary>
	///  デバッグ時のメンテナンス待機時間設定
	/// </summary> 
	static int DEBUG_WAIT_TIME = 120;
	///<summary>
	///  デバッグ時の注文エラーメンテナンス待機時間設定
	///</summary> 
	static int DEBUG_WAIT_TIME_ORDER = 180;
	
	///<summary>
	///  ローカルモード(ノンホスト)フラグ
	///</summary> 
	private bool bNoHost = false;
	/// <summary>
	/// When true, every Request method below skips connectStd and clears its flag at once, in most
	/// cases after storing local placeholder data.
	/// </summary>
	public bool isNoHost {
		set { bNoHost = value; }
		get { return bNoHost; }
	}

	/// <summary>
	/// Set through NowRebootSeq and turned on by SetSceneBoot; while it is true, GetIsRequesting
	/// reports busy even after the flag table has been cleared.
	/// </summary>
	private bool m_bNowRebootSeq = false;
	private bool m_bNowMasterUpdate = false;

	void Awake() {
		Dorbetor.Scene.DontDestroyOnLoad(transform.gameObject);
	}

	void Start() {
	}

	void Update() {
	}

	/// <summary>
	///  リクエストフラグ
	/// </summary>  
	Dictionary<string, bool> m_isRequest = new Dictionary<string, bool>();
	/// <summary>
	/// An unknown key is inserted as false, so asking about a key also registers it in the table
	/// that GetIsRequesting scans.
	/// </summary>
	public bool isRequest(string _key) {
		bool value = false;
		if (m_isRequest.TryGetValue(_key, out value)) {
			return value;
		}
		m_isRequest[_key] = false;
		return false;
	}
	/// <summary>
	/// Overwrites any earlier value, so setting a key twice is harmless; a key set to false stays
	/// in the table until ClearAllRequesting runs.
	/// </summary>
	public void setRequest(string _key, bool _val) {
		m_isRequest[_key] = _val;
	}
	/// <summary>
	/// リクエストフラグを取得
	/// フラグ一つでも立っていたらtrue
	/// </summary>
    public bool GetIsRequesting(bool forMasterUpdate = false) {
		// Any single true flag is enough to report busy, regardless of which request set it.
		foreach( bool val in m_isRequest.Values) {
			if( val )
				return true;
		}
		if (m_bNowRebootSeq)
			return true;

        // A master-update caller passes true so that its own master-update flag does not keep it
        // waiting on itself; the reboot flag still applies.
        if (!forMasterUpdate && NowMasterUpdate)
            return true;

		return false;
	}
	/// <summary>
	/// リクエストフラグチェック完了待ち
	/// </summary>
	public YieldInstruction WaitForRequesting(MonoBehaviour mb) {
        // The polling coroutine runs on the caller's MonoBehaviour, so StopAllCoroutines on this
        // manager (as in SetSceneBoot) does not end a caller's wait.
        return mb.StartCoroutine( CheckIsRequesting() );
	}
	private IEnumerator CheckIsRequesting() {
		// Checks once per frame; the loop ends on the first frame on which GetIsRequesting returns
		// false.
		while(GetIsRequesting()) {
			yield return null;
		}
	}
	/// <summary>
	/// リクエストフラグを全てクリア
	/// </summary>
	public void ClearAllRequesting() {
		// Removes every key rather than setting each to false, so the next isRequest call for any
		// key adds it again as false.
		m_isRequest.Clear();
	}


	/// <summary>
	/// リクエスト完了時のコールバック設定
	/// </summary>
	public void SetRequestCompletedCallback(onRequestCompletedCallback _callback) {
		mRequestCompletedCallback = _callback;
	}
	onRequestCompletedCallback mRequestCompletedCallback = null;

	/// <summary>
	/// 通信エラー時のコールバック設定
	/// </summary>
	public void SetRequestFailedCallback(onRequestFailedCallback _callback) {
		mRequestFailedCallback = _callback;
	}
	onRequestFailedCallback mRequestFailedCallback = null;

	System.Collections.Generic.Dictionary<string, RequestManagerInterface> m_delegateRequest
		= new System.Collections.Generic.Dictionary<string, RequestManagerInterface>();


	// リコネクトの基本タイムアウト
	private int mConnectTimeout = 15;

	// サーバーからのリクエスト用
	public void connectStd<DataType>(string method_name, object send_data, bool _isLogin, StdCallback<DataType> cb, int _timelimit = 15)
	{
        // A fresh handler per call; the loaded, error and reconnect closures all capture this
        // instance and the local _timelimit, so timeout changes carry over to later reconnects.
        HttpHandler hdl = new HttpHandler();
        // send_data must be a Hashtable. Because Hashtable.Add throws on a duplicate key, the
        // caller's query must not already contain sid, version, platform, rnd, login or
        // version_mst_revision.
        Hashtable request = (Hashtable)send_data;

        Ralnezo.CmnAccount.SessionKey skey = UserStatus.GetInstance().sKey;
        request.Add("sid", skey.sid);

        request.Add("version", Ralnezo.ServerConnector.GetGameVersion());
        request.Add("platform", (int)Ralnezo.CmnUserInfo.Platform.ANDROID);

        // rnd is the number of 100-nanosecond ticks between a fixed start date and the local
        // clock. A clock set earlier than that date gives a negative difference, which is clamped
        // to 0.
        System.DateTime startline = new System.DateTime(2015, 1, 1);
        System.DateTime nowTime = System.DateTime.Now;
        long diff = nowTime.Ticks - startline.Ticks;
        if(diff < 0)
            diff = 0;

        request.Add("rnd", diff);

		int loginFlag = _isLogin ? 1 : 0;
		request.Add("login", loginFlag);

        // The master revision is sent only on login calls; non-login calls send 0.
        int ver_mst_rev = !_isLogin ? 0 : MasterStatus.GetInstance().CurrentVersionMstRevision;
        request.Add("version_mst_revision", ver_mst_rev);
        
        // Reconnecting resends the same handler, so the URL, including the sid and rnd captured
        // here, is identical on every retry.
        Reconnector recon = () =>
        {
            Log.i("reconnect : " + method_name);
            LogCatcher.GetInstance().Log("reconnect : " + method_name);
            Http.connect(hdl);
        };

        // The whole query is JSON-encoded and XOR-encrypted into the URL path after the method
        // name, so the request carries no separate body.
        hdl.url = method_name + "/" + Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, NewJSON.JsonEncode(request));

		LogCatcher.GetInstance().Log("Connecting URL: " + method_name);

		hdl.timeout = _timelimit;
		hdl.loaded = (byte[] in_data)
		=>
		{
            // Each successful response shortens the timeout for later reconnects by 2 seconds, but
            // not below mConnectTimeout. For example, PlayerCreate's 60 becomes 58, while a 15
            // stays 15.
            _timelimit -= 2;
            if(_timelimit < mConnectTimeout)
            {
                _timelimit = mConnectTimeout;
            }
            hdl.timeout = _timelimit;

			// The reply is decrypted with the same mode. The HTTP code passed to the callback is
			// -1, which makes GetErrorResponce skip its transport branch and check only res.err.
			var res  = new Rpc<DataType, ErrorResponse>(Ralnezo.Security.Mode.X_OR, in_data, null);
			cb(res.data, res.err, -1 , recon);
		};

		hdl.error = (int error_code, HttpHandler handle)
		=>
		{
            // A code of 200 arriving through the error path is what GetErrorResponce treats as a
            // retryable network error. Each such failure adds 10 seconds, capped at 90, so 15
            // becomes 25, and 85 becomes 90.
            if(error_code == 200)
            {
                _timelimit += 10;
                if(_timelimit > 90)
                {
                    _timelimit = 90;
                }
                hdl.timeout = _timelimit;
            }
			// No data is available on failure, so the callback gets default(DataType) and a null
			// error, and GetErrorResponce decides from the code alone.
			cb(default(DataType), null, error_code, recon);
		};
		Http.connect(hdl);
	}

    private IEnumerator delayReconnect(float sec, Reconnector _recon)
    {
        // Gives a short pause before resending; SetSceneBoot or SetSceneMenuTop cancels a pending
        // resend through StopAllCoroutines.
        yield return new WaitForSeconds(sec);
        _recon();
    }


	/// <summary>
	/// システムダイアログ表示待機
	/// </summary>
	private IEnumerator waitSystemDialog(string _title = "", string _msg = "", 
		string _btn1Name = null, SystemDialogController.CallBack _btn1CallBack = null, 
		string _btn2Name = null, SystemDialogController.CallBack _btn2CallBack = null)
	{
		// タイトル直下のWEBビューを表示中は、ここでストップ
		GameObject _obj = GameObject.Find("TitleController");
		// While the title screen's maintenance web view is open, the coroutine ends without
		// opening any dialog, so its button callbacks, including retry, never run.
		if(_obj != null)
		{
			TitleController _tc = _obj.GetSafeComponent<TitleController>();
			if(_tc.IsOpenMentenanceWeb())
			{
				yield break;
			}
		}

		// Only one system dialog is shown at a time; a new one waits until the active dialog is
		// gone, then opens and gets its buttons.
		if (SystemDialogController.GetInstance().IsActiveDialog()) {
			yield return SystemDialogController.GetInstance().WaitForActive(this);
		}
		SystemDialogController.GetInstance().Open(_title, _msg);
		SystemDialogController.GetInstance().SetBtn(_btn1Name, _btn1CallBack, _btn2Name, _btn2CallBack);

	}

    // サーバーからのエラーレスポンスを受け取り、エラー処理を行う関数
    public bool GetErrorResponce(ErrorResponse _err, int _httpcode, Reconnector _recon, bool _isUseCw, string _methodName) {
		// Any code of 0 or more is a transport failure from the error callback; responses decoded
		// by loaded always arrive with -1 and fall through to the _err check.
		if(_httpcode >= 0) {
			// Code 200 is retried silently after 2 seconds whatever _isUseCw says, and the request
			// flag stays set across the retry.
			if(_httpcode == 200) {
				LogCatcher.GetInstance().LogWarning("network error: " + _httpcode + " method: " + _methodName);
                StartCoroutine(delayReconnect(2.0f, _recon));
			} else {
				if(_isUseCw) {
                    // Without _isUseCw, the else branch below only logs and resends after 2
                    // seconds, with no dialog.
                    if(_httpcode == (int)Ralnezo.Error.Code.PLAYER_SERVER_NETWORK_ERROR) {
                        GameObject gm = GameObject.Find("TitleController");
                        if(gm != null) {
                            // Closes any open dialog, stops this object's coroutines (pending
                            // reconnects and dialog waits) and clears all flags before the title
                            // switches to maintenance mode, so callers in WaitForRequesting are
                            // released.
                            if(SystemDialogController.GetInstance().IsActiveDialog())
                                SystemDialogController.GetInstance().CancelClose();
                            StopAllCoroutines();
                            ClearAllRequesting();
                            TitleController _tc = gm.GetSafeComponent<TitleController>();
                            _tc.ChangeMentenanceMode();
                        } else {
                            string _title = "メンテナンス";
                            string _msg = "ただ今メンテナンス中です。\n詳細は公式サイトをご覧ください。";
                            StartCoroutine(waitSystemDialog(_title, _msg, "タイトルへ", () => {
                                SetSceneBoot();
                            }));
                            string error = "network error: " + _httpcode + " method: " + _methodName;
                            Log.e(error);
                            LogCatcher.GetInstance().LogError(error);
                        }
                    } else {
                        // Other transport codes offer a retry, which resends the same handler, or
                        // a reboot to Boot.
                        string _title = "通信エラー";
                        string _msg = "通信エラーです。\n通信状況をご確認ください。";
                        StartCoroutine(waitSystemDialog(_title, _msg, "リトライ", ()=>{
                            _recon();
                        }, "タイトルへ", () => {
                            SetSceneBoot();
                        }));
                        string error = "network error: " + _httpcode + " method: " + _methodName;
                        Log.e(error);
                        LogCatcher.GetInstance().LogError(error);
                    }
				}
				else {
                    string error = "network error: " + _httpcode + " method: " + _methodName;
                    Log.e(error);
                    LogCatcher.GetInstance().LogError(error);
                    StartCoroutine(delayReconnect(2.0f, _recon));
                }
			}
			// A transport failure always counts as handled, so the caller does not clear its flag;
			// the retry or reboot path takes over.
			return true;
		}
		else if(_err != null) {
			if(_isUseCw) {
                // The server error code is checked first and then the error type, so a code match
                // wins over a RETRY or REBOOT type on the same response.
                if(_err.code == (int)Error.Code.PLAYER_SERVER_MAINTENANCE || _err.code == (int)Ralnezo.Error.Code.PLAYER_SERVER_NETWORK_ERROR) {
                    GameObject gm = GameObject.Find("TitleController");
                    if(gm != null) {
                        if(SystemDialogController.GetInstance().IsActiveDialog())
                            SystemDialogController.GetInstance().CancelClose();
                        StopAllCoroutines();
                        ClearAllRequesting();
                        TitleController _tc = gm.GetSafeComponent<TitleController>();
                        _tc.ChangeMentenanceMode();
                    } else {
                        // Away from the title screen, the server's own title and message are
                        // shown, with a single button that reboots to Boot.
                        StartCoroutine(waitSystemDialog(_err.title, _err.msg, "タイトルへ", ()=>{
                            SetSceneBoot();
                        }));
                    }
                    string error = _err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Log.e(error);
                    LogCatcher.GetInstance().LogError(error);
                } else if(_err.code == (int)Error.Code.PLAYER_SERVER_VERSION_INVALID) {
					// A version mismatch offers two buttons: the update button calls ReOpen on the
					// dialog and then opens the store page, and the other button reboots to Boot.
					StartCoroutine(waitSystemDialog("夢色キャスト", _err.msg,
						"更新する", () => {
							SystemDialogController.GetInstance().ReOpen();
							OpenAppStore();
						},
						"タイトルへ", () => {
							SetSceneBoot();
						}
					));
                    string error = _err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Log.e(error);
                    LogCatcher.GetInstance().LogError(error);
                } else if(_err.code == (int)Error.Code.AC_SERVER_INPUT_MISSTAKE) {
					// Both buttons call TitleController.SetTakeOverError first. The re-enter
					// button also clears all flags so the input can be sent again, and the other
					// button reboots.
					StartCoroutine(waitSystemDialog(_err.title, _err.msg, "再入力", ()=>{
                        TitleController.SetTakeOverError();
                        ClearAllRequesting();
                    }
                    , "タイトルへ", ()=>{
                        TitleController.SetTakeOverError();
                        SetSceneBoot();
                    })); 
                    string error = _err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Log.e(error);
                    LogCatcher.GetInstance().LogError(error);
                } else if(_err.code == (int)Ralnezo.Error.Code.AC_SERVER_LOGIN_DATE) {
                    // A changed login date reboots to Boot if the title screen exists; otherwise
                    // it returns to the menu top scene while keeping the session.
                    GameObject gm = GameObject.Find("TitleController");
                    if(gm != null) {
                        string _msg = "日付が更新されました。\n再接続します。";
						StartCoroutine(waitSystemDialog(_err.title, _msg, "再接続", () => {
                            SetSceneBoot();
                        }));
                    } else {
                        string _msg = "日付が更新されました。\n劇場TOP画面に戻ります。";
						StartCoroutine(waitSystemDialog(_err.title, _msg, "劇場TOPへ", () => {
                            SetSceneMenuTop();
                        }));
                    }
                    string error = _err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Log.e(error);
                    LogCatcher.GetInstance().LogError(error);
                } else if(_err.code == (int)Ralnezo.Error.Code.AC_SERVER_LOGIN_SID) {
                    // This case replaces the server message with a fixed one and logs that fixed
                    // message instead of _err.msg.
                    string _msg = "新しいデータがあります。\nタイトルへ戻ります。";
					StartCoroutine(waitSystemDialog(_err.title, _msg, "タイトルへ", () => {
                        SetSceneBoot();
                    }));
                    string error = _err.title + "[br][br]msg: " + _msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Log.e(error);
                    LogCatcher.GetInstance().LogError(error);
                } else if(_err.type == (int)ErrorResponse.TYPE.RETRY) {
					// The retry button resends the same handler, which keeps the request flag set
					// until a later reply succeeds.
					StartCoroutine(waitSystemDialog(_err.title, _err.msg, "リトライ", ()=>{
							_recon();
						}, "タイトルへ", ()=>{
							SetSceneBoot();
						}));
                    string error = _err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Log.e(error);
                    LogCatcher.GetInstance().LogError(error);
				} else if(_err.type == (int)ErrorResponse.TYPE.REBOOT) {
					StartCoroutine(waitSystemDialog(_err.title, _err.msg, "タイトルへ", ()=>{
						SetSceneBoot();
					}));
                    string error = _err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Log.e(error);
                    LogCatcher.GetInstance().LogError(error);
				} else {
					// An unmatched error shows the server message with OK, and OK clears every
					// request flag, not only this request's.
					StartCoroutine(waitSystemDialog(_err.title, _err.msg, "OK", ()=>{
                        ClearAllRequesting();
                    }));
                    string error = _err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Log.e(_err.msg);
                    LogCatcher.GetInstance().LogError(_err.msg);
				}
			} else {
                // Without _isUseCw, a RETRY type resends immediately with no delay, a REBOOT type
                // goes straight to Boot, and other types are only logged.
                Log.e("server error: " + _err.code);
                LogCatcher.GetInstance().LogError("server error: " + _err.code);
				if(_err.type == (int)ErrorResponse.TYPE.RETRY) {
					_recon();
				} else if(_err.type == (int)ErrorResponse.TYPE.REBOOT) {
					SetSceneBoot();
				}
			}
			// Any non-null error object counts as handled, so the request method keeps its flag
			// set and stores no data.
			return true;
		}
		else {
			return false;
		}
	}

	// Application終了
	public void SetApplicationExit() {
        Application.Quit();
	}

	// 再起動シーケンス中フラグ設定
	public void NowRebootSeq(bool _flag) {
		// Only SetSceneBoot in this class sets the flag; it must be set back to false for
		// GetIsRequesting to report idle again.
		m_bNowRebootSeq = _flag;
	}

	// マスター更新中フラグ
	public bool NowMasterUpdate {
		get { return m_bNowMasterUpdate; }
		set { m_bNowMasterUpdate = value; }
	}

	// BootSceneに再接続
	public void SetSceneBoot() {
		// Sound held by the rhythm selection controller is released before anything is torn down,
		// if that object exists in the current scene.
		var hObject = GameObject.Find("SelRhythmSoundContoroller");
		if (hObject != null)
		{
			hObject.GetComponent<Rhythm.SelRhythmSoundContoroller>().DisposeSound();
		}

		// The reboot flag is raised before the flags are cleared, so GetIsRequesting stays true
		// throughout and waiters are not released in the middle of the teardown.
		NowRebootSeq(true);
        // Stops pending delayReconnect and dialog coroutines on this object so that no old request
        // resends after the reboot starts.
        StopAllCoroutines();

		AssetbundleLoader.Finish();
		Boot.Reboot();

		ClearAllRequesting();
		MonoSingleton<MasterManager>.GetInstance().CancelUpdate();
		// Destroying the UserStatus singleton drops every cached player value; the next
		// GetInstance in Boot starts from empty state.
		Singleton<UserStatus>.Destroy();
		AdxSoundManager.Finish();
		AdxFileManager.Finish();
        // Loads the Boot scene last, after every manager has been finished.
        Application.LoadLevel("Boot");


	}

	// MenuTopへ帰る
	public void SetSceneMenuTop() {
        // Unlike SetSceneBoot, the session and UserStatus are kept; only pending coroutines, asset
        // loading and request flags are reset.
        StopAllCoroutines();
		AssetbundleLoader.Finish();
		ClearAllRequesting();
		
        // Setting these cached lists to null makes the next request for each one fetch again. For
        // example, RequestPlayerLoginBonus returns early only while loginBonus is non-null.
        UserStatus.GetInstance().loginBonus = null;
        UserStatus.GetInstance().playerFriends = null;
        UserStatus.GetInstance().giftCharList = null;
        UserStatus.GetInstance().presentBoxList = null;
        UserStatus.GetInstance().presentBoxLog = null;
        UserStatus.GetInstance().orderCheer = null;

        UserStatus.GetInstance().goodsShopItemList = null;
        UserStatus.GetInstance().goodsShopCMList = null;

		Application.LoadLevel("Menu");
	}


	/// <summary>
	/// Opens a fixed store page through Application.OpenURL; it is used by the version-mismatch
	/// dialog.
	/// </summary>
	public void OpenAppStore() {
		string url = "https://play.google.com/store/apps/details?id=com.dorbetor.ycast";
		Application.OpenURL(url);
	}

    /// <summary>
    /// ログインチェック
    /// </summary>
    public void RequestLoginCheck(bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
    {
		// Ignores a second call while the first is still in flight, which is the only duplicate
		// guard in these request methods.
		if( isRequest("CommonLoginCheck") ) {
			return;
		}
        setRequest("CommonLoginCheck", true);

        Hashtable query = new Hashtable();

        string strMethod = "common/login_check";

		if(!isNoHost) {
			this.connectStd(strMethod, query, _isLogin,
				(bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) => {
                    // The flag is cleared only when GetErrorResponce reports no error; on error it
                    // stays set until a retry succeeds or the flags are cleared.
                    bool result = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if(!result) {
					    setRequest("CommonLoginCheck", false);
                    }
			});


		} else {
			setRequest("CommonLoginCheck", false);
		}
    }

    /// <summary>
    /// プレイヤー作成
    /// </summary>
    public void RequestPlayerCreate(int _num = 1, bool _isContinuous = true, bool _isForce = false, bool _isUseCw = true, bool _isLogin = false)
    {
        // No duplicate check here, and the flag stays set across the whole chain of numbered
        // attempts below.
        setRequest("PlayerCreate", true);
        Log.i(name + ": Request PlayerCreate");

        Hashtable query = new Hashtable();
        query.Add("idx", _num);

        string strMethod = "user_data/create_user";

        int sendTime = (int)Time.realtimeSinceStartup;
		
        if(!isNoHost) {
			// Creation gets a 60-second starting timeout instead of the default 15.
			this.connectStd(strMethod, query, _isLogin,
				(bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) => {
                    bool result = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if(!result) {
                        LogCatcher.GetInstance().Log("PlayerCreate - No." + _num + ": " + _dat);
                        // A false result with _isContinuous retries with the next index, e.g. idx
                        // 1 fails, then 2 is sent, and so on until one returns true. The retries
                        // always use UseCw true and login false.
                        if(_dat || !_isContinuous) {
						    setRequest("PlayerCreate", false);
                        }
                        else {
                            // シリアルナンバーで無理やりプレイヤー作る
                            RequestPlayerCreate( ++_num, true, false, true, false);
                        }
                    }
			}, 60);
		} else {
			setRequest("PlayerCreate", false);
		}
    }



    /// <summary>
    /// プレイヤーの基本情報取得
    /// ※取得しなくてもリクエストフラグに引っかからないように
    /// </summary>
    public void RequestPlayerBasic(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
        // Returns early when basic data is cached and the call is not forced; no flag is set in
        // that case, so waiters are not held.
        if (!_isForce && Singleton<UserStatus>.GetInstance().playerBasic != null) {
            return;
        }
        setRequest("PlayerBasic", true);
        Log.i(name + ": Request PlayerBasic");
        string strMethod = "user_data/get_basic";
        Hashtable query = new Hashtable();
        // Whole seconds since app start at send time, e.g. 12.7 becomes 12; it is stored as
        // localTime to pair with the server time in the reply.
        int sendTime = (int)Time.realtimeSinceStartup;
        if (!isNoHost) {
            this.connectStd(strMethod, query, _isLogin,
                (PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) => {
                    bool result = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if (!result) {
                        // localTime is overwritten with the send time, so the stored pair
                        // (serverTimeNow, localTime) relates the server clock to local uptime at
                        // send.
                        _dat.localTime = sendTime;
                        UserStatus.GetInstance().playerBasic = _dat;
                        setRequest("PlayerBasic", false);


                        Debug.Log("Renew Player Basic : serverTime = " + UserStatus.GetInstance().playerBasic.serverTimeNow.ToString());
                        Debug.Log("Renew Player Basic : localTime = " + UserStatus.GetInstance().playerBasic.localTime.ToString());
                    }
                }, 15);
        } else {
            // In no-host mode the local uptime also stands in as the server time, so the local and
            // server clocks read the same.
            PlayerData.Basic _dummy = new PlayerData.Basic();
            _dummy.id = 0L;
            _dummy.name = "ローカルテストさん";
            _dummy.localTime = sendTime;
            _dummy.serverTimeNow = sendTime;
            _dummy.publicId = "123456789";
            UserStatus.GetInstance().playerBasic = _dummy;
            setRequest("PlayerBasic", false);
        }
    }

    /// <summary>
    /// プレイヤーの基本情報取得（サーバータイムのみ）
    /// ※取得しなくてもリクエストフラグに引っかからないように
    /// </summary>
    public void RequestPlayerBasicServerTime(bool _isForce = false, bool _isUseCw = true, bool _isLogin = false) {
        // Sets its flag without any cache check, so every call reaches the server.
        setRequest("PlayerBasicServerTime", true);
        Log.i(name + ": Request PlayerBasicServerTime");
        Hashtable query = new Hashtable();

        string strMethod = "user_data/get_basic_server_time";

        int sendTime = (int)Time.realtimeSinceStartup;

        if (!isNoHost) {
            this.connectStd(strMethod, query, _isLogin,
                (PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) => {
                    bool result = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if (!result) {

                        // Writes only the time fields into the already stored playerBasic, so
                        // RequestPlayerBasic must have filled it first.
                        updateBasicServerTime(sendTime, _dat);

                        setRequest("PlayerBasicServerTime", false);


                        Debug.Log("PlayerBasicServerTime : serverTime = " + UserStatus.GetInstance().playerBasic.serverTimeNow.ToString());
                        Debug.Log("PlayerBasicServerTime : localTime = " + UserStatus.GetInstance().playerBasic.localTime.ToString());
                    }
                }, 15);

        } else {
            // In no-host mode nothing is updated, and the flag is simply cleared.
            setRequest("PlayerBasicServerTime", false);
        }
    }

    
    /// <summary>
    /// Copies localTime from the send time and serverTimeNow and serverTimeDiff from the reply;
    /// other playerBasic fields are left as they were.
    /// </summary>
    protected void updateBasicServerTime(int sendTime, PlayerData.Basic _dat) {
        UserStatus.GetInstance().playerBasic.localTime = sendTime;

        UserStatus.GetInstance().playerBasic.serverTimeNow = _dat.serverTimeNow;
        UserStatus.GetInstance().playerBasic.serverTimeDiff = _dat.serverTimeDiff;
    }

	/// <summary>
	///プレイヤー状態を取得
	/// </summary>
	public void RequestPlayerState(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true, bool _isBadgeUpdate = true) 
    {
        // A cached state skips the request unless forced, and in that case no flag is set.
        if (!_isForce && Singleton<UserStatus>.GetInstance().playerState != null) {
            return;
        }
        
		setRequest("PlayerState", true);
        Log.i(name + ": Request PlayerState");

		Hashtable query = new Hashtable();

        string strMethod = "user_data/get_state";
		if( !isNoHost ) {
	        this.connectStd(strMethod, query, _isLogin,
	            (PlayerData.State _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) => {
                    bool result = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if(!result) {
                        UserStatus.GetInstance().playerState = null;
	                    UserStatus.GetInstance().playerState = _dat;
						// The badge request runs only after playerState is stored, because
						// RequestPlayerBadgeState returns at once while playerState is null.
						if(_isBadgeUpdate)
							RequestPlayerBadgeState(false, true, false);
						setRequest("PlayerState", false);
                    }
	        });
		} else {
			PlayerData.State _dummy = new PlayerData.State();
            _dummy.level = 1;
            _dummy.friendMax = 20;
            _dummy.friendNum = 0;
            _dummy.exp = 50;
            _dummy.expMax = 100;
            _dummy.Sp = 9999;
            _dummy.SpMax = 9999;
            // Heal seconds derive from the maximum: 9999 * 60 = 599940.
            _dummy.SpHealSec = _dummy.SpMax * 60;
            _dummy.SpTime = (int)Time.realtimeSinceStartup;
            _dummy.jewel = 999;
            _dummy.money = 10000;
            _dummy.emotional = 5000;
            _dummy.tension = 5;
            _dummy.ticket = 100;
            _dummy.tensionUsed = 1;
            UserStatus.GetInstance().playerState = _dummy;
			setRequest("PlayerState", false);
		}
	}

	/// <summary>
	///バッジの最終アクセスタイム取得
	/// </summary>
	public void RequestPlayerBadgeState(bool _isForce = false, bool _isUseCw = true, bool _isLogin = false)
	{
        // Without player state there is no badge request and no flag, so nothing waits on it.
        if (Singleton<UserStatus>.GetInstance().playerState == null) {
            return;
        }
        setRequest("PlayerBadgeState", true);

        // The previously stored badge info, or null, is kept so it can be passed to update on the
        // newly received object.
        PlayerData.BadgeInfo _hold_badge = null;
        if (UserStatus.GetInstance().badgeInfo != null) {
            _hold_badge = UserStatus.GetInstance().badgeInfo;
            Debug.Log("hold order badge state : " + _hold_badge.backstage + " : " + _hold_badge.musical + " : " + _hold_badge.story + " : " + _hold_badge.friend);
        }
        
		Log.i(name + ": Request PlayerBadgeState");

		Hashtable query = new Hashtable();

        string strMethod = "user_data/get_badge_state";
		if( !isNoHost ) {
	        this.connectStd(strMethod, query, _isLogin,
	            (PlayerData.BadgeInfo _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) => {
                    bool result = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if(!result) {
                        Debug.Log("dat badge check : backstage " + _dat.backstage);
                        Debug.Log("dat badge check : musical " + _dat.musical);
                        Debug.Log("dat badge check : story " + _dat.story);
                        Debug.Log("dat badge check : friend " + _dat.friend);
                        Debug.Log("dat badge check : collection_tree " + _dat.collection_tree);

	                    UserStatus.GetInstance().badgeInfo = _dat;

                        // Runs after the new object has replaced badgeInfo, so update acts on the
                        // new data with the earlier instance as its argument.
                        UserStatus.GetInstance().badgeInfo.update(_hold_badge);

                        setRequest("PlayerBadgeState", false);
                    }
	        });
		} else {
			PlayerData.BadgeInfo _dummy = new PlayerData.BadgeInfo();
            _dummy.backstage = false;
            _dummy.friend = false;
            _dummy.musical = false;
            _dummy.story= false;
            _dummy.collection_tree = false;
            
            UserStatus.GetInstance().badgeInfo = _dummy;
			setRequest("PlayerBadgeState", false);
		}
	}

	/// <summary>
	///プレイヤー状態を取得detail
	/// </summary>
	public void RequestPlayerDetail(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) 
    {
        // Caches only a marker: playerDetail is set to an empty Detail once the ranking has been
        // copied into playerState.
        if (!_isForce && Singleton<UserStatus>.GetInstance().playerDetail != null) {
            return;
        }
        
		setRequest("PlayerDetail", true);
        Log.i(name + ": Request PlayerDetail");
        
		Hashtable query = new Hashtable();

        string strMethod = "user_data/get_detail";
		if( !isNoHost ) {
	        this.connectStd(strMethod, query, _isLogin,
	            (PlayerData.State _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) => {
                    bool result = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if(!result) {
                        // The ranking is stored on playerState, so a reply that arrives before
                        // state exists is resent after 3 seconds, with the flag still set.
                        if(UserStatus.GetInstance().playerState != null) {
	                        UserStatus.GetInstance().playerState.lovelyRanking = _dat.lovelyRanking;
                            setRequest("PlayerDetail", false);
					
					        UserStatus.GetInstance().playerDetail = new PlayerData.Detail();
                        }
                        else {
                            StartCoroutine(delayReconnect(3.0f, _recon));
                        }
                    }
	        });
		} else {
            // Runs first so that playerState exists; in no-host mode it fills a local state
            // synchronously unless one is already cached.
            RequestPlayerState(false, true, true, true);

            List<CharacterData> _lovelyRanking = new List<CharacterData>();
			List<CharacterData.TheatreTalkInfo> voiceRawInfo = new List<CharacterData.TheatreTalkInfo>();
        
            CharacterData.TheatreTalkInfo voiceDummy = new CharacterData.TheatreTalkInfo();
            voiceDummy.talkText = "テストトーク";
            voiceDummy.voice = "sv_01101";
            voiceDummy.faceType = 1;
            voiceRawInfo.Add(voiceDummy);
            
            // Three placeholder characters are built; the numeric arguments move with the loop,
            // e.g. loop 0 gives 100 and 5, and loop 2 gives 102 and 3.
            for (int loop = 0; loop < 3; loop++) {
                CharacterData _data = new CharacterData(
					loop+1, 
					"テスト"+loop, 
					"テストテキスト", 
					"テストイラストレータ",
					"test_vc", 
					100+loop, 
					5-loop, 
					10, 
					voiceRawInfo
				);
                _lovelyRanking.Add(_data);
            }
            Singleton<UserStatus>.GetInstance().playerState.lovelyRanking = _lovelyRanking;
            setRequest("PlayerDetail", false);
            Singleton<UserStatus>.GetInstance().playerDetail = new PlayerData.Detail();
		}
    }

	/// <summary>
	/// ログインボーナスリストを取得
	/// </summary>
	public void RequestPlayerLoginBonus(bool _isForce = false, bool _isUseCw = true, bool _isLogin = false) 
    {
        if (!_isForce && Singleton<UserStatus>.GetInstance().loginBonus != null) {
            return;
        }
		setRequest("PlayerLoginBonus", true);
		// The old bonus is cleared before sending, so on error loginBonus stays null and the next
		// call fetches again.
		UserStatus.GetInstance().loginBonus = null;

        Log.i(name + ": Request PlayerLoginBonus");

		Hashtable query = new Hashtable();

        string strMethod = "login_bonus/get_list";
		if( !isNoHost ) {
	        this.connectStd(strMethod, query, _isLogin,
	            (PlayerData.LoginBonusData _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) => {
                    bool result = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if(!result) {
                        // Only a non-empty bonus list is stored. That case also forces fresh
                        // player state and preloads the present box list, count and log (first 300
                        // entries) in parallel, each under its own flag.
                        if(_dat != null && _dat.bonusInfoList != null && _dat.bonusInfoList.Count > 0) {
	                        UserStatus.GetInstance().loginBonus = _dat;
							RequestPlayerState(true, true, true, true);
							RequestGetPresentBoxList(0, 300, true, true, true);
							RequestGetPresentBoxListNum(true, true, true);
							RequestGetPresentBoxLog(0, 300, true, true, true);//ログデータもプレロード
                        }
                        // The flag is cleared whether or not any bonus was received.
                        setRequest("PlayerLoginBonus", false);
                    }
	        });
		} else {
			// In no-host mode the bonus list comes from a local data provider, and no state or
			// present requests follow.
			UserStatus.GetInstance().loginBonus = new PlayerData.LoginBonusData();
            
            // ローカルデータ作成処理.
            UserStatus.GetInstance().loginBonus.bonusInfoList = NoHostLoginBonusData.GetInstance().GetData();

			setRequest("PlayerLoginBonus", false);
		}
    }
}
