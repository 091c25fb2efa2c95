/*
 * While the left mouse button is held, converts the pointer to world space each frame through the
 * Camera on this object's grandparent. If any 2D collider lies at that point, it casts a ray
 * straight down from it and calls CallHit on a CoinMain found on the collider the ray hits.
 */
using UnityEngine;

public class DragHitCoin : MonoBehaviour
{
	//カメラの参照先
	private Camera m_uiCam;
	//ドラッグかどうかの変数
	private bool m_isDrag;
	//コイン
	private CoinMain m_coin;

	private bool GetMouseButtonDown()
	{
		return Input.GetMouseButtonDown( 0 );
	}

	private bool GetMouseButtonUp()
	{
		return Input.GetMouseButtonUp( 0 );
	}

	private Vector3 GetMousePosition()
	{
		return Input.mousePosition;
	}

	private void Awake()
	{
		//カメラの取得
		m_uiCam = this.transform.parent.parent.GetComponent< Camera >();
	}

	//起動
	private void Start()
	{
		m_isDrag = false;
	}

	//更新
	private void Update()
	{
		if ( this.GetMouseButtonDown() )
		{
			// The drag flag is set on press and cleared on release, so the check runs on every
			// frame in between.
			m_isDrag = true;
		}
		//離れたらドラッグ終了
		else if ( this.GetMouseButtonUp() )
		{
			m_isDrag = false;
		}

		//ドラッグ中じゃないなら処理しない
		if ( m_isDrag == false )
		{
			return;
		}

		//カメラの場所をワールド空間に変換
		Vector2 dragPos = m_uiCam.ScreenToWorldPoint( this.GetMousePosition() );

		//ベクトルとのあたり判定 
		Collider2D obj = Physics2D.OverlapPoint( dragPos );
		//なかったら処理しない
		if( !obj )
		{
			return;
		}
		
		//レイキャスト開始
		RaycastHit2D raycastObj =  Physics2D.Raycast ( dragPos, -Vector2.up );
		
		//レイキャストのあたり判定がないときは処理をしない
		if( !raycastObj )
		{
			return;
		}
		
		//レイキャストした場所のオブジェクトとの当たり判定
		GameObject hit = raycastObj.collider.gameObject;
		//コインを取得
		CoinMain coin = hit.GetComponent< CoinMain >();
		//コインでなければ処理しない
		if( !coin )
		{
			return;
		}
		//ヒット状態にする
		coin.CallHit();
	}
}
