using UnityEngine;

/// <summary>
/// Scrolls a one-line skill message sideways, with the scroll distance growing with the text
/// length.
/// </summary>
public class SkillInfoBarMain : MonoBehaviour
{
    private const float MIN_Y = -294.0f;
    private const float FONT_W = 32.0f;

    UILabel m_label;
    TweenPosition m_tp;

    void Awake()
    {
        var obj = transform.SafeFind("InformationTextBase");

        m_tp = obj.GetSafeComponent<TweenPosition>();
        m_label = obj.SafeFind("InformationText").GetSafeComponent<UILabel>();
    }

    public void SetMessage(string msg_)
    {
        // The layout's first OnEnable sets the message before this bar (under it, held inactive till then) has woken.
        if (m_tp == null) Awake();
        // A null message clears the bar and stops scrolling.
        if (msg_ == null)
        {
            m_label.text = string.Empty;
            m_tp.enabled = false;
            return;
        }
        m_label.text = msg_;

        m_tp.ResetToBeginning();

        // End x is MIN_Y minus 32 per character; 10 characters give -294 - 320 = -614. The
        // constant named MIN_Y is applied to x.
        var ty = MIN_Y - msg_.Length * FONT_W;

        var vec = m_tp.to;
        vec.x = ty; 
        m_tp.to = vec;

        m_tp.PlayForward();
    }
}
