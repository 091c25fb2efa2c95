/*
 * Fades a sprite or texture with one TweenAlpha. In plays the tween forward, and when it finishes
 * the renderers are disabled. Out enables them again and plays the tween in reverse. The calls
 * must alternate, starting with In. A repeated call, and the callback passed with it, is ignored.
 * Callbacks are queued and run once when the next tween finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class FadeCtrl : MonoBehaviour {
	public UISprite		m_spr;
	public UITexture	m_tex;

	/// <summary>
	/// True after Out or at start, false after In. The finish handler checks it to tell which
	/// direction just ended.
	/// </summary>
	bool			m_isDisp;
	List<EventDelegate>	m_callback;
	TweenAlpha		m_tweenAlpha;
	//----------------------------------------------------------------
	void Awake(){
		// Starting as displayed means the first call that takes effect is In.
		m_isDisp = true;
		m_tweenAlpha = this.transform.GetSafeComponent<TweenAlpha>();
		//初期設定
		if( m_tweenAlpha == null ){
			Singleton<LogCatcher>.GetInstance().LogError( "FadeCtrl : tweenalpha component not found" );
			Destroy(this);
			return;
		}

		//コールバック設定
		EventDelegate.Set( m_tweenAlpha.onFinished, new EventDelegate.Callback(this.OnFinishedAlpha) );
		// Holds the callbacks from In and Out until the tween's next finish.
		m_callback = new List<EventDelegate>();


		// When nothing is assigned in the inspector, the renderers on this same object are used.
		if( m_spr == null ){
			m_spr = this.transform.GetComponent<UISprite>();
		}
		if( m_tex == null ){
			m_tex = this.transform.GetComponent<UITexture>();
		}
	}

	//----------------------------------------------------------------
	public void In( EventDelegate.Callback cb_ = null, float delay_ = 0 ){
		//すでに実行済みなら何もしない
		if( m_isDisp == false ){
			return;
		}

		// The flag is flipped before the tween plays, so a second In before the finish is
		// rejected.
		m_isDisp = false;

		//コールバックは指定があるときだけ有効にする
		if( cb_ != null ){
			EventDelegate.Add( m_callback, cb_ );
		}

		// The same tween is used both ways, so each call overwrites the delay.
		m_tweenAlpha.delay = delay_;
		m_tweenAlpha.PlayForward();
	}

	//----------------------------------------------------------------
	public void Out( EventDelegate.Callback cb_ = null, float delay_ = 0 ){
		//すでに実行済みなら何もしない
		if( m_isDisp == true ){
			return;
		}

		m_isDisp = true;

		//コールバックは指定があるときだけ有効にする
		if( cb_ != null ){
			EventDelegate.Add( m_callback, cb_ );
		}

		//アクティブ状態にしておく
		if( m_spr ) m_spr.enabled = true;
		// The renderers are turned back on before the reverse play, so the fade is visible.
		if( m_tex ) m_tex.enabled = true;

		m_tweenAlpha.delay = delay_;
		m_tweenAlpha.PlayReverse();
	}

	//----------------------------------------------------------------
	public void OnFinishedAlpha() {
		//フェードイン完了時は非表示にする
		if( m_isDisp == false ){
			// The renderers are hidden only when the finish follows In.
			if( m_spr ) m_spr.enabled = false;
			if( m_tex ) m_tex.enabled = false;
		}

		//登録されているコールバックがあれば実行する
		List<EventDelegate> callbacks = new List<EventDelegate>( m_callback );
		// Cleared before the run, so each callback fires only once and ones added during it wait for the next finish.
		m_callback.Clear();
		for( int i = 0; i < callbacks.Count; i++ ){
			callbacks[i].Execute();
		}
	}
}
