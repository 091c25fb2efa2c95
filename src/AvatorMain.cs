/*
 * Lets the user drag an object over the floor. A drag moves it and updates the layout's cursor
 * when it enters a new active cell. Release reparents it to the floor and snaps it to the last
 * cell.
 */
using UnityEngine;

public class AvatorMain : MonoBehaviour {

	LayoutMain m_layoutMain;
	
	Vector2 m_cellIdx;
	
	void Start () 
	{
		m_layoutMain = transform.parent.parent.parent.parent.gameObject.GetComponent<LayoutMain>();
		
		m_cellIdx = new Vector2( -1f,-1f );
	}

	void OnPress( bool isDown_ )
	{
		if( isDown_ )
		{
			return;
		}
		
		transform.parent = m_layoutMain.GetFloor();
		transform.localPosition = TheaterMain.CellIdxToFloorPosition( m_cellIdx );
		transform.localScale = Vector3.one;
	}
	
	void OnDrag( Vector2 deltaPos_ )
	{
		transform.localPosition += new Vector3( deltaPos_.x, deltaPos_.y, 0f );
		
		Vector3 pos = TheaterMain.GetFloorPosition( transform.position );
		Vector2 idx = TheaterMain.PositionToCellIdx( pos );

		// Positions outside active cells move the object but keep the last valid cell.
		if( !TheaterMain.IsActiveCellIdx( idx ) )
		{
			return;
		}

		if( m_cellIdx != idx )
		{
			m_cellIdx = idx;
			m_layoutMain.SetFloorCursorCellPos( m_cellIdx );
		}
	}
}
