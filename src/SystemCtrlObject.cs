/*
 * Spawned UI object that caches its own child widgets on Init and carries one arbitrary value
 * through SetValue and GetValue.
 */
using UnityEngine;

public class SystemCtrlObject : ComponentCtrl {

	private object m_value;
	public delegate void OnClickButton( ScrollListBuilderObject obj_ );
	public OnClickButton onClick;


	public SystemCtrlObject() {
	}



	public void Init() {

		SearchBasicComponent();
	}



	public void SetValue( object value_ ) {

		m_value = value_;
	}



	public object GetValue() {

		return m_value;
	}

}
