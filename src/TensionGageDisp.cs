/*
 * Stores two position tweens by group number and restarts group 0 to show the gauge or group 1 to
 * hide it.
 */
using UnityEngine;

public class TensionGageDisp : MonoBehaviour 
{
	TweenPosition[] twList;

	void Awake()
	{
		TweenPosition[] tList = GetComponents<TweenPosition>();
		twList = new TweenPosition[tList.Length];
		int i = 0;
		foreach(TweenPosition t in tList)
		{
			twList[t.tweenGroup] = t;
		}
	}

	public void Show()
	{
		twList[0].ResetToBeginning();
		twList[0].PlayForward();
	}

	public void Hide()
	{
		twList[1].ResetToBeginning();
		twList[1].PlayForward();
	}


}
