/*
 * Animates a coin as a three-phase state machine run from Update. In spin-up it flips the coin by
 * setting its x scale to a cosine and drifts it upward. In the move phase it carries the coin
 * toward tgtPoint along a sine ease. At the end it enables a TweenScale component and idles.
 * OnScaleFinished restores the start position, scale, counters and mode, then deactivates the
 * object, so enabling it again replays from spin-up.
 */
using UnityEngine;

public class CoinGetAction : MonoBehaviour
{		
	//転送フレームレート
	private const float FPS = 60f;

	//回転スピード
	public	float			rotateSpd;	//表裏切り替え速度
	public	Vector3			tgtPoint;	//終点
	public	GameObject		termEfct;	//エフェクトオブジェクト

	private	Vector3 	m_Scale;
	private	Vector3 	m_ResetPos;	//初期位置
	private	Vector3 	m_OrgPos;	//進行開始位置(補完による)
	private	float		m_MoveDist;
	private	Vector3 	m_MoveVec;
	private	float		m_Rad;
	private	float		m_Count;
	private	string		m_Mode;

	void Start () 
	{
		m_ResetPos = this.transform.position;

		m_Scale = Vector3.one;
		m_Rad = 0f;
		m_Count = 0f;

		//初速
		m_Mode = "SPIN_UP";
	}

	private void UpdateCount( float add_ )
	{
		// The count is kept in 60 fps frame units whatever the real frame rate: at 30 fps each
		// call adds about 2 for an add_ of 1.
		m_Count += add_ * Time.deltaTime * FPS;
	}

	private void UpdateSpin()
	{
		//表裏の表現、コサイン
		m_Scale.x = Mathf.Cos( m_Rad );
		this.transform.localScale = m_Scale;
		m_Rad = ( m_Rad + rotateSpd ) % 360f;
	}

	public void OnScaleFinished()
	{	
		//コイン使用
		this.transform.position = m_ResetPos;
		this.transform.localScale = Vector3.one;
		m_Rad = 0f;
		m_Count = 0f;
		m_Mode = "SPIN_UP";

		//コイン非表示
		this.gameObject.SetActive( false );
		//自分自身を休眠
		this.enabled = false;

		return;
	}

	void Update () 
	{
		switch( m_Mode )
		{
		case "SPIN_UP":
		{
			UpdateCount( 1f );
			UpdateSpin();

			//画面手前に表現したいので、カメラ方向に小加速
			Vector3 add = Vector3.up * 0.001f;
			this.transform.position += add;

			//一定フレームで終点移動モードへ移行
			if( m_Count >= 45f )
			{
				m_Count = 0f;
				// The move start is taken here, after the upward drift, so the ease begins where
				// spin-up left the coin.
				m_OrgPos = this.transform.position;
				m_MoveVec = tgtPoint - m_OrgPos;
				m_MoveDist = m_MoveVec.magnitude;
				m_MoveVec.Normalize();
				m_Mode = "MOVE_TGT";
			}
			break;
		}
		case "MOVE_TGT":
		{
			UpdateCount( 1f );
			UpdateSpin();

			//初速からは距離が離れているのでsinを適当に。70回で25.5°(pi*0.144)=0.08
			//原点補正する(itween的な補完)
			float dist = m_MoveDist * Mathf.Sin( 0.080f * m_Count );
			this.transform.position = m_OrgPos + m_MoveVec * dist;

			//終わったら移動先に変換エフェクト
			if( m_Count > 20f )
			{
				m_Count = 0;

				this.transform.localScale = Vector3.one;
				this.GetComponent<TweenScale>().enabled = true;
				m_Mode = "TERM";
			}
			break;
		}
		case "TERM":
		{
			//消滅処理開始
			break;
		}
		default:
		{
			break;
		}
		}
	}
}
