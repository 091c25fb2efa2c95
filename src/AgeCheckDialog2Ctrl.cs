/*
 * Shows a birth year and month picker built from two NGUI scroll lists, and records the choice in
 * birthYear and birthMonth, with isAgeSet telling whether it was confirmed. OnEnable clones a
 * hidden frame template into one cell per year and per month, scrolls both panels to the default
 * 1980 and January, and plays the open tween. When a scroll view stops, its clip offset is turned
 * back into a year or month index. Decide or Cancel plays the tween in reverse with
 * OnFinishedClose attached, and that handler destroys the cells and hides the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 年月選択ダイアログ制御クラス.
/// </summary>
public class AgeCheckDialog2Ctrl : MonoBehaviour
{
	// セルサイズ定数
	private const float CELL_H = 43.0f;

	// 年齢設定完了フラグ
	public bool	isAgeSet;

	// 生年
	public int	birthYear;

	// 生月
	public int	birthMonth;

	// ダイアログのスケールアニメーション
	private TweenScale m_scale;

	// 年選択Panel
	private UIPanel	m_yearPanel;

	// 年選択ScrolView
	private UIScrollView m_yearScrollView;

	// 年リストのセル作成用フレーム
	private GameObject m_yearFrameBase;

	// 月選択Panel
	private UIPanel m_monthPanel;

	// 月選択ScrolView
	private UIScrollView m_monthScrollView;

	// 月リストのセル作成用フレーム
	private GameObject m_monthFrameBase;

	// セル表示用リスト
	private List<GameObject> m_cellList;


	// ボタン操作フラグ(連打による不正操作防止
	private bool m_isBtnCancel;


	/// <summary>
	/// Enable.
	/// </summary>
	public void OnEnable()
	{
		// ダイアログ表示
		gameObject.SetActive(true);

		// 各種参照を取得
		if(m_scale == null)
			m_scale = transform.GetSafeComponent<TweenScale>();

		// Looked up only on the first enable because m_yearPanel stays set afterwards, so the stop
		// callbacks are also assigned just once.
		if(m_yearPanel == null) {
			m_yearPanel 		= transform.SafeFind("BirthDayBase/YearPanel").GetSafeComponent<UIPanel>();
			m_yearScrollView	= m_yearPanel.transform.GetSafeComponent<UIScrollView>();
			m_yearScrollView.onStoppedMoving = OnStoppedMovingYear;
			m_yearFrameBase		= m_yearPanel.transform.SafeFind("FrameBase").gameObject;

			m_monthPanel 		= transform.SafeFind("BirthDayBase/MonthPanel").GetSafeComponent<UIPanel>();
			m_monthScrollView	= m_monthPanel.transform.GetSafeComponent<UIScrollView>();
			m_monthScrollView.onStoppedMoving = OnStoppedMovingMonth;
			m_monthFrameBase	= m_monthPanel.transform.SafeFind("FrameBase").gameObject;
			
		}
		// パラメータ初期化
		isAgeSet 	= false;
		birthYear 	= 1980;	
		// Months are zero-based: 0 is January, which is the cell labelled 1月.
		birthMonth 	= 0;

		// 年設定セル追加
		System.DateTime today = System.DateTime.Today;
		int	endYear = today.Year - 1;			// 結果が0のとき前年を含まないように1引く
		m_cellList = new List<GameObject>();
		// One cell per year from 1900 through endYear, placed 43 units apart going down. In the
		// year 2024, endYear is 2023, which gives 124 cells, and cell i sits at y = -43 * i.
		for(int i = 0; i <= endYear - 1900; ++i) {

			GameObject newCell = (GameObject)GameObject.Instantiate(m_yearFrameBase);
			newCell.transform.parent 			= m_yearPanel.transform;
			newCell.transform.localScale 		= Vector3.one;
			newCell.transform.localPosition 	= new Vector3( 0, 0 - (float)i * CELL_H );
			newCell.transform.name 				= (1900 + i).ToString(); 
			newCell.transform.GetSafeComponent<UILabel>().text = newCell.transform.name + "年";
			newCell.SetActive(true);
			m_cellList.Add(newCell);
		}

		// 月設定セル追加
		for(int i=0; i<12; ++i) {

			GameObject newCell = (GameObject)GameObject.Instantiate(m_monthFrameBase);
			newCell.transform.parent 			= m_monthPanel.transform;
			newCell.transform.localScale 		= Vector3.one;
			newCell.transform.localPosition 	= new Vector3( 0, 0 - (float)i * CELL_H );
			newCell.transform.name 				= (i + 1).ToString();
			newCell.transform.GetSafeComponent<UILabel>().text = newCell.transform.name + "月";
			newCell.SetActive(true);
			m_cellList.Add(newCell);
		}

		// スクロール位置を設定
		{
			int offset = birthYear - 1900;
			// Panel position and clip offset move by the same amount in opposite directions, so
			// the clip window stays in place on screen while its contents show cell offset. For
			// 1980, offset is 80, position y is 78 + 3440 = 3518 and clip offset y is -3440.
			m_yearPanel.transform.localPosition = new Vector3 	( -72.5f,  78.0f + (float)offset * CELL_H, 0 );
			m_yearPanel.clipOffset				= new Vector2 	( 0, 				- (float)offset * CELL_H );
		}
		{
			m_monthPanel.transform.localPosition = new Vector3 	( 52.0f,  78.0f + (float)birthMonth * CELL_H, 0 );
			m_monthPanel.clipOffset				 = new Vector2 	( 0, 				 - (float)birthMonth * CELL_H );
		}

		// ダイアログ表示アニメ
		EventDelegate.Remove(m_scale.onFinished, OnFinishedClose);
		m_scale.PlayForward();

	}

	/// <summary>
	/// Years the scroll view callback.
	/// </summary>
	public void OnStoppedMovingYear ()
	{
		// Turns the clip offset back into a cell index: -3440 divided by 43 is -80, so the index
		// is 80 and the year 1980. The int cast truncates, so -3460 gives 80.47 and still picks
		// 1980, the cell above.
		float a = Mathf.Round( m_yearPanel.clipOffset.y );
		int offset = (int)Mathf.Abs( a / CELL_H );
		birthYear = 1900 + offset;
	}

	/// <summary>
	/// Months the scroll view callback.
	/// </summary>
	public void OnStoppedMovingMonth ()
	{
		float a = Mathf.Round( m_monthPanel.clipOffset.y );
		int offset = (int)Mathf.Abs( a / CELL_H );
		// Same conversion as for years, but the index is the zero-based month itself.
		birthMonth = offset;
	}

	/// <summary>
	/// ダイアログ破棄.
	/// </summary>
	private void dlgTerm()
	{
		// セル破棄
		foreach(GameObject cell in m_cellList) {
			// Year and month cells share this one list, so this loop removes every cell created in
			// OnEnable.
			Destroy(cell);
		}
		m_cellList.Clear();
	}

	/// <summary>
	/// TweenScaleのFinishedをつなぐ
	/// </summary>
	public void OnFinishedScale() {
	}

	/// <summary>
	/// 決定ボタン押下
	/// </summary>
	public void OnClickBtnDecide() {
		// m_isBtnCancel blocks repeated taps on either button until OnFinishedClose clears it
		// after the close animation.
		if( m_isBtnCancel )
			return;

		isAgeSet = true;

		// The close handler is attached only here, so only a reverse play started by a button
		// closes the dialog.
		EventDelegate.Add(m_scale.onFinished, OnFinishedClose);
		m_scale.PlayReverse();
		m_isBtnCancel = true;

	}

	/// <summary>
	/// キャンセルボタン押下
	/// </summary>
	public void OnClickBtnCancel() {
		if( m_isBtnCancel )
			return;

		isAgeSet = false;

		EventDelegate.Add(m_scale.onFinished, OnFinishedClose);
		m_scale.PlayReverse();
		m_isBtnCancel = true;
	}

	/// <summary>
	/// 解放アニメ終了時の処理と、ダイアログを閉じる
	/// </summary>
	private void OnFinishedClose() {
		
		dlgTerm();
		m_scale.enabled = false;
		gameObject.SetActive(false);
		m_isBtnCancel = false;
	}
}
