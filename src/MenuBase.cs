/*
 * Base for menu screens, holding a decided flag and helpers that build NGUI tweens. Each helper
 * removes any tween of the same type already on the GameObject and adds a fresh one. It sets the
 * from and to values, duration, single-play style, steeper curves and easing, then resets the
 * tween to its start. The fade helpers can chain one finish callback. The helpers with a ref
 * parameter first pass the caller's old tween to SafeDestroy and then hand the new one back.
 */
using UnityEngine;

public class MenuBase : Base {
	
	// ================================================================
	//	変数宣言
	// ================================================================
	protected bool m_isDecide 		= false;	// 決定操作された
	
	// ================================================================
	// プロパティ
	// ================================================================
	public bool IsDecide
	{
		get { return m_isDecide; }
		set { m_isDecide = value; }
	}
	
	// ================================================================
	// メソッド
	// ================================================================
	protected void SetFadeIn( GameObject _go, EventDelegate ed=null, float _time=0.2f )
	{
		TweenAlpha anim = _go.GetComponent<TweenAlpha>();
		// Unity defers Destroy to the end of the frame, so for the rest of this frame the old
		// tween exists alongside the new one.
		if ( anim != null ) Destroy(anim);
		anim = _go.AddComponent< TweenAlpha >();
		anim.from			= 0.0f;
		anim.to				= 1.0f;
		anim.duration		= _time;
		anim.style			= UITweener.Style.Once;
		anim.steeperCurves	= true;
		anim.method			= UITweener.Method.EaseIn;
		anim.ResetToBeginning();
		if ( ed != null ){
			// The true argument registers ed as a one-shot callback, so it is removed after the
			// first finish.
			EventDelegate.Add( anim.onFinished, ed, true );
		}
	}
	protected void SetFadeOut( GameObject _go, EventDelegate ed=null, float _time=0.2f )
	{
		TweenAlpha anim = _go.GetComponent<TweenAlpha>();
		if ( anim != null ) Destroy(anim);
		anim = _go.AddComponent< TweenAlpha >();
		// Mirror of SetFadeIn with from and to swapped, fading from 1 to 0 over _time, which
		// defaults to 0.2 seconds.
		anim.from			= 1.0f;
		anim.to				= 0.0f;
		anim.duration		= _time;
		anim.style			= UITweener.Style.Once;
		anim.steeperCurves	= true;
		anim.method			= UITweener.Method.EaseIn;
		anim.ResetToBeginning();
		if ( ed != null ){
			EventDelegate.Add( anim.onFinished, ed, true );
		}
	}
	protected void SetTweenAlpha( GameObject _go, ref TweenAlpha _anim, float _from, float _to, float _time=0.2f, UITweener.Method _method=UITweener.Method.EaseIn )
	{
		// The caller's tween is released first, then any other TweenAlpha found on _go is
		// destroyed as well.
		SafeDestroy<TweenAlpha>(ref _anim);
		_anim 				= _go.GetComponent< TweenAlpha >();
		if ( _anim != null )	Destroy(_anim);
		_anim = _go.AddComponent< TweenAlpha >();
		_anim.from 			= _from;
		_anim.to 			= _to;
		_anim.duration 		= _time;
		_anim.style 		= UITweener.Style.Once;
		_anim.steeperCurves	= true;
		_anim.method 		= _method;
		_anim.ResetToBeginning();
	}
	protected void SetTweenRotation( GameObject _go, ref TweenRotation _anim, float _from, float _to, float _time=0.3f, UITweener.Method _method=UITweener.Method.EaseIn )
	{
		SafeDestroy<TweenRotation>(ref _anim);
		_anim 				= _go.GetComponent< TweenRotation >();
		if ( _anim != null )	Destroy(_anim);
		_anim = _go.AddComponent< TweenRotation >();
		// Only the Z angle moves, so a _from of 0 and a _to of 90 turn the object a quarter turn
		// in the screen plane.
		_anim.from 			= new Vector3( 0, 0, _from );
		_anim.to 			= new Vector3( 0, 0, _to );
		_anim.duration 		= _time;
		_anim.style 		= UITweener.Style.Once;
		_anim.steeperCurves	= true;
		_anim.method 		= _method;
		_anim.ResetToBeginning();
	}
	protected void SetTweenPosition( GameObject _go, ref TweenPosition _anim, Vector3 _from, Vector3 _to, float _time=0.3f, UITweener.Method _method=UITweener.Method.EaseIn )
	{
		SafeDestroy<TweenPosition>(ref _anim);
		_anim 				= _go.GetComponent< TweenPosition >();
		if ( _anim != null )	Destroy(_anim);
		_anim = _go.AddComponent< TweenPosition >();
		_anim.from 			= _from;
		_anim.to 			= _to;
		_anim.duration 		= _time;
		_anim.style 		= UITweener.Style.Once;
		_anim.steeperCurves	= true;
		_anim.method 		= _method;
		_anim.ResetToBeginning();
	}
	protected void SetTweenScale( GameObject _go, ref TweenScale _anim, Vector3 _from, Vector3 _to, float _time=0.3f, UITweener.Method _method=UITweener.Method.EaseIn )
	{
		SafeDestroy<TweenScale>(ref _anim);
		_anim 				= _go.GetComponent< TweenScale >();
		if ( _anim != null )	Destroy(_anim);
		_anim = _go.AddComponent< TweenScale >();
		_anim.from 			= _from;
		_anim.to 			= _to;
		_anim.duration 		= _time;
		_anim.style 		= UITweener.Style.Once;
		_anim.steeperCurves	= true;
		_anim.method 		= _method;
		_anim.ResetToBeginning();
	}
	protected void SetTweenScale( GameObject _go, ref TweenScale _anim, float _from, float _to, float _time=0.3f, UITweener.Method _method=UITweener.Method.EaseIn )
	{
		// A scalar becomes a Vector3 with equal X and Y and a Z of 0, so a _to of 1.5 gives (1.5,
		// 1.5, 0).
		SetTweenScale( _go, ref _anim, new Vector3( _from, _from ), new Vector3( _to, _to ), _time, _method );
	}
}
