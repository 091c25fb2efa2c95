/*
 * Tells a click from a press-and-hold and reports each one by SendMessage. OnPress(true) arms a
 * timer, and Update advances it every frame. Once the timer passes HoldTime with isEnableHold set,
 * the hold message goes out at once and the press is cleared, so the release sends nothing. With
 * holding disabled, even a long press ends as a click. OnDrag, Start and OnEnable drop a pending
 * press.
 */
using UnityEngine;

/// <summary>
/// 2018/07/26 BtnMessageOnClickIDのプレス・ホールド対応版
/// 読み込み先GameObjectのCallbackを必要とする
/// </summary>
public class BtnMessageOnHoldID : MonoBehaviour
{

	public GameObject OnClickNotify;
	public GameObject OnHoldNotify;
	public bool isEnableClick = true;
	public string ClickFunctionName = "OnClickID";
	public bool isEnableHold = true;
	public string HoldFunctionName = "OnHoldID";
	public float HoldTime = 0.8f;

	/// <summary>
	/// Nothing in this class assigns ID, so every message carries -1.
	/// </summary>
	int ID = -1;

	bool PressFlag;
	float PressTimer;

	public void OnPress(bool isDown)
	{
		if (isDown){ //押した
			PressFlag = true;
			PressTimer = 0.0f;
		}else{ //離した
			if ( PressFlag ){
				if ( PressTimer > HoldTime && isEnableHold ){ //ホールド許可ありでホールドしてたらOnHold、それ以外はOnClick
					OnHoldNotify.SendMessage(HoldFunctionName,ID);
				}else{
					if ( isEnableClick ){ //クリック許可フラグ
						OnClickNotify.SendMessage(ClickFunctionName,ID);
					}
				}
				PressFlag = false;
				PressTimer = 0.0f;
			}
		}
	}

	/// <summary>
	/// ドラッグで侵入したらPressFlag解除
	/// </summary>
	void OnDrag()
	{
		PressFlag = false;
		PressTimer = 0.0f;
	}

	/// <summary>
	/// リセット
	/// </summary>
	void Start()
	{
		PressFlag = false;
		PressTimer = 0.0f;
	}
	void OnEnable()
	{
		PressFlag = false;
		PressTimer = 0.0f;
	}

	/// <summary>
	/// 監視
	/// </summary>
	void Update()
	{
		if ( PressFlag ){ //長押し中
			PressTimer += Time.deltaTime;
			if ( PressTimer > HoldTime ){ //指定時間経過でホールド
				if ( isEnableHold ){ //ホールド許可フラグ
					OnHoldNotify.SendMessage(HoldFunctionName,ID);
					PressFlag = false;
					PressTimer = 0.0f;
				}
			}
		}
	}
}
