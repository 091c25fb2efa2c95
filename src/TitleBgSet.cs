/*
 * Animates a RasterMesh as a wavy background. Each Update shifts every line sideways by the sine
 * of a running phase, while two TweenParam values shrink the wave and fade the alpha. The title is
 * switched on once alpha drops below 0.8.
 */
using UnityEngine;

/// <summary>
/// タイトルのノイズ背景の設定
/// </summary>
public class TitleBgSet : MonoBehaviour {

	//要素数
	public int lineNum = 64;
	public GameObject title;
	public float spd;
	public int weight;
	public float dist;
	public float width;


	private RasterMesh m_rasterMesh;
	
	/// <summary>
	/// オンになった時の処理
	/// </summary>
	private void OnEnable()
	{
		m_rasterMesh = GetComponent<RasterMesh>();
		m_rasterMesh.Init(lineNum);

		TweenParam[] tmpTweenParams = gameObject.transform.GetComponents <TweenParam>();
		m_tp = new TweenParam[tmpTweenParams.Length];
		foreach( TweenParam param in tmpTweenParams )
		{
			// Each component is stored at its tweenGroup index, so groups must run 0..count-1;
			// Update reads groups 0 and 1.
			m_tp[param.tweenGroup] = param;
		}

		m_alpha = 0.8f;
		renderer.material.renderQueue = 4000;
	}

	private float count = 0;

	private TweenParam[] m_tp;
	private float m_alpha;
	void Update () {
	
		count = ( count + spd ) % 360;




		// A tween value of 0 gives dist 0.09 and a value of 1 gives 0; for example, 0.5 gives
		// 0.045.
		dist = 0.09f - 0.09f * m_tp[0].value.x;


		m_alpha = 0.8f - 0.8f * m_tp[1].value.x;
		if( m_alpha < 0.8f )
		{
			if( !title.activeSelf )
			{
				title.SetActive(true);
			}
		}
		
		for( int i=0;i< m_rasterMesh.GetSize();i++)
		{
			float val = Mathf.Sin( count + i * weight );

			m_rasterMesh.SetLinePos(i,m_rasterMesh.GetOrgVtxPos( 0 + i * 2 )+ new Vector3 ( val * dist, 0, 0) , width);
			m_rasterMesh.SetLineColor(i,new Color( 0.5f + 0.5f * i/m_rasterMesh.GetSize(),1,1,m_alpha));
		}
	}

	public void OnFinishedTitleEffect()
	{
		gameObject.SetActive(false);
	}

}
