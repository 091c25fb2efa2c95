/*
 * Hosts a single web view over the game and bridges it to Unity: static calls reach the one live
 * instance, and JavaScript sends URL-escaped messages that either open a browser (prefix Browser?)
 * or carry JSON naming a registered handler (f), a callback id (h) and arguments (a). The
 * handler's Hashtable result is JSON-encoded and passed back through dorbetor.callback. View
 * settings are kept in statics so calls made before Start take effect when the view is created.
 * Native code reports the page load result through setLoadedStateFromNative, and Update polls
 * asynchronous scene loads to notify the page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Ionic.Zlib;
using System.Xml.Serialization;

using UnityEngine;

public class WebGUI : MonoBehaviour {
	private static string url = "http://localhost/GUI/index.jsp";
	
	private static WebGUI instance = null;

	/// <summary>
	/// Handlers take the JSON argument array and return a Hashtable that is sent back to the page
	/// as JSON.
	/// </summary>
	public delegate Hashtable callfromjs(ArrayList args);
	private Dictionary<string, callfromjs> mHdl = new Dictionary<string, callfromjs>();
	public delegate void callfromend(int code);
	private List<callfromend> mEndCb = new List<callfromend>();
	/// <summary>
	/// 0 until native reports, then the reported code: above zero means ready, below zero means
	/// error.
	/// </summary>
	private int mNetState = 0;

	private static bool mIsScroll = true;	
	private static bool mIsTouchThrough = false;
	private static float mSelfTimeout = 0.0f;
	private static bool mIsRemoveURLCache=false;
	
	// -------------------------------------------------------------------------------

	protected static Rect mInitRect = new Rect(0, 0, Screen.width, Screen.height);
	
	// Init
	// Usage: WebGUI.Init();
	public static void Init(){
		mInitRect = new Rect(0, 0, Screen.width, Screen.height);
		// Adding the component runs Awake at once, so instance is set when Init returns; if an
		// instance already exists, the new object destroys itself, so url and rect changes do not
		// reach the live view.
		new GameObject("WebGUI").AddComponent<WebGUI>();
	}

	// Init
	// Usage: WebGUI.Init(url);
	public static void Init(string in_url){
		mInitRect = new Rect(0, 0, Screen.width, Screen.height);
		url = in_url;
		new GameObject("WebGUI").AddComponent<WebGUI>();
	}

	// Init
	// Usage: WebGUI.Init(rect);
	// rect: 座標指定（デフォルトはフルスクリーン）
	public static void Init(Rect rect){
		mInitRect = rect;
		new GameObject("WebGUI").AddComponent<WebGUI>();
	}

	// Init
	// Usage: WebGUI.Init(url, rect);
	// url:  URL
	// rect: 座標指定（デフォルトはフルスクリーン）
	public static void Init(string in_url, Rect rect){
		mInitRect = rect;
		url = in_url;
		new GameObject("WebGUI").AddComponent<WebGUI>();
	}

	// Destroy
	// WebGUIインスタンスを破棄する
	// Usage: WebGUI.Destroy();
	public static void Destroy(){
		if(instance == null){ return; }
		// The web view lives on its own persistent object, so it must be destroyed separately.
		if(instance.mWebView != null){ Destroy(instance.mWebView.gameObject); }
		Destroy(instance.gameObject);
		instance = null;
	}

	// isReady
	// WebGUIでシーンのロードを終わらせていれば true
	// Usage: if( WebGUI.isReady() ){}
	public static bool isReady(){
		return (instance != null && instance.mNetState > 0);
	}

	// isError
	// WebGUIでシーンのロードが失敗していれば true
	// Usage: if( WebGUI.isError() ){}
	public static bool isError(){
		return (instance != null && instance.mNetState < 0);
	}

	// setScroll
	public static void setScroll(bool enable) {
		mIsScroll = enable;
		if(instance == null){ return; }
		if(instance.mWebView != null){ instance.mWebView.setScroll(enable); }
	}
	
	public static void setTouchThrough(bool enable) {
		mIsTouchThrough = enable;
		if(instance == null){ return; }
		if(instance.mWebView != null){ instance.mWebView.setTouchThrough(enable); }
	}
	
	public static void setSelfTimeout(float time) {
		mSelfTimeout = time;
		if(instance == null){ return; }
		if(instance.mWebView != null){ instance.mWebView.setSelfTimeout(time); }
	}
	
	public static void removeURLCache() {
		mIsRemoveURLCache = true;
		if(instance == null){ return; }
		// If no view exists yet, the flag stays set and Start clears the cache once the view is
		// created.
		if(instance.mWebView != null){ instance.mWebView.removeURLCache();mIsRemoveURLCache=false; }
	}
	
	public static void addFunction(string funcname, callfromjs hdl){
		// Calls made before Init are dropped, and a name already registered keeps its first
		// handler.
		if(instance != null && instance.mHdl != null && !instance.mHdl.ContainsKey(funcname)){ instance.mHdl.Add(funcname, hdl); }
	}
	
	public static void delFunction(string funcname){
		if(instance != null && instance.mHdl != null){ instance.mHdl.Remove(funcname); }
	}
	
	public static void eval(string source){
		if(instance != null && instance.mWebView != null){ instance.mWebView.EvaluateJS(source); }
	}

	public static void addOnEnd(callfromend hdl){
		if(instance != null) { instance.mEndCb.Add(hdl); }
	}

	public static void clearOnEnd(){
		if(instance != null) { instance.mEndCb.Clear(); }
	}

	public static void load(string url){
		if(instance != null && instance.mWebView != null) { instance.mWebView.EvaluateJS("dorbetor.load('" + EscapeJS(url) + "');"); }
	}
	
	public static void layer(string layerid){
		if(instance != null && instance.mWebView != null) { instance.mWebView.EvaluateJS("dorbetor.layer('" + EscapeJS(layerid) + "');"); }
	}

	private static string EscapeJS(string s){
		if(s == null){ return ""; }
		System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
		foreach(char c in s){
			switch(c){
				case '\\': sb.Append("\\\\"); break;
				case '\'': sb.Append("\\'"); break;
				case '"':  sb.Append("\\\""); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '<':  sb.Append("\\x3C"); break;
				case '\u2028': sb.Append("\\u2028"); break;
				case '\u2029': sb.Append("\\u2029"); break;
				default:
					if(c < 0x20){ sb.AppendFormat("\\u{0:X4}", (int)c); }
					else { sb.Append(c); }
					break;
			}
		}
		return sb.ToString();
	}

	public static int getNetState(){
		if(instance == null){ return 0; }
		return instance.mNetState;
	}
	
	public static void visible(bool is_visible){
		if(instance != null && instance.mWebView != null) {
			instance.mWebView.SetVisibility(is_visible);
		}
	}

	// -------------------------------------------------------------------------------

	private WebViewObject mWebView;
	private Dictionary<string, UnityEngine.Object> mComponents = new Dictionary<string, UnityEngine.Object>();
	/// <summary>
	/// One pending asynchronous load: key is echoed back to the page when done, name is the scene,
	/// and release asks for destroying the object of that name instead.
	/// </summary>
	private class LoadingPack {
		public AsyncOperation ope;
		public string key;
		public string name;
		public bool release;
	}
	
	private List<LoadingPack> mLoadingScene = new List<LoadingPack>();

	void Awake() {
		if(instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}

	void Start() {
		mWebView = new GameObject("WebViewObject").AddComponent<WebViewObject>() as WebViewObject;
		DontDestroyOnLoad(mWebView.gameObject);

		mWebView.Init((msg) => {
			string umsg = WWW.UnEscapeURL(msg);

			// Browser? is eight characters, so Remove(0,8) leaves the URL after it.
			if(umsg.StartsWith("Browser?")){
				string url = umsg.Remove(0,8);
				if(url != null){ Application.OpenURL(url); return; }
			}
			Hashtable data = Dorbetor.NewJSON.JsonDecode(WWW.UnEscapeURL(msg)) as Hashtable;
			if(data == null){ return; }

			string func = (string)data["f"];
			// Unknown function names are dropped without any reply to the page.
			if(!mHdl.ContainsKey(func)){ return; }

			string callback = (string)data["h"];
			if(callback == null){ return; }

			// ハッシュを渡して、結果、ハッシュを得る
			// 返り値があるものは文字列を解釈して返す
			mWebView.EvaluateJS(string.Format("dorbetor.callback('{0}',{1});", EscapeJS(callback), Dorbetor.NewJSON.JsonEncode(mHdl[func]((ArrayList)data["a"]))));
		});
		mWebView.setScroll(mIsScroll);
		mWebView.setTouchThrough(mIsTouchThrough);
		mWebView.setSelfTimeout(mSelfTimeout);
		if(mIsRemoveURLCache){
			mWebView.removeURLCache();mIsRemoveURLCache=false;
		}
		// Margins are measured from each screen edge: on a 1080x1920 screen, rect
		// (0,100,1080,1600) gives left 0, top 100, right 0, bottom 220.
		mWebView.SetMargins((int)mInitRect.x, (int)mInitRect.y, (int)(Screen.width - mInitRect.x - mInitRect.width), (int)(Screen.height - mInitRect.y - mInitRect.height));
		mWebView.LoadURL(url);
		mWebView.SetVisibility(true);
		addFunction("OpenBrowser", OpenBrowser);
	}
	
	void Update() {
		// Iterates backwards so removing the current entry does not shift unvisited ones.
		for(int i = mLoadingScene.Count-1;i>=0;--i){
			LoadingPack p = mLoadingScene[i];
			
			if(p.ope == null) { mLoadingScene.Remove(p); continue; }
			
			if(p.ope.isDone){
				if(p.release) {
					Destroy(GameObject.Find(p.name));
				}else {
					eval("dorbetor._loadendscenecallback('" + EscapeJS(p.key) + "');");
				}
				mLoadingScene.Remove(p);
			}
		}
	}

	// -------------------------------------------------------------------------------
	private Hashtable AddComponent(ArrayList args){
		string name = args[0] as string;
		string tag = args[1] as string;
		// Adds the component by type name; the new GameObject is named after the type, and Add
		// throws if the name key is already present.
		UnityEngine.Object o = new GameObject(tag).AddComponent(tag);
		mComponents.Add(name, o);

		return null;
	}

	private Hashtable DelComponent(ArrayList args){
		string name = args[0] as string;
		if(mComponents.ContainsKey(name)){
			UnityEngine.Object o = mComponents[name];
			mComponents.Remove(name);
			Destroy(o);
		}
				
		return null;
	}

	/// <summary>
	/// Destroys every tracked component and returns their names under dust so the page can forget
	/// them.
	/// </summary>
	private Hashtable ClearComponent(ArrayList args){
		Hashtable res = new Hashtable();
		ArrayList keys = new ArrayList();
		
		foreach(string key in mComponents.Keys) {
			UnityEngine.Object o = mComponents[key];
			Destroy(o);
			keys.Add(key);
		}

		mComponents = new Dictionary<string, UnityEngine.Object>();
		res.Add("dust", keys);

		return res;
	}
	private Hashtable LoadLevel(ArrayList args){
		// A non-additive load destroys objects that are not persistent, so the tracked components
		// and pending loads are discarded rather than kept as stale references.
		mLoadingScene = new List<LoadingPack>();
		mComponents = new Dictionary<string, UnityEngine.Object>();
		
		string tag = args[0] as string;
		Application.LoadLevel(tag);
		
		return null;
	}
	private Hashtable LoadLevelAsync(ArrayList args){
		mLoadingScene = new List<LoadingPack>();
		mComponents = new Dictionary<string, UnityEngine.Object>();
		
		LoadingPack p = new LoadingPack();
		p.key = args[0] as string;
		p.name = args[1] as string;
		p.ope = Application.LoadLevelAsync(p.name);
		mLoadingScene.Add(p);

		return null;
	}

	private Hashtable LoadLevelAdditive(ArrayList args){
		string tag = args[0] as string;
		Application.LoadLevelAdditive(tag);

		return null;
	}
	private Hashtable LoadLevelAdditiveAsync(ArrayList args){
		LoadingPack p = new LoadingPack();
		p.key = args[0] as string;
		p.name = args[1] as string;
		p.ope = Application.LoadLevelAdditiveAsync(p.name);
		mLoadingScene.Add(p);

		return null;
	}

	private Hashtable DestroyGameObject(ArrayList args){
		string key = args[0] as string;
		GameObject o = GameObject.Find(key);
		if(o != null){ Destroy(o); }

		return null;
	}

	private Hashtable OpenBrowser(ArrayList args){
		string path = args[0] as string;
		if(path == null){ return null; }
		Application.OpenURL(path);
		
		return null;
	}

	// -------------------------------------------------------------------------------

	public void setLoadedStateFromNative(string msg){
		// int.Parse throws on text that is not an integer; the state is stored before callbacks
		// run, so isReady and isError already reflect it inside them.
		int code = int.Parse(msg);
		mNetState = code;
		foreach(callfromend cb in mEndCb){
			if(cb != null){ cb(code); }
		}
	}
}

// ------ End of File ------
