/*
 * Holds story-list data grouped by chapter and by character, and builds script asset names from a
 * story type and an id. The two GetScriptFileName overloads map each story type to a two-letter
 * prefix. The int overload also zero-pads the id to a width fixed per type, while the string
 * overload appends the id as given. Nested classes carry the episode, chapter, character and
 * event-story fields.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class DramaData
{
    public List<DramaData.ChapterData> MainDrama;
    public List<DramaData.ChapterData> EventDrama;
    public List<DramaData.CharaList> MainCharaDrama;
    public DramaData.CharaList OtherCharaDrama;

    public DramaData()
    {
    }

    /// <summary>
    /// Example: MAIN with 12 gives "md_0012", and EVENT with 12 gives "ed_00000012". The format
    /// only pads and never truncates, so MAIN with 12345 gives "md_12345". NONE, MAX and any
    /// unlisted value return null, so callers must check the result.
    /// </summary>
    public static string GetScriptFileName(DramaData.STORY_TYPE _type, int _id)
    {
        switch (_type)
        {
            case DramaData.STORY_TYPE.MAIN:
                return "md_" + _id.ToString("0000");
            case DramaData.STORY_TYPE.MEMBER:
                return "sd_" + _id.ToString("000000");
            case DramaData.STORY_TYPE.EVENT:
                return "ed_" + _id.ToString("00000000");
            case DramaData.STORY_TYPE.LOVELY:
                return "ld_" + _id.ToString("00000");
            case DramaData.STORY_TYPE.NEWBIE:
                return "gd_" + _id.ToString("00000");
            case DramaData.STORY_TYPE.BACKSTAGE:
                return "pd_" + _id.ToString("000000000");
            case DramaData.STORY_TYPE.COMMERCIAL:
                return "cm_" + _id.ToString("000000");
            default:
                return null;
        }
    }

    /// <summary>
    /// No padding is applied here, so the string must already have the width the int overload would
    /// produce. A null _id yields only the prefix, since string concatenation treats null as empty.
    /// </summary>
    public static string GetScriptFileName(DramaData.STORY_TYPE _type, string _id)
    {
        switch (_type)
        {
            case DramaData.STORY_TYPE.MAIN:
                return "md_" + _id;
            case DramaData.STORY_TYPE.MEMBER:
                return "sd_" + _id;
            case DramaData.STORY_TYPE.EVENT:
                return "ed_" + _id;
            case DramaData.STORY_TYPE.LOVELY:
                return "ld_" + _id;
            case DramaData.STORY_TYPE.NEWBIE:
                return "gd_" + _id;
            case DramaData.STORY_TYPE.BACKSTAGE:
                return "pd_" + _id;
            case DramaData.STORY_TYPE.COMMERCIAL:
                return "cm_" + _id;
            default:
                return null;
        }
    }

    /// <summary>
    /// The returned object's lists and OtherCharaDrama are all left null, not empty.
    /// </summary>
    public static DramaData getTestData()
    {
        DramaData data = new DramaData();
        return data;
    }

    /// <summary>
    /// MAX has no file prefix, and COMMERCIAL is 200, outside the range up to MAX, so a loop
    /// bounded by MAX never reaches it.
    /// </summary>
    public enum STORY_TYPE
    {
        NONE = 0,
        MAIN = 1,
        MEMBER = 2,
        EVENT = 3,
        LOVELY = 4,
        NEWBIE = 5,
        BACKSTAGE = 6,
        MAX = 7,
        COMMERCIAL = 200,
    }

    public class EpisodeData
    {
        public int readCount;
        public int id;
        public int cardId;
        public string title;
        public string subtitle;
        public string image;
        public int override_story_type;

        /// <summary>
        /// True once readCount is positive; zero or a negative count reads as unread.
        /// </summary>
        public bool alRead
        {
            get { return readCount > 0; }
        }

        /// <summary>
        /// Example: cardId 305 gives "card_s_305". Unlike script names, the id is not padded.
        /// </summary>
        public string cardIconS
        {
            get { return "card_s_" + cardId.ToString(); }
        }

        public string cardCutin
        {
            get { return "card_c_" + cardId.ToString(); }
        }
    }

    public class ChapterData
    {
        public int number;
        public string text;
        public string image;
        public List<DramaData.EpisodeData> Episode;
    }

    public class CharaList
    {
        public List<DramaData.EpisodeData> MainEpisode;
        public List<DramaData.EpisodeData> SubEpisode;
        public List<DramaData.EpisodeData> ExtEpisode;
    }

    public class EventStory
    {
        public List<DramaData.EventStory.Contents> contents;
        public List<AssetData.Asset> completeReward;
        public bool completeFlg;

        public class Contents
        {
            public string name;
            public int contentsId;
            public string termsText;
            public List<AssetData.Asset> assets;
            public bool rewardSendFlg;
            public bool clearFlg;
            public bool newFlg;
        }
    }

    public class CommercialStory
    {
        public int id;
    }
}
