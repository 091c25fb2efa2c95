using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 年月確認ダイアログ制御クラス.
/// </summary>
public class AgeCheckInfoDialogCtrl : MonoBehaviour
{
	/// <summary>
	/// ダイアログの結果
	/// </summary>
	public enum RESULT {
		/// <summary>
		/// NONE also serves as the guard against a second tap; any other value blocks both buttons
		/// until Begin runs again.
		/// </summary>
		NONE,		// 結果未確定
		OK,			// はい
		CANCEL,		// いいえ
	}


	// ダイアログの結果
	public RESULT	result;

	// ダイアログのスケールアニメーション
	private TweenScale m_scale;

	/// <summary>
	/// ダイアログ開始
	/// </summary>
	/// <param name="year_">年.</param>
	/// <param name="month_">月(0始まり).</param>
	public void Begin( int year_, int month_ ){

		// 各種参照を取得
		if(m_scale == null)
			m_scale = transform.GetSafeComponent<TweenScale>();
		
		// 年月メッセージを更新
		transform.SafeFind("MsgBg/InfoBack/InfoLabel").GetSafeComponent<UILabel>().text = year_.ToString() + "年　" + (month_ + 1).ToString() + "月";

		// 結果表示用
		result = RESULT.NONE;

		// ダイアログ表示
		gameObject.SetActive(true);

		// ダイアログ表示アニメ
		EventDelegate.Remove(m_scale.onFinished, OnFinishedClose);
		// Removes a close handler left from the last close, so it does not hide the dialog when
		// the opening tween ends.
		m_scale.PlayForward();

	}

	/// <summary>
	/// TweenScaleのFinishedをつなぐ
	/// </summary>
	public void OnFinishedScale() {
	}

	/// <summary>
	/// 決定ボタン押下
	/// </summary>
	public void OnClickDecide() {

		if( result != RESULT.NONE )
			return;

		result = RESULT.OK;

		EventDelegate.Add(m_scale.onFinished, OnFinishedClose);
		m_scale.PlayReverse();
	}

	/// <summary>
	/// キャンセルボタン押下
	/// </summary>
	public void OnClickCancel() {

		if( result != RESULT.NONE )
			return;

		result = RESULT.CANCEL;

		EventDelegate.Add(m_scale.onFinished, OnFinishedClose);
		m_scale.PlayReverse();
	}
	
	/// <summary>
	/// スケールアニメ終了
	/// </summary>
	public void OnFinishedClose() {
		
		// ダイアログを閉じる
		gameObject.SetActive(false);
	}

}
