/*
 * Reacts every frame in which the legacy Animation is not playing. It calls the callback with this
 * object if one is set, and otherwise destroys the object.
 */
using UnityEngine;

public class AnimationFinishCtrl : MonoBehaviour
{
    public delegate void Callback( GameObject obj_ );
    private Callback m_callback = null;
    public void SetCallback( Callback cb_ )
    {
        m_callback = cb_;
    }
    
    void Update()
    {
        if( !animation.isPlaying )
        {
            if( m_callback != null )
            {
                // The callback is not cleared, so it runs again on each later frame while the
                // animation stays stopped.
                m_callback(this.gameObject);
            }
            else
            {
                Destroy(this.gameObject);
            }

        }
    }
}
