/*
 * Holds data the rhythm game shares across its parts. ConfigData turns a parsed JSON Hashtable
 * into one shared table of scoring and judgement constants. ChipResultData carries one note's
 * judgement, and RhythmSnapGameData records player and song state so that two snapshots can be
 * compared. RhythmEventMatchingUserInfo describes one player in an event match. ConfigData.Create
 * must run before GetInstance returns anything but null, and a later Create call replaces the
 * shared instance. Calling Sub on one snapshot with another leaves the difference of their values
 * and the songs whose lock state changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{

/////////////////////////////////////////////////////////////////////
// 特殊な定数を扱うクラス
/////////////////////////////////////////////////////////////////////
public class ConfigData
{
	public const int COMBO_TABLE_SIZE = 7;		// combo比テーブルサイズ

	public readonly long[]  	m_rankBorder = new long[4]; 	// ランク判定の境界値
	public readonly int[]   	m_addToughness = new int[6];	// 判定別の加算タフネス
	public readonly int[]   	m_timingRatio = new int[6];		// 判定別の倍率
	public readonly int     	m_holdRatio;					// ホールド倍率
	public readonly int     	m_syncRatio;					// 同時押し倍率
	public readonly int     	m_friendlyRatio;				// フレンド倍率
	public readonly int     	m_lovelyAddRatio;				// 好感度上昇ボーナス倍率
	public readonly int[]   	comboRatioBorder = new int[7];	// コンボ倍率の境界
	public readonly int[]   	comboRatio = new int[7];		// コンボ倍率
	public readonly int     	m_dispOffsetTime;				// 判定までの表示する時間
	public readonly int     	m_dummyTotalPersonalPoint;		// 一人協力の自分以外の累積貢献度
	public readonly float   	m_resultEffectHideTime = 0.5f;	// リザルト演出の停止時間

	/// <summary>
	/// Set only by Create, so it stays null until Create has run.
	/// </summary>
	private static ConfigData instance;
	
	// インスタンス取得
	public static ConfigData GetInstance()
	{
		return instance;
	}

	// インスタンス生成
	public static void Create(Hashtable jsonData)
	{
		instance = new ConfigData(jsonData);
	}


	/// <summary>
	/// Every number is unboxed as a double and then narrowed. A missing key, other than
	/// ResultEffectHideTime, or a value not boxed as double makes its cast throw.
	/// </summary>
	private ConfigData(Hashtable jsonData)
	{
		int i;
		
		for(i=0; i<m_rankBorder.Length; i++) {
			m_rankBorder[i] = (long)(double)jsonData["RankBorder"+i];
		}
		
		// Keys are read in reverse order: i=1 reads TimingRatio4 and AddToughness4, and i=5 reads
		// TimingRatio0 and AddToughness0. Index 0 of both arrays is never filled and stays 0.
		for(i=1; i<6; i++) {
			m_timingRatio[i] = (int)(double)jsonData["TimingRatio"+(m_timingRatio.Length - (i+1))];
			m_addToughness[i] = (int)(double)jsonData["AddToughness"+(m_timingRatio.Length - (i+1))];
		}
		m_holdRatio = (int)(double)jsonData["HoldRatio"];
		m_syncRatio = (int)(double)jsonData["SyncRatio"];
		for(i=0; i<COMBO_TABLE_SIZE; i++) {
			comboRatioBorder[i] = (int)(double)jsonData["ComboRatioBorder"+i];
			comboRatio[i] = (int)(double)jsonData["ComboRatio"+i];
		}
		m_friendlyRatio = (int)(double)jsonData["FriendlyRatio"];
		m_lovelyAddRatio = (int)(double)jsonData["LovelyAddRatio"];
		m_dummyTotalPersonalPoint = (int)(double)jsonData["DummyTotalPersonalPoint"];
		
		// This key is optional; without it the 0.5 field initializer stands.
		if(jsonData.ContainsKey("ResultEffectHideTime")) {
			m_resultEffectHideTime = (float)(double)jsonData["ResultEffectHideTime"];
		}
		
		m_dispOffsetTime = (int)(double)jsonData["DispOffsetTime"];
	}
	
	
	/// <summary>
	/// Returns the ratio of the first tier whose border is at least num, or the last ratio once num
	/// is past every border. With borders 10, 30, 50 and so on, a combo of 25 fails 10, matches 30
	/// and gives comboRatio[1].
	/// </summary>
	public int ComboNum2Ratio(int num)
	{
		int i;
		for(i=0; i<COMBO_TABLE_SIZE; i++) {
			if(comboRatioBorder[i] >= num)  return comboRatio[i];
		}
		return comboRatio[COMBO_TABLE_SIZE - 1];
	}
	
	public MusicalData.NoteResult lag2result(long lag)
	{
		// Early and late hits are judged alike by the absolute lag, tested against the borders in
		// index order.
		long timingDiff = Math.Abs(lag);
		
		if(timingDiff <= m_rankBorder[0])		  return MusicalData.NoteResult.BRAVO;
		else if(timingDiff <= m_rankBorder[1])	  return MusicalData.NoteResult.GREAT;
		else if(timingDiff <= m_rankBorder[2])	  return MusicalData.NoteResult.SAFE;
		else if(timingDiff <= m_rankBorder[3])      return MusicalData.NoteResult.BAD;
		
		// Lags beyond m_rankBorder[3] also end here, so every lag past m_rankBorder[2] yields BAD.
		return MusicalData.NoteResult.BAD;
	}
}

/////////////////////////////////////////////////////////////////////
// フリック＆スライド判定完了データ
/////////////////////////////////////////////////////////////////////
public class ChipResultData
{
	private ChipResultState		m_state;		// 結果の種類
	private long   				m_timeLag;		// タイミングのずれ
	private MusicalData.NoteResult		m_noteResult;	// 判定

	// コンストラクタ1
	public ChipResultData()
	{
		// The default state is a pending result: polling, zero lag and a NO judgement.
		m_state		= ChipResultState.CRS_POLLING;
		m_timeLag	= 0;
		m_noteResult = MusicalData.NoteResult.NO;
	}

	// コンストラクタ2
	public ChipResultData(ChipResultState st, long lag, MusicalData.NoteResult nr)
	{
		m_state		= st;
		m_timeLag	= lag;
		m_noteResult = nr;
	}

	// 取得関連
	public ChipResultState	state		{ get{ return m_state; }}
	public long			timeLag		{ get{ return m_timeLag; }}
	public MusicalData.NoteResult	noteResult	{ get{ return m_noteResult; }}

}

/////////////////////////////////////////////////////////////////////
// リズムゲームに引き継ぎたいスナップデータ
/////////////////////////////////////////////////////////////////////
public class RhythmSnapGameData
{
	public int m_userRank;
	public int m_userExp;
	public int m_userExpMax;
	public int m_staminaMax;
	public int m_friendMax;
	public int m_spectatorMax;
	public int m_cardMax;
	public int m_emotionalMax;
	public int m_leaderCharaId;
	public int m_lovelyLevel;
	public int m_lovelyLevelMax;
	public int m_lovelyExp;
	public int m_lovelyExpMax;
	public int m_gachaPoint;
	public int m_eventPoint;
	
	/// <summary>
	/// Filled only by SnapParameter while an event is enabled; Sub leaves it unchanged.
	/// </summary>
	public EventDataAccessor.PointReward m_nextPointReward;
	public EventDataAccessor.StoryContents m_nextStoryContents;

	public class MusicalSnapData
	{
		public int mm_mstID;
		public MusicalData.PlayStatus md_playStatus;
		public MusicalData.ClearType md_clearRank;
	}

	// 楽曲データ
	public List<MusicalSnapData> m_musicalSnapData = new List<MusicalSnapData>();
	
	/**
	 * 値をスナップする
	 */
	public void SnapParameter(UserStatus userStatus, int leaderCharaId)
	{
		m_userRank          = userStatus.playerState.level;
		m_userExp       = userStatus.playerState.exp;
		m_userExpMax    = userStatus.playerState.expMax;
		m_staminaMax    = userStatus.playerState.SpMax;
		m_friendMax     = userStatus.playerState.friendMax;
		m_spectatorMax  = userStatus.playerState.getSpectatorMax();
		m_cardMax       = userStatus.playerState.getCardMax();
		m_emotionalMax  = userStatus.playerState.getEmotionalMax();

		m_gachaPoint    = userStatus.playerState.gacha;
		
		// Event fields are written only while an event is enabled; otherwise they keep whatever
		// values they already held.
		if(EventDataAccessor.Common.isEventEnable) {
			m_eventPoint = EventDataAccessor.Common.UserEventPoint;
			m_nextPointReward = EventDataAccessor.Common.GetNextPointReward();
			m_nextStoryContents = EventDataAccessor.Drama.GetNextStoryContents();
		}

		// The song list is rebuilt from scratch on each snap, with one entry per song in the
		// user's list.
		m_musicalSnapData.Clear();
		foreach(MusicalGameData musicalData in userStatus.musicalGameDataList)
		{
			var sd = new MusicalSnapData();
			sd.mm_mstID = musicalData.mm_mstID;
			sd.md_playStatus = musicalData.md_playStatus;
			sd.md_clearRank  = musicalData.md_clearRank;
			m_musicalSnapData.Add(sd);
		}

		m_leaderCharaId  = leaderCharaId;

		// The leader is looked up in the UserStatus singleton, not in the userStatus argument. If
		// no character matches, the lovely fields are zeroed.
		CharacterData charaData = Singleton<UserStatus>.GetInstance().characterList.Find(delegate (CharacterData item) {
			return item.characterId == leaderCharaId;
		});
		if(charaData != null)
		{
			m_lovelyLevel    = charaData.lovelyLvNum;
			m_lovelyExp      = charaData.lovelyExp;
			m_lovelyExpMax   = charaData.lovelyExpMax;
			m_lovelyLevelMax = charaData.lovelyLvMax;
		}
		else
		{
			m_lovelyLevel    = 0;
			m_lovelyExp      = 0;
			m_lovelyExpMax   = 0;
			m_lovelyLevelMax = 0;
		}
	}

	/// <summary>
	/// Subtracts subParam field by field in place, so this object becomes the difference between
	/// the two snapshots. The leader id, next reward and next story are left as they are.
	/// </summary>
	public void Sub(RhythmSnapGameData subParam)
	{
			m_userRank -= subParam.m_userRank;
			m_userExp -= subParam.m_userExp;
			m_userExpMax -= subParam.m_userExpMax;
			m_staminaMax -= subParam.m_staminaMax;
			m_friendMax -= subParam.m_friendMax;
			m_spectatorMax -= subParam.m_spectatorMax;
			m_cardMax -= subParam.m_cardMax;
			m_emotionalMax -= subParam.m_emotionalMax;

			m_gachaPoint -= subParam.m_gachaPoint;

			m_lovelyLevel -= subParam.m_lovelyLevel;
			m_lovelyExp -= subParam.m_lovelyExp;
			m_lovelyExpMax -= subParam.m_lovelyExpMax;
			m_lovelyLevelMax -= subParam.m_lovelyLevelMax;
			m_eventPoint -= subParam.m_eventPoint;

			// For each song in subParam, entries here with the same id are removed unless this
			// entry is not LOCK while subParam's entry was LOCK. So songs unlocked between the two
			// snapshots survive, and songs missing from subParam also remain.
			foreach (var msd in subParam.m_musicalSnapData)
			{
				// mstIDが同じでロックの更新でない物がシングルデータにあれば削除
				m_musicalSnapData.RemoveAll(item => (
					item.mm_mstID == msd.mm_mstID 
					&& !(item.md_playStatus != MusicalData.PlayStatus.LOCK && msd.md_playStatus == MusicalData.PlayStatus.LOCK)
				));
				
			}

	}
}

/////////////////////////////////////////////////////////////////////
// イベントマッチングのUser情報
/////////////////////////////////////////////////////////////////////
public class RhythmEventMatchingUserInfo
{
	public string name;
	public int    level;
	public CardData leaderCard;
	public int    agreeMstId;
	public int    totalEventPoint;
	
	public int    resultScore;
	public int    resultCombo;
	public int    order;
	public bool   isMine;

	/// <summary>
	/// Builds a fake entry from idx. For example, idx 5 gives level 8, agreeMstId 7,
	/// totalEventPoint 8000, combo 10, score 1005 and order 2, since idx%4+1 cycles through 1 to 4.
	/// Only idx 0 is marked isMine.
	/// </summary>
	public static RhythmEventMatchingUserInfo GetDummy(int idx)
	{
		var ret = new RhythmEventMatchingUserInfo();
		ret.name   = "あああああ" + idx;
		ret.level  = idx + 3;
		ret.leaderCard = CardData.getTestData(idx);
		ret.agreeMstId = idx     + 2;
		ret.totalEventPoint = (idx + 3) * 1000;
		ret.resultCombo = idx + 5;
		ret.resultScore = 1000 + idx;
		ret.order = idx % 4 + 1;
		ret.isMine = (0 == idx);
		return ret;
	}

	/// <summary>
	/// Builds the local player's entry from the current status and the deck leader's card. Score
	/// and combo start at 0 and order starts at 1.
	/// </summary>
	public static RhythmEventMatchingUserInfo MakeDataByUserStatus(UserStatus us, DeckData deck)
	{
		var ret = new RhythmEventMatchingUserInfo();
		ret.name   = us.playerBasic.name;
		ret.level  = us.playerState.level;
		ret.leaderCard = deck.leaderDeckDetail.cardData;
		ret.agreeMstId = us.playerState.agreeId;
		ret.isMine = true;
		ret.resultCombo = 0;
		ret.resultScore = 0;
		ret.order = 1;
		ret.totalEventPoint = us.playerState.eventPoint;
		return ret;
	}
	
	
}

}
