/*
 * Shows an embedded web view inside an animated framed window. OpenURL activates the object,
 * blocks taps and plays the frame's open tween. When that tween finishes, the OpenWebGUI coroutine
 * resolves the URL (full, server-relative, or a local file copied from StreamingAssets on first
 * use) and creates the WebGUI in a screen rectangle derived from WebGUIRect. Update mirrors the
 * WebGUI error, ready and loading states into the title and loading label. Close destroys the
 * WebGUI and reverses the tween, and CloseEnd hides everything, restores taps and runs the close
 * callback.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;


public class WebViewWindow : MonoBehaviour
{
	public	Rect		WebGUIRect;						//WebGUIを展開するRect,スクリーン座標

	private	GameObject	m_Frame;						//ウインドウの枠
	private	GameObject	m_Mask;							//ウインドウ表示用マスク
	private	GameObject	m_Title;						//タイトルラベル
	private	GameObject	m_Loading;						//ローディング画像表示ラベル

	public	string		open_url = string.Empty;		//開くURL
	public	bool		enableScroll = true;			//ウインドウのスクロールの可否
	public	bool		fullpath;						//フルパスか否か
	public	bool		filepath;						//ローカルパスか否か

	public	EventDelegate	closeCallback=null;			//WebViewウインドウが閉じる時に送られるdelegate

	private	bool		isOpenWebGUI;					//WebGUIの起動状態
	private	bool		isOpenWindow;					//ウインドウの起動状態

	//今開いているか
	public	bool	IsActive()
	{
		return this.gameObject.activeSelf;
	}

	//WebGUI周りのUIを初期化
	void Init()
	{
		//UIのSetActiveをOFFにしているとNGUIが検知しないので、ここで解決
		if(m_Frame == null) m_Frame			= this.transform.FindChild("WebViewFrame").gameObject;
		if(m_Mask == null) m_Mask			= this.transform.FindChild("GuardMask").gameObject;	// ガードマスク
		if(m_Title == null) m_Title			= m_Frame.transform.FindChild("TitleLabel").gameObject;
		if(m_Loading == null) m_Loading		= m_Frame.transform.FindChild("LoadingLabel").gameObject;

		// Both flags are reset on every open, so Close called before the open tween finishes
		// returns early.
		isOpenWebGUI = false;
		isOpenWindow = false;
	}

	
	void Update()
	{
		//WebGUIが開いていた場合のみ
		if (isOpenWebGUI == true) {
			//エラー表示
			if (WebGUI.isError() == true) {
				// An error takes precedence over the ready state and puts the network state in the
				// title.
				this.SetTitle("通信エラー " + WebGUI.getNetState());
				if (m_Loading.activeSelf == true) m_Loading.SetActive(false);
			}
			//ロード完了の場合
			else if (WebGUI.isReady() == true) {
				this.SetTitle(string.Empty);
				if (m_Loading.activeSelf == true) m_Loading.SetActive(false);
			}
			//ロード中の場合
			else {
				this.SetTitle(string.Empty);
				if (m_Loading.activeSelf == false) m_Loading.SetActive(true);
			}
		}
	}

	/// <summary>
	/// スクロールのON、OFF設定(WebViewWindow表示中に切り替える)
	/// </summary>
	public void SetScroll(bool _flag)
	{
		this.enableScroll = _flag;

		// While the web view exists the change applies at once; otherwise OpenWebGUI applies it
		// when it creates the view.
		if (this.isOpenWebGUI == true) {
			WebGUI.setScroll(this.enableScroll);
		}
	}

	/// <summary>
	/// アクセス権付きのURLの作成。SessionKeyオブジェクトから自動でアクセス権文字列を所得し、結合。
	/// オプション有りの場合は"&"で結合して入れる。"option=hoge1&option2=hoge2&option3=hoge3"
	/// </summary>
	public static string CreateAccessURL(string _url, string option=null)
	{
		// The result is _url followed by a?sid=, the session id if there is one, then &option; for
		// "page/" with sid S and option "x=1" this gives "page/a?sid=S&x=1".
		string	access_str = "a?sid=";
		Ralnezo.CmnAccount.SessionKey sKey = UserStatus.GetInstance().sKey;

		//sKeyが取れているなら
		if (sKey != null) {
			access_str += sKey.sid;
		}

		if (option != null) {
			access_str = access_str + "&" + option;
		}

		string url = _url + access_str;
		return url;
	}

	/// <summary>
	/// オープン
	/// </summary>
	/// <param name="_url">URL</param>
	/// <param name="_fullpath">フルパスはtrueにする
	/// false:プロトコルのないURLで、http://"IPアドレス"/___(URL)</param>
	/// <param name="_filepath">ローカルアセットパスならtrueにする</param>
	public void OpenURL(string _url, bool _fullpath = false, bool _filepath = false)
	{
		this.gameObject.SetActive(true);

		this.Init();

		// A null URL keeps the previous open_url and drops any registered close callback.
		if (_url != null) {
			this.open_url = _url;
		} else {
			//URLがNullが運ばれてきた場合は、closeCallbackがnullになってるはずなので、ここでサニタイジング
			closeCallback = null;
		}
		this.fullpath = _fullpath;
		this.filepath = _filepath;

		DorviTra.GetInstance().SetTapInvalid(true);
		m_Mask.SetActive(true);
		m_Frame.SetActive(true);

		UITweener twn = m_Frame.GetSafeComponent<UITweener>();

		EventDelegate callback	= new EventDelegate();
		callback.Set(this, "OpenWebGUIDelegate");
		// The final argument makes the callback one-shot, so it runs on only one tween finish.
		EventDelegate.Add(twn.onFinished, callback,true);

		// Playing, resetting and playing again restarts the tween from its beginning wherever it
		// currently is.
		twn.PlayForward();
		twn.ResetToBeginning();
		twn.PlayForward();
	}

	/// <summary>
	/// とりあえずオープン
	/// </summary>
	public void Open()
	{
		this.gameObject.SetActive(true);

		this.Init();
		// Reopens the last open_url without a close callback.
		this.OpenURL(null, false, false);
	}

	/// <summary>
	/// タイトルラベルセット
	/// </summary>
	public void SetTitle(string _str)
	{
		if (_str != null && _str != string.Empty) {
			if (m_Title.activeSelf == false) m_Title.SetActive(true);
			m_Title.GetSafeComponent<UILabel>().text = _str;
		} else {
			if (m_Title.activeSelf == true) m_Title.SetActive(false);
		}
	}

	/// <summary>
	/// WebViewを閉じた時に呼びたい関数を登録
	/// </summary>
	/// <param name="cb_"></param>
	public void SetCloseCallback(EventDelegate.Callback cb_)
	{
		closeCallback	= new EventDelegate();
		// Only the target and method name are stored, and the method is looked up by name when it
		// runs; a target that is not a MonoBehaviour becomes null.
		closeCallback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}
	
	/// <summary>
	/// クローズ
	/// </summary>
	public void Close()
	{
		//ウインドウが開いていない場合、CloseEndを起動しない
		if (this.isOpenWindow == false) {
			return;
		}

		//まだWebGUIのオープンコルーチンが終わっていなければ中断
		if (this.isOpenWebGUI == false) {
			// If the window opened but the coroutine has not yet created the web view, the
			// coroutine is stopped before WebGUI.Destroy.
			this.StopCoroutine("OpenWebGUI");
		}
		//WebGUIを削除
		WebGUI.Destroy();
		this.isOpenWebGUI = false;

		//Windowを閉じる
		UITweener twn	= m_Frame.GetSafeComponent<UITweener>();
		
		EventDelegate callback	= new EventDelegate();
		callback.Set(this,"CloseEnd");
		EventDelegate.Add(twn.onFinished, callback,true);
		
		// Same restart pattern as opening, run in reverse; CloseEnd fires once when it finishes.
		twn.PlayReverse();
		twn.ResetToBeginning();
		twn.PlayReverse();

		//ウインドウが開かれてるフラグ
		this.isOpenWindow = false;
	}

	/// <summary>
	/// Windowが閉じ切った時に呼ばれる
	/// </summary>
	public void CloseEnd()
	{
		// Deactivating the object also ends any coroutines still running on it and stops Update.
		m_Frame.SetActive(false);
		
		m_Mask.SetActive(false);

		this.gameObject.SetActive(false);
		DorviTra.GetInstance().SetTapInvalid(false);

		//WebViewを閉じた時の処理を呼ぶ
		if (closeCallback != null) {
			closeCallback.Execute();
		}
	}

	/// <summary>
	/// オープンウインドウアニメーション終了後、スタート
	/// </summary>
	void OpenWebGUIDelegate()
	{
		//OpenWebGUIが呼ばれたらウインドウは開いている
		this.isOpenWindow = true;

		// isOpenWindow is set before the coroutine starts, so Close can run while the URL is still
		// being resolved.
		this.StartCoroutine("OpenWebGUI");
	}

	/// <summary>
	/// WebGUIオープン
	/// </summary>
	IEnumerator OpenWebGUI()
	{
		//Footerウインドウで表示するページ
		string _url = string.Empty;

		//フルパスでのURLか否か
		if (this.fullpath == true) {
			_url = open_url;
		} else {
			//アセットバンドルのパスか否か
			if (this.filepath == false) {
				//サーバー情報がない場合は、Boot.ip_addrを使うようにしておく
				if (string.IsNullOrEmpty(Boot.base_url)) {
					// Without base_url the host comes from Boot.ip_addr; otherwise only the
					// scheme, host and port of base_url are kept, so open_url replaces any base
					// path.
					_url = "http://" + Boot.ip_addr + "/" + open_url;
				} else {
					Uri _uri = new Uri(Boot.base_url);
					_url = _uri.GetLeftPart(UriPartial.Authority) + "/" + open_url;
				}
			}
			//ローカルのパス
			else {
				// The web view always gets the persistent-data copy. If that file is missing, it
				// is first downloaded from StreamingAssets and written there, and a write failure
				// is only logged.
				_url = "file:" + Application.persistentDataPath+ "/"  + this.open_url;
				string file_path = Application.persistentDataPath+ "/"+ this.open_url;
				//存在を確認し、無いならStreaming Assetsから取ってくる
				if (File.Exists(file_path) == false) {
					string _src = Application.streamingAssetsPath + "/" + open_url;
					WWW www = new WWW(_src);
					yield return www;
					FileInfo file = new FileInfo(file_path);
					file.Directory.Create();
					try {
						//アセットバンドルは.bytesで保存(.bytesがないときはWWWでロード出来ない)
						File.WriteAllBytes(file_path, www.bytes);
					} catch (IOException e) {
						Debug.Log(e.Message);
					}
				}
			}
		}

		//使われるスクリーン座標を所得
		Rect _rect	= GetScreenRect(WebGUIRect);

		//まずキャッシュ消去
		WebGUI.removeURLCache();
		//タイムアウト設定
		WebGUI.setSelfTimeout(30.0f);

		//WebGUIを初期化
		WebGUI.Init(_url, _rect);
		// isOpenWebGUI is set only after the web view exists, so Update and SetScroll do not touch
		// it earlier.
		WebGUI.setScroll(this.enableScroll);

		//WebGUIが起動した状態にする
		this.isOpenWebGUI = true;
	}
	
	/// <summary>
	/// スクリーンRectを所得
	/// </summary>
	private Rect GetScreenRect(Rect _rect)
	{
		Rect	ret;
		int	nWindowWidth	= 640;
		int	nWindowHeight	= 1136;
		
		// For a 750x1334 screen, inv = 1334*1136/(750*640) ≈ 3.16, addx ≈ 2020 and scale ≈ 0.66.
		float inv = (float)(Screen.height * nWindowHeight) / (float)(Screen.width * nWindowWidth);
		
		float addx;
		if (inv > 1.0f) {
			addx = (nWindowWidth * inv);
		} else {
			addx = nWindowWidth;
		}
		// WebGUIRect is treated as centred: x is offset by 568 (half of 1136) and y by 320 (half
		// of 640), multiplied by scale, then moved to the screen centre.
		float scale = Screen.height / (float)addx;
		
		//Rectも中央基準になっているので、左下基準に
		ret = Rect.MinMaxRect(
			((_rect.xMin - nWindowHeight * 0.5f) * scale) + Screen.width * 0.5f,	//orgX
			((_rect.yMin - nWindowWidth * 0.5f ) * scale) + Screen.height * 0.5f, 	//orgY
			((_rect.xMax - nWindowHeight * 0.5f ) * scale) + Screen.width * 0.5f, 	//orgX2
			((_rect.yMax - nWindowWidth * 0.5f ) * scale) + Screen.height * 0.5f)   ;//orgY2
		return ret;
	}
}
