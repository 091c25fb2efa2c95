/*
 * Builds a display-ready model of one touring event from master data. SetMst copies the event
 * title and dates and wraps each terms entry in a TouringTheaterTermsMenu. For each entry it finds
 * the reward group whose id matches reward_group_mst_id_1. SetRewardMst then turns that group's
 * reward id list into asset rewards keyed by reward id, and GetReward looks them up by that id.
 * Terms that end up with no rewards are logged as errors but still kept.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 遠征メニュー情報を保管
/// </summary>
public class TouringTheaterMenu
{
    public string title;                        //遠征メニュータイトル
    public string start_date;                   //遠征開催開始日
    public string end_date;                     //遠征開催終了日
    public List<TouringTheaterTermsMenu> terms_menu_list;   //遠征条件情報
    //--------------------------------------------------------------
    /// <summary>
    /// 報酬データ
    /// </summary>
    public class TouringTheaterRewardMenu
    {
        /// <summary>
        /// One reward taken from the reward master: the kind of asset, which asset, and how many.
        /// </summary>
        public int asset_type_id;       //アセットタイプID
        public int asset_id;            //アセットID
        public int asset_num;           //アセット数
    }

    /// <summary>
    /// 遠征条件データ＋報酬を扱うデータ
    /// </summary>
    public class TouringTheaterTermsMenu : TouringTheaterMst.TouringTheaterTermsMstData
    {
        public Dictionary<long,TouringTheaterRewardMenu> reward_list;          //報酬データリスト

        public TouringTheaterTermsMenu(){}
        public TouringTheaterTermsMenu(TouringTheaterMst.TouringTheaterTermsMstData _terms)
            :base(_terms)
        {

        }

        //--------------------------------------------------------------
        /// <summary>
        /// 報酬情報の初期化
        /// </summary>
        /// <param name="_reward_list">報酬マスタ情報</param>
        /// <param name="_reward_id_list">報酬IDリスト</param>
        public void SetRewardMst(List<TouringTheaterMst.TouringTheaterReward> _reward_list, List<long> _reward_id_list)
        {
            // Each call starts a new dictionary, so when SetMst finds several groups with the same
            // id, only the rewards of the last one remain.
            reward_list = new Dictionary<long,TouringTheaterRewardMenu>();

            //---------------------
            //報酬情報の設定
            foreach (var reward_data in _reward_list)
            {
                // A master entry is kept only when its reward_mst_id appears in the id list, and
                // entries are added in master-list order. Example: master ids 5, 7, 9 with id list
                // 9, 5 give keys 5 and 9.
                foreach (var reward_id in _reward_id_list)
                {
                    if(reward_data.reward_mst_id == reward_id){
                        var rewardMenu = new TouringTheaterRewardMenu();
                        rewardMenu.asset_id = reward_data.asset_id;
                        rewardMenu.asset_type_id = reward_data.asset_type_id;
                        rewardMenu.asset_num = reward_data.asset_num;

                        // Dictionary.Add throws if two master entries share a reward_mst_id that
                        // is in the id list.
                        reward_list.Add(reward_id, rewardMenu);

                        // This master entry has found its match, so the remaining ids need not be
                        // checked.
                        break;
                    }
                }
            }
            
            //---------------------
            // 不正チェック
            if (reward_list.Count == 0)
            {
                Debug.LogError("遠征報酬データ無し！！");
            }
        }
        //-------------------------------------------------------
        /// <summary>
        /// 指定IDの報酬情報を返す
        /// </summary>
        /// <param name="_reward_group_id"></param>
        /// <returns></returns>
        public TouringTheaterRewardMenu GetReward(long _reward_group_id)
        {
            // The key is a reward id from the group's id list, and an unknown id returns null.
            // reward_list must already be set by SetMst or SetRewardMst.
            if (reward_list.ContainsKey(_reward_group_id))
            {
                return reward_list[_reward_group_id];
            }
            
            return null;
        }
    }

    /// <summary>
    /// メニューからマスタデータのロード
    /// </summary>
    /// <param name="_mst">遠征情報</param>
    /// <param name="_reward_grope_list">報酬リスト情報</param>
    /// <param name="_reward_list">実際の報酬情報</param>
    public void SetMst(TouringTheaterMst.TouringTheaterMstData _mst, List<TouringTheaterMst.TouringTheaterRewardGroupData> _reward_grope_list, List<TouringTheaterMst.TouringTheaterReward> _reward_list)
    {
        title = _mst.title;
        start_date = _mst.start_date;
        end_date = _mst.end_date;
        terms_menu_list = new List<TouringTheaterTermsMenu>();

        //--------------------
        // 条件情報の初期化
        foreach (var terms in _mst.terms_list)
        {
            TouringTheaterTermsMenu menu = new TouringTheaterTermsMenu(terms);

            //-----------------
            // 報酬情報の初期化
            menu.reward_list = new Dictionary<long, TouringTheaterRewardMenu>();

            //-----------------
            // 報酬リスト情報の検索
            foreach (var reward_group_data in _reward_grope_list)
            {
                if (menu.reward_group_mst_id_1 == reward_group_data.reward_group_mst_id)
                {
                    menu.SetRewardMst(_reward_list, reward_group_data.reward_array);
                }
            }

            //-----------------
            // 不正チェック
            if (menu.reward_list.Count == 0)
            {
                Debug.LogError(string.Format("遠征報酬無し！！ terms_id:{0}", menu.terms_id));
            }
            // The entry is added even when it has no rewards, so GetReward on it returns null.
            terms_menu_list.Add(menu);
        }
    }
}
