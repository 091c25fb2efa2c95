/*
 * Drives a fruit through its collection. Pull stretches and tilts it as a tap is dragged, then
 * starts a list action once the drag is far enough. Begin moves it into a layer four parents up at
 * depth 2100 and starts position, scale and alpha tweens chosen by fruit type. The finish
 * callbacks return it to its saved parent, depth and position. The move effect component stays
 * enabled from Begin until OnFinishedGetMove, and IsWorking reports it.
 */
using UnityEngine;

public class FruitGetAction : MonoBehaviour 
{
	/// <summary>
	/// This is the squared drag length for full pull; Pull divides by it, so a drag 0.5 long gives
	/// magnitude 1.
	/// </summary>
	private const float MAX_PULL_MAG = 0.25f;
	/// <summary>
	/// These are the scale changes at full pull, before clamping: x shrinks by 0.3 and y grows by
	/// 4.
	/// </summary>
	private const float MAX_ADD_SCL_X = -0.3f;
	private const float MAX_ADD_SCL_Y =  4.0f;
	TweenListAction m_tweenListAction;
	Transform m_parent;
	Vector2 m_tapPoint;
	Vector3 m_eventOffset;
	bool m_hasEventOffset = false;
	int m_depth;
	Vector3 m_orgPos;
	FruitMoveEffectUpdate m_fruitMoveEffectUpdate;
	Transform m_HumanLayer;
	UITexture m_uiTexture;
	FruitMain m_fruitMain;
	
	void Awake()
	{
		m_fruitMain  = transform.GetSafeComponent<FruitMain>();
		m_uiTexture  = transform.GetSafeComponent<UITexture>();
		m_fruitMoveEffectUpdate = transform.GetSafeComponent<FruitMoveEffectUpdate>();
		m_HumanLayer = transform.parent.parent.parent.parent;
	}

	void ExecListAction()
	{
		m_tweenListAction = transform.GetSafeComponent<TweenListAction>();
		m_tweenListAction.enabled = true;
		m_tweenListAction.Begin("normal");
	}
	
	public void Begin(Vector2 tap_)
	{
		bool isExistDest = false;
		m_tapPoint = tap_;
		TweenScale[] tsList = transform.GetComponents<TweenScale>();
		// Group 0 scale tweens are stopped and group 1 scale tweens are restarted from the
		// beginning.
		for(int i = 0; i < tsList.Length; ++i)
		{
			if(tsList[i].tweenGroup == 0)
			{
				tsList[i].enabled = false;
			}
			else if(tsList[i].tweenGroup == 1)
			{
				tsList[i].ResetToBeginning();
				tsList[i].PlayForward();
			}
		}
		
		// The position is saved so OnFinishedGetAction can put the fruit back after the tweens
		// have moved it.
		m_orgPos = transform.localPosition;
		
		if(m_uiTexture == null)
		{
			m_uiTexture = transform.GetSafeComponent<UITexture>();
		}
		
		// The original depth is kept so the finish and release paths can restore it.
		m_depth = m_uiTexture.depth;
		m_uiTexture.depth = 2100;
	
		m_parent = transform.parent;
		transform.parent = m_HumanLayer;
		
		transform.localScale = Vector3.one;
		
		TweenPosition[] tList = transform.GetComponents<TweenPosition>();
		foreach(TweenPosition t in tList)
		{
			int typeNum = 0;
			// The group comes from the fruit type: 1 for common and rare, 5 for AP, 7 for event
			// and 6 otherwise. Only position tweens in that group play.
			switch(m_fruitMain.FruitType)
			{
			case FruitMain.FRUIT_TYPE.TYPE_CMN:
			case FruitMain.FRUIT_TYPE.TYPE_RARE:
			case FruitMain.FRUIT_TYPE.TYPE_HIGH_RARE:
				typeNum = 1;
				break;
				case FruitMain.FRUIT_TYPE.TYPE_AP:
				typeNum = 5;
				break;
				case FruitMain.FRUIT_TYPE.TYPE_EVENT:
				typeNum = 7;
				break;
			default:
				typeNum = 6;
				break;
			}

			if(t.tweenGroup == typeNum)
			{
				t.from = (Vector3)transform.localPosition;
				if(typeNum == 6)
				{
					// Group 6 ends where it starts.
					t.to = (Vector3)transform.localPosition;
				}
				else if(typeNum == 7)
				{
					// Group 7 treats its preset "to" as an offset, e.g. start (10,20) plus to
					// (0,50) ends at (10,70); the preset offset is kept from the first call.
					if(!m_hasEventOffset)
					{
						m_eventOffset = t.to;
						m_hasEventOffset = true;
					}
					t.to = (Vector3)transform.localPosition + m_eventOffset;
				}
				t.PlayForward();
			}
		}
		if(isExistDest == false)
		{
			TweenAlpha tAlpha = transform.GetSafeComponent<TweenAlpha>();
			tAlpha.ResetToBeginning();
			tAlpha.PlayForward();
		}
		m_fruitMoveEffectUpdate.enabled = true;
	}
	
	//========================
	/// <summary>
	/// 果実１つ分の移動が完了した時のコールバック
	/// </summary>
	//========================
	public void OnFinishedGetMove()
	{
		// The particle spot depends on the type: common and rare use the default spot, AP uses a
		// fixed point and other types use the fruit's own position.
		switch(m_fruitMain.FruitType)
		{
		case FruitMain.FRUIT_TYPE.TYPE_CMN:
		case FruitMain.FRUIT_TYPE.TYPE_RARE:
		case FruitMain.FRUIT_TYPE.TYPE_HIGH_RARE:
			Singleton<TheaterComponent>.GetInstance().addEpParticleCtrl.DispDefault();
			break;
		case FruitMain.FRUIT_TYPE.TYPE_AP:
			Singleton<TheaterComponent>.GetInstance().addEpParticleCtrl.DispPos(new Vector3(-90f,28f));
			break;
		default:
			Singleton<TheaterComponent>.GetInstance().addEpParticleCtrl.DispPos(transform.localPosition);
			break;
		}
		m_fruitMoveEffectUpdate.enabled = false;
	}
	
	//========================
	/// <summary>
	/// フルーツに移動エフェクトがかかっているか
	/// </summary>
	//========================
	public bool IsWorking()
	{
		return m_fruitMoveEffectUpdate.enabled;
	}
	
	//========================
	/// <summary>
	/// 果実１つ分の移動が完了した時のコールバック
	/// </summary>
	//========================
	public void OnFinishedGetAction()
	{
		// Hides the fruit, restores its parent, scale, depth and full alpha, and rewinds its
		// position tween so it is back as before Begin.
		transform.gameObject.SetActive(false);
		transform.parent = m_parent;
		transform.localScale = Vector3.one;
		m_uiTexture.depth = m_depth;
		m_uiTexture.alpha = 1f;
		TweenPosition tw = transform.GetSafeComponent<TweenPosition>();
		tw.ResetToBeginning();
		transform.localPosition = m_orgPos;
	}
	
	void OnTweenListActionFinish()
	{
		// Runs after the list action that Pull starts. It puts the fruit back under its parent at
		// a fixed point, re-enables its collider, hides it, asks the parent visitor to set up
		// fruit again and plays the star effect.
		m_uiTexture.pivot = UIWidget.Pivot.Bottom;
		m_uiTexture.depth = m_depth;
		transform.parent = m_parent;
		
		transform.localPosition = new Vector3(0,160f,0);
		transform.localScale = Vector3.one;
		transform.localEulerAngles = Vector3.zero;
		transform.GetComponent<UISprite>().alpha = 1;

		transform.GetComponent<BoxCollider2D>().enabled = true;
		this.enabled = false;
		gameObject.SetActive(false);
		transform.parent.GetSafeComponent<VisitorMain>().FruitSetting();
		
		TheaterMain.ExecEffectStar();
	}
	
	//=========================================================================
	//ドラッグ系
	//=========================================================================
	public void Pull(Vector2 tap_)
	{
		Vector2 tapVector = tap_ - m_tapPoint;
		// Looking along the drag in the XZ plane turns it into a heading, so an upward drag gives
		// 0 degrees and a rightward drag gives 90.
		Quaternion q = Quaternion.LookRotation(new Vector3(tapVector.x,0f,tapVector.y));
		float deg = q.eulerAngles.y;
		// For example, a drag of (0.3,0.4) has squared length 0.25, so magnitude is 1, giving x
		// scale 0.7 and y scale 5.
		float magnitude = tapVector.sqrMagnitude / MAX_PULL_MAG;
		Debug.Log(magnitude);
		
		Vector3 scl = transform.localScale;
		scl.x = Mathf.Clamp(1f + MAX_ADD_SCL_X * magnitude,0.7f,1f);
		scl.y = Mathf.Clamp(1f + MAX_ADD_SCL_Y * magnitude,0.1f,5f);
		transform.localScale = scl;
		
		if(magnitude > 0f)
		{
			// Within 10 degrees of straight up the tilt follows the drag directly. Otherwise it is
			// nudged by 2 degrees per call inside a clamped range.
			if(deg < 10 || deg > 350)
			{
				transform.eulerAngles = new Vector3(0,0,-deg);
			}
			else if(deg < 180)
			{
				transform.eulerAngles = new Vector3(0,0,-Mathf.Clamp(transform.eulerAngles.z + 2f,0,10));
			}
			else
			{
				transform.eulerAngles = new Vector3(0,0,-Mathf.Clamp(transform.eulerAngles.z - 2f,350,360));
			}
		}
		
		// At full pull the pivot is centred and the list action takes over; disabling this
		// component stops further pulls.
		if( magnitude >= 1f )
		{
			m_uiTexture.pivot = UIWidget.Pivot.Center;
			ExecListAction();
			this.enabled = false;
		}
	}
	
	//========================
	/// <summary>
	/// バウンド完了時のコールバック
	/// </summary>
	//========================
	public void OnBoundFinish()
	{
		GetComponent<BoxCollider2D>().enabled = true;
		transform.parent = m_parent;
		transform.localScale = Vector3.one;
		this.enabled = false;
	}

	public void Release()
	{
		// Restores depth and rotation, then replays the scale and rotation tweens from their
		// start.
		m_uiTexture.depth = m_depth;
		transform.eulerAngles = Vector3.zero;
		TweenScale ts = GetComponent<TweenScale>();
		ts.enabled = true;
		ts.ResetToBeginning();
		ts.PlayForward();
		TweenRotation tr = GetComponent<TweenRotation>();
		tr.enabled = true;
		tr.ResetToBeginning();
		tr.PlayForward();
	}
}
