/*
 * Plays every UITweener on this GameObject whose tweenGroup matches a requested id, plays
 * configured sound cues alongside them, and fires one stored callback after the group has
 * finished. BeginOrder must run first: it caches the tweens and selects the group, then either
 * starts it at once or, when a callback is given, returns true and leaves the caller to call
 * Begin. OnFinishedTween counts finishes down from the number of tweens selected.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * Animateコンポーネントの親
 * 再生用関数、再生後SE再生処理関数
 */

public class AnimateObject : AnimateBase {

#region プロパティ
	// 再生アニメーショングループID
	public int animGroupId;
	// リストに入ると、即再生
	public bool isThrough;

	// SE再生用構造体
	[System.Serializable]
	public class PlaySeInfo {
		// SE名
		public string name;
		// SE種別
		public AdxSoundManager.CueSheetType cueType;
		// アニメーショングループID
		public int tweenGroup;
	}

	// 各アニメーションの再生後に、SEを有効化させる構造体を保持
	public PlaySeInfo[] playSeOrder;

	// 再生アニメーション
	private UITweener[] m_tweenList = null;
	// 再生後コールバック
	private EventDelegate m_callback = null;
	// アニメーションの実行回数
	private int m_execNum = 0;

	// 実行対象のトゥイーンリスト
	private List<UITweener> m_beginList = null;
#endregion

	public AnimateObject()
		: base()
	{
	}

	/// <summary>
	/// 再生後にSEを鳴らす
	/// </summary>
	/// <param name="type_">Type_.</param>
	/// <param name="name_">Name.</param>
	/// <param name="isLoop_">If set to <c>true</c> is loop.</param>
	private CriAtomExPlayback? PlaySE(
		AdxSoundManager.CueSheetType type_,
		string name_,
		bool isLoop_
	)
	{
		// Returns null without playing when the sound manager is not ready.
		if (AdxSoundManager.GetInstance(true).IsReady == false)
			return null;

		return AdxSoundManager.GetInstance(true).PlayAdx(type_, name_, isLoop_);
	}

	/// <summary>
	/// 再生対象のアニメーショングループへ送る
	/// </summary>
	/// <returns><c>true</c> コールバックします。<c>false</c> コールバックしない</returns>
	public bool BeginOrder(EventDelegate.Callback cb_ = null, int animId_ = 0)
	{
		// Cached once; every cached tween reports its finish to OnFinishedTween.
		if (m_tweenList == null) {
			m_tweenList = GetComponents<UITweener>();
			for (int i = 0; i < m_tweenList.Length; ++i) {
				EventDelegate.Set(m_tweenList[i].onFinished, OnFinishedTween);
			}
		}

		m_execNum = 0;
		m_beginList = new List<UITweener>();

		for (int i = 0; i < m_tweenList.Length; ++i) {
			if (m_tweenList[i].tweenGroup == animId_) {
				// A matching tween activates an inactive GameObject so it can run.
				if (gameObject.activeSelf == false) {
					gameObject.SetActive(true);
				}
				m_beginList.Add(m_tweenList[i]);
				m_execNum++;
			}
		}
			
		if (m_execNum == 0) {
			return false; 
		}

		if (isThrough) {
			Begin();
			return false;
		}

		// Only this path returns true, and it does not start the tweens; the caller must call
		// Begin.
		if (cb_ != null) {
			m_callback = new EventDelegate();
			m_callback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);

		} else {
			m_callback = null;
			Begin();
			return false;
		}

		return true;
	}

	/// <summary>
	/// アニメーション再生
	/// </summary>
	public void Begin()
	{
		if (m_beginList == null) {
			return;
		}

		// Each entry in playSeOrder matching the group plays once per selected tween: three tweens
		// in group 2 and one entry for group 2 play that cue three times.
		foreach (UITweener tween in m_beginList) {
			tween.ResetToBeginning();
			tween.PlayForward();

			// SE処理
			if (playSeOrder != null) {
				for (int i = 0; i < playSeOrder.Length; i++) {
					if (playSeOrder[i].tweenGroup == tween.tweenGroup) {
						PlaySE (playSeOrder [i].cueType, playSeOrder [i].name, false);
					}
				}	
			}

		}
	}

    /// <summary>
    /// Reset this instance.
    /// </summary>
    public void Reset() {
        if (m_tweenList == null) {
            return;
        }
        for (var i = 0; i < m_tweenList.Length; i++) {
            m_tweenList[i].ResetToBeginning();
        }
    }

	/// <summary>
	/// アニメーション終了コールバック
	/// </summary>
	public void OnFinishedTween()
	{
		--m_execNum;
		// With three tweens selected, the callback runs on the third finish.
		if (m_execNum > 0) {
			return;
		}

		if (m_callback != null) {
			m_callback.Execute();
		}
	}

}
