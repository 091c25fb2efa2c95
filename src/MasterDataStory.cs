public partial class MasterData{

    /// <summary>
    /// chapter_limit is the id of the chapter at which the next chapter stays closed until all
    /// earlier ones are read.
    /// </summary>
    public class StorySystem : MasterBase.System {
        /**
         * "name":"CHAPTER_LIMIT",           "type":"int4",  "key":"", "null_enable":"2", "description":"ギャランドゥ編のすべて読んでいない場合の次章公開ラインID";
         */
        public int chapter_limit;
    }

    /// <summary>
    /// Main story episode grouped by chapter_mst_id.
    /// </summary>
    public class StoryMain : MasterBase.DramaMst {
        /**
         * "name":"CHAPTER_MST_ID",                  "type":"int4", "key":"", "null_enable":"2", "description":"ギャランドゥ編章ID";
         */
        public int chapter_mst_id;
    }
    public class StoryNewbie : MasterBase.DramaMst {
        /**
         * "name":"CHARACTER_MST_ID",                "type":"int4", "key":"", "null_enable":"2", "description":"キャラクターMST_ID";
         */
        public int character_mst_id;
    }
    public class StoryMember : MasterBase.DramaMst {
        /**
         * "name":"CHARACTER_MST_ID",                "type":"int4", "key":"", "null_enable":"2", "description":"キャラクターMST_ID";
         * "name":"CARD_GROUP_MST_ID",               "type":"int4", "key":"", "null_enable":"2", "description":"所属アイアセッター";
         */
        public int character_mst_id;
        public int card_group_mst_id;
    }

    public class StoryLovely : MasterBase.DramaMst {
        /**
         * "name":"CHARACTER_MST_ID",                "type":"int4", "key":"", "null_enable":"2", "description":"キャラクターMST_ID";
         */
        public int character_mst_id;
    }

    /// <summary>
    /// Backstage story drawn by percent when the character's affection level is within
    /// lovely_lv_min..lovely_lv_max.
    /// </summary>
    public class StoryBackstage : MasterBase.StoryMst {
        /**
         * "name":"BACKSTAGE_PRESENT_MST_ID",                "type":"int4", "key":"", "null_enable":"2", "description":"楽屋贈答品MST_ID";
         * "name":"CHARACTER_MST_ID",                        "type":"int4", "key":"", "null_enable":"2", "description":"キャラクターID";
         * "name":"LOVELY_LV_MIN",                           "type":"int4", "key":"", "null_enable":"2", "description":"好感度Lv.下限値";
         * "name":"LOVELY_LV_MAX",                           "type":"int4", "key":"", "null_enable":"2", "description":"好感度Lv.上限値";
         * "name":"PERCENT",                                 "type":"int4", "key":"", "null_enable":"2", "description":"出現確率";
         */
        public int backstage_present_mst_id;
        public int character_mst_id;
        public int lovely_lv_min;
        public int lovely_lv_max;
        public int percent;
    }

    public class StoryEvent : MasterBase.DramaMst {
        /**
         * "name":"EVENT_MST_ID",                            "type":"int4", "key":"", "null_enable":"2", "description":"イベントID";
         */
        public int event_mst_id;
    }

    /// <summary>
    /// One reward asset for a story clear.
    /// </summary>
    public class StoryClearReward {
        /**
         * 1:"name":"STORY_CLEAR_REWARD_MST_ID",    "type":"int4",   "key":"1", "null_enable":"2", "description":"報酬MST_ID";
         * 2:"name":"ASSET_TYPE",                   "type":"int4",   "key":"1", "null_enable":"2", "description":"アセット種類";
         * 3:"name":"ASSET_ID",                     "type":"int4",   "key":"", "null_enable":"2", "description":"アセットID";
         * 4:"name":"ASSET_NUM",                    "type":"int4",   "key":"", "null_enable":"2", "description":"数量";
         */
        public int story_clear_reward_mst_id;
        public int asset_type;
        public int asset_id;
        public int asset_num;
    }

    /// <summary>
    /// The three skill condition tables share the SkillParamMst layout and are referenced from the
    /// skill detail rows.
    /// </summary>
    public class SkillContinueTerms : MasterBase.SkillParamMst{}
    public class SkillProcTerms : MasterBase.SkillParamMst{}
    public class SkillTargetTerms : MasterBase.SkillParamMst{}

    /// <summary>  
    /// キャラクター好感度  
    /// </summary>  
    public class CharacterLovely{
        /**
         * 1:"name":"CHARACTER_MST_ID,               "type":"int4", "key":"1", "null_enable":"2", "description":"キャラクターMST_ID";
         * 2:"name":"LEVEL",                         "type":"int4", "key":"2", "null_enable":"2", "description":"好感度Lv.";
         * 3:"name":"EXP",                           "type":"int4", "key":"", "null_enable":"2", "description":"空文字";
         * 4:"name":"STORY_MST_ID",                  "type":"int4", "key":"", "null_enable":"2", "description":"楽屋贈答品紐づけMST";
         * 5:"name":"CONTENTS_RELEASE",              "type":"int4", "key":"", "null_enable":"2", "description":"コンテンツ解放型";
         * 6:"name":"FIXED_VALUE_RELEASE",           "type":"int4", "key":"", "null_enable":"2", "description":"解放固定値";
         */
        public int character_mst_id;
        public int level;
        public int exp;
        public int story_mst_id;
        /// <summary>
        /// The field names do not follow the column list above, so they do not line up with it one
        /// to one.
        /// </summary>
        public int terms_mst_id;
        public int collection_tree_flg;
    }       
}
