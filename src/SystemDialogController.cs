//-----------------------------------------
// 汎用ダイアログ
//-----------------------------------------

using UnityEngine;
using System.Collections;

public class SystemDialogController : MonoBehaviour
{
	public delegate void CallBack();

	static private SystemDialogController m_instance;
	static public SystemDialogController GetInstance()
	{
		// On first use, the first controller found in the scene is kept, and its root survives
		// scene loads. GetInstance returns null if none exists.
		if( m_instance == null ) {
			System.Type type = typeof(SystemDialogController);
			m_instance = (SystemDialogController)GameObject.FindObjectOfType( type );
			if( m_instance != null )
				GameObject.DontDestroyOnLoad( m_instance.transform.root.gameObject );
		}
		
		return m_instance;
	}
	
	protected bool CheckInstance()
	{
		if( this == GetInstance() ) {
			return true;
		}
		
		// Any controller other than the kept instance destroys its own object.
		Destroy( this.gameObject );
		return false;
	}

	public SystemDialogBase	m_DialogCtrl;
	public UILabel			m_DialogTitleLabel;
	public UILabel			m_DialogMsgLabel;
	public GameObject		m_DecideBtn;			// 決定ボタン
	public UILabel			m_DecideBtnLabel;
	public GameObject		m_Decide1Btn;			// 決定ボタン
	public UILabel			m_Decide1BtnLabel;
	public GameObject		m_Decide2Btn;			// 決定ボタン
	public UILabel			m_Decide2BtnLabel;

	
	// コールバック用
	CallBack	m_btn1CallBack;
	CallBack	m_btn2CallBack;
	
	// Region Function.
	/// 初期化時処理.
	void Awake() {
		if( !CheckInstance() ) {
			return;
		}

		m_bActiveDialog = false;
		// The whole dialog root starts hidden until Open.
		this.transform.root.gameObject.SetActive( false );

	}

	/// <summary>
	/// ダイアログをオープン
	/// </summary>
	/// <param name="_title">ダイアログのタイトル</param>
	/// <param name="_msg">ダイアログの表示文.</param>
	public void Open(string _title = "", string _msg = "") 
	{
		m_bActiveDialog = true;
		this.transform.root.gameObject.SetActive( true );
		// The base calls CloseDialogDelegate after its closing tween finishes.
		m_DialogCtrl.Open( CloseDialogDelegate );
		
		// タイトルセット
		m_DialogTitleLabel.text = _title;
		
		// MsgをLabelへ流し込む
		m_DialogMsgLabel.text = _msg.Replace("\\n","\n").Replace("[CR]","\n").Replace("[cr]","\n").Replace("[BR]","\n").Replace("[br]","\n");

		// コールバックはリセットしておく。
		m_btn1CallBack = null;
		// Open clears both callbacks, so SetBtn must be called after Open or its callbacks are
		// lost.
		m_btn2CallBack = null;

	}


	/// <summary>
	/// Keeps the current title, message, buttons and callbacks.
	/// </summary>
	public void ReOpen()
	{
		m_bActiveDialog = true;
		this.transform.root.gameObject.SetActive( true );
		m_DialogCtrl.Open( CloseDialogDelegate );
	}


	/// <summary>
	/// ダイアログをクローズ
	/// </summary>
	public void CancelClose() 
	{
		// Hides at once, with no tween and no button callbacks.
		this.transform.root.gameObject.SetActive( false );
		m_bActiveDialog = false;
	}


	//-----------------------
	//　ボタンをセットする
	//------------------------
	
	public void SetBtn(string _btn1Name = null, CallBack _btn1CallBack = null, string _btn2Name = null, CallBack _btn2CallBack = null)
	{
		// コールバックを設定しておく。
		m_btn1CallBack = _btn1CallBack;
		m_btn2CallBack = _btn2CallBack;

		// ボタン情報更新
		if ( _btn2Name != null) {
			// ２個セット
			m_DecideBtn.SetActive( false );
			// A second name selects the two-button layout. Only a first name shows the single
			// button, and no names hide all three buttons.
			m_Decide1Btn.SetActive( true );
			m_Decide1BtnLabel.text = _btn1Name;
			m_Decide2Btn.SetActive( true );
			m_Decide2BtnLabel.text = _btn2Name;
		} else if (_btn1Name != null) {
			// 1個セット
			m_DecideBtn.SetActive( true );
			m_DecideBtnLabel.text = _btn1Name;
			m_Decide1Btn.SetActive( false );
			m_Decide2Btn.SetActive( false );
		} else {
			// 全部リセット
			m_DecideBtn.SetActive( false );
			m_Decide1Btn.SetActive( false );
			m_Decide2Btn.SetActive( false );
		}
	}



	// --------------------
	// 閉じるデリゲート
	// --------------------
	public void CloseDialogDelegate() 
	{
		this.transform.root.gameObject.SetActive( false );
		// The name comes from the parent of the tween that triggered Close.
		string btnName = m_DialogCtrl.GetClickBtnName();
		switch(btnName) {
			// DecideBtn, Decide1Btn and CloseBtn run the first callback, Decide2Btn runs the
			// second, and any other name runs none.
			case "DecideBtn":
			case "Decide1Btn":
			case "CloseBtn":
				if( m_btn1CallBack != null )
					m_btn1CallBack();
				break;
			case "Decide2Btn":
				if( m_btn2CallBack != null )
					m_btn2CallBack();
				break;
			default:
				break;
		}
		
		// Cleared after the callbacks, which ends any WaitForActive wait.
		m_bActiveDialog = false;
	}
	
	
	
	
	public YieldInstruction WaitForActive(MonoBehaviour mb)
	{
		// The coroutine runs on mb. Yielding the result waits until IsActiveDialog turns false.
		return mb.StartCoroutine(CheckIsActive());
	}
	
	IEnumerator CheckIsActive() {
		while (IsActiveDialog()) {
			yield return null;
		}
	}
	
	// ダイアログ操作中か？
	bool	m_bActiveDialog = false;	// ダイアログ操作中か？
	/// <summary>
	/// True from Open or ReOpen until CloseDialogDelegate or CancelClose.
	/// </summary>
	public bool IsActiveDialog() {		// ダイアログ操作中か？
		return m_bActiveDialog;
	}

}
