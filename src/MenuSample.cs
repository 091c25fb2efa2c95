/*
 * On SetEnd, fades the cached ItemList child out. When the fade finishes, EventSetActiveFalse
 * clears m_isDecide and the tween reference, fades ItemList back in and deactivates the object.
 * Start must run before SetEnd, because both fades act on the cached ItemList.
 */
using UnityEngine;

public class MenuSample : MenuBase
{
	private GameObject	m_goTitle;
	private TweenAlpha	m_endAnim;

	// Use this for initialization
	void Start()
	{
		m_goTitle	= transform.Find( "ItemList" ).gameObject;
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void SetEnd()
	{
		SetEndAnim();
	}
	
	void SetBeginAnim()
	{
		SetTweenAlpha( m_goTitle, ref m_endAnim, 0, 1 , 0.2f, UITweener.Method.EaseIn );
	}
	
	void SetEndAnim()
	{
		SetTweenAlpha( m_goTitle, ref m_endAnim, 1, 0 , 0.2f, UITweener.Method.EaseIn );
		
		EventDelegate eve = new EventDelegate();
		eve.Set( this, "EventSetActiveFalse" );
		m_endAnim.onFinished.Add( eve );
	}
	
	public void EventSetActiveFalse()
	{
		Dorbetor.Log.d( this.name + ": Set Active false." );
		m_isDecide = false;
		m_endAnim = null;
		
		SetBeginAnim();
		this.gameObject.SetActive( false );
	}
}
