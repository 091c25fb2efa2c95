/*
 * Runs one particle's life after NGUIParticle.Setting configures it. Copies of the emitter's
 * tweens are placed on the particle, and an optional start delay hides it by zeroing its scale.
 * Each UpdateState call, made by the emitter every frame, counts down the delay and then the life,
 * and moves the particle by its vector times elapsed frames. Times are in 60-per-second frame
 * units, so a life of 90 lasts 1.5 s. When life runs out, the object is deactivated and its tweens
 * are destroyed, which is how the emitter and the pool see it as finished.
 */
using System.Collections;
using UnityEngine;

public class NGUIParticleSprite : MonoBehaviour {
	const float FPS = 60.0f;
	private float mEnergy;						//! 生存時間
	private Vector2 mRandomForce;				//! 2Dランダムベクトル
	private Vector3	mMoveVec;					//! 移動ベクトル
	private ArrayList m_actionList;				//! 挙動リスト
	private float m_delayTime;					//! ディレイ時間用
	private Vector3 m_scale;					//! スケール
	private float m_deltaTime;					//! デルタ加算時間用
	//===============================
	// [private]アクションコピー
	//---
	private void CopyTween( UITweener dest_, UITweener org_ )
    {
		dest_.animationCurve		= org_.animationCurve;
		dest_.callWhenFinished		= org_.callWhenFinished;
		dest_.delay					= org_.delay;
		// Life is in 60fps frames, so duration is life divided by FPS, e.g. 90 gives 1.5 s.
		// PingPong halves this so the way there and back fits the life, while Loop keeps the
		// template's own duration.
		dest_.duration				= mEnergy / FPS;
		dest_.eventReceiver			= org_.eventReceiver;
		dest_.ignoreTimeScale		= org_.ignoreTimeScale;
		dest_.method				= org_.method;
		dest_.onFinished 			= org_.onFinished;
		dest_.steeperCurves			= org_.steeperCurves;
		dest_.style					= org_.style;
		if(dest_.style == UITweener.Style.PingPong)
		{
			dest_.duration			*= 0.5f;
		}
		else if(dest_.style == UITweener.Style.Loop)
		{
			dest_.duration 			= org_.duration;
		}
		dest_.tweenGroup			= org_.tweenGroup;
	}
	
	//===============================
	// [private]アクションコピー
	//---
	private void CopyTweenAlpha( TweenAlpha dest_, TweenAlpha org_ )
    {
		CopyTween( dest_, org_ );
		dest_.from = org_.from;
		dest_.to = org_.to;
	}
	
	//===============================
	// [private]アクションコピー
	//---
	private void CopyTweenColor( TweenColor dest_, TweenColor org_ )
    {
		CopyTween( dest_, org_ );
		dest_.from = org_.from;
		dest_.to = org_.to;
	}
	//===============================
	// [private]アクションコピー
	//---
	private void CopyTweenRotate( TweenRotation dest_, TweenRotation org_ )
    {
		CopyTween( dest_, org_ );
		dest_.from = org_.from;
		dest_.to = org_.to;
	}
	
	//===============================
	// [private]アクションコピー
	//---
	private void CopyTweenScale( TweenScale dest_, TweenScale org_ )
    {
		CopyTween( dest_, org_ );
		// The tween starts from the particle's current scale, which keeps the random size set by
		// Create. A non-zero template end is treated as an offset added to that scale and keeps
		// the template duration, e.g. scale 3 plus 1 ends at 4.
		dest_.from = this.transform.localScale;
		if(org_.to != Vector3.zero)
		{
			dest_.to = this.transform.localScale + org_.to;
			dest_.duration = org_.duration;
		}
		else
		{
			dest_.to = org_.to;
		}
	}
	
	
	//===============================
	// [public] パーティクル設定
	//---
	public void Setting( float energy_, int delay_, Vector3 force_,
						TweenAlpha alpha_, TweenColor color_, TweenRotation rotate_, TweenScale scale_ )
    {
		//! パラメタ設定
		mEnergy = energy_;
		mMoveVec = force_;
		m_delayTime = (float)delay_;
		// Saved before a delay zeroes the scale, so the real size can be put back when the delay
		// ends.
		m_scale = this.transform.localScale;
		
		//! アクション取得
		m_actionList = new ArrayList();
		if(alpha_)
        {
			TweenAlpha alpha = this.gameObject.GetComponent<TweenAlpha>();
			if( !alpha )
				alpha = this.gameObject.AddComponent<TweenAlpha>();
			this.CopyTweenAlpha(alpha, alpha_);
			alpha.ResetToBeginning();
			alpha.PlayForward();
			m_actionList.Add(alpha);
			//! ディレイ
			if(m_delayTime > 0.0f)
            {
				// The tween has been reset and started but stays disabled, so it does not advance
				// until the delay ends and all listed tweens are enabled again.
				alpha.enabled = false;
			}
		}
		if(color_)
        {
			TweenColor color = this.gameObject.GetComponent<TweenColor>();
			if( !color )
				color = this.gameObject.AddComponent<TweenColor>();
			this.CopyTweenColor(color, color_);
			color.ResetToBeginning();
			color.PlayForward();
			m_actionList.Add(color);
			//! ディレイ
			if(m_delayTime > 0.0f)
            {
				color.enabled = false;
			}
		}
		if(rotate_)
        {
			TweenRotation rotate = this.gameObject.GetComponent<TweenRotation>();
			if( !rotate )
				rotate = this.gameObject.AddComponent<TweenRotation>();
			this.CopyTweenRotate(rotate, rotate_);
			rotate.ResetToBeginning();
			rotate.PlayForward();
			m_actionList.Add(rotate);
			//! ディレイ
			if(m_delayTime > 0.0f)
            { 
				rotate.enabled = false;
			}
		}
		if(scale_)
        {
			TweenScale scale = this.gameObject.GetComponent<TweenScale>();
			if( !scale )
				scale = this.gameObject.AddComponent<TweenScale>();
			this.CopyTweenScale(scale, scale_);
			scale.ResetToBeginning();
			scale.PlayForward();
			m_actionList.Add(scale);
			//! ディレイ
			if(m_delayTime > 0.0f)
            {
				scale.enabled = false;
			}
		}
		//! ディレイ進行
		if(m_delayTime > 0.0f)
        {
			// A zero scale keeps the particle invisible while it waits.
			this.transform.localScale = Vector3.zero;
		}
	}
	
	
	//===============================
	// [private] システム関数
	//---
	private void Start () {
	}
	
	//===============================
	// [public] 生存時間を取得
	//---
	public float GetEnergy()
    {
		return mEnergy;
	}
	
	//===============================
	// [private] ディレイ時間更新
	// true:ディレイ中
	// false:ディレイ終了
	//---
	private bool DelayTimeUpdate()
    {
		// Returns true only while delay remains; on the frame it runs out, it restores the saved
		// scale, re-enables every tween and returns false.
		if(m_delayTime > 0.0f)
        {
			float deltaTime = Time.deltaTime * FPS;
			m_delayTime -= deltaTime;
			if(m_delayTime <= 0.0f)
            {
				//! ディレイ終了
				this.transform.localScale = m_scale;
				foreach(UITweener tween in m_actionList)
                {
					tween.enabled = true;
				}
			}
			else
            {
				return true;
			}
		}
		return false;
	}
	
	
	//===============================
	// [public] 状態更新
	//---
	public void UpdateState()
    {
		//! 待機中であれば無視
		float deltaTime = Time.deltaTime * FPS;
		// Delay is in frame units, so delay 30 at 60 fps ends after 0.5 s, and life starts
		// counting down on that same frame.
		if(m_delayTime > 0.0f)
        {
			deltaTime = Time.deltaTime * FPS;
			m_delayTime -= deltaTime;
			if(m_delayTime <= 0.0f)
            {
				//! ディレイ終了
				this.transform.localScale = m_scale;
				foreach(UITweener tween in m_actionList)
                {
					tween.enabled = true;
				}
			}
			else
            {
				return;
			}
		}
		//! エネルギーがマイナスの場合は破棄待機中
		if( mEnergy < 0.0f )
			return;
		
		//===============================
		// エネルギーの減算
		mEnergy -= deltaTime;
		
		//===============================
		// エネルギーが無くなった場合
		if( mEnergy < 0.0f )
        {
			// Deactivating lets pool mode pick the object again, and disabling this component is
			// what the emitter checks to count the particle as done.
			this.gameObject.SetActive(false);
			this.enabled = false;
			
			this.transform.localScale = Vector3.zero;
			
			foreach(UITweener tween in m_actionList)
            {
				// Each copied tween is destroyed; if the object is reused, Setting adds new ones
				// as needed.
				Destroy(tween);
			}
			
			return;
		}
		
		//===============================
		// 移動させる
		if( mMoveVec != Vector3.zero )
			this.transform.localPosition = this.transform.localPosition + mMoveVec * deltaTime;
	}
};
