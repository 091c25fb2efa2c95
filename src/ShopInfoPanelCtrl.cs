/*
 * Shows a panel with a title and message that scales in on opening and hides its parent once it
 * has scaled back to zero. Begin caches the tween and labels on first use, sets the text, stores
 * an optional callback and plays the tween forward. Either button plays the tween in reverse, and
 * OnFinishedScale then runs the callback once and deactivates the parent when the scale reaches
 * zero.
 */
using UnityEngine;

public class ShopInfoPanelCtrl : MonoBehaviour
{
    private TweenScale m_scale;
	private UILabel m_titleLabel;
	private UILabel m_msgLabel;
	private EventDelegate m_callback;

	public void Begin( string title_, string message_, EventDelegate.Callback cb_ = null )
    {
        if( m_scale == null )
        {
            m_scale = transform.GetSafeComponent<TweenScale>();
        }
		if( m_titleLabel == null )
		{
			m_titleLabel = transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
		}

		if( m_msgLabel == null )
		{
			m_msgLabel = transform.SafeFind("MsgLabel").GetSafeComponent<UILabel>();
		}

		m_titleLabel.text = title_;
		m_msgLabel.text = message_;
		// Without cb_, a previous callback that has not yet run is kept.
		if( cb_ != null )
		{
			m_callback = new EventDelegate();
			m_callback.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
		}

        transform.parent.gameObject.SetActive(true);
        m_scale.PlayForward();
    }

    public void OnFinishedScale()
	{
        // Acts only when the finished tween has left the panel at zero scale, which tells closing
        // apart from opening.
        if( transform.localScale == Vector3.zero )
        {
			if( m_callback != null )
			{
				m_callback.Execute();
				m_callback = null;
			}

            transform.parent.gameObject.SetActive(false);
        }
    }

    public void OnClickDecide()
    {
        m_scale.PlayReverse();
    }

    public void OnClickCancel()
    {
        m_scale.PlayReverse();
    }
}
