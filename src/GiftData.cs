/*
 * Data holders for gifting. GiftItem combines master data for one gift item with the owned count,
 * per-character favour entries and recipient IDs. GiftChar carries a recipient's ID, message,
 * voice and face type. GiftResult carries the outcome, tension and love before and after, lovely
 * experience and level values, unlocked story names, and a script ID that is turned into a script
 * file name.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftData
{
	public class GiftItem
	{
		// マスタデータ
		public int stdId;
		public int uid;
		public bool newbie;
		public bool salable;
		public bool isopen;
		public string name;
		public int iconType;
		public string unlockText;
		public int price;
		public int tension;
		
		/// <summary>
		/// Icon asset name built from the icon type: iconType 12 gives p_12.
		/// </summary>
		public string fileIconS { get { return "p_" + iconType; } }

		public enum FAVTYPE
		{
			_NORMAL = 0,
			_BAD,
			_GOOD,
			_GREAT,
			_EXCELLENT,
			_GRACIOUS,
			ISEKAI_TEXT1,	// これ以上はお気に入り (GiftMainが読む)
		}

		public class favData
		{
			public int charaID;
			public FAVTYPE type;
			public double value;
		}

		public List<favData> favList;

		// ギフト一覧取得で返ってくる
		public int num;

		// 受け取るキャラの情報
		public List<int>	sendCharaIDs;
		
	}


	/// <summary>
	/// ギフトする時に渡す キャラID + メッセージ
	/// </summary>
	public class GiftChar
	{
		public int characterId;
		public string message;

		public string	voice;
		public int		faceType;
	}
	

	/// <summary>
	/// ギフトによって
	/// </summary>
	public class GiftResult
	{
		public enum RESULT_TYPE
		{
			_NORMAL = 0,
			_BAD,
			_GOOD,
			_GREAT,
			_MAX,
		}

		// 結果
		public RESULT_TYPE	result;
		public int			tension_before;
		public int tension_after;
		public int love_before;
		public int love_after;
		public int love_up;
		public int	lovelyExp;
		public int	lovelyExpMax;
		public int	lovelyExpTotal;
		public int	lovelyLvMax;
		public int	lovelyLvNum;

		// 愛情度から解放されたストーリー
		public List<string>	love_storyList = null;

		public int result_script_id;
		/// <summary>
		/// Recomputed on every read from result_script_id, using the BACKSTAGE story type.
		/// </summary>
		public string result_script_file_name {	get { return DramaData.GetScriptFileName(DramaData.STORY_TYPE.BACKSTAGE, result_script_id);	} }



		
	}

	
	

}
