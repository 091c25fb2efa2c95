/*
 * Draws a gauge by shrinking a UITexture along one axis to a fraction of its original size. The UV
 * rectangle is cut to the same fraction, so the image is cropped rather than squashed. The
 * original size is recorded the first time the texture property looks up its component.
 */
using UnityEngine;

public class GageUVAction : MonoBehaviour {

	public enum CTRL {
		HORIZONTAL = 0,
		VERTICAL = 1
	}

	public CTRL ctrl;

	UITexture m_tex;
	Vector2 m_orgSize;


	//-------------------------------------------------------------------
	public UITexture texture{
		get {
			if( m_tex == null ){
				m_tex = transform.GetSafeComponent<UITexture>();
				if( m_tex == null ){
					Singleton<LogCatcher>.GetInstance().LogError( "GageUVAction: texture not found" );
					Destroy( this );
					return null;
				}
				// Recorded once, so later Set calls always scale from the starting size and not
				// the current one. For example, a width of 200 with a value of 0.25 gives a width
				// of 50 and a UV width of 0.25.
				m_orgSize.x = m_tex.width;
				m_orgSize.y = m_tex.height;
			}
			return m_tex;
		}
		set { m_tex = value; }
	}

	//-------------------------------------------------------------------
	public void Set( float value_ ){
		// Values outside the range are limited: 1.5 acts as 1 and a negative value acts as 0.
		value_ = Mathf.Clamp( value_, 0f, 1f );
		Rect rect = texture.uvRect;
		if( ctrl == CTRL.HORIZONTAL ){
			texture.width = (int)( m_orgSize.x * value_ );
			rect.width = value_;
		}
		if( ctrl == CTRL.VERTICAL ){
			texture.height = (int)( m_orgSize.y * value_ );
			rect.height = value_;
		}
		texture.uvRect = rect;
	}
}
