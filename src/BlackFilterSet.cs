/*
 * Darkens a RasterMesh line by line with black at defAlpha, leaving a band of size lines from
 * startIdx clear. Update recolours every line each frame, so field changes apply at once.
 */
using UnityEngine;  

/// <summary>
/// 画面縁取りのみ残す Blackfilter用スクリプト
/// ※スポットライトエフェクトにはマスクを作って使用します
/// </summary>

public class BlackFilterSet : MonoBehaviour {
	
    private RasterMesh m_rasterMesh = null;     //!< 黒塗り用
    public  int        lineNum      = 64;       //!< 作る線の数
    public  float      defAlpha     = 0.8f;     //!< 基本黒塗りの濃さ
    public  int        size;                    //!< 黒塗りをしない範囲（マスク範囲）
    public  int        startIdx     = -1;       //!< 何番目から黒塗りを行わないかを判定するために必要
	
    /// <summary>
    /// 黒塗り変数初期化
    /// </summary>
    private void OnEnable()
    {
        m_rasterMesh = GetComponent<RasterMesh>();
        // Init(lineNum) sets up the lines that Update later counts through GetSize.
        m_rasterMesh.Init(lineNum);
        // Queue 4000 draws after the standard opaque and transparent queues.
        GetComponent<Renderer>().material.renderQueue = 4000; // 最前面描画用
    }

    /// <summary>
    /// 黒塗り更新
    /// </summary>
    private void Update()
    {
        for ( int loop = 0; loop < m_rasterMesh.GetSize(); loop++ )
        {
            float alpha = 0.0f;
            if(loop >= startIdx && loop < startIdx + size)
            {
                alpha = 0.0f;
            }
            else
            {
                alpha = defAlpha;
            }
            m_rasterMesh.SetLineColor(loop, new Color(0.0f, 0.0f, 0.0f, alpha));
        }
    }
}
