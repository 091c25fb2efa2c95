/*
 * Groups the client-side tour data: tour definitions with their term lists, reward groups, rewards
 * and the user's tour progress. The constructor starts all four lists empty, so callers can add to
 * them without a null check.
 */
using System.Collections.Generic;

// ツアー劇クライアントデータ
public class TouringTheaterMst {

	// ツアーデータ
	public class TouringTheaterMstData {

		public string	title;		// ツアー名
		public string	start_date;	// 開始日
		public string	end_date;	// 終了日

		// 条件リスト
		public List<TouringTheaterTermsMstData>	terms_list;
	}

	// 条件データ
	public class TouringTheaterTermsMstData {
		public TouringTheaterTermsMstData(){}
		/// <summary>
		/// Copy constructor that takes every field from _src one by one, giving a separate terms
		/// record with the same values.
		/// </summary>
		public TouringTheaterTermsMstData(TouringTheaterTermsMstData _src){
			terms_id				= _src.terms_id;

			asset_type_id			= _src.asset_type_id;
			asset_id				= _src.asset_id;
			asset_num				= _src.asset_num;

			touring_span			= _src.touring_span;
			tuoring_limit			= _src.tuoring_limit;
			reward_group_mst_id_1	= _src.reward_group_mst_id_1;
			reward_group_mst_id_2	= _src.reward_group_mst_id_2;
			reward_group_mst_id_3	= _src.reward_group_mst_id_3;
			text					= _src.text;
			start_date				= _src.start_date;
			end_date				= _src.end_date;
		}

		public long		terms_id;				// 公演ID(公演IDから公演名と周回できる回数(上限)を引く)

		public int		asset_type_id;			// チケットタイプ
		public int		asset_id;				// チケットID
		public int		asset_num;				// チケット所持数

		public int		touring_span;			// 出発可能時間間隔
		public int		tuoring_limit;			// 周回回数上限

		public long		reward_group_mst_id_1;	// ツアー報酬グループID1
		public long		reward_group_mst_id_2;	// ツアー報酬グループID2
		public long		reward_group_mst_id_3;	// ツアー報酬グループID3

		/// <summary>
		/// text starts as an empty string rather than null, unlike the date strings, which stay
		/// null until set.
		/// </summary>
		public string	text = string.Empty;	// 説明テキスト

		public string	start_date;				// 開始日
		public string	end_date;				// 終了日
	}

	// 報酬グループ
	public class TouringTheaterRewardGroupData {

		public long reward_group_mst_id;	// 報酬グループID

		public List<long> reward_array;		// 報酬グループIDに紐づいている報酬のリスト
	}

	// 報酬
	public class TouringTheaterReward {

		public long	reward_mst_id;			// 報酬ID
		public int	asset_type_id;			// アイテムのタイプ
		public int	asset_id;				// アイテムのID
		public int	asset_num;				// 足される所持数
	}

	public TouringTheaterMst() {
		touring_list			= new List<TouringTheaterMstData>();
		reward_groupe_list		= new List<TouringTheaterRewardGroupData>();
		reward_list				= new List<TouringTheaterReward>();
		toruing_user_data		= new List<TouringTheaterUserData>();
	}

	/// <summary>
	/// touring_list and reward_groupe_list hold master records, while toruing_user_data holds
	/// per-user entries of type TouringTheaterUserData.
	/// </summary>
	public List<TouringTheaterMstData>			touring_list;		// ツアーデータリスト
	public List<TouringTheaterRewardGroupData>	reward_groupe_list;	// 報酬グループデータリスト
	public List<TouringTheaterReward>			reward_list;		// 報酬データリスト
	public List<TouringTheaterUserData>			toruing_user_data;	// ユーザーのツアー状況データリスト
}
