using UnityEngine;

/// <summary>
/// ぴょんぴょんジャンプ用
/// </summary>
[RequireComponent(typeof(TweenPosition))
]
public class JumpAction : MonoBehaviour {

	/// <summary>
	/// Goes WAIT, UP, DOWN, back to WAIT; a jump starts only from WAIT.
	/// </summary>
	string m_JumpState;

	/// <summary>
	/// Offsets as set on the tween before any jump.
	/// </summary>
	Vector3 m_FromOffset;
	Vector3 m_ToOffset;

	// Use this for initialization
	void Start () {

		m_JumpState = "WAIT";

		TweenPosition twp = gameObject.GetComponent<TweenPosition>();
		m_FromOffset = twp.from;
		m_ToOffset = twp.to;
	}
	/// <summary>
	/// Jumping完了時のコールバック部分 アニメーションを開始するコードを記述するとエラーが起きるのでスクリプト記述
	/// </summary>
	public void OnJumpFinished()
	{
		TweenPosition twp = gameObject.GetComponent<TweenPosition>();

		// The same tween is played back to land, so from/to must stay unchanged until DOWN ends.
		if(m_JumpState == "UP")
		{
			twp.PlayReverse();
			m_JumpState = "DOWN";
		}
		else if(m_JumpState == "DOWN")
		{
			twp.enabled = false;
			m_JumpState = "WAIT";
		}
		else
		{
			twp.enabled = false;
		}
	}

	/// <summary>
	/// Jump開始の関数
	/// </summary>
	public void CallJump()
	{
		if(m_JumpState != "WAIT") return;

		TweenPosition twp = gameObject.GetComponent<TweenPosition>();
		
		// from/to are offsets from the current position; the offsets kept at start are added
		// here so that each jump uses the same offsets.
		twp.from = transform.localPosition + m_FromOffset;
		twp.to = transform.localPosition + m_ToOffset;

		twp.enabled = true;
		m_JumpState = "UP";
	}
}//EndClass
