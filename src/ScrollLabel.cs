/*
 * Puts text into a sibling UILabel and, when the text is longer than 15 characters, uses a sibling
 * TweenPosition to slide the label left by its own width. Setup sets up or turns off the tween and
 * then calls Reset, which rewinds the tween and plays it again only for long text.
 */
using UnityEngine;

public class ScrollLabel : MonoBehaviour
{
    private UILabel m_uiLabel;
    private TweenPosition m_tweenPosition;

    private void Awake()
    {
        m_uiLabel = transform.GetComponent<UILabel>();
        m_tweenPosition = transform.GetComponent<TweenPosition>();
    }

    private bool isScroll
    {
        // 20.00pt < 文字 < 30.00ptくらいの生文字を判定している
        get { return m_uiLabel.text.Length > 15; }
    }

    public void Setup(string text)
    {
        // Setup can run before Awake has fetched the components, so they are looked up here if
        // still missing.
        if(m_uiLabel == null)
        {
            m_uiLabel = transform.GetComponent<UILabel>();
            m_tweenPosition = transform.GetComponent<TweenPosition>();
        }
        
        m_uiLabel.text = text;

        if (isScroll)
        {
            m_tweenPosition.enabled = true;
            m_tweenPosition.to.x = m_tweenPosition.from.x - m_uiLabel.width;
            // Duration is the width divided by 100, so a label 300 units wide scrolls for 3
            // seconds.
            m_tweenPosition.duration = m_uiLabel.width / 100f;
        }
        else
        {
            m_tweenPosition.enabled = false;
        }

        Reset();
    }

    public void Reset()
    {
        m_tweenPosition.ResetToBeginning();

        if (isScroll)
        {
            m_tweenPosition.PlayForward();
        }
    }
}
