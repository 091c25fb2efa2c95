/*
 * Keeps rhythm-game selections and settings as public fields on one shared Singleton instance, so
 * other code reads and writes them directly. Two helpers derive values. ExclusionGroupIdList turns
 * main-quest clear rewards into a list of musical group ids. RhythmTutorialType2TutorialMainID
 * maps a tutorial number to a TutorialMainID.
 */
namespace Rhythm
{
    using System;
    using System.Collections.Generic;

    public class RhythmRamData : Singleton<RhythmRamData>
    {
        /// <summary>
        /// Starts true; the other fields keep their type's default until something sets them.
        /// </summary>
        public bool isMainDeckSetting = true;
        public List<MusicalGameData> openMusicalDataList = new List<MusicalGameData>();
        public int playMusicalId;
        public int selectDeckIndex;
        public ulong selectFriendId;
        public bool useTensionPoint;
        public bool useEventItem;
        public long saveOffset;
        public bool isMusicalListUpdateSkip;
        public int selectFriendSortIndex;
        public int tutorialType;
        /// <summary>tutorialType values read by SelMusicalManager (2 from TitleController/MenuCommonDisp, 3 = main 009, 4 = review of tutorial 1 in RhythmController).</summary>
        public enum TutorialType { BOW = 2, BOW_PRACTICE = 3, BOW_REVIEW = 4 }
        public int calibrationType;
        public List<PlayerData.MainQuestInfo> m_mainQuestClearInfoList;

        /// <summary>
        /// This needs at least one entry; an empty list counts as having no clear info.
        /// </summary>
        public bool hasMainQuestClearInfo
        {
            get
            {
                return ((this.m_mainQuestClearInfoList != null) && (this.m_mainQuestClearInfoList.Count > 0));
            }
        }

        /// <summary>
        /// Built anew on each read. Only entries whose reward type is UNLOCK_PERFORM_PUBLICLY
        /// count: their rewardItemID is looked up as a PerformMst, and that master's group id is
        /// added once. Null entries and ids with no master row are skipped. Example: two such
        /// rewards whose masters share group 5 give {5}. With no clear info the result is an empty
        /// list.
        /// </summary>
        public List<int> ExclusionGroupIdList
        {
            get
            {
                List<int> list = new List<int>();
                if (this.hasMainQuestClearInfo)
                {
                    foreach (PlayerData.MainQuestInfo info in this.m_mainQuestClearInfoList)
                    {
                        if ((info != null) && (info.rewardType == PlayerData.MainQuestInfo.RewardType.UNLOCK_PERFORM_PUBLICLY))
                        {
                            MasterData.PerformMst mst = Singleton<MasterStatus>.GetInstance().GetPerformMst(info.rewardItemID);
                            if ((mst != null) && (list.IndexOf(mst.perform_publicly_musical_group_mst_id) == -1))
                            {
                                list.Add(mst.perform_publicly_musical_group_mst_id);
                            }
                        }
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Maps 1, 2 and 3 to MAIN002, MAIN006 and MAIN009; any other value, including 0 and 4,
        /// gives NONE.
        /// </summary>
        public static PlayerData.TutorialMainID RhythmTutorialType2TutorialMainID(int _tutorialType)
        {
            switch (_tutorialType)
            {
                case 1:
                    return PlayerData.TutorialMainID.MAIN002;

                case 2:
                    return PlayerData.TutorialMainID.MAIN006;

                case 3:
                    return PlayerData.TutorialMainID.MAIN009;
            }
            return PlayerData.TutorialMainID.NONE;
        }
    }
}
