/*
 * Fits the UIRoot and GUI camera to the screen's aspect ratio. SetScreenParam runs at Start, and
 * again every Update while executeInUpdate is set. It picks one UIRoot height, then shrinks the
 * camera viewport to a centered band. The band is letterboxed on screens taller than the manual
 * ratio and pillarboxed on wider ones.
 */
using UnityEngine;

public class ScreenFitter : MonoBehaviour {
	public UIRoot uiRoot;
	public Camera guiCamera;

	public bool executeInUpdate = true;
	public int manualWidth  = 960;
	public int manualHeight = 640;

	public int maxWidth  = 1136;
	public int maxHeight = 640;
	
	void Awake () {
		// 引数が指定されていない場合は自動取得
		if( this.uiRoot == null ) {
			this.uiRoot = GetComponent<UIRoot>();
		}
		if( this.guiCamera == null ) {
			this.guiCamera = GetComponentInChildren<Camera>();
		}

        // Setting manual, maximum and minimum height to the same value keeps the root at one
        // height until SetScreenParam replaces it.
        uiRoot.manualHeight = manualHeight;
        uiRoot.maximumHeight = manualHeight;
        uiRoot.minimumHeight = manualHeight;
	}
	
	void Start () {
		this.SetScreenParam();
	}
	
	void Update () {
		if( executeInUpdate ) {
			this.SetScreenParam();
		}
	}
	
	private void SetScreenParam() {
		Rect rect;
		int uirootHeight;
		
		// On a 1024x768 screen, rate = 768*960 / (1024*640) = 1.125, so uirootHeight = 720. That
		// is above maxHeight, so cameraScale = 1024*640 / (768*960) ≈ 0.889, giving a viewport
		// centered at y ≈ 0.056.
		float rate = ((float)Screen.height * manualWidth) / ((float)Screen.width * manualHeight);
		if( rate > 1f ) {
			// 縦長の画面はWidthを基準にアスペクトを調整
			uirootHeight = (int)(manualHeight * rate);
			float cameraScale;
			if( uirootHeight > maxHeight ) {
				// 左右はみ出さないように画面の幅に合わせる
				cameraScale = ((float)Screen.width * maxHeight) / ((float)Screen.height * manualWidth);
			} else {
				cameraScale = ((float)Screen.width * uirootHeight) / ((float)Screen.height * manualWidth);
			}
			if( cameraScale > 1f ) {
				cameraScale = 1f;
			}
			rect = new Rect(0f, (1f - cameraScale) * 0.5f, 1f, cameraScale);
		} else {
			// 横長の画面はHeightを基準にアスペクトを調整
			uirootHeight = manualHeight;
			float cameraScale = ((float)Screen.height * maxWidth) / ((float)Screen.width * uirootHeight);
			if( cameraScale > 1f ) {
				cameraScale = 1f;
			}
			rect = new Rect((1f - cameraScale) * 0.5f, 0f, cameraScale, 1f);
		}
		
		if( uiRoot.manualHeight != uirootHeight ) {
			uiRoot.manualHeight = uirootHeight;
            uiRoot.maximumHeight = uirootHeight;
            uiRoot.minimumHeight = uirootHeight;
		}
		if( rect != guiCamera.rect ) {
			guiCamera.rect = rect;
		}
		// Orthographic size follows the viewport height fraction, so a full-height viewport gives
		// 1.
		if( guiCamera.orthographicSize != rect.height ) {
			guiCamera.orthographicSize = rect.height;
		}
	}
}
