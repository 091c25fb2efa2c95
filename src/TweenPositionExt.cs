/*
 * Tweens from the current position to pos. A duration of zero or less jumps to pos and disables
 * the tween.
 */
using UnityEngine;

public class TweenPositionExt : TweenPosition
{
	public static TweenPositionExt Begin (GameObject go, float duration, Vector3 pos)
	{
		TweenPositionExt comp = UITweener.Begin<TweenPositionExt>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		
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
