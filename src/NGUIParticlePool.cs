using UnityEngine;

/// <summary>
/// Shows one pooled child at a time at a given position, restarting its alpha and scale tweens;
/// Disp returns false when every child is in use.
/// </summary>
public class NGUIParticlePool : MonoBehaviour {
	public GameObject[] pool;						//! 再利用プール
	public bool isAutoPoolSet = false;				//! スプライトプールを自動で取得する

	private UIWidget[]	widget;

	void Awake()
    {
		if( isAutoPoolSet )
			GetParticlePool();
	}

	/// <summary>
	/// スプライトプールを自動で取得
	/// </summary>
	public void GetParticlePool()
    {
		NGUIParticleCtrl[] children = transform.GetComponentsInChildren<NGUIParticleCtrl>();
		pool = new GameObject[children.Length];
		widget = new UIWidget[children.Length];
		for( int i=0; i<pool.Length; ++i )
        {
			pool[i] = children[i].gameObject;
			pool[i].SetActive(false);
		}
	}
	
	//===============================
	// [public] スプライトを放出
	//---
	public bool Disp( Vector3 pos_, float scale_, float duration_, int depth_ = -1, bool default_ = false )
    {
		GameObject	obj = null;
		// The first inactive child is taken; a null entry in pool would throw here.
		foreach( GameObject i in pool )
        {
			if( i.activeSelf == false )
            {
				obj = i;
				break;
			}
		}
		//! プールがない
		if( obj == null )
			return false;
		
		//! 位置を指定位置へ
		if(default_ == false)
        {
			obj.transform.localPosition = pos_;
			//! 拡大率
			obj.transform.localScale = new Vector3(scale_, scale_, 1.0f );
		}
		else
        {
			//! デフォルト設定
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
		}
		//! 表示
		obj.SetActive(true);
		
		//! alpha調整
		TweenAlpha alpha = obj.GetComponent<TweenAlpha>();
		if( alpha )
        {
			alpha.ResetToBeginning();
			if(default_ == false)
				alpha.duration = duration_;
			alpha.PlayForward();
		}

		//! scale調整
		TweenScale scale = obj.GetComponent<TweenScale>();
		
		if( scale )
        {
			// Taken after the scale is set above and before the reset puts the old start scale
			// back, so the tween starts from the scale of this showing.
			scale.from = obj.transform.localScale;
			scale.ResetToBeginning();
			if(default_ == false)
				scale.duration = duration_;
			scale.PlayForward();
		}
		
		//! 深度追加

		if( depth_ != -1 )
        {
			obj.transform.GetSafeComponent<UIWidget>().depth = depth_;
		}

		return true;
	}
	//===============================
	// [public] デフォルト表示
	//---
	public void DispDefault()
    {
		// In default mode the scale and duration arguments are ignored, so the zeros here have no
		// effect.
		Disp( Vector3.zero, 0.0f, 0.0f, -1, true );
	}
	
	//===============================
	// [public] 表示場所変更
	//---
	public void DispPos( Vector3 pos_ )
    {
		Disp( pos_, 1.0f, 0.5f, -1, false );
	}
	
	//===============================
	// [public] デフォルト表示
	//---
	public void OnFinishedCallDisp()
    { 
		DispDefault();
	}
}
