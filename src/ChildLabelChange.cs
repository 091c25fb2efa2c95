/*
 * Sets the text of the first UILabel found among this object's children.
 */
using UnityEngine;

public class ChildLabelChange : MonoBehaviour
{
    private UILabel m_label;

	void Awake()
    {
        if( m_label == null )
        {
            m_label = GetComponentInChildren<UILabel>();
        }
	}

    public void Change( string text_ )
    {
        // Looks the label up again if Awake found none. With no label, the text is dropped.
        if( m_label == null )
        {
            m_label = GetComponentInChildren<UILabel>();
        }

        if( m_label != null )
        {
            m_label.text = text_;
        }
    }
}
