/*
 * Makes NGUI child widgets refresh after a watched transform moves. LateUpdate notes and clears
 * each transform's hasChanged flag, and the next Update calls MarkAsChanged on every cached
 * widget, so the refresh lands one frame later.
 */
using UnityEngine;

public class CheckChildWidgetChanged : MonoBehaviour
{
		private UIWidget[]	_wis;

		public Transform[]	m_MonitoredTransform;

		private bool		_mark = false;
		
		/// <summary>
		/// The widget list is only gathered at Awake, so call this again after children are added
		/// or removed.
		/// </summary>
		public void SetChildWidget()
		{
				_wis=gameObject.GetComponentsInChildren<UIWidget>();
		}
		
		void Awake()
		{
		        if( m_MonitoredTransform.Length == 0 )
			    {
			        m_MonitoredTransform = new Transform[1];
			        m_MonitoredTransform[0] = gameObject.transform;
		        }
		        	SetChildWidget();
		}

		void Update()
		{
		        if( _mark == true )
		        {
		                _mark = false;
		                foreach( UIWidget w in _wis )
		                {
		                        w.MarkAsChanged();
		                }
		        }
		}

		void LateUpdate()
		{
			    foreach( Transform t in m_MonitoredTransform )
			    {  
			        if (t.hasChanged)
			        {
			           t.hasChanged = false;

			           _mark = true;
			        }
			    }
		}
}
