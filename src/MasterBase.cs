/*
 * Defines the base row shapes for master data tables and the helpers they share. ActiveTime holds
 * a start and end time string plus an active flag, and converts the times to UTC by subtracting a
 * server offset read from UserStatus. System adds an integer id that GetMasterKey returns. Terms,
 * DropMst, ItemMst and SkillParamMst store fixed runs of numbered columns and expose 1-based
 * getters that map an index onto those fields. StoryMst and DramaMst chain ActiveTime into story
 * rows that the partial MasterData classes extend.
 */
using UnityEngine;
using System;

public class MasterBase {
	public class ActiveTime {
		public string start_date;
		public string end_date;
		public bool active_flg;

		/// <summary>
		/// Offset in seconds between master time and UTC, read again on every call. While
		/// playerBasic is null it falls back to 60*60*9 = 32400 seconds, which is nine hours.
		/// </summary>
		private static int ServerTimeDiff{ get{ return (Singleton<UserStatus>.GetInstance().playerBasic == null) ? 60 * 60 * 9 : Singleton<UserStatus>.GetInstance().playerBasic.serverTimeDiff; } }

		/// <summary>
		/// The two converters are inverses. With an offset of 32400, a master time of 12:00 becomes
		/// 03:00 UTC, and UtcTime2MasterTime turns 03:00 back into 12:00.
		/// </summary>
		static public DateTime MasterTime2UtcTime( DateTime masterTime ){ return masterTime.AddSeconds(-ServerTimeDiff); }
		static public DateTime UtcTime2MasterTime( DateTime utcTime )   { return utcTime.AddSeconds( ServerTimeDiff); }

		/// <summary>
		/// Both properties parse the string again on each access, using the current culture's
		/// formats. A null or unparseable start_date or end_date therefore throws from
		/// DateTime.Parse at the point of use, not when the row is filled.
		/// </summary>
		public DateTime start_date_utc{ get{ return MasterTime2UtcTime(DateTime.Parse(start_date)); } }
		public DateTime end_date_utc  { get{ return MasterTime2UtcTime(DateTime.Parse(end_date  )); } }
	}

	/// <summary>
	/// Inside MasterBase the simple name System resolves to this nested class rather than to the
	/// framework namespace.
	/// </summary>
	public class System : ActiveTime {
		public int id;

		/// <summary>
		/// Subclasses may override this to key their rows by a different column.
		/// </summary>
		virtual public int GetMasterKey(){return id;}
	}

	public class Terms{
		/**
		 * "name":"Terms",
		 * "type":"int4",
		 * "key":"1",
		 * "null_enable":"2",
		 * "description":"システム条件ID";
		 */
		/**
		 * 1:"name":"TERMS_MST_ID",   "type":"int4",   "key":"1", "null_enable":"2", "description":"システム条件ID";
		 */
		public int terms_mst_id;
		/**
		 * 2:"name":"TYPE_X",   "type":"int4",   "key":"", "null_enable":"2", "description":"条件種類";
		 * 3:"name":"VALUE_X",  "type":"int4",   "key":"", "null_enable":"2", "description":"条件内容";
		 */
		public int type_1; public int value_1;
		public int type_2; public int value_2;
		public int type_3; public int value_3;
		public int type_4; public int value_4;
		public int type_5; public int value_5;

		/// <summary>
		/// This is the upper bound that getType and getValue check.
		/// </summary>
		virtual public int length{ get{ return 5; } }

		virtual public int GetMasterKey(){return terms_mst_id;}

		/*!
		@brief 条件種類用enum
		*/
		public enum Type{
			/*!
			@brief 「時間指定：曜日」
			*/
			TIME_ZONE_WEEK_DAYS					= 2005,
			
			/*!
			@brief 「時間指定：1時間」
			*/
			TIME_ZONE_24_HOURS					= 2006,
			
			/*!
			@brief 「公演：公開中」
			*/	
			PERFORM_PUBLICLY_OPEN				= 4000,
			
			/*!
			@brief 「公演：開催中のミュージカルのみ」
			*/
			PERFORM_PUBLICLY_MUSICAL			= 4001,
			
			/*!
			@brief 「公演：開催中で、クリア済」
			*/
			PERFORM_PUBLICLY_CLEAR				= 4002,
			
			/*!
			@brief 「公演：開催中で、Sクリア済」
			*/
			PERFORM_PUBLICLY_FULL				= 4003,
			
			/*!
			@brief 「イベント：ストーリー解放中」
			*/
			EVENT_STORY_OPEN					= 3003,
			
			/*!
			@brief 「イベント：ストーリー読作成」
			*/
			EVENT_STORY_READ					= 3013,
			
			/*!
			@brief 「イベント：ポイント範囲」
			*/
			EVENT_POINT_RANGE					= 9000,
		}

		public enum Value{
			/*!
			@brief Dランク
			*/
			CLEAR_RANK_D						= 1,
			
			/*!
			@brief Cランク
			*/
			CLEAR_RANK_C						= 2,
			
			/*!
			@brief Bランク
			*/
			CLEAR_RANK_B						= 3,
			
			/*!
			@brief Aランク
			*/
			CLEAR_RANK_A						= 4,
			
			/*!
			@brief Sランク
			*/
			CLEAR_RANK_S						= 5,
			
		}

		/// <summary>
		/// Maps a 1-based slot to type_1 through type_5. An index outside 1..length is logged but
		/// not rejected; the switch then matches no case and returns 0, so getType(0) and
		/// getType(6) both yield 0.
		/// </summary>
		public int getType(int _idx) {
			if (_idx < 1 || _idx > length) {
				Debug.LogError("Error:IndexOutOfBounds");
			}
			switch (_idx) {
			case 1: return type_1;
			case 2: return type_2;
			case 3: return type_3;
			case 4: return type_4;
			case 5: return type_5;
			}

			return 0;
		}
		/// <summary>
		/// Uses the same mapping for value_1 through value_5, with the same log-then-0 result for
		/// out-of-range indexes.
		/// </summary>
		public int getValue(int _idx) {
			if (_idx < 1 || _idx > length) {
				Debug.LogError("Error:IndexOutOfBounds");
			}

			switch (_idx) {
			case 1: return value_1;
			case 2: return value_2;
			case 3: return value_3;
			case 4: return value_4;
			case 5: return value_5;
			}
			
			return 0;
		}   

		/**
		 * 曜日用terms評価用
		 */
		static public bool IsEnableByTermsWeek(DayOfWeek dow , int terms_value) {
			bool val = false;
			// Bit n of terms_value stands for the weekday whose DayOfWeek value is n, from Sunday
			// at bit 0 to Saturday at bit 6. For example, terms_value 65 (bits 0 and 6) is true
			// only on Sunday and Saturday, and bits above 6 are ignored.
			switch (dow) {
			case DayOfWeek.Sunday:	    val = (((terms_value & (1 << 0)) == 0) ? false : true); break;
			case DayOfWeek.Monday:	    val = (((terms_value & (1 << 1)) == 0) ? false : true); break;
			case DayOfWeek.Tuesday:		val = (((terms_value & (1 << 2)) == 0) ? false : true); break;
			case DayOfWeek.Wednesday:	val = (((terms_value & (1 << 3)) == 0) ? false : true); break;
			case DayOfWeek.Thursday:	val = (((terms_value & (1 << 4)) == 0) ? false : true); break;
			case DayOfWeek.Friday:		val = (((terms_value & (1 << 5)) == 0) ? false : true); break;
			case DayOfWeek.Saturday:	val = (((terms_value & (1 << 6)) == 0) ? false : true); break;
			}
			return val;
		}	

		/**
		 * 時間用terms評価用
		 */
		static public bool IsEnableByTermsHour(int hour , int terms_value) {
			// Tests bit number hour of terms_value. For hour 13 it checks 1 << 13 = 8192, so a
			// terms_value of 8192 enables hour 13 only. C# masks an int shift count to its low
			// five bits, so hour 32 would test bit 0 again.
			return (((1 << hour) & terms_value) == 0) ? false : true;
		}
	}

	/// <summary>
	/// Holds eight percent and rarity pairs, read by index 1 to 8 through getPercent and getRarity.
	/// </summary>
	public class DropMst{
		/**
		 * 1:"name":"PERCENT_X",  "type":"int4",   "key":"1", "null_enable":"2", "description":"排出確率";
		 * 2:"name":"RARITY_X",   "type":"int4",   "key":"1", "null_enable":"2", "description":"カードレアリティ";
		 */
		public int percent_1; public int rarity_1;
		public int percent_2; public int rarity_2;
		public int percent_3; public int rarity_3;
		public int percent_4; public int rarity_4;
		public int percent_5; public int rarity_5;
		public int percent_6; public int rarity_6;
	    public int percent_7; public int rarity_7;
	    public int percent_8; public int rarity_8;
		/// <summary>
		/// This is a plain mutable field rather than a virtual property, so any caller can change
		/// the range the getters accept without logging. The switches still cover only slots 1 to
		/// 8.
		/// </summary>
		public int length = 8;

		/// <summary>
		/// An out-of-range index logs an error and then falls through to return 0, as in Terms.
		/// </summary>
		public int getPercent(int _idx){
			if(_idx < 1 || _idx > length){
				Debug.LogError("Error:IndexOutOfBounds");
			}

			switch(_idx){
			case 1: return percent_1;
			case 2: return percent_2;
			case 3: return percent_3;
			case 4: return percent_4;
			case 5: return percent_5;
			case 6: return percent_6;
	        case 7: return percent_7;
	        case 8: return percent_8;
			}

			return 0;
		}

		public int getRarity(int _idx){
			if(_idx < 1 || _idx > length){
				Debug.LogError("Error:IndexOutOfBounds");
			}

			switch(_idx){
			case 1: return rarity_1;
			case 2: return rarity_2;
			case 3: return rarity_3;
			case 4: return rarity_4;
			case 5: return rarity_5;
			case 6: return rarity_6;
            case 7: return rarity_7;
            case 8: return rarity_8;
			}

			return 0;
		}
	}
	
	/// <summary>
	/// Each of the eight slots is a triple of asset type, id and count. The three getters share one
	/// 1-based index, so getAssetType(i), getAssetId(i) and getAssetNum(i) describe the same entry.
	/// </summary>
	public class ItemMst{
		/**
		 * 1:"name":"ASSET_TYPE_X", "type":"int4", "key":"", "null_enable":"2", "description":"アセット種類";
		 * 2: ASSET_ID_X;
		 * 3: ASSET_NUM_X;
		 */
		public int asset_type_1; public int asset_id_1; public int asset_num_1;
		public int asset_type_2; public int asset_id_2; public int asset_num_2;
		public int asset_type_3; public int asset_id_3; public int asset_num_3;
		public int asset_type_4; public int asset_id_4; public int asset_num_4;
		public int asset_type_5; public int asset_id_5; public int asset_num_5;
		public int asset_type_6; public int asset_id_6; public int asset_num_6;
        public int asset_type_7; public int asset_id_7; public int asset_num_7;
        public int asset_type_8; public int asset_id_8; public int asset_num_8;

		/// <summary>
		/// This is virtual so subclasses can narrow the range that is accepted without logging. The
		/// switches below still return fields for slots 1 to 8 whatever this returns.
		/// </summary>
		virtual public  int length{ get{ return 8; } }

		public int getAssetType(int _idx){
			if(_idx < 1 || _idx > length){
				Debug.LogError("Error:IndexOutOfBounds");
			}

			switch(_idx){
			case 1: return asset_type_1;
			case 2: return asset_type_2;
			case 3: return asset_type_3;
			case 4: return asset_type_4;
			case 5: return asset_type_5;
			case 6: return asset_type_6;
            case 7: return asset_type_7;
            case 8: return asset_type_8;
			}

			return 0;
		}

		public int getAssetId(int _idx){
			if(_idx < 1 || _idx > length){
				Debug.LogError("Error:IndexOutOfBounds");
			}

			switch(_idx){
			case 1: return asset_id_1;
			case 2: return asset_id_2;
			case 3: return asset_id_3;
			case 4: return asset_id_4;
			case 5: return asset_id_5;
			case 6: return asset_id_6;
	        case 7: return asset_id_7;
	        case 8: return asset_id_8;
			}

			return 0;
		}

		public int getAssetNum(int _idx){
			if(_idx < 1 || _idx > length){
				Debug.LogError("Error:IndexOutOfBounds");
			}

			switch(_idx){
			case 1: return asset_num_1;
			case 2: return asset_num_2;
			case 3: return asset_num_3;
			case 4: return asset_num_4;
			case 5: return asset_num_5;
			case 6: return asset_num_6;
            case 7: return asset_num_7;
            case 8: return asset_num_8;
			}

			return 0;
		}
	}

	/// <summary>
	/// A single-entry row: one drop rarity tied to one asset type, id and count. It has its own
	/// active_flg instead of inheriting ActiveTime.
	/// </summary>
	public class DropItemMst{
		/**
		 * 1:"name":"DROP_RARITY",  "type":"int4",   "key":"1", "null_enable":"2", "description":"ドロップするレアリティ";
		 * 2:"name":"ASSET_TYPE",   "type":"int4",   "key":"1", "null_enable":"2", "description":"アセットタイプ";
		 * 3:"name":"ASSET_ID",     "type":"int4",   "key":"", "null_enable":"2", "description":"アセットID";
		 * 4:"name":"ASSET_NUM",    "type":"int4",   "key":"", "null_enable":"2", "description":"アセット数量";
		 */
		public int drop_rarity;
		public int asset_type;
		public int asset_id;
		public int asset_num;
        public bool active_flg;
	}

	/// <summary>
	/// Story rows inherit the active window and UTC accessors from ActiveTime. Because StoryMst
	/// derives from ActiveTime and not System, it has no GetMasterKey.
	/// </summary>
	public class StoryMst : ActiveTime{
		/**
		 * 1:"name":"STORY_MST_ID",  "type":"int4", "key":"1", "null_enable":"2", "description":"ドラマID";
		 * 2:"name":"UNITYASSET",    "type":"char", "key":"", "null_enable":"2", "description":"スチルアセット名";
		 */
		public int story_mst_id;
		public string unityasset;
	}

	/// <summary>
	/// Base for StoryMain, StoryNewbie, StoryMember, StoryLovely and StoryEvent in MasterData.
	/// </summary>
	public class DramaMst : StoryMst{
		/**
		 * 3:  index;
		 * 4:  title;
		 * 5:  thumbnail;
		 * 16: flavor_text;
		 * 18: clear_reward_mst_id;
		 */
		public int index;
		public string title;
		public string thumbnail;
		public string flavor_text;
		public int clear_reward_mst_id;
	}

	/// <summary>
	/// Holds three type and value pairs under terms_mst_id. LENGTH is static and readonly, so
	/// unlike Terms no subclass can change the accepted range.
	/// </summary>
	public class SkillParamMst{
		/**
		 * 1:"name":TERMS_MST_ID  "type":"int4"   "key":"1"   "null_enable":2  "description":"システム条件ID";
		 * 2:"name":"TYPE_X"      "type":"int4"   "key":""    "null_enable":2  "description":"条件種類";
		 * 3:"name":"VALUE_X"     "type":"int4"   "key":""    "null_enable":2  "description":"条件内容";
		 */
		public int terms_mst_id;
		public int type_1; public int value_1;
		public int type_2; public int value_2;
		public int type_3; public int value_3;
		public static readonly int LENGTH = 3;

		/// <summary>
		/// An out-of-range index logs an error and then returns 0.
		/// </summary>
		public int getType(int _idx){
			if(_idx < 1 || _idx > LENGTH){
				Debug.LogError("Error:IndexOutOfBounds");
			}
			switch(_idx){
			case 1: return type_1;
			case 2: return type_2;
			case 3: return type_3;
			}
			
			return 0;
		}

		public int getValue(int _idx){
			if(_idx < 1 || _idx > LENGTH){
				Debug.LogError("Error:IndexOutOfBounds");
			}
			
			switch(_idx){
			case 1: return value_1;
			case 2: return value_2;
			case 3: return value_3;
			}
			
			return 0;
		}
	}
}
