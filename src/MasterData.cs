/*
 * Declares event master rows as nested classes of the partial MasterData. Most derive from
 * MasterBase.System, so each carries an id, a start and end window convertible to UTC, an active
 * flag, and GetMasterKey returning id. The reward item rows derive from MasterBase.ItemMst, add
 * their own id key and cap the slot count at five. The story unlock and clear rows reuse
 * MasterBase.Terms unchanged. Cross-table fields are plain integers, and nothing in these classes
 * resolves them.
 */
using UnityEngine;

public partial class MasterData{
	/// <summary>  
	/// 該当するイベントの基本情報  
	/// </summary>
	public class EventManager : MasterBase.System {
		/**
         * 4:  config_type;
         * 5:  config_mst_id;
         * 6:  title;
         * 7:  img;
         * 8:  text;
         * 14: special_item_num;
         * 15: special_item_magni;
         * 16: follow_date;
         */
		public int config_type;
		public int config_mst_id;
		public string title;
		public string img;
		public string text;
		public int special_item_num;
		/// <summary>
		/// special_item_magni is an int, while the config rows below hold their multiplier fields
		/// as decimal.
		/// </summary>
		public int special_item_magni;
		/// <summary>
		/// follow_date is kept as raw text. Unlike the inherited start_date and end_date, it has no
		/// UTC accessor.
		/// </summary>
		public string follow_date;
	}

	/// <summary>  
	/// イベントポイント報酬ドロップ情報
	/// </summary>
	public class EventPointRewardDrop : MasterBase.System {
		/**
         * 4:  manager_mst_id;
         * 5:  index;
         * 6:  point_range;
         * 7:  reward_item_mst_id;
         */
        public int manager_mst_id;
        public int index;
        public int point_range;
        public int reward_item_mst_id;
    }

    /// <summary>  
    /// イベントポイント報酬アイテム
    /// </summary>
    public class EventPointRewardItem : MasterBase.ItemMst{
        /**
         * 6: id;
         */
        public int id;
        /// <summary>
        /// ItemMst defines no GetMasterKey, so this introduces a new virtual method that keys the
        /// row by id.
        /// </summary>
        public virtual int GetMasterKey(){
            return  id;
        }
        /// <summary>
        /// Caps the inherited getters at five slots. Indexes 6 to 8 now log an error, but the
        /// ItemMst switch still returns those slots' fields.
        /// </summary>
        public override int length{
            get{ return 5; }
        }
    }

    /// <summary>
    /// イベント報酬配布ランキング範囲
    /// </summary>
    public class EventRankingRewardRange : MasterBase.System {
        /**
         * 4:manager_mst_id;
         * 5:ranking_type;
         * 6:index;
         * 7:rank_min;
         * 8:rank_max;
         * 9:reward_item_mst_id;
         * 10:reward_agree_mst_id;
         */
        public int manager_mst_id;
        public int ranking_type;
        public int index;
        public int rank_min;
        public int rank_max;
        public int reward_item_mst_id;
        public int reward_agree_mst_id;
    }

    /// <summary>
    ///イベント報酬配布ランキンググループ  
    /// </summary>
    public class EventRankingRewardItem : MasterBase.ItemMst{
        public int id;
        /// <summary>
        /// Uses the same id key and five-slot cap as EventPointRewardItem.
        /// </summary>
        public virtual int GetMasterKey(){
            return  id;
        }
        public override int length{
            get{ return 5; }
        }
    }

    /// <summary>  
    /// 楽曲同意MASTER管理  
    /// </summary>  
    public class EventRankingRewardAgree : MasterBase.System {
        /// <summary>
        /// Seven agree ids stored in numbered fields and read by getAgreeMstID with a 1-based
        /// index.
        /// </summary>
        public int user_agree_mst_id_1;
        public int user_agree_mst_id_2;
        public int user_agree_mst_id_3;
        public int user_agree_mst_id_4;
        public int user_agree_mst_id_5;
        public int user_agree_mst_id_6;
        public int user_agree_mst_id_7;
        /// <summary>
        /// This is the upper bound that getAgreeMstID checks.
        /// </summary>
        public virtual int length{
            get{ return 7; }
        }
        public int getAgreeMstID(int _idx) {
            // Unlike the MasterBase getters, this one returns 0 right after logging, so an
            // out-of-range index never reaches the switch. The default case is reached only if a
            // subclass raises length above 7.
            if (_idx < 1 || _idx > length) {
                Debug.LogError("Error:IndexOutOfBounds");
                return 0;
            }
            switch (_idx) {
            case 1:return user_agree_mst_id_1; 
            case 2:return user_agree_mst_id_2;
            case 3:return user_agree_mst_id_3;
            case 4:return user_agree_mst_id_4;
            case 5:return user_agree_mst_id_5;
            case 6:return user_agree_mst_id_6;
            case 7:return user_agree_mst_id_7;
            default: return 0;
            }
        }
    }
        
    /// <summary>
    /// イベントストーリー報酬設定
    /// </summary>
    public class EventStoryConfig : MasterBase.System{
        /**
         * 4:  point_name;
         * 5:  point_unityasset;
         * 6:  point_send_num;
         * 7:  point_full_magni;
         * 8:  point_port_magni;
         * 9:  point_rank_s_magni;
         * 10: point_rank_a_magni;
         * 11: point_rank_b_magni;
         * 12: point_rank_c_magni;
         * 13: point_rank_d_magni;
         * 14: point_easy_magni;
         * 15: point_normal_magni;
         * 16: point_hard_magni;
         * 17: point_extra_magni;
         * 18: point_special_magni;
         * 19: complete_reward_mst_id;
         * 20: active_ranking_flg;
         */
        public string point_name;
        public string point_unityasset;
        public int point_send_num;
        /// <summary>
        /// These are decimal, so they hold exact base-10 values. Combining them with int converts
        /// implicitly, but combining them with float or double needs an explicit cast.
        /// </summary>
        public decimal point_full_magni;
        public decimal point_port_magni;
        public decimal point_rank_s_magni;
        public decimal point_rank_a_magni;
        public decimal point_rank_b_magni;
        public decimal point_rank_c_magni;
        public decimal point_rank_d_magni;
        public decimal point_easy_magni;
        public decimal point_normal_magni;
        public decimal point_hard_magni;
        public decimal point_extra_magni;
        public decimal point_special_magni;
        public int complete_reward_mst_id;
        public bool active_ranking_flg;
    }

    /// <summary>
    /// イベントエピソードマネージャー
    /// </summary>
    public class EventStoryContents : MasterBase.System{
        /**
         * 4:  config_mst_id;
         * 5:  index;
         * 6:  before_contents_mst_id;
         * 7:  after_contents_mst_id;
         * 8:  clear_reward_mst_id;
         * 9:  clear_unlock_mst_id;
         * 10: clear_terms_mst_id;
         */
        public int config_mst_id;
        public int index;
        public int before_contents_mst_id;
        public int after_contents_mst_id;
        public int clear_reward_mst_id;
        public int clear_unlock_mst_id;
        public int clear_terms_mst_id;
    }

    /// <summary>  
    /// イベントストーリー報酬  
    /// </summary>
    public class EventStoryClearReward : MasterBase.ItemMst{
        /**
         * 6: id;
         */
        public int id;
        public virtual int GetMasterKey(){
            return  id;
        }
        public override int length{
            get{ return 5; }
        }
    }

    /// <summary>  
    /// イベントストーリー解放条件  
    /// </summary>  
    public class EventStoryClearUnlock : MasterBase.Terms{}    

    /// <summary>  
    /// クリア条件設定  
    /// </summary>  
    public class EventStoryClearTerms : MasterBase.Terms{}

    /// <summary>  
    /// イベントバトル報酬設定
    /// </summary>
    public class EventBattleConfig : MasterBase.System {
        /**
         * 4:  point_name;
         * 5:  point_unityasset;
         * 6:  point_send_num;
         * 7:  point_rank_s_magni;
         * 8:  point_rank_a_magni;
         * 9:  point_rank_b_magni;
         * 10: point_rank_c_magni;
         * 11: point_rank_d_magni;
         * 12: point_ranking_1_magni;
         * 13: point_ranking_2_magni;
         * 14: point_ranking_3_magni;
         * 15: point_ranking_4_magni;
         * 16: item_name;
         * 17: item_unityasset;
         * 18: item_send_num;
         * 19: item_full_magni;
         * 20: item_port_magni;
         * 21: item_easy_magni;
         * 22: item_normal_magni;
         * 23: item_hard_magni;
         * 24: item_extra_magni;
         * 25: active_user_ranking_flg;
         * 26: active_char_ranking_flg;
         * 27: active_char_percent_flg;
         * 28: active_musical_random_flg;
         */
        public string point_name;
        /// <summary>
        /// The point_* and item_* fields form two parallel sets, each with a name, an asset name, a
        /// send count and decimal multipliers. The four flags at the end are independent booleans.
        /// </summary>
        public string point_unityasset;
        public int point_send_num;
        public decimal point_rank_s_magni;
        public decimal point_rank_a_magni;
        public decimal point_rank_b_magni;
        public decimal point_rank_c_magni;
        public decimal point_rank_d_magni;
        public decimal point_ranking_1_magni;
        public decimal point_ranking_2_magni;
        public decimal point_ranking_3_magni;
        public decimal point_ranking_4_magni;
        public string item_name;
        public string item_unityasset;
        public int item_send_num;
        public decimal item_full_magni;
        public decimal item_port_magni;
        public decimal item_easy_magni;
        public decimal item_normal_magni;
        public decimal item_hard_magni;
        public decimal item_extra_magni;
        public bool active_user_ranking_flg;
        public bool active_char_ranking_flg;
        public bool active_char_percent_flg;
        public bool active_musical_random_flg;
    }

    public class EventPointBoostManager : MasterBase.System {
        /**
         *  4:event_manager_mst_id;
         *  5:boost_group_mst_id;
         *  6:point;
         *  7:ticket;
         *  8:limit;
         *  9:minutes;
         *  10:start_date;
         *  11:end_date;
         *  12:active_flg;
         */
        public int event_manager_mst_id;
        public int boost_group_mst_id;
        /// <summary>
        /// point and ticket are float here, while the config rows above use decimal; limit and
        /// minutes are plain ints.
        /// </summary>
        public float point;
        public float ticket;
        public int limit;
        public int minutes;
        public string start_date;
        public string end_date;
        public bool active_flg;
    }

    public class EventPointBoostContents {
    }

    public class EventPointBoostGroup {
    }

    /// <summary>
    /// Adds a name, a character id and a rarity to the inherited System id key.
    /// </summary>
    public class UserAgree : MasterBase.System{
        public string name;
        public int character_mst_id;
        /** レアリティ
         *  1=R,2=SR,3=SSR
         */
        public int rarity;
    }
}
