/*
 * Holds one song's selector data as five parallel per-segment entries, a MusicalGameData and a
 * PerformMst at each index, plus the group and series master records. UnionData and UnionMstData
 * pick the entry at the segment index stored in RhythmTestData, so that index must lie between 0
 * and 4. GetDummyData fills every slot with generated values derived from a song number and a
 * rank, which lets screens run without server data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Rhythm
{
	/// <summary>
	/// セレクター用の楽曲情報データ
	/// </summary>
	public class SelectorMusicalData
	{
		/// <summary>楽曲情報</summary>
		public MasterData.SeriesMst m_mstSeries = null;

		/// <summary>楽曲情報をグループ化した情報</summary>
		public MasterData.PerformMusicalGroup m_mstGroup = null;

		/// <summary>区間毎の楽曲データ</summary>
		public MusicalGameData[] m_mgdBySegment = new MusicalGameData[5];

		/// <summary>区間毎のマスターデータ</summary>
		public MasterData.PerformMst[] m_mstBySegment = new MasterData.PerformMst[5];

		/// <summary>ダウンロード状態</summary>
		public bool m_isNeedDownload = false;

		/// <summary>コンストラクタ</summary>
		public SelectorMusicalData(bool isNeedDownload = false)
		{
			m_isNeedDownload = isNeedDownload;
		}

		/// <summary>選択されている区間の楽曲データを取得する</summary>
		public MusicalGameData UnionData{ get{
			// Reads the segment index at each access, so the result follows later changes to
			// RhythmTestData; an index outside 0 to 4 throws.
			return m_mgdBySegment [Singleton<RhythmTestData>.GetInstance ().seggment];
		}}

		/// <summary>選択されている区間の楽曲マスターデータを取得する</summary>
		public MasterData.PerformMst UnionMstData { get{
			return m_mstBySegment [Singleton<RhythmTestData>.GetInstance ().seggment];
		}}

		/// <summary>楽曲情報のタイトルを返す</summary>
		public string MusicalTitleByInformation { get{
			// Returns an empty string rather than null when no series record is set.
			return m_mstSeries == null ? string.Empty : m_mstSeries.name;
		}}

		/// <summary>
		/// ダミーデータを生成
		/// </summary>
		/// <param name="i">楽曲ID用連番</param>
		/// <param name="rank">レンジ用連番</param>
		/// <returns>ダミーデータ</returns>
		static public SelectorMusicalData GetDummyData(int i = 0,int rank = 0,bool isComboSet = false)
		{
			SelectorMusicalData sltData = new SelectorMusicalData(false);
			for(int segment=0;segment<sltData.m_mgdBySegment.Length;segment++)
			{
				MusicalGameData result = new MusicalGameData();

				result.mm_title = "dummy of musical"+i.ToString();
				// Level grows every two songs: i = 5 and rank = 2 give 2 + 2 + 1 = 5.
				result.mm_level = rank + (i/2) + 1;
				result.mm_attribute = (CardData.ATTRIBUTE)(i % 3 + 1);
				result.mm_segment = (MusicalData.Segment)segment;
				result.mm_rank = (MusicalData.Rank)(rank +1);
				// Groups cycle through eight ids per thousand block: i = 5 gives 1006, and i = 9
				// gives 1 + 1001 + 1000 = 2002.
				result.mm_groupID = (i % 8) + 1001 +(i/8)*1000;
				result.mm_type = (MusicalData.Type)(i%3+1);
				// Segment 1 costs much more: rank = 2 gives 297 there and 12 in every other
				// segment.
				result.mm_needAP = segment == 1 ? (rank+1) * 99 : (rank+1)* 4;
				
				result.mm_rankBorderList = new int[]{1000,2000,3000,4000};
				result.mm_damageList = new int[]{0,50,50,0,0,0};
				// The loop length comes from the rank reward array that MusicalGameData already
				// allocates; the combo reward, love point and friend point loops below rely on the
				// same.
				for(int j=0;j<result.mm_rankRewardList.Length;j++)
				{
					MusicalData.RewardData rewardData = new MusicalData.RewardData();
					// Rarity rotates with j and shifts with segment times i, e.g. j = 1, segment =
					// 2, i = 4 gives (1 + 8) % 3 + 1 = 1.
					rewardData.rarity = (MusicalData.RewardData.RARITY)(((j + (segment*i)) % 3) + 1);
					rewardData.name = "カード";
					rewardData.type = AssetData.TYPE.CARD;
					rewardData.num = j+1;
					rewardData.mstId = 20001 + j;
					result.mm_rankRewardList[j] = rewardData;
				}
				
				// With isComboSet the combo borders come from RhythmTestData instead of the fixed
				// list.
				if(isComboSet)result.mm_comboBorderList = Singleton<RhythmTestData>.GetInstance().comboBorder;
				else result.mm_comboBorderList = new int[]{5,6,7,8};
				
				for(int j=0;j<result.mm_comboRewardList.Length;j++)
				{
					MusicalData.RewardData rewardData = new MusicalData.RewardData();
					rewardData.rarity = (MusicalData.RewardData.RARITY)((j%3)+1);
					rewardData.name = j%2!=0?"恋愛度":"ガチャpt";
					rewardData.type = j%2!=0?AssetData.TYPE.LOVE_POINT:AssetData.TYPE.GACHA_POINT;
					rewardData.num = j+1;
					result.mm_comboRewardList[j] = rewardData;
				}
				result.mm_allComboRewardList = new MusicalData.RewardData[5];
				for(int j=0;j<result.mm_allComboRewardList.Length;j++)
				{
					MusicalData.RewardData rewardData = new MusicalData.RewardData();
					rewardData.rarity = (MusicalData.RewardData.RARITY)((j%3)+1);
					rewardData.name = j%2!=0?"恋愛度":"ガチャpt";
					rewardData.type = j%2!=0?AssetData.TYPE.LOVE_POINT:AssetData.TYPE.GACHA_POINT;
					rewardData.num = j+1;
					result.mm_allComboRewardList[j] = rewardData;
				}
				{
					MusicalData.RewardData rewardData = new MusicalData.RewardData();
					rewardData.rarity = MusicalData.RewardData.RARITY.NORMAL;
					rewardData.type = AssetData.TYPE.CARD;
					rewardData.num = 1;
					rewardData.mstId = 10001;
					result.mm_fullComboReward = rewardData;
					// Both full and perfect combo rewards refer to the same RewardData object, so
					// a change made through one field shows through the other.
					result.mm_perfectComboReward = rewardData;
				}

				result.mm_playNumBorderList = new int[]{1,
						 11,
						 15,
						 20};
				// The play count reward list is sized from the border list, keeping one reward per
				// border.
				result.mm_playNumRewardList = new MusicalData.RewardData[ result.mm_playNumBorderList.Length];
				for(int j=0; j < result.mm_playNumRewardList .Length; j ++)
				{
					MusicalData.RewardData rewardData = new MusicalData.RewardData();
					rewardData.rarity = (MusicalData.RewardData.RARITY)((j%3)+1);
					rewardData.name = j%2!=0?"恋愛度":"親密度";
					rewardData.type = j%2!=0?AssetData.TYPE.GACHA_POINT:AssetData.TYPE.FRIEND_POINT;
					rewardData.num = j+1;
					result.mm_playNumRewardList[j] = rewardData;
				}

				result.mm_mcReward = new MusicalData.RewardData();//ミュージカルコントロールの報酬
				result.mm_mcReward.rarity = MusicalData.RewardData.RARITY.RARE;

				result.md_playStatus = MusicalData.PlayStatus.NO_PLAY;
				result.md_clearRank = MusicalData.ClearType.B;
				// Only segment 3 is marked as full combo achieved; all other segments are not.
				result.md_comboStatus = (MusicalData.ComboStatus)(segment==3?(int)MusicalData.ComboStatus.ACHIEVED_FULL:(int)MusicalData.ComboStatus.NO_ACHIEVED);

				result.mm_mstID = 0;
				result.mm_mstID += result.mm_groupID*100;
				result.mm_mstID += (int)result.mm_rank*10;
				// The master id packs group, rank and segment into decimal digits: group 1006,
				// rank 3 and segment 2 give 100600 + 30 + 2 = 100632.
				result.mm_mstID += (int)result.mm_segment;
				
				result.mm_addExp = 100;//リーダー成長値
				for(int j=0;j< result.mm_lovePointList .Length;j++)
				{
					result.mm_lovePointList[j]=50+10*j;
				}
				for(int j=0;j< result.mm_friendPointList .Length;j++)
				{
					result.mm_friendPointList[j]=20+10*j;
				}

				// For example, i = 4 and segment = 2 give a high score of 108 and a play count of
				// 6.
				result.md_highScore = i*segment+100;
				result.md_totalPlayNum = i+segment;
				if(result.mm_segment==MusicalData.Segment.FULL)
				{
					// The FULL segment's play count is scaled up: a count of 7 becomes 7 × (19 +
					// 2) = 147 when rank = 2.
					result.md_totalPlayNum *= 19+rank;
				}
				//抽選効果報酬仕様変更による追加
				result.md_tensionBonusResult = new MusicalData.TensionBonusResult ();
				result.md_tensionBonusResult.lotteryEffect = new List<MusicalData.TensionBonusResult.Effect>();
				for(int j = 0;j<5;j++)
				{
					MusicalData.TensionBonusResult.Effect effect = new MusicalData.TensionBonusResult.Effect();
					effect.type = (MusicalData.TensionBonusResult.EffectType)(j+1);
					effect.value = (j+1);
					result.md_tensionBonusResult.lotteryEffect.Add(effect);
				}

				sltData.m_mgdBySegment[segment] = result;
				sltData.m_mstBySegment[segment] = new MasterData.PerformMst ();
				// Each PerformMst mirrors its segment's result and uses the packed master id as
				// the asset name.
				sltData.m_mstBySegment [segment].unityasset = result.mm_mstID.ToString ();
				sltData.m_mstBySegment [segment].active_flg = true;
				sltData.m_mstBySegment [segment].start_date = "1970-01-01 00:00:00";
				sltData.m_mstBySegment [segment].end_date = "2036-01-01 00:00:00";
				sltData.m_mstBySegment [segment].perform_publicly_mst_id = result.mm_mstID;
				sltData.m_mstBySegment [segment].perform_publicly_musical_group_mst_id = result.mm_groupID;
				sltData.m_mstBySegment [segment].type = (int)result.mm_type;
				sltData.m_mstBySegment [segment].rank = (int)result.mm_rank;
				sltData.m_mstBySegment [segment].attribute = (int)result.mm_attribute;

			}
			
			sltData.m_mstGroup = new MasterData.PerformMusicalGroup();
			// Group id and title are the same in every segment, so taking them from the selected
			// one through UnionData gives the same values, but it still needs a valid segment
			// index.
			sltData.m_mstGroup.group_mst_id = sltData.UnionData.mm_groupID;
			sltData.m_mstGroup.name = sltData.UnionData.mm_title;
			sltData.m_mstGroup.rome_name = "ABCDEFG";
			sltData.m_mstGroup.flavor_text = "あいうえおかきくけこ";
			sltData.m_mstGroup.mc_group_mst_id = 1001;
			sltData.m_mstGroup.composer = "作曲：〇〇〇　○○○　編曲：〇〇〇　○○○";
			sltData.m_mstGroup.writer = "〇〇〇　○○○";
			sltData.m_mstGroup.index_priority = i;

			sltData.m_mstSeries = new MasterData.SeriesMst();
			sltData.m_mstSeries.name = "dummy of musical" + i.ToString();

			return sltData;
		}
	}
}
