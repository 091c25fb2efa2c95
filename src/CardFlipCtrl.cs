/*
 * Shows one child texture at a time and switches which one is visible, either at once through
 * ChangeNoEffect or through Change, which plays scale tween group 0 and leaves the swap itself to
 * OnFinishedCardClose. That method hides m_prevTargetIdx, shows m_targetIdx and then plays tween
 * group 1.
 */
using UnityEngine;

public class CardFlipCtrl : MonoBehaviour 
{
	UITexture[] m_targetList;
	TweenScale[] m_tweenScaleList;

	int m_prevTargetIdx;
	int m_targetIdx;

	void Awake()
	{
		m_targetList = base.transform.GetComponentsInChildren<UITexture>();

		for(int i=0; i<m_targetList.Length; i++)
		{
			m_targetList[i].gameObject.SetActive( false );
		}

		m_targetIdx	=	0;
		m_prevTargetIdx	=	0;
		m_targetList[ m_targetIdx ].gameObject.SetActive( true );

		TweenScale[] _cmpList	=	base.transform.GetComponents<TweenScale>();
		m_tweenScaleList	=	new TweenScale[ _cmpList.Length ];

		for(int i=0; i<_cmpList.Length; i++)
		{
			// Each TweenScale is stored at the slot named by its tweenGroup, so the groups must be
			// distinct and run from 0 to one less than the component count.
			m_tweenScaleList[  _cmpList[i].tweenGroup ]	=	_cmpList[i];
		}
	}
	
	public void Change( int no_ )
	{
		if( no_ >= m_targetList.Length ) { return; }
		if( m_targetIdx == no_ ) { return; }

		// While the close tween is still playing, the shown texture is still m_prevTargetIdx.
		if( !m_tweenScaleList[ 0 ].enabled ) { m_prevTargetIdx	=	m_targetIdx; }
		m_targetIdx		=	no_;

		m_tweenScaleList[ 0 ].ResetToBeginning();
		m_tweenScaleList[ 0 ].PlayForward();
	}

	public void ChangeNoEffect( int no_ )
	{
		m_prevTargetIdx	=	m_targetIdx;
		m_targetIdx		=	no_;

		m_targetList[ m_prevTargetIdx ].gameObject.SetActive( false );
		m_targetList[ m_targetIdx ].gameObject.SetActive( true );
	}


	public void OnFinishedCardClose()
	{
		m_targetList[ m_prevTargetIdx ].gameObject.SetActive( false );
		m_targetList[ m_targetIdx ].gameObject.SetActive( true );

		m_tweenScaleList[ 1 ].ResetToBeginning();
		m_tweenScaleList[ 1 ].PlayForward();	
	}

	public void OnFinishedCardOpen()
	{

	}

}
