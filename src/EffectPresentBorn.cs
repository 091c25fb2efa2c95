/*
 * Reveals a group of child textures in waves and then destroys itself. Start caches the child
 * TweenAlpha and UITexture arrays. Update adds a per-frame count value to a timer, and each time
 * the timer passes 2 it enables the next three alpha tweens, first giving every texture not named
 * "Back" a random dark colour and position. OnFinishedTween counts completed fades and removes the
 * object once every texture has finished.
 */
using System;
using UnityEngine;

public class EffectPresentBorn : MonoBehaviour 
{
	public float range;

	private TweenAlpha[] alphaList;
	private UITexture[] textureList;
	private int count;
	private float time;
	private int finished;
	// Use this for initialization
	void Start () 
	{
		// alphaList is indexed with the same counter as textureList, so the children must hold
		// matching TweenAlpha and UITexture components in the same order.
		alphaList = GetComponentsInChildren<TweenAlpha>();
		textureList = GetComponentsInChildren<UITexture>();
		count = 0;
		time = 0f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (count >=textureList.Length)
		{
			return;
		}

		// Subtracting 2 afterwards keeps the overshoot; for example a timer at 2.3 leaves 0.3
		// towards the next wave.
		time += Singleton<DorviTra>.GetInstance().GetCountValue();
		if (time >= 2f)
		{
			for (int i = 0; i < 3; i++)
			{
				if (count >= textureList.Length)
				{
					return;
				}
				if (textureList[count].name != "Back")
				{
					// Each channel is capped at 0.7, which keeps the random colour away from pure
					// white.
					textureList[count].color = new Color(UnityEngine.Random.Range(0f, 0.7f), UnityEngine.Random.Range(0f, 0.7f), UnityEngine.Random.Range(0f, 0.7f));
					Vector3 pos = Vector3.zero;
					pos.x = Mathf.Cos(UnityEngine.Random.Range(0, 360)) * range;
					pos.y = Mathf.Sin(UnityEngine.Random.Range(0, 360)) * range;
					textureList[count].transform.localPosition = pos;
				}
				alphaList[count].enabled = true;
				count++;
			}
			time -= 2f;
		}
	}

	public void OnFinishedTween()
	{
		// Must be hooked to every alpha tween's finish event, because destruction waits for as
		// many calls as there are textures.
		finished++;
		if (finished >= textureList.Length)
		{
			Destroy(gameObject);
		}
	}
}
