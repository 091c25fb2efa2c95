/*
 * Tracks a single rhythm-game play, from the stats the deck brings to the score and rewards the
 * play earns. The constructor reads the user's deck, the chosen friend and the song's group data.
 * It uses the nested DeckParameter to compute total performance and toughness, and derives a flat
 * bonus for each of the eight panels. PutHitResult is then called once per judged note; it updates
 * combo, score, life, judgement counts and combo-reward flags through AddScore and AddLife. After
 * play, GetRewardPoint and GetEnableRewardList turn the final score, clear rank and claimed combo
 * flags into rewards, but they add nothing extra until m_isFinish is true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dorbetor;

namespace Rhythm
{
    public class RhythmGameData
    {
        /// <summary>
        /// When set, the leader's character and every voice lookup below use the values from
        /// RhythmTestData instead of deck and master data.
        /// </summary>
        public bool m_isDebugMode;
        /// <summary>
        /// Any nonzero value skips the leader lookup, holds combo at zero, blocks life changes and
        /// stops the panel bonus from being reported in PutHitResult.
        /// </summary>
        public int m_calibrationMode;
        /// <summary>
        /// A value of 1 behaves like calibration and also replaces each note's score with a flat
        /// 100 or 0. A value of 2 makes AddLife keep life at 1 or more.
        /// </summary>
        public int m_tutorialMode;
        public int m_tutorialModeSub;

        /// <summary>
        /// The value -1 marks "not yet assigned"; the getter checks for it.
        /// </summary>
        static float _m_version = -1;
        /// <summary>
        /// A read before any assignment logs an error and returns 0 instead of the sentinel.
        /// </summary>
        public static float m_version
        {
            get { 
                if(_m_version == -1)
                {
                    Debug.LogError("Error:RhythmGameData.m_versionが設定前に参照されています");
                    return 0;
                }
                return _m_version; 
            }
            set { _m_version = value; }
        }

        /// <summary>
        /// For each panel, the character's lovelyLvNum, or 0 when the character has no data. It is
        /// only filled when user status with decks is present.
        /// </summary>
        public readonly int[] m_charaLevel = new int[PanelNum];

        public DeckData m_playDeckData;
        public PlayerData.Friend m_friendData;

        public readonly MasterData.PerformMusicalGroup m_groupMaster;
        public readonly MasterData.PerformMcGroup m_mcGroupMaster;
        public readonly MusicalGameData m_personal;

        public CardData m_leaderCard;

        public readonly MasterData.CardMst m_leaderMasterData;

        public long[] m_partBorder = new long[2];
        public long[] m_partBorderInterval = new long[2];

        /// <summary>
        /// The number of notes in the chart. Full and perfect combo are tested by comparing
        /// m_maxCombo and m_perfectNum with it for exact equality.
        /// </summary>
        public int m_maxChipNum;
        /// <summary>
        /// Counts notes during the mc section that keep the combo going. PutHitResult raises
        /// getMcPresent on the call where it reaches m_mcMaxChipNum.
        /// </summary>
        public int m_mcChipNum;
        public int m_mcMaxChipNum;
        public long m_mcStartTime;
        public long m_mcEndTime;
        public long m_mcVoiceTime;

        /// <summary>
        /// Accumulated only through AddScore and never clamped.
        /// </summary>
        public int m_score;
        public int m_combo;
        public int m_maxCombo;
        
        /// <summary>
        /// The stored high score as it was when the play began. Unlike m_highScore, Reset does not
        /// touch it.
        /// </summary>
        public int m_preHighScore
            ;
        public int m_highScore;
        /// <summary>
        /// Indexed by (int) of the final judgement, so every NoteResult value must fall within
        /// 0..5.
        /// </summary>
        public int[] m_chipRankNum = new int[6];
        /// <summary>
        /// Kept between 0 (or 1 in tutorial mode 2) and m_totalToughness by AddLife.
        /// </summary>
        public int m_life;
        /// <summary>
        /// The 3000 default only matters while the constructor's Reset runs. After that it is
        /// replaced by the deck total, or by 1000 when there is no user deck data.
        /// </summary>
        public int m_totalToughness = 3000;
        /// <summary>
        /// A flat per-panel bonus that PutHitResult adds to each non-BOO note after every ratio is
        /// applied.
        /// </summary>
        public int[] m_panelAddPoint = new int[8];
        public int m_retryNum;
        /// <summary>
        /// Incremented once for each note whose final judgement is BRAVO.
        /// </summary>
        public int m_perfectNum;
        /// <summary>
        /// Until this is true, comboStatus reports NO and GetEnableRewardList returns an empty
        /// list.
        /// </summary>
        public bool m_isFinish;

        /// <summary>
        /// Each note's raw score starts at this value times 10 in PutHitResult.
        /// </summary>
        public int m_totalPerformance;

        /// <summary>現コンボで獲得したチップ報酬リスト</summary>
        public bool[] m_getCombRewardList = new bool[MusicalData.MAX_COMBO_REWARD_NUM];
        /// <summary>カレントクリア報酬判定フラグ</summary>
        public bool m_isMcModeClear = false;

        public RhythmSkillController m_skillController = new RhythmSkillController();

        /// <summary>
        /// The combo count needed for the next unclaimed combo reward. It is set to 0 once the last
        /// border is claimed.
        /// </summary>
        public int m_nextRewardNoteIndex;

        /// <summary>
        /// A copy of user parameters taken at construction. GetEnableRewardList reads its
        /// m_nextPointReward to know where event point rewards start.
        /// </summary>
        public RhythmSnapGameData m_preGameData = new RhythmSnapGameData(); //前回のゲームデータ

        /// <summary>
        /// Exposed to callers as bit 0 of specialFlag.
        /// </summary>
        public bool m_spFlag_isDisableScoreBattle;

        /// <summary>
        /// Order matters here: Reset clears the counters, then the deck and leader are resolved,
        /// and only then are performance, toughness and the panel bonuses computed, because life is
        /// filled from the final toughness.
        /// </summary>
        public RhythmGameData(MusicalGameData mgd, UserStatus us, int deckIndex, int tutorialMode, int tutorialModeSub, int calibrationMode, bool isDebugMode)
        {
            // Reset also zeroes m_highScore and sets m_life from the default toughness. Both are
            // overwritten later in this constructor.
            Reset();
            
            m_isDebugMode = isDebugMode;
            m_tutorialMode = tutorialMode;
            m_tutorialModeSub = tutorialModeSub;
            m_calibrationMode = calibrationMode;
            
            // us and deckIndex are dereferenced here, so both have to be valid at this point.
            m_playDeckData = us.playerDecks[deckIndex];

            if (us.musicalFriendActorList != null)
            {
                // Finds the friend whose id equals the selection stored in RhythmRamData. Find
                // yields null when there is no match, and GetRewardPoint and DeckParameter then
                // treat the play as having no friend.
                m_friendData = us.musicalFriendActorList.Find(item => item.id == RhythmRamData.GetInstance().selectFriendId);
            }
            
           
            //リーダーのデータ
            if (m_tutorialMode != 1 && calibrationMode == 0)
            {

                // The leader is read only outside tutorial mode 1 and calibration.
                CardData leaderCard = GetCardDataByLeader();
                m_preGameData.SnapParameter(us, leaderCard.characterId);//ゲームデータのコピー


                m_leaderCard = leaderCard;


                var master = MasterStatus.GetInstance().GetCardMst(leaderCard.mstId);

                // When the card master is missing, a blank entry with SR rarity is used so that
                // later reads of m_leaderMasterData still find an object.
                if (master != null)
                {
                    m_leaderMasterData = master;
                }
                else
                {
                    m_leaderMasterData = new MasterData.CardMst();
                    m_leaderMasterData.rarity = (int)CardData.RARITY.SR;
                }
            }
            else
            {
                // An empty card gives the debug override below something to write characterId
                // into.
                m_leaderCard = new  CardData();

            }
            // In debug mode the leader is forced to the test character. m_leaderMasterData is
            // assigned only in the leader branch above, so in tutorial or calibration mode a
            // default entry is created here.
            if(m_isDebugMode)
            {
                if (m_leaderMasterData == null)
                {
                    m_leaderMasterData = new MasterData.CardMst();
                }
                m_leaderMasterData.character_mst_id = RhythmTestData.GetInstance().mainCharaId;
                m_leaderCard.characterId = RhythmTestData.GetInstance().mainCharaId;
            }


            m_personal = mgd;
            // Falls back to the dummy group so that the reads of mc_group_mst_id and series_mst_id
            // that follow have an entry.
            m_groupMaster = MasterStatus.GetInstance().GetPerformMusicalGroup(mgd.mm_groupID);
            if (m_groupMaster == null)
            {
                m_groupMaster = SelectorMusicalData.GetDummyData().m_mstGroup;
            }
            m_mcGroupMaster = MasterStatus.GetInstance().GetPerformMcGroupMst(m_groupMaster.mc_group_mst_id);

            // Both values start from the stored high score, because Reset has just zeroed
            // m_highScore.
            m_preHighScore =  m_highScore = mgd.md_highScore;

            if(us!=null && us.playerDecks != null)
            {
                var cardList = new List<CardData>();
                // Totals are computed against the song's attribute and the group's series, and the
                // selected friend is included.
                CalcDeckParameter(us, m_playDeckData, mgd.mm_attribute, m_groupMaster.series_mst_id);
            }
            else
            {
                // Without user deck data, performance comes from a config dummy value and
                // toughness is fixed at 1000.
                m_totalPerformance = ConfigData.GetInstance().m_dummyTotalPersonalPoint;
                m_totalToughness = 1000;
            }


            // Runs once per panel, 0..7, and fills the panel's score bonus and character level.
            for (int i = 0; i < m_panelAddPoint.Length; i++)
            {

                int lovelyLvNum = 0;
                var isMax = false;
                if (us != null && us.playerDecks != null)
                {
                    // Goes through the fixed panel-to-slot table, so panel i reads the deck card
                    // in the slot that table lists.
                    var card = GetCardDataByRhythmIndex(i);
                    if (card != null)
                    {
                        CharacterData chara = us.GetCharaData(card.characterId);

                        if (chara != null)
                        {
                            lovelyLvNum = chara.lovelyLvNum;
                            m_charaLevel[i] = lovelyLvNum;
                        }
                        else
                        {
                            m_charaLevel[i] = 0;
                        }

                        isMax = card.friendlyMax == card.friendlyNum;
                    }
                }
                else
                {
                    // Without user data, levels cycle 0, 1, 2 across the panels.
                    lovelyLvNum = i % 3;
                    isMax = i % 2 == 0;
                }

                // Levels 0 and 1 both become 0; any higher level is reduced by one.
                lovelyLvNum = lovelyLvNum <= 0 ? 0 : lovelyLvNum - 1;

                var PanelPointRatio = 3.0f / 1000.0f;
                var originValue = 270.0f;

                // Since sqrt(270)^(2 - L*0.003) equals 270^(1 - 0.0015*L), the bonus rises from
                // about 0 toward 270 as L grows. For example, L = 100 gives the exponent 1.7, and
                // 16.43^1.7 ≈ 116.5, so progress ≈ 153.5 and the panel bonus is 154.
                var progress = originValue - Mathf.Pow(Mathf.Sqrt(originValue), 2 - (lovelyLvNum * PanelPointRatio));
                m_panelAddPoint[i] = (int)Mathf.CeilToInt(progress);

            }
        
            // Life starts full at the toughness that was just computed.
            m_life = m_totalToughness;
            // The first combo border is the first reward target, so mm_comboBorderList must hold
            // at least one entry.
            m_nextRewardNoteIndex = m_personal.mm_comboBorderList[0];

            // The song's damage values are written negated into the shared config table
            // m_addToughness. PutHitResult reads that table as the life change per judgement, and
            // the write persists in the config singleton after this object.
            for (var i = 0; mgd.mm_damageList != null && i < mgd.mm_damageList.Length; i++)
            {
                ConfigData.GetInstance().m_addToughness[i] = -mgd.mm_damageList[i];
            }
        }

        /// <summary>
        /// Returns the base amount for the given reward type from the current score's clear type,
        /// plus any tension bonus whose effect matches the type. Unless isDefaultOnly is set, it
        /// also adds the extra rewards from GetEnableRewardList. Types outside the four cases start
        /// from 0.
        /// </summary>
        public int GetRewardPoint(AssetData.TYPE type, bool isDefaultOnly = false)
        {
            MusicalData.ClearType ct = scoreClearType;
            int res = 0;
            
            switch (type)
            {
                case AssetData.TYPE.EXP:
                    res = m_personal.mm_addExp;

                    if (m_personal.md_tensionBonusResult != null && m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.EXP_BONUS)
                    {
                        res += m_personal.md_tensionBonusResult.currentEffect.value;
                    }
                    break;
                case AssetData.TYPE.FRIENDLY:
                    // Friendship and love points depend on the clear type derived from m_score at
                    // the moment of the call.
                    res = m_personal.GetClearFriendPoint(ct);

                    if (m_personal.md_tensionBonusResult != null && m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.FRIENDLY_BONUS)
                    {
                        res += m_personal.md_tensionBonusResult.currentEffect.value;
                    }
                    break;
                case AssetData.TYPE.LOVELY:
                    res = m_personal.GetClearLovePoint(ct);

                    if (m_personal.md_tensionBonusResult != null && m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.LOVELY_BONUS)
                    {
                        res += m_personal.md_tensionBonusResult.currentEffect.value;
                    }
                    break;              
                case AssetData.TYPE.GACHA:
                    // The gacha base is the friend's gachaPoint, and it stays 0 when no friend was
                    // found.
                    if (m_friendData != null)
                    {
                        res = m_friendData.gachaPoint;
                    }
                    if (m_personal.md_tensionBonusResult != null && m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.GACHA_BONUS)
                    {
                        res += m_personal.md_tensionBonusResult.currentEffect.value;
                    }
                    break;
            }
            
            // With isDefaultOnly, only the base and tension amounts are returned, which leaves out
            // rank, combo, play-count, mc and event rewards.
            if (!isDefaultOnly)
            {
                //追加の報酬計算
                List<MusicalData.RewardData> optionRewardList = GetEnableRewardList(type);
                for (int i = 0; i < optionRewardList.Count; i++)
                {
                    res += optionRewardList[i].num;
                }
            }

            //ラブリー中止チェック
            CardData leader = GetCardDataByLeader();
            // Love points are zeroed whenever the leader is not a main character, and this applies
            // even to the optional rewards added above.
            if (type == AssetData.TYPE.LOVELY && leader != null && !leader.isMainCharacter)
            {
                res = 0;
            }
            return res;
        }

        /// <summary>
        /// Collects every earned reward entry of the given type. Nothing is collected unless
        /// m_isFinish is set.
        /// </summary>
        public List<MusicalData.RewardData> GetEnableRewardList(AssetData.TYPE type)
        {
            List<MusicalData.RewardData> rewardGetList = new List<MusicalData.RewardData>();

            if(m_isFinish)
            {//途中落ちの場合は無し

                
                //ランク報酬チェック
                var rewardRankList = rewardGetTypeList;
                // Only ranks newly reached in this play add their rank reward. mm_rankRewardList
                // is indexed in parallel with the four entries of rewardGetTypeList.
                for(int i = 0;i < rewardRankList.Length;i++)
                {
                    //新規ランクの場合に得られるようになるので新規とのみ纏める
                    if (rewardRankList[i] == RewardGetType.RT_NEW)
                    {
                        if (m_personal.mm_rankRewardList[i].type == type)
                        {
                            rewardGetList.Add(m_personal.mm_rankRewardList[i]);
                        }
                    }
                    
                }

                //コンボ報酬チェック
                for(int i = 0;i < m_getCombRewardList.Length;i++)
                {
                    // The flags are set by PutHitResult when a combo border is reached.
                    // mm_comboRewardList shares their index.
                    if(m_getCombRewardList[i])
                    {
                        if(m_personal.mm_comboRewardList[i].type == type)
                        {
                            rewardGetList.Add(m_personal.mm_comboRewardList[i]);
                        }
                    }
                }

                //Playリワード確認
                var playnumIndex = GetPlayNumRewardIndexByNow();
                // An index of -1 means no play-count reward matches this clear.
                if(0 <= playnumIndex && m_personal.mm_playNumRewardList[playnumIndex].type == type)
                {
                    rewardGetList.Add(m_personal.mm_playNumRewardList[playnumIndex]);
                    
                }

                //カレントクリア報酬判定
                if(m_isMcModeClear)
                {
                    // m_isMcModeClear is cleared by Reset and by PutHitResult whenever a note
                    // breaks the combo in mc mode.
                    if (m_personal.mm_mcReward.type == type)
                    {
                        rewardGetList.Add(m_personal.mm_mcReward);
                    }
                }


                //イベント報酬チェック
                if (EventDataAccessor.Common.isEventEnable)
                {
                    if (m_preGameData.m_nextPointReward != null)
                    {
                        // Walks every point-reward step from the snapshot's next index through the
                        // last released index, inclusive. Each asset in a step whose type matches
                        // becomes a new RewardData. If the start index is already past the end,
                        // nothing is added.
                        for (int index = m_preGameData.m_nextPointReward.index; index <= EventDataAccessor.Common.UserReleasePointRewardsLastIndex; index++)
                        {
                            var rewardDatas = EventDataAccessor.Common.GetPointRewardList()[index];
                            foreach (var reward in rewardDatas.rewardList)
                            {
                                if (reward.assetType == (int) type)
                                {
                                    MusicalData.RewardData rewardData = new MusicalData.RewardData();
                                    rewardData.mstId = reward.assetId;
                                    rewardData.type = type;
                                    rewardData.num = reward.assetNum;
                                    rewardGetList.Add(rewardData);
                                }
                            }
                        }
                    }

                }
            }

            return rewardGetList;
        }

        //結果画面で表示するもの(獲得済みの表示用)
        public RewardGetType[] rewardGetTypeList
        {
            // Labels the four clear ranks. Ranks below the stored clear rank are ALREADY, ranks
            // below the current score's clear type are NEW, and the rest are NOT. For example, a
            // stored rank of 1 and a score clear of 3 give ALREADY, NEW, NEW, NOT.
            get
            {
                int scoreClearMax = (int)scoreClearType;
                RewardGetType[] res = new RewardGetType[4];
                for (int i = 0; i < 4; i++)
                {
                    if (i < (int)m_personal.md_clearRank)
                    {
                        res[i] = RewardGetType.RT_ALREADY;

                    }
                    else if (i < scoreClearMax)
                    {
                        res[i] = RewardGetType.RT_NEW;
                    }
                    else
                    {
                        res[i] = RewardGetType.RT_NOT;
                    }
                }

                return res;
            }
        }

        //インデックス返却
        public int GetPlayNumRewardIndexByNow()
        {
            // Returns the first index whose play-count border equals the total clears plus one,
            // that is, the count this clear would reach. For example, 9 past clears match a border
            // of 10. It returns -1 when the list is null or nothing matches.
            if(m_personal.mm_playNumBorderList != null)
            {
                for(int i = 0;i < m_personal.mm_playNumBorderList.Length;i++)
                {
                    if (m_personal.mm_playNumBorderList[i] == m_personal.md_totalClearNum + 1)
                    {
                        return i;
                    }
                    
                }
            }
            return -1;
        }

        /// <summary>
        /// Perfect is tested before full, so a play that satisfies both reports ACHIEVED_PERFECT.
        /// Before the finish it always reports NO.
        /// </summary>
        public MusicalData.ComboStatus comboStatus
        {
            get
            {
                
                if(m_isFinish)
                {
                    if(isPerfectCombo)
                    {
                        return MusicalData.ComboStatus.ACHIEVED_PERFECT;
                        
                    }
                    else if(isFullCombo)
                    {
                        return MusicalData.ComboStatus.ACHIEVED_FULL;

                    }
                    else
                    {
                        return MusicalData.ComboStatus.NO_ACHIEVED;
                    }
                }
                return MusicalData.ComboStatus.NO;
            }
        }
        

        public MusicalData.ClearType scoreClearType
        {
            get
            {
                return MusicalGameUtill.Score2ClearType(m_personal, m_score);
            }
        }

        /// <summary>
        /// True only when the longest combo equals the note count exactly.
        /// </summary>
        public bool isFullCombo
        {
            get
            {
                return m_maxCombo == m_maxChipNum;
            }
        }
        /// <summary>
        /// True only when every note was judged BRAVO, counted by m_perfectNum.
        /// </summary>
        public bool isPerfectCombo
        {
            get
            {
                return m_perfectNum == m_maxChipNum;
            }
        }

        /// <summary>
        /// Sizes m_charaLevel and matches the eight entries of m_panelAddPoint and the panel
        /// tables.
        /// </summary>
        public readonly static int PanelNum = 8;


        /// <summary>
        /// SAFE, GREAT and BRAVO keep a combo alive; every other judgement, BOO included, does not.
        /// </summary>
        public static bool ChipResultState2ComboEnable(MusicalData.NoteResult r)
        {
            switch(r)
            {
                case MusicalData.NoteResult.SAFE:
                case MusicalData.NoteResult.GREAT:
                case MusicalData.NoteResult.BRAVO:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Clears the per-play counters and reward flags and refills life from the current
        /// m_totalToughness. It does not touch m_mcChipNum, m_nextRewardNoteIndex or
        /// m_preHighScore.
        /// </summary>
        public void Reset()
        {
            m_score = 0;
            m_maxCombo = m_combo = 0;
            m_life = m_totalToughness;
            m_chipRankNum = new int[6];
            m_getCombRewardList = new bool[MusicalData.MAX_COMBO_REWARD_NUM];

            m_highScore = 0;
            m_perfectNum = 0;
            m_retryNum = 0;
            m_isFinish =  false;
            m_isMcModeClear = false;
        
        }

        /// <summary>
        /// Delegates to DeckParameter, copies only its two totals and logs them.
        /// </summary>
        void CalcDeckParameter(UserStatus us, DeckData deck, CardData.ATTRIBUTE targetAttr, int _seriesId)
        {
            m_totalPerformance = 0;
            m_totalToughness = 0;

            DeckParameter param = new DeckParameter();
            param.CalcDeckParameter(us, deck, _seriesId, targetAttr,m_friendData);

            {
                m_totalPerformance = param.TotalPerformance;
                m_totalToughness = param.TotalToughness;
            }

            Dorbetor.Log.w("Toughness:"+ m_totalToughness);
            Dorbetor.Log.w("Performance:" + m_totalPerformance);
        }

        /// <summary>
        /// Every target term has to pass, so the terms combine as AND. An empty term list passes,
        /// and an unknown term type logs an error and fails.
        /// </summary>
        static bool IsEnableLeaderSkillEffect(CardData.LeaderSkill lSkill, CardData targetCard)
        {
            for (int i = 0; i < lSkill.targetTerms.Count; i++)
            {
                var type = lSkill.targetTerms[i].type;
                var value = lSkill.targetTerms[i].value;
                bool isEffect = false;
                switch (type)
                {
                    case SkillTargetType.STT_NONE:
                        isEffect = true;
                        break;
                    // value is a bitmask over attributes: bit 0 MUSIC, bit 1 DANCE, bit 2 STORY.
                    // Any other attribute leaves isEffect false.
                    case SkillTargetType.STT_01:
                        {
                            switch (targetCard.attribute)
                            {
                                case CardData.ATTRIBUTE.MUSIC:
                                    isEffect = ((value & (1)) != 0);
                                    break;
                                case CardData.ATTRIBUTE.DANCE:
                                    isEffect = ((value & (1 << 1)) != 0);
                                    break;
                                case CardData.ATTRIBUTE.STORY:
                                    isEffect = ((value & (1 << 2)) != 0);
                                    break;
                            }
                        }
                        break;
                    // A main character is matched by bit (characterId - 1), so characterId 3 needs
                    // value & 4. Any non-main character is matched by bit 7.
                    case SkillTargetType.STT_03:
                        isEffect = targetCard.isMainCharacter ? ((value & (1 << (targetCard.characterId - 1))) != 0) : ((value & (1 << 7)) != 0);
                        break;
                    // value is a bitmask over rarities: bits 0..3 for N, R, SR, UR.
                    case SkillTargetType.STT_04:
                        {
                            switch (targetCard.rarity)
                            {
                                case CardData.RARITY.N:
                                    isEffect = ((value & (1)) != 0);
                                    break;
                                case CardData.RARITY.R:
                                    isEffect = ((value & (1 << 1)) != 0);
                                    break;
                                case CardData.RARITY.SR:
                                    isEffect = ((value & (1 << 2)) != 0);
                                    break;
                                case CardData.RARITY.UR:
                                    isEffect = ((value & (1 << 3)) != 0);
                                    break;
                            }
                        }
                        break;
                    // Matches when the card's first skill type equals value. A card without an
                    // enabled skill always fails this term.
                    case SkillTargetType.STT_13:
                        if (targetCard.isSkillEnable)
                        {
                            isEffect = (int)targetCard.skill[0].type == value;
                        }
                        break;
                    // Matches when the card's series equals value. Cards with series 0 always
                    // fail.
                    case SkillTargetType.STT_14:
                        if (targetCard.seriesMstId != 0)
                        {
                            isEffect = targetCard.seriesMstId == value;
                        }
                        break;
                    default:
                        Dorbetor.Log.e("未実装なリーダースキルです");
                        break;

                }
                if (!isEffect)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Computes a deck's total performance and toughness and keeps a breakdown of base, series,
        /// attribute and leader-skill parts. The friend's share is tracked separately so that the
        /// ExceptFriend properties can subtract it.
        /// </summary>
        public class DeckParameter
        {
            int m_totalPerformance;
            int m_totalToughness;

            int m_basePerformance;
            int m_baseToughness;

            //フレンドを含まない値(ハイスコアに使用する)
            int m_friendBasePerformance;
            int m_friendBaseToughness;

            int m_seriesBonusPerformance;
            int m_friendSeriesBonusPerformance;
            int m_attributeBonusPerformance;

            int m_leaderSkillPerformance;
            int m_leaderSkillToughness;
            int m_friendLeaderSkillPerformance;
            int m_friendLeaderSkillToughness;

            public DeckParameter()
            {

            }

            public int TotalPerformance { get { return m_totalPerformance; } }
            public int TotalToughness { get { return m_totalToughness; } }
            public int BasePerformance { get { return m_basePerformance; } }
            public int BaseToughness { get { return m_baseToughness; } }
            public int FriendBasePerformance { get { return m_friendBasePerformance; } }
            public int FriendBaseToughness { get { return m_friendBaseToughness; } }

            public int BasePerformanceExceptFriend { get { return m_basePerformance - m_friendBasePerformance; } }
            public int BaseToughnessExceptFriend { get { return m_baseToughness - m_friendBaseToughness; } }

            public int SeriesBonusPerformance { get { return m_seriesBonusPerformance; } }
            public int FriendSeriesBonusPerformance { get { return m_friendSeriesBonusPerformance; } }

            public int SeriesBonusPerformanceExceptFriend { get { return m_seriesBonusPerformance - m_friendSeriesBonusPerformance; } }

            /// <summary>
            /// Every call starts from zero. Per-card values come first: base stats, series bonus,
            /// single-target leader skills and attribute bonus. The deck-wide leader skills are
            /// applied afterwards to the summed totals.
            /// </summary>
            public void CalcDeckParameter(UserStatus us, DeckData deck, int musicalSeriesID = 0, CardData.ATTRIBUTE targetAttr = CardData.ATTRIBUTE.NO,PlayerData.Friend friendData = null)
            {
                m_totalPerformance = 0;
                m_totalToughness = 0;

                m_basePerformance = 0;
                m_baseToughness = 0;
                m_seriesBonusPerformance = 0;
                m_attributeBonusPerformance = 0;
                m_leaderSkillPerformance = 0;
                m_leaderSkillToughness = 0;

                m_friendBasePerformance = 0;
                m_friendBaseToughness = 0;
                m_friendSeriesBonusPerformance = 0;

                m_friendLeaderSkillPerformance = 0;
                m_friendLeaderSkillToughness = 0;

                // Without a leader card, both totals are set to 1 and no breakdown is computed.
                if (deck == null || deck.leaderDeckDetail == null || deck.leaderDeckDetail.cardData == null)
                {
                    m_totalPerformance = 1;
                    m_totalToughness = 1;

                    return;
                }

                // The deck leader's skills come first. palyDeckLeaderSkillCount marks where the
                // friend leader's skills begin, which decides whether each gain is credited to the
                // deck or to the friend.
                var leaderSkillList = new List<CardData.LeaderSkill>();
                if (deck.leaderDeckDetail.cardData.leaderSkill != null)
                {
                    leaderSkillList = new List<CardData.LeaderSkill>(deck.leaderDeckDetail.cardData.leaderSkill);
                }

                int palyDeckLeaderSkillCount = leaderSkillList.Count;


                // Friend leader skills are added only when friendData.friend is true. The friend's
                // card itself is still counted below whenever friendData is non-null.
                if (friendData != null && friendData.friend && friendData.leaderCardData.leaderSkill != null)
                {
                    leaderSkillList.AddRange(friendData.leaderCardData.leaderSkill);
                }
                

                // The extra final iteration stands for the friend's leader card. It is skipped
                // when there is no friend or when a deck card cannot be resolved.
                for (int i = 0; i < deck.cardList.Count + 1; i++)
                {
                   
                    var isFriendCard = i >= deck.cardList.Count;
                    
                   
                    CardData cardData = null;
                    if (!isFriendCard)
                    {
                        cardData = us.GetCardData(deck.cardList[i].cardDataId);
                    }
                    else if (friendData != null)
                    {
                        cardData	= friendData.leaderCardData;
                    }

                    if (cardData == null)
                    {
                        continue;
                    }

                    int ccPerformance = cardData.performance;
                    int ccToughness = cardData.toughness;
                    m_basePerformance += cardData.performance;
                    m_baseToughness += cardData.toughness;

                    if(isFriendCard)
                    {
                        m_friendBasePerformance += cardData.performance;
                        m_friendBaseToughness += cardData.toughness;
                    }

                    // Base performance plus any series bonus. Percentage leader skills and the
                    // attribute bonus are computed from this value, not from the running
                    // ccPerformance, so they do not compound.
                    int musicalBasePerformance = cardData.performance;



                    var masCard = MasterStatus.GetInstance().GetCardMst(cardData.mstId);
                    if (masCard != null && 0 != masCard.series_mst_id)
                    {

                        if (masCard.series_mst_id == musicalSeriesID)
                        {

                            // The series bonus is looked up by the card's rarity and awake state,
                            // and only applies when the card's series equals the song's nonzero
                            // series.
                            var seriesBonus = MasterStatus.GetInstance().GetPerformSeriesBonusMst((int)cardData.rarity, cardData.awake);
                            if (seriesBonus != null)
                            {
                                ccPerformance += seriesBonus.bonus;
                                m_seriesBonusPerformance += seriesBonus.bonus;
                                if (isFriendCard)
                                {
                                    m_friendSeriesBonusPerformance += seriesBonus.bonus;
                                }
                                musicalBasePerformance += seriesBonus.bonus;
                            }

                        }

                    }

                    for (int j = 0; j < leaderSkillList.Count; j++)
                    {
                        var lskill = leaderSkillList[j];
                        if (IsEnableLeaderSkillEffect(lskill, cardData))//属性等の条件クリア
                        {
                            //加算式
                            int changeToughness = 0;
                            int changePerformance = 0;

                            // Percentage skills truncate after the multiply. For example, a
                            // performance of 1000 plus a series bonus of 200 with a 10 skill gives
                            // (1200*10)/100 = 120. Toughness percentages use the card's raw
                            // toughness.
                            switch (lskill.type)
                            {
                                case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_SINGLE:
                                    changeToughness = (int)(cardData.toughness * lskill.value) / 100;
                                    break;
                                case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_SINGLE:
                                    changeToughness = (int)lskill.value;
                                    break;
                                case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_SINGLE:
                                    changePerformance = (int)(musicalBasePerformance * lskill.value) / 100;
                                    break;
                                case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_SINGLE:
                                    changePerformance = (int)lskill.value;
                                    break;
                            }

                            ccToughness += changeToughness;
                            ccPerformance += changePerformance;

                            if (j < palyDeckLeaderSkillCount)
                            {
                                m_leaderSkillToughness += changeToughness;
                                m_leaderSkillPerformance += changePerformance;
                            }
                            else
                            {
                                m_friendLeaderSkillToughness += changeToughness;
                                m_friendLeaderSkillPerformance += changePerformance;
                            }
                        }
                    }

                    // A card matching the song's attribute gains half of its series-adjusted
                    // performance, so 1200 adds 600.
                    if (cardData.attribute == targetAttr)
                    {
                        int attrPerf = musicalBasePerformance * 50 / 100;

                        ccPerformance += attrPerf;
                        m_attributeBonusPerformance += attrPerf;
                    }

                    m_totalPerformance += ccPerformance;
                    m_totalToughness += ccToughness;


                }

                //全体効果
                for (int i = 0; i < leaderSkillList.Count; i++)
                {

                    // The ALL skills apply in list order to the running totals, so later
                    // percentages include earlier gains. For example, two 10% skills on 10000 add
                    // 1000 and then 1100. SINGLE types fall through and add 0 here.
                    var item = leaderSkillList[i];
                    int changeToughness = 0;
                    int changePerformance = 0;
                    switch (item.type)
                    {
                        case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_ALL:
                            changeToughness = (int)(m_totalToughness * item.value) / 100;
                            break;
                        case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_ALL:
                            changeToughness = (int)item.value;
                            break;
                        case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_ALL:
                            changePerformance = (int)(m_totalPerformance * item.value) / 100;
                            break;
                        case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_ALL:
                            changePerformance = (int)item.value;
                            break;
                    }
                    m_totalToughness += changeToughness;
                    m_totalPerformance += changePerformance;

                    // Gains are credited to the deck leader or the friend by the same index split
                    // used above.
                    if (i < palyDeckLeaderSkillCount)
                    {
                        m_leaderSkillToughness += changeToughness;
                        m_leaderSkillPerformance += changePerformance;
                    }
                    else
                    {
                        m_friendLeaderSkillToughness += changeToughness;
                        m_friendLeaderSkillPerformance += changePerformance;
                    }
                }
            }
        }


        //チップが消滅するたびにその結果を引数としてどの演出になるか返す

     
        public PutHitTriggerResult PutHitResult(RhythmChipData rcd, MusicalData.NoteResult rank, RhythmController.PlaySkillResult psr, bool isMcMode)
        {
            // Scores a single judged note. It chooses the effective judgement, updates the combo,
            // computes score and life deltas, applies them, and claims any combo rewards reached;
            // the returned flags drive presentation. Raw score starts at ten times the deck
            // performance.
            PutHitTriggerResult hitTriggerResult = new PutHitTriggerResult();
            int addScore = m_totalPerformance*10;
            int addLife = 0;

            var cfg = ConfigData.GetInstance();

            MusicalData.NoteResult targetNote = rank;

            // For a hold note, the effective judgement becomes the hold result whenever that enum
            // value is below the press result.
            if (rcd.m_holdTime != 0)
            {
                if (rcd.m_holdNoteResult < rank)
                {
                    if (rcd.m_holdNoteResult == MusicalData.NoteResult.BOO)
                    {
                        targetNote = MusicalData.NoteResult.BOO;
                    }
                    else
                    {
                        targetNote = rcd.m_holdNoteResult;
                    }
                }
            }

            if (targetNote == MusicalData.NoteResult.BRAVO)
            {
                m_perfectNum++;
            }


            // The branches are checked in order. Tutorial and calibration reset the combo. A
            // combo-keeping judgement equal to the skill's comboOutResult also resets it. Any
            // other combo-keeping judgement extends it.
            if (m_tutorialMode == 1 || m_calibrationMode != 0)
            {
                m_combo = 0;
            }
            else if (ChipResultState2ComboEnable(targetNote) && psr.comboOutResult == targetNote)
            {
                //減算スキル
                m_combo = 0;

            }
            else if (ChipResultState2ComboEnable(targetNote))
            {
                //加算
                m_combo++;
            }
            else if (psr.isComboConnect(rank))
            {
                // A judgement that would break the combo can still extend it when the skill result
                // connects it. Note that this test uses the raw rank, not the hold-adjusted one.
                hitTriggerResult.isComboEffect = true;

                m_combo++;
            }
            else
            {
                m_combo = 0;
            }

            // Life deltas and timing ratios are indexed by judgement. A hold note sums the entries
            // for both its press and hold results before the hold ratio is applied.
            var baseAdd = cfg.m_addToughness;
            if (rcd.m_holdTime > 0)
            {
                addLife = baseAdd[(int)rank] + baseAdd[(int)rcd.m_holdNoteResult];

                addScore = (addScore * (cfg.m_timingRatio[(int)rank] + cfg.m_timingRatio[(int)rcd.m_holdNoteResult])) / 100;
                addScore = addScore * cfg.m_holdRatio / 100;
            }
            else
            {
                addLife = baseAdd[(int)rank];
                addScore = (addScore * cfg.m_timingRatio[(int)rank]) / 100;
            }

            //同時チップ
            if (rcd.m_isSync)
            {
                addScore = addScore * cfg.m_syncRatio / 100;
            }

            // The combo ratio uses the combo as already updated by this note. For example,
            // performance 5000 gives 50000; a timing ratio of 100 keeps 50000, a combo ratio of
            // 110 makes 55000, a score ratio of 100 keeps it, and the final /100 leaves 550.
            addScore = addScore * cfg.ComboNum2Ratio(m_combo) / 100;
            addScore = addScore * psr.scoreRatio / 100;

            //計算上の調整
            addScore = addScore / 100;

            // Damage is scaled by the skill's damage ratio and capped at 0, so a ratio cannot turn
            // damage into healing. Damage is dropped entirely in mc mode.
            if (addLife < 0)
            {
                //ダメージスキル
                addLife = Mathf.Min((addLife * psr.damageRatio / 100), 0);

                if (isMcMode)
                {
                    //ソロ中はライフダメージを与えない
                    addLife = 0;
                }
            }

            // Tutorial mode 1 and calibration never change life, whether by damage or by gain.
            if (m_tutorialMode == 1 || m_calibrationMode != 0)
            {
                addLife = 0;
            }
            // In mc mode, a note that leaves the combo at 0 clears the mc-clear flag. Any other
            // note earns 10% more score and counts toward m_mcMaxChipNum, and the present is
            // flagged only on the call where the count becomes equal to it.
            if(isMcMode)
            {
                if(m_combo == 0)
                {
                    m_isMcModeClear = false;
                }
                else
                {
                    addScore = addScore * 110 / 100;
                    m_mcChipNum++;
                    hitTriggerResult.isScoreEffect = true;
                    if (m_mcChipNum == m_mcMaxChipNum)
                    {
                        hitTriggerResult.getMcPresent = true;
                    }
                }
                
            }
            
            // The panel bonus is added after every ratio, so it stays flat per note.
            if (targetNote != MusicalData.NoteResult.BOO)
            {
                addScore += m_panelAddPoint[rcd.m_panelIndex];
            }

            // Tutorial mode 1 overrides everything computed above with 100 for SAFE, GREAT or
            // BRAVO and 0 otherwise.
            if (m_tutorialMode == 1)
            {
                addScore = 0;
                switch (targetNote)
                {
                    case MusicalData.NoteResult.SAFE:
                    case MusicalData.NoteResult.GREAT:
                    case MusicalData.NoteResult.BRAVO:
                        addScore = 100;
                        break;
                }
            }

            AddScore(addScore);
            AddLife(addLife);
            // Reports the panel's bonus to the caller only outside tutorial 1 and calibration.
            if (m_panelAddPoint[rcd.m_panelIndex] > 0 && m_tutorialMode != 1 && m_calibrationMode == 0)
            {
                hitTriggerResult.panelRatioPoint = m_panelAddPoint[rcd.m_panelIndex];
            }

            // The effective judgement is counted, not the raw press result.
            m_chipRankNum[(int)targetNote]++;
            if (m_maxCombo < m_combo)
            {
                m_maxCombo = m_combo;
            }
            // Every unclaimed border that the combo has reached is claimed in the same call. When
            // several are claimed at once, getComboPresentIndex keeps the last one and
            // m_nextRewardNoteIndex points past it.
            for (int i = 0; i < m_personal.mm_comboBorderList.Length; i++)
            {
                if (!m_getCombRewardList[i] && m_combo >= m_personal.mm_comboBorderList[i])
                {
                    hitTriggerResult.getComboPresentIndex = i;

                    m_getCombRewardList[i] = true;
                    if (i + 1 < m_personal.mm_comboBorderList.Length)
                    {
                        m_nextRewardNoteIndex = m_personal.mm_comboBorderList[i + 1];
                    }
                    else
                    {
                        m_nextRewardNoteIndex = 0;
                    }
                }
            }
            return hitTriggerResult;
        }


        /// <summary>
        /// Flags returned by PutHitResult. getComboPresentIndex stays -1 when no combo reward was
        /// claimed by that note.
        /// </summary>
        public class PutHitTriggerResult
        {
            /// <summary>パネルタップ by score ratio</summary>
            public int panelRatioPoint;
            /// <summary>gain soloSong</summary>
            public bool getMcPresent;
            /// <summary>gainCombo message</summary>
            public int getComboPresentIndex = -1;
            public bool isComboEffect;
            public bool isScoreEffect;
            public bool isLifeEffect;
            public bool isLoveEffect;
        }

        /// <summary>
        /// Clamps the result into 0..m_totalToughness, with the floor raised to 1 in tutorial mode
        /// 2. For example, life 100 with a gain of -300 ends at 0, or at 1 in that mode.
        /// </summary>
        public void AddLife(int gainLife)
        {
            m_life = Mathf.Clamp(m_life + gainLife, m_tutorialMode != 2 ? 0 : 1, m_totalToughness);
        }
        /// <summary>
        /// No upper or lower bound is applied.
        /// </summary>
        public void AddScore(int gainScore)
        {
            m_score = m_score + gainScore;
        }

        
        /// <summary>
        /// True only for a main-character leader of UR or SR rarity.
        /// </summary>
        public bool isSpecialMcEffect
        {
            get
            {
                CardData leader = GetCardDataByLeader();
                if(leader != null && leader.isMainCharacter)
                {
                    return leader.rarity == CardData.RARITY.UR || leader.rarity == CardData.RARITY.SR;
                }
                return false;
            }
        }
        
        /// <summary>
        /// Maps panel index 0..7 through a fixed table to a deck slot number and returns that
        /// slot's card. rindex has to lie in 0..7.
        /// </summary>
        public CardData GetCardDataByRhythmIndex(int rindex)
        {
            int[] index2panel = { 4, 2, 1, 3, 7, 5, 1, 6 };
        
            return m_playDeckData.cardList.Find(item => item.index == index2panel[rindex]).cardData;

        }

        /// <summary>
        /// Reads the leader slot of the deck chosen in the constructor.
        /// </summary>
        public CardData GetCardDataByLeader()
        {
            return m_playDeckData.leaderDeckDetail.cardData;
        }

        //イベント関係
        public bool IsScoreBattlePlay
        {
            get
            {
                return m_personal.mm_type == MusicalData.Type.EVENT && EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE;
            }
        }

        /// <summary>
        /// Bit 0 is set when m_spFlag_isDisableScoreBattle is true; no other bits are used.
        /// </summary>
        public int specialFlag
        {
            get
            {
                int flag = 0;
                if(m_spFlag_isDisableScoreBattle)
                {
                    flag |= (1 << 0);
                }
                return flag;
            }
        }

        // ボイス
        public int GetSoloVoideID()
        {
            // Debug mode or a missing mc group returns the test voice id. Otherwise the main voice
            // is returned when the leader's mc group matches the song group's, and the sub voice
            // when it does not.
            if (m_isDebugMode || m_mcGroupMaster == null)
            {
                return RhythmTestData.GetInstance().soloVoiceId;
            }
            bool isSeries = m_leaderMasterData != null && m_leaderMasterData.mc_group_mst_id != 0 && m_groupMaster.mc_group_mst_id == m_leaderMasterData.mc_group_mst_id;

            return !isSeries ? m_mcGroupMaster.mc_voice_sub_id : m_mcGroupMaster.mc_voice_id;
        }

        //リーダースキル発動時
        public int GetSpecialSkillVoideID(int _index)
        {
            //デバッグだったらとりあえずボイス設定のIDにしておく
            if (m_isDebugMode || m_mcGroupMaster == null)
            {
                return RhythmTestData.GetInstance().soloVoiceId;
            }

            // The card at _index in cardDataList decides the voice. It counts as the song's series
            // when its series is nonzero and its mc group matches the song group's.
            var masCard = MasterStatus.GetInstance().GetCardMst(m_playDeckData.cardDataList[_index].mstId);

            //同じシリーズだったら、該当シリーズボイス
            bool isSeries = false;
            if (m_leaderMasterData != null && masCard != null && masCard.series_mst_id != 0 && m_groupMaster.mc_group_mst_id == masCard.mc_group_mst_id)
            {
                isSeries = true;
            }
            return !isSeries ? m_mcGroupMaster.mc_voice_sub_id : m_mcGroupMaster.mc_voice_id;
        }

        //リーダースキル発動時（シリーズ関連スキルの場合ID返す）
        public int GetSpecialSkillSeriesID()
        {
            // Outside debug mode, and whenever an mc group exists, this always returns the group's
            // main voice id.
            if (m_isDebugMode || m_mcGroupMaster == null)
            {
                return RhythmTestData.GetInstance().soloVoiceId;
            }

            return m_mcGroupMaster.mc_voice_id;
        }

        /// <summary>
        /// _index indexes cardDataList directly, not the panel table.
        /// </summary>
        public int GetCharacterID(int _index)
        {
            return m_playDeckData.cardDataList[_index].characterId;
        }

        /// <summary>
        /// A card counts as awake only when awake equals 1.
        /// </summary>
        public bool isAwakeCharacter(int _index)
        {
            return m_playDeckData.cardDataList[_index].awake == 1;
        }

        /// <summary>
        /// Uses the same panel-to-slot table as GetCardDataByRhythmIndex, shifted to a zero-based
        /// slot. For example, panel 0 gives 3.
        /// </summary>
        public int GetDeckIndex(int _index)
        {
            int[] index2panel = { 4, 2, 1, 3, 7, 5, 1, 6 };

            return index2panel[_index] - 1;
        }
    }
}
