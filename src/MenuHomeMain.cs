/*
 * Drives the home menu's show and hide animation and its badges. Awake finds the widgets once
 * through Setting and sets the badge state. SetEnd sets m_isDecide, which makes the Press handlers
 * return early, and fades the menu out. When the fade ends, EventSetActiveFalse clears the flag,
 * rewinds the tweeners and deactivates the object. OnEnable resets the selected mode to NO, which
 * is what GetSelectedMode reports.
 */
using UnityEngine;

/// <summary>
/// Menu_Home を処理するクラス.
/// </summary>
public class MenuHomeMain : MenuBase
{
	/// <summary>
	/// アクティブ状態のtweener
	/// </summary>
	public UITweener[] ActiveTweeners;

	//==================================================
	// private
	//==================================================
	TweenAlpha	m_homeAnim;

	// Badge
	UILabel						m_badgeMailLabel;
	UILabel						m_badgePresentLabel;
	UILabel						m_badgeBingoLabel;
	Transform					m_bingoButton;

	// Info
	int							m_infoCount;
	UITweener[]					m_infoAnim;
	UILabel						m_infoLabel;
	
	// 操作側の汎用パラメータ（モード情報）
	MenuController.MODE			m_selectMode;

	/// <summary>
	/// 終了処理.
	/// </summary>
	public void SetEnd()
	{
		m_isDecide = true;
		SetEndAnim();
	}

	/// <summary>
	/// メニューの出現アニメ.
	/// </summary>
	void SetBeginAnim()
	{
		SetTweenAlpha( gameObject, ref m_homeAnim, 0.0f, 1.0f, 0.2f, UITweener.Method.EaseIn );

		foreach( UITweener t in ActiveTweeners ) {
			t.Play(true);
			// The first Play sets the tween direction, so ResetToBeginning rewinds to that
			// direction's start before the second Play runs it from there.
			t.ResetToBeginning();
			t.Play(true);
		}

	}

	/// <summary>
	/// メニューの消去アニメ.
	/// </summary>
	void SetEndAnim()
	{
		foreach( UITweener t in ActiveTweeners ) {
			t.Play(false);
			// The same sequence with false rewinds the tweeners to their finished state and then
			// plays them backwards.
			t.ResetToBeginning();
			t.Play(false);
		}

		SetTweenAlpha( gameObject, ref m_homeAnim, 1.0f, 0.0f, 0.2f, UITweener.Method.EaseIn );
		EventDelegate ev = new EventDelegate();
		ev.Set( this, "EventSetActiveFalse" );
		// The handler is added as one-shot, so it is removed after it fires once.
		EventDelegate.Add( m_homeAnim.onFinished, ev ,true );
	}
	
	/// <summary>
	/// EventSetActive - アニメ完了時の処理
	/// </summary>
	public void EventSetActiveFalse()
	{
		Dorbetor.Log.d( this.name + ": Set Active false." );
		m_isDecide = false;
		// SetBeginAnim runs before deactivation, so the tweeners are rewound to their start while
		// the object is still active.
		SetBeginAnim();
		this.gameObject.SetActive( false );
	}

	/// <summary>
	/// OnEnable - 呼出し時
	/// </summary>
	void OnEnable()
	{
		// 各種情報の取得
		m_selectMode = MenuController.MODE.NO;

		// PlayerHome情報がない場合（初期化失敗?）
		if (Singleton<UserStatus>.GetInstance().playerHome == null) {
			return;
		}

	}

	/// <summary>
	/// Awake - 起動時
	/// </summary>
	void Awake ()
	{
		// 各パーツ取得
		Setting();

		// バッヂ
		CheckBadge();

		// ビンゴカウンター
		if( m_bingoButton != null ) {
			m_bingoButton.GetSafeComponent<BingoButtonCtrl>().CheckShow();
		}
	}

	void Setting()
	{
		// Awake and CheckBadge both call Setting, so this guard makes only the first call, made
		// while no label is cached, do the lookups.
		if( m_badgeMailLabel == null ){
			Transform widgetsParent = transform.SafeFind("RightAnchor/BoxBtnBase");
			m_badgeMailLabel = widgetsParent.SafeFind("BtnMail/Badge/Label").GetSafeComponent<UILabel>();
			m_badgePresentLabel = widgetsParent.SafeFind("BtnPresent/Badge/Label").GetSafeComponent<UILabel>();

			// Find is used rather than SafeFind because the bingo button may be absent. Its badge
			// label and the bingo counter in Awake are used only when it exists.
			m_bingoButton = widgetsParent.Find("BtnBingo");
			if( m_bingoButton != null ) {
				m_badgeBingoLabel = widgetsParent.SafeFind("BtnBingo/Badge/Label").GetSafeComponent<UILabel>();
			}

			UITexture Bg = widgetsParent.SafeFind("Bg").GetSafeComponent<UITexture>();
			new TextureAssetCallBack( ref Bg, "my_base_button", null );
		}
	}

	/// <summary>
	/// バッジ状態取得
	/// </summary>
	public void CheckBadge()
	{
		// Initialize
		Setting();

		// メール関係
		m_badgeMailLabel.parent.gameObject.SetActive(false);

		// プレゼント
		m_badgePresentLabel.parent.gameObject.SetActive(false);
		// The present badge starts hidden and is shown only when presentBoxListNum is above zero.
		if (Singleton<UserStatus>.GetInstance().presentBoxListNum > 0) {
			m_badgePresentLabel.parent.gameObject.SetActive(true);
		}

	}

	/// <summary>
	/// Start - 安定状態
	/// </summary>
	void Start ()
	{
		m_isDecide = false;
	}
	
	/// <summary>
	/// Update - 描画直前
	/// </summary>
	void Update ()
	{
	}
	
	// 情報アナウンスの切替え
	public void ChangeNextInfomation()
	{
		m_infoCount++;
	}

	/// <summary>
	/// 選択された移動先の取得.
	/// </summary>
	public MenuController.MODE GetSelectedMode()
	{
		return m_selectMode;
	}

	/// <summary>
	/// サブメニューリストを開く.
	/// </summary>
	public void PressOpenSubMenuList()
	{
		// m_isDecide is true from SetEnd until the fade finishes, which blocks this input.
		if( m_isDecide == true ) return;
	}

	/// <summary>
	/// サブメニューリストを閉じる.
	/// </summary>
	public void PressCloseSubMenuList()
	{
	}

	/// <summary>
	/// サウンド設定を開く.
	/// </summary>
	public void PressOpenSubMenuSoundSetting()
	{
		if( m_isDecide == true ) return;
	}
	
	/// <summary>
	/// サウンド設定を閉じる
	/// </summary>
	public void PressCloseSubMenuSoundSetting()
	{
	}

}
