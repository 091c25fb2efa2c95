/*
 * Holds one theatre layout: a stage, wall, floor and chair ID plus twelve interior slots, loaded
 * from a TheatreDeckData's own fields or its friend fields. GetSkillBonus and GetSkillBonusText
 * both look each ID up in the UserStatus singleton's avatar lists. They collect each item's skill
 * and count items per series, so a series earns its bonus when its count matches the required
 * number. GetSkillBonusText also keeps its result in effectSklHash, so each call marks entries
 * that are new or changed since the previous call. Clone and Copy duplicate the interior array but
 * share the effectSklHash reference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LayoutTheatreDeckData
{
	/// <summary>ステージ着せ替えID</summary>
	public int stageId;
	/// <summary>壁紙着せ替えID</summary>
	public int wallId;
	/// <summary>床着せ替えID</summary>
	public int floorId;
	/// <summary>椅子（カバー）着せ替えID</summary>
	public int chairId;
	/// <summary>インテリア着せ替えID</summary>
	public int[] interiorId;
	/// <summary>エフェクトスキル管理（更新チェック用）</summary>
	public Hashtable effectSklHash;

	/// <summary>
	/// effectSklHash stays null here, so the first GetSkillBonusText call marks nothing as NEW.
	/// </summary>
	public LayoutTheatreDeckData()
	{
		stageId = 0;
		wallId = 0;
		floorId = 0;
		chairId = 0;
		// Twelve slots; -1 marks an empty one, which both bonus methods skip before any lookup.
		interiorId = new int[12];
		for (int i = 0; i < interiorId.Length; i++)
		{
			interiorId[i] = -1;
		}
	}

	/// <summary>
	/// TheatreDeckDataの情報を設定
	/// </summary>
	/// <param name="deck_">TheatreDeckDataのインスタンス</param>
	/// <param name="isFriend_">フレンドシアターの場合はtrue</param>
	public void Setting(TheatreDeckData deck_, bool isFriend_)
	{
		if (deck_ != null)
		{
			// Own theatre reads the plain fields and a friend's theatre reads the friend-prefixed
			// fields; nothing else differs between the branches.
			if (!isFriend_)
			{
				this.stageId = deck_.stageIdx;
				this.wallId = deck_.wallIdx;
				this.floorId = deck_.floorIdx;
				this.chairId = deck_.chairIdx;
				// The deck's array reference is stored as is, so element changes made through
				// either object are seen by both; Clone and Copy allocate a new array instead.
				this.interiorId = deck_.interiorIdx;
			}
			else
			{
				this.stageId = deck_.friendStageIdx;
				this.wallId = deck_.friendWallIdx;
				this.floorId = deck_.friendFloorIdx;
				this.chairId = deck_.friendChairIdx;
				this.interiorId = deck_.friendInteriorIdx;
			}
			
			Debug.Log("Layout Target Deck : ");
			Debug.Log("stage = " + deck_.stageIdx);
			Debug.Log("wall = " + deck_.wallIdx);
			Debug.Log("floor = " + deck_.floorIdx);
			Debug.Log("chair = " + deck_.chairIdx);
		}
		else
		{
			// A null deck leaves every field unchanged.
			Debug.LogError("TheatreDeckData is null.");
		}
	}

	/// <summary>
	/// インスタンスをコピーします
	/// </summary>
	/// <returns>LayoutTheatreDeckDataのインスタンス</returns>
	public LayoutTheatreDeckData Clone()
	{
		// The constructor's twelve-slot array is replaced below by one sized to this instance's
		// array.
		LayoutTheatreDeckData newLayoutTheatreDeckData = new LayoutTheatreDeckData();

		newLayoutTheatreDeckData.stageId = this.stageId;
		newLayoutTheatreDeckData.wallId = this.wallId;
		newLayoutTheatreDeckData.floorId = this.floorId;
		newLayoutTheatreDeckData.chairId = this.chairId;

		newLayoutTheatreDeckData.interiorId = new int[this.interiorId.Length];
		for (int index = 0; index < this.interiorId.Length; index++)
		{
			newLayoutTheatreDeckData.interiorId[index] = this.interiorId[index];
		}

		// Shared reference: clone and source point to the same Hashtable until a GetSkillBonusText
		// call on either one replaces its own field.
		newLayoutTheatreDeckData.effectSklHash = this.effectSklHash;

		return (newLayoutTheatreDeckData);
	}

	/// <summary>
	/// 別のインスタンスからコピーします
	/// </summary>
	public void Copy(LayoutTheatreDeckData data_)
	{
		this.stageId = data_.stageId;
		this.wallId = data_.wallId;
		this.floorId = data_.floorId;
		this.chairId = data_.chairId;

		// A fresh array sized to the source, so later edits to either interior array stay
		// separate.
		this.interiorId = new int[data_.interiorId.Length];
		for (int index = 0; index < data_.interiorId.Length; index++)
		{
			this.interiorId[index] = data_.interiorId[index];
		}

		// Shared by reference, as in Clone.
		this.effectSklHash = data_.effectSklHash;

	}

	/// <summary>
	/// スキル補正ボーナスを返します
	/// </summary>
	public TheatreDeckData.SkillBonus GetSkillBonus()
	{
		// Every ID must be a valid index into its UserStatus list; stage, wall, floor and chair
		// are always looked up, interiors only when not -1.
		TheatreDeckData.SkillBonus bonus = new TheatreDeckData.SkillBonus();

		// Indexed by seriesId, so only series 0 to 3 fit; bonus.skill is indexed by effectId and
		// has 255 slots.
		int[] seriesAry = new int[4];		// シリーズID別カウンタ
		bonus.series = new float[255];
		bonus.skill = new float[255];

		// ステージ
		AvatarData data = Singleton<UserStatus>.GetInstance().stageList[this.stageId];
		// An item adds to a skill only when skillName is set and to a series only when seriesName
		// is set; the two checks are independent, so one item can do both.
		if (data.skillName != null)
		{
			bonus.skill[(int)data.effectId] += data.effectBonus;
		}
		if (data.seriesName != null)
		{
			// series
			seriesAry[(int)data.seriesId] += 1;
		}
		// 壁紙
		data = Singleton<UserStatus>.GetInstance().wallList[this.wallId];
		if (data.skillName != null)
		{
			bonus.skill[(int)data.effectId] += data.effectBonus;
		}
		if (data.seriesName != null)
		{
			// series
			seriesAry[(int)data.seriesId] += 1;
		}
		// 床
		data = Singleton<UserStatus>.GetInstance().floorList[this.floorId];
		if (data.skillName != null)
		{
			bonus.skill[(int)data.effectId] += data.effectBonus;
		}
		if (data.seriesName != null)
		{
			// series
			seriesAry[(int)data.seriesId] += 1;
		}
		// 椅子
		data = Singleton<UserStatus>.GetInstance().chairList[this.chairId];
		if (data.skillName != null)
		{
			bonus.skill[(int)data.effectId] += data.effectBonus;
		}
		if (data.seriesName != null)
		{
			// series
			seriesAry[(int)data.seriesId] += 1;
		}
		// Interiors are read the same way as the four fixed items.
		for (int i = 0; i < this.interiorId.Length; i++)
		{
			if (this.interiorId[i] == -1)
			{
				continue;
			}
			data = Singleton<UserStatus>.GetInstance().interiorList[this.interiorId[i]];
			if (data.skillName != null)
			{
				// skill
				bonus.skill[(int)data.effectId] += data.effectBonus;
			}
			if (data.seriesName != null)
			{
				// series
				seriesAry[(int)data.seriesId] += 1;
			}
		}
		// ボーナス加算
		if (Singleton<UserStatus>.GetInstance().seriesDataList != null)
		{
			// Only the first four entries of seriesDataList are read, matching the size of
			// seriesAry.
			for (int i = 0; i < 4; i++)
			{
				AvatarSeriesData sData = Singleton<UserStatus>.GetInstance().seriesDataList[i];
				// A series pays only when its count equals num exactly: with num 4, four matching
				// items add sData.bonus to bonus.series[i], while three or five add nothing.
				if (seriesAry[i] == sData.num)
				{	// 各シリーズごと揃ってたら
					bonus.series[i] += sData.bonus;
				}
			}
		}
		// bonus.series stays zero for every series when seriesDataList is null.
		return (bonus);
	}

	/// <summary>
	/// スキルの情報をハッシュに追加・更新します
	/// </summary>
	/// <param name="hash_">ハッシュテーブル</param>
	/// <param name="data_">スキルデータ</param>
	/// <param name="isSeries_">シリーズスキルならtrue</param>
	private void SetHashSkillInfo(Hashtable hash_, AvatarData data_, bool isSeries_ = false)
	{
		// Skill mode reads the item's skill fields and series mode its series fields; both keep
		// one entry per type/target pair.
		if (isSeries_ == false)
		{
			// スキル
			if (data_.skillText == null)
			{
				// Items without skill text add nothing.
				return;
			}

			// TEXT_INFOクラスをハッシュで管理（ID, [text,value]）、valueが大きければ上書き
			int hashId = (int)((data_.skillType & 0x0000FFFF) | (data_.skillTarget << 16) & 0xFFFF0000);
			if (hash_.ContainsKey(hashId) == false)
			{
				// A new placeholder has value 0 and null text, so only a positive value replaces
				// it.
				hash_.Add(hashId, new SKL_TEXT_INFO());
			}

			// Strictly greater only: on a tie the first stored text stays, and a lower value never
			// overwrites a higher one.
			if ((hash_[hashId] as SKL_TEXT_INFO).value < data_.skillValue)
			{
				SKL_TEXT_INFO item = new SKL_TEXT_INFO();
				item.text = data_.skillText;
				item.value = data_.skillValue;
				hash_[hashId] = item;
			}
		}
		else
		{
			// シリーズスキル
			int hashId = (int)((data_.seriesType & 0x0000FFFF) | (data_.seriesTarget << 16) & 0xFFFF0000);
			if (hash_.ContainsKey(hashId) == false)
			{
				hash_.Add(hashId, new SKL_TEXT_INFO());
			}

			if ((hash_[hashId] as SKL_TEXT_INFO).value < data_.seriesValue)
			{
				SKL_TEXT_INFO item = new SKL_TEXT_INFO();
				item.text = data_.seriesText;
				item.value = data_.seriesValue;
				hash_[hashId] = item;
			}
		}
	}

	/// <summary>
	/// スキル補正ボーナスをテキストで返します
	/// </summary>
	public string GetSkillBonusText()
	{
		// Builds a fresh table holding the strongest text per type/target, adds a series text when
		// a series is complete, then joins the texts with a full-width space after each.
		string bonusText = string.Empty;

		AvatarData data;
		AvatarData lastSeriesData = null;				// 最後に見つけたシリーズデータ
		// 255 counters here, though only the first four are checked below.
		int[] seriesAry = new int[255];		// シリーズID別カウンタ
		string lastText = string.Empty;

		Hashtable hash = new Hashtable();
		List<string> newItemList = new List<string>();
		int iskip = 0;

		// ステージ
		data = Singleton<UserStatus>.GetInstance().stageList[this.stageId];
		// Unlike GetSkillBonus, values are not summed: each key keeps only the highest value's
		// text.
		this.SetHashSkillInfo(hash, data, false);

		if (data.seriesName != null)
		{
			// series
			seriesAry[(int)data.seriesId]++;
			// Only the stage sets lastSeriesData, so without a stage series no series text is
			// added, even if other items complete a series.
			lastSeriesData = data;
		}
		// 壁紙
		data = Singleton<UserStatus>.GetInstance().wallList[this.wallId];
		this.SetHashSkillInfo(hash, data, false);
		if (data.seriesName != null)
		{
			// series
			seriesAry[(int)data.seriesId] += 1;
		}
		// 床
		data = Singleton<UserStatus>.GetInstance().floorList[this.floorId];
		this.SetHashSkillInfo(hash, data, false);
		if (data.seriesName != null)
		{
			// series
			seriesAry[(int)data.seriesId] += 1;
		}
		// 椅子
		data = Singleton<UserStatus>.GetInstance().chairList[this.chairId];
		this.SetHashSkillInfo(hash, data, false);
		if (data.seriesName != null)
		{
			// series
			seriesAry[(int)data.seriesId] += 1;
		}
		// Interiors add skill text and are counted toward a series, as in GetSkillBonus.
		for (int i = 0; i < this.interiorId.Length; i++)
		{
			if (this.interiorId[i] == -1)
			{
				continue;
			}
			data = Singleton<UserStatus>.GetInstance().interiorList[this.interiorId[i]];
			this.SetHashSkillInfo(hash, data, false);
			if (data.seriesName != null)
			{
				// series
				seriesAry[(int)data.seriesId] += 1;
			}
		}

		// ボーナス加算
		if (lastSeriesData != null && Singleton<UserStatus>.GetInstance().seriesDataList != null)
		{
			// A series counts as complete at exactly its required piece count, and only the first
			// match adds text; its text always comes from the stage's series.
			for (int i = 0; i < 4; i++)
			{
				if (seriesAry[i] == Singleton<UserStatus>.GetInstance().seriesDataList[i].num)
				{	// 各シリーズごと揃ってたら
					this.SetHashSkillInfo(hash, lastSeriesData, true);
					break;
				}
			}
		}

		// スキル発動箇所を出力、前の値から増えていたら差分を出力
		if (this.effectSklHash == null)
		{
			// No previous table, so texts are joined without markers; Hashtable key order is not
			// defined, so the text order can vary between calls.
			foreach (int key in hash.Keys)
			{
				SKL_TEXT_INFO text = (SKL_TEXT_INFO)hash[key];
				bonusText += text.text + "　";
			}
		}
		else
		{
			foreach (int key in hash.Keys)
			{
				SKL_TEXT_INFO text = (SKL_TEXT_INFO)hash[key];
				string addMarker = string.Empty;
				// A key is marked NEW when it is missing from the previous table or when its value
				// differs in either direction.
				if (this.effectSklHash.ContainsKey(key) == true)
				{
					SKL_TEXT_INFO hashText = (SKL_TEXT_INFO)this.effectSklHash[key];
					if (hashText.value != text.value)
					{
						// NGUI color markup wraps the marker; [-] ends the color.
						addMarker = "[FFa500]【NEW】[-]";
					}
				}
				else
				{
					addMarker = "[FFa500]【NEW】[-]";
				}
				bonusText += addMarker + text.text + "　";
			}
		}
		// Replacing the stored table makes the next call compare against this result, so a second
		// call with no layout change marks nothing.
		this.effectSklHash = hash;
		return (bonusText);
	}

	/// <summary>
	/// スキルの文字列と効果値を保持するためのクラス
	/// </summary>
	private class SKL_TEXT_INFO
	{
		/// <summary>
		/// Null until an item with a positive value replaces the placeholder.
		/// </summary>
		public string text;
		public int value;
	}

}
