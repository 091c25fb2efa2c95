/*
 * Emits NGUI sprites as simple 2D particles and recycles them. An emitter either clones its
 * template sprite (Emission) or reactivates inactive objects from spritePool (EmissionUsePool).
 * For each one, Create sets position and size and calls NGUIParticleSprite.Setting, passing the
 * emitter's own tweens as templates, then adds it to mSprList. Update watches that list. In pool
 * mode it applies gravity and calls UpdateState on each active particle every frame, and once none
 * is enabled it either sends the callback message or re-emits unless oneshot is set.
 * NGUIParticleCtrl marks pool children and hides one when its tween finishes, which frees it for
 * reuse.
 */
using UnityEngine;
using System.Collections;

public class NGUIParticle : MonoBehaviour {
	public GameObject sprite;							//! 元となるスプライト
	public GameObject[] spritePool;						//! 再利用プール
	public bool isAutoPoolSet = false;					//! スプライトプールを自動で取得する
	public int depth = -1;								//! 自動設定深度( -1で自動)
	public float minSize = 1.0f;						//! 自動拡大率（最小）
	public float maxSize = 1.0f;						//! 自動拡大率（最大）
	public float minEnergy = 1.0f;                    	//! 生存時間（最小）
	public float maxEnergy = 2.0f;						//! 生存時間（最大）
	public int minEmission = 5;							//! 放出数（最小）
	public int maxEmission = 10;						//! 放出数（最大）
	public bool startEmission = false;					//! 開始と同時に放出するかどうか
	public bool delayEmission = false;                  //! ディレイを発生させるかどうか
	public int delayRange = 30;							//! ディレイ範囲
	public bool oneshot = false;						//! 一度のみ有効にする場合はtrue
	public bool autoDestruct = true;					//! 自動消去するか(特定の場合はfalseを代入し、外部で消去する必要あり。)
	public Vector2 ellipsoidOut = new Vector2(0,0);		//! 出力楕円
	public Vector2 ellipsoid = new Vector2(0,0);     	//! 出力楕円
	public float force = 1.0f;							//! 加速力
	public bool isRandomForce = false;					//! 加速力ランダム設定を有効にするかどうか
	public float gravity = 0.0f;						//! 重力
	
	//! 生成数
	private int mNum = 0;
	//! 生成スプライトリスト
	private ArrayList mSprList;
	//! プールを使用するかどうか
	private bool m_isUsePool = false;
	//! コールバックメッセージ
	private string m_Callback = null;
	//! コールバックターゲット
	private Transform m_CallbackTgt = null;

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
		spritePool = new GameObject[children.Length];
		for( int i=0; i<spritePool.Length; ++i )
        {
			// The root, if it has an NGUIParticleCtrl, is skipped and its slot is left empty.
			if( children[i].transform == transform )
				continue;
			spritePool[i] = children[i].gameObject;
			// Every gathered child starts deactivated, which is the state GetPoolSprite looks for
			// when picking an object.
			spritePool[i].SetActive(false);
		}
	}

	/// <summary>
	/// 原点から指定方向ベクトルを作成
	/// </summary>
	/// <returns>指定座標に向かうベクトル</returns>
	Vector3 MakeOutMoveVec( float force_, Vector3 pos_ )
    {
		// Points from the emitter to the sprite's world position, scaled to force_; a sprite
		// spawned exactly at the centre gets a zero vector, since normalizing zero yields zero, so
		// it does not move.
		Vector3 vec = (pos_ - transform.position).normalized;
		vec *= force_;
        return vec;
	}
	
	/// <summary>
	/// ランダムで方向ベクトルを作成
	/// </summary>
	Vector3 MakeRandomMoveVec( float force_ )
    {
		Vector3 vec = Vector3.zero;
		float rad = Random.Range( 0.0f, 360.0f );
		vec.x = force_ * Mathf.Cos(rad);
		vec.y = force_ * Mathf.Sin(rad);
		return vec;
	}
	
	//===============================
	// [private] スプライトを生成
	//===============================
	private void Create( GameObject base_ )
    {
		//===============================
		// トゥイニング取得
		TweenAlpha alpha = GetComponent<TweenAlpha>();
		// The emitter's own tweens serve only as templates; Setting copies each one onto the
		// sprite, and a missing one is simply not applied.
		TweenColor color = GetComponent<TweenColor>();
		TweenRotation rotate = GetComponent<TweenRotation>();
		TweenScale scale = GetComponent<TweenScale>();
		
		//===============================
		// スプライト生成
		GameObject spr = null;
		// A null base_ means a fresh clone of the template, parented under the emitter so the
		// localPosition set below is relative to it; a pooled object is used as it is.
		if( base_ == null )
        {
			spr = (GameObject)GameObject.Instantiate(sprite);
			spr.transform.parent = transform;
		}
		else
        {
			spr = base_;
		}
		
		UISprite sprite2d = spr.GetComponent<UISprite>();      
        //! 深度設定
		if( depth != -1 )
        {
			if( sprite2d!=null )sprite2d.depth = depth;
			UITexture sptex=spr.GetComponent<UITexture>();
			if(sptex!=null)sptex.depth=depth;
		}
		//! 放出位置
		Vector3 sprPos = Vector3.zero;
		// The spawn point uses a random angle and per-axis radii drawn between ellipsoidOut and
		// ellipsoid, so with both vectors at zero every sprite starts at the emitter's origin.
		float sprRad = Random.Range( 0.0f, 360.0f );
		float sprEllipX = Random.Range( ellipsoidOut.x , ellipsoid.x );
		float sprEllipY = Random.Range( ellipsoidOut.y , ellipsoid.y);
		sprPos.x = sprEllipX * Mathf.Cos(sprRad);
		sprPos.y = sprEllipY * Mathf.Sin(sprRad);
		spr.transform.localPosition = sprPos;
		//! 拡大率
		Vector3 sprScale = this.transform.localScale;
		float rnSprScale = Random.Range( minSize, maxSize );
		sprScale.x *= rnSprScale;
		sprScale.y *= rnSprScale;
		spr.transform.localScale = sprScale;
		//! パーティクル設定
		NGUIParticleSprite sparam = spr.gameObject.GetComponent<NGUIParticleSprite>();
		if( sparam == null )
			sparam = (NGUIParticleSprite)spr.AddComponent( typeof(NGUIParticleSprite) );
		sparam.enabled = true;
		//! 生存
		float energy = Random.Range( minEnergy, maxEnergy );
		//! 移動
		Vector3 moveForce = Vector3.zero;
		if( isRandomForce )
        {
			moveForce = this.MakeRandomMoveVec( force );
		}
		else
        {
			// This reads the world position just set, so non-random motion points outward from the
			// emitter centre.
			moveForce = this.MakeOutMoveVec( force, spr.transform.position );
		}
		//! ディレイ
		int delay = 0;
		if( delayEmission )
        {
			// Integer Random.Range excludes the upper bound, so delayRange 30 gives 1 to 29
			// frames, and delayRange 1 gives 1.
			delay = Random.Range( 1, delayRange );
		}
		//! パーティクル設定
		sparam.Setting( energy, delay, moveForce,
					   alpha, color, rotate, scale );
		//! プールに登録
		this.mSprList.Add( sparam );
	}
	
	//===============================
	// [public] スプライトを放出
	//===============================
	public void Emission()
    {
		// Integer Random.Range excludes maxEmission, so the defaults 5 and 10 emit 5 to 9 sprites,
		// and equal bounds emit exactly that count.
		this.mNum = Random.Range( this.minEmission, this.maxEmission );
		if( this.mNum <= 0 )
        {
			Destroy(gameObject);
		}
		// The list is replaced, so sprites from an earlier burst are no longer tracked here.
		mSprList = new ArrayList();
		for( int i=0; i<this.mNum; ++i )
        {
			Create(null);
		}
	}
	
	//===============================
	// [private] プールから入っていないものを取得
	//===============================
	private GameObject GetPoolSprite()
    {
		// The first inactive pooled object is reused; null slots in spritePool are skipped.
		foreach( GameObject i in this.spritePool )
        {
			if( i != null && i.activeSelf == false )
				return i;
		}
		return null;
	}
	
	//===============================
	// [public] プールを使用したスプライトを放出
	//===============================
	public void EmissionUsePool()
    {
		// With an empty pool nothing is emitted and mSprList is left as it was.
		if( this.spritePool.Length <= 0 )
			return;
		
		this.mSprList = new ArrayList();
		this.m_isUsePool = true;
		
		this.mNum = Random.Range( this.minEmission, this.maxEmission );
		if( this.mNum <= 0 )
        {
			Destroy(gameObject);
		}
		
		for( int i=0; i<this.mNum; ++i )
        {
			GameObject obj = GetPoolSprite();
			// Emission stops when the pool runs out, so fewer than mNum particles may appear.
			if( obj == null )
				return;
			// Activating marks the object as taken, so the next GetPoolSprite call returns a
			// different one.
			obj.SetActive(true);
			this.Create( obj );
		}
	}
	
	//===============================
	// [public] コールバックを設定
	//===============================
	public void SetCallback( Transform target_, string callbackMessage_ )
    {
		this.m_CallbackTgt = target_;
		this.m_Callback = callbackMessage_;
	}
	
	//===============================
	// [private] システム関数
	//---
	private void Start()
    {
		// Created here so Update can read Count before any emission has happened.
		this.mSprList = new ArrayList();
		// A non-empty pool, filled in the inspector or by Awake's auto-gather, switches this
		// emitter to pool mode for every later burst.
		if( this.spritePool.Length > 0 )
			this.m_isUsePool = true;
			
		if( startEmission )
        {
			if( this.m_isUsePool == false )
				Emission();
			else
				EmissionUsePool();
		}
	}
	
	//===============================
	// [private] システム関数
	//---
	private void Update()
    {
		// Nothing is tracked until an emission happens, so the emitter idles.
		if( this.mSprList.Count <= 0 )
			return;
		
		//===============================
		// プールを使用しない
		if( this.m_isUsePool == false )
        {
			//===============================
			// 今のアクションが終了したかを判別
			int endCount = 0;
			// Checks whether any sprite is still enabled; the loop stops at the first one found,
			// so endCount is only 0 or 1.
			foreach( NGUIParticleSprite i in this.mSprList )
            {
				if( i.enabled == true )
                {
					++endCount;
					break;
				}
			}
			//! 終了
			if( endCount == 0 )
            {
				if( oneshot )
                {
					Destroy(gameObject);
				}
				else
                {
					// With autoDestruct off, old clones stay in the scene for outside code to
					// remove, and the next Emission replaces the list that held them.
					if( autoDestruct )
                    {
						foreach( NGUIParticleSprite i in this.mSprList )
                        {
							Destroy(i.gameObject);
						}
						this.mSprList.Clear();
					}
					Emission();
				}
			}
		}
		//===============================
		// プールを使用
		else
        {
			//===============================
			// 今のアクションが終了したかを判別
			int endCount = 0;
			foreach( NGUIParticleSprite i in this.mSprList )
            {
				if( i.enabled == true )
                {
					// Gravity is added to local y once per frame, not scaled by frame time.
					if( gravity != 0.0f ) //! 重力
						i.transform.localPosition = i.transform.localPosition + new Vector3(0.0f, gravity, 0.0f );
					// UpdateState counts down delay and life, moves the particle and, when life
					// runs out, disables it, so it stops being counted in later frames.
					i.UpdateState();
					++endCount;
				}
			}
			//! コールバック
			if( m_CallbackTgt != null )
            {
				// While a callback target is set, the list is neither cleared nor refilled, so the
				// message goes out on every frame in which no particle is enabled.
				if( endCount == 0 )
                {
					m_CallbackTgt.SendMessage( this.m_Callback );
				}
			}
			//! 終了
			else if( endCount == 0 )
            {
				this.mSprList.Clear();
				// A non-oneshot emitter starts its next burst from whichever pool objects are
				// inactive by now.
				if( oneshot == false )
					EmissionUsePool();
			}
		}
	}
};

public class NGUIParticleCtrl : MonoBehaviour {
	//===============================
	// Tween終了通知
	//---
	public void OnTweenFinish()
    {
		// Deactivating frees this object for GetPoolSprite and NGUIParticlePool.Disp, which both
		// pick inactive entries.
		transform.gameObject.SetActive(false);
	}
}
