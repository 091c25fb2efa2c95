/*
 * Shared types for rhythm-game songs. They cover reward descriptions with their icon and text
 * lookups, pairs of a score border and a reward, and status enums for difficulty, length, clear
 * rank, combo and note judgement. They also describe avatar unlocks and the tension bonus drawn
 * for a play. Reward limits are static properties that other code uses to size arrays.
 */
using System.Collections.Generic;
using static MasterData;

public class MusicalData
{
	/// <summary>
	/// Equals the MAX member of the master combo reward type enum, so it follows that enum's
	/// length.
	/// </summary>
	public static int MAX_COMBO_REWARD_TYPE_NUM
	{ 
		get
		{
			return (int)MasterData.PerformReward.COMBO_REWARD_TYPE.MAX;
		}
	}
	public static int MAX_COMBO_REWARD_NUM{ get{ return 4; } }
	public static int MAX_PLAY_NUM_REWARD_NUM{ get { return 4; } }

    public class StoryKeyData
    {
        public int m_type = 0;
        public int m_id = 0;
    }

    public class RewardData
    {
        public string           name;       // 名前
        public AssetData.TYPE   type;       // タイプ
        public int              num;        // 数
        public RARITY           rarity;     // レアリティ
        public int              mstId;      // マスターID

        public static string GetDummyCardTextureName()
        {
            return "item_cast";
        }

        /// <summary>
        /// Cards get a shared placeholder icon unless the caller asks for the specific card.
        /// Otherwise the icon name comes from an asset built from type, master ID and name.
        /// </summary>
        public string GetTextureName(bool isSpecificCard)
        {
            if (type == AssetData.TYPE.CARD && !isSpecificCard)
            {
                return GetDummyCardTextureName();
            }
            AssetData.Asset asset = new AssetData.Asset(0,type, mstId, 0, name);
            return asset.fileIconS;
        }
        /// <summary>
        /// NORMAL, RARE and HIGH_RARE map to bronze, silver and gold frames. NONE and MAX give an
        /// empty string.
        /// </summary>
        public string GetSelectorRarityIcon()
        {
            switch (rarity)
            {
                case RARITY.NORMAL: return "reward_base_bronze";
                case RARITY.RARE: return "reward_base_silver";
                case RARITY.HIGH_RARE: return "reward_base_gold";
                default: break;
            }
            return string.Empty;
        }
        public string GetGameRarityIcon()
        {
            return Rarity2SpriteName(this.rarity);
        }

        /// <summary>
        /// Unlike GetSelectorRarityIcon, NONE and MAX fall back to the locked present sprite rather
        /// than an empty string.
        /// </summary>
        public static string Rarity2SpriteName(RARITY _rarity)
        {
            switch (_rarity)
            {
                case MusicalData.RewardData.RARITY.NORMAL:  return "present_2";
                case MusicalData.RewardData.RARITY.RARE:    return "present_3";
                case MusicalData.RewardData.RARITY.HIGH_RARE: return "present_4";
                default:    break;
            }
            return "present_lock";
        }

        /// <summary>
        /// Adds a quantity suffix only above one: num 3 gives name×3, while num 1 or 0 gives just
        /// the name.
        /// </summary>
        public string GetRewardText()
        {
            return name + (num <= 1 ? string.Empty : "×" + num.ToString());
        }
        public string GetDebugString()
        {
            return type.ToString() + "+" + num.ToString() + "+" + mstId.ToString();
        }
        public enum RARITY
        {
            NONE,
            NORMAL,
            RARE,
            HIGH_RARE,
            MAX,
        }
    }
    
    /// <summary>
    /// Pairs a score border with the reward granted on reaching it.
    /// </summary>
    public class RewardPackData
    {
        public int               border;     // 境界
        public RewardData        reward;     // 報酬
    }

	public enum Type
	{
		NO,
		NORMAL,
		SPECIAL,
		EVENT,
		MAX,
	}

	public enum Rank
	{
		NO,
		EASY,
		NORMAL,
		HARD,
		EXPERT,
		MAX,
	}

	public enum Segment
	{
		NO,
		FULL,
		PART_A,
		PART_B,
		PART_C,
		MAX,
	}

	public enum PlayStatus
	{
		NO,
		LOCK,
		NO_PLAY,
		NO_CLAER,
		CLAER,
		MAX,
	}

	/// <summary>
	/// Numbered NO=0, C=1, B=2, A=3, S=4, and code elsewhere indexes arrays by these values.
	/// </summary>
	public enum ClearType
	{
		NO,
		C,
		B,
		A,
		S,
		MAX,
		/// <summary>
		/// ENABLE_MAX is an alias of S, the highest rank a play can reach, while MAX marks the
		/// count.
		/// </summary>
		ENABLE_MAX = S,
	}

	public enum ComboStatus
	{
		NO,
		NO_ACHIEVED,
		ACHIEVED_FULL,
		ACHIEVED_PERFECT,
		MAX,
	}

	public enum NoteResult
	{
		NO,
		BOO,
		BAD,
		SAFE,
		GREAT,
		BRAVO,
		MAX,
	}

    /// <summary>
    /// Read-only pairing of an avatar master ID with the achievement that unlocks it.
    /// </summary>
    public class TheaterAvatarInfo
    {
        public TheaterAvatarInfo(int tami, UNLOCK_TYPE ut)
        {
            theaterAvatarMstID = tami;
            unlockType = ut;
        }
        public enum UNLOCK_TYPE
        {
            NONE,
            FULL_COMBO,
            S_RANK_CLEAR,
        }
        public readonly int theaterAvatarMstID;                       // アバターのマスターID
        public readonly UNLOCK_TYPE unlockType;     // 解放タイプ
    }

	public class TensionBonusResult
	{
		public List<Effect> lotteryEffect;
		public CardData.Skill lotterySkillData;

		/// <summary>
		/// Always the first drawn effect, so lotteryEffect must hold at least one entry.
		/// </summary>
		public Effect currentEffect
		{
			get { return lotteryEffect[0]; }
		}
		public string currentEffectText
		{
			get 
			{
				// Builds the bonus message from the effect value. SKILL uses the drawn skill's own
				// text, and NO or any unlisted type gives ---.
				switch( currentEffect.type )
				{
				case EffectType.EXP_BONUS:		return "公演成功で、EXP +" + currentEffect.value  + "のボーナス！";
				case EffectType.LOVELY_BONUS:	return "公演成功で、ラブpt +" + currentEffect.value  + "のボーナス！";
				case EffectType.FRIENDLY_BONUS: return "公演成功で、パートナーPt +" + currentEffect.value  + "のボーナス！";
				case EffectType.GACHA_BONUS:	return "公演成功で、ガチャpt +" + currentEffect.value  + "のボーナス！";
				case EffectType.SKILL:			return lotterySkillData.effectText;
				case EffectType.EVENT_BONUS:	return "公演成功で、イベントpt +" + currentEffect.value + "のボーナス！";
				}
				return "---";
			}
		}

		public enum EffectType
		{
			NO = 0,
			EXP_BONUS,
			LOVELY_BONUS,
			FRIENDLY_BONUS,
			GACHA_BONUS,
			SKILL = 5,
			EVENT_BONUS,
		}
		public class Effect
		{
			public EffectType type;
			public int value;
		}
	}
}
