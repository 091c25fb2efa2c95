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

	// Use this for initialization
	void Start () {

		m_JumpState = "WAIT";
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
		
		// from/to are offsets from the current position; adding here means each jump moves the
		// offsets on by the position.
		twp.from = transform.localPosition + twp.from;
		twp.to = transform.localPosition + twp.to;

		twp.enabled = true;
		m_JumpState = "UP";
	}
}//EndClass
