/*
 * Holds back the attached legacy animation until delayTime has passed after each enable, and with
 * loop set calls Play again after every further delayTime.
 */
using UnityEngine;

public class AnimationDelayController : Base
{
	public float delayTime = 0;
	public bool loop = false;
	
	protected float m_beginTime = 0;
	protected float m_playTime = 0;
	protected bool m_isBegin = false;

	void Awake()
	{
		if( this.animation.isPlaying )
		{
			this.animation.Stop();
		}
	}

	void OnEnable()
	{
		if( this.animation.isPlaying )
		{
			this.animation.Stop();
		}

		m_beginTime = Time.realtimeSinceStartup + delayTime;	// リアルタイム
		m_playTime = Time.realtimeSinceStartup;					// リアルタイム

		m_isBegin = false;
	}

	// Update is called once per frame
	void Update () {
		if(m_isBegin == false)
		{
			// The start is stamped in real time but advanced by Time.deltaTime, so the wait
			// follows scaled game time. With delayTime 0 the animation starts on the first Update
			// that has a nonzero deltaTime.
			m_playTime += Time.deltaTime;						// ゲーム内時間経過

			if( m_beginTime < m_playTime )
			{
				this.animation.Play();
				m_isBegin = true;

				if( loop == true )
				{
					m_beginTime = Time.realtimeSinceStartup + delayTime;	// リアルタイム
					m_playTime = Time.realtimeSinceStartup;					// リアルタイム
					
					m_isBegin = false;
				}
			}
		}
	}
}
