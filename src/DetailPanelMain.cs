/*
 * Shows a title and message in a popup that scales in and out. Open stores the texts and activates
 * the object; OnEnable writes them to the labels and scales in. Either button scales out, and the
 * object deactivates when the tween ends at zero scale.
 */
using UnityEngine;

public class DetailPanelMain : MonoBehaviour
{
	private TweenScale	m_tweenScale;
	private UILabel		m_titleLabel;
	private UILabel		m_msgLabel;
	private string		titleText;
	private string		msgText;


	private void Awake()
	{
		m_tweenScale	=	transform.GetSafeComponent<TweenScale>();
		m_titleLabel	=	transform.SafeFind( "LabelTitle" ).GetSafeComponent<UILabel>();
		m_msgLabel		=	transform.SafeFind( "LabelMsg" ).GetSafeComponent<UILabel>();
	}

	public void Open( string title_, string message_ )
	{
		titleText	=	title_;
		msgText		=	message_;
		this.gameObject.SetActive( true );
	}

	private void OnEnable()
	{
		// Texts must be stored before activation, since labels are filled only here.
		m_tweenScale.PlayForward();
		m_titleLabel.text	=	titleText;
		m_msgLabel.text		=	msgText;
	}


	public void OnClickClose()
	{
		m_tweenScale.PlayReverse();
	}
    public void OnClickPositive()
	{
		m_tweenScale.PlayReverse();
	}

	public void OnFinishedTweenScale()
	{
		// The scale-in finish calls this too; only a zero scale hides the panel.
		if( this.transform.localScale == Vector3.zero )
		{
			//メッセージを閉じる、表示をoff
			this.gameObject.SetActive( false );
		}
	}
}
