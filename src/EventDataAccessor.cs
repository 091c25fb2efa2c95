/*
 * Exposes the current event's state and rewards as static accessors for the rest of the game. Live
 * player values such as flags, points, tickets and last-play results are read straight from
 * UserStatus. Master-derived values go through the private TemporaryData cache, which GetInstance
 * rebuilds when there is no instance, no manager row, or a manager id that differs from the
 * player's current event id. A rebuild runs in two steps: UpdateTemporaryData loads raw master
 * rows, and then UpdateTemporaryClientData turns them into sorted PointReward, RankingReward and
 * StoryContents lists renumbered from 0. Those three types share RewardIF, which gives each a
 * condition check, a label and a reward list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Common, Score, Drama and Utill hold only static members. TicketData, PointReward, RankingReward
/// and StoryContents are plain data objects built or used by them. TemporaryData is private, so
/// outside code can reach its data only through these accessors.
/// </summary>
public class EventDataAccessor
{
    /// <summary>
    /// 共通
    /// </summary>
    public class Common
    {

        /// <summary>
        /// Eventが有効か
        /// </summary>
        /// <value><c>true</c> if is event enable; otherwise, <c>false</c>.</value>
        public static bool isEventEnable
        {
            get
            {
                // Read live from the player state on every access, with no caching.
                return Singleton<UserStatus>.GetInstance().playerState.eventEnableFlag;
            }
        }

        /// <summary>
        /// Eventのマネージャマスタの ID
        /// </summary>
        /// <value>The event mst I.</value>
        public static int eventMstID
        {
            get
            {
                // This is also the key that TemporaryData.GetInstance compares with the cached
                // manager id. When it changes, the next cache access rebuilds all event data.
                return Singleton<UserStatus>.GetInstance().playerState.eventMangerMstId;
            }
        }

        /// <summary>
        /// Eventのコンフィグマスタの作成に使われているマスタの種類を表します
        /// </summary>
        /// <value>The type of the config.</value>
        public static ConfigType configType
        {
            get
            {
                // Getting the instance here may trigger a full rebuild if the event id has changed
                // since the last access.
                TemporaryData tmpData = TemporaryData.GetInstance();
                
                // The master stores config_type as an int. For example, 1 becomes DRAMA and 2
                // becomes SCORE, and a value outside the enum passes through as an unnamed
                // ConfigType.
                return (ConfigType)tmpData.m_manager.config_type;
            }
        }
     
        /// <summary>
        /// ポイント報酬リストを取得する
        /// </summary>
        /// <returns>The point reward list.</returns>
        public static List<PointReward> GetPointRewardList()
        {
            TemporaryData tmpData = TemporaryData.GetInstance();

            // Returns the cached list object itself, so any change a caller makes is seen by every
            // other accessor until the next rebuild.
            return tmpData.mc_pointRewardList;
        }

        /// <summary>
        /// ユーザーが獲得したポイント報酬の最後のインデックスを返す
        /// どの報酬も取れていなければ-1
        /// </summary>
        /// <value>The user release point rewards last index.</value>
        public static int UserReleasePointRewardsLastIndex
        {
            get
            {
                // Walks the rewards in list order, which is master index order, and stops at the
                // first threshold the user has not reached. For example, with thresholds 100, 300
                // and 600 and a point total of 350, i=2 fails and the result is 1. This assumes
                // thresholds rise with index, because an unmet entry hides any later met one.
                List<PointReward> prl = GetPointRewardList();
                if(prl != null)
                {
                    for (int i = 0; i < prl.Count; i++)
                    {
                        if (!prl[i].IsTermsMeet(UserEventPoint))
                        {
                            return i - 1;
                        }
                    }
                    // Every threshold is met, so the last position is returned. An empty list
                    // gives -1 here, the same as a null list.
                    return prl.Count - 1;
                }
                return -1;
            }
        }


        /// <summary>
        /// つぎに取得できるポイント報酬を取得する。網羅してる場合null
        /// </summary>
        /// <returns>The next point reward.</returns>
        public static PointReward GetNextPointReward()
        {
            // The next reward sits one past the last reached one. A lastIndex of -1 gives element
            // 0, and a lastIndex of Count-1 fails the bounds check and gives null.
            int lastIndex = UserReleasePointRewardsLastIndex;
            List<PointReward> prl = GetPointRewardList();
            if(prl != null && prl.Count > lastIndex + 1)
            {
                return prl[lastIndex + 1];
            }
            return null;
        }

        /// <summary>
        /// イベントランキング報酬表示可能か
        /// 報酬が存在しなければ表示できない
        /// </summary>
        /// <value><c>true</c> if is enable ranking; otherwise, <c>false</c>.</value>
        public static bool isEnableRanking
        {
            get
            {
                // An empty list means disabled, because the build clears this list whenever the
                // event config turns user ranking off.
                return GetRankingRewardList().Count == 0 ? false : true;
            }
        }

        /// <summary>
        /// ランキング報酬リストを取得する
        /// </summary>
        /// <returns>The ranking reward list.</returns>
        public static List<RankingReward> GetRankingRewardList()
        {
            TemporaryData tmpData = TemporaryData.GetInstance();
            
            return tmpData.mc_rankingRewardList;
        }

        /// <summary>
        /// ランキングボード背景インデックス
        /// </summary>
        /// <value>The index of the event ranking display.</value>
        public static int EventRankingShowIndex
        {
            get
            {
                // Read live from the player state, not from master data.
                return Singleton<UserStatus>.GetInstance().playerState.eventRankingShowIndex;
            }
        }

        /// <summary>
        /// 得票ランキング表示可能か
        /// </summary>
        /// <value><c>true</c> if is enable vote ranking; otherwise, <c>false</c>.</value>
        public static bool isEnableVoteRanking
        {
            get
            {
                // For DRAMA events this is always false, because the build clears the vote list
                // unconditionally for that config type.
                return GetVoteRankingRewardList().Count == 0 ? false : true;
            }
        }

        /// <summary>
        /// 得票ランキング報酬リストを取得する
        /// </summary>
        /// <returns>The vote ranking reward list.</returns>
        public static List<RankingReward> GetVoteRankingRewardList()
        {
            TemporaryData tmpData = TemporaryData.GetInstance();
            
            return tmpData.mc_voteRankingRewardList;
        }

        /// <summary>
        /// MusicalData.ClearTypeに応じたポイント倍率をfloat形式で取得する
        /// </summary>
        /// <returns>The rank2 bonus ratio.</returns>
        /// <param name="rank">Rank.</param>
        public static float ClearRank2BonusRatio(MusicalData.ClearType rank)
        {
            // Starts at 1, so a NONE or THEATER config, or a ClearType not listed below, gets a
            // neutral multiplier. The master stores multipliers as decimal.
            decimal retv = 1m;
            if (configType == ConfigType.SCORE)
            {
                switch(rank)
                {
                    case MusicalData.ClearType.S:
                    // SCORE events take their rank multipliers from the battle config loaded for
                    // this manager.
                    retv = TemporaryData.GetInstance().m_battleConfig.point_rank_s_magni;
                        break;
                    case MusicalData.ClearType.A:
                    retv = TemporaryData.GetInstance().m_battleConfig.point_rank_a_magni;
                        break;
                    case MusicalData.ClearType.B:
                    retv = TemporaryData.GetInstance().m_battleConfig.point_rank_b_magni;
                        break;
                    case MusicalData.ClearType.C:
                    retv = TemporaryData.GetInstance().m_battleConfig.point_rank_c_magni;
                        break;
                    case MusicalData.ClearType.NO:
                    // ClearType.NO uses the d-rank multiplier field.
                    retv = TemporaryData.GetInstance().m_battleConfig.point_rank_d_magni;
                        break;
                }
            }
            else if(configType == ConfigType.DRAMA)
            {
                switch (rank)
                {
                    case MusicalData.ClearType.S:
                        // DRAMA events take the same five rank multipliers from the story config
                        // instead.
                        retv = TemporaryData.GetInstance().m_storyConfig.point_rank_s_magni;
                        break;
                    case MusicalData.ClearType.A:
                        retv = TemporaryData.GetInstance().m_storyConfig.point_rank_a_magni;
                        break;
                    case MusicalData.ClearType.B:
                        retv = TemporaryData.GetInstance().m_storyConfig.point_rank_b_magni;
                        break;
                    case MusicalData.ClearType.C:
                        retv = TemporaryData.GetInstance().m_storyConfig.point_rank_c_magni;
                        break;
                    case MusicalData.ClearType.NO:
                        retv = TemporaryData.GetInstance().m_storyConfig.point_rank_d_magni;
                        break;
                }
            }
            // The decimal is narrowed to float only at the end, so the switch compares and assigns
            // exact master values.
            return (float)retv;
        }

        /// <summary>
        /// ユーザーの保有イベントポイント
        /// </summary>
        /// <value>The user event point.</value>
        public static int UserEventPoint
        {
            get
            {
                // This total is the value that every point-threshold check in this class compares
                // against.
                return Singleton<UserStatus>.GetInstance().playerState.eventPoint;
            }
        }

        /// <summary>
        /// ユーザーの獲得したイベントポイント
        /// </summary>
        /// <value>The user now event point.</value>
        public static int UserNowEventPoint
        {
            get
            {
                // Read from the last musical finish result rather than from playerState, so it
                // reflects what that play added, not the running total.
                return Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventPoint;
            }
        }

        /// <summary>
        /// ポイント獲得に影響するアイテムを使用できるか
        /// </summary>
        /// <value><c>true</c> if is point bonus item enable; otherwise, <c>false</c>.</value>
        public static bool isPointBonusItemEnable
        {
            get
            {
                // The item counts as enabled only when a nonzero asset id was resolved, which
                // happens only for DRAMA events.
                return PointBonusItemAssetMstID == 0 ? false : true;
            }
        }

        /// <summary>
        /// ポイント獲得に影響するアイテムのAssetMstID
        /// ストーリーのみ
        /// </summary>
        /// <value>The point bonus item mst I.</value>
        public static int PointBonusItemAssetMstID
        {
            get
            {
                // Any config type other than DRAMA reports 0. mc_pointBonusItemAssetId is set only
                // in the DRAMA branch of the client-data build and otherwise keeps its default of
                // 0.
                if(configType == ConfigType.DRAMA)
                {
                    TemporaryData tmpData = TemporaryData.GetInstance();

                    return tmpData.mc_pointBonusItemAssetId;
                }
                return 0;
            }
        }

        /// <summary>
        /// ユーザーのPointBonusItem所持枚数
        /// </summary>
        /// <value>The user point bonus item count.</value>
        public static int UserPointBonusItemNum
        {
            get
            {
                if (isPointBonusItemEnable)
                {
                    // Counts the player's stock of that asset id, and is guarded so that the
                    // lookup is never made with id 0.
                    return Singleton<UserStatus>.GetInstance().GetItemStockNumByMstId(PointBonusItemAssetMstID);
                }
                return 0;
            }
        }

        /// <summary>
        /// 指定した情報からポイント倍率を取得
        /// </summary>
        /// <returns>The event point magnification.</returns>
        /// <param name="_boostGroupId">_boost group identifier.</param>
        public static float GetEventPointBoost(int _boostGroupId)
        {
            // Stays 0 when no boost row has this id. The loop does not break, so if several rows
            // share an id, the last one in the list's order wins. That list is filled from a
            // Hashtable, whose order is not defined.
            float retVoltage = 0f;
            foreach (MasterData.EventPointBoostManager boost in TemporaryData.GetInstance().m_pointBoostManager)
            {
                if(_boostGroupId == boost.id)
                {
                    retVoltage = boost.point;
                }
            }
            return retVoltage;
        }

        /// <summary>
        /// 指定した情報からチケット獲得倍率を取得
        /// </summary>
        /// <returns>The event ticket magnification.</returns>
        /// <param name="_boostGroupId">_boost group identifier.</param>
        public static float GetEventTicketBoost(int _boostGroupId)
        {
            // Same lookup as GetEventPointBoost, but it returns the row's ticket field instead of
            // its point field.
            float retVoltage = 0f;
            foreach (MasterData.EventPointBoostManager boost in TemporaryData.GetInstance().m_pointBoostManager)
            {
                if (_boostGroupId == boost.id)
                {
                    retVoltage = boost.ticket;
                }
            }
            return retVoltage;
        }


        /// <summary>
        /// 現在開放されているイベント楽曲マスタ
        /// 複数の場合は一つ目のTargetMusicalMstを返します
        /// </summary>
        /// <value>The open event target musical grp mst.</value>
        public static MasterData.PerformMusicalGroup TargetMusicalMst
        {
            get
            {
                // Asks for the ids of the musical groups of type EVENT, passing null as the second
                // argument.
                List<int> musicalGrps = Singleton<UserStatus>.GetInstance().GetMusicalGroupIdList(MusicalData.Type.EVENT, null);
                // Only the first EVENT group is used. Callers must handle null, as
                // TargetMusicalCurrentId does.
                if (musicalGrps.Count > 0)
                {
                    return Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup(musicalGrps[0]);
                }
                // No EVENT group exists, so the property logs and returns null.
                Debug.Log("TargetMusicalMst : Perfoem Musical Group Not Found.");
                return null;
            }
        }

        /// <returns>The target musical key.</returns>
        public static int TargetMusicalCurrentId
        {
            get
            {
                // Returns 0 when there is no event group. Otherwise it returns the first EASY-rank
                // game entry's mm_mstID for that group, or 0 if there is none.
                MasterData.PerformMusicalGroup targetMst = TargetMusicalMst;
                if (targetMst == null)
                {
                    return 0;
                }
                List<MusicalGameData> mgdList = Singleton<UserStatus>.GetInstance().GetMusicalGameDataByGrpRank(targetMst.group_mst_id, MusicalData.Rank.EASY);
                if (mgdList.Count > 0)
                {
                    return mgdList[0].mm_mstID;
                }
                return 0;
            }
        }
    }

    /// <summary>
    /// score用
    /// </summary>
    public class Score
    {
        /// <summary>
        /// イベントポイントアセット
        /// </summary>
        /// <value>The event point asset.</value>
        public static AssetData.Asset EventTicketAsset
        {
            get
            {
                // Builds a new Asset on every read from the literal type code 17, the current
                // event manager id and the live ticket count.
                return new AssetData.Asset(17, Common.eventMstID, UserTicketNum);
            }
        }

        /// <summary>
        /// イベントチケットNoFrameアイコン
        /// </summary>
        /// <value>The event ticket NF icon.</value>
        public static string EventTicketNoFrameIconName
        {
            get
            {
                // The prefix is just the manager id as a decimal string, so manager id 12 yields
                // "item_s_event_12".
                return "item_s_event_" + Utill.ManagerMstID2TicketIconNamePrefix(EventDataAccessor.Common.eventMstID);
            }
        }

        /// <summary>
        /// ユーザーのイベントチケット所持枚数
        /// </summary>
        /// <value>The user point set.</value>
        public static int UserTicketNum
        {
            get
            {
                // Read live from the player state.
                return Singleton<UserStatus>.GetInstance().playerState.eventTicketNum;
            }
        }

        /// <summary>
        /// Characterごとの得票数
        /// </summary>
        public static Dictionary<CharacterData.ID, int> UserVotePointByChara
        {
            get
            {
                // A null source list gives a null dictionary, not an empty one, so callers must
                // check for null.
                List<CharacterData> eventCharaList = Singleton<UserStatus>.GetInstance().playerState.eventCharacterList;
                if (eventCharaList == null)
                {
                    return null;
                }
                Dictionary<CharacterData.ID, int> retDic = new Dictionary<CharacterData.ID, int>();

                // Adds one key for every ID from MAIN_0 up to but not including MAX. For example,
                // if only MAIN_0 has an entry with 40 points, the result maps MAIN_0 to 40 and
                // every other ID to 0.
                for(int i = (int)CharacterData.ID.MAIN_0;i < (int)CharacterData.ID.MAX;i++)
                {
                    CharacterData item = eventCharaList.Find(delegate(CharacterData tag)
                    {
                        // The delegate captures the loop variable i, but Find runs it at once
                        // inside the same iteration, so it always compares against the current i.
                        return tag.characterId == i;
                    });
                    int votePoint = 0;
                    if (item != null)
                    {
                        votePoint = item.eventPoint;
                    }
                    // Each i is visited once, so Add never meets a duplicate key. If the source
                    // list has two entries for one character, Find keeps the first.
                    retDic.Add((CharacterData.ID)i, votePoint);
                }
                return retDic;
            }
        }


        /// <summary>
        /// 上位ランカーのお情けポイント倍率
        /// </summary>
        /// <returns>The order2 bonus.</returns>
        public static float MusicalOrder2BonusRatio(int order)
        {
            // Non-SCORE events return 0 here, unlike ClearRank2BonusRatio, which returns the
            // neutral 1 for other config types.
            if (EventDataAccessor.Common.configType != EventDataAccessor.ConfigType.SCORE)
            {
                return 0;
            }
            // Orders 1 to 4 read their own multiplier from the battle config, and any other order
            // keeps 1.
            decimal retv = 1m;
            switch(order)
            {
                case 1:
                    retv = TemporaryData.GetInstance().m_battleConfig.point_ranking_1_magni;
                    break;
                case 2:
                    retv = TemporaryData.GetInstance().m_battleConfig.point_ranking_2_magni;
                    break;
                case 3:
                    retv = TemporaryData.GetInstance().m_battleConfig.point_ranking_3_magni;
                    break;
                case 4:
                    retv = TemporaryData.GetInstance().m_battleConfig.point_ranking_4_magni;
                    break;
            }
            return (float)retv;
        }

        /// <value>The matching start time.</value>
        public static int MatchingStartCountdownTime
        {
            get
            {
                // A fixed value of 10 that does not depend on master data or player state.
                return 10;
            }
        }

        /// <summary>
        /// ユーザーの順位
        /// </summary>
        /// <value>The user now order.</value>
        public static int UserNowOrder
        {
            get
            {
                // Taken from the last musical finish result.
                return Singleton<UserStatus>.GetInstance().musicalFinishResult.battleOrder;
            }
        }
    }

    /// <summary>
    /// drama用
    /// </summary>
    public class Drama
    {
        /// <summary>
        /// MusicalのMstIDをもとに、特別曲・通常曲のポイント倍率を取得します
        /// </summary>
        /// <returns>The musical mst identifier2 bonus ratio.</returns>
        /// <param name="mstId">Mst identifier.</param>
        public static float MusicalMstId2BonusRatio(int mstId)
        {
            // Non-DRAMA events return 0.
            if (EventDataAccessor.Common.configType != EventDataAccessor.ConfigType.DRAMA)
            {
                return 0;
            }
            // An unknown mst id or a non-EVENT musical keeps the multiplier at 1. Only an
            // EVENT-type musical gets point_special_magni from the story config.
            MasterData.PerformMst mst = Singleton<MasterStatus>.GetInstance().GetPerformMst(mstId);
            decimal retv = 1m;
            if (mst != null)
            {
                if ((MusicalData.Type)mst.type == MusicalData.Type.EVENT)
                {
                    retv = TemporaryData.GetInstance().m_storyConfig.point_special_magni;
                }
            }
            return (float)retv;
        }

        /// <summary>
        /// ストーリー報酬リストを取得する
        /// </summary>
        /// <returns>The ranking reward list.</returns>
        public static List<StoryContents> GetStoryContentsList()
        {
            TemporaryData tmpData = TemporaryData.GetInstance();

            // For non-DRAMA events this stays the empty list created at construction, because only
            // the DRAMA branch of the build replaces it.
            return tmpData.mc_storyContentsList;
        }

        /// <summary>
        /// UserReleaseStoryContentsLastIndex
        /// </summary>
        /// <value>The user release story rewards last index.</value>
        public static int UserReleaseStoryContentsLastIndex
        {
            get
            {
                // Follows the same scan as UserReleasePointRewardsLastIndex. Only the point
                // threshold is checked, not term_story_event_mst_id.
                List<StoryContents> scl = GetStoryContentsList();
                if (scl != null)
                {
                    for (int i = 0; i < scl.Count; i++)
                    {
                        // Compares against the cumulative event point total, so an entry counts as
                        // released once its threshold is reached, whether or not it has been read.
                        if (!scl[i].IsTermsMeet(EventDataAccessor.Common.UserEventPoint))
                        {
                            return i - 1;
                        }
                    }
                    return scl.Count - 1;
                }
                return -1;
            }
        }

        /// <summary>
        /// Gets the next story rewards.
        /// </summary>
        /// <returns>The next story rewards.</returns>
        public static StoryContents GetNextStoryContents()
        {
            // Same offset rule as GetNextPointReward: one past the last released entry, or null
            // when everything is released.
            int lastIndex = UserReleaseStoryContentsLastIndex;
            List<StoryContents> scl = GetStoryContentsList();
            if (scl != null && scl.Count > lastIndex + 1)
            {
                return scl[lastIndex + 1];
            }
            return null;
        }

        /// <summary>
        /// プレイヤーがストーリーを読破可能かどうか
        /// </summary>
        /// <returns><c>true</c>, if user read story was ised, <c>false</c> otherwise.</returns>
        /// <param name="story">Story.</param>
        public static bool IsUserReadStory(StoryContents story)
        {
            // First check: a player story record whose contentsId matches this entry and whose
            // newFlg is false counts as read.
            DramaData.EventStory eventStoryData = Singleton<UserStatus>.GetInstance().eventStoryContents;
            if(eventStoryData != null && eventStoryData.contents != null)
            {
                DramaData.EventStory.Contents storyHeader = eventStoryData.contents.Find(
                    delegate(DramaData.EventStory.Contents item)
                    {
                        return item.contentsId == story.eventStoryContentsMstID;
                    }
                    );
                if (storyHeader != null)
                {
                    if(!storyHeader.newFlg)
                    {
                        return true;
                    }
                }
            }

            // Fallback: search the event drama chapters for an episode whose id equals the entry's
            // story_event_mst_id.
            if (Singleton<UserStatus>.GetInstance().dramaList != null && Singleton<UserStatus>.GetInstance().dramaList.EventDrama != null)
            {
                DramaData.EpisodeData targetEpisode = null;
                // The loop variable holds a ChapterData. The first chapter that contains a
                // matching episode decides the result.
                foreach (DramaData.ChapterData chara in Singleton<UserStatus>.GetInstance().dramaList.EventDrama)
                {
                    targetEpisode = chara.Episode.Find(
                        delegate(DramaData.EpisodeData item)
                        {
                            return item.id == story.story_event_mst_id;
                        }
                        );
                    if (targetEpisode != null)
                    {
                        // The story counts as read when that episode has been read at least once.
                        // If no chapter holds the episode, the method falls through to false.
                        return targetEpisode.readCount > 0;
                    }
                }
            }
            return false;
        }
    }


    /// <summary>
    /// A plain holder for three strings, with no logic of its own.
    /// </summary>
    public class TicketData
    {
        public string aliasName;
        public string iconNameF;
        public string iconName;
    }

    /// <summary>
    /// ユーティリティー関数
    /// </summary>
    public class Utill
    {
        /// <summary>
        /// Managerマスタのmst_idからアイコンファイル名のprefixを取得
        /// </summary>
        /// <returns>The unique hash.</returns>
        /// <param name="mstId">Mst identifier.</param>
        public static string ManagerMstID2TicketIconNamePrefix(int mstId)
        {
            // Returns the id's decimal digits, so 5 becomes "5". EventTicketNoFrameIconName
            // appends this to its fixed prefix.
            return mstId.ToString();
        }

        /// <summary>
        /// 一時データの更新を行う
        /// </summary>
        public static void UpdateTemporaryData()
        {
            // Called only for its side effect. It rebuilds the cache if the cache is missing or
            // belongs to another event, and does nothing if the cache is current.
            EventDataAccessor.TemporaryData.GetInstance();
        }

        /// <summary>
        /// 一時データを削除(使用推奨しない)
        /// </summary>
        public static void ClearTemporaryData()
        {
            // Drops the cache, so the next accessor call rebuilds it from master data.
            EventDataAccessor.TemporaryData.Clear();
        }
    }

    /// <summary>
    /// 一時データ：使用推奨しない
    /// </summary>
    private class TemporaryData
    {
        #region Variable

        // Instance 
        static TemporaryData m_instance = null;

        // EventManager
        public MasterData.EventManager m_manager = null;

        // PointRewardDrop
        public List<MasterData.EventPointRewardDrop> m_pointRewardDrop = null;

        // PointRewardItem
        public List<MasterData.EventPointRewardItem> m_pointRewardItem = null;

        // EventRankingRewardRange
        public List<MasterData.EventRankingRewardRange> m_rankingRewrdRange = null;

        // EventRankingRewardItem
        public List<MasterData.EventRankingRewardItem> m_rankingRewardItem = null;

        // EventRankingRewardAgree
        public List<MasterData.EventRankingRewardAgree> m_rankingRewardAgree = null;

        // EventBattleConfig
        public MasterData.EventBattleConfig m_battleConfig = null;

        // EventStoryConfig
        public MasterData.EventStoryConfig m_storyConfig = null;
        // EventStoryContents
        public List<MasterData.EventStoryContents> m_storyContents = null;
        // EventStoryClearReward
        public List<MasterData.EventStoryClearReward> m_storyClearReward = null;
        // EventStoryClearUnlock
        public List<MasterData.EventStoryClearUnlock> m_storyClearUnlock = null;
        // EventStoryClearTerms
        public List<MasterData.EventStoryClearTerms> m_storyClearTerms = null;

        /// <summary>
        /// Holds every boost row, not filtered by manager. GetEventPointBoost and
        /// GetEventTicketBoost scan it by id.
        /// </summary>
        public List<MasterData.EventPointBoostManager> m_pointBoostManager = null;

        // client data
        public List<EventDataAccessor.PointReward> mc_pointRewardList = new List<EventDataAccessor.PointReward>();
        /// <summary>
        /// The client lists start empty, so if the manager row is missing and the client build is
        /// skipped, accessors get empty lists rather than null.
        /// </summary>
        public List<EventDataAccessor.RankingReward> mc_rankingRewardList = new List<EventDataAccessor.RankingReward>();
        public List<EventDataAccessor.RankingReward> mc_voteRankingRewardList = new List<EventDataAccessor.RankingReward>();
        public List<EventDataAccessor.StoryContents> mc_storyContentsList = new List<EventDataAccessor.StoryContents>();
        /// <summary>
        /// Stays 0 unless the DRAMA build finds a point bonus item asset for this manager.
        /// </summary>
        public int mc_pointBonusItemAssetId = 0;
        #endregion Variable
        #region Function
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <returns>The instance.</returns>
        public static TemporaryData GetInstance()
        {
            // Rebuilds in three cases: there is no cache, the manager row was not found, or the
            // player moved to another event, such as a cache built for event 7 when
            // eventMangerMstId is now 8. While the manager row is missing, every access repeats
            // the full load.
            if(TemporaryData.m_instance == null 
                || TemporaryData.m_instance.m_manager == null
                || TemporaryData.m_instance.m_manager.id != Singleton<UserStatus>.GetInstance().playerState.eventMangerMstId)
            {
                // The new instance is stored before it is filled. The build reads the event id
                // through Common.eventMstID, which goes to UserStatus rather than back into this
                // cache.
                TemporaryData.m_instance = new TemporaryData();
                TemporaryData.m_instance.UpdateTemporaryData();
            }
            return TemporaryData.m_instance;
        }

        /// <summary>
        /// Clear Instance
        /// </summary>
        public static void Clear()
        {
            // Only the static reference is dropped. Lists that callers already hold stay usable,
            // but they are detached from future rebuilds.
            TemporaryData.m_instance = null;
        }

        /// <summary>
        /// クライアントデータの作成
        /// </summary>
        private void UpdateTemporaryClientData()
        {
            // The alias is just this, and is used throughout the build.
            TemporaryData _tmpData = this;
            // EventPointReward
            {
                _tmpData.mc_pointRewardList = new List<PointReward>();
                // Relies on UpdateTemporaryData having loaded both the drop rows for this manager
                // and the full item table.
                foreach (MasterData.EventPointRewardDrop eprd in _tmpData.m_pointRewardDrop)
                {
                    PointReward temp = new EventDataAccessor.PointReward();
                    temp.index = eprd.index;
                    temp.point_range = eprd.point_range;
                    temp.rewardList = new List<AssetData.Asset>();

                    // Resolves the item row by reward_item_mst_id. If there is no match, the
                    // reward is still added, with an empty reward list.
                    MasterData.EventPointRewardItem index = _tmpData.m_pointRewardItem.Find(
                        delegate(MasterData.EventPointRewardItem item)
                        {
                            return item.id == eprd.reward_item_mst_id;
                        }
                        );
                    if(index != null)
                    {
                        // Item slots are numbered from 1 to length inclusive, and slots typed NONE
                        // are skipped. For example, with length 3 and slot 2 set to NONE, two
                        // assets are added.
                        for(int i = 1;i <= index.length;i++)
                        {
                            if(index.getAssetType(i) != AssetData.AssetType.NONE)
                            {
                                AssetData.Asset asset = new AssetData.Asset(index.getAssetType(i), index.getAssetId(i), index.getAssetNum(i));
                                temp.rewardList.Add(asset);
                            }
                        }
                    }
                    _tmpData.mc_pointRewardList.Add(temp);
                }
            }
            
            // EventRankingRewardRange
            // EventRankingRewardItem
            // EventRankingRewardAgree
            {
                _tmpData.mc_rankingRewardList = new List<RankingReward>();
                _tmpData.mc_voteRankingRewardList = new List<RankingReward>();
                // Makes two passes over the same range rows, splitting them by ranking_type. Rows
                // of any other type, such as POPULARITY, land in neither list.
                RankingType[] types = { RankingType.EVEMT_POINT, RankingType.VOTE_POINT };
                for (int i = 0; i < types.Length; i++)
                {
                    // Event-point rows go to the user ranking list, and vote-point rows go to the
                    // vote ranking list.
                    List<EventDataAccessor.RankingReward> list = types[i] == RankingType.EVEMT_POINT ? _tmpData.mc_rankingRewardList : _tmpData.mc_voteRankingRewardList;

                    foreach (MasterData.EventRankingRewardRange errr in _tmpData.m_rankingRewrdRange)
                    {
                        if (errr.ranking_type != (int)types[i])
                        {
                            continue;
                        }
                        RankingReward temp = new EventDataAccessor.RankingReward();
                        temp.index = errr.index;
                        // rank_max is stored as high_range and rank_min as low_range, which
                        // RankingReward.IsTermsMeet checks inclusively.
                        temp.high_range = errr.rank_max;
                        temp.low_range = errr.rank_min;
                        temp.rewardList = new List<AssetData.Asset>();

                        MasterData.EventRankingRewardItem index = _tmpData.m_rankingRewardItem.Find(
                            delegate(MasterData.EventRankingRewardItem item)
                            {
                                return item.id == errr.reward_item_mst_id;
                            }
                            );
                        if (index != null)
                        {
                            for (int j = 1; j <= index.length; j++)
                            {
                                if (index.getAssetType(j) != AssetData.AssetType.NONE)
                                {
                                    AssetData.Asset asset = new AssetData.Asset(index.getAssetType(j), index.getAssetId(j), index.getAssetNum(j));
                                    temp.rewardList.Add(asset);
                                }
                            }
                        }

                        // Agree rows add extra reward assets. Slots with id 0 and ids with no
                        // UserAgree master are skipped.
                        MasterData.EventRankingRewardAgree agrid = _tmpData.m_rankingRewardAgree.Find(
                            delegate(MasterData.EventRankingRewardAgree item)
                            {
                                return item.id == errr.reward_agree_mst_id;
                            }
                            );
                        if (agrid != null)
                        {
                            for (int j = 1; j <= agrid.length; j++)
                            {
                                if (agrid.getAgreeMstID(j) != 0)
                                {
                                    MasterData.UserAgree agree = Singleton<MasterStatus>.GetInstance().GetUserAgree(agrid.getAgreeMstID(j));
                                    if (agree != null)
                                    {
                                        AssetData.Asset asset = new AssetData.Asset(agree);
                                        temp.rewardList.Add(asset);
                                    }
                                }
                            }
                        }
                        list.Add(temp);
                    }
                }
                
                // VoteRankingExtraConfig
                // RankingExtraConfig
                //  - active_char_ranking_flg
                //  - active_user_ranking_flg
                switch ((ConfigType)_tmpData.m_manager.config_type)
                {
                    case ConfigType.SCORE:
                        if (_tmpData.m_battleConfig == null || _tmpData.m_battleConfig.active_char_ranking_flg == false)
                        {
                            _tmpData.mc_voteRankingRewardList.Clear();
                        }
                        if (_tmpData.m_battleConfig == null || _tmpData.m_battleConfig.active_user_ranking_flg == false)
                        {
                            _tmpData.mc_rankingRewardList.Clear();
                        }
                        break;
                    case ConfigType.DRAMA:
                        _tmpData.mc_voteRankingRewardList.Clear();
                        if (_tmpData.m_storyConfig == null || _tmpData.m_storyConfig.active_ranking_flg == false)
                        {
                            _tmpData.mc_rankingRewardList.Clear();
                        }
                        break;
                }

                // Sorts by master index so that the last-index scans see rewards in configured
                // order. List.Sort is not stable, so entries with equal indexes may end in either
                // order.
                _tmpData.mc_pointRewardList.Sort(delegate(PointReward a, PointReward b)
                {
                    return a.index - b.index;
                }
                );
                _tmpData.mc_rankingRewardList.Sort(delegate(RankingReward a, RankingReward b)
                {
                    return a.index - b.index;
                }
                );
                _tmpData.mc_voteRankingRewardList.Sort(delegate(RankingReward a, RankingReward b)
                {
                    return a.index - b.index;
                }
                );
                // Renumbers each list so that index equals list position. For example, master
                // indexes 10, 20 and 30 become 0, 1 and 2.
                for (int i = 0; i < _tmpData.mc_pointRewardList.Count; i++)
                {
                    _tmpData.mc_pointRewardList[i].index = i;
                }
                for (int i = 0; i < _tmpData.mc_rankingRewardList.Count; i++)
                {
                    _tmpData.mc_rankingRewardList[i].index = i;
                }
                for (int i = 0; i < _tmpData.mc_voteRankingRewardList.Count; i++)
                {
                    _tmpData.mc_voteRankingRewardList[i].index = i;
                }
            }
            // Story contents are built only for DRAMA events. This relies on the story tables that
            // UpdateTemporaryData loads once a story config was found.
            if (_tmpData.m_manager.config_type == (int)ConfigType.DRAMA)
            {
                _tmpData.mc_storyContentsList = new List<StoryContents>();
                for (int i = 0; i < _tmpData.m_storyContents.Count; i++)
                {
                    EventDataAccessor.StoryContents temp = new EventDataAccessor.StoryContents();
                    temp.index = _tmpData.m_storyContents[i].index;
                    // Keeps the contents row id so that IsUserReadStory can match it against the
                    // player's story records.
                    temp.eventStoryContentsMstID = _tmpData.m_storyContents[i].id;

                    // The delegate captures i, but Find runs it within the current iteration.
                    MasterData.EventStoryClearTerms condition = _tmpData.m_storyClearTerms.Find(
                        delegate(MasterData.EventStoryClearTerms item)
                        {
                            return item.terms_mst_id == _tmpData.m_storyContents[i].clear_terms_mst_id;
                        }
                    );
                    if(condition != null)
                    {
                        for(int j = 1;j <= condition.length;j++)
                        {
                            // A point-range slot sets the release threshold, and the last such
                            // slot wins. If there is no terms row, point_range stays 0, so any
                            // non-negative point total meets it.
                            if(condition.getType(j) == (int)MasterBase.Terms.Type.EVENT_POINT_RANGE)
                            {
                                temp.point_range = condition.getValue(j);
                            }
                            else if(condition.getType(j) == (int)MasterBase.Terms.Type.EVENT_STORY_READ)
                            {
                                // Story-read slots add the ids of stories that must be read.
                                temp.term_story_event_mst_id.Add(condition.getValue(j));
                            }
                        }
                    }

                    MasterData.EventStoryClearUnlock unlock = _tmpData.m_storyClearUnlock.Find(
                        delegate(MasterData.EventStoryClearUnlock item)
                        {
                            return item.terms_mst_id == _tmpData.m_storyContents[i].clear_unlock_mst_id;
                        }
                    );
                    if(unlock != null)
                    {
                        // Once an unlock row is found, the story id starts at 0 and takes the
                        // value of the story-open slots.
                        temp.story_event_mst_id = 0;
                        for(int j = 1;j <= unlock.length;j++)
                        {
                            if(unlock.getType(j) == (int)MasterBase.Terms.Type.EVENT_STORY_OPEN)
                            {
                                // A second story-open slot logs an error, and the later value
                                // overwrites the earlier one.
                                if (temp.story_event_mst_id != 0)
                                { 
                                    Debug.LogError("Error:イベントの開放ストーリーが一度に2つ開く設定になっています:clear_unlock_mst_id=" + _tmpData.m_storyContents[i].clear_unlock_mst_id);
                                }
                                temp.story_event_mst_id = unlock.getValue(j);
                            }
                        }
                    }
                    
                    MasterData.EventStoryClearReward reward = _tmpData.m_storyClearReward.Find(
                        delegate(MasterData.EventStoryClearReward item)
                        {
                            return item.id == _tmpData.m_storyContents[i].clear_reward_mst_id;
                        }
                    );
                    if(reward != null)
                    {
                        temp.rewardList = new List<AssetData.Asset>();
                    }
                    _tmpData.mc_storyContentsList.Add(temp);
                }
                _tmpData.mc_storyContentsList.Sort(
                    delegate(StoryContents a, StoryContents b)
                    {
                        return a.index - b.index;
                    }
                );
                // 並び直し
                for(int i = 0;i < _tmpData.mc_storyContentsList.Count;i++)
                {
                    _tmpData.mc_storyContentsList[i].index = i;
                }
                {
                    // The completion reward from the story config is added to the last entry,
                    // which has the highest index after sorting. This expects at least one story
                    // contents entry whenever the reward row exists.
                    MasterData.EventStoryClearReward reward = _tmpData.m_storyClearReward.Find(
                        delegate(MasterData.EventStoryClearReward item)
                        {
                            return item.id == m_storyConfig.complete_reward_mst_id;
                        }
                    );
                    if(reward != null)
                    {
                        StoryContents cieSrc = _tmpData.mc_storyContentsList[_tmpData.mc_storyContentsList.Count - 1];
                        for (int j = 1; j <= reward.length; j++)
                        {
                            if (reward.getAssetType(j) != AssetData.AssetType.NONE)
                            {
                                // Only slots not typed NONE become assets, with slots numbered
                                // from 1 as in the point reward build.
                                cieSrc.rewardList.Add(new AssetData.Asset(reward.getAssetType(j), reward.getAssetId(j), reward.getAssetNum(j)));
                            }
                        }
                    }
                }

                // Looks up the asset whose type is EVENT_POINT_BONUS_ITEM and whose value is this
                // manager's id. If none exists, the id is 0, and isPointBonusItemEnable then
                // reports false.
                MasterData.AssetMst temp_asset = Singleton<MasterStatus>.GetInstance().GetAssetMstByTypeValue((int)AssetData.AssetType.EVENT_POINT_BONUS_ITEM, _tmpData.m_manager.id);
                if(temp_asset != null)
                {
                    _tmpData.mc_pointBonusItemAssetId = temp_asset.asset_id;
                }
                else
                {
                    _tmpData.mc_pointBonusItemAssetId = 0;
                }
            }
        }

        /// <summary>
        /// 一時データのUpdate
        /// </summary>
        public void UpdateTemporaryData()
        {
            // Each entry maps a MASTER_TYPE name to a Hashtable of rows keyed by id string.
            Dictionary<string, Hashtable> masterList = Singleton<MasterStatus>.GetInstance().GetEventMasterInternalList();

            {
                TemporaryData _tmpData = this;
                // The Dictionary indexer throws if the key is absent, so only a present key with a
                // null table is tolerated here.
                Hashtable table = masterList[MasterManager.MASTER_TYPE.EVENT_MANAGER.ToString()];
                if (table != null)
                {
                    // The Hashtable returns null for a missing id. That leaves m_manager null, so
                    // every later block and the client build are skipped.
                    _tmpData.m_manager = (MasterData.EventManager)table[EventDataAccessor.Common.eventMstID.ToString()];
                }
            }

            // EventPointReward
            // EventPointRewardDrop
            // EventPointRewardItem
            {
                TemporaryData _tmpData = this;
                if (_tmpData.m_manager != null)
                {
                    // Keeps only the point reward drop rows that belong to this manager.
                    Hashtable table = masterList[MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP.ToString()];
                    if (table != null)
                    {
                        _tmpData.m_pointRewardDrop = new List<MasterData.EventPointRewardDrop>();
                        foreach(object item in table.Values)
                        {
                            MasterData.EventPointRewardDrop prd = (MasterData.EventPointRewardDrop)item;
                            if(prd.manager_mst_id == _tmpData.m_manager.id)
                            {
                                _tmpData.m_pointRewardDrop.Add(prd);
                            }
                        }
                    }

                    // Item rows are copied whole, because drops refer to them by id rather than by
                    // manager.
                    table = masterList[MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM.ToString()];
                    if (table != null)
                    {
                        _tmpData.m_pointRewardItem = new List<MasterData.EventPointRewardItem>();
                        foreach (object item in table.Values)
                        {
                            MasterData.EventPointRewardItem pri = (MasterData.EventPointRewardItem)item;
                            _tmpData.m_pointRewardItem.Add(pri);
                        }
                    }
                }
            }
            
            // EventRankingRewardRange
            // EventRankingRewardItem
            // EventRankingRewardAgree
            {
                TemporaryData _tmpData = this;
                if (_tmpData.m_manager != null)
                {
                    // Keeps only the ranking range rows for this manager, covering both ranking
                    // types.
                    Hashtable table = masterList[MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE.ToString()];
                    if (table != null)
                    {
                        _tmpData.m_rankingRewrdRange = new List<MasterData.EventRankingRewardRange>();
                        foreach (object item in table.Values)
                        {
                            MasterData.EventRankingRewardRange errr = (MasterData.EventRankingRewardRange)item;
                            if(errr.manager_mst_id == _tmpData.m_manager.id)
                            {
                                _tmpData.m_rankingRewrdRange.Add(errr);
                            }
                        }
                    }

                    // Ranking item and agree tables are copied whole and resolved later by id.
                    table = masterList[MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM.ToString()];
                    if (table != null)
                    {
                        _tmpData.m_rankingRewardItem = new List<MasterData.EventRankingRewardItem>();
                        foreach (object item in table.Values)
                        {
                            MasterData.EventRankingRewardItem errr = (MasterData.EventRankingRewardItem)item;
                            _tmpData.m_rankingRewardItem.Add(errr);
                        }
                    }

                    table = masterList[MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE.ToString()];
                    if (table != null)
                    {
                        _tmpData.m_rankingRewardAgree = new List<MasterData.EventRankingRewardAgree>();
                        foreach (object item in table.Values)
                        {
                            MasterData.EventRankingRewardAgree errr = (MasterData.EventRankingRewardAgree)item;
                            _tmpData.m_rankingRewardAgree.Add(errr);
                        }
                    }
                }
            }

            // EventPointBoostManager
            {
                TemporaryData _tmpData = this;
                if (_tmpData.m_manager != null)
                {
                    // Copies every boost row. The boost lookups select rows by id at call time.
                    Hashtable table = masterList[MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER.ToString()];
                    if (table != null)
                    {
                        _tmpData.m_pointBoostManager = new List<MasterData.EventPointBoostManager>();
                        foreach (object item in table.Values)
                        {
                            MasterData.EventPointBoostManager epbm = (MasterData.EventPointBoostManager)item;
                            _tmpData.m_pointBoostManager.Add(epbm);
                        }
                    }
                }
            }

            // EventBattleConfig
            {
                TemporaryData _tmpData = this;
                if (_tmpData.m_manager != null)
                {
                    // Only the config matching config_type is loaded, so m_battleConfig stays null
                    // for DRAMA and m_storyConfig stays null for SCORE. NONE and THEATER load
                    // neither.
                    if (_tmpData.m_manager.config_type == (int)ConfigType.SCORE)
                    {
                        Hashtable table = masterList[MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG.ToString()];
                        if (table != null)
                        {
                            _tmpData.m_battleConfig = (MasterData.EventBattleConfig)table[_tmpData.m_manager.config_mst_id.ToString()];
                        }
                    }
                    else if (_tmpData.m_manager.config_type == (int)ConfigType.DRAMA)
                    {
                        Hashtable table = masterList[MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG.ToString()];
                        if (table != null)
                        {
                            _tmpData.m_storyConfig = (MasterData.EventStoryConfig)table[_tmpData.m_manager.config_mst_id.ToString()];
                        }
                        // The story tables load only when the story config row was found, because
                        // contents are filtered by its id.
                        if(_tmpData.m_storyConfig != null)
                        {
                            table = masterList[MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS.ToString()];
                            if (table != null)
                            {
                                _tmpData.m_storyContents = new List<MasterData.EventStoryContents>();
                                foreach (object item in table.Values)
                                {
                                    MasterData.EventStoryContents ksc = (MasterData.EventStoryContents)item;
                                    // Keeps only the contents rows that belong to this story
                                    // config.
                                    if (ksc.config_mst_id == _tmpData.m_storyConfig.id)
                                    {
                                        _tmpData.m_storyContents.Add(ksc);
                                    }
                                }
                            }
                            // The clear reward, unlock and terms tables are copied whole and
                            // matched by id during the client build.
                            table = masterList[MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD.ToString()];
                            if (table != null)
                            {
                                _tmpData.m_storyClearReward = new List<MasterData.EventStoryClearReward>();
                                foreach (object item in table.Values)
                                {
                                    MasterData.EventStoryClearReward scr = (MasterData.EventStoryClearReward)item;
                                    _tmpData.m_storyClearReward.Add(scr);
                                }
                            }
                            table = masterList[MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK.ToString()];
                            if (table != null)
                            {
                                _tmpData.m_storyClearUnlock = new List<MasterData.EventStoryClearUnlock>();
                                foreach (object item in table.Values)
                                {
                                    MasterData.EventStoryClearUnlock scu = (MasterData.EventStoryClearUnlock)item;
                                    _tmpData.m_storyClearUnlock.Add(scu);
                                }
                            }
                            table = masterList[MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS.ToString()];
                            if (table != null)
                            {
                                _tmpData.m_storyClearTerms = new List<MasterData.EventStoryClearTerms>();
                                foreach (object item in table.Values)
                                {
                                    MasterData.EventStoryClearTerms sct = (MasterData.EventStoryClearTerms)item;
                                    _tmpData.m_storyClearTerms.Add(sct);
                                }
                            }
                        }
                        
                    }
                }
            }

            // クライアント用データの初期化
            if (m_manager != null)
            {
                // Client data is built only when a manager row exists. Otherwise the client lists
                // keep their initial empty values.
                UpdateTemporaryClientData();
            }
        }
        #endregion Function
    }

    /// <summary>
    /// The integer values match config_type in the event manager master, and the build and
    /// multiplier code compare against them.
    /// </summary>
    public enum ConfigType
    {
        NONE = 0,
        DRAMA = 1,
        SCORE = 2,
        THEATER = 3
    }

    /// <summary>
    /// The integer values match ranking_type in the ranking range master. Only EVEMT_POINT and
    /// VOTE_POINT are read by the build.
    /// </summary>
    public enum RankingType
    {
        NONE = 0,
        EVEMT_POINT = 1,
        VOTE_POINT = 2,
        POPULARITY = 3
    }


    /// <summary>
    /// Shared shape for point, ranking and story rewards: a condition check against a number, a
    /// display label and the reward assets.
    /// </summary>
    public interface RewardIF
    {
        /// <summary>
        /// メソッドを食らったらrangeの値内に納まってるか確認してください
        /// </summary>
        /// <returns><c>true</c>, if meets terms was ised, <c>false</c> otherwise.</returns>
        /// <param name="num">Number.</param>
        bool IsTermsMeet(int num);

        /// <summary>
        /// 表示用テキストを返す
        /// </summary>
        /// <returns>The reward terms label.</returns>
        string GetRewardTermsLabel();

        /// <summary>
        /// 報酬リストを返す
        /// </summary>
        /// <returns>The reward list.</returns>
        List<AssetData.Asset> GetRewardList();

    }

    // EventPointRewardDrop/EventRankingRewardRangeのクライアント用表示データ
    /// <summary>
    /// 報酬の表示に使用するデータ
    /// 値のEventPointRewardDrop
    /// </summary>
    public class PointReward : RewardIF
    {
        /// <summary>
        /// After the build, this equals the item's position in mc_pointRewardList.
        /// </summary>
        public int index;
        public int point_range;
        public List<AssetData.Asset> rewardList;

        public bool IsTermsMeet(int num)
        {
            // The threshold is inclusive. With a point_range of 300, a total of 300 meets it and
            // 299 does not.
            return (point_range <= num);
        }

        public string GetRewardTermsLabel()
        {
            // A threshold of 300 yields "300pt".
            return point_range + "pt";
        }

        public List<AssetData.Asset> GetRewardList()
        {
            return rewardList;
        }
    }

    /// <summary>
    /// ランキングの表示に使用するデータ
    /// 値のEventRankingRewardRange
    /// </summary>
    public class RankingReward : RewardIF
    {
        /// <summary>
        /// After the build, this equals the item's position in its ranking list.
        /// </summary>
        public int index;
        public int high_range;
        public int low_range;
        public List<AssetData.Asset> rewardList;
        public bool IsTermsMeet(int num)
        {
            // Both ends are inclusive. With a low_range of 4 and a high_range of 10, ranks 4 and
            // 10 meet it and rank 11 does not.
            return (high_range >= num && num >= low_range);
        }

        public string GetRewardTermsLabel()
        {
            // A range of 4 to 10 yields "4～10位".
            return low_range + "～" + high_range + "位";
        }

        public List<AssetData.Asset> GetRewardList()
        {
            return rewardList;
        }
    }

    public class StoryContents : RewardIF
    {
        /// <summary>
        /// The id of the story contents row, matched against contentsId in IsUserReadStory.
        /// </summary>
        public int eventStoryContentsMstID;
        public int index;
        public int point_range;
        public int unlock_drama_mst_id;
        /// <summary>
        /// Set from the unlock row's story-open slot. It stays 0 when there is no unlock row or no
        /// such slot.
        /// </summary>
        public int story_event_mst_id;
        /// <summary>
        /// Story ids taken from the story-read slots of the clear terms row.
        /// </summary>
        public List<int> term_story_event_mst_id = new List<int>();
        /// <summary>
        /// Starts empty. The build appends the completion reward only to the last entry.
        /// </summary>
        public List<AssetData.Asset> rewardList = new List<AssetData.Asset>();

        public MasterData.StoryEvent story_event
        {
            get
            {
                // Looks up the master on every read, with no caching.
                return Singleton<MasterStatus>.GetInstance().GetStoryEvent(story_event_mst_id);
            }
        }

        /// <summary>
        /// Uses the same inclusive threshold rule as PointReward.
        /// </summary>
        public bool IsTermsMeet(int num)
        {
            return (point_range <= num);
        }

        public string GetRewardTermsLabel()
        {
            // Every entry returns the same fixed label, whatever its threshold.
            return "エンディングドラマを読破";
        }

        public List<AssetData.Asset> GetRewardList()
        {
            return rewardList;
        }
    }
}
