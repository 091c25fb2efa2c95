/*
 * Starts an alpha tween between explicit values. A duration of zero or less applies `to` at once
 * and disables the tween.
 */
using UnityEngine;

public class TweenAlphaExt : TweenAlpha
{
	public static TweenAlphaExt Begin (GameObject go, float duration, float _from, float _to)
	{
		TweenAlphaExt comp = UITweener.Begin<TweenAlphaExt>(go, duration);
		comp.from = _from;
		comp.to = _to;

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
