/*
 * Main sample panel that fades in whenever it is enabled, and on SetEnd fades out and then
 * deactivates itself. m_isDecide is true from SetEnd until the fade-out ends, and while it is set
 * the panel's buttons are ignored. The sub-mode button only writes Mode on the controller, which
 * performs the actual switch.
 */
using UnityEngine;

public class SampleMain : MenuBase
{
    public SampleController m_Controller = null;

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
        m_isDecide = true;

        SetEndAnim();
    }

    void SetBeginAnim()
    {
        SetTweenAlpha(gameObject, ref m_myAnim, 0.0f, 1.0f, 0.2f, UITweener.Method.EaseIn);
        foreach (UITweener vTween in ActiveTweeners)
        {
            // Play sets the direction first, so ResetToBeginning rewinds to that direction's start
            // before the second Play runs the tween.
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
            // Added as one-shot, so the deactivation fires only for this fade-out. Going inactive
            // lets the next SetActive(true) replay OnEnable.
            EventDelegate.Add(m_myAnim.onFinished, tEvDel, true);
        }
    }
    public void EventSetActiveFalse()
    {
        m_isDecide = false;
        gameObject.SetActive(false);
    }

    public void PressChangeSubMode()
    {
        if (!m_isDecide)
        {
            m_Controller.Mode = SampleController.MODE.SAMPLE_SUB;
        }
    }

    public GameObject GuardMask;
    public GameObject SubMenuListBase;
    public void PressOpenSubMenuList()
    {
        if (m_isDecide)
        {
            return;
        }

        // The guard mask appears together with the list, and closing hides both at once without
        // animation.
        GuardMask.SetActive(true);
        SubMenuListBase.SetActive(true);
        UITweener[] tArr = SubMenuListBase.GetComponentsInChildren<UITweener>();
        foreach (UITweener vTween in tArr)
        {
            vTween.ResetToBeginning();
            vTween.Play(true);
        }
    }

    public void PressCloseSubMenuList()
    {
        GuardMask.SetActive(false);
        SubMenuListBase.SetActive(false);
    }
}
