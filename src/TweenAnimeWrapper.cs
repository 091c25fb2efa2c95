/*
 * Plays a UITweener animation prefab as an effect. Awake instantiates the prefab under this
 * object, copies this object's layer onto it and hides it. Play shows it, restarts every tweener
 * in it and optionally plays a sound cue. Update hides it again once isPlaying reports no running
 * tweener. A prefab without tweeners leaves the list null, so Play, Update and isPlaying return
 * early.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UITweenエフェクト管理類
/// </summary>
public class TweenAnimeWrapper : EffectWrapper
{
	/// <summary>
	/// レンダーの形式
	/// </summary>
	public enum RenderType
	{
		FRONT,
		BACK,
	}
	[SerializeField]
	private GameObject prefabTweenAnime;
	/// <summary>
	/// 自動再生するかどうか
	/// </summary>
	public bool m_PlayOnEnable = false;
	/// <summary>
	/// サウンド再生時に利用するシートのタイプ
	/// </summary>
	[SerializeField]
	private AdxSoundManager.CueSheetType m_cueSheet;
	/// <summary>
	/// 再生時に鳴らす音のキュー名
	/// </summary>
	[SerializeField]
	private string m_onSoundCueName = string.Empty;

	/// <summary>
	/// プレファブから引いてインスタンス化した本体
	/// </summary>
	private GameObject instanceTweenAnime;

	/// <summary>
	/// TweenAnimeリスト
	/// </summary>
	private List<UITweener> m_tweenList;


	void Awake()
	{
		instanceTweenAnime = (GameObject)Instantiate( prefabTweenAnime );
		instanceTweenAnime.transform.parent = transform;
		instanceTweenAnime.transform.localScale = Vector3.one;
		instanceTweenAnime.transform.localPosition = Vector3.zero;
		// Collected once here, so tweeners added to the instance later are not restarted by Play.
		m_tweenList = new List<UITweener>( instanceTweenAnime.GetComponentsInChildren<UITweener>() );
		if( m_tweenList.Count == 0 )
		{
			m_tweenList = null;
		}
		SetLayerByRecursive( instanceTweenAnime, gameObject.layer );
		// Hidden until Play; Awake runs before OnEnable, so m_PlayOnEnable finds the instance
		// ready.
		instanceTweenAnime.SetActive( false );
	}

	/// <summary>
	/// 再帰的にレイヤーを変えるメソッド.
	/// UITweenを含んでいるプレファブであっても、その子のレイヤーも変える必要がある。
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="layer">Layer.</param>
	private static void SetLayerByRecursive(GameObject go, int layer)
	{
		go.layer = layer;
		for (int i = 0; i < go.transform.childCount; ++i)
		{
			SetLayerByRecursive(go.transform.GetChild(i).gameObject, layer);
		}
	}

	void Update()
	{
		//TweenAnime自体にFinishedActionが無いので(この方式のみ）独自実装
		if( m_tweenList == null )
		{
			return;
		}
		// Deactivation happens in the first Update after the last tweener stops.
		if( instanceTweenAnime.activeSelf && !isPlaying )
		{
			instanceTweenAnime.SetActive( false );
		}
	}
	void OnEnable()
	{
		if( m_PlayOnEnable )
		{
			Play();
		}
	}

	public override void Play(bool isRefresh = false)
	{
		if( m_tweenList == null )
		{
			return;
		}
		instanceTweenAnime.SetActive( true );
		for( int i = 0; i < m_tweenList.Count; i++ )
		{
			// Each tweener is reset and re-enabled, so calling Play during playback restarts the
			// animation.
			m_tweenList[ i ].ResetToBeginning();
			m_tweenList[ i ].enabled = true;
		}

		// An empty cue name plays no sound.
		if( m_onSoundCueName == string.Empty ) return;
		AdxSoundManager.GetInstance(true).PlayAdx( m_cueSheet, m_onSoundCueName, false );
	}

	/// <summary>
	/// 再生しているかどうか
	/// </summary>
	/// <value><c>true</c> if is playing; otherwise, <c>false</c>.</value>
	public override bool isPlaying
	{
		get
		{
			if( m_tweenList == null )
			{
				return false;
			}
			// Playing while any tweener is enabled and active in the hierarchy; hiding the
			// instance therefore also makes this false.
			return m_tweenList.Find( item => item.enabled == true && item.gameObject.activeInHierarchy == true ) != null;
		}
	}

}
