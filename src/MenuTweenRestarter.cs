/*
 * Restarts every UITweener under this object from its start whenever the object is enabled or Play
 * is called. Awake collects the tweeners once, and Play runs Awake itself if it is called first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// TWEENを強制的に実行させる、ユーティリティ
/// </summary>
public class MenuTweenRestarter : Base
{
	//private
	private List<UITweener>	m_twList;

	/// <summary>
	/// コンポーネント取得時の処理
	/// </summary>
	void Awake()
	{
		if( m_twList != null ) return;
		m_twList = new List<UITweener>();
		UITweener[] twList = this.gameObject.GetComponentsInChildren<UITweener>();
		
		foreach( UITweener tw in twList ) {
			m_twList.Add( tw );
		}
	}

	/// <summary>
	/// UIActive実行時
	/// </summary>
	void OnEnable()
	{
		Play();
	}

	/// <summary>
	/// 該当Twennerの再生
	/// </summary>
	public void Play()
	{
		this.gameObject.SetActive( true );
		if( m_twList == null ) Awake();
		for( int i=0; i<m_twList.Count; i++ ) {
			m_twList[i].ResetToBeginning();
			m_twList[i].Play( true );
		}
	}
}
