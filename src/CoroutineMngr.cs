/*
 * Plain data holder for one coroutine run started through SystemCtrlBase.Coroutine: the owner
 * object, the coroutine method, its argument and a completion callback.
 */
using UnityEngine;
using System.Collections;

public class CoroutineMngr {

	public delegate IEnumerator CoroutineMngrWork( object value_ );

	public GameObject m_parent;
	public CoroutineMngrWork m_method;
	public object m_value;
	public EventDelegate.Callback m_callback;


	public CoroutineMngr( GameObject parent_, CoroutineMngrWork method_, object value_, EventDelegate.Callback cb_ ) {

		m_parent = parent_;
		m_method = method_;
		m_value = value_;
		m_callback = cb_;
	}
}
