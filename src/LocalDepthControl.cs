using UnityEngine;

/// <summary>
/// 付属のウィジェットの深度関係を補正する
/// </summary>
/// <remarks>
/// UIアニメーション系で親パネルの影響を受けて、ウィジェット間の深度が狂うのを修正する為のスクリプト
/// そもそもが子オブジェクトのウィジェットを全て探すのは大食いの為、子オブジェ側を指定する方式
/// 子オブジェクトの数はそこまで多くない筈なので、ゴリゴリと総当たり式でソートしていくスタイル
/// </remarks>
public class LocalDepthControl : MonoBehaviour 
{
	// ================================================================
	//	public変数
	// ================================================================
	public int			BottomDepth;
	/// <summary>
	/// Empty means all child widgets are gathered in Awake.
	/// </summary>
	public UIWidget[]	WidgetList;
	/// <summary>
	/// Despite its name, true means depths are re-sorted every LateUpdate.
	/// </summary>
	public bool			IgnoreUpdate = true;

	void Awake()
	{
		// 子オブジェクトの探索
		if ( WidgetList.Length == 0 ){
			WidgetList = gameObject.GetComponentsInChildren<UIWidget>();
		}
		// 深度設定
		SetDepth();
	}

	/// <summary>
	/// 位置座標の確定後を拾って再設定を行う
	/// </summary>
	/// <remarks>
	/// 特定のウィジェットが画面の表示域を超えていた場合に、親オブジェで座標を修正してくる時がある
	/// その為に深度の確定は、座標の確定を待って行う必要がある
	/// </remarks>
	void LateUpdate()
	{
		if ( IgnoreUpdate ){
			SetDepth();
		}
	}

	/// <summary>
	/// 先頭オブジェクトのZ座標を拾って深度を再設定する
	/// </summary>
	/// <remarks>
	/// アニメーションが終わる頃を見計らって上位から呼ばれる想定(情報提供)
	/// </remarks>
	public void SetDepth()
	{
		// Z座標の大きい順にソートする
		int cnt = WidgetList.Length;
		// Bubble sort by descending Z; for example, widgets at Z 5, 1, 3 end up ordered 5, 3, 1.
		for ( int i=0; i<cnt-1; ++i ){
			for ( int j=cnt-1; j>i; --j ){
				if ( WidgetList[j].transform.position.z > WidgetList[j-1].transform.position.z ){
					UIWidget w = WidgetList[j];
					WidgetList[j] = WidgetList[j-1];
					WidgetList[j-1] = w;
				}
			}
		}

		// 位置確定したので深度を設定
		int baseDepth = BottomDepth;
		// The first widget, with the largest Z, gets BottomDepth and each later one draws above
		// it; with BottomDepth 10 the three get 10, 11, 12.
		foreach ( UIWidget w in WidgetList ){
			w.depth = baseDepth;
			baseDepth++;
		}
	}

	/// <summary>
	/// 基準深度を再設定する
	/// </summary>
	/// <remarks>
	/// 強制ソート用
	/// </remarks>
	/// <param name="_bottom">Bottom depth.</param>
	public void ResetBottom( int _bottom )
	{
		// 基準値を強制再設定して順位を適用させる
		BottomDepth = _bottom;

		// 位置確定したので深度を設定
		int baseDepth = BottomDepth;
		// Keeps the current order without re-sorting.
		foreach ( UIWidget w in WidgetList ){
			w.depth = baseDepth;
			baseDepth++;
		}
	}
}
