using UnityEngine;
// Displays the button to change the model for the proof of concept.

public class ButtonChangeModel : MonoBehaviour {

    void Awake()
	{
		
		// The code which makes it operate within the screen.
		int len = Screen.height / 14;
		Rect rect = new Rect(0, 0, len, len);
		guiTexture.pixelInset = rect;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			
			foreach(Touch touch in Input.touches)
			{
				// Only the Began phase counts, so a held touch changes the model once.
				if(guiTexture.HitTest(touch.position, Camera.main) && touch.phase == TouchPhase.Began)
				{
					LAppLive2DManager.Instance.ChangeModel();
				}
			}
		}
		
	}
	
	void OnMouseDown()
	{
		// Mouse clicks are ignored on mobile, where touches are already handled in Update.
		if(Application.platform != RuntimePlatform.Android
			&& Application.platform != RuntimePlatform.IPhonePlayer)
		{
			LAppLive2DManager.Instance.ChangeModel();
		}
	}
}
