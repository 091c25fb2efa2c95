/*
 * Menu panel that only drives its tweeners: they replay forward on enable and start, and SetEnd
 * plays them backward, rewinds them forward, clears the inherited m_isDecide flag and hides the
 * panel.
 */
using UnityEngine;

public class FriendGroupSelect : MenuBase
{

	public UITweener[] ActiveTweeners;

	public void SetEnd( )
	{
		SetEndAnim();
	}

	void SetBeginAnim()
	{
		foreach( UITweener tweener in ActiveTweeners )
		{
			tweener.Play( true );
			tweener.ResetToBeginning();
			tweener.Play( true );
		}
	}
	void SetEndAnim()
	{
		foreach( UITweener tweener in ActiveTweeners )
		{
			tweener.Play( false );
			tweener.ResetToBeginning();
			tweener.Play( false );
		}
		m_isDecide = false;
		SetBeginAnim();
		
		gameObject.SetActive(false);
	}
	
	void OnEnable(){
		SetBeginAnim();
	}
	
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start () {
		m_isDecide = false;
		SetBeginAnim();
	}
	
	// Update is called once per frame
	void Update () {
	}
}
