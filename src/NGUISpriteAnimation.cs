/*
 * Plays named frame-by-frame animations on a UISprite by switching it between atlas sprites. Awake
 * indexes the inspector-set animSet by name and adds a NGUISpriteAnimationUpdate, which waits out
 * each frame's count and then calls OnFinishedWait. PlayAnimation shows the first frame and arms
 * the updater. OnFinishedWait advances, loops or ends the set, and FinishedAnimation restores the
 * scale, stops the updater and runs the finish callbacks. Each frame can shift the sprite by an
 * offset and mirror it, and both are undone before the next frame applies its own.
 */
using UnityEngine;
using System.Collections;

/*!
@file NGUISpriteAnimation.cs
@brief NGUIスプライトを使用したスプライトアニメーション管理スクリプト
*/
[System.Serializable]
/*!
@class NGUISpriteAnimationParam
@brief スプライトアニメーションパラメータークラス
*/
public class NGUISpriteAnimationParam
{
	public string			spriteName;						//! スプライト名
	/// <summary>
	/// Wait handed to the updater for this frame; 0 ends the animation at this frame.
	/// </summary>
	public int				frame;							//! 期間[Frame:30fps基準]
	public Vector3			addPosition;					//! 加算位置
	public bool				isFlip;							//! 反転設定
}

[System.Serializable]
/*!
@class NGUISpriteAnimationSet
@brief スプライトアニメーション構造クラス
*/
public class NGUISpriteAnimationSet
{
	public string						name;
	public NGUISpriteAnimationParam[]	animParam;
	public bool							isLoop;
	public bool							isTimeScale = true;				//! システム側の「時を止める」影響を受けるかどうか
}

/*!
@class NGUISpriteAnimation
@brief スプライトアニメーション制御クラス
@note 
アニメーションの実行はPlayAnimation関数を使用
最初にスプライトが設定されているオブジェクトにアサインしてください。
*/
public class NGUISpriteAnimation : MonoBehaviour
{
	public string baseName;											//! アトラスで扱い易いように区分用を設定する
	public NGUISpriteAnimationSet[] animSet;
	
	/// <summary>
	/// Name-to-set lookup built in Awake; two sets with the same name make Hashtable.Add throw.
	/// </summary>
	private Hashtable					m_animSet = new Hashtable();
	
	private System.Collections.Generic.List<EventDelegate> m_onFinishedAnimation;	//! 終了コールバック
	private UISprite 					m_spr;
	private UISpriteData 				m_sprData;
	private NGUISpriteAnimationUpdate	m_updater;					//! アップデート管理用
	private string						m_nowAnimName;				//! 現在のアニメーション名
	private int							m_animIdx;					//! アニメーション番号
	private bool						m_isAnim;					//! 現在のアニメーション状態	trueアニメーション中	falseアニメーション待機中
	private Vector3						m_orgPos;					//! 初期位置
	/// <summary>
	/// Lets ChangeSprite undo the previous frame's offset so offsets never build up.
	/// </summary>
	private Vector3						m_lastAddPos;				//! 最後に加算した分の位置
	private Vector3						m_orgScale;					//! 初期拡大率
	private bool						m_isInit = false;			//! 初期化を行っているかどうか
	//=================================
	// [private]スプライト変更処理
	//---
	private void ChangeSprite( NGUISpriteAnimationParam param_ )
    {
		//! スプライト名を変更
		m_spr.spriteName = param_.spriteName;
		//! データを取得
		m_sprData = m_spr.GetAtlasSprite();
		if(m_sprData == null)
        {
			Debug.LogError("unknown sprite order : " + gameObject.name + " : " + param_.spriteName);
		}
		//! サイズ再設定
		m_spr.width = m_sprData.width;
		m_spr.height = m_sprData.height;
		
		//! 前の分のズレを修正して次へズレを加算
		transform.localPosition = transform.localPosition - m_lastAddPos + param_.addPosition;
		m_lastAddPos = param_.addPosition;
		//! 反転設定
		if(param_.isFlip == true)
        {
			// The mirror is built from the original scale; OnFinishedWait and FinishedAnimation
			// put that scale back, which undoes a flip.
			Vector3 scale = m_orgScale;
			scale.x *= -1.0f;
			transform.localScale = scale;
		}
	}

	//=================================
	// [private]システム関数	
	//---
	private void Awake()
    {
		//! スプライト取得
		m_spr = transform.GetSafeComponent<UISprite>();
		if(m_spr == null)
        {
			Singleton<LogCatcher>.GetInstance().AddLogWarning("NGUISpriteAnimatin: UISprite not found -> remove own component");
			// Without a UISprite the component removes itself and m_isInit stays false, so
			// PlayAnimation then does nothing.
			Destroy(this);
			return;
		}
		//! 更新管理用の設定
		m_updater = transform.gameObject.AddComponent<NGUISpriteAnimationUpdate>();
		
		//! アニメーションハッシュ生成
		//! 扱いやすいようにアニメーションコードをHash化
		for(int i=0; i<animSet.Length; ++i)
        {
			m_animSet.Add( animSet[i].name, animSet[i] );
		}
		m_onFinishedAnimation = new System.Collections.Generic.List<EventDelegate>();
		//! 初期データ設定
		m_orgPos = transform.localPosition;
		m_orgScale = transform.localScale;
		m_lastAddPos = Vector3.zero;
		
		m_isInit = true;		//! 初期化済み
	}

	//=================================
	// [private]アニメーション終了
	//---
	void FinishedAnimation()
    {
		// Copied first because m_onFinishedAnimation is cleared before the callbacks run.
		System.Collections.Generic.List<EventDelegate> callbacks = new System.Collections.Generic.List<EventDelegate>(m_onFinishedAnimation);
		//! サイズ復帰
		transform.localScale = m_orgScale;
		//! コールバッククリア
		m_onFinishedAnimation.Clear();
		//! アニメーション停止
		m_isAnim = false;
		//! 更新停止
		m_updater.enabled = false;
		//! コールバックコール
		for(int i = 0; i < callbacks.Count; ++i)
        {
			// Callbacks run after the state is reset, so a callback that starts a new animation
			// keeps its own callback list and updater.
			callbacks[i].Execute();
		}
	}
	
	//=================================
	// [public]アニメーション開始処理
	// name_:アニメーション名
	// callback_:終了時につかコールバック
	// isStrong_:強制再生
	//---
	public void PlayAnimation( string name_, EventDelegate.Callback callback_ = null, bool isStrong_ = false )
    {
		if(m_isInit == false)
        {
			return;
		}
		//! 同じ場合は終了
		if(m_nowAnimName == name_ && isStrong_ == false)
        {
			// m_nowAnimName is not cleared when an animation ends, so replaying the last name
			// needs isStrong_ or PlayAnimationStrong.
			Singleton<LogCatcher>.GetInstance().LogWarning("NGUISpriteAnimation : PlayAnimation > animation same cancel [" + name_ + "]");
			return;
		}
		m_nowAnimName = name_;
		
		//! コールバッククリア
		m_onFinishedAnimation.Clear();
		if(callback_ != null)
        {
			EventDelegate.Set(m_onFinishedAnimation,callback_);
		}
		//! アニメーションセット取得
		NGUISpriteAnimationSet set = (NGUISpriteAnimationSet)m_animSet[m_nowAnimName];
		// Index and flag are reset first, so an animation that ends on its first frame leaves
		// m_isAnim false.
		m_animIdx = 0;
		m_isAnim = false;
		//! データを元に変更
		ChangeSprite( set.animParam[m_animIdx] );
		//! 期間を取得
		float wait = set.animParam[m_animIdx].frame;
		//! ０指定の場合終了
		if(wait == 0.0f)
        {
			FinishedAnimation();
			return;
		}
		//! アニメーション
		m_updater.enabled = true;
		// The updater waits this frame's count and then calls OnFinishedWait.
		m_updater.Execute(wait,OnFinishedWait);
		m_isAnim = true;
	}
	
	//=================================
	// [public]アニメーション開始処理 強制再生
	// name_:アニメーション名
	// callback_:終了時につかコールバック
	//---
	public void PlayAnimationStrong( string name_, EventDelegate.Callback callback_ = null )
    {
		PlayAnimation( name_, callback_, true );
	}
	
	//=================================
	// [public]アニメーション内で待機時間後呼ばれるコールバック
	//---
	public void OnFinishedWait()
    {
		//! アニメーションセット取得
		NGUISpriteAnimationSet set = (NGUISpriteAnimationSet)m_animSet[m_nowAnimName];
		
		//! 次へ
		++m_animIdx;
		//! インデックスが終了した場合
		if(m_animIdx >= set.animParam.Length)
        {
			//! ループ設定
			if(set.isLoop == false)
            {
				// Non-looping sets end after their last frame; looping ones wrap back to index 0.
				FinishedAnimation();
				return;
			}
			else
            {
				m_animIdx = 0;		//! ループ
			}
		}
		//! サイズ復帰
		transform.localScale = m_orgScale;
		//! データを元に変更
		ChangeSprite( set.animParam[m_animIdx] );
		//! 期間を取得
		float wait = set.animParam[m_animIdx].frame;
		//! ０指定の場合終了
		if(wait == 0.0f)
        {
			// A 0 frame count in the middle of a set also ends the animation, even when the set
			// loops.
			FinishedAnimation();
			return;
		}

		// Re-arming replaces the updater's single callback and resets its wait.
		m_updater.Execute(wait, OnFinishedWait);
	}
};
