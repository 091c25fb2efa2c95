using UnityEngine;

/// <summary>
/// 応援スタンプデータクラス
/// </summary>
public class CheerStampData {
	
	/// <summary>
	/// マスターID
	/// </summary>
	public int stamp_mst_id;

	/// <summary>
	/// 位置Ｘ
	/// </summary>
	public float stamp_pos_x;
	/// <summary>
	/// 位置Ｙ
	/// </summary>
	public float stamp_pos_y;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CheerStampData()
	{
	}

	/// <summary>
	/// クローン生成
	/// </summary>
	/// <returns>The clone.</returns>
	public CheerStampData Clone()
	{
		// Field-by-field copy so a caller can move the stamp position without touching the stored
		// record; every field is a value type, so nothing is shared.
		CheerStampData clone = new CheerStampData();

		clone.stamp_mst_id = this.stamp_mst_id;
		clone.stamp_pos_x = this.stamp_pos_x;
		clone.stamp_pos_y = this.stamp_pos_y;
		return clone;
	}
}
