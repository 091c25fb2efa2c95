using System;

/// <summary>
/// One entry of bingocard/get_active_bingo_card_list: a card the player may open now.
/// </summary>
public class BingoCardInfo
{
	public enum BINGO_CARD_TYPE
	{
		NONE	= 0,
		NORMAL	= 1,
		EVENT	= 2,
	}

	public int manager_mst_id;	// カードのマスターID
	public int type;			// BINGO_CARD_TYPE
	public int line_max;		// 行数
	public int column_max;		// 列数
	public int badge_num;		// 受け取れる報酬の数
	public string terms_end;	// 開催終了日時 (マスター時刻 "yyyy-MM-dd HH:mm:ss")

	/// <summary>
	/// Reads a master-time text, as the master rows' dates are read.
	/// </summary>
	public DateTime GetDateTime(string _date)
	{
		return DateTime.Parse(_date);
	}
}
