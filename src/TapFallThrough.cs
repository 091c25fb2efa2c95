/*
 * Registers its GameObject as NGUI's fallThrough receiver only if none is set, so it gets presses
 * that hit no other widget. The static flags share the held state and a one-frame press edge,
 * computed in Update.
 */
using UnityEngine;

public class TapFallThrough : MonoBehaviour
{
	public static bool IsMouseButtonDown;
	public static bool IsMouseButtonPress;
	static bool PressOld;
	bool isSetObject;

	void OnEnable()
	{
		if(UICamera.fallThrough==null && !isSetObject)
		{
			UICamera.fallThrough = this.gameObject;
			isSetObject = true;
		}
	}

	void OnDisable()
	{
		if(isSetObject)
		{
			UICamera.fallThrough = null;
			isSetObject = false;
		}
	}

	void OnPress(bool isDown)
	{
		IsMouseButtonPress = isDown;
	}

	void Update()
	{
		if(IsMouseButtonPress && !PressOld)
        {
			// True for exactly one Update after the press starts, because PressOld is then set to
			// the held value.
			IsMouseButtonDown = true;
		}else{
			IsMouseButtonDown = false;
		}
		PressOld = IsMouseButtonPress;
	}
}
