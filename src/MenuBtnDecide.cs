/*
 * Drives a menu button that fades in and out along with its "BtnTitle" child and can show a
 * "BtnEff" effect. Awake finds both children, Start and later re-enables play a 0.2 s fade-in, and
 * SetDecide shows the effect. SetEnd fades the button out, and once that tween finishes,
 * EventSetActiveFalse clears the tweens and deactivates the object.
 */
using UnityEngine;


public class MenuBtnDecide : MenuBase
{
	private GameObject m_goTitle;
	private GameObject m_goEff;

	private TweenAlpha m_decideAnim;
	private TweenAlpha m_beginAnim;
	private TweenAlpha m_endAnim;


	public MenuBtnDecide()
	{
	}


	private void OnEnable ()
	{
		//初回は飛ばす
		if ( m_goTitle ) {
			Base.SafeDestroy<TweenAlpha>( ref m_decideAnim );
			Base.SafeDestroy<TweenAlpha>( ref m_beginAnim );
			Base.SafeDestroy<TweenAlpha>( ref m_endAnim );

			m_isDecide = false;
			m_goEff.SetActive( false );
			SetBeginAnim();
		}
	}


	private void Awake ()
	{
		m_goTitle = this.transform.Find( "BtnTitle" ).gameObject;
		m_goEff = this.transform.Find( "BtnEff" ).gameObject;
		m_goEff.SetActive( false );
	}


	private void Start ()
	{
		SetBeginAnim();
	}


	private void Update ()
	{
	}

	//---------------------------------------------------

	/**
	 * エフェクトを表示する
	 */
	public void SetDecide ()
	{
		m_goEff.SetActive( true );
		m_isDecide = true;
	}


	//---------------------------------------------------

	/**
	 * 入場する
	 */
	private void SetBeginAnim ()
	{
		SetTweenAlpha ( this.gameObject, ref m_decideAnim, 0.0f, 1.0f, 0.2f, UITweener.Method.EaseIn );
		SetTweenAlpha ( m_goTitle, ref m_beginAnim, 0.0f, 1.0f, 0.2f, UITweener.Method.EaseIn );
	}


	/**
	 * 退場する
	 */
	private void SetEndAnim ()
	{
		SetTweenAlpha ( this.gameObject, ref m_decideAnim, 1.0f, 0.0f, 0.2f, UITweener.Method.EaseIn );
		SetTweenAlpha ( m_goTitle, ref m_endAnim, 1.0f, 0.0f, 0.2f, UITweener.Method.EaseIn );
	}


	/**
	 * アニメーションがはじまる
	 */
	public void SetEnd ()
	{
		// Skips an inactive button and an exit already under way, so repeated calls add no second
		// finish callback.
		if ( !this.gameObject.activeSelf || m_endAnim )
			return;

		SetEndAnim();

		EventDelegate _event = new EventDelegate();
		// The callback is bound by method name, so renaming EventSetActiveFalse breaks
		// deactivation.
		_event.Set ( this, "EventSetActiveFalse" );
		m_endAnim.onFinished.Add ( _event );
	}


	/**
	 * アニメーションがおわる
	 */
	public void EventSetActiveFalse ()
	{
		Dorbetor.Log.i ( this.name + ": Set Active false." );
		Base.SafeDestroy<TweenAlpha>( ref m_decideAnim );
		Base.SafeDestroy<TweenAlpha>( ref m_beginAnim );
		Base.SafeDestroy<TweenAlpha>( ref m_endAnim );
		this.gameObject.SetActive( false );
	}
}
