/*
 * Holds touring deck data. TouringTheaterUserData records one deck's terms, dates, result status
 * and item rewards, and its copy constructor deep-copies the reward list.
 * TouringTheaterStartResultData and TouringTheaterEnd group that record with other values for
 * starting and ending a tour.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユーザの遠征デッキ情報
/// </summary>
public class TouringTheaterUserData
{
    //-------------------------------------------------------
    /// <summary>
    /// リザルトステータス情報
    /// </summary>
    public enum RESULT_STATUS
    {
        RESULT_NONE,        //リザルト情報無し：進行中
        RESULT_CANCEL,      //リザルト情報無し：キャンセル
        RESULT_FAILD,       //リザルト情報あり：失敗
        RESULT_SUCCSESS,    //リザルト情報あり：成功
        RESULT_GRATE,       //リザルト情報あり：大成功
    }
    //-------------------------------------------------------
    public long terms_id;       // 条件ID
    public int deck_index;      // デッキ番号
    public string start_date;   // 遠征開始日時
    public string return_date;  // 遠征終了日時
    /// <summary>
    /// Stored as an int holding a RESULT_STATUS value, from RESULT_NONE (0) to RESULT_GRATE (4).
    /// </summary>
    public int result_status;   // 遠征リザルト情報
    public string result_status_mess;   // リザルトコメント
    public List<TouringTheaterMenu.TouringTheaterRewardMenu> result_reward_list; //遠征に失敗したときアイテム報酬
    //-------------------------------------------------------
    //-------------------------------------------------------
    public TouringTheaterUserData() { }

    //-------------------------------------------------------
    /// <summary>
    /// コピーコンストラクタ
    /// </summary>
    /// <param name="src"></param>
    public TouringTheaterUserData(TouringTheaterUserData src)
    {
        terms_id = src.terms_id;
        deck_index = src.deck_index;
        // Both dates must be non-null, since Clone is called on them. String Clone returns the
        // same instance.
        start_date = (string)src.start_date.Clone();
        return_date = (string)src.return_date.Clone();
        result_status = src.result_status;
        result_status_mess = src.result_status_mess;
        // A null source list stays null. Otherwise each reward is copied into a new object, so
        // later edits to either copy do not affect the other.
        result_reward_list = null;
        if (src.result_reward_list != null)
        {
            result_reward_list = new List<TouringTheaterMenu.TouringTheaterRewardMenu>();
            foreach (var _result_reward_list in src.result_reward_list)
            {
                TouringTheaterMenu.TouringTheaterRewardMenu reward_menu = new TouringTheaterMenu.TouringTheaterRewardMenu();
                reward_menu.asset_type_id = _result_reward_list.asset_type_id;
                reward_menu.asset_id = _result_reward_list.asset_id;
                reward_menu.asset_num = _result_reward_list.asset_num;
                result_reward_list.Add(reward_menu);
            }
        }
    }
    // リザルト情報があるか調べる
    public bool isExsitResult
    {
        get {
            // True for any status other than RESULT_NONE. RESULT_CANCEL (1) therefore counts as
            // having a result, as do failure and success.
            if (result_status != (int)RESULT_STATUS.RESULT_NONE) return true;
            return false;
        }
    }
}

/// <summary>
/// 遠征開始
/// </summary>
public class TouringTheaterStartResultData
{
    public long terms_id;       // 条件ID
    public string start_date;   // 遠征開始日時
    public string return_date;  // 遠征終了日時
    public List<AssetData.Asset> usedAssets; // 使用した材料
    /// <summary>
    /// The user's touring deck records, one TouringTheaterUserData per entry.
    /// </summary>
    public List<TouringTheaterUserData> toruing_user_data;        //遠征ユーザデータ
    public PlayerData.State playerState;        // ユーザステータス
    public PlayerData.Basic playerBasic;        // プレイヤーの基本ステータス
}

/// <summary>
/// 遠征終了
/// </summary>
public class TouringTheaterEnd
{
    public TouringTheaterUserData toruing_user_data;        //遠征ユーザデータ
}
