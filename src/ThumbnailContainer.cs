/*
 * Whenever the container is enabled, copies the sample tween's current progress to each
 * thumbnail's join fade so that all the fades stay in step.
 */
using UnityEngine;

/// <summary>
/// ユニットメンバー選択のポップアップとか
/// </summary>
public class ThumbnailContainer : MonoBehaviour
{
	public CardThumbnail[]	mCardThumbnail;
	public TweenAlpha		mSampleTween;

	void OnEnable()
	{
		for( int i = 0; mCardThumbnail != null && mSampleTween != null && i < mCardThumbnail.Length; i++ )
		{
			mCardThumbnail[i].TweenJoin.tweenFactor = mSampleTween.tweenFactor;
		}
	}
}
