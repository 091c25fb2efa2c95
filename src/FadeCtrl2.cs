/*
 * Works like the one-tween fade, but uses two TweenAlpha components chosen by tween group. Group 0
 * plays forward on In and group 1 plays forward on Out, each reset to its start first. Both report
 * to the same finish handler, which uses the display flag to hide the renderers after In. It also
 * runs the queued callbacks once.
 */
using UnityEngine;
using System.Collections.Generic;

public class FadeCtrl2 : MonoBehaviour {
	public UISprite		m_spr;
	public UITexture	m_tex;

	bool			m_isDisp;
	List<EventDelegate>	m_callback;
	TweenAlpha[]		m_tweenAlpha;

	//----------------------------------------------------------------
	void Awake(){
		m_isDisp = true;
		TweenAlpha[] twList = this.GetComponents<TweenAlpha>();
		// Exactly two slots exist, so only tween groups 0 and 1 are expected. A later component
		// with the same group replaces an earlier one.
		m_tweenAlpha = new TweenAlpha[2];

		foreach( TweenAlpha tw in twList ){
			m_tweenAlpha[tw.tweenGroup] = tw;
		}


		m_callback = new List<EventDelegate>();

		// Both tweens share one handler, so a callback queued by either call runs after whichever
		// tween finishes next.
		EventDelegate.Set( m_tweenAlpha[0].onFinished, new EventDelegate.Callback(this.OnFinishedAlpha) );
		EventDelegate.Set( m_tweenAlpha[1].onFinished, new EventDelegate.Callback(this.OnFinishedAlpha) );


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

		m_isDisp = false;

		//コールバックは指定があるときだけ有効にする
		if( cb_ != null ){
			EventDelegate.Add( m_callback, cb_ );
		}

		// The Out tween is disabled so it cannot keep driving the alpha while the In tween plays.
		m_tweenAlpha[1].enabled = false;
		m_tweenAlpha[0].delay = delay_;
		// The reset makes every In start from the tween's first value, even if an earlier play
		// stopped partway.
		m_tweenAlpha[0].ResetToBeginning();
		m_tweenAlpha[0].PlayForward();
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
		if( m_tex ) m_tex.enabled = true;

		m_tweenAlpha[1].delay = delay_;
		// The reset here lets Out restart fully, like In does.
		m_tweenAlpha[1].ResetToBeginning();
		m_tweenAlpha[1].PlayForward();
	}

	//----------------------------------------------------------------
	public void OnFinishedAlpha() {
		//フェードイン完了時は非表示にする
		if( m_isDisp == false ){
			if( m_spr ) m_spr.enabled = false;
			if( m_tex ) m_tex.enabled = false;
		}

		//登録されているコールバックがあれば実行する
		List<EventDelegate> callbacks = new List<EventDelegate>( m_callback );
		// The copy is cleared first, so each callback runs only once.
		m_callback.Clear();
		for( int i = 0; i < callbacks.Count; i++ ){
			callbacks[i].Execute();
		}
	}
}
