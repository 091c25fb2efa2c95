/*
 * Opens and closes a dialog through a TweenScale. Open plays the scale tween forward, Close plays
 * it in reverse, and once the reverse tween finishes the stored callback runs once and the object
 * is deactivated.
 */
using UnityEngine;

public class CommonDialogCtrl : MonoBehaviour {
	private TweenScale m_tweenScale = null;
    private string m_clickBtnName;
    private EventDelegate m_closeCallback = null;

    public void Open( EventDelegate.Callback cb_ = null )
    {
        if( m_tweenScale == null )
        {
            m_tweenScale = transform.SafeFind("DialogPanel/InfoDialogBase").GetSafeComponent<TweenScale>();
        }

        // Without a callback, any callback stored by an earlier Open is kept.
        if( cb_ != null )
        {
            m_closeCallback = new EventDelegate();
            m_closeCallback.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
        }
        // Removing the close handler keeps the opening tween from closing the dialog when it
        // finishes.
        EventDelegate.Remove( m_tweenScale.onFinished, OnCloseDialog);

        gameObject.SetActive(true);
        m_tweenScale.PlayForward();
    }

    public void Close()
    {
        if( UITweener.current != null )
        {
            // If a tweener is current, its transform's parent name is stored for GetClickBtnName.
            m_clickBtnName = UITweener.current.transform.parent.name;
        }
        // The handler is added only here, so only the reverse tween closes the dialog.
        EventDelegate.Add( m_tweenScale.onFinished, OnCloseDialog);
        m_tweenScale.PlayReverse();
    }

    public string GetClickBtnName()
    {
        return m_clickBtnName;
    }

    public void OnFinishedTween()
    {
        
    }

    protected void OnCloseDialog()
    {
        if( m_tweenScale == null ) { return; }
        if( m_closeCallback != null )
        {
            // The callback is cleared after running, so each stored callback runs once.
            m_closeCallback.Execute();
            m_closeCallback = null;
        }
        gameObject.SetActive(false);
    }

}
