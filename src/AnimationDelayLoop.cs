/*
 * Starts the animation after a delay. When m_firstDelay is set, the first play waits
 * m_firstDelayTime instead. While loop is true, the delay is re-armed after each play.
 */
using UnityEngine;

public class AnimationDelayLoop : AnimationDelayController
{
	public bool		m_firstDelay 		 = false;
	public float	m_firstDelayTime	 = 0.0f;

	private float	m_firstBeginTime	 = 0.0f;
	private bool	m_isFirstDelay		 = true;

	private void OnEnable()
	{
		m_isBegin			 = false;
		m_firstBeginTime	 = Time.realtimeSinceStartup + m_firstDelayTime;
		m_beginTime			 = Time.realtimeSinceStartup + delayTime;
		// m_playTime is a clock that Update advances only while nothing plays, so delays count
		// idle frames. For example, delayTime 2 enabled at time 10 plays once the clock passes 12.
		m_playTime			 = Time.realtimeSinceStartup;
		m_isFirstDelay		 = m_firstDelay;

	}

	private void Update()
	{
		if( m_isBegin == false )
		{
			if( animation.isPlaying == false )
			{
				m_playTime += Time.deltaTime;	
				if( m_isFirstDelay == true )
				{
					DelayAnimation( m_firstBeginTime );
				}
				else
				{
					DelayAnimation( m_beginTime );
				}
			}
		}
	}

	private void DelayAnimation( float _delayTime )
	{
		if( _delayTime < m_playTime )
		{
			animation.Play();
			m_isBegin		 = true;
			m_isFirstDelay	 = false;
			if( loop == true )
			{
				m_beginTime			 = Time.realtimeSinceStartup + delayTime;
				m_playTime			 = Time.realtimeSinceStartup;
				m_isBegin			 = false;
			}
		}
	}
}
