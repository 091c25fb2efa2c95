/*
 * Each time the object is enabled, it initialises and starts the assigned AnimateMngr and logs
 * when it finishes; disabling clears it.
 */
using UnityEngine;

public class PlayAnimationMain : MonoBehaviour
{
	public AnimateMngr targetAnimation;

	void OnEnable()
	{

		if(targetAnimation == null)
		{
			Debug.LogError("target animation is null");
			return;
		}
		targetAnimation.Init();
		targetAnimation.Begin(OnFinishedAnimate);
	}

	void OnFinishedAnimate()
	{
		Debug.Log("Animation Finished");
	}

	void OnDisable()
	{
		targetAnimation.Clear();
	}

}
