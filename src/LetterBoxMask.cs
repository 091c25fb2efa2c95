/*
 * Places or hides the top and bottom mask objects once, at Awake, by comparing the screen's
 * height-to-width ratio with 640/1136. It also switches the mask camera between depth-only
 * clearing and solid black clearing.
 */
using UnityEngine;

public class LetterBoxMask : MonoBehaviour {
 
    public GameObject TopMask;
    public GameObject BottomMask;
   
    public Camera MaskCamera;

    private void Awake() {
        SetupMask();
    }

    public void SetClearFlagDepth() {
        MaskCamera.clearFlags = CameraClearFlags.Depth;
    }

    public void SetClearFlagColor() {
        MaskCamera.clearFlags = CameraClearFlags.SolidColor;
        MaskCamera.backgroundColor = Color.black;
    }
   
    void SetupMask () { 
     
     float targetaspect = 640f / 1136f;
     float windowaspect = (float)Screen.height / (float)Screen.width;
     float scaleheight = windowaspect/targetaspect;
 
     // For example, a 1280x960 screen gives 0.75/0.563, about 1.33, so scale is about 0.75 and the
     // masks sit at about ±4.47. A ratio at or below 640/1136 hides both masks.
     if (scaleheight > 1.0f) {
 
	        float scale = 1f / scaleheight;

	        TopMask.transform.localPosition = new Vector3(0, 5.95f * scale, 0);
	        BottomMask.transform.localPosition = new Vector3(0, -5.95f * scale, 0);

     } else {

        TopMask.SetActive(false);
        BottomMask.SetActive(false);
    }
  }
}
