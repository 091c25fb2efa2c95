/*
 * Runs requests as tasks on the shared update system and keeps one pending order per request
 * method name in a Hashtable. Each task gets RequestWork as its init step, which shows the
 * connecting and guard mask layers and fires the request. RequestWaitWork is its main step and
 * returns false while the request manager reports a request in progress. CallBackWork is its term
 * step: it hides the layers, fires the callback and frees the name. A second Request for the same
 * method name returns false until that entry is removed.
 */
using UnityEngine;
using System.Collections;


public class RequestSystemCtrl : SystemCtrlBase {

	private class REQUEST_ORDER {

		public string m_requestName;
		public EventDelegate m_requestEvent;
		public EventDelegate m_callbackEvent;


		public REQUEST_ORDER( EventDelegate.Callback request_, EventDelegate.Callback cb_ ) {

			m_requestName = request_.Method.Name;

			m_requestEvent = new EventDelegate();
			// Both callbacks must be instance methods on MonoBehaviours, because each Target is
			// cast to MonoBehaviour.
			m_requestEvent.Set( ( MonoBehaviour )request_.Target, request_.Method.Name );

			m_callbackEvent = new EventDelegate();
			m_callbackEvent.Set( ( MonoBehaviour )cb_.Target, cb_.Method.Name );
		}
	}

	private Hashtable m_requestOrderHash;



	public bool Request( EventDelegate.Callback request_, EventDelegate.Callback cb_ ) {

		if ( m_requestOrderHash == null ) {

			m_requestOrderHash = new Hashtable();
		}

		if ( m_requestOrderHash.ContainsKey( request_.Method.Name ) ) {

			return false;
		}

		REQUEST_ORDER _order = new REQUEST_ORDER( request_, cb_ );

		m_requestOrderHash.Add( _order.m_requestName, _order );

		this.AddTask( RequestWaitWork, _order.m_requestName, RequestWork, CallBackWork );

		return true;
	}



	private bool RequestWork( object value_ ) {

		string _key = ( string )value_;

		REQUEST_ORDER _order = ( REQUEST_ORDER )m_requestOrderHash[ _key ];

		this.DispConnectingLayer( true );
		this.DispGuardMaskLayer( true );

		_order.m_requestEvent.Execute();

		return true;
	}



	private bool RequestWaitWork( object value_ ) {

		if ( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( false ) ) {

			return false;
		}

		return true;
	}



	private bool CallBackWork( object value_ ) {

		string _key = ( string )value_;

		REQUEST_ORDER _order = ( REQUEST_ORDER )m_requestOrderHash[ _key ];

		this.DispConnectingLayer( false );
		this.DispGuardMaskLayer( false );

		_order.m_callbackEvent.Execute();

		// The callback runs before removal, so a Request for the same method made inside that
		// callback is refused.
		m_requestOrderHash.Remove( _key );

		return true;
	}
}
