/*
 * Moves this transform by the per-frame drag delta of the DorviTra tap, converted through uiCam
 * into world space and then scaled. Either axis can be locked, and the position is clamped to
 * clip. Reset tweens the transform back to defaultPosition.
 */
using UnityEngine;

public class TransformDragCtrl : MonoBehaviour {
	public Camera uiCam;
	public Vector3 defaultPosition;		// 原点位置.
	public bool horizontal;		// 横方向ドラッグ.
	public bool vertical;		// 縦方向ドラッグ.
	public Rect clip;		// クリップ.
	
	bool m_isDrag;
	Vector3 m_addVector;

	void Start()
	{
		if( uiCam == null ) {
			// The default camera is looked up by this hierarchy path. If the path is absent,
			// GetComponent is called on null and throws.
			uiCam = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
		}
	}

	/// <summary>
	/// 原点に戻る.
	/// </summary>
	public void Reset()
	{
		TweenPosition tp = transform.GetSafeComponent<TweenPosition>();
		if( tp == null ) {
			tp = this.gameObject.AddComponent<TweenPosition>();
		}
		tp.from = transform.localPosition;
		tp.to   = defaultPosition;
		tp.PlayForward();
	}

	public void InputClear()
	{
		m_isDrag = false;
	}

	void Update()
	{
		if( Singleton<DorviTra>.GetInstance().IsTap() == false ) {
			return;
		}

		// The first frame of a tap is skipped, so movement starts on the next frame.
		if( Singleton<DorviTra>.GetInstance().IsTapTrigger() ) {
			return;
		}

		Vector2 prevPos = (Vector2)uiCam.ScreenToWorldPoint(Singleton<DorviTra>.GetInstance().GetPrevTapPoint());
		Vector2 nowPos  = (Vector2)uiCam.ScreenToWorldPoint(Singleton<DorviTra>.GetInstance().GetTapPoint());

		Vector2 vec = nowPos - prevPos;
		if( Screen.width > Screen.height ) {
			// The integer half of the shorter screen side scales the delta. For example, a
			// 1920×1080 landscape screen multiplies it by 540.
			vec *= Screen.height/2;
		}else{
			vec *= Screen.width/2;
		}

		// ロック.
		if( horizontal == false ) {
			vec.x = 0;
		}
		if( vertical == false ) {
			vec.y = 0;
		}

		// Moves shorter than one unit are ignored.
		if( vec.sqrMagnitude < 1.0f ) {
			return;
		}

		Vector3 addVec = transform.localPosition + new Vector3(vec.x, vec.y, 0);
		// clip.width and clip.height act as the maximum x and y, not as sizes. For example, clip
		// (−100, −50, 100, 50) keeps x within −100 to 100.
		addVec.x = Mathf.Clamp(addVec.x, clip.x, clip.width);
		addVec.y = Mathf.Clamp(addVec.y, clip.y, clip.height);

		transform.localPosition = addVec;
	}
}
