// Stand-in for the native web view plug-in (WebViewObject): keeps URL, margins, visibility and settings; no page runs, so scripts reach nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public Action<string> callback;
	public string url;
	public int marginLeft, marginTop, marginRight, marginBottom;
	public bool visibility;
	public bool scroll;
	public bool touchThrough;
	public float selfTimeout;
	public List<string> evaluated = new List<string>();

	public void Init(Action<string> cb) { callback = cb; }
	public void LoadURL(string u) { url = u; Debug.Log("WebViewObject: LoadURL " + u); }	// (logged: the page a user would see)
	public void EvaluateJS(string js) { evaluated.Add(js); }
	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left; marginTop = top; marginRight = right; marginBottom = bottom;
	}
	public void SetVisibility(bool v) { visibility = v; }
	public void setScroll(bool enable) { scroll = enable; }
	public void setTouchThrough(bool enable) { touchThrough = enable; }
	public void setSelfTimeout(float time) { selfTimeout = time; }
	public void removeURLCache() { }
}
