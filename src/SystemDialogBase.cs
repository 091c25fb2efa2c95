/*
 * Shows and hides a dialog with a TweenScale. Open plays the tween forward and stores an optional
 * close callback. Close plays it in reverse and records the name of the clicked button's parent.
 * When the tween finishes with the dialog closed, OnFinishedTween runs the callback, deactivates
 * the object and clears the callback.
 */
using UnityEngine;

public class SystemDialogBase : MonoBehaviour {

	public TweenScale m_tweenScale;
	string m_clickBtnName;
	EventDelegate m_closeCallback;
	bool  m_isOpen;

	public void Open(EventDelegate.Callback cb_ = null)
	{
		m_isOpen = true;
		gameObject.SetActive( true );
		if(m_tweenScale == null ) {
			m_tweenScale = transform.SafeFind("DialogPanel/InfoDialogBase").GetSafeComponent<TweenScale>();
		}
		if( cb_ != null ) {
			m_closeCallback = new EventDelegate();
			m_closeCallback.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
		}
		m_tweenScale.PlayForward();
	}

	public void Close()
	{
		m_isOpen = false;
		if( UITweener.current != null )
			m_clickBtnName = UITweener.current.transform.parent.name;
		m_tweenScale.PlayReverse();
	}

	public string GetClickBtnName()
	{
		return m_clickBtnName;
	}

	public void OnFinishedTween()
	{
		if( m_isOpen == false &&  m_closeCallback != null ) {
			m_closeCallback.Execute();
		}
		// 一応
		if( m_isOpen == false ) {
			gameObject.SetActive( false );
			m_closeCallback = null;
		}
	}
}
