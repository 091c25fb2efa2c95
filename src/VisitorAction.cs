/*
 * Starts a keyed tween list action and tracks it. IsExec is true from ExecAction until the list's
 * finish callback. That callback disables both components and blocks further ExecAction calls
 * until FinishAction clears the flag.
 */
using UnityEngine;

public class VisitorAction : MonoBehaviour 
{
	TweenListAction m_actionList;
	string m_nowKey;
	bool m_isExec;
	bool m_isFinished;

	VisitorMain m_visitorMain;

	void Awake()
	{
		if(m_actionList == null)
		{
			m_actionList = transform.GetSafeComponent<TweenListAction>();
		}
		m_isExec = false;
		m_isFinished = false;
	}

	public void SetVisitorMain(VisitorMain cmp_)
	{
		m_visitorMain = cmp_;
	}

	public VisitorMain GetVisitorMain()
	{
		return m_visitorMain;
	}

	public void ExecAction(string key_)
	{
		if(m_isFinished) return;
		m_nowKey = key_;

		m_actionList.enabled = true;

		m_actionList.Begin(key_);
		m_isExec = true;
	}
	
	public bool IsExec()
	{
		return m_isExec;
	}

	public void FinishAction()
	{
		m_isFinished = false;
	}

	public void OnTweenListActionFinish()
	{
		m_actionList.enabled = false;
		this.enabled = false;
		m_isExec = false;
		m_isFinished = true;
	}
}
