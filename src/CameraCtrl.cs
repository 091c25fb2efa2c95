/*
 * Letterboxes or pillarboxes the camera once at start so a 960x640 layout fits the screen,
 * allowing up to 1136 wide or 640 tall before bars appear, then removes this component.
 */
using UnityEngine;


public class CameraCtrl : MonoBehaviour {

	public int manualWidth = 960;
	public int manualHeight = 640;

	public int maxWidth = 1136;
	public int maxHeight = 640;


	void Start () {

		Camera camera = this.gameObject.GetComponent<Camera>();

		Rect rect;

		int h;

		// The screen's aspect divided by the layout's aspect. For example, 1024x768 gives
		// 768*960/(1024*640) = 1.125, then h = 720 > 640, so s = 1024*640/(768*960) ≈ 0.889, which
		// gives bars of ≈0.056 at the top and bottom.
		float device_aspect = (float)(Screen.height * manualWidth) / (float)(Screen.width * manualHeight);

		if (device_aspect > 1.0f)
		{
			h = (int)(manualHeight * device_aspect);

			float s;

			// 形補正も。
			if (h > maxHeight)
			{
				s = (float)(Screen.width * maxHeight) / (float)(Screen.height * manualWidth);
			}
			else
			{
				s = (float)(Screen.width * h) / (float)(Screen.height * manualWidth);
			}

			if (s > 1.0f)
			{
				s = 1.0f;
			}

			rect = new Rect(0.0f, (1.0f - s) * 0.5f, 1.0f, s);
		}
		else
		{
			h = manualHeight;

			// For example, 1280x640 gives s = 640*1136/(1280*640) = 0.8875 of the width, centred.
			float s = (float)(Screen.height * maxWidth) / (float)(Screen.width * h);

			if (s > 1.0f)
			{
				s = 1.0f;
			}
			rect = new Rect((1.0f - s) * 0.5f, 0.0f, s, 1.0f);
		}

		camera.rect = rect;

		// Destroy.
		Destroy(this);
	}
	
	
}
