/*
 * Runs one scripted motion or animation on a visitor sprite, chosen by the work type in its
 * serialized ExtraActionParam. Start captures the starting transform and either precomputes the
 * motion, such as a bounce target or parabola velocity, or starts an animation or present drop.
 * Update advances the time-based kinds with the per-frame count until m_Param.frame is reached. A
 * finishing kind sends OnActionFinish to its own object and disables itself; the flip, quake,
 * bounding and parabolic kinds then also send each name in callbacks.
 */
using System;
using UnityEngine;

/// <summary>
/// Which fields matter depends on workType: e.g. frame is the length of QUAKE and PARABOLIC_MOTION
/// and of each DISP_BOUNDING leg, and num is the number of bounding legs.
/// </summary>
[Serializable]
public class ExtraActionParam
{
	public enum WORK_TYPE
	{
		SCALE_ROTATION = 0,
		SCALE_FLIP,
		QUAKE,
		DISP_BOUNDING,
		PARABOLIC_MOTION,
		ANIM_SMILE,		// 観客モーション - 笑顔アニメーション
		ANIM_IDLE,		// 観客モーション - 通常待機
		ANIM_SPIN,		// 観客モーション - スピン
		MOVE_EFFECT_ON,
		MOVE_EFFECT_OFF,
		DROP_PRESENT,
	}

	public WORK_TYPE	workType;
	public bool isScaleRotation;			// SCALE_FLIP 使用時の、回転を行うかどうかのフラグ
	/// <summary>
	/// Emits a particle at the sprite's position every timming count units; only DISP_BOUNDING
	/// looks up the particle pool this needs.
	/// </summary>
	public bool isOwnPosParticle;
	public Vector3 tgtPos;
	public Vector3 addPos;
	/// <summary>
	/// Radians per count unit for flip, rotation and quake, but a per-frame distance for
	/// DISP_BOUNDING, which does not scale it by the count.
	/// </summary>
	public float spd;
	/// <summary>
	/// PARABOLIC_MOTION multiplies y by this before each step and divides after, so it must be
	/// non-zero.
	/// </summary>
	public float coefficient = 1.0f;
	public int frame;
	public int num;
	public float timming;
	/// <summary>
	/// Message names sent after OnActionFinish; Clone, Copy and the finishing code need it
	/// non-null.
	/// </summary>
	public string[] callbacks;
}

public class ExtraAction : MonoBehaviour {

	const float GRAVITY = -9.8f;
	const float DT = 0.05f;

	public ExtraActionParam m_Param;
	private int m_visitorId = -1;
	private VisitorMain m_visitorMain;

	private Vector3 m_Pos;
	private Vector3 m_WorkPos;
	private Vector3 m_To;
	private Vector3 m_Move;
	private Vector3 m_Scale;
	/// <summary>
	/// Angle fed to Mathf.Cos for flip and rotation, and to Mathf.Sin for quake.
	/// </summary>
	private float m_Rad;
	private bool m_isRev;
	/// <summary>
	/// Time accumulated by CountUpdate toward m_Param.frame.
	/// </summary>
	private float m_Count;
	private int m_Num;
	private int m_Idx;
	/// <summary>
	/// Sprite depth saved before DISP_BOUNDING raises it, restored when bounding ends.
	/// </summary>
	private int m_depth;

	private NGUIParticlePool m_Particle;
	private float m_timmingCount;
	
	/// <summary>
	/// Twelve edge targets in clockwise order: top row left to right, right side downward, bottom
	/// row right to left, left side upward.
	/// </summary>
	private static Vector3[] m_tblBoundTgtPos =
	{
		new Vector3(-320f, 478f, 0),
		new Vector3(0f, 478f, 0),
		new Vector3(320f, 478f, 0),
		new Vector3(638f, 300f, 0),
		new Vector3(638f, 0f, 0),
		new Vector3(638f, -200f, 0),
		new Vector3(320f, -563f, 0),
		new Vector3(0f, -563f, 0),
		new Vector3(-320f, -563f, 0),
		new Vector3(-638f, -200f, 0),
		new Vector3(-638f, 0f, 0),
		new Vector3(-638f, 300f, 0),
	};

	DropBoxUpdate m_presentBox;

	void Start () {

		if( m_visitorMain == null )
		{
			// The visitor index is the second '_'-separated part of this object's name.
			m_visitorId = int.Parse(transform.name.Split('_')[1]);
			m_visitorMain = (VisitorMain)Singleton<TheaterComponent>.GetInstance().activeVisitorList[m_visitorId];
		}

		switch( m_Param.workType )
		{
		case ExtraActionParam.WORK_TYPE.SCALE_ROTATION:
			m_Scale = transform.localScale;
			break;

		case ExtraActionParam.WORK_TYPE.SCALE_FLIP:
			m_Scale = transform.localScale;
			// A mirrored sprite starts at half a turn and runs backward, so the flip always ends
			// with the x sign opposite to where it started.
			if( m_Scale.x < 0 ){ m_Rad = 3.14f; m_isRev = true; }
			break;

		case ExtraActionParam.WORK_TYPE.QUAKE:	// QUAKEは時間指定でかつ、1Loopで1回の挙動
			m_Pos = transform.localPosition;
			break;

		case ExtraActionParam.WORK_TYPE.DISP_BOUNDING:
			m_Pos = transform.localPosition;
			m_Scale = transform.localScale;
			m_WorkPos = m_Pos;
			// The integer overload excludes the upper bound, so any of the 12 targets can be
			// picked.
			m_Idx = UnityEngine.Random.Range(0, 12);
			m_To = m_tblBoundTgtPos[m_Idx];
			m_Move = (m_To - m_WorkPos).normalized;
			m_Num = 0;
			// The yaw of (x,0,y) is the move angle clockwise from up; negating it as a Z rotation
			// turns the sprite's up axis along the move, e.g. moving right gives 90 and a Z of
			// -90.
			float rot = Quaternion.LookRotation (
				new Vector3(m_Move.x,0,m_Move.y)
				).eulerAngles.y;
			transform.eulerAngles = new Vector3(0f, 0f, -rot);

			UISprite sprite = GetComponent<UISprite>();
			m_depth = sprite.depth;
			sprite.depth += 800;

			m_Particle = transform.parent.parent.FindChild("EffectParticle").GetComponent<NGUIParticlePool>();

			break;

		case ExtraActionParam.WORK_TYPE.PARABOLIC_MOTION:
			m_Pos = transform.localPosition;

			// 放物線軌道を求める
			float frame = (float)m_Param.frame;

			// 移動量計算
			m_Move.x = (m_Param.tgtPos.x - m_Pos.x) / frame;
			// x covers the distance evenly over frame steps; y is the scaled rise plus the gravity
			// drop over those steps, e.g. frame 10 and a scaled rise of 100 give (100 + 24.5) / 10
			// = 12.45.
			float moveY = (m_Param.tgtPos.y*m_Param.coefficient - m_Pos.y*m_Param.coefficient);
			m_Move.y = (moveY - 0.5f * frame * frame * GRAVITY * DT) / frame;
			break;

		case ExtraActionParam.WORK_TYPE.ANIM_SMILE:
			// When the GET animation finishes, OnFinishedAnimation ends this action.
			m_visitorMain.PlayAnimationStrong(VisitorMain.VISITOR_ANIM.GET, OnFinishedAnimation);
			break;
		
		case ExtraActionParam.WORK_TYPE.ANIM_IDLE:
			m_visitorMain.PlayAnimationStrong(VisitorMain.VISITOR_ANIM.IDLE, OnFinishedAnimation);
			break;

		case ExtraActionParam.WORK_TYPE.ANIM_SPIN:
			m_visitorMain.PlayAnimationStrong(VisitorMain.VISITOR_ANIM.IDOL_ACTION_MAX, null);
			break;

		case ExtraActionParam.WORK_TYPE.MOVE_EFFECT_ON:
			transform.GetSafeComponent<VisitorMoveEffectUpdate>().enabled = true;
			break;

		case ExtraActionParam.WORK_TYPE.MOVE_EFFECT_OFF:		// OFFは時点でOFF
			transform.GetSafeComponent<VisitorMoveEffectUpdate>().enabled = false;
			// Finishes inside Start, so Update never runs for this kind.
			transform.SendMessage("OnActionFinish");
			enabled = false;
			break;

		case ExtraActionParam.WORK_TYPE.DROP_PRESENT:

			// プレゼントの箱を落としてフェードアウトさせる
			if( m_presentBox == null ){ m_presentBox = transform.SafeFind("PresentBox").GetSafeComponent<DropBoxUpdate>(); }
			m_presentBox.gameObject.SetActive( true );
			m_presentBox.Setting();
			m_presentBox.enabled = true;
			break;

		}

		if( m_Param.isScaleRotation )
		{
			// 保持してる場合はそれを使う
			m_Scale = transform.localScale;
		}
	}

	public void OnFinishedAnimation()
	{
		transform.SendMessage("OnActionFinish");
		enabled = false;
	}

	public ExtraActionParam GetParam()
	{
		return m_Param;
	}

	/// <summary>
	/// The new instance gets its own copy of the parameters, including a separate callbacks array.
	/// </summary>
	public ExtraAction Clone()
	{
		ExtraAction inst = new ExtraAction();
		inst.m_Param = new ExtraActionParam ();

		inst.m_Param.workType = m_Param.workType;
		inst.m_Param.isScaleRotation = m_Param.isScaleRotation;
		inst.m_Param.isOwnPosParticle = m_Param.isOwnPosParticle;
		inst.m_Param.tgtPos = m_Param.tgtPos;
		inst.m_Param.addPos = m_Param.addPos;
		inst.m_Param.spd = m_Param.spd;
		inst.m_Param.coefficient = m_Param.coefficient;
		inst.m_Param.frame = m_Param.frame;
		inst.m_Param.num = m_Param.num;
		inst.m_Param.timming = m_Param.timming;

		inst.m_Param.callbacks = new string[m_Param.callbacks.Length];
		for( int i=0; i<m_Param.callbacks.Length; i++ )
		{
			inst.m_Param.callbacks[i] = m_Param.callbacks[i];
		}

		return inst;
	}

	/// <summary>
	/// Replaces m_Param with a copy of base_, so later changes to base_ do not reach this action.
	/// </summary>
	public void Copy( ExtraActionParam base_ )
	{
		m_Param = new ExtraActionParam ();

		m_Param.workType = base_.workType;
		m_Param.isScaleRotation = base_.isScaleRotation;
		m_Param.isOwnPosParticle = base_.isOwnPosParticle;
		m_Param.tgtPos = base_.tgtPos;
		m_Param.addPos = base_.addPos;
		m_Param.spd = base_.spd;
		m_Param.coefficient = base_.coefficient;
		m_Param.frame = base_.frame;
		m_Param.num = base_.num;
		m_Param.timming = base_.timming;

		m_Param.callbacks = new string[base_.callbacks.Length];
		for( int i=0; i<base_.callbacks.Length; i++ )
		{
			m_Param.callbacks[i] = base_.callbacks[i];
		}
	}

	/// <summary>
	/// m_Count is not reset here, so this keeps returning true once frame is reached; only
	/// DISP_BOUNDING resets it, once per leg.
	/// </summary>
	bool CountUpdate()
	{
		m_Count += DorviTra.GetInstance().GetCountValue();
		if( m_Count >= (float)m_Param.frame )
		{
			return true;
		}
		return false;
	}

	float GetDeltaTimeSpd()
	{
		return m_Param.spd * DorviTra.GetInstance().GetCountValue();
	}

	// Update is called once per frame
	void Update () {

        // x scale becomes cos(m_Rad), so only y and z of m_Scale are kept. On SCALE_FLIP with
        // isScaleRotation, both this block and the flip case add to m_Rad, so the angle advances
        // twice per frame.
        if( m_Param.workType == ExtraActionParam.WORK_TYPE.SCALE_ROTATION ||
			m_Param.isScaleRotation )
		{
			// 共通の回転挙動
			Vector3 tmp = m_Scale;
			tmp.x = Mathf.Cos( m_Rad );
			transform.localScale = tmp;
          	m_Rad += GetDeltaTimeSpd();
        }

		switch( m_Param.workType )
		{

		case ExtraActionParam.WORK_TYPE.SCALE_FLIP:
			// Rot
			if( !m_isRev ) { m_Rad += GetDeltaTimeSpd(); }
			else { m_Rad -= GetDeltaTimeSpd(); }
			Vector3 tmp2 = m_Scale;
			tmp2.x = Mathf.Cos( m_Rad );
			transform.localScale = tmp2;

			// タイミングで動作
			if( m_Rad >= 3.14f || m_Rad <= 0.0f )
			{
				// Fires once the angle passes either end of its half turn, whichever direction it
				// was running.
				transform.SendMessage("OnActionFinish");
				enabled = false;
				if( m_Param.callbacks.Length > 0 )
				{
					for( int i=0; i<m_Param.callbacks.Length; i++ )
					{
						transform.SendMessage(m_Param.callbacks[i]);
					}
				}
			}
			break;

		case ExtraActionParam.WORK_TYPE.QUAKE:
			// Quake
			Vector3 tmp3 = m_Pos;
			tmp3 += m_Param.addPos * Mathf.Sin( m_Rad );
			transform.localPosition = tmp3;

          	// The angle wraps at 3.14, so the sine stays non-negative and the offset swings from 0
          	// to addPos and back repeatedly.
          	m_Rad = (m_Rad + GetDeltaTimeSpd())%3.14f;

			// タイミングで動作
			if( CountUpdate() )
			{
				// Snaps back to the start so the quake leaves no offset.
				transform.localPosition = m_Pos;
				transform.SendMessage("OnActionFinish");
				enabled = false;
				if( m_Param.callbacks.Length > 0 )
				{
					for( int i=0; i<m_Param.callbacks.Length; i++ )
					{
						transform.SendMessage(m_Param.callbacks[i]);
					}
				}
			}
			break;

		case ExtraActionParam.WORK_TYPE.DISP_BOUNDING:

			// DispとBoundingを同時にやるので注意
			// Disp
			Vector3 move = transform.localPosition;
			// Each leg ends after frame count units rather than on arrival, then snaps to its
			// target.
			move = move + m_Move * m_Param.spd;
			transform.localPosition = move;

			// タイミングで動作
			if( CountUpdate() )
			{
				m_Num++;
				if( m_Num < m_Param.num )
				{
					transform.localPosition = m_tblBoundTgtPos[m_Idx];
					m_Count = 0f;

					// Gives 4 to 8, so the next target is 4 to 8 places further round the
					// clockwise table, e.g. index 10 plus 5 is 15 % 12 = 3; adjacent targets are
					// never picked.
					int rand = UnityEngine.Random.Range(4, 9);
					uint idx = (uint)m_Idx + (uint)rand;
					idx = idx % 12;
					Debug.Log( m_Idx.ToString() + " > " + idx.ToString() );
					m_Idx = (int)idx;

					m_To = m_tblBoundTgtPos[m_Idx];
					// The direction is measured from the current position, which is the target
					// just reached, so the sprite travels toward the new target.
					m_Move = (m_To - transform.localPosition).normalized;
					float rot2 = Quaternion.LookRotation (
						new Vector3(m_Move.x,0,m_Move.y)
					).eulerAngles.y;
					transform.eulerAngles = new Vector3(0f, 0f, -rot2);
				}
				else
				{
					GetComponent<UISprite>().depth = m_depth;
					// Parked 1024 units above its start, with rotation and depth restored.
					transform.localPosition = m_Pos + new Vector3(0f,1024f,0);
					transform.eulerAngles = Vector3.zero;
					transform.SendMessage("OnActionFinish");
					enabled = false;
					if( m_Param.callbacks.Length > 0 )
					{
						for( int i=0; i<m_Param.callbacks.Length; i++ )
						{
							transform.SendMessage(m_Param.callbacks[i]);
						}
					}
				}
			}


			break;

		case ExtraActionParam.WORK_TYPE.PARABOLIC_MOTION:

			// 放物線軌道を求める
			// Disp
			Vector3 move2 = m_Move * DorviTra.GetInstance().GetCountValue();
			m_Move.y += GRAVITY * 0.05f * DorviTra.GetInstance().GetCountValue();
			move2.y += GRAVITY * 0.05f * DorviTra.GetInstance().GetCountValue();

			Vector3 workPos = transform.localPosition;
			workPos.x += move2.x;
			// y is stepped in scaled space, so a coefficient of 2 halves the vertical step in
			// local units.
			workPos.y = workPos.y * m_Param.coefficient;
			workPos.y += move2.y;
			workPos.y = workPos.y / m_Param.coefficient;
			transform.localPosition = workPos;

			// タイミングで動作
			if( CountUpdate() )
			{
				// Parked 1024 units above its start once frame count units have passed.
				transform.localPosition = m_Pos + new Vector3(0f,1024f,0);
				transform.SendMessage("OnActionFinish");
				enabled = false;
				if( m_Param.callbacks.Length > 0 )
				{
					for( int i=0; i<m_Param.callbacks.Length; i++ )
					{
						transform.SendMessage(m_Param.callbacks[i]);
					}
				}
			}

			break;

		case ExtraActionParam.WORK_TYPE.DROP_PRESENT:
			// プレゼントの落下終了
			if( !m_presentBox.gameObject.activeSelf )
			{
				transform.SendMessage("OnActionFinish");
				enabled = false;
			}
			break;
		}	// switch : workType

		// パーティクルを放出 - 時間でタイミングを決める
		if( m_Param.isOwnPosParticle )
		{
			m_timmingCount += DorviTra.GetInstance().GetCountValue();
			if( m_timmingCount >= m_Param.timming )
			{
				// Subtracting instead of zeroing keeps the leftover time, so emissions stay evenly
				// spaced timming units apart.
				m_timmingCount -= m_Param.timming;
				m_Particle.Disp( transform.localPosition, 0.5f,0.5f, -1, false);
			}
		}
	}
}
