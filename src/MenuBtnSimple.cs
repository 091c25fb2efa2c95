/*
 * Holds a menu button's "Title" label and its hidden "BtnEff" effect, both found once in Awake,
 * with no fade tweens.
 */
using UnityEngine;


public class MenuBtnSimple : MenuBase
{
	private UILabel m_title;
	private GameObject m_goEff;
	
	private TweenAlpha m_endAnim;


	public MenuBtnSimple()
	{
	}


	private void OnEnable ()
	{
	}


	private void Awake ()
	{
		m_title = this.transform.Find( "Title" ).GetSafeComponent<UILabel>();
		m_goEff = this.transform.Find( "BtnEff" ).gameObject;
		m_goEff.SetActive( false );
	}


	private void Start ()
	{
	}


	private void Update ()
	{
	}

	//---------------------------------------------------

	/**
	 * エフェクトを表示する
	 */
	public void SetDecide ()
	{
		m_goEff.SetActive( true );
	}
	/// <summary>
	/// Needs Awake to have found the label first.
	/// </summary>
	public void SetTitle ( string _name )
	{
		m_title.text = _name;
	}
}
