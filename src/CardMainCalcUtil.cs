/*
 * Computes card fusion and growth results from master data, reached through the MasterStatus and
 * UserStatus singletons. The fusion helpers take a base card and a list of material cards and
 * return floats: one gives levels gained plus fractional progress, and the other gives a skill
 * growth value rounded up to one decimal. The growth helpers build a CardData whose performance
 * and toughness are interpolated between the master default and max values for a level. The title
 * lookup resolves a card to its awakened master row and returns a series name, story text or an
 * empty string.
 */
using UnityEngine;

public class CardMainCalcUtil
{


    /// <summary>
    /// The integer part of the result is the number of levels gained and the fraction is progress
    /// toward the next level. Example: expNum 50 and one matching material with mergExp 100,
    /// expTotal 200 and bonus 1.5 gives 50 + 300 = 350; a next level needing 300 leaves 50 at level
    /// +1, a following level needing 400 fails, so the result is 1 + 50/400 = 1.125.
    /// </summary>
    public static float GetMergLevelAndPercent(CardData _baseCardData, System.Collections.Generic.List<CardData> _matCardDataList)
    {
        if (_baseCardData == null)
        {
            return 0.0f;
        }
        // With no materials the result is only the current fill ratio, and 0 when expMax is not
        // positive.
        if (_matCardDataList == null || _matCardDataList.Count == 0)
        {
            // 経験値だけ
            return (_baseCardData.expMax <= 0) ? 0.0f : ((float)_baseCardData.expNum / (float)_baseCardData.expMax);
        }

        int playerID = Singleton<UserStatus>.GetInstance().playerBasic.now();
        int systemMstID = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM);

        MasterData.CardFusionSystem cardMergSystem = Singleton<MasterStatus>.GetInstance().GetCardFusionSystem(playerID, systemMstID);
        // This multiplier applies only when the material matches the base attribute or is ALL;
        // otherwise the material counts at 1.0.
        float mergParam = cardMergSystem.merg_attribute_exp_bonus;

        int expTotal = _baseCardData.expNum;
        // Each material contributes mergExp plus half its expTotal, using integer division, and
        // the scaled value is truncated by the int cast.
        foreach (CardData matCardData in _matCardDataList)
        {
            // ベース上昇値
            int mergExp = matCardData.mergExp + (matCardData.expTotal / 2);

            // 属性ボーナス
            float attributeMult = 1.0f;
            if (_baseCardData.attribute == matCardData.attribute || matCardData.attribute == CardData.ATTRIBUTE.ALL)
            {
                attributeMult = mergParam;
            }

            // 合計経験値
            expTotal += (int)((float)mergExp * attributeMult);
        }

        // 上限チェック
        int plusExp = 0;
        int tmpLevel = 0;
        int calcNextTotalExp = 0;
        // Each pass subtracts the exp of the next level, read from the grow type row for that
        // level, from the pooled total and counts the level only while the total stays
        // non-negative.
        while (true)
        {
            int tmpNext = _baseCardData.levelNum + 1 + tmpLevel;
            if (tmpNext > _baseCardData.levelMax)
            {
                // Reaching levelMax returns just under the next whole number, so the leftover exp
                // never shows as a further level.
                return tmpLevel + 0.999f; // 上限レベルです。
            }
            MasterData.CardGrowType growType = Singleton<MasterStatus>.GetInstance().GetCardGrowType(_baseCardData.growType, tmpNext);
            if (growType == null)
            {
                // If no row exists for the first level checked, calcNextTotalExp stays 0 and the
                // result is 0.
                break;
            }
            calcNextTotalExp = growType.exp;
            expTotal -= calcNextTotalExp;
            if (expTotal >= 0)
            {
                tmpLevel++;
            }
            if (expTotal < 0)
            {
                break;
            }
        }
        // Adding back the requirement that failed turns the negative total into the remainder
        // carried toward that level.
        expTotal += calcNextTotalExp;

        float percent = (calcNextTotalExp <= 0) ? 0.0f : ((float)expTotal / (float)calcNextTotalExp);
        float fResult = (float)tmpLevel + percent;

        // ここまで
        return fResult;
    }


    /// <summary>
    /// For each base skill, the contributions of all materials are summed, and the largest sum over
    /// the base skills is returned. Example: sums of 12.34 and 100 give 100, and sums of 12.31
    /// alone give 12.4 after rounding up.
    /// </summary>
    public static float GetMergSkill(CardData _baseCardData, System.Collections.Generic.List<CardData> _matCardDataList)
    {
        if (_baseCardData == null || _matCardDataList == null || _matCardDataList.Count == 0)
        {
            return 0.0f;
        }
        if (_baseCardData.skill == null || _baseCardData.skill.Count == 0)
        {
            return 0.0f;
        }

        float ritsudo = 0.0f;

        foreach (CardData.Skill baseSkill in _baseCardData.skill)
        {
            float totalMult = 0.0f;
            foreach (CardData matCardData in _matCardDataList)
            {
                // Materials with rarity 1 or below, and base skills already at max_lv, add
                // nothing.
                if ((int)(matCardData.rarity) <= 1) // ★1は何も変わりません
                {
                    continue;
                }
                if (baseSkill.level >= baseSkill.max_lv) //既に最大値
                {
                    continue;
                }

                // 作業従順
                MasterData.CardSkillGrowType skillGrow = Singleton<MasterStatus>.GetInstance().GetCardSkillGrowType((int)matCardData.cardType, (int)matCardData.rarity, baseSkill.level);
                if (skillGrow == null)
                {
                    continue;
                }

                float addValue = 0.0f;
                // Cards with a positive cardType always add the grow value; others add it only
                // when they have skills, and add 100 instead when one of them has the same detail
                // id as the base skill.
                if ((int)(matCardData.cardType) > 0)
                {
                    // キャラカード主力のみ
                    addValue = skillGrow.grow;
                }
                else
                {
                    // ここで対象スキルかを判定する
                    if (matCardData.skill == null || matCardData.skill.Count == 0)
                    {
                        continue;
                    }

                    addValue = skillGrow.grow;

                    foreach (CardData.Skill matSkill in matCardData.skill)
                    {
                        // 同じスキルか
                        if (baseSkill.card_skill_detail_mst_id == matSkill.card_skill_detail_mst_id)
                        {
                            // 一致した場合は100％のを
                            addValue = 100.0f;
                            break;
                        }
                    }
                }

                // 足す
                // オンラインのcardBaseProcessorのlevelUpSkillLevelを見つつ改修
                totalMult += addValue;
            }

            // 最大を保持する
            if (totalMult > ritsudo)
            {
                ritsudo = totalMult;
            }
        }

        // 小数第1位で切り上げる
        if (ritsudo > 0)
        {
            return CardMainCalcUtil.ToRoundUp(ritsudo, 1);
        }

        // ここまで
        return 0.0f;
    }


    /// <summary>
    /// The level is clamped to max_level. Example: def_performance 100, max_performance 300 and
    /// growType.performance 50 give 100 + 100 = 200. When no grow row exists, both stats stay 0,
    /// and only the level fields and the two stats are set on the new card.
    /// </summary>
    public static CardData MergGrowCardData(int _cardMstId, int _level)
    {
        MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(_cardMstId);

        _level = (_level <= cardMst.max_level) ? _level : cardMst.max_level;
        MasterData.CardGrowType growType = Singleton<MasterStatus>.GetInstance().GetCardGrowType(cardMst.grow_type, _level);
        int performance = 0;
        int toughness = 0;

        if (growType != null)
        {
            performance = cardMst.def_performance + (int)((cardMst.max_performance - cardMst.def_performance) * growType.performance / 100.0f);
            toughness = cardMst.def_toughness + (int)((cardMst.max_toughness - cardMst.def_toughness) * growType.toughness / 100.0f);
        }

        CardData growCardData = new CardData();
        growCardData.levelNum = _level;
        growCardData.levelMax = cardMst.max_level;
        growCardData.performance = performance;
        growCardData.toughness = toughness;

        return growCardData;
    }

    /// <summary>
    /// Builds the full card from the master row, raises each skill to its max_lv, then copies the
    /// level and stats that MergGrowCardData computes for max_level.
    /// </summary>
    public static CardData GetMaxParamCardData(int _cardMstId)
    {
        MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(_cardMstId);

        CardData growCardData = CardMainCalcUtil.MergGrowCardData(_cardMstId, cardMst.max_level);
        CardData maxCardData = new CardData(cardMst, (CardData.Pictorial)null, (CardData)null);

        if (maxCardData.skill != null)
        {
            foreach (CardData.Skill skill in maxCardData.skill)
            {
                // このカードの最大値
                skill.level = skill.max_lv;
            }
        }

        // レベルと性能、耐久値はこっち
        maxCardData.levelNum = growCardData.levelNum;
        maxCardData.performance = growCardData.performance;
        maxCardData.toughness = growCardData.toughness;

        return maxCardData;
    }




    /// <summary>
    /// Rounds away from zero at the given number of decimals: 2.31 with 1 digit gives ceil(23.1) /
    /// 10 = 2.4, and -2.31 gives floor(-23.1) / 10 = -2.4.
    /// </summary>
    private static float ToRoundUp(float _fValue, int _iDigits)
    {
        float fFactor = Mathf.Pow(10, _iDigits);
        float fResult = (_fValue > 0) ? (Mathf.Ceil(_fValue * fFactor) / fFactor) : (Mathf.Floor(_fValue * fFactor) / fFactor);
        return fResult;
    }


    // ストーリー上の肩書き
    public static string GetStoryMemberTitle(int _cardMstId)
    {
        MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(_cardMstId);
        // A card with awake 0 is looked up again through awaking_id; if that row is missing, the
        // result is an empty string.
        if (cardMst != null && cardMst.awake == 0)
        {
            //覚醒前のカードの場合は、覚醒後のカードマスタを取得する
            cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(cardMst.awaking_id);
        }

        if (cardMst != null)
        {
            // A nonzero group id takes precedence, so such a card returns an empty string unless
            // it is a main character with a profile, even if it also has a story member id.
            if (cardMst.card_group_mst_id != 0)
            {
                // コレクション仕様のキャラクタか
                if (CardData.IsMainCharacterID(cardMst.character_mst_id))
                {
                    // 主力キャラ
                    CharacterDataProfileTable.CharacterDataMainProfile mainProfile = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)cardMst.character_mst_id);
                    if (mainProfile != null)
                    {
                        return mainProfile.name + "の日常シリーズ";
                    }
                }
            }
            else if (cardMst.story_member_mst_id != 0)
            {
                // ストーリキャラか
                // ストーリーメンバーPT
                MasterData.StoryMember storyMember = Singleton<MasterStatus>.GetInstance().GetStoryMember(cardMst.story_member_mst_id);
                if (storyMember != null)
                {
                    return storyMember.flavor_text;
                }
            }
        }

        return string.Empty;
    }
}
