/*
 * A per-song record that combines master data (title, difficulty, borders, rewards) with the
 * player's progress (clear rank, combo, play counts). Its helpers look up master tables through
 * the MasterStatus singleton. The rank getters index fixed-size arrays by ClearType, so those
 * arrays must be filled before use. File names for jacket and background art are derived from the
 * group ID and the master asset name.
 */
using System.Collections.Generic;

public class MusicalGameData
{
    public MusicalData.StoryKeyData[] mm_storyList = new MusicalData.StoryKeyData[3];
    /// <summary>
    /// Four score borders, one per clear rank from C to S, where index 0 is C.
    /// </summary>
    public int[] mm_rankBorderList = new int[4];
    public MusicalData.RewardData[] mm_rankRewardList = new MusicalData.RewardData[4];
    public int[] mm_comboBorderList = new int[MusicalData.MAX_COMBO_REWARD_NUM];
    public MusicalData.RewardData[] mm_comboRewardList = new MusicalData.RewardData[MusicalData.MAX_COMBO_REWARD_NUM];
    /// <summary>
    /// Indexed directly by ClearType from NO through S, which is why it has five entries.
    /// </summary>
    public int[] mm_friendPointList = new int[5];
    public int[] mm_lovePointList = new int[5];


    public int               mm_mstID;               // 曲ID
    public string            mm_title;               // タイトル（名前）
    public int               mm_groupID;             // グループID（シリーズ番号）

    /// <summary>
    /// Read from the song's group master entry each time, or 0 when no entry exists.
    /// </summary>
    public int mm_seriesMstId
    {
        get
        {
            MasterData.PerformMusicalGroup mst = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup(mm_groupID);
            if (mst != null)
            {
                return mst.series_mst_id;
            }
            return 0;
        }
    }
    public MusicalData.Type  mm_type;                // 曲メニュータブの種類（INDEX）
    public string            mm_jacketFilePath;      // ジャケット画像のファイルパス
    public CardData.ATTRIBUTE        mm_attribute;           // 属性
    public int               mm_sortIndex;           // 並び順パラメータ
    public MusicalData.Rank          mm_rank;                // 難易度
    public int               mm_level;               // 難易度数値（表示用）
    public MusicalData.Segment       mm_segment;             // 楽曲の長さ
    public int               mm_needAP;              // コスト
    public int[]             mm_damageList = null;                   // ダメージ値
    public MusicalData.RewardData[] mm_allComboRewardList;           // 全体ごほうび
    public int[]             mm_playNumBorderList;   // 累計ごほうびのカウントNList
    public MusicalData.RewardData[] mm_playNumRewardList;   // 累計ごほうび
    /// <summary>
    /// Prefers the master note count. When it is missing or zero, falls back to the largest combo
    /// border: borders {50,100,200,300} give 300, and a null list gives 0.
    /// </summary>
    public int               mt_maxNote
    {
        get
        {
            MasterData.PerformMst performMst = Singleton<MasterStatus>.GetInstance().GetPerformMst(mm_mstID);
            if (performMst != null && performMst.note_max != 0)
            {
                return performMst.note_max;
            }
            else
            {
                int maxNote = 0;
                if (mm_comboBorderList != null)
                {
                    for (int i = 0; i < mm_comboBorderList.Length; i++)
                    {
                        if (mm_comboBorderList[i] > maxNote)
                        {
                            maxNote = mm_comboBorderList[i];
                        }
                    }
                }
                return maxNote;
            }
        }
    }       // 最大ノーツ数
    /// <summary>
    /// Never returns null, because a missing master list becomes a new empty list.
    /// </summary>
    public List<MusicalData.TheaterAvatarInfo> GetUnlockAvatarList()
    {
        List<MusicalData.TheaterAvatarInfo> list = Singleton<MasterStatus>.GetInstance().GetTheatreAvatarMstListByMusical(mm_mstID);
        return (list != null) ? list : new List<MusicalData.TheaterAvatarInfo>();
    }            // 劇場解放のアバターリスト
    public MusicalData.RewardData mm_mcReward;              // クリアごほうび
    public MusicalData.RewardData   mm_fullComboReward;     // フルコンボボーナス
    public MusicalData.RewardData   mm_perfectComboReward;  // パーフェクトコンボボーナス

    public int               mm_addExp;              // 獲得経験値
    public int               mm_addGacha;            // 獲得ガチャポイント
    public int               mm_addMoney;            // 獲得服のピース
    public int               mm_termsByRank;         // ストーリー解放に必要なステータス
    public string            mm_unlockText;          // 解放条件のテキスト
    public string            mm_isHitEvent;

    public MusicalData.PlayStatus    md_playStatus;          // プレイステータス
    public MusicalData.ClearType     md_clearRank;           // 現プレイヤーのスコア
    public MusicalData.ComboStatus        md_comboStatus;         // コンボ達成状況
    public int               md_highScore;           // 最高のスコア（公演ランク）
    /// <summary>
    /// Maps the clear type to a border index, with NO sharing C's slot. For example, A maps to
    /// index 2, which gives the third border and its reward.
    /// </summary>
    public MusicalData.RewardPackData GetRankRewardPackData( MusicalData.ClearType type ){
        int[] increaseBorderIndexArray = { 0, 0, 1, 2, 3 };
        MusicalData.RewardPackData data = new MusicalData.RewardPackData();
        data.border = mm_rankBorderList[increaseBorderIndexArray[(int)type]];
        data.reward = mm_rankRewardList[increaseBorderIndexArray[(int)type]];
        return data;
    }
    /// <summary>
    /// Gives D for a cleared song whose rank is still NO, and a full-width dash when the song is
    /// not cleared.
    /// </summary>
    public string GetHighRankText()
    {
        if (md_playStatus == MusicalData.PlayStatus.CLAER)
        {
            switch (md_clearRank)
            {
                case MusicalData.ClearType.S: return "S";
                case MusicalData.ClearType.A: return "A";
                case MusicalData.ClearType.B: return "B";
                case MusicalData.ClearType.C: return "C";
                case MusicalData.ClearType.NO: return "D";
            }
        }
        return "－";
    }
    /// <summary>
    /// Indexed by the ClearType value, so NO reads entry 0 and S reads entry 4.
    /// </summary>
    public int GetClearLovePoint( MusicalData.ClearType type )
    {
        return mm_lovePointList[(int)type];
    }
    public int GetClearFriendPoint( MusicalData.ClearType type )
    {
        return mm_friendPointList[(int)type];
    }
    public int               md_maxCombo;
    public int               md_totalPlayNum;        // 累計プレイ回数
    public int               md_totalClearNum;       // 累計クリア回数
    public int               md_playingLogId;        // プレイログのID
    /// <summary>
    /// Empty when the song has no master entry.
    /// </summary>
    public string GetFileNamePrefix()
    {
        string prefix = string.Empty;

        MasterData.PerformMst mst = Singleton<MasterStatus>.GetInstance().GetPerformMst(mm_mstID);
        if (mst != null)
        {
            prefix = "m_" + mst.unityasset;
        }
        return prefix;
    }
    /// <summary>
    /// Zero-pads the group ID to four digits: 7 gives musicimage_0007 and 123 gives
    /// musicimage_0123. IDs of 1000 or more are used as they are.
    /// </summary>
    public string GetJacketFileName( bool isDummy = false )
    {
        if (isDummy)
        {
            return "musicimage_1001";
        }
        else
        {
            string jacketFileName = "musicimage_";
            if (mm_groupID < 1000)
            {
                jacketFileName += "0";
            }
            if (mm_groupID < 100)
            {
                jacketFileName += "0";
            }
            if (mm_groupID < 10)
            {
                jacketFileName += "0";
            }
            jacketFileName += mm_groupID.ToString();
            return jacketFileName;
        }
    }        // ジャケット画像のファイル名
    /// <summary>
    /// Uses the first four characters of the master asset name, so an asset starting with 2003
    /// gives rhythm_bg_2003. Dummy requests, or a song with no master entry, fall back to
    /// rhythm_bg_1001.
    /// </summary>
    public string GetBgFileName( bool isDummy = false )
    {
        MasterData.PerformMst mst = Singleton<MasterStatus>.GetInstance().GetPerformMst(mm_mstID);
        if (mst != null && !isDummy)
        {
			return "rhythm_bg_" + mst.unityasset.Substring( 0, "1001".Length );
        }
        string bgFileName = "rhythm_bg_100";
        bgFileName += "1";
        return bgFileName;
    }

    public MusicalData.TensionBonusResult md_tensionBonusResult;
    public int md_getComboRewardFlag;
	/// <summary>
	/// True only for bonuses that add points (EXP, love, gacha, event). Partner and skill effects,
	/// or no result, give false.
	/// </summary>
	public bool isGetTensionBonusReward()
	{
		if( md_tensionBonusResult != null )
		{
			switch ( md_tensionBonusResult.currentEffect.type )
			{
			case MusicalData.TensionBonusResult.EffectType.EXP_BONUS:
			case MusicalData.TensionBonusResult.EffectType.LOVELY_BONUS:
			case MusicalData.TensionBonusResult.EffectType.GACHA_BONUS:
			case MusicalData.TensionBonusResult.EffectType.EVENT_BONUS:
				return true;
			}
		}
		return false;
	}

    public int md_ranking_manager_id;
	public bool isDispNew
	{
		get
		{
			return md_playStatus == MusicalData.PlayStatus.NO_CLAER || md_playStatus == MusicalData.PlayStatus.NO_PLAY;
		}
	}	// New表示（未プレイのものか未クリアのもの）
}
