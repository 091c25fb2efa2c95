/*
 * Wraps a particle prefab so it can be started on demand from an existing object. Awake
 * instantiates the prefab as a child, finds its ParticleSystem, can force render queue 4000
 * through the hierarchy, copies this object's layer down to the instance and hides it. Play shows
 * the instance, plays the system and can fire a sound cue. Update hides the instance again once
 * the system is neither playing nor paused.
 */
using UnityEngine;

/// <summary>
/// パーティクルエフェクトをラップするクラス
/// </summary>
public class ParticleWrapper : EffectWrapper {

    /// <summary>
    /// エフェクトのレンダリングの種類
    /// </summary>
    public enum RenderType
    {
        FRONT,   // 前面描画エフェクト
        BACK,    // 背面描画エフェクト
    }

    /// <summary>
    /// Must be assigned in the inspector; Awake instantiates it without a null check.
    /// </summary>
    [SerializeField]
    private GameObject prefabParticle = null;
    public RenderType m_type = RenderType.FRONT;        // エフェクトのレンダリングの種類

	public bool m_PlayOnEnable = false;					// 有効にした時に再生するか
	
    /// <summary>
    /// パーティクルデータを取得する
    /// </summary>
    public ParticleSystem ParticleData
    {
        // Null before Awake has run, or when neither the instance root nor any of its children has
        // a ParticleSystem.
        get { return mainParticle; }
    }

    [SerializeField]
    private AdxSoundManager.CueSheetType m_cueSheet = AdxSoundManager.CueSheetType.COMMON_SE;
    [SerializeField]
    private string m_onSoundCueName = string.Empty;

    private GameObject instanceParticle = null;     // インスタンスパーティクル
    private ParticleSystem mainParticle = null;     // メインパーティクル

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        instanceParticle = (GameObject)GameObject.Instantiate(prefabParticle);
        // Parenting happens before the render queue pass below, so the recursion that starts from
        // this component also reaches the new instance.
        instanceParticle.transform.parent = transform;
        instanceParticle.transform.localScale = Vector3.one;
        instanceParticle.transform.localPosition = Vector3.zero;

        mainParticle = instanceParticle.GetComponent<ParticleSystem>();

        // Falls back to a child search. If that also finds nothing, mainParticle stays null, Play
        // and Update return early, and isPlaying reports false.
        if (mainParticle == null) {
        	mainParticle = instanceParticle.GetComponentInChildren<ParticleSystem>();
        }
        
        if (m_type == RenderType.FRONT)
        {
        //  1個目のレイヤー データから前面に持ってくるのを保証する
            SetRenderQueueByRecursive(this, 4000);
        }
        
        // The instance takes this object's layer, so cameras that draw the owner also draw the
        // effect.
        SetLayerByRecursive(instanceParticle, this.gameObject.layer);
        instanceParticle.SetActive(false);
    }

	// 再帰的に親子関係GameObjectの表示順を修正
    private static void SetRenderQueueByRecursive( Component comp, int rq )
    {
        if( comp.renderer != null )
        {
            // Reading material gives this renderer its own material instance, so the queue change
            // does not alter the shared asset.
            comp.renderer.material.renderQueue = rq;
        }

		Transform parent = comp.transform;
        for( int i = 0; i < parent.childCount; ++i )
        {
            SetRenderQueueByRecursive( parent.GetChild(i), rq );
        }
    }

	/// <summary>
	/// 再起して描画レイヤーを設定する
	/// </summary>
	/// <param name="go">対象GameObject.</param>
	/// <param name="layer">描画レイヤー.</param>
	private static void SetLayerByRecursive(GameObject go, int layer)
	{
		go.layer = layer;

		// 子も全て変更
		for( int i = 0; i < go.transform.childCount; ++i )
		{
			SetLayerByRecursive( go.transform.GetChild(i).gameObject, layer );
		}
	}

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        if (mainParticle == null) {
            // パーティクルがNULL
            return;
        }

        // The activeSelf check limits SetActive to one call. A paused system stays visible.
        if (instanceParticle.activeSelf && !mainParticle.isPlaying && !mainParticle.isPaused) {
		    // 再生されていないので、非表示にしておく
		    instanceParticle.SetActive(false);
	    }
    }

	/// <summary>
	/// エフェクトを再生
	/// </summary>
    void OnEnable()
    {
        if(m_PlayOnEnable)
    	{
			Play(false);
		}
    }

	/// <summary>
	/// 再生
	/// </summary>
	/// <param name="isRefresh">Is refresh.</param>
	public override void Play(bool isRefresh = false)
    {
        // パーティクルデータが初期化されていない
        if (mainParticle == null)
        {
            return;
        }

        // リフラッシュ再生
        if (isRefresh && mainParticle.isPlaying)
        {
            // Refresh only matters when the system is already playing. Stop followed by Clear
            // removes live particles, so the Play below starts from an empty system.
            mainParticle.Stop();
            mainParticle.Clear();
        }
        
        // パーティクル用のGameObjectを表示しておく
		instanceParticle.SetActive(true);
        
        // 再生
        mainParticle.Play(true);
        
        // 再生SE
        if( m_onSoundCueName == string.Empty )	// パーティクルに鳴らす予定のSEは入っていない
		{
			// Only the sound is skipped here; the particles were already started above.
			return;
		}
		// SE再生
		AdxSoundManager.GetInstance(true).PlayAdx(m_cueSheet,m_onSoundCueName);
	}
    
    /// <summary>
    /// 再生中？
    /// </summary>
    /// <value></value>
    public override bool isPlaying
    {
        get
        {
            if (mainParticle == null)
            {
                return false;
            }

            return mainParticle.isPlaying;
        }
    }
}
