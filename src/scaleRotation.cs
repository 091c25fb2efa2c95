using UnityEngine;

/// <summary>
/// A <see cref="Component"/> that rotates a GameObjects.
/// </summary>
public class ScaleRotation : MonoBehaviour
{
    /// <summary>
    /// Speed (degrees per second) to rotate around each axis (in local space).
    /// </summary>
    public float spd;

	float	f;
	Vector3 m_defScale;

    /// <summary>
    /// Begin.
    /// </summary>
    public void Begin()
    {
		m_defScale = transform.localScale;
		f = 0;
		enabled = true;
    }
    /// <summary>
    /// End.
    /// </summary>
    public void End()
    {
		transform.localScale = m_defScale;
		f = 0;
		enabled = false;
    }

    /// <summary>
    /// Applies the rotation.
    /// </summary>
    void Update()
    {
		Vector3 l = transform.localScale;
		// The phase grows by spd times the step count each frame, and x scale follows its cosine,
		// swinging between -1 and 1 so the object appears to flip.
		f += spd * Singleton<DorviTra>.GetInstance().GetCountValue();
		l.x = Mathf.Cos( f );
		transform.localScale = l;
    }

}
