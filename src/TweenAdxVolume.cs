/*
 * NGUI tweener that moves a CriAtomSource volume linearly from `from` to `to`. The audioSource
 * getter finds the component once, caches it, and disables the tween if none exists. Through
 * value, a missing source reads as 0 and ignores writes.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween Adx Volume")]
[RequireComponent(typeof(CriAtomSource))]
public class TweenAdxVolume : UITweener
{
	CriAtomSource mSource;
	
	[Range(0f, 1f)]
	public float from = 1f;
	[Range(0f, 1f)]
	public float to = 1f;
	
	public CriAtomSource audioSource
	{
		get
		{
			if (mSource == null)
			{
				mSource = GetComponent<CriAtomSource>();
				
				if (mSource == null)
				{
					Debug.LogError("TweenAdxVolume needs an CriAtomSource to work with", this);
					enabled = false;
				}
			}
			return mSource;
		}
		set { mSource = value; }
	}

	public void StopAudioSource()
	{
		if (mSource != null) {
			mSource.Stop();
		}
	}

	[Obsolete("Use 'value' instead")]
	public float volume { get { return this.value; } set { this.value = value; } }
	 
	/// <summary>
	/// Reading audioSource first makes sure mSource is fetched before it is used.
	/// </summary>
	public float value { get { return audioSource != null ? mSource.volume : 0;} set { if (audioSource != null) mSource.volume = value; } }
	
	protected override void OnUpdate (float factor, bool isFinished)
	{
		// Linear blend: with from 1, to 0 and factor 0.25, the volume becomes 0.75.
		value = from * (1f - factor) + to * factor;
	}
	
	public static TweenAdxVolume Begin (GameObject go, float duration, float targetVolume)
	{
		TweenAdxVolume comp = UITweener.Begin<TweenAdxVolume>(go, duration);
		// The tween starts from the current volume, so a fade continues from where the sound is
		// now.
		comp.from = comp.value;
		comp.to = targetVolume;
		return comp;
	}
	
	public override void SetStartToCurrentValue () { from = value; }
	public override void SetEndToCurrentValue () { to = value; }
}
