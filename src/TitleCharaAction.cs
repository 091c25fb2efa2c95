/*
 * On a body click, restarts the jump tween from its start, shows the speech balloon, and replays
 * the balloon's own tween from the beginning.
 */
using UnityEngine;

public class TitleCharaAction : MonoBehaviour {

	public	GameObject	baloonObj;		// 吹き出しObj
	public	TweenPosition	bodyJumpTw;	// キャラの定位置に戻す奴

	public void OnClickBody()
	{
		bodyJumpTw.ResetToBeginning();
		bodyJumpTw.PlayForward();

		// 吹出表示
		baloonObj.SetActive(true);
		UITweener baloonTw = baloonObj.GetSafeComponent<UITweener>();
		baloonTw.ResetToBeginning();
		baloonTw.PlayForward();
	}
}
