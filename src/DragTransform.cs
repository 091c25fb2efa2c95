/*
 * Moves this UI object along with a drag, using the change in tap position each frame while a tap
 * is held. Only the enabled axes move, and the position is kept inside clip. Reset tweens the
 * object back to defaultPosition from wherever the drag left it.
 */
using UnityEngine;

public class DragTransform : MonoBehaviour {
	//-------------------------------------------------------------------------------
	//メンバ変数
	public Vector3	defaultPosition;
	public bool		horizontal;
	public bool		vertical;
	/// <summary>
	/// Used as bounds, not as a rectangle: x and width are the minimum and maximum local x, and y
	/// and height are the minimum and maximum local y.
	/// </summary>
	public Rect		clip;

	Camera			m_uiCam;
	bool			m_isDrag;
	Vector3			m_addVector;
	
	//-------------------------------------------------------------------------------
	void Start () {
		if( m_uiCam == null ){
			// The camera is taken from three parent levels up, so this object must sit at least
			// that deep under a Camera.
			m_uiCam = transform.parent.parent.parent.GetComponent<Camera>();
		}
	}
	//-------------------------------------------------------------------------------
	//初期位置に戻る
	public void Reset(){
		//位置を初期化
		TweenPosition tp = transform.GetSafeComponent<TweenPosition>();
		if( tp == null ){
			tp = transform.gameObject.AddComponent<TweenPosition>();
		}
		// Starting from the current local position lets the return run smoothly from wherever the
		// drag stopped.
		tp.from = transform.localPosition;
		tp.to = defaultPosition;
		tp.PlayForward();
	}

	//-------------------------------------------------------------------------------
	public void InputClear(){
		m_isDrag = false;
	}
	//-------------------------------------------------------------------------------
	void Update(){
		if( Singleton<DorviTra>.GetInstance().IsTap() == false ){
			return;
		}
		//動かし始めは座標を記録しておくだけ
		if( Singleton<DorviTra>.GetInstance().IsTapTrigger() == true ){
			// On the first frame of a tap there is no earlier point to compare with, so nothing
			// moves.
			return;
		}

		Vector2 prevPos = m_uiCam.ScreenToWorldPoint( Singleton<DorviTra>.GetInstance().GetPrevTapPoint() );
		Vector2 tapPos = m_uiCam.ScreenToWorldPoint( Singleton<DorviTra>.GetInstance().GetTapPoint() );
		
		// The world-space delta is scaled by half the shorter screen side to turn it into local
		// units: on a 1136x640 screen, a 0.01 delta becomes 3.2.
		Vector2 diffPoint = tapPos - prevPos;
		
		//スクリーンサイズが違うので補正
		if( Screen.width > Screen.height ){
			//横長
			diffPoint *= Screen.height / 2;
		}else{
			diffPoint *= Screen.width / 2;		
		}

		if( horizontal == false ){
			diffPoint.x = 0;
		}
		if( vertical == false ){
			diffPoint.y = 0;
		}

		// Changes under one unit are dropped, which stops jitter while the finger rests.
		if( diffPoint.sqrMagnitude < 1.0F){
			return;
		}
		
		Vector3 movePos = transform.localPosition + new Vector3(diffPoint.x, diffPoint.y , 0);

		movePos.x = Mathf.Clamp( movePos.x, clip.x, clip.width );
		movePos.y = Mathf.Clamp( movePos.y, clip.y, clip.height );


		transform.localPosition = movePos;
		
	}	
}
