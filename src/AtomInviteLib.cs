/*
 * Requests invite-code information from the server for one session ID and reports the result
 * through two optional callbacks. Set the callbacks first, then call RequestServer. It encodes the
 * session ID as JSON, encrypts it in X_OR mode, appends it to the access path and sends a GET
 * request. The response handler decodes the reply into an AtomInviteServerResponse. A positive err
 * or missing data goes to the error callback, and so does an HTTP failure. The callback fields are
 * read only when the reply arrives, so a callback set after RequestServer but before completion is
 * still used.
 */
using UnityEngine;
using System.Collections;
using Dorbetor;
using Ralnezo;

public class AtomInviteLib
{

	public delegate void SucceedDelegate(AtomInviteServerResponse r);
	public delegate void ErrorDelegate();

	private SucceedDelegate mCallbackSucceed = null;
	private ErrorDelegate mCallbackError = null;

	//---------------------------------------------------------------
	public void SetSucceedCallback(SucceedDelegate callback)
	{
		mCallbackSucceed = callback;
	}

	public void SetErrorCallback(ErrorDelegate callback)
	{
		mCallbackError = callback;
	}

	//---------------------------------------------------------------
	// メソッド5：連携フレームワーク（招待コードAPI用）
	public void RequestServer(string sessionId)
	{
		Debug.Log ("AtomInviteLib::SendServer!!!");


		string access_point = "atom/inviteCode/";
		
		// perameters
		Hashtable o = new Hashtable();
		
		o.Add( "sid", sessionId );

		string jsonstr = NewJSON.JsonEncode( o );
		
		string strSendData = Security.encrypt (Security.Mode.X_OR, jsonstr);

		// The encrypted payload is sent as part of the URL path, not as a request body.
		HttpHandler httpHandle = new HttpHandler(access_point+strSendData, HttpHandler.Method.GET);
		
		Debug.Log (httpHandle.url);
		
		httpHandle.loaded = delegate(byte[] data)
		{
			Debug.Log("calback loaded");

			string recv = System.Text.Encoding.UTF8.GetString( data );
			Rpc<AtomInviteServerResponse, int> r = new Rpc<AtomInviteServerResponse, int>(Security.Mode.X_OR, recv);
			// A reply counts as a success only if err is zero or less and data is present; one
			// positive err with data still goes to the error callback.
			if( r.err > 0 || r.data == null ){ 
				// error
				Debug.Log("callback response err: "+r.err);

				// Error Callback
				if(mCallbackError != null)
				{
					mCallbackError();
				}
				
				return;
			}
			
			// Succeed Callback
			if(mCallbackSucceed != null)
			{
				// If no success callback is set, the parsed response is silently dropped.
				mCallbackSucceed(r.data);
			}
		};
		
		httpHandle.error = delegate(int error_code, HttpHandler handle) 
		{
			
			Debug.Log("calback http error: "+error_code);

			// Error Callback
			if(mCallbackError != null)
			{
				mCallbackError();
			}

			return;
			
		};
		
		AtomInviteLib.HttpConnect(httpHandle);
	}
	
	//---------------------------------------------------------------
	public class AtomInviteServerResponse {
		
		/// <summary>
		/// These defaults stay in place for any field the reply leaves out.
		/// </summary>
		public int invitedNum = 0;  //招待成立数
		public int invitedNumLimit = 0;  //招待成立数上限数値
		public string inviteCode = string.Empty;  //招待コード
		public string campaignCode = string.Empty;  //招待キャンペーンコード
		public string inviteMessage = string.Empty;  //キャンペーン文言
		public string invite_data = string.Empty;  //キャンペーン公開情報(JSON)

		public AtomInviteServerResponse() {}
	}
	
	//---------------------------------------------------------------
	// Http通信
	//---------------------------------------------------------------
	static void HttpConnect(HttpHandler hdl)
	{
		Http.connect( hdl );
	}
}
