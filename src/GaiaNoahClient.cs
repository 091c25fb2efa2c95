/*
 * Sends this login's Noah ID to the server and registers the public ID it returns as the Noah
 * GUID. Update checks every frame until the user counts as logged in and Noah has an ID other than
 * "0". It then sends the game version, session ID and Noah ID once and sets sendFlag so it does
 * not send again. HTTP errors other than 404 are retried, up to two retries in all. On a reply,
 * public_id is set on Noah and on a GaiaNoahHandler on the same GameObject. If reading it fails,
 * the player's stored publicId is used instead.
 */
using UnityEngine;
using System.Collections;
using NoahUnity;
using Dorbetor;
using System;
using Ralnezo;

public class GaiaNoahClient : MonoBehaviour {
	
	//Noah通信フラグ
	bool sendFlag;

	// ポーズ復帰時リトライ接続
	int resume_count = 0;
	
	// Use this for initialization
	void Start () {
		//初期化
		sendFlag = false;
		resume_count = 0;
	}
	
	// Update is called once per frame
	void Update () {
		string noah_id =NoahUnity.Noah.Instance.GetNoahID();

		//ログイン時のみ、かつ一度接続済みであれば、リトライしない
		if( !sendFlag && isLogin() && noah_id != null && !noah_id.Equals("0") ){
			string sid =  Singleton<UserStatus>.GetInstance().sKey.sid;
			
			//送信するデータを作成する
			//API.URLに投げるハッシュテーブルを生成
			Hashtable h = new Hashtable();
			h.Add( "app_ver", Ralnezo.ServerConnector.GetGameVersion() );
			h.Add( "sid", sid );
			h.Add( "noah_id", noah_id );
			
			string cls = "ralnezo_noah";
			string action = "set_noah_id";			
			//データ送信用connecter.
			//送信用のデータが入った Hashtable.クラス名(例：Login).検索機能名(例：get_data)
			HttpHandler hdl = new HttpHandler();
			// The request is encrypted in RSA mode, but the reply below is decoded in X_OR mode.
			hdl.url = cls+"/"+action+"/"+Security.encrypt (Security.Mode.RSA, Dorbetor.NewJSON.JsonEncode( h ));
			// A timeout of -1 is passed through as given to HttpHandler.
			hdl.timeout = -1;
			//通信エラーの時の処理登録
			hdl.error = delegate(int error_code, HttpHandler handle) 
			{
				Debug.Log("Request ERROR:"+error_code +" "+ cls + ":" + action);
				// resume_count is one field for the whole component. For example, the first error
				// retries and sets it to 1, the second retries and sets it to 2, and any further
				// error is only logged.
				if (error_code != 404 && resume_count < 2 ) {
					Http.connect(hdl);
					resume_count++;
				}
			};
			hdl.loaded = delegate(byte[] data) {
				string recv = System.Text.Encoding.UTF8.GetString( data );
				Debug.Log("noah responce");
				Debug.Log(recv);
				Rpc r  = new Rpc(Security.Mode.X_OR, recv);
				// The request table h is overwritten with the reply table; the request was already
				// encoded into the URL.
				h = r.data as Hashtable;

				if( h == null ){
					Debug.LogError("noah responce is null");
					return;
				}
				try{
					// A missing public_id key gives null, and ToString on null throws. The catch
					// then falls back to the player's publicId.
					NoahUnity.Noah.Instance.SetGUID(h["public_id"].ToString());
					//GAIA-interのGUIDを登録
					GaiaNoahHandler interScript = GetComponent<GaiaNoahHandler>();
					if(interScript != null ){
						interScript.SetGUID(h["public_id"].ToString());
					}
					Debug.Log("set noah guid");
				}catch{
					NoahUnity.Noah.Instance.SetGUID(Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString());
					Debug.LogError("Noah Error");
				}
			};
			//Connect.
			Http.connect( hdl );
			sendFlag = true;
		}
	}

	//ログインを行っているかどうかを返す
	private bool isLogin(){

		//以下の状態を満たしていればログインしているとみなす
		//SID取得完了->セーブデータ取得完了->非通信状態
		if( Singleton<UserStatus> .GetInstance().sKey != null && Singleton<UserStatus>.GetInstance().playerState != null && MonoSingleton<RequestManager> .GetInstance().GetIsRequesting(false)){
			// Login requires three things: a non-null sKey, a non-null playerState, and
			// GetIsRequesting(false) returning true.
			return true;
		}
		return false;
	}

}
