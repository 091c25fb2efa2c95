using UnityEngine;

public partial class MasterData{

    /// <summary>
    /// The card master row. rarity follows MstCommonDefine.CARD_RARITY, and awaking_id points at
    /// the card this one awakens into.
    /// </summary>
    public class CardMst {
        /**
         * 1:"name":"CARD_MST_ID",                "type":"int4",   "key":"1", "null_enable":"2", "description":"カードID";
         * 2:"name":"NAME",                       "type":"char",   "key":"2", "null_enable":"2", "description":"カード名(漢字)";
         * 3:"name":"SUB_NAME",                   "type":"char",   "key":"2", "null_enable":"2", "description":"カード名(英字)";
         * 4:"name":"IMAGE",                      "type":"char",   "key":"", "null_enable":"2", "description":"アセット名";
         * 5:"name":"RARITY",                     "type":"int4",   "key":"", "null_enable":"2", "description":"カードレアリティ";
         * 6:"name":"AWAKE",                      "type":"int4",   "key":"", "null_enable":"2", "description":"覚醒状況";
         * 7:"name":"CHARACTER_MST_ID",           "type":"int4",   "key":"3", "null_enable":"2", "description":"キャラクター";
         * 8:"name":"CARD_GROUP_MST_ID",          "type":"int4",   "key":"", "null_enable":"2", "description":"所属アイアセッター";
         * 9:"name":"MC_GROUP_MST_ID",            "type":"int4",   "key":"", "null_enable":"2", "description":"所属MC";
        */
        public int card_mst_id;
        public string name;
        public string sub_name;
        public string image;
        /// <summary>
        /// Stored as an int, so any out-of-set value loads without complaint.
        /// </summary>
        public int rarity;            /* MstCommonDefine.CARD_RARITY */
        public int awake;
        public int character_mst_id;
        public int card_group_mst_id;
        public int mc_group_mst_id;
        /**
         * 15:"name":"DRESS_GROUP_MST_ID",         "type":"int4",   "key":"", "null_enable":"2", "description":"なんちゃらグループ";
         * 16:"name":"SERIES_MST_ID",              "type":"int4",   "key":"4", "null_enable":"2", "description":"なんちゃら";
         * 17:"name":"ATTRIBUTE",                  "type":"int4",   "key":"", "null_enable":"2", "description":"属性";
         * 18:"name":"DEF_TOUGHNESS",              "type":"int4",   "key":"", "null_enable":"2", "description":"デフォルトタフネス";
         * 19:"name":"DEF_PERFORMANCE",            "type":"int4",   "key":"", "null_enable":"2", "description":"デフォルトパフォーマンス";
         * 20:"name":"MAX_TOUGHNESS",              "type":"int4",   "key":"", "null_enable":"2", "description":"カード最大タフネス";
         * 21:"name":"MAX_PERFORMANCE",            "type":"int4",   "key":"", "null_enable":"2", "description":"カード最大パフォーマンス";
         * 22:"name":"PRICE_POINT",                "type":"int4",   "key":"", "null_enable":"2", "description":"共通値段(ポイント)";
         * 23:"name":"PRICE_TICKET",               "type":"int4",   "key":"", "null_enable":"2", "description":"共通値段(チケット)";
         * 24:"name":"MERG_EXP",                   "type":"int4",   "key":"", "null_enable":"2", "description":"記念データ時強化Exp";
         * 25:"name":"MAX_LEVEL",                   "type":"int4",  "key":"", "null_enable":"2", "description":"規定レベル合成時限界Lv";
         * 26:"name":"MAX_KIZUNA",                  "type":"int4",  "key":"", "null_enable":"2", "description":"親愛度限界値"
         */
        public int dress_group_mst_id;
        public int series_mst_id;
        public int attribute;
        public int def_toughness;
        public int def_performance;
        public int max_toughness;
        public int max_performance;
        public int price_point;
        public int price_ticket;
        public int merg_exp;
        public int max_level;
        public int max_kizuna;
        /**
         * 27:"name":"GROW_TYPE",                  "type":"int4",   "key":"", "null_enable":"2", "description":"成長タイプ";
         * 28:"name":"AWAKING_ID",                 "type":"int4",   "key":"", "null_enable":"2", "description":"覚醒先MSTID";
         * 29:"name":"AWAKING_ORIGINAL_ID",        "type":"int4",   "key":"", "null_enable":"2", "description":"オリジナル覚醒先ID";
         * 30:"name":"STORY_NEWBIE_MST_ID",        "type":"int4",   "key":"", "null_enable":"2", "description":"ストーリー新人MSTID(参照キー無し)";
         * 31:"name":"STORY_MEMBER_MST_ID",        "type":"int4",   "key":"", "null_enable":"2", "description":"ストーリー構成員MSTID(参照キー無し)";
         */
        public int grow_type;
        public int awaking_id;
        public int awaking_original_id;
        public int story_newbie_mst_id;
        public int story_member_mst_id;
        /**
         * 32:"name":"OFFSET_S_X",                 "type":"int4",   "key":"", "null_enable":"2", "description":"小アイコンIM補正値X軸";
         * 33:"name":"OFFSET_S_Y",                 "type":"int4",   "key":"", "null_enable":"2", "description":"小アイコンIM補正値Y軸";
         * 34:"name":"OFFSET_L_X",                 "type":"int4",   "key":"", "null_enable":"2", "description":"大アイコンIM補正値X軸";
         * 35:"name":"OFFSET_L_Y",                 "type":"int4",   "key":"", "null_enable":"2", "description":"大アイコンIM補正値Y軸";
         */
        public int offset_s_x;
        public int offset_s_y;
        public int offset_l_x;
        public int offset_l_y;
        /// <summary>
        /// Not in the column list above. The skill growth table keys on this card_type together
        /// with rarity and level.
        /// </summary>
        public int card_type;
    }

    /// <summary>
    /// Stats for one (grow_type, level) pair. exp is the amount needed to reach the next level, and
    /// the stats are floats even though the columns say int4.
    /// </summary>
    public class CardGrowType {
        /**
         *1:"name":"GROW_TYPE",                 "type":"int4",   "key":"1", "null_enable":"2", "description":"成長タイプ";
         *2:"name":"LEVEL",                     "type":"int4",   "key":"2", "null_enable":"2", "description":"強化レベル";
         *3:"name":"TOUGHNESS",                 "type":"int4",   "key":"", "null_enable":"2", "description":"タフネス";
         *4:"name":"PERFORMANCE",               "type":"int4",   "key":"", "null_enable":"2", "description":"パフォーマンス";
         *5:"name":"EXP",                       "type":"int4",   "key":"", "null_enable":"2", "description":"次のLvに必要なExp";
         */
        public int grow_type;
        public int level;
        public float toughness;
        public float performance;
        public int exp;
    }

    /// <summary>
    /// Fusion tuning. The merg_result_* fields are outcome chances and the matching merg_bonus_*
    /// fields are their multipliers.
    /// </summary>
    public class CardFusionSystem : MasterBase.System {
        /**
         * 1: name="merg_cash_using_flg",         type="int4",   key="1", null_enable="2", description="記念データ時強化合成金額反映フラグ";
         * 2: name="merg_level_up_cash_base",     type="float",  key="2", null_enable="2", description="記念データ時強化合成ベース金額 * (指定レベルー合成対象カードLv)";
         * 3: name="merg_attribute_exp_bonus",    type="float",  key="3", null_enable="2", description="記念データ時強化合成属性一致時Expボーナス";
         * 4: name="merg_result_success",         type="int4",   key="4", null_enable="2", description="記念データ時強化合成結果：成功確率";
         * 5: name="merg_result_great",           type="int4",   key="5", null_enable="2", description="記念データ時強化合成結果：ぐれえと確率";
         * 6: name="merg_result_perfect",         type="int4",   key="6", null_enable="2", description="記念データ時強化合成結果：感激確率";
         * 7: name="merg_bonus_success",          type="float",  key="7", null_enable="2", description="記念データ時強化合成結果成功ボーナス";
         * 8: name="merg_bonus_great",            type="float",  key="8", null_enable="2", description="記念データ時強化合成結果ぐれえとボーナス";
         * 9: name="merg_bonus_perfect",          type="float",  key="9", null_enable="2", description="記念データ時強化合成結果感激ボーナス";

         * 10:name="awake_cash_using_flg",        type="int4",   key="10", null_enable="2", description="opt覚醒時合成金額反映フラグ";
         * 11:name="awake_level_up_cash_base",    type="float",  key="11", null_enable="2", description="opt覚醒時レベルアップベース金額 * 覚醒段階 * カードレアリティ";
         * 12:name="awake_level_up_exp_base",     type="float",  key="12", null_enable="2", description="opt覚醒時レベルアップベースExp * 増加値";
         */
        public System.Boolean merg_cash_using_flg;
        /// <summary>
        /// Per the column note, cost = base × (target level − material card level).
        /// </summary>
        public float merg_level_up_cash_base;
        public float merg_attribute_exp_bonus;
        public int merg_result_success;
        public int merg_result_great;
        public int merg_result_perfect;
        public float merg_bonus_success;
        public float merg_bonus_great;
        public float merg_bonus_perfect;

        public System.Boolean awake_cash_using_flg;
        /// <summary>
        /// Per the column note, cost = base × awakening stage × card rarity.
        /// </summary>
        public float awake_level_up_cash_base;
        public float awake_level_up_exp_base;
    }

    /// <summary>
    /// Links a card to a skill detail. priority orders skills within the same card, and the row has
    /// its own active window.
    /// </summary>
    public class CardSkillMst : MasterBase.ActiveTime {
        /**
         * 1:"name":"CARD_SKILL_MST_ID",          "type":"int4",   "key":"1", "null_enable":"2", "description":"ユーザーの持つスキルID";
         * 2:"name":"CARD_MST_ID",                "type":"int4",   "key":"3", "null_enable":"2", "description":"カードID";
         * 3:"name":"CARD_SKILL_DETAIL_MST_ID",   "type":"int4",   "key":"2", "null_enable":"2", "description":"詳細スキルID";
         * 4:"name":"PRIORITY",                   "type":"int4",   "key":"", "null_enable":"2", "description":"順番";
         */
        public int card_skill_mst_id;
        public int card_mst_id;
        public int card_skill_detail_mst_id;
        public int priority;
    }

    /// <summary>
    /// skill detail row. The three terms ids point at SkillTargetTerms, SkillProcTerms and
    /// SkillContinueTerms rows.
    /// </summary>
    public class CardSkillDetail {
        /**
         *1:"name":"CARD_SKILL_DETAIL_MST_ID",  "type":"int4",   "key":"1", "null_enable":"2", "description":"詳細スキルID";
         *2:"name":"NAME",                      "type":"char",   "key":"2", "null_enable":"2", "description":"パッシブスキル名";
         *3:"name":"MAX_LV",                    "type":"int4",   "key":"", "null_enable":"2", "description":"成長上限値";
         *4:"name":"TYPE",                      "type":"int4",   "key":"", "null_enable":"2", "description":"スキル効果種類";
         *5:"name":"VALUE",                     "type":"int4",   "key":"", "null_enable":"2", "description":"初期効果値";
         */
        public int card_skill_detail_mst_id;
        public string name;
        public int max_lv;
        public int type;
        /// <summary>
        /// The column is int4 but the field is double, so any fractional effect value survives
        /// loading.
        /// </summary>
        public double value;
        /**
         *6:"name":"COUNT",                     "type":"int4",   "key":"", "null_enable":"2", "description":"発動回数";
         *7:"name":"TARGET_TERMS_MST_ID",       "type":"int4",   "key":"", "null_enable":"2", "description":"発動対象システム条件MST_ID";
         *8:"name":"PROC_TERMS_MST_ID",         "type":"int4",   "key":"", "null_enable":"2", "description":"発動シチュエーションシステム条件MST_ID";
         *9:"name":"CONTINUE_TERMS_MST_ID",     "type":"int4",   "key":"", "null_enable":"2", "description":"継続時間システム条件MST_ID";
         */
        public int count;
        public int target_terms_mst_id;
        public int proc_terms_mst_id;
        public int continue_terms_mst_id;
        /**
         *10:"name":"GROW_VALUE_MAX",           "type":"int4",   "key":"", "null_enable":"2", "description":"成長最大値";
         *11:"name":"TEXT",                     "type":"char",   "key":"", "null_enable":"2", "description":"説明文";
         */
        public int grow_value_max;
        public string text;
    }

    /// <summary>
    /// Growth bonus keyed by (card_type, rarity, level). Per the column note, grow is a percentage.
    /// </summary>
    public class CardSkillGrowType {
        /**
         *1:"name":"CARD_TYPE",                 "type":"int4",   "key":"1", "null_enable":"2", "description":"成長タイプ"
         *2:"name":"RARITY",                    "type":"int4",   "key":"2", "null_enable":"2", "description":"レアリティ"
         *3:"name":"LEVEL",                     "type":"int4",   "key":"3", "null_enable":"2", "description":"強化レベル";
         *4:"name":"GROW",                      "type":"int4",   "key":"", "null_enable":"2", "description":"成長値加算値(%)";
         */
        public int card_type;
        public int rarity;
        public int level;
        public float grow;
    }

    /// <summary>
    /// Links a card to a leader skill detail, using the same key layout as CardSkillMst.
    /// </summary>
    public class CardLeaderSkillMst : MasterBase.ActiveTime{
        /**
         * 1:"name":"LEADER_SKILL_MST_ID",        "type":"int4",   "key":"1", "null_enable":"2", "description":"ユーザーの持つスキルID";
         * 2:"name":"CARD_MST_ID",                "type":"int4",   "key":"3", "null_enable":"2", "description":"カードID";
         * 3:"name":"LEADER_SKILL_DETAIL_MST_ID", "type":"int4",   "key":"2", "null_enable":"2", "description":"詳細スキルID";
         * 4:"name":"PRIORITY",                   "type":"int4",   "key":"", "null_enable":"2", "description":"順番";
         */
        public int leader_skill_mst_id;
        public int card_mst_id;
        public int leader_skill_detail_mst_id;
        public int priority;
    }
    /// <summary>
    /// Leader skill detail. It has no continue terms, unlike CardSkillDetail.
    /// </summary>
    public class CardLeaderSkillDetail {
        /**
         * 1:"name":"LEADER_SKILL_DETAIL_MST_ID", "type":"int4",   "key":"1", "null_enable":"2", "description":"詳細スキルID";
         * 2:"name":"NAME",                       "type":"char",   "key":"2", "null_enable":"2", "description":"リーダースキル名";
         * 3:"name":"TYPE",                       "type":"int4",   "key":"", "null_enable":"2", "description":"スキル効果種類";
         * 4:"name":"VALUE",                      "type":"int4",   "key":"", "null_enable":"2", "description":"効果値";
         */
        public int leader_skill_detail_mst_id;
        public string name;
        public int type;
        public double value;
        /**
         * 5:"name":"TARGET_TERMS_MST_ID",        "type":"int4",   "key":"", "null_enable":"2", "description":"発動対象システム条件MST_ID";
         * 6:"name":"PROC_TERMS_MST_ID",          "type":"int4",   "key":"", "null_enable":"2", "description":"発動シチュエーションシステム条件MST_ID";
         * 7:"name":"TEXT",                       "type":"char",   "key":"", "null_enable":"2", "description":"説明文";
         */
        public int target_terms_mst_id;
        public int proc_terms_mst_id;
        public string text;
    }

    /// <summary>
    /// card_buy_limit caps the number of cards that can be bought.
    /// </summary>
    public class CardCommonSystemMst : MasterBase.System {
        /**
         * 1:"name":"ID",                         "type":"int4",   "key":"1", "null_enable":"2", "description":"ID";
         * 2.name:"card_buy_limit",               type:"int4"      key:1     null_enable:2       description:カード購入上限枚数
         */
        public int card_buy_limit;
    }
}
