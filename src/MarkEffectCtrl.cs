/*
 * Shows a stamp mark either at once or after a delay. Begin finds the stamp child and, when delay_
 * is nonzero, runs the attached TweenParam for that many seconds; OnFinishedWait then shows the
 * stamp.
 */
using UnityEngine;

public class MarkEffectCtrl : MonoBehaviour
{
	//----------
	// private

	// スタンプ押すまで待ち用
	private TweenParam m_tweenWait;

	//スタンプ情報
	private Transform m_stamp;		// >_<

	// Use this for initialization
	public void Begin(EventDelegate.Callback cb_ = null, float delay_ = 0f)
	{

		m_stamp = transform.SafeFind("stamp");
		//デリゲートを貰えば設定しておいて(強制的に上書きするようにしておきましょそうしましょ)
		if (cb_ != null) {
			TweenScale tw = m_stamp.SafeFind("parts1").GetSafeComponent<TweenScale>();
			// Set replaces any earlier callbacks on the parts1 scale tween's finish list.
			EventDelegate.Set(tw.onFinished, cb_);
		}

		// ディレイが0の時

		if (delay_ == 0) {
			// アタッチスタンプを表示
			m_stamp.gameObject.SetActive(true);
		} else {
			// ディレイがある時
			m_tweenWait = transform.GetSafeComponent<TweenParam>();
			m_tweenWait.duration = delay_;
			m_tweenWait.PlayForward();
		}
	}
	// 等間隔で表示ウェイトが終了したら呼ばれる
	public void OnFinishedWait()
	{
		// アタッチスタンプを表示
		m_stamp.gameObject.SetActive(true);
	}
}
