/*
 * Lets the user step a birth year, month and day up and down with buttons and shows the date in
 * three labels. Month and day are kept zero-based and shown plus one. Every step ends in
 * RenewBirthDayLabel, which first clamps the day to the month's length, including February 29 in
 * leap years, and then refreshes the labels. Decide and Cancel set m_isAgeSet and play the scale
 * tween in reverse, and OnFinishedScale hides the dialog once the scale reaches zero.
 */
using UnityEngine;

/// <summary>
/// 年月選択ダイアログ制御クラス.
/// </summary>
public class AgeCheckDialogCtrl : MonoBehaviour
{
	/// <summary>
	/// Last valid zero-based day for each zero-based month, one less than the month's length:
	/// January holds 30 for the 31st and February holds 27 for the 28th.
	/// </summary>
	private readonly int[] _dayRimit = new[] {30,27,30,29,30,29,30,30,29,30,29,30};

	// 年齢設定完了フラグ
	public bool	m_isAgeSet;

	// ダイアログのスケールアニメーション
	private TweenScale m_scale;

	// 生年月日リテラル
	private int			m_birthYear;				// BirthYearプロパティ経由で取得
	private int			m_birthMonth;				// BirthMonthプロパティ経由で取得
	/// <summary>
	/// Only year and month are exposed; the day has no public accessor.
	/// </summary>
	public  int			BirthYear	{ get{return m_birthYear;} }
	public  int			BirthMonth	{ get{return m_birthMonth;} }
	private int			m_birthDay;				// リテラル
			
	// 生年月日表示
	private UILabel		m_birthYearLabel;
	private UILabel		m_birthMonthLabel;
	private UILabel		m_birthDayLabel;


	/// <summary>
	/// Enable.
	/// </summary>
	private void OnEnable()
	{
		// 各種参照を取得
		if(m_scale == null)
			m_scale = transform.GetSafeComponent<TweenScale>();

		if(m_birthYearLabel == null)
			m_birthYearLabel = transform.SafeFind("BirthDayBase/YearBase/NumLabel").GetSafeComponent<UILabel>();

		if(m_birthMonthLabel == null)
			m_birthMonthLabel = transform.SafeFind("BirthDayBase/MonthBase/NumLabel").GetSafeComponent<UILabel>();

		if(m_birthDayLabel == null)
			m_birthDayLabel = transform.SafeFind("BirthDayBase/DayBase/NumLabel").GetSafeComponent<UILabel>();

		// パラメータ初期化
		m_isAgeSet 	= false;
		m_birthYear 	= 1980;	
		m_birthMonth 	= 0;
		m_birthDay 	= 0;
		RenewBirthDayLabel();

		// ダイアログ表示アニメ
		m_scale.PlayForward();
	}


	/// <summary>
	/// 日をその月の上限に収めます
	/// </summary>
	private void DayRimitCut()
	{
		// Keeps the day valid after a year or month change. A day index of 30 (the 31st) moved
		// into April is cut to 29 and shown as 30.
		int rimit = _dayRimit[m_birthMonth];
		if(IsLeapYearAddDay()) ++rimit;
		m_birthDay = Mathf.Clamp(m_birthDay, 0, rimit);
	}

	/// <summary>
	/// 生年月日ラベルを更新します
	/// </summary>
	private void RenewBirthDayLabel()
	{
		DayRimitCut();
		m_birthYearLabel.text 	= m_birthYear.ToString();
		m_birthMonthLabel.text 	= (m_birthMonth + 1).ToString();
		m_birthDayLabel.text 	= (m_birthDay + 1).ToString();
	}

	/// <summary>
	/// その年がうるう年なら１日加算で返す
	/// </summary>
	/// <returns>The leap year add day.</returns>
	private bool IsLeapYearAddDay()
	{
		if(m_birthMonth != 1){ return false; }	//2月以外の場合はすぐに返す
	
		// Leap year test: 2000 is divisible by 400 and passes, 1900 is divisible by 100 but not by
		// 400 and fails, and 1996 passes the second test.
		if(m_birthYear % 100 == 0 && m_birthYear % 400 == 0){ return true; }	//100倍数で400倍数の場合はうるう年＆1日加算
		
		if(m_birthYear % 100 != 0 && m_birthYear % 4 == 0){ return true; }	//100倍数ではないが4倍数の場合もうるう年＆１日加算
		
		return false;	//上記条件に当てはまらない場合はFalseを返す
	
	}

	/// <summary>
	/// ダイアログ破棄.
	/// </summary>
	private void dlgTerm()
	{
	}

	/// <summary>
	/// TweenScaleのFinishedをつなぐ
	/// </summary>
	public void OnFinishedScale() {

		// スケールが0の場合解放する
		if( transform.localScale == Vector3.zero ) {

			// Runs only when the tween ends with the dialog collapsed to zero scale; an animation
			// that ends at any other scale leaves the dialog up.
			dlgTerm();

			m_scale.enabled = false;
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 決定ボタン押下
	/// </summary>
	public void OnClickBtnDecide() {

		m_isAgeSet = true;
		m_scale.PlayReverse();
	}

	/// <summary>
	/// キャンセルボタン押下
	/// </summary>
	public void OnClickBtnCancel() {

		m_isAgeSet = false;
		m_scale.PlayReverse();
	}

	/// <summary>
	/// +年
	/// </summary>
	public void OnClickUpYear() {

		// Years stop at 1900 and 2015 instead of wrapping.
		m_birthYear = UnityEngine.Mathf.Clamp((m_birthYear + 1), 1900, 2015);
		RenewBirthDayLabel();
	}

	/// <summary>
	/// -年
	/// </summary>
	public void OnClickDownYear() {

		m_birthYear = UnityEngine.Mathf.Clamp((m_birthYear - 1), 1900, 2015);

		RenewBirthDayLabel();
	}

	/// <summary>
	/// +月
	/// </summary>
	public void OnClickUpMonth() {

		// Months wrap both ways: December (11) steps up to January (0), and OnClickDownMonth takes
		// January back to December.
		m_birthMonth = (m_birthMonth + 1) % 12;
		RenewBirthDayLabel();
	}

	/// <summary>
	/// -月
	/// </summary>
	public void OnClickDownMonth() {

		m_birthMonth = (m_birthMonth - 1 >= 0) ? (m_birthMonth - 1) : 11;	//月が0であれば格納値を+11して現在値が12月になるようにする
		
		RenewBirthDayLabel();
	}

	/// <summary>
	/// +日
	/// </summary>
	public void OnClickUpDay() {

		int rimit = _dayRimit[m_birthMonth];
		if(IsLeapYearAddDay()) ++rimit;

		// Wraps past the month's last day. In January the limit is 30, so day index 30 steps to 31
		// % 31 = 0, the 1st.
		m_birthDay = (m_birthDay + 1) % (rimit+1);
		RenewBirthDayLabel();
	}

	/// <summary>
	/// -日
	/// </summary>
	public void OnClickDownDay() {

		int rimit = _dayRimit[m_birthMonth];
		if(IsLeapYearAddDay()) ++rimit;
		
		m_birthDay = (m_birthDay - 1 >= 0) ? (m_birthDay - 1) : rimit;	//日が0であれば月末日になるようにする

		RenewBirthDayLabel();
	}
}
