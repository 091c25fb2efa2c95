/*
 * Shows a shared modal dialog with one or two buttons. LoadCallBack builds a dictionary of presets
 * keyed by type. Open clones the named preset, finds the window's labels under the current scene's
 * UI root, fades the window in and shows the buttons for its mode. OnClickBtn1 and OnClickBtn2
 * record the choice in a static field, hide the window and run the stored callback. After button
 * 1, a dialog of type CmnWinErr quits the application.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dorbetor;
 
public class CommonWindow : MonoSingleton<CommonWindow> {

	public delegate void CallBack();
	public enum MODE {
		NO,
		BTN1,
		BTN2,

		MAX,
	}
	public enum DECIDE {
		NO,
		BTN1,
		BTN2,

		MAX,
	}

	public class ReceiveData {
		public string mode;
		public string type;
		public string head_str;
		public string body_str;
		public string btn1_str;
		public string btn2_str;
	}
	public class Data {
		/// <summary>
		/// These defaults form the fallback error dialog. Its type, CmnWinErr, makes button 1 quit
		/// the application.
		/// </summary>
		public Data() {
			mode = MODE.BTN1;
			type = "CmnWinErr";
			headStr = "ネットワークエラー";
			bodyStr = "データが取得できません[br]アプリケーションを終了します";
			btn1Str = "はい";
			btn2Str = string.Empty;
		}
		public MODE mode;
		public string type;
		public string headStr;
		public string bodyStr;
		public string btn1Str;
		public string btn2Str;
		public Data Clone() {
			// A shallow copy is enough because every field is an enum or an immutable string.
			// Edits through SetHeadStr or SetBodyStr change only the clone, never the dictionary
			// entry.
			return (Data)this.MemberwiseClone();
		}
	}

	private GameObject m_goWindow;
	private UILabel m_head;
	private UILabel m_body;
	private UILabel m_btn;
	private UILabel m_btn1;
	private UILabel m_btn2;
	/// <summary>
	/// Static and reset to NO on each Open, so GetDecide reports the last button pressed since
	/// then.
	/// </summary>
	private static DECIDE m_decide;
	private CallBack m_btn1CallBack;
	private CallBack m_btn2CallBack;
	private Data m_data = new Data();
	
	private TweenAlpha m_anim;

	/// <summary>
	/// Stays null until LoadCallBack runs. Until then, Open logs an error and reuses m_data.
	/// </summary>
	private Dictionary<string, Data> m_dataDict = null;

	void Awake() {
		Dorbetor.Scene.DontDestroyOnLoad( gameObject );
	}

	public void Load() {
		if( m_dataDict == null ) {
		}
	}

	public bool isActive()
	{
		// This only checks that a root named "UI Root (2D)" exists, not that the window is open.
		// GetActive checks the window itself.
		return GameObject.Find("UI Root (2D)") != null;
	}

	public void LoadCallBack(List<ReceiveData> _res) {
		// Each call replaces the whole dictionary. A type repeated within one list makes
		// Dictionary.Add throw.
		m_dataDict = new Dictionary<string, Data>();
		for(int i=0; i<_res.Count; i++) {
			Data data = new Data();
			data.type = _res[i].type;
			data.mode = MODE.MAX;
			// The mode text is compared case-sensitively with the enum names, so "BTN2" gives
			// MODE.BTN2. Text that matches nothing leaves MAX, and Open then logs a mode error
			// without changing which buttons are visible.
			for(MODE mode=MODE.NO; (int)mode<(int)MODE.MAX; ++mode) {
				if( _res[i].mode.CompareTo(mode.ToString()) == 0 ) {
					data.mode = mode;
					break;
				}
			}
			if( data.mode == MODE.MAX ) {
				Log.e("Can't find mode. " + _res[i].mode);
			}
			
			data.headStr = _res[i].head_str;
			// body_str must not be null, because Replace on null throws.
			data.bodyStr = _res[i].body_str.Replace("[br]", "\n");
			data.btn1Str = _res[i].btn1_str;
			data.btn2Str = _res[i].btn2_str;
			
			m_dataDict.Add(data.type, data);
			
			Log.i("Add Common window :" + data.type);
		}
		Log.i("CommonWindow dictionary Loaded.");
	}

	public DECIDE GetDecide {
		get{ return m_decide; }
	}

	public bool GetActive() {
		if( m_goWindow == null ) {
			return false;
		}
		return m_goWindow.activeSelf;
	}

	public void Open( string _name, CallBack _btn1CallBack=null, CallBack _btn2CallBack=null ) {
		if( this == null )
		{
			return;
		}


		// Opening over an open window first presses button 1. That runs its callback, and quits if
		// it is CmnWinErr, before the new dialog takes its place.
		if( GetActive() ) {
			OnClickBtn1();
			Log.i("CommonWindow is active. Force OnClick Btn1");
		}
		// The labels are looked up again on each Open, because the UI root may belong to a newly
		// loaded scene.
		GetGameObject();

		if( m_dataDict == null ) {
			Log.e("Common window setting is not loaded.");
		} else if( ! m_dataDict.ContainsKey(_name) ) {
			Log.e("Can't find common window type.: " + _name);
		} else {
			// If the lookup fails, m_data keeps the last preset shown, which at first is the
			// default error preset.
			m_data = m_dataDict[_name].Clone();
		}

		if (m_anim){
			Destroy(m_anim);
			m_anim = null;
		}

		SetTweenAlpha(m_goWindow, ref m_anim, 0f, 1f, 0.3f);

		SetHeadStr( m_data.headStr );
		SetBodyStr( m_data.bodyStr );

		// m_btn is the centre button, m_btn1 the right and m_btn2 the left. Only the buttons that
		// match the mode are shown.
		m_btn.text = m_data.btn1Str;
		m_btn1.text = m_data.btn1Str;
		m_btn2.text = m_data.btn2Str;

		switch( m_data.mode ) {
		case MODE.BTN1:
			m_btn.transform.parent.gameObject.SetActive( true );
			m_btn1.transform.parent.gameObject.SetActive( false );
			m_btn2.transform.parent.gameObject.SetActive( false );
			break;
		case MODE.BTN2:
			m_btn.transform.parent.gameObject.SetActive( false );
			m_btn1.transform.parent.gameObject.SetActive( true );
			m_btn2.transform.parent.gameObject.SetActive( true );
			break;
		default:
			Log.e("CommonWindow mode error. " + m_data.mode);
			break;
		}

		m_btn1CallBack = _btn1CallBack;
		m_btn2CallBack = _btn2CallBack;

		// Cleared so that callers polling GetDecide do not see the previous dialog's result.
		m_decide = DECIDE.NO;
		m_goWindow.SetActive( true );
	}

	public void SetHeadStr( string _str ) {
		m_data.headStr = _str;
		m_head.text = m_data.headStr;
	}

	public string GetHeadStr() {
		return m_data.headStr;
	}

	public void SetBodyStr( string _str ) {
		m_data.bodyStr = _str.Replace("[br]", "\n");
		m_body.text = m_data.bodyStr;
	}

	public string GetBodyStr() {
		return m_data.bodyStr;
	}

	public void SetBtn1CallBack(CallBack _callBack) {
		m_btn1CallBack = _callBack;
	}

	public void SetBtn2CallBack(CallBack _callBack) {
		m_btn2CallBack = _callBack;
	}

	public void OnClickBtn1() {
		m_decide = DECIDE.BTN1;
		
		Base.SafeDestroy( ref m_anim );

		m_goWindow.SetActive( false );

		// The callback runs after the window is hidden, so it may call Open again.
		if( m_btn1CallBack != null ) {
			m_btn1CallBack();
		}

		Log.i("Cw OnClick Btn1");

		// This check runs after the callback. If the callback opened another dialog, the type
		// tested is the new one's.
		if( m_data.type.CompareTo("CmnWinErr") == 0 ) {
			Log.e("CommonWindow error.");
			Application.Quit();
		}
	}

	public void OnClickBtn2() {
		m_decide = DECIDE.BTN2;

		Base.SafeDestroy( ref m_anim );

		m_goWindow.SetActive( false );

		if( m_btn2CallBack != null ) {
			m_btn2CallBack();
		}

		Log.i("Cw OnClick Btn2");
	}

	private void GetGameObject()
	{
		GameObject UIRoot = GameObject.Find("UI Root (2D)");
		if( UIRoot == null ){
			UIRoot = GameObject.Find("UI Root");
		}
		Transform Root = UIRoot.transform;

		Transform tr;
		tr = Utility.FindChild( Root, "MenuCommonWindow" );
		m_goWindow = tr.gameObject;
		Transform tBtnCenter = tr.SafeFind("BtnCenter").transform;
		Transform tBtnRight = tr.SafeFind("BtnRight").transform;
		Transform tBtnLeft = tr.SafeFind("BtnLeft").transform;

		Transform goChild = null;
		goChild = tr.SafeFind( "HeadStr" );
		m_head = goChild.GetSafeComponent<UILabel>();

		goChild = tr.SafeFind( "BodyStr" );
		m_body = goChild.GetSafeComponent<UILabel>();

		goChild = tBtnCenter.SafeFind( "BtnCenterStr" );
		m_btn = goChild.GetSafeComponent<UILabel>();

		goChild = tBtnRight.SafeFind( "BtnRightStr" );
		m_btn1 = goChild.GetSafeComponent<UILabel>();

		goChild = tBtnLeft.SafeFind( "BtnLeftStr" );
		m_btn2 = goChild.GetSafeComponent<UILabel>();
	}

	void SetTweenAlpha(GameObject _go, ref TweenAlpha _anim, float _from, float _to, float _dur = 0.5f)
	{
		// Removes any running tween first, so only one TweenAlpha fades the window at a time.
		Base.SafeDestroy( ref _anim );
		_anim = _go.AddComponent<TweenAlpha>();
		_anim.from = _from;
		_anim.to = _to;
		_anim.method = UITweener.Method.EaseOut;
		_anim.duration = _dur;
	}
}
