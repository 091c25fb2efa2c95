/*
 * Static helpers for the song screens. IsEnableByTime decides whether a song is playable now and
 * builds its remaining-time label. The other helpers map difficulty, segment, attribute, skill and
 * tension-bonus enums to display names, colours and sprite names. Score2ClearType turns a score
 * into a clear rank using a song's border list.
 */
using static MasterData;
using UnityEngine;

public class MusicalGameUtill
{
    /// <summary>
    /// One year in seconds; when the remaining time is at least this long, no time label is shown.
    /// </summary>
    public static readonly int DispLimitTimeBorder = 3600 * 24 * 365;

    public static bool IsEnableByTime( MasterData.PerformMst performMst, ref string limitString )
    {
        // With no host and no master entry, the song counts as open and limitString is left
        // unchanged.
        if( MonoSingleton<RequestManager>.GetInstance().isNoHost && performMst == null ){
            return true;
        }
        // Every time value below is in Unix seconds.
        int now = Singleton<UserStatus>.GetInstance().playerBasic.now();

        int sTime = Utility.DateTime2UnixTime( performMst.start_date_utc );
        int eTime = Utility.DateTime2UnixTime( performMst.end_date_utc );
        // term is when the song next closes. It starts at the end date and may be pulled earlier
        // by a weekday or hour window.
        int term = eTime;

        // Outside the start-to-end window the song is closed.
        if( sTime > now || now > eTime ){
            limitString = "期間終了";
            return false;
        }

        if (performMst.origin_terms_type == (int)MasterBase.Terms.Type.TIME_ZONE_WEEK_DAYS)   // 曜日指定は日付変わるで公演終了
        {
            System.DateTime masterNow = MasterBase.ActiveTime.UtcTime2MasterTime( Utility.UnixTime2DateTime(now) ); // 現在時刻をマスター時刻に変換
            if( ! MasterBase.Terms.IsEnableByTermsWeek( masterNow.DayOfWeek, performMst.origin_terms_value ) )
            {
                limitString = "期間終了";
                return false;
            }
            else
            {
                // Scans up to six days ahead for the first disabled weekday and moves term to the
                // master-time midnight that starts that day. If no disabled day is found, term
                // stays at the end date.
                for( int i = 1; i < 7; i++ )
                {
                    System.DayOfWeek nextDate = (System.DayOfWeek)( (int)masterNow.DayOfWeek + (int)i );
                    if (!MasterBase.Terms.IsEnableByTermsWeek(nextDate, performMst.origin_terms_value))
                    {
                        System.DateTime resetDate = masterNow.AddDays( i );
                        // Truncates to midnight so the close time falls on the master-time day
                        // boundary.
                        resetDate = new System.DateTime( resetDate.Year, resetDate.Month, resetDate.Day );
                        term = Utility.DateTime2UnixTime( MasterBase.ActiveTime.MasterTime2UtcTime( resetDate ) );
                        break;
                    }
                }
            }
        }
        else if (performMst.origin_terms_type == (int)MasterBase.Terms.Type.TIME_ZONE_24_HOURS)   // 時間指定は時間が変わるで公演終了
        {
            System.DateTime masterNow = MasterBase.ActiveTime.UtcTime2MasterTime(Utility.UnixTime2DateTime(now)); // 現在時刻をマスター時刻に変換
            if (!MasterBase.Terms.IsEnableByTermsHour(masterNow.Hour, performMst.origin_terms_value))
            {
                limitString = "期間終了";
                return false;
            }
            else
            {
                // Same scan by hour over the next 23 hours, moving term to the start of the first
                // disabled hour.
                for (int i = 1; i < 24; i++)
                {
                    int nextHour = masterNow.Hour + (int)i;
                    if (!MasterBase.Terms.IsEnableByTermsHour(nextHour, performMst.origin_terms_value))
                    {
                        System.DateTime resetDate = masterNow.AddHours(i);
                        resetDate = new System.DateTime(resetDate.Year, resetDate.Month, resetDate.Day,resetDate.Hour,0,0);
                        term = Utility.DateTime2UnixTime(MasterBase.ActiveTime.MasterTime2UtcTime( resetDate));
                        break;
                    }
                }
            }
        }

        // Seconds left until the earlier of term and the end date. For example, a window closing
        // in 2 hours with an end date 3 days away gives 7200.
        int dispSecond = term < eTime ? term : eTime;
        dispSecond -= now;
        // Under a year, the label shows the time left prefixed with あと, or becomes 期間終了 when the
        // formatter returns 0秒. A year or more leaves the label empty.
        if( DispLimitTimeBorder > dispSecond )
        {
            limitString = Utility.MakeLimitTimeString( dispSecond );
            if (limitString == "0秒")
            {
                limitString = "期間終了";
            }
            else
            {
                limitString = "あと" + limitString;
            }
        }
        else
        {
            limitString = string.Empty;
        }

        // Reaching here means playable, even if the label reads 期間終了 because under a second
        // remains.
        return true;
    }

    /// <summary>
    /// NO and MAX give an empty string.
    /// </summary>
    public static string Segment2Name( MusicalData.Segment s )
    {
        switch (s)
        {
            case MusicalData.Segment.PART_A: return "Part A";
            case MusicalData.Segment.PART_B: return "Part B";
            case MusicalData.Segment.PART_C: return "Part C";
            case MusicalData.Segment.FULL: return "Full";
        }
        return string.Empty;
    }

    public static void SetupUILabelByRank(UILabel ul, MusicalData.Rank r)
    {
        ul.text = Rank2Name(r);
        ul.color = Rank2Color(r);
    }
    public static string Rank2Name(MusicalData.Rank r)
    {
        switch (r)
        {
            case MusicalData.Rank.EASY: return "EASY";
            case MusicalData.Rank.NORMAL: return "NORMAL";
            case MusicalData.Rank.HARD: return "HARD";
            case MusicalData.Rank.EXPERT: return "EXPERT";
            default:
                break;
        }
        return "NO";
    }
    /// <summary>
    /// Unlisted ranks reuse the EASY colour.
    /// </summary>
    public static Color32 Rank2Color(MusicalData.Rank r)
    {
        switch (r)
        {
            case MusicalData.Rank.EASY:return new Color32(71, 195, 203, 255);
            case MusicalData.Rank.NORMAL: return new Color32(139, 192, 63, 255);
            case MusicalData.Rank.HARD: return new Color32(249, 146, 75, 255);
            case MusicalData.Rank.EXPERT: return new Color32(234, 43, 43, 255);
        }
        return new Color32(71, 195, 203, 255);
    }
    /// <summary>
    /// Walks the borders from highest to lowest and returns the first one the score reaches, plus
    /// one because C is 1. For example, borders {1000,2000,3000,4000} with score 2500 stop at index
    /// 1 and give B, while 500 gives NO.
    /// </summary>
    public static MusicalData.ClearType Score2ClearType(MusicalGameData mgd, int score)
    {
        int i = mgd.mm_rankBorderList.Length - 1;

        for (; 0 <= i; i--)
        {
            if (score >= mgd.mm_rankBorderList[i])
            {
                return (MusicalData.ClearType)i + 1;
            }
        }

        return MusicalData.ClearType.NO;
    }

    /// <summary>
    /// Unlisted attributes use the story sprite.
    /// </summary>
    public static string ElementType2FriendSprName(CardData.ATTRIBUTE type)
    {
        switch (type)
        {
            case CardData.ATTRIBUTE.MUSIC: return "common_music_friend_base";
            case CardData.ATTRIBUTE.DANCE: return "common_dance_friend_base";
            case CardData.ATTRIBUTE.STORY: return "common_story_friend_base";
        }
        return "common_story_friend_base";
    }

    /// <summary>
    /// Several effect sets share one icon, and unlisted sets fall back to the score icon.
    /// </summary>
    public static string SkillType2SprName( SkillEffectType type )
    {
        switch (type)
        {
            case SkillEffectType.SET_01: return "musical_icon_skill_heal";
            case SkillEffectType.SET_02: return "musical_icon_skill_tap";
            case SkillEffectType.SET_03: return "musical_icon_skill_score";
            case SkillEffectType.SET_04: return "musical_icon_skill_toughness";
            case SkillEffectType.SET_05: return "musical_icon_skill_score";
            case SkillEffectType.SET_06: return "musical_icon_skill_toughness";
            case SkillEffectType.SET_07: return "musical_icon_skill_score";
            case SkillEffectType.SET_08: return "musical_icon_skill_combo";
            case SkillEffectType.SET_09: return "musical_icon_skill_hard";
            case SkillEffectType.SET_10: return "musical_icon_skill_tap";
            case SkillEffectType.SET_11: return "musical_icon_skill_heal";
        }
        return "musical_icon_skill_score";
    }
    /// <summary>
    /// Groups leader skill types into toughness, performance and lottery icons. Unlisted types show
    /// the toughness icon.
    /// </summary>
    public static string LeaderSkillType2SprName( CardData.LeaderSkill.TYPE type )
    {
        switch( type ){
            case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_SINGLE:
            case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_ALL:
            case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_SINGLE:
            case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_ALL:
                return "musical_icon_leaderskill_toughup";

            case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_SINGLE:
            case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_ALL:
            case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_SINGLE:
            case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_ALL:
                return "musical_icon_leaderskill_performanceup";

            case CardData.LeaderSkill.TYPE.LOTTERY_UP_LOVELY_POINT:
            case CardData.LeaderSkill.TYPE.LOTTERY_UP_FRIEND_POINT:
            case CardData.LeaderSkill.TYPE.LOTTERY_UP_GACHA_POINT:
            case CardData.LeaderSkill.TYPE.LOTTERY_UP_RARE_ITEM:
            case CardData.LeaderSkill.TYPE.LOTTERY_UP_HIGH_RARE_ITEM:
                return "musical_icon_leaderskill_gradeup";
        }
        return "musical_icon_leaderskill_toughup";
    }
    /// <summary>
    /// For SKILL, the effect value is read as a SkillEffectType to pick the sprite. SET_04, SET_09
    /// and unlisted sets give an empty string, as do a null effect and NO.
    /// </summary>
    public static string TensionBonusType2SprName(MusicalData.TensionBonusResult.Effect effect)
    {
        if (effect == null)
        {
            return string.Empty;
        }
        switch (effect.type)
        {
            case MusicalData.TensionBonusResult.EffectType.EXP_BONUS:
                return "tension_exp";
            case MusicalData.TensionBonusResult.EffectType.FRIENDLY_BONUS:
                return "tension_partner";
            case MusicalData.TensionBonusResult.EffectType.GACHA_BONUS:
                return "tension_gachapt";
            case MusicalData.TensionBonusResult.EffectType.LOVELY_BONUS:
                return "tension_love";
            case MusicalData.TensionBonusResult.EffectType.EVENT_BONUS:
                return "tension_eventpt";
            case MusicalData.TensionBonusResult.EffectType.SKILL:
                switch (((SkillEffectType)effect.value))
                {
                    case SkillEffectType.SET_01:
                    case SkillEffectType.SET_11:
                        return "tension_skill_cure";
                    case SkillEffectType.SET_02:
                    case SkillEffectType.SET_10:
                        return "tension_skill_tap";
                    case SkillEffectType.SET_03:
                    case SkillEffectType.SET_07:
                        return "tension_skill_score";
                    case SkillEffectType.SET_05:
                    case SkillEffectType.SET_06:
                        return "tension_skill_guard";
                    case SkillEffectType.SET_08:
                        return "tension_skill_combo";
                }
                break;
        }
        return string.Empty;
    }
}
