/*
 * Freezes and resumes the current clip of a legacy Animation while IsPause() reports a pause.
 */
using UnityEngine;

// ポーズの時は止めるクラス
public class AnimationCtrl : MonoBehaviourCtrl
{
    private Animation m_animation = null;
    /// <summary>
    /// Here -1 means that no paused time is saved.
    /// </summary>
    private float m_time = 0.0f;   // ポーズ時間
    
    private void Awake()
    {
        m_animation = GetComponent<Animation>();
        if( m_animation == null )
        {
            // An object without an Animation component loses this controller.
            Destroy( this );
        }

        m_time = -1.0f;
    }

    void Update()
    {
        if( IsPause() )
        {
            // The time is saved only once per pause, and only if the clip was playing.
            if( m_time == -1.0f && animation.isPlaying )
            {
                m_time = animation[animation.clip.name].time;

                animation.Stop();
            }
            return;
        }

        if( m_time != -1.0f )
        {
            // On resume, the clip restarts from the saved time.
            animation[animation.clip.name].time = m_time;

            animation.Play();

            m_time = -1.0f;
        }
    }
}
