/*
 * Sub sample panel with the same fade-in on enable, and the same fade-out followed by deactivation
 * on SetEnd, as the main panel, but with no controller link or sub-menu list. GetIsReturn always
 * answers true, so the menu's return button always sends the controller back to the main panel.
 */
using UnityEngine;

public class SampleSub : MenuBase
{
    private TweenAlpha m_myAnim = null;

    public UITweener[] ActiveTweeners;

    // Use this for initialization
    void Awake()
    {
        m_isDecide = false;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
		
    }

    void OnEnable()
    {
        SetBeginAnim();
    }

    public void SetEnd()
    {
        // Stays true until the fade-out finishes and EventSetActiveFalse resets it.
        m_isDecide = true;

        SetEndAnim();
    }

    void SetBeginAnim()
    {
        SetTweenAlpha(gameObject, ref m_myAnim, 0.0f, 1.0f, 0.2f, UITweener.Method.EaseIn);
        foreach (UITweener vTween in ActiveTweeners)
        {
            vTween.Play(true);
            vTween.ResetToBeginning();
            vTween.Play(true);
        }
    }

    void SetEndAnim()
    {
        foreach (UITweener vTween in ActiveTweeners)
        {
            vTween.Play(false);
            vTween.ResetToBeginning();
            vTween.Play(false);
        }
        SetTweenAlpha(gameObject, ref m_myAnim, 1.0f, 0.0f, 0.2f, UITweener.Method.EaseIn);
        {
            EventDelegate tEvDel = new EventDelegate();
            tEvDel.Set(this, "EventSetActiveFalse");
            EventDelegate.Add(m_myAnim.onFinished, tEvDel, true);
        }
    }
    public void EventSetActiveFalse()
    {
        m_isDecide = false;
        gameObject.SetActive(false);
    }

    public bool GetIsReturn()
    {
        return true;
    }
}
