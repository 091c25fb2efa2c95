/*
 * Shows and hides its GameObject, optionally by playing openTweener forward or in reverse, and
 * tracks the requested state in m_isDisp. Show and Hide return early when the state already
 * matches. Their bool argument decides whether the GameObject's active flag is changed as well.
 * When hiding with a tweener, deactivation waits for the tween's onFinished, where
 * OnFinishedOpenTweenerHide handles it.
 */
using UnityEngine;


public class MenuDispCtrl : MonoBehaviour
{
    /// <summary>
    /// Reports the requested state, which flips at once even while the tween is still playing.
    /// </summary>
    public bool disp
    {
        get
        {
            return m_isDisp;
        }
    }

    public UITweener openTweener;

    /// <summary>
    /// Stays false until Start copies activeSelf, so a Hide before Start returns early while a Show
    /// proceeds.
    /// </summary>
    bool m_isDisp;
    bool m_isActiveCtrl;


    void Start()
    {
        m_isDisp = gameObject.activeSelf;
    }


    public void Disp(bool isShow_)
    {
        if (isShow_)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void Show(bool isActiveCtrl_)
    {
        if (m_isDisp == true)
        {
            return;
        }

        if (isActiveCtrl_)
        {
            gameObject.SetActive(true);
        }

        if (null != openTweener)
        {
            EventDelegate.Remove(openTweener.onFinished, new EventDelegate.Callback(OnFinishedOpenTweenerHide));
            // Clearing the flag keeps a finish handler that is still registered from deactivating
            // the object after this Show.
            m_isActiveCtrl = false;

            openTweener.PlayForward();
        }

        m_isDisp = true;
    }

    public void Show()
    {
        this.Show(false);
    }

    public void Hide(bool isActiveCtrl_)
    {
        if (m_isDisp == false)
        {
            return;
        }

        if (null != openTweener)
        {
            if (isActiveCtrl_)
            {
                // The handler is added on every such Hide and removed when it runs with the
                // state still hidden, or on the next Show.
                EventDelegate.Add(openTweener.onFinished, new EventDelegate.Callback(OnFinishedOpenTweenerHide));

                m_isActiveCtrl = isActiveCtrl_;
            }

            openTweener.PlayReverse();
        }
        else
        {
            if (isActiveCtrl_)
            {
                transform.gameObject.SetActive(false);
            }
        }

        m_isDisp = false;
    }

    public void Hide()
    {
        this.Hide(false);
    }

    /// <summary>
    /// Reports the tweener's enabled flag; unlike Show and Hide, this needs openTweener assigned.
    /// </summary>
    public bool IsAnim()
    {
        return openTweener.enabled;
    }

    public void OnFinishedOpenTweenerHide()
    {
        // Deactivates only if a Hide asked for it and no Show has come since.
        if ((true == m_isActiveCtrl) &&
            (false == m_isDisp))
        {
            gameObject.SetActive(false);

            EventDelegate.Remove(openTweener.onFinished, new EventDelegate.Callback(OnFinishedOpenTweenerHide));
        }
    }
}
