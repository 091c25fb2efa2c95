/*
 * Holds one card's reveal settings (slot index, card, sheet grade, spotlight and new flags) and
 * maps a sheet grade to the profile image name and tint used by
 * GachaAnimeController.SetProfileTexture.
 */
using UnityEngine;

public class GachaCardEffectData
{
	public GachaCardEffectData()
	{
	}

	public GachaCardEffectData(int idx, CardData c, GachaCardEffectData.SheetGrade sg, bool isSp, bool isN)
	{
		this.index = idx;
		this.card = c;
		this.sheetGrade = sg;
		this.isSpot = isSp;
		this.isNew = isN;
	}

	/// <summary>
	/// Indexed by (int)SheetGrade, so D through A map to entries 0 through 3; MAX has no entry.
	/// </summary>
	public static readonly GachaCardEffectData.ProfileOpt[] PROFILE_SETTING_LIST = new GachaCardEffectData.ProfileOpt[]
	{
		new GachaCardEffectData.ProfileOpt("gacha_mekuri2_silver", 255f, 180f, 132f),
		new GachaCardEffectData.ProfileOpt("gacha_mekuri2_silver", 255f, 255f, 255f),
		new GachaCardEffectData.ProfileOpt("gacha_mekuri2_silver", 255f, 228f, 0f),
		new GachaCardEffectData.ProfileOpt("gacha_mekuri2_rainbow", 255f, 255f, 255f)
	};

	/// <summary>
	/// N and any unlisted rarity stay at D.
	/// </summary>
	public static GachaCardEffectData.SheetGrade Rare2Grade(CardData.RARITY rare)
	{
		GachaCardEffectData.SheetGrade result = GachaCardEffectData.SheetGrade.D;
		switch (rare)
		{
		case CardData.RARITY.N:
			break;
		case CardData.RARITY.R:
			result = GachaCardEffectData.SheetGrade.C;
			break;
		case CardData.RARITY.SR:
			result = GachaCardEffectData.SheetGrade.B;
			break;
		case CardData.RARITY.UR:
			result = GachaCardEffectData.SheetGrade.A;
			break;
		}
		return result;
	}

	/// <summary>
	/// Builds test data from CardData.getTestData(0) with its rarity overwritten; isNew is true for
	/// even idx, e.g. idx 2.
	/// </summary>
	public static GachaCardEffectData GetDummy(int idx, CardData.RARITY rare, bool isSp)
	{
		GachaCardEffectData.SheetGrade grade = GachaCardEffectData.Rare2Grade(rare);
		return new GachaCardEffectData(idx, CardData.getTestData(0), grade, isSp, idx % 2 == 0)
		{
			card = 
			{
				rarity = rare
			}
		};
	}

	public GachaCardEffectData.ProfileOpt GetProfileOpt()
	{
		return GachaCardEffectData.PROFILE_SETTING_LIST[(int)this.sheetGrade];
	}

	public int index;

	public CardData card;

	public GachaCardEffectData.SheetGrade sheetGrade;

	public bool isSpot;

	public bool isNew;

	public enum SheetGrade
	{
		D,
		C,
		B,
		A,
		MAX
	}

	public class ProfileOpt
	{
		/// <summary>
		/// Channels are given in 0..255 and stored as 0..1, e.g. 180 becomes about 0.706.
		/// </summary>
		public ProfileOpt(string _img, float _r, float _g, float _b)
		{
			this.img = _img;
			this.r = _r / 255f;
			this.g = _g / 255f;
			this.b = _b / 255f;
		}

		public string img;

		public float r;

		public float g;

		public float b;
	}
}
