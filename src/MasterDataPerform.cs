public partial class MasterData {
    /// <summary>
    /// Performance row. story_type_n and story_mst_id_n pair up to select the first-half,
    /// second-half and event stories.
    /// </summary>
    public class PerformMst : MasterBase.ActiveTime {
        /** 
         * "name":"PERFORM_PUBLICLY_MST_ID",         "type":"int4",   "key":"1", "null_enable":"2", "description":"公演ID";
         * "name":"TYPE",                            "type":"int4",   "key":"", "null_enable":"2";
         * "name":"PERFORM_PUBLICLY_MUSICAL_GROUP_MST_ID", "type":"int4",   "key":"", "null_enable":"2", "description":"ミュージカル";
         * "name":"TITLE",                           "type":"char",   "key":"", "null_enable":"2", "description":"公演タイトル";
         * "name":"UNITYASSET",                      "type":"char",   "key":"", "null_enable":"2", "description":"bgアセット名";
         * "name":"FLAVOR_TEXT",                     "type":"char",   "key":"", "null_enable":"2", "description":"ドライ本文";
         * "name":"RANK",                            "type":"int4",   "key":"", "null_enable":"2", "description":"演目ランク";
         * "name":"SEGMENT",                         "type":"int4",   "key":"", "null_enable":"2", "description":"演目区分";
         * "name":"LEVEL",                           "type":"int4",   "key":"", "null_enable":"2", "description":"公演レベル";
         * "name":"ATTRIBUTE",                       "type":"int4",   "key":"", "null_enable":"2", "description":"公演属性";
         * "name":"COST",                            "type":"int4",   "key":"", "null_enable":"2", "description":"消費スタミミナ";
         * "name":"BAD_DAMAGE_VALUE",                "type":"int4",   "key":"", "null_enable":"2", "description":"bad時システムダメージ";
         * "name":"BOO_DAMAGE_VALUE",                "type":"int4",   "key":"", "null_enable":"2", "description":"boo時システムダメージ";
         * "name":"NOTE_MAX",                        "type":"int4",   "key":"", "null_enable":"2", "description":"notesGimic最大数";
        */
        public int perform_publicly_mst_id;
        public int type;
        public int perform_publicly_musical_group_mst_id;
        public string title;
        public string unityasset;
        public string flavor_text;
        public int rank;
        public int segment;
        public int level;
        public int attribute;
        public int cost;
        public int bad_damage_value;
        public int boo_damage_value;
        public int note_max;
        /**
         * "name":"STORY_TYPE_1",                    "type":"int4",   "key":"", "null_enable":"2", "description":"ドラマ前半のストーリータイプ";
         * "name":"STORY_MST_ID_1",                  "type":"int4",   "key":"", "null_enable":"2", "description":"ドラマ前半のストーリーID";
         * "name":"STORY_TYPE_2",                    "type":"int4",   "key":"", "null_enable":"2", "description":"ドラマ後半のストーリータイプ";
         * "name":"STORY_MST_ID_2",                  "type":"int4",   "key":"", "null_enable":"2", "description":"ドラマ後半のストーリーID";
         * "name":"STORY_TYPE_3",                    "type":"int4",   "key":"", "null_enable":"2", "description":"イベント中のストーリータイプ";
         * "name":"STORY_MST_ID_3",                  "type":"int4",   "key":"", "null_enable":"2", "description":"イベント中のストーリーID";
         */
        public int story_type_1;
        public int story_mst_id_1;
        public int story_type_2;
        public int story_mst_id_2;
        public int story_type_3;
        public int story_mst_id_3;
        /**
         * "name":"REWARD_DEFAULT_DROPITEM_MST_ID",  "type":"int4",   "key":"", "null_enable":"2", "description":"公演クリア報酬";
         * "name":"REWARD_RANK_MANAGER_MST_ID",      "type":"int4",   "key":"", "null_enable":"2", "description":"ランク報酬";
         * "name":"REWARD_COMBO_MANAGER_MST_ID",     "type":"int4",   "key":"", "null_enable":"2", "description":"コンボ報酬";
         * "name":"REWARD_MC_MANAGER_MST_ID",        "type":"int4",   "key":"", "null_enable":"2", "description":"mc報酬";
         * "name":"REWARD_FULL_MANAGER_MST_ID",      "type":"int4",   "key":"", "null_enable":"2", "description":"フル報酬";
         * "name":"REWARD_CLEAR_MANAGER_MST_ID",     "type":"int4",   "key":"", "null_enable":"2", "description":"初回報酬";
         */
        public int reward_default_dropitem_mst_id;
        /// <summary>
        /// The reward_* ids point at reward manager rows and give one reward source per clear
        /// category.
        /// </summary>
        public int reward_rank_manager_mst_id;
        public int reward_combo_manager_mst_id;
        public int reward_mc_manager_mst_id;
        public int reward_full_manager_mst_id;
        public int reward_clear_manager_mst_id;
        /**
         * "name":"ORIGIN_TERMS_TYPE",               "type":"int4",   "key":"", "null_enable":"2", "description":"開催条件MASTER";
         * "name":"ORIGIN_TERMS_VALUE",              "type":"int4",   "key":"", "null_enable":"2", "description":"開催条件";
         */
        public int origin_terms_type;
        public int origin_terms_value;
        /**
         * "name":"SUB_TERMS_MST_ID",                "type":"int4",   "key":"", "null_enable":"2", "description":"サブ条件ID";
         * "name":"MAIN_TERMS_MST_ID",               "type":"int4",   "key":"", "null_enable":"2", "description":"メイン条件ID";
        */
        public int sub_terms_mst_id;
        public int main_terms_mst_id;
    }

    /// <summary>
    /// Friend and NPC placement tuning. The MYSTIC_LEVEL column listed above has no field here.
    /// </summary>
    public class PerformSystem : MasterBase.System {
        /**
         * "name":"MYSTIC_LEVEL",           "type":"int4",  "keys":"1", "null_enable":"2", "description":"MYSTIC_LEVEL";
         * "name":"OTHER_FRIEND_ACTOR_MAX", "type":"int4",  "keys":"",  "null_enable":"2", "description":"感激以上獲得時のフレンド役召喚時に選択される他フレンド役のMAX人数";
         * "name":"SAME_ATTRIBUTE_NUM",     "type":"int4",  "keys":"",  "null_enable":"2", "description":"召喚フレンド人数";
         * "name":"SEARCH_BETWEEN_LEVEL",   "type":"int4",  "keys":"",  "null_enable":"2", "description":"フレンド役検索時Lvレンジ";
         * "name":"APPEAR_FRIEND_GACHA_POINT",  type:"int4"   key:""    null_enable:2    description:フレンドを配置するガチャポイント
         * "name":"APPEAR_OTHER_GACHA_POINT",   type:"int4"   key:""    null_enable:2    description:他フレンドを配置するガチャポイント
         * "name":"APPEAR_USED_GACHA_POINT",    type:"int4"   key:""    null_enable:2    description:サクラ役ＮＰＣを配置するガチャポイント
         * "name":"APPEAR_USED_REWARD_COUNT_MAX", type:"int4" key:""    null_enable:2    description:サクラから得られる報酬の数
         * "name":"RETRY_USED_JEWEL_NUM",       type:"int4"    key:""    null_enable:2    description:仕切りなおしに消費するジュエルの数
         */
        public int other_friend_actor_max;
        public int same_attribute_num;
        public int search_between_level;
        public int appear_friend_gacha_point;
        public int appear_other_gacha_point;
        public int appear_used_gacha_point;
        public int appear_used_reward_count_max;
        public int retry_used_jewel_num;
    }

    /// <summary>
    /// Musical group row. index_priority orders the groups for display.
    /// </summary>
    public class PerformMusicalGroup {
        /**
         * 1:"name":"GROUP_MST_ID",                  "type":"int4",   "key":"1", "null_enable":"2", "description":"ミュージカルグループID";
         * 2:"name":"NAME",                          "type":"char",   "key":"", "null_enable":"2", "description":"ミュージカル名";
         * 3:"name":"ROME_NAME",                     "type":"char",   "key":"", "null_enable":"2", "description":"ミュージカル名ローマ字表記";
         * 4:"name":"WRITER",                        "type":"char",   "key":"", "null_enable":"2", "description":"脚本";
         * 5:"name":"COMPOSER",                      "type":"char",   "key":"", "null_enable":"2", "description":"作曲";
         * 6:"name":"MC_GROUP_MST_ID",               "type":"int4",   "key":"", "null_enable":"2", "description":"デフォルトMCグループ";
         * 7:"name":"SERIES_MST_ID",                 "type":"int4",   "key":"2", "null_enable":"2", "description":"原作シリーズ";
         * 8:"name":"FLAVOR_TEXT",                   "type":"char",   "key":"", "null_enable":"2", "description":"あらすじ";
         * 9:"name":"COMMENTARY_TEXT",               "type":"char",   "key":"", "null_enable":"2", "description":"開発秘話";
         * 10:"name":"VOCALIST",                      "type":"char",   "key":"", "null_enable":"2", "description":"テーマ歌";
         * 11:"name":"INDEX_PRIORITY",                "type":"int4",   "key":"3", "null_enable":"2", "description":"優先度";
         */
        public int group_mst_id;
        public string name;
        public string rome_name;
        public string writer;
        public string composer;
        public int mc_group_mst_id;
        public int series_mst_id;
        public string flavor_text;
        public string commentary_text;
        public string vocalist;
        public int index_priority;
    }

    /// <summary>
    /// MC group with a voice id and sub id pair.
    /// </summary>
    public class PerformMcGroup {
        /**
         * 1:"name":"GROUP_MST_ID",                  "type":"int4",   "key":"1", "null_enable":"2", "description":"mcグループID";
         * 2:"name":"NAME",                          "type":"char",   "key":"", "null_enable":"2", "description":"mc名";
         * 3:"name":"MC_VOICE_ID",                   "type":"int4",   "key":"", "null_enable":"2", "description":"mcボイスID";
         * 4:"name":"MC_VOICE_SUB_ID",               "type":"int4",   "key":"", "null_enable":"2", "description":"mcボイスサブID";
         */
        public int group_mst_id;
        public string name;
        public int mc_voice_id;
        public int mc_voice_sub_id;
    }

    /// <summary>
    /// Series bonus for a rarity and awake pair. rariry is the field name the loader binds to.
    /// </summary>
    public class PerformSeriesBonus : MasterBase.ActiveTime{
        public int rariry;
        public int awake;
        public int bonus;
    }
}
