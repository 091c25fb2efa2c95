/*
 * Relays NGUI click, press, drag and drop messages to assignable delegates and passes this object
 * as the sender. Delegates that are not set are skipped.
 */
using UnityEngine;


public class EventListener : MonoBehaviour
{
	public object parameter;
	public VoidDelegate mOnClick;
	public BoolDelegate mOnPress;
	public VectorDelegate mOnDrag;
	public ObjectDelegate mOnDrop;

	void OnClick()
	{
		if(mOnClick != null) mOnClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if(mOnPress != null) mOnPress(gameObject, isPressed);
	}

	void OnDrag(Vector2 delta)
	{
		if(mOnDrag != null) mOnDrag(gameObject, delta);
	}

	void OnDrop(GameObject go)
	{
		if(mOnDrop != null) mOnDrop(gameObject, go);
	}

	/// <summary>
	/// Returns the existing listener or adds a new one, so repeated calls share a single component.
	/// </summary>
	static public EventListener Get(GameObject go)
	{
		EventListener c = go.GetComponent<EventListener>();
		if(c == null) c = go.AddComponent<EventListener>();
		return c;
	}
}
