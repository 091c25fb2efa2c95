/*
 * Queues comment strings and shows them one at a time as clones of a template balloon, only while
 * the menu is in MAIN mode. Update runs a small state machine: m_isDisp is true while the log is
 * slid in, and m_isWait while a balloon is up. With comments queued and the log out, it plays the
 * slide tween forward, and once the log is in it shows the oldest comment. When a balloon ends,
 * OnFinishedCommentDisp lets the next one show or slides the log back if the queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommentLogCtrl : MonoBehaviour
{
	public GameObject commentDispBase;		// 吹き出し用ひな形
	public Transform footer;				// 吹き出しを表示するエリア

	private bool m_isWait;
	private GameObject m_currentObj;				// 表示中の吹き出し
	private bool m_isDisp;
	private	 List<string>	m_commentList	= new List<string>();
	private TweenPosition m_tweenPos;


	private void Awake()
	{
		// Registers itself so other code can reach it through TheaterComponent.
		Singleton<TheaterComponent>.GetInstance().commentLogCtrl = this;
		m_isWait = false;
		m_isDisp = false;

		m_tweenPos = transform.GetSafeComponent<TweenPosition>();
		transform.parent = footer;
		transform.localPosition = new Vector3( -565, 30, 0 );
		transform.localScale = Vector3.one;
	}

	public void AddComment( string comment_ )
	{
		if( !this.gameObject.activeSelf )
		{
			//ここは通らないはず
			
			return;
		}
		m_commentList.Add( comment_ );
	}

	public void OnFinishedCommentDisp()
	{
		Destroy( m_currentObj );
		if( m_commentList.Count > 0 )
		{
			//次のメッセージを表示可能状態に変更する
			m_isWait = false;
		}
		else
		{
			//メッセージがこれ以上ない場合は、バナー本体を戻す
			m_tweenPos.PlayReverse();
		}
	}

	public void OnFinishedDisp()
	{
		// Flips on each finished slide, so forward and reverse passes must alternate.
		m_isDisp = !m_isDisp;
		if( m_commentList.Count == 0 || !m_isDisp )
		{
			m_isWait = false;
		}
	}

//吹き出し表示
	private void Update()
	{

		//劇場以外では表示しない
		if( Singleton<TheaterComponent>.GetInstance().menuCtrl.TheaterMode != MenuController.THEATER_MODE.MAIN )
		{
			return;
		}

		//コメントがあり、表示中でない場合
		if( m_commentList.Count > 0 && !( m_isWait ) && !m_isDisp )
		{
			//吹き出しのtweenが再生中でない場合、再生する
			if( !( m_tweenPos.enabled ) )
			{
				m_tweenPos.PlayForward();
			}
		}
		else if( m_commentList.Count > 0 && !( m_isWait ) && m_isDisp )
		{
			//吹き出しを出す			
			GameObject commentDispObj = GameObject.Instantiate( commentDispBase ) as GameObject;
			commentDispObj.transform.parent = commentDispBase.transform.parent;
			commentDispObj.transform.localScale = Vector3.one;
			commentDispObj.transform.localPosition = commentDispBase.transform.localPosition;

			UILabel lbl = commentDispObj.transform.GetSafeComponent<UILabel>();
			lbl.text = m_commentList[ 0 ];
			// Oldest comment first.
			m_commentList.RemoveAt( 0 );
			m_currentObj = commentDispObj;
			commentDispObj.SetActive( true );
			m_isWait = true;
		}
	}
}
