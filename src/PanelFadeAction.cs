/*
 * Fades a panel's alpha linearly from one value to another over a duration, then runs the stored
 * callback once and disables itself. Children are turned off whenever the panel sits at alpha 0,
 * both at Awake and after a fade that ends at 0. They are turned back on when a fade begins.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelFadeAction : MonoBehaviour 
{
	UIPanel m_panel;
	public float from = 1f;
	public float to;
	public float duration;
	public float limitFps = 50;
	
	float m_value;
	float m_time;
	EventDelegate m_callback;
	int m_try;
	List<Transform> m_childList;

	void Awake()
	{
		m_panel = transform.GetSafeComponent<UIPanel>();
		Transform[] children = transform.GetComponentsInChildren<Transform>();
		if(children != null)
		{
			m_childList = new List<Transform>();
			foreach(Transform child in children)
			{
				if(transform == child) continue;
				m_childList.Add(child);
				if(m_panel.alpha == 0f)
				{
					child.gameObject.SetActive(false);
				}
			}
		}
	}
	
	public void SetCallback(EventDelegate.Callback cb_)
	{
		// The callback is stored as a target and a method name, so its target must be a
		// MonoBehaviour or the cast throws.
		m_callback = new EventDelegate((MonoBehaviour)cb_.Target, cb_.Method.Name);
	}
 	
	public void Begin(float from_,float to_,float duration_,EventDelegate.Callback cb_)
	{
		from = from_;
		m_panel.alpha = from;
		to = to_;
		duration = duration_;
		m_callback = new EventDelegate((MonoBehaviour)cb_.Target, cb_.Method.Name);
		// Enabling triggers OnEnable, which resets time and step from the fields set above; an
		// already enabled component is reset by calling it directly.
		if(enabled)
		{
			OnEnable();
		}
		enabled = true;
		if(m_childList != null)
		{
			foreach(Transform child in m_childList)
			{
				child.gameObject.SetActive(true);
			}
		}
	}
	
	void OnEnable()
	{
		m_panel.alpha = from;
		m_time = 0;
		m_value = to - from;
		m_try = 0;
	}
	
	void Update()
	{
		float d = Time.deltaTime;
		// Frames slower than limitFps are skipped, up to 60 per fade, so a slow frame does not
		// make the alpha jump. With a limit of 50, a 0.05 s frame (20 fps) is skipped.
		if( 1.0f/d < limitFps && m_try < 60)
		{
			Debug.Log("fps under score: " + (1f/d));
			++m_try;
			return;
		}
		
    	m_time += d;
		// For example, a fade from 1 to 0 over 0.5 s gives alpha 0.5 at 0.25 s.
		m_panel.alpha = from + (m_value * (m_time / duration));
		if( m_time >= duration )
		{
			m_panel.alpha = to;
			if(m_callback != null)
			{
				m_callback.Execute();
			}
			m_callback = null;
			m_try = 0;
			enabled = false;
			if(m_childList != null && m_panel.alpha == 0f)
			{
				foreach(Transform child in m_childList)
				{
					child.gameObject.SetActive(false);
				}
			}
		}
	}
}
