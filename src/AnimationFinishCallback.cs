/*
 * Forwards an animation finish event to one stored callback, which can fire again on each later
 * event.
 */
using UnityEngine;

public class AnimationFinishCallback : MonoBehaviour
{
    private EventDelegate m_callback = null;
    public void SetCallback( EventDelegate.Callback cb_ )
    {
        m_callback = new EventDelegate( cb_.Target as MonoBehaviour, cb_.Method.Name );
    }

    public void OnAnimationFinishEvent()
    {
        if( m_callback != null )
        {
            // The callback is kept after it runs.
            m_callback.Execute();
        }
    }
}
