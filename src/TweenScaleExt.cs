/*
 * Tweens from the current scale to scale. A duration of zero or less jumps to scale and disables
 * the tween.
 */
using UnityEngine;

public class TweenScaleExt : TweenScale
{
	public static TweenScaleExt Begin (GameObject go, float duration, Vector3 scale)
	{
		TweenScaleExt comp = UITweener.Begin<TweenScaleExt>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	public void DestroyComponent()
	{
		Destroy(this);
	}
}
