/*
 * Fires onSlide once per press when a drag moves more than 80 units horizontally in total; OnPress
 * resets the latch.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlideEvent : MonoBehaviour
{
	private bool m_dragFlag = false;
	public List<EventDelegate> onSlide = new List<EventDelegate>();

	void OnPress( bool isPressed )
	{
		m_dragFlag = false;
	}

	private void OnDrag()
	{
		if( m_dragFlag == false )
		{
			float dragBorder = 80;
			// Uses the total horizontal movement since the press, ignoring direction.
			float dragDelta = Mathf.Abs(UICamera.currentTouch.totalDelta.x);

			if( dragDelta > dragBorder)
			{
				EventDelegate.Execute( onSlide );
				m_dragFlag = true;
			}
		}
    }
}
