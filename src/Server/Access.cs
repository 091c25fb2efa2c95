/*
 * Sends one HTTP request and hands the reply to a subclass. connect appends the encrypted JSON
 * payload to the base URL and passes an HttpHandler to Http.connect. The handler's loaded, error
 * and loading callbacks are routed to onLoaded, onError and onLoading.
 */
namespace Server
{
using System.Collections;
using Dorbetor;

public abstract class Access
{
	protected abstract void onLoaded(Ralnezo.Rpc rpc);
	
	private HttpHandler mHdl;

	private Ralnezo.Security.Mode mReq = Ralnezo.Security.Mode.X_OR;
	private Ralnezo.Security.Mode mRes = Ralnezo.Security.Mode.X_OR;

	private Ralnezo.Security.RSAKey mKey;
	
	private string mUrl = string.Empty;

	public Access(string url, int timeout, Ralnezo.Security.Mode req_mode = Ralnezo.Security.Mode.X_OR, Ralnezo.Security.Mode res_mode = Ralnezo.Security.Mode.X_OR)
	{
		Log.v("Server.Access constructor");
		
		mUrl = url;

		// url末尾が '/'以外の場合は付加する
		if( mUrl[mUrl.Length - 1] != '/' ) {
			mUrl += '/';
		}

		mReq = req_mode;
		mRes = res_mode;
    }
	
	public void connect()
	{
		Log.v("Server.Access.connect(void)");
		this.connect(null);
	}
	
	public void connect(System.Collections.Hashtable json)
	{
		Log.v (
			"Server.Access.connect(Hashtable) "
			+ "arg1:" + (json != null ? NewJSON.JsonEncode(json) : "null"));

		mHdl = new HttpHandler();
		
		string val = mUrl;
		
		// An RSA response needs the payload to carry the pem key, so a null json becomes an empty
		// table. mKey is kept so the loaded callback can build the Rpc with it.
		if( json == null && mRes == Ralnezo.Security.Mode.RSA ) {
			json = new Hashtable();
		}

		if( mRes == Ralnezo.Security.Mode.RSA ) {
			mKey = new Ralnezo.Security.RSAKey();
			json.Add("pem", mKey.pem);
		}

		if( json != null ) {
			val += Ralnezo.Security.encrypt(mReq, NewJSON.JsonEncode(json));
		}

		mHdl.url = val;
		
		var my = this;
		mHdl.loaded = delegate(byte[] data) {
			var rpc = new Ralnezo.Rpc(mRes, data, mKey);
			my.onLoaded(rpc);
		};

		mHdl.error = delegate(int error_code, HttpHandler handle) {
			my.onError(error_code);
		};
	
		mHdl.loading = delegate(float rate) {
			my.onLoading(rate);
		};
		
		Http.connect(mHdl);
	}

	protected virtual void onError(int error_code)
	{
	}

	protected virtual void onLoading(float progress)
	{
	}
	
	/// <summary>
	/// Reuses the handler from the last connect, so connect must run first. The same URL and key
	/// are sent again.
	/// </summary>
	public void reconnect()
	{
		Log.v("Server.Access.reconnect()");
		Http.connect(mHdl);
	}
}

}
