/*
 * Counts down a wait for NGUISpriteAnimation and runs its callback when the wait reaches zero. It
 * starts disabled. Execute sets the wait, replaces the callback and enables it, and Update
 * subtracts the DorviTra count on each unpaused frame. The callback, OnFinishedWait, either
 * re-arms it through Execute or ends the animation, which disables it.
 */
using System.Collections.Generic;
using UnityEngine;

/*!
@file NGUISpriteAnimationUpdate.cs
@brief NGUIスプライトアニメーションの管理用更新クラス
*/

/*!
@class NGUISpriteAnimationUpdate
@brief スプライトアニメーション管理用更新クラス
*/
public class NGUISpriteAnimationUpdate : MonoBehaviourCtrl {
	private System.Collections.Generic.List<EventDelegate>	m_onFinished;				//! 終了コールバック
	private float m_wait;
	//=================================
	// [private]システム関数	
	//---
	private void Awake()
    {
		m_onFinished = new System.Collections.Generic.List<EventDelegate>();
		this.enabled = false;
	}
	
	//=================================
	// [public]実行設定
	// wait_:実行時間
	// callback_:待機時間後、呼ばれるコールバック
	//---
	public void Execute( float wait_, EventDelegate.Callback callback_ )
    {
		m_wait = wait_;
		m_onFinished.Clear();
		EventDelegate.Set(m_onFinished, callback_);
		this.enabled = true;
	}

	//=================================
	// [private]システム関数	
	//---
	private void Update()
    {
		//! ポーズ中は無視
		if (IsPause() == true)
			return;
		
		m_wait -= Singleton<DorviTra>.GetInstance().GetCountValue();
		if(m_wait <= 0.0f)
        {
			//! 実行フラグがたっている場合のみ呼ぶ
			for(int i = 0; i < m_onFinished.Count; ++i)
            {
				m_onFinished[i].Execute();
			}
		}
	}
}
