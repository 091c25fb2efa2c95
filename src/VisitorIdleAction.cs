/*
 * Action plays a sound and then a smile or turn animation, followed by the idle animation. A flag
 * blocks new actions until the idle animation finishes.
 */
using UnityEngine;

public class VisitorIdleAction : MonoBehaviour {

	VisitorMain m_main;
	bool isAction;

	void Awake () 
	{
		m_main = transform.GetSafeComponent<VisitorMain>();
		isAction = false;
	}
	
	public void Action()
	{
		if(isAction)return;

		VisitorMain.VISITOR_ANIM vAnim;
		// Range(0,100) returns 0 to 99, so 0 to 29 picks smile (30 percent) and the rest pick
		// turn.
		int rand = Random.Range(0,100);
		if(rand < 30)
		{
			vAnim = VisitorMain.VISITOR_ANIM.SMILE;
		}
		else
		{
			vAnim = VisitorMain.VISITOR_ANIM.TURN;
		}

		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.ANIM_VISITOR,true,false);
		m_main.PlayAnimation(vAnim,OnFinishedAnimation);
		isAction = true;
	}

	enum ACT_PTN
	{
		SHORT_JUMP,
		BANE,
		MAX,
	}

	void SettingShortJump()
	{
		TweenPosition tw = GetComponent<TweenPosition>();
		tw.from = transform.localPosition;
		// This is a small hop of 8 units up from the current spot.
		tw.to = transform.localPosition + new Vector3(0f,8f,0f);
		tw.enabled = true;
		tw.ResetToBeginning();
		tw.PlayForward();
	}

	void SettingBane()
	{
		TweenScale tw = GetComponent<TweenScale>();
		// The scale starts 0.15 taller in y and eases back to the current scale.
		tw.from = transform.localScale + new Vector3(0f,0.15f,0f);
		tw.to = transform.localScale;
		tw.enabled = true;
		tw.ResetToBeginning();
		tw.PlayForward();
	}

	public void OnFinishedAnimation()
	{
		m_main.PlayAnimation(VisitorMain.VISITOR_ANIM.IDLE,OnFinishedIdleAction);
	}

	public void OnFinishedIdleAction()
	{
		isAction = false;
	}
}
