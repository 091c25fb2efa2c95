/*
 * Marker component holding one arbitrary value, found and cached by ComponentCtrl's search.
 */
using UnityEngine;

public class SystemSearchObject : MonoBehaviour {

	public object m_value;

	public SystemSearchObject() {

	}

	public void SetValue( object value_ ) {
		
		m_value = value_;
	}
	
	
	
	public object GetValue() {
		
		return m_value;
	}
}
