/*
 * Creates or logs into an account over HTTP. Both requests JSON-encode their parameters, encrypt
 * them with Security's X_OR mode and append them to the access point path; the reply is read by
 * Rpc into a CmnAccount, and on success this instance's login and session keys are replaced by
 * copies. login sends the stored uuid, so it relies on login_key already holding one.
 */
using UnityEngine;
using System.Collections;
using Dorbetor;

namespace Ralnezo{
	// アカウント作成・ログイン
	public class CmnAccount {
		public enum RetMes {
			SUCCESS,
			FAILED,
			SVERROR,
			INVALID
		}

		public enum Err {
			NONE,
			FAIL,
			KEY_VALID
		}

		public delegate void ConnectCallBack(RetMes mes, CmnAccount acc, int net_err_code);

		public class LoginKey {
			public string uuid = string.Empty;
			public LoginKey() {}
			public LoginKey(LoginKey key) { uuid = key.uuid; }
		}

		public class SessionKey {
			public string sid = string.Empty;
			public SessionKey() {}
			public SessionKey(SessionKey key) { sid = key.sid; }
		}

		public LoginKey login_key = new LoginKey();
		public SessionKey session_key = new SessionKey();

		// 新規作成
		public void create(ConnectCallBack cb, int timeout = -1) {
			Hashtable hash = new Hashtable();
			// The platform number is sent as text, next to the device's OS, model and processor
			// joined by colons.
			hash.Add("type", ServerConnector.getPlatformInt().ToString());
			hash.Add("info", SystemInfo.operatingSystem + ":" + SystemInfo.deviceModel + ":" + SystemInfo.processorType);
			connect("ralnezo/account/create/", hash, cb, timeout);
		}

		// ログイン
		public void login(ConnectCallBack cb, int timeout = -1) {
			Hashtable hash = new Hashtable();
			hash.Add("uuid", login_key.uuid);
			connect("ralnezo/account/login/", hash, cb, timeout);
		}

		private void connect(string access_point, Hashtable hash, ConnectCallBack cb, int timeout) {
			HttpHandler handle = new HttpHandler();
			handle.url = access_point + Security.encrypt(Security.Mode.X_OR, NewJSON.JsonEncode(hash));
			handle.timeout = timeout;
			handle.loaded = delegate(byte[] data) {
				var res = new Rpc<CmnAccount, int>(Security.Mode.X_OR, System.Text.Encoding.UTF8.GetString(data));
				// The reply's err chooses the result: FAIL gives FAILED, KEY_VALID gives SVERROR,
				// any other positive code or a reply without data or session key gives INVALID.
				if(res.err == (int)Err.FAIL) {
					cb(RetMes.FAILED, this, -1);
				} else if(res.err == (int)Err.KEY_VALID) {
					cb(RetMes.SVERROR, this, -1);
				} else if(res.err > 0 || res.data == null || res.data.session_key == null) {
					cb(RetMes.INVALID, this, -1);
				} else {
					login_key = new LoginKey(res.data.login_key);
					session_key = new SessionKey(res.data.session_key);
					cb(RetMes.SUCCESS, this, -1);
				}
			};
			handle.error = delegate(int error_code, HttpHandler h) {
				Log.w("CmnAccount connection error : code " + error_code);
				// Only connection errors pass a real error code to the callback; every other path
				// passes -1.
				cb(RetMes.SVERROR, this, error_code);
			};
			Http.connect(handle);
		}
	}

	public class CmnUserInfo {
		public enum Platform {
			ANDROID,
			IOS,
			WEB,
			OTHER
		}
	}

	public class Error {
		public enum Code {
			AC_SERVER_INPUT_MISSTAKE	= 1001,
			AC_SERVER_LOGIN_DATE		= 1002,
			PLAYER_SERVER_NETWORK_ERROR	= 1003,
			AC_SERVER_LOGIN_SID			= 1004,
			PLAYER_SERVER_MAINTENANCE	= 1005,
			PLAYER_SERVER_VERSION_INVALID = 1006
		}
	}
}
