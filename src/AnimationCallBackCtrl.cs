/*
 * Runs a callback once, on the first frame in which the legacy Animation on this object is not
 * playing, and then drops it.
 */
using UnityEngine;

public class AnimationCallbackCtrl : MonoBehaviour
{
    private EventDelegate m_callback = null;
    public void SetCallback( EventDelegate.Callback cb_ )
    {
        m_callback = new EventDelegate();
        // The delegate is rebuilt from the callback's target, cast to MonoBehaviour, and its
        // method name.
        m_callback.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
    }

    void Update()
    {
        if( !animation.isPlaying && m_callback != null )
        {
            m_callback.Execute();
            m_callback = null;
        }
    }
}
