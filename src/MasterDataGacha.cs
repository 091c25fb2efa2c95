using UnityEngine;

public partial class MasterData {

    /// <summary>
    /// Gacha header row. The effective_from and effective_to strings are not run through the
    /// ActiveTime UTC conversion.
    /// </summary>
    public class GachaGaiaMst {
        /**
         * 1:"name":"GACHA_ID",                   "type":"int4",   "key":"1", "null_enable":"2", "description":"ガチャMSTID";
         * 2:"name":"GACHA_TYPE_ID",              "type":"int4",   "key":"", "null_enable":"2", "description":"ガチャ種別";
         * 3:"name":"GACHA_NAME",                 "type":"char",   "key":"", "null_enable":"2", "description":"ガチャ名";
         * 4:"name":"EFFECTIVE_FROM",             "type":"datetym", "key":"", "null_enable":"2", "description":"有効開始期間";
         * 5:"name":"EFFECTIVE_TO",               "type":"datetym", "key":"", "null_enable":"2", "description":"有効終了期間";
         */
        public int gacha_id;
        public int gacha_type_id;
        public string gacha_name;
        public string effective_from;
        public string effective_to;
    }

    /// <summary>
    /// Rarity lottery weight within one gacha. Weights are per gacha_id and rarity.
    /// </summary>
    public class GachaGaiaGroup {
        /**
         * 1:"name":"GACHA_GROUP_ID",             "type":"int4",   "key":"1", "null_enable":"2", "description":"ガチャグループID";
         * 2:"name":"GACHA_ID",                   "type":"int4",   "key":"2", "null_enable":"2", "description":"ガチャMSTID";
         * 3:"name":"RARITY",                     "type":"int4",   "key":"3", "null_enable":"2", "description":"カード・レアリティ";
         * 4:"name":"RATE",                       "type":"float",  "key":"", "null_enable":"", "description":"レアリティ抽選割合";
         */
        public int gacha_group_id;
        public int gacha_id;
        public int rarity;
        public float rate;
    }

    /// <summary>
    /// Prize row inside a group. Per the column note, asset_type_id is 1 for a card, 2 for a jewel
    /// and 3 for points.
    /// </summary>
    public class GachaGaiaCard {
        /**
         * 1:"name":"GACHA_CARD_ID",              "type":"int4",   "key":"1", "null_enable":"2", "description":"ガチャカードID";
         * 2:"name":"GACHA_GROUP_ID",             "type":"int4",   "key":"2", "null_enable":"2", "description":"ガチャグループID";
         * 3:"name":"ASSET_TYPE_ID",              "type":"int4",   "key":"3", "null_enable":"2", "description":"アセットタイプ（1:アイドルカード・2:ジュエル・3:ポイント）";
         * 4:"name":"ASSET_ID",                   "type":"int4",   "key":"", "null_enable":"", "description":"アイドルカードID";
         * 5:"name":"ASSET_COUNT",                "type":"int4",   "key":"", "null_enable":"", "description":"アイドルカード枚数";
         */
        public int gacha_card_id;
        public int gacha_group_id;
        public int asset_type_id;
        public int asset_id;
        public int asset_count;
    }

    /// <summary>
    /// Display-only rate row. percent is text for showing to the player and does not drive the
    /// draw.
    /// </summary>
    public class GachaGaiaDisplayRate {
        /**
         * 1:"name":"GACHA_ID",                   "type":"int4",   "key":"1", "null_enable":"2", "description":"ガチャID";
         * 2:"name":"RARITY",                     "type":"int4",   "key":"2", "null_enable":"2", "description":"レアリティ（2:R・3:SR・4:UR）";
         * 3:"name":"PERCENT",                    "type":"char",   "key":"3", "null_enable":"2", "description":"排出確率（表示用）";
         * 4:"name":"CREATED_TIME",               "type":"datetime","key":"", "null_enable":"", "description":"作成日時";
         * 5:"name":"CREATED_ADMIN_ID",           "type":"int4",   "key":"", "null_enable":"", "description":"作成者";
         * 6:"name":"UPDATED_TIME",               "type":"datetime","key":"", "null_enable":"", "description":"更新日時";
         * 7:"name":"UPDATED_ADMIN_ID",           "type":"int4",   "key":"", "null_enable":"", "description":"更新者";
         */
        public int gacha_id;
        public int rarity;
        public string percent;
        public string created_time = null;
        public int created_admin_id = 0;
        public string updated_time = null;
        public int updated_admin_id = 0;
    }

    /// <summary>
    /// Default rarity rates, split into free draws and jewel draws.
    /// </summary>
    public class GachaSystem : MasterBase.System {
        /**
         * id:1.gacha_cost_free type:int4  desc:無料のときの単発ガチャのコスト
         */
        public int gacha_cost_free; 
        public int gacha_cost_jewel;

        public float default_rate_n_free  ; 
        public float default_rate_r_free  ;
        public float default_rate_sr_free ;
        public float default_rate_ur_free ;
        public float default_rate_n_jewel ;
        public float default_rate_r_jewel ;
        public float default_rate_sr_jewel;
        public float default_rate_ur_jewel;
    }

    /// <summary>
    /// Gacha advertising entry with its own active window. index orders the entries within one
    /// gacha.
    /// </summary>
    public class GachaCommercial : MasterBase.ActiveTime {
        public int id;
        public int gacha_mst_id;
        public int index;
        public int card_mst_id;
        public string img;
        public string text;
        public int status_type;
    }

    /// <summary>
    /// Purchasable avatar. price and jewel are the two costs, and sale_flg gates whether it is
    /// sold.
    /// </summary>
    public class TheatreAvatarMst : MasterBase.ActiveTime {
        public int theatre_avatar_mst_id;
        public string name;
        public string unityasset;
        public string text;
        public int type;
        public int price;
        public int jewel;
        public int position;
        public int theatre_skill_mst_id;
        public int series_mst_id;
        public int priority;
        public int sub_terms_mst_id;
        public int main_terms_mst_id;
        public bool sale_flg;
    }


    /// <summary>
    /// Backstage present item. tension and lovely are the values granted, and it is gated by the
    /// sub and main terms ids.
    /// </summary>
    public class BackstagePresentMst : MasterBase.ActiveTime{
        public int backstage_present_mst_id;
        public string name;
        public string image;
        public string flavor_text;
        public int price;
        public int jewel;
        public int tension;
        public int lovely;
        public int priority;
        public int sub_terms_mst_id;
        public int main_terms_mst_id;
        public bool sale_flg;
    }
}
