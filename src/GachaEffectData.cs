/*
 * Describes how a gacha draw is staged: its type, the cards to reveal, whether the board uses its
 * higher colour, and the under-paper type.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaEffectData
{
	private static readonly Color32[] BINDER_COLOR_LIST = new Color32[]
	{
		new Color32(50, 152, 211, byte.MaxValue),
		new Color32(211, 50, 50, byte.MaxValue),
		new Color32(211, 193, 50, byte.MaxValue)
	};

	/// <summary>
	/// Jewel types pick entry 1 or 2, others entry 0 or 1. The index always equals
	/// (int)GetGachaGrade(), e.g. a non-jewel high board gives index 1 and GG_RED.
	/// </summary>
	public Color32 GetBoradColor()
	{
		bool flag = this.gachaType == GachaData.TYPE.JEWEL || this.gachaType == GachaData.TYPE.TOLL_JEWEL;
		Color32 result;
		if (flag)
		{
			result = ((!this.isBoardHighColor) ? GachaEffectData.BINDER_COLOR_LIST[1] : GachaEffectData.BINDER_COLOR_LIST[2]);
		}
		else
		{
			result = ((!this.isBoardHighColor) ? GachaEffectData.BINDER_COLOR_LIST[0] : GachaEffectData.BINDER_COLOR_LIST[1]);
		}
		return result;
	}

	public GachaEffectData.GachaGrade GetGachaGrade()
	{
		bool flag = this.gachaType == GachaData.TYPE.JEWEL || this.gachaType == GachaData.TYPE.TOLL_JEWEL;
		GachaEffectData.GachaGrade result;
		if (flag)
		{
			result = ((!this.isBoardHighColor) ? GachaEffectData.GachaGrade.GG_RED : GachaEffectData.GachaGrade.GG_YELLOW);
		}
		else
		{
			result = ((!this.isBoardHighColor) ? GachaEffectData.GachaGrade.GG_BLUE : GachaEffectData.GachaGrade.GG_RED);
		}
		return result;
	}

	public GachaData.TYPE gachaType = GachaData.TYPE.JEWEL;

	public List<GachaCardEffectData> cardEffectData = new List<GachaCardEffectData>();

	public bool isBoardHighColor;

	/// <summary>
	/// Passed to SwichUnderPaper, where value 3 selects the slow peel.
	/// </summary>
	public int mekuriEffectType;

	public enum GachaGrade
	{
		GG_BLUE,
		GG_RED,
		GG_YELLOW
	}
}
