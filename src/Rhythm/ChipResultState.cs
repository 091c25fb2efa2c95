using UnityEngine;
namespace Rhythm
{
// チップ判定の結果状態
public enum ChipResultState
{
	CRS_POLLING,		// ポーリング中
	
	CRS_FINISH,			// 処理終了

	CRS_HOLD,			// ホールド中

	/// <summary>
	/// CRS_MAX equals the number of states above it, so it must stay last.
	/// </summary>
	CRS_MAX,
};
}
