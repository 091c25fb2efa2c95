/*
 * Keeps the program's master tables in memory in one singleton and answers lookups on them. Each
 * master kind has a Set method that files a record into its own Hashtable under a string key built
 * from the record's ids. Most Get methods rebuild the same key from int arguments and return null
 * when the table or key is absent. Most tables start null and are created on first insert, so a
 * Get before any Set yields null. Records that carry a date range are chosen through
 * GetActiveSystem or filtered through GetActiveList and IsActive against an int time. The avatar
 * index by musical is derived data and is rebuilt only when UpdateTheatreAvatarMstListByMusical
 * runs after avatars and their terms are loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using static MasterData;
using static MusicalData;

/// <summary>
/// Store for all master tables, reached through Singleton&lt;MasterStatus&gt;.GetInstance(), which
/// CheckNgWord also uses. No member takes a lock.
/// </summary>
public class MasterStatus : Singleton<MasterStatus>
{
	/// <summary>
	/// Backing value for CurrentVersionMstRevision; this class only stores it and never reads it
	/// for its own work.
	/// </summary>
	int m_currentVersionMstRevision;

	/// <summary>
	/// Keyed by the version record's id as a decimal string; it is public, so other code can read
	/// or change it directly.
	/// </summary>
	public Hashtable versionMasterList;		// バージョンマスターリスト
	/// <summary>
	/// Maps the numeric NgWord type, as a string, to a List&lt;NgWord&gt; in registration order;
	/// GetNgWord walks it by type number.
	/// </summary>
	Hashtable NgWordList;					// NGワードリスト
	Hashtable seriesMstList;				// シリーズマスターリスト
	/// <summary>
	/// Keyed by card_mst_id as a decimal string and handed out unchanged through GetCardMstList.
	/// </summary>
	Hashtable cardMstList;					// カードマスターリスト
	/// <summary>
	/// System tables like this one hold several dated records keyed by id, and GetActiveSystem
	/// picks one of them for a given time.
	/// </summary>
	Hashtable cardFusionSystemList;			// カードフュージョンシステムリスト
	Hashtable cardGrowTypeList;				// カード成長タイプリスト
	/// <summary>
	/// Maps card_mst_id to a List&lt;CardSkillMst&gt; that is re-sorted by descending priority on
	/// every insert.
	/// </summary>
	Hashtable CardSkillMstList;				// カードスキルマスターリスト
	Hashtable CardSkillDetailList;			// カードスキル詳細リスト
	Hashtable cardSkillGrowTypeList;		// カードスキル成長タイプリスト
	/// <summary>
	/// Same layout as CardSkillMstList: one priority-sorted list per card_mst_id.
	/// </summary>
	Hashtable CardLeaderSkillMstList;			// カードリーダースキルマスターリスト
	Hashtable CardLeaderSkillDetailList;		// カードリーダースキル詳細リスト
	Hashtable CardCommonSystemMstList;	// カード共通システムリスト

	Hashtable gachaSystemList;
	Hashtable gachaCommercialList;

	Hashtable theatreAvatarMstList;			// シアターアバターリスト
	Hashtable theatreAvatarTermsList;		// シアターアバター解開条件リスト
	/// <summary>
	/// Derived from theatreAvatarMstList and theatreAvatarTermsList by
	/// UpdateTheatreAvatarMstListByMusical; maps a musical id string to a
	/// List&lt;TheaterAvatarInfo&gt;.
	/// </summary>
	Hashtable theatreAvatarMstListByMusical;	// シアターアバターリスト（musicalＩＤ分け）

	Hashtable backstagePresentMstList;			// 贈り物リスト

	/// <summary>
	/// Keyed by record id and read through GetActiveSystem.
	/// </summary>
	Hashtable userDataSystemList;		// ユーザーデータリスト
	Hashtable userDataLvList;			// ユーザーデータリスト（レベル別）

	Hashtable performMstList;			// PERFORMマスターリスト
	Hashtable performSystemList;			// PERFORMマスターリスト
	Hashtable performMusicalGroupList;			// PERFORMマスターリスト
	Hashtable performMcGroupList;			// PERFORMマスターリスト
	Hashtable performSeriesBonusList;			// PERFORMマスターリスト

	Hashtable StorySystemList;				// ストーリーシステムリスト
	/// <summary>
	/// Each story kind has its own table keyed by story_mst_id, so the same id can exist in several
	/// kinds without clashing.
	/// </summary>
	Hashtable StoryMainList;				// ストーリーリスト（メイン）
	Hashtable StoryNewbieList;				// ストーリーリスト（ビギナーズ）
	Hashtable StoryMemberList;				// ストーリーリスト（メンバー）
	Hashtable StoryLovelyList;				// ストーリーリスト（ラブリーノート）
	Hashtable StoryBackstageList;			// ストーリーリスト（バックステージ）
	Hashtable StoryEventList;				// ストーリーリスト（イベント）
	Hashtable StoryClearRewardList;			// ストーリーリスト（クリア報酬）
	Hashtable SkillContinueTermsList;		// 次のターンに継続しているかどうかをみるスキルの条件
	Hashtable SkillProcTermsList;			// スキルに発動かどうかをみるスキルの条件
	Hashtable SkillTargetTermsList;			// スキルの対象がどのカードなのか判定する条件リスト
	/// <summary>
	/// Maps character_mst_id to a List&lt;CharacterLovely&gt;, filled the same way as NgWordList.
	/// </summary>
	Hashtable CharacterLovelytList;			// キャラクター別ラブノートリスト
	/// <summary>
	/// Keyed by record id; the CPK lookups filter it by time, then by stage, file name or name
	/// prefix.
	/// </summary>
	Hashtable CpkFileVersiontList;			// CPKファイルバージョン情報
	/// <summary>
	/// Unlike the other tables this one is created up front. It holds one Hashtable per MASTER_TYPE
	/// name, each keyed by its records' GetMasterKey result.
	/// </summary>
	Dictionary<string, Hashtable> EventMasterInternalList = new Dictionary<string, Hashtable>();	// イベント専用マスターリストのポインタリスト
	Hashtable UserAgreeList;				// ユーザーアグリーリスト

	/// <summary>
	/// Keyed by asset_id; GetAssetMstByTypeValue searches the same table by type and value instead.
	/// </summary>
	Hashtable AssetMstList;					// アセットマスターリスト
	/// <summary>
	/// Holds one whole TouringTheaterMst object rather than a keyed table; SetTouringTheaterMst
	/// replaces it.
	/// </summary>
	TouringTheaterMst TouringTheaterMstList;				// 巡演シアターマスターリスト
	/// <summary>
	/// Public and replaced as a whole by SetCollectionTreeMst; null until that call.
	/// </summary>
	public List<CollectionTreeMst> CollectionTreeMstList;		// 系統樹マスターリスト
	public List<CollectionTreeAssetMst> CollectionTreeAssetMst;	// 系統樹進捗ごとの再生ムービーマスター

	/// <summary>
	/// Stores _data under _key in _hash and creates the table on first use. A null _data is ignored
	/// and leaves _hash untouched, even if it is still null. An existing entry with the same key is
	/// removed first, because Hashtable.Add throws on a duplicate key, so the last record
	/// registered for a key wins. _hash is passed by ref so that a newly created table is written
	/// back into the caller's field.
	/// </summary>
	static void SetMasterData<DataType> (ref Hashtable _hash, string _key, DataType _data) {
		if(_data==null)return;

		if(_hash==null)_hash = new Hashtable();
		if(_hash.ContainsKey(_key))_hash.Remove(_key);
		_hash.Add(_key, _data);
	}

	/// <summary>
	/// Appends _data to the list stored under _key and creates the table and the list when needed,
	/// so every record sharing a key is kept in arrival order. The list is created as
	/// List&lt;DataType&gt; on the first call for a key, and later calls cast to
	/// List&lt;DataType&gt;. Every call for one table must therefore use the same DataType, or the
	/// cast throws InvalidCastException. Null _data is ignored.
	/// </summary>
	static void SetMasterDataByList<DataType> (ref Hashtable _hash, string _key, DataType _data) {
		if(_data==null)return;

		if(_hash==null)_hash = new Hashtable();
		if(!_hash.ContainsKey(_key))_hash.Add(_key, new List<DataType>());

		((List<DataType>)_hash[_key]).Add(_data);
	}

	/// <summary>
	/// Picks one record from a table of MasterBase.System values for time _time. When _recodeId is
	/// above zero it returns the record with that id, or the first entry enumerated if no id
	/// matches. Otherwise it returns the record with the highest id among those whose date range
	/// covers _time, both ends included. active_flg is not consulted. _list must not be null,
	/// because foreach over a null table throws NullReferenceException.
	/// </summary>
	static MasterBase.System GetActiveSystem(int _time, Hashtable _list, int _recodeId=0)
	{
		int retId = 0;
		MasterBase.System retData = null;
		bool retActive = false;

		// An empty table leaves retData null, and the method returns null.
		foreach(DictionaryEntry item in _list)
		{
			MasterBase.System d = (MasterBase.System)item.Value;
			// The first entry enumerated is always taken as the starting candidate, whether or not
			// it covers _time; later entries can only replace it through the branches below.
			if(retData!=null)
			{
				// Id lookup skips entries with other ids and stops at the first match. If the very
				// first entry already matches, the break further down ends the loop before this
				// branch is reached.
				if(_recodeId>0)
				{
					if(_recodeId!=d.id)continue;
					retId = d.id;
					retData = d;
					break;
				}
				else
				{
					// Once the candidate covers _time, lower ids are skipped, but an equal id still
					// goes on to the time test. Among entries covering _time, the one with the
					// highest id wins, e.g. ids 3 and 7 both active gives 7.
					if( retActive && retId > d.id )continue;
					// To get this far, an entry either faces an inactive candidate or has an id at
					// least as high as an active one, and it must still cover _time. Example: ids
					// 3 (inactive) and 5 (active) give 5 in either order. If no entry is active,
					// the first one enumerated stays, and Hashtable order decides which one that
					// is.
					int _start = Utility.DateTime2UnixTime(d.start_date_utc);
					int _end   = Utility.DateTime2UnixTime(d.end_date_utc);
					if( _start>_time || _time>_end )continue;
				}
			}
			retId = d.id;
			retData = d;
			// retActive tells the branch above whether a lower id may still replace the candidate.
			// After the first entry it is always true, because every replacement has just passed
			// the time test.
			retActive = Utility.DateTime2UnixTime(d.start_date_utc) <= _time && _time <= Utility.DateTime2UnixTime(d.end_date_utc);
			// With _recodeId 0, this also ends the search at any accepted entry whose id is 0.
			if(_recodeId==retId)break;
		}

		return retData;
	}



	/// <summary>
	/// Returns a new list of the items in _list that pass IsActive for _time, in the same order as
	/// _list, so a list kept sorted by priority stays sorted. Each item is cast through object to
	/// MasterBase.ActiveTime, so DataType must convert to that type or the cast throws
	/// InvalidCastException. When _time is 0, only active_flg is checked.
	/// </summary>
	static List<DataType> GetActiveList<DataType> (List<DataType> _list, int _time = 0)
	{
		List<DataType> ret = new List<DataType>();
		foreach(var asd in _list)
		{
			if( !IsActive((MasterBase.ActiveTime)(object)asd, _time) ) continue;
			ret.Add(asd);
		}

		return ret;
	}

	/// <summary>
	/// Same filter over a Hashtable's values. The result follows Hashtable enumeration order, which
	/// is not defined, and each kept value is cast to DataType.
	/// </summary>
	static List<DataType> GetActiveList<DataType> (Hashtable _list, int _time = 0)
	{
		List<DataType> ret = new List<DataType>();
		foreach(var item in _list.Values)
		{
			if( !IsActive((MasterBase.ActiveTime)item, _time) ) continue;
			ret.Add((DataType)item);
		}

		return ret;
	}


	/// <summary>
	/// An entry counts as active only when active_flg is set. When _time is positive, it must also
	/// fall inside the dates after Utility.DateTime2UnixTime conversion, both ends included.
	/// Example: start 100 and end 200 give true for 100, 150 or 200 and false for 99 or 201. A
	/// _time of 0 or below skips the date test.
	/// </summary>
	static bool IsActive(MasterBase.ActiveTime _timeData, int _time)
	{
		if( !_timeData.active_flg )return false;

		if(_time>0)
		{
			int _start = Utility.DateTime2UnixTime(_timeData.start_date_utc);
			int _end   = Utility.DateTime2UnixTime(_timeData.end_date_utc);
			if( _start>_time || _time>_end )return false;
		}
		return true;
	}


	// -------------------------------------------------------------------------------------------
	// バージョンマスター
	// -------------------------------------------------------------------------------------------
	public int CurrentVersionMstRevision {
		get {
			return m_currentVersionMstRevision;
		}
		set {
			m_currentVersionMstRevision = value;
		}
	}

	/// <summary>
	/// バージョンマスターの登録
	/// </summary>
	/// <param name="_data">バージョンマスターデータ.</param>
	public void SetVersionMaster(VersionMaster _data) {
		if(_data==null)return;
		if(versionMasterList==null)versionMasterList = new Hashtable();

		// The table is keyed by id alone, so two records with the same id but different names
		// replace each other.
		string _key = string.Empty + _data.id;

		//----/ 差分があるか / ------//
		string _typeKey = _data.name + _data.id.ToString();
		// _typeKey joins name and id with no separator; for example, name "X" and id 3 give "X3".
		// MasterManager's download revision for that key is compared with the record's revision,
		// and IsNotUpdate is true only when they are equal. The flag is set once here, so a later
		// change to the download revision is seen only after the record is registered again.
		int _DlRevision = MonoSingleton<MasterManager>.GetInstance().GetDownloadRevision(_typeKey);
		if(_data.revision == _DlRevision) {
			_data.IsNotUpdate = true;
		} else {
			_data.IsNotUpdate = false;
		}
		//---------------------------//

		if(versionMasterList.ContainsKey(_key))versionMasterList.Remove(_key);
		// The old record with this id was removed just before, so Add cannot throw and the newest
		// record replaces it.
		versionMasterList.Add(_key, _data);
	}

	// -------------------------------------------------------------------------------------------
	// NGワード(複数登録)
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// NG判定ワードの登録.
	/// </summary>
	/// <param name="_data">データ</param>
	/// <param name="isInit">登録前にリストを初期化するか</param>
	public void SetNgWord(NgWord _data, bool isInit)
	{
		// Passing true discards the whole table, including every other type's words, before this
		// word is added; passing false appends to what is already there.
		if( isInit )NgWordList = null;
		// _data must not be null: its type is read here, before the null test inside
		// SetMasterDataByList.
		string _key = string.Empty + _data.type;
		SetMasterDataByList(ref NgWordList, _key, _data);
	}

	/// <summary>
	/// NGワードのNG判定取得.
	/// </summary>
	/// <param name="_type">チェックタイプ</param>
	/// <param name="_text">判定文字列</param>
	/// <param name="_word">判定ワード/出力</param>
	/// <returns>-1=無し / その他=文字列IDX</returns>
	public int GetNgWord(NgWord.TYPE _type, string _text, out string _word)
	{
		// Types are checked from 0 up to the given one inclusive, so a check at a higher type also
		// applies every lower type's words. Example: a TYPE whose value is 2 searches keys "0",
		// "1" and "2" in that order, and types with no words registered are skipped.
		for(int i=0; i<=(int)_type; i++)
		{
			string _key = string.Empty + i;
			// With no words registered at all, the loop stops and the method reports no match.
			if(NgWordList==null)break;
			if(!NgWordList.ContainsKey(_key))continue;

			CompareInfo myComp = CultureInfo.CurrentCulture.CompareInfo;
			CompareOptions co = CompareOptions.None;
			List<NgWord> _list = (List<NgWord>)NgWordList[_key];
			foreach(NgWord _item in _list)
			{
				// CompareInfo.IndexOf follows the current culture's rules with
				// CompareOptions.None, so matching is case sensitive and can differ between device
				// locales. The first word in registration order that occurs anywhere wins, even if
				// another word appears earlier in _text, and the position of its match is
				// returned.
				int ret = ((myComp).IndexOf(_text, _item.word, co));
				if(ret>-1)
				{
					_word = _item.word;
					return ret;
				}
			}
		}
		// No match: _word is null and -1 is returned, which CheckNgWord reads as allowed.
		_word = null;
		return -1;
	}

	/// <summary>
	/// NGチェック.
	/// </summary>
	/// <returns>入力禁止=true</returns>
	/// <param name="_type">チェックタイプ</param>
	/// <param name="_text">チェック文字列</param>
	/// <param name="_disp_text">調整済み文字列</param>
	public bool CheckNgWord(NgWord.TYPE _type, string _text, out string _disp_text, string _form_start=null, string _form_end=null)
	{
		// _disp_text starts as the unchanged input, so it is returned as it is when nothing is
		// found.
		_disp_text = _text;
		string _word;
		// The symbol check runs first. When it finds something, the NG word search is skipped and
		// both ret and _word come from the symbol checker.
		int ret = UnregisteredFontChecker.getStringNGUISymbol(_text, out _word);
		if(ret > -1) {
			// ASCII square brackets in the display text become full-width ones. Each replacement
			// swaps one character for one, so ret still points to the same place in _disp_text.
			_disp_text = _disp_text.Replace("[", "［").Replace("]", "］");
		}
		else {
			// Goes through the singleton instance rather than this and takes the index of the
			// first NG word found, as GetNgWord defines it.
			ret = Singleton<MasterStatus>.GetInstance().GetNgWord(_type, _text, out _word);
		}
		
		if(ret > -1) {
			// Markers are added only when both are given. The end marker is inserted first, after
			// the word, so inserting the start marker at ret does not move it. Example: "abcNGdef"
			// with ret 3, word "NG" and markers "<" and ">" becomes "abcNG>def" and then
			// "abc<NG>def".
			if(_form_start != null && _form_end != null) {
				_disp_text = _disp_text.Insert(ret + _word.Length, _form_end);
				_disp_text = _disp_text.Insert(ret, _form_start);
			}
			return true;
		}
		return false;
	}

	// -------------------------------------------------------------------------------------------
	// シリーズマスター
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// シリーズマスターの登録.
	/// </summary>
	/// <param name="_data">シリーズマスターデータ</param>
	public void SetSeriesMst(SeriesMst _data)
	{
		// _data must not be null: its id is read to build the key before SetMasterData's own null
		// test. The same holds for every setter that builds a key from _data before calling the
		// helper.
		string _key = string.Empty + _data.series_mst_id;
		SetMasterData<SeriesMst>(ref seriesMstList, _key, _data);
	}

	/// <summary>
	/// シリーズマスターの取得.
	/// </summary>
	/// <returns>取得したシリーズマスター(取れない時はnull)</returns>
	/// <param name="_mstId">シリーズマスターID</param>
	public SeriesMst GetSeriesMst(int _mstId)
	{
		// The id is turned back into the same decimal string used at registration, so id 15 reads
		// key "15". A missing table or key yields null.
		string _key = string.Empty + _mstId;
		if(seriesMstList==null)return null;
		if(!seriesMstList.ContainsKey(_key))return null;
		return (SeriesMst)seriesMstList[_key];
	}

	// -------------------------------------------------------------------------------------------
	// カードマスター
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// カードマスターの登録.
	/// </summary>
	/// <param name="_data">カードマスターデータ</param>
	public void SetCardMst(CardMst _data)
	{
		string _key = string.Empty + _data.card_mst_id;
		SetMasterData<CardMst>(ref cardMstList, _key, _data);
	}

	/// <summary>
	/// カードマスターの取得.
	/// </summary>
	/// <returns>取得したカードマスター(取れない時はnull)</returns>
	/// <param name="_mstId">カードマスターID</param>
	public CardMst GetCardMst(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(cardMstList==null)return null;
		if(!cardMstList.ContainsKey(_key))return null;
		return (CardMst)cardMstList[_key];
	}

	// -------------------------------------------------------------------------------------------
	// カードマスター
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// カードマスターリストの取得.
	/// </summary>
	public Hashtable GetCardMstList
	{
		// Returns the live table, not a copy. It is null until the first card is registered, and
		// changes made through it change what GetCardMst sees.
		get{return cardMstList;}
	}
	
	// -------------------------------------------------------------------------------------------
	// カードフュージョンシステム
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// カードフュージョンシステムの登録.
	/// </summary>
	/// <param name="_data">カードフュージョンシステムデータ.</param>
	public void SetCardFusionSystem(CardFusionSystem _data) {
		// Keyed by record id, so several dated records can coexist; GetCardFusionSystem chooses
		// among them.
		string _key = string.Empty + _data.id;
		SetMasterData<CardFusionSystem>(ref cardFusionSystemList, _key, _data);
	}

	/// <summary>
	/// カードフュージョンシステムの取得.
	/// </summary>
	/// <returns>カードフュージョンシステム(取れない時はnull)</returns>
	/// <param name="_time">経過時間.</param>
	/// <param name="_recodeId">ID指定の場合は、レコードID、通常は「0」.</param>
	public CardFusionSystem GetCardFusionSystem(int _time, int _recodeId=0)
	{
		// With _recodeId above zero, GetActiveSystem returns that record; otherwise it returns the
		// active record with the highest id. The table must already exist, because a null table
		// throws inside GetActiveSystem. Casting a null result gives null.
		MasterBase.System retData = GetActiveSystem(_time, cardFusionSystemList, _recodeId);
		return (CardFusionSystem)retData;
	}

	// -------------------------------------------------------------------------------------------
	// カード成長タイプ
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// カード成長タイプの登録.
	/// </summary>
	/// <param name="_data">カード成長タイプデータ</param>
	public void SetCardGrowType(CardGrowType _data) {
		// The key joins grow type and level with an underscore, so type 2 and level 10 give
		// "2_10". The separator keeps pairs such as (1, 23) and (12, 3) apart.
		string _key = string.Empty + _data.grow_type + "_" + _data.level;
		SetMasterData<CardGrowType>(ref cardGrowTypeList, _key, _data);
	}

	/// <summary>
	/// カード成長タイプの取得.
	/// </summary>
	/// <returns>取得したカード成長タイプ(取れない時はnull)</returns>
	/// <param name="_type">成長タイプ</param>
	/// <param name="_level">レベル</param>
	public CardGrowType GetCardGrowType(int _type, int _level)
	{
		// Must build the key exactly as SetCardGrowType does, or the lookup misses.
		string _key = string.Empty + _type + "_" + _level;
		if(cardGrowTypeList==null)return null;
		if(!cardGrowTypeList.ContainsKey(_key))return null;
		return (CardGrowType)cardGrowTypeList[_key];
	}


	// -------------------------------------------------------------------------------------------
	// カードスキルマスター
	// -------------------------------------------------------------------------------------------
	static readonly Comparison<CardSkillMst> compare_cardSkillMst = (CardSkillMst mca1, CardSkillMst mca2) => {
		// Subtracting the first priority from the second sorts in descending priority, so
		// priorities 1, 5 and 3 end up ordered 5, 3, 1.
		return mca2.priority-mca1.priority;
	};

	/// <summary>
	/// カードスキルマスターの登録.
	/// </summary>
	/// <param name="_data">カードスキルマスターデータ</param>
	public void SetCardSkillMst(CardSkillMst _data)
	{
		// Unlike the keyed setters, this one checks for a null record before reading any field.
		if(_data==null)return;
		if(CardSkillMstList==null)CardSkillMstList = new Hashtable();

		// Every skill for one card shares the card id as its key and goes into one list.
		string _key = string.Empty + _data.card_mst_id;

		List<CardSkillMst> _list = null;
		if(CardSkillMstList.ContainsKey(_key)) {
			_list = (List<CardSkillMst>)CardSkillMstList[_key];
			// The list is taken out and put back under the same key, so the stored list object
			// stays the same while it grows.
			CardSkillMstList.Remove(_key);
		}
		else {
			_list = new List<CardSkillMst>();
		}
		_list.Add(_data);
		// Re-sorting after each add keeps the list in descending priority at all times. List.Sort
		// is not stable, so skills with equal priority may change places relative to each other.
		_list.Sort(compare_cardSkillMst);

		CardSkillMstList.Add(_key, _list);
	}

	/// <summary>
	/// カードスキルマスターの取得.
	/// </summary>
	/// <returns>取得したカードスキルマスター(取れない時はnull)</returns>
	/// <param name="_mstId">カードマスターID</param>
	public List<CardSkillMst> GetCardSkillMst(int _mstId, int _time = 0)
	{
		string _key = string.Empty + _mstId;
		// A negative id returns null before the table is consulted.
		if(_mstId<0)return null;
		if(CardSkillMstList==null)return null;
		if(!CardSkillMstList.ContainsKey(_key))return null;

		List<CardSkillMst> _temp = (List<CardSkillMst>)CardSkillMstList[_key];
		// Returns a new filtered list in priority order, so callers can change it without touching
		// the stored one. A _time of 0 drops only entries whose active_flg is off. A card with no
		// active skills gives an empty list, not null.
		List<CardSkillMst> retList = GetActiveList(_temp, _time);
		return retList;
	}

	// -------------------------------------------------------------------------------------------
	// カードスキル詳細
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// カードスキル詳細の登録.
	/// </summary>
	/// <param name="_data">カードスキル詳細データ</param>
	public void SetCardSkillDetail(CardSkillDetail _data)
	{
		string _key = string.Empty + _data.card_skill_detail_mst_id;
		SetMasterData<CardSkillDetail>(ref CardSkillDetailList, _key, _data);
	}

	/// <summary>
	/// カードスキル詳細の取得.
	/// </summary>
	/// <returns>取得したカードスキル詳細(取れない時はnull)</returns>
	/// <param name="_mstId">カードスキル詳細ID</param>
	public CardSkillDetail GetCardSkillDetail(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(CardSkillDetailList==null)return null;
		if(!CardSkillDetailList.ContainsKey(_key))return null;
		return (CardSkillDetail)CardSkillDetailList[_key];
	}

	// -------------------------------------------------------------------------------------------
	// カードスキル成長タイプ
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// カードスキル成長タイプの登録.
	/// </summary>
	/// <param name="_data">カードスキル成長タイプデータ</param>
	public void SetCardSkillGrowType(CardSkillGrowType _data) {
		// Three-part key joined by underscores; card type 1, rarity 4 and level 60 give "1_4_60".
		string _key = string.Empty + _data.card_type + "_" + _data.rarity + "_" + _data.level;
		SetMasterData(ref cardSkillGrowTypeList, _key, _data);
	}


	/// <summary>
	/// カードスキル成長タイプの取得.
	/// </summary>
	/// <returns>取得したカードスキル成長タイプ(取れない時はnull)</returns>
	/// <param name="_cardType">カードタイプ</param>
	/// <param name="_rarity">レアリティ</param>
	/// <param name="_level">レベル</param>
	public CardSkillGrowType GetCardSkillGrowType(int _cardType, int _rarity, int _level)
	{
		// Must match SetCardSkillGrowType's part order exactly, or the lookup misses.
		string _key = string.Empty + _cardType + "_" + _rarity + "_" + _level;
		if(cardSkillGrowTypeList==null)return null;
		if(!cardSkillGrowTypeList.ContainsKey(_key))return null;
		return (CardSkillGrowType)cardSkillGrowTypeList[_key];
	}



	// -------------------------------------------------------------------------------------------
	// カードリーダースキルマスター
	// -------------------------------------------------------------------------------------------
	static readonly Comparison<CardLeaderSkillMst> compare_cardLeaderSkillMst = (CardLeaderSkillMst mca1, CardLeaderSkillMst mca2) => {
		return mca2.priority-mca1.priority;
	};
	/// <summary>
	/// カードリーダースキルマスターの登録.
	/// </summary>
	/// <param name="_data">カードリーダースキルマスターデータ</param>
	public void SetCardLeaderSkillMst(CardLeaderSkillMst _data)
	{
		// Same storage rules as SetCardSkillMst: one list per card_mst_id, re-sorted by descending
		// priority after each insert, with null rejected before any field is read.
		if(_data==null)return;
		if(CardLeaderSkillMstList==null)CardLeaderSkillMstList = new Hashtable();

		string _key = string.Empty + _data.card_mst_id;
		List<CardLeaderSkillMst> _list = null;
		if(CardLeaderSkillMstList.ContainsKey(_key)) {
			_list = (List<CardLeaderSkillMst>)CardLeaderSkillMstList[_key];
			CardLeaderSkillMstList.Remove(_key);
		}
		else {
			_list = new List<CardLeaderSkillMst>();
		}
		_list.Add(_data);
		_list.Sort(compare_cardLeaderSkillMst);

		CardLeaderSkillMstList.Add(_key, _list);
	}

	/// <summary>
	/// カードリーダースキルマスターの取得.
	/// </summary>
	/// <returns>取得したカードリーダースキルマスター(取れない時はnull)</returns>
	/// <param name="_mstId">カードマスターID</param>
	public List<CardLeaderSkillMst> GetCardLeaderSkillMst(int _mstId, int _time = 0)
	{
		string _key = string.Empty + _mstId;
		if(_mstId<0)return null;
		if(CardLeaderSkillMstList==null)return null;
		if(!CardLeaderSkillMstList.ContainsKey(_key))return null;

		List<CardLeaderSkillMst> _temp = (List<CardLeaderSkillMst>)CardLeaderSkillMstList[_key];
		// As with card skills, the result is a new list filtered by IsActive that keeps priority
		// order.
		List<CardLeaderSkillMst> retList = GetActiveList(_temp, _time);
		return retList;
	}

	// -------------------------------------------------------------------------------------------
	// カードリーダースキル詳細
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// カードリーダースキル詳細の登録.
	/// </summary>
	/// <param name="_data">カードリーダースキル詳細データ</param>
	public void SetCardLeaderSkillDetail(CardLeaderSkillDetail _data)
	{
		string _key = string.Empty + _data.leader_skill_detail_mst_id;
		SetMasterData<CardLeaderSkillDetail>(ref CardLeaderSkillDetailList, _key, _data);
	}

	/// <summary>
	/// カードリーダースキル詳細の取得.
	/// </summary>
	/// <returns>取得したカードリーダースキル詳細(取れない時はnull)</returns>
	/// <param name="_mstId">カードリーダースキル詳細ID</param>
	public CardLeaderSkillDetail GetCardLeaderSkillDetail(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(CardLeaderSkillDetailList==null)return null;
		if(!CardLeaderSkillDetailList.ContainsKey(_key))return null;
		return (CardLeaderSkillDetail)CardLeaderSkillDetailList[_key];
	}

	// -------------------------------------------------------------------------------------------
	// カード共通システム
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// カード共通システムの登録.
	/// </summary>
	/// <param name="_data">カード共通システムデータ</param>
	public void SetCardCommonSystemMst(CardCommonSystemMst _data) {
		string _key = string.Empty + _data.id;
		SetMasterData<CardCommonSystemMst>(ref CardCommonSystemMstList, _key, _data);
	}


	/// <summary>
	/// カード共通システムの取得.
	/// </summary>
	/// <returns>カード共通システム(取れない時はnull)</returns>
	/// <param name="_time">経過時間.</param>
	public CardCommonSystemMst GetCardCommonSystemMst(int _time) 
	{
		// Unlike the other system getters, this one returns null for a missing table instead of
		// passing it to GetActiveSystem.
		if(CardCommonSystemMstList==null)return null;

		// A fixed record id of 0 means the choice is always made by time.
		MasterBase.System retData = GetActiveSystem(_time, CardCommonSystemMstList, 0);
		return (CardCommonSystemMst)retData;
	}

	// -------------------------------------------------------------------------------------------
	// ガチャシステム
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// ガチャシステムの登録.
	/// </summary>
	/// <param name="_data">ガチャシステムデータ</param>
	public void SetGachaSystem(GachaSystem _data)
	{
		string _key = string.Empty + _data.id;
		SetMasterData<GachaSystem>(ref gachaSystemList, _key, _data);
	}
	
	/// <summary>
	/// ガチャシステムの取得.
	/// </summary>
	/// <returns>ガチャシステム(取れない時はnull)</returns>
	/// <param name="_time">経過時間.</param>
	/// <param name="_recodeId">ID指定の場合は、レコードID、通常は「0」.</param>
	public GachaSystem GetGachaSystem(int _time, int _recodeId=0)
	{
		// Uses the same selection rules as GetCardFusionSystem.
		MasterBase.System retData = GetActiveSystem(_time, gachaSystemList, _recodeId);
		return (GachaSystem)retData;
	}

	static readonly Comparison<GachaCommercial> compare_gachaCommercial = (GachaCommercial com1, GachaCommercial com2) => {
		// Sorts by ascending index, so index values 3, 1 and 2 come out as 1, 2, 3.
		return com1.index-com2.index;
	};
	/// <summary>
	/// ガチャ商品の登録.
	/// </summary>
	/// <param name="_data">ガチャ商品データ.</param>
	public void SetGachaCommercial(GachaCommercial _data) {
		// Null is rejected here, before the id is read.
		if(_data==null)return;
		
		// Commercials are keyed by their own id rather than by gacha; GetGachaCommercial groups
		// them by scanning the whole table.
		string _key = string.Empty + _data.id;
		SetMasterData<GachaCommercial>(ref gachaCommercialList, _key, _data);
	}
	
	/// <summary>
	/// ガチャ商品の取得.
	/// </summary>
	/// <returns>ガチャ商品.</returns>
	/// <param name="_gachaMstId">ガチャマスターID.</param>
	public List<GachaCommercial> GetGachaCommercial(int _gachaMstId)
	{
		if(_gachaMstId<0)return null;
		if(gachaCommercialList==null)return null;

		List<GachaCommercial> retList = new List<GachaCommercial>();
		// Scans every registered commercial, so cost grows with the total count, and collects
		// those whose gacha_mst_id matches.
		foreach(GachaCommercial item in gachaCommercialList.Values)
		{
			if(item.gacha_mst_id != _gachaMstId)continue;
			retList.Add(item);
		}

		// The result is a new list sorted by index. An id with no commercials gives an empty list;
		// a negative id or an unregistered table gives null.
		retList.Sort(compare_gachaCommercial);

		return retList;
	}

	// -------------------------------------------------------------------------------------------
	// シアターアバター
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// シアターアバターマスターの登録.
	/// </summary>
	/// <param name="_data">シアターアバターマスターデータ</param>
	public void SetTheatreAvatarMst(TheatreAvatarMst _data)
	{
		string _key = string.Empty + _data.theatre_avatar_mst_id;
		SetMasterData<TheatreAvatarMst>(ref theatreAvatarMstList, _key, _data);
	}

	/// <summary>
	/// シアターアバターマスターの取得.
	/// </summary>
	/// <returns>取得したシアターアバターマスター(取れない時はnull)</returns>
	/// <param name="_mstId">シアターアバターマスターID</param>
	public TheatreAvatarMst GetTheatreAvatarMst(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(_mstId<0)return null;
		if(theatreAvatarMstList==null)return null;
		if(!theatreAvatarMstList.ContainsKey(_key))return null;
		return (TheatreAvatarMst)theatreAvatarMstList[_key];
	}

	// -------------------------------------------------------------------------------------------
	// シアターアバター解開条件
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// シアターアバター解開条件マスターの登録.
	/// </summary>
	/// <param name="_data">シアター解開条件マスターデータ</param>
	public void SetTheatreAvatarTerms(MasterBase.Terms _data)
	{
		string _key = string.Empty + _data.terms_mst_id;
		SetMasterData<MasterBase.Terms>(ref theatreAvatarTermsList, _key, _data);
	}

	/// <summary>
	/// シアター解開条件マスターの取得.
	/// </summary>
	/// <returns>取得したシアターアバター解開条件マスター(取れない時はnull)</returns>
	/// <param name="_mstId">シアター解開条件マスターID</param>
	public MasterBase.Terms GetTheatreAvatarTerms(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(_mstId<0)return null;
		if(theatreAvatarTermsList==null)return null;
		if(!theatreAvatarTermsList.ContainsKey(_key))return null;
		return (MasterBase.Terms)theatreAvatarTermsList[_key];
	}

	/// <summary>
	/// シアター解開条件マスターリスト（musicalID分け）の更新
	/// </summary>
	public void UpdateTheatreAvatarMstListByMusical()
	{
		// 初期化
		theatreAvatarMstListByMusical = null;

		// The index is cleared and rebuilt from scratch, so it reflects only the avatars and terms
		// registered at the time of the call. If either source table is missing, the index stays
		// null and every lookup by musical returns null.
		if (theatreAvatarMstList == null || theatreAvatarTermsList == null) return;

		foreach(TheatreAvatarMst mstItem in theatreAvatarMstList.Values)
		{
			// Avatars whose main terms record is not registered are left out of the index.
			MasterBase.Terms terms = GetTheatreAvatarTerms(mstItem.main_terms_mst_id);
			if (terms == null) continue;

			bool isXType		= false;
			int  unlockMusicalId = 0;

			// Conditions are numbered from 1 to terms.length inclusive. The value of the first
			// condition of type 4000 becomes the musical key, and an avatar without such a
			// condition is skipped.
			for (int i = 1; i <= terms.length; i++)
			{
				if(terms.getType(i)==4000)
				{
					unlockMusicalId  = terms.getValue(i);
					isXType		 = true;
					break;
				}
			}
			
			if(!isXType)continue;

			// isXType is reused as the found flag for the second pass.
			isXType = false;
			TheaterAvatarInfo.UNLOCK_TYPE unlockType = TheaterAvatarInfo.UNLOCK_TYPE.NONE;
			// This pass sets the unlock type. A condition of type 4002 with value 5 gives
			// S_RANK_CLEAR, and a condition of type 4003 gives FULL_COMBO; whichever comes first
			// by index wins. Example: (4000, 12), (4002, 3), (4003, 0) files the avatar under "12"
			// as FULL_COMBO, while (4000, 12), (4002, 3) alone skips it.
			for (int i = 1; i <= terms.length; i++)
			{
				if(terms.getType(i)==4002 && terms.getValue(i) == 5)
				{
					isXType = true;
					unlockType = TheaterAvatarInfo.UNLOCK_TYPE.S_RANK_CLEAR;
					break;
				}
				if(terms.getType(i)==4003 )
				{
					isXType = true;
					unlockType = TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO;
					break;
				}
			}

			// Avatars that share a musical are appended to one list in the order
			// theatreAvatarMstList enumerates them, which is not defined.
			if(!isXType)continue;

			// リストに追加
			SetMasterDataByList<TheaterAvatarInfo>(ref theatreAvatarMstListByMusical, unlockMusicalId.ToString(), new TheaterAvatarInfo(mstItem.theatre_avatar_mst_id, unlockType));
		}
	}

	/// <summary>
	/// シアター解開条件マスター（musicalID分け）の取得.
	/// </summary>
	/// <returns>取得したシアターアバターマスターリスト(取れない時はnull)</returns>
	/// <param name="_mstIdByMusical">シアターアバター解開の条件になっているmusicalのID</param>
	public List<TheaterAvatarInfo> GetTheatreAvatarMstListByMusical(int _mstIdByMusical)
	{
		string _key = string.Empty + _mstIdByMusical;
		if(_mstIdByMusical<0)return null;
		if(theatreAvatarMstListByMusical==null)return null;
		if(!theatreAvatarMstListByMusical.ContainsKey(_key))return null;
		// Returns the stored list itself, so changes the caller makes alter the index until the
		// next rebuild.
		return (List<TheaterAvatarInfo>)theatreAvatarMstListByMusical[_key];
	}

	// -------------------------------------------------------------------------------------------
	// 贈り物
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// 贈り物マスターの登録.
	/// </summary>
	/// <param name="_data">贈り物マスターデータ</param>
	public void SetBackstagePresentMst(BackstagePresentMst _data)
	{
		string _key = string.Empty + _data.backstage_present_mst_id;
		SetMasterData<BackstagePresentMst>(ref backstagePresentMstList, _key, _data);
	}

	/// <summary>
	/// 贈り物マスターの取得.
	/// </summary>
	/// <returns>取得した贈り物マスター(取れない時はnull)</returns>
	/// <param name="_mstId">贈り物マスターID</param>
	public BackstagePresentMst GetBackstagePresentMst(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(_mstId<0)return null;
		if(backstagePresentMstList==null)return null;
		if(!backstagePresentMstList.ContainsKey(_key))return null;
		return (BackstagePresentMst)backstagePresentMstList[_key];
	}






	// -------------------------------------------------------------------------------------------
	// ユーザーレベルシステム
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// ユーザーレベルシステムの登録.
	/// </summary>
	/// <param name="_data">ユーザーレベルシステムデータ.</param>
	public void SetUserDataSystem(UserDataSystem _data) {
		string _key = string.Empty + _data.id;
		SetMasterData<UserDataSystem>(ref userDataSystemList, _key, _data);
	}


	/// <summary>
	/// ユーザーレベルシステムの取得.
	/// </summary>
	/// <returns>ユーザーレベルシステム(取れない時はnull)</returns>
	/// <param name="_time">経過時間.</param>
	/// <param name="_recodeId">ID指定の場合は、レコードID、通常は「0」.</param>
	public UserDataSystem GetUserDataSystem(int _time, int _recodeId=0) 
	{
		// Uses the same selection rules as GetCardFusionSystem.
		MasterBase.System retData = GetActiveSystem(_time, userDataSystemList, _recodeId);
		return (UserDataSystem)retData;
	}

	// -------------------------------------------------------------------------------------------
	// ユーザーレベルマスター
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// ユーザーレベルマスターの登録.
	/// </summary>
	/// <param name="_data">ユーザーレベルマスター</param>
	public void SetUserDataLv(UserDataLv _data) {
		// Keyed by level, so each level has at most one record and a later one replaces it.
		string _key = string.Empty + _data.lv;
		SetMasterData<UserDataLv>(ref userDataLvList, _key, _data);
	}

	/// <summary>
	/// ユーザーレベルマスターの取得.
	/// </summary>
	/// <returns>取得したユーザーレベルマスター(取れない時はnull)</returns>
	/// <param name="_lv">マスターレベル</param>
	public UserDataLv GetUserDataLv(int _lv)
	{
		string _key = string.Empty + _lv;
		// Negative levels return null before any lookup.
		if(_lv<0)return null;
		if(userDataLvList==null)return null;
		if(!userDataLvList.ContainsKey(_key))return null;
		return (UserDataLv)userDataLvList[_key];
	}	

	// -------------------------------------------------------------------------------------------
	// ステージマスター
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// ステージマスターの登録.
	/// </summary>
	/// <param name="_data">ステージマスター</param>
	public void SetPerformMst(PerformMst _data) {
		// Keyed by perform_publicly_mst_id, which GetPerformMst takes as its id.
		string _key = string.Empty + _data.perform_publicly_mst_id;
		SetMasterData<PerformMst>(ref performMstList, _key, _data);
	}

	/// <summary>
	/// ステージマスターの取得.
	/// </summary>
	/// <returns>取得したステージマスター(取れない時はnull)</returns>
	/// <param name="_mstId">マスターID</param>
	public PerformMst GetPerformMst(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(performMstList==null)return null;
		if(!performMstList.ContainsKey(_key))return null;
		return (PerformMst)performMstList[_key];
	}

	/// <summary>
	/// ステージマスターリストの取得.
	/// </summary>
	/// <returns>取得したステージマスターリスト(取れない時はnull)</returns>
	public Hashtable GetPerformMstList()
	{
		// Returns the live table, not a copy; it is null until the first record is registered.
		return performMstList;
	}

	/// <summary>
	/// ステージシステムの登録.
	/// </summary>
	/// <param name="_data">ステージデータ.</param>
	public void SetPerformSystem(PerformSystem _data) {
		string _key = string.Empty + _data.id;
		SetMasterData<PerformSystem>(ref performSystemList, _key, _data);
	}


	/// <summary>
	/// ステージシステムの取得.
	/// </summary>
	/// <returns>ステージシステム(取れない時はnull)</returns>
	/// <param name="_time">経過時間.</param>
	/// <param name="_recodeId">ID指定の場合は、レコードID、通常は「0」.</param>
	public PerformSystem GetPerformSystem(int _time, int _recodeId=0)
	{
		// Uses the same selection rules as GetCardFusionSystem.
		MasterBase.System retData = GetActiveSystem(_time, performSystemList, _recodeId);
		return (PerformSystem)retData;
	}

	/// <summary>
	/// 楽曲編成マスターの登録.
	/// </summary>
	/// <param name="_data">楽曲編成データ.</param>
	public void SetPerformMusicalGroup(PerformMusicalGroup _data) {
		string _key = string.Empty + _data.group_mst_id;
		SetMasterData<PerformMusicalGroup>(ref performMusicalGroupList, _key, _data);
	}


	/// <summary>
	/// 楽曲編成マスターの取得.
	/// </summary>
	/// <returns>楽曲編成マスター(取れない時はnull)</returns>
	/// <param name="_mstId">楽曲編成マスターID.</param>
	public PerformMusicalGroup GetPerformMusicalGroup(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(performMusicalGroupList==null)return null;
		if(!performMusicalGroupList.ContainsKey(_key))return null;
		return (PerformMusicalGroup)performMusicalGroupList[_key];
	}




	/// <summary>
	/// 楽曲編成マスターリストの取得.
	/// </summary>
	/// <returns>楽曲編成マスターリスト(取れない時はnull)</returns>
	public Hashtable GetPerformMusicalGroupList()
	{
		// Returns the live table, which is null until the first group is registered.
		return performMusicalGroupList;
	}

	/// <summary>
	/// MCオーディション編成マスターの登録.
	/// </summary>
	/// <param name="_data">MCオーディション編成データ.</param>
	public void SetPerformMcGroupMst(PerformMcGroup _data) {
		string _key = string.Empty + _data.group_mst_id;
		SetMasterData<PerformMcGroup>(ref performMcGroupList, _key, _data);
	}

	/// <summary>
	/// MCオーディション編成データの取得.
	/// </summary>
	/// <returns>MCオーディション編成.</returns>
	/// <param name="_mstId">Mst identifier.</param>
	public PerformMcGroup GetPerformMcGroupMst(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(performMcGroupList==null)return null;
		if(!performMcGroupList.ContainsKey(_key))return null;
		return (PerformMcGroup)performMcGroupList[_key];
	}


	/// <summary>
	/// 編成パワーSERIES同一加算マスターの登録.
	/// </summary>
	/// <param name="_data">編成パワーSERIES同一加算データ.</param>
	public void SetPerformSeriesBonusMst(PerformSeriesBonus _data) {
		// The key joins rariry and awake with an underscore, so 5 and 2 give "5_2".
		string _key = string.Empty + _data.rariry + "_" + _data.awake;
		SetMasterData<PerformSeriesBonus>(ref performSeriesBonusList, _key, _data);
	}

	/// <summary>
	/// 編成パワーSERIES同一加算マスターの取得.
	/// </summary>
	/// <returns>編成パワーSERIES同一加算.</returns>
	/// <param name="_rariry">レアリティ.</param>
	/// <param name="_awake">覚醒回数.</param>
	public PerformSeriesBonus GetPerformSeriesBonusMst(int _rariry, int _awake)
	{
		// Built the same way as in SetPerformSeriesBonusMst.
		string _key = string.Empty + _rariry + "_" + _awake;
		if(performSeriesBonusList==null)return null;
		if(!performSeriesBonusList.ContainsKey(_key))return null;
		return (PerformSeriesBonus)performSeriesBonusList[_key];
	}

	// -------------------------------------------------------------------------------------------
	//
	// ストーリーマスター
	//
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// ストーリーシステムの登録.
	/// </summary>
	/// <param name="_data">ストーリーシステムデータ.</param>
	public void SetStorySystem(StorySystem _data) {
		string _key = string.Empty + _data.id;
		SetMasterData<StorySystem>(ref StorySystemList, _key, _data);
	}
	

	/// <summary>
	/// ストーリーシステムの取得.
	/// </summary>
	/// <returns>ストーリーシステム(取れない時はnull)</returns>
	/// <param name="_time">経過時間.</param>
	/// <param name="_recodeId">ID指定の場合は、レコードID、通常は「0」.</param>
	public StorySystem GetStorySystem(int _time, int _recodeId=0) 
	{
		// Uses the same selection rules as GetCardFusionSystem.
		MasterBase.System retData = GetActiveSystem(_time, StorySystemList, _recodeId);
		return (StorySystem)retData;
	}
	/// <summary>
	/// ストーリーマスター（メイン）の登録.
	/// </summary>
	/// <param name="_data">ストーリーマスター（メイン）データ</param>
	public void SetStoryMain(MasterData.StoryMain _data)
	{
		string _key = string.Empty + _data.story_mst_id;
		SetMasterData<MasterData.StoryMain>(ref StoryMainList, _key, _data);
	}


	/// <summary>
	/// ストーリーマスター（メイン）の取得.
	/// </summary>
	/// <returns>取得したストーリーマスター（メイン）(取れない時はnull)</returns>
	/// <param name="_mstId">ストーリーマスターID</param>
	public MasterData.StoryMain GetStoryMain(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(StoryMainList==null)return null;
		if(!StoryMainList.ContainsKey(_key))return null;
		return (MasterData.StoryMain)StoryMainList[_key];
	}


	/// <summary>
	/// ストーリーマスター（ビギナーズ）の登録.
	/// </summary>
	/// <param name="_data">ストーリーマスター（ビギナーズ）データ</param>
	public void SetStoryNewbie(StoryNewbie _data)
	{
		string _key = string.Empty + _data.story_mst_id;
		SetMasterData<StoryNewbie>(ref StoryNewbieList, _key, _data);
	}


	/// <summary>
	/// ストーリーマスター（ビギナーズ）の取得.
	/// </summary>
	/// <returns>取得したストーリーマスター（ビギナーズ）(取れない時はnull)</returns>
	/// <param name="_mstId">ストーリーマスターID</param>
	public StoryNewbie GetStoryNewbie(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(StoryNewbieList==null)return null;
		if(!StoryNewbieList.ContainsKey(_key))return null;
		return (StoryNewbie)StoryNewbieList[_key];
	}

	/// <summary>
	/// ストーリーマスター（メンバー）の登録.
	/// </summary>
	/// <param name="_data">ストーリーマスター（メンバー）データ</param>
	public void SetStoryMember(StoryMember _data)
	{
		string _key = string.Empty + _data.story_mst_id;
		SetMasterData<StoryMember>(ref StoryMemberList, _key, _data);
	}


	/// <summary>
	/// ストーリーマスター（メンバー）の取得.
	/// </summary>
	/// <returns>取得したストーリーマスター（メンバー）(取れない時はnull)</returns>
	/// <param name="_mstId">ストーリーマスターID</param>
	public StoryMember GetStoryMember(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(StoryMemberList==null)return null;
		if(!StoryMemberList.ContainsKey(_key))return null;
		return (StoryMember)StoryMemberList[_key];
	}

	/// <summary>
	/// ストーリーマスター（メンバー）のキャラクターの取得
	/// </summary>
	/// <returns>取得したストーリーマスター（メンバー）(取れない時はnull)</returns>
	/// <param name="characterMstId_">キャラクターマスターID</param>
	public List<StoryMember> GetStoryMemberCharacterList(int characterMstId_)
	{
		// Scans every member story and returns a new list of those for the character, in Hashtable
		// key order, which is not defined. No match gives an empty list; an unregistered table
		// gives null.
		if(StoryMemberList==null)return null;

		List<StoryMember> storyMemberList = new List<MasterData.StoryMember>();
		foreach (string key in StoryMemberList.Keys)
		{
			StoryMember item = (StoryMember)StoryMemberList[key];
			if(item.character_mst_id == characterMstId_)
			{
				storyMemberList.Add(item);
			}
		}
		return storyMemberList;
	}

	/// <summary>
	/// ストーリーマスター（ラブリーノート）の登録.
	/// </summary>
	/// <param name="_data">ストーリーマスター（ラブリーノート）データ</param>
	public void SetStoryLovely(StoryLovely _data)
	{
		string _key = string.Empty + _data.story_mst_id;
		SetMasterData<StoryLovely>(ref StoryLovelyList, _key, _data);
	}


	/// <summary>
	/// ストーリーマスター（ラブリーノート）の取得.
	/// </summary>
	/// <returns>取得したストーリーマスター（ラブリーノート）(取れない時はnull)</returns>
	/// <param name="_mstId">ストーリーマスターID</param>
	public StoryLovely GetStoryLovely(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(StoryLovelyList==null)return null;
		if(!StoryLovelyList.ContainsKey(_key))return null;
		return (StoryLovely)StoryLovelyList[_key];
	}


	/// <summary>
	/// ストーリーマスター（ラブリーノート）のキャラクターの取得
	/// </summary>
	/// <returns>取得したストーリーマスター（ラブリーノート）(取れない時はnull)</returns>
	/// <param name="characterMstId_">キャラクターマスターID</param>
	public List<StoryLovely> GetStoryLovelyCharacterList(int characterMstId_)
	{
		// Same scan as GetStoryMemberCharacterList, applied to the lovely note stories.
		if(StoryLovelyList==null)return null;

		List<StoryLovely> storylovelyList = new List<MasterData.StoryLovely>();
		foreach (string key in StoryLovelyList.Keys)
		{
			StoryLovely item = (StoryLovely)StoryLovelyList[key];
			if(item.character_mst_id == characterMstId_)
			{
				storylovelyList.Add(item);
			}
		}
		return storylovelyList;
	}

	/// <summary>
	/// ストーリーマスター（バックステージ）の登録.
	/// </summary>
	/// <param name="_data">ストーリーマスター（バックステージ）データ</param>
	public void SetStoryBackstage(StoryBackstage _data)
	{
		string _key = string.Empty + _data.story_mst_id;
		SetMasterData<StoryBackstage>(ref StoryBackstageList, _key, _data);
	}


	/// <summary>
	/// ストーリーマスター（バックステージ）の取得.
	/// </summary>
	/// <returns>取得したストーリーマスター（バックステージ）(取れない時はnull)</returns>
	/// <param name="_mstId">ストーリーマスターID</param>
	public StoryBackstage GetStoryBackstage(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(StoryBackstageList==null)return null;
		if(!StoryBackstageList.ContainsKey(_key))return null;
		return (StoryBackstage)StoryBackstageList[_key];

	}

	/// <summary>
	/// ストーリーマスター（イベント）の登録.
	/// </summary>
	/// <param name="_data">ストーリーマスター（イベント）データ</param>
	public void SetStoryEvent(StoryEvent _data)
	{
		string _key = string.Empty + _data.story_mst_id;
		SetMasterData<StoryEvent>(ref StoryEventList, _key, _data);
	}


	/// <summary>
	/// ストーリーマスター（イベント）の取得.
	/// </summary>
	/// <returns>取得したストーリーマスター（イベント）データ</returns>
	/// <param name="_mstId">ストーリーマスターID</param>
	public StoryEvent GetStoryEvent(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(StoryEventList==null)return null;
		if(!StoryEventList.ContainsKey(_key))return null;
		return (StoryEvent)StoryEventList[_key];
	}

	/// <summary>
	/// ストーリーマスター（クリア報酬）の登録.
	/// </summary>
	/// <param name="_data">ストーリーマスター（クリア報酬）データ</param>
	public void SetStoryClearReward(StoryClearReward _data)
	{
		string _key = string.Empty + _data.story_clear_reward_mst_id;
		SetMasterData<StoryClearReward>(ref StoryClearRewardList, _key, _data);
	}


	/// <summary>
	/// ストーリーマスター（クリア報酬）の取得.
	/// </summary>
	/// <returns>取得したストーリーマスター（クリア報酬）(取れない時はnull)</returns>
	/// <param name="_mstId">ストーリーマスターID</param>
	public StoryClearReward GetStoryClearReward(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(StoryClearRewardList==null)return null;
		if(!StoryClearRewardList.ContainsKey(_key))return null;
		return (StoryClearReward)StoryClearRewardList[_key];
	}



	// -------------------------------------------------------------------------------------------
	// スキル継続条件
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// スキル継続条件マスターの登録.
	/// </summary>
	/// <param name="_data">スキル継続条件マスターデータ</param>
	public void SetSkillContinueTerms(MasterData.SkillContinueTerms _data)
	{
		string _key = string.Empty + _data.terms_mst_id;
		SetMasterData<MasterData.SkillContinueTerms>(ref SkillContinueTermsList, _key, _data);
	}

	/// <summary>
	/// スキル継続条件マスターの取得.
	/// </summary>
	/// <returns>取得したスキル継続条件マスター(取れない時はnull)</returns>
	/// <param name="_mstId">スキル継続条件マスターID</param>
	public MasterData.SkillContinueTerms GetSkillContinueTerms(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(SkillContinueTermsList==null)return null;
		if(!SkillContinueTermsList.ContainsKey(_key))return null;
		return (MasterData.SkillContinueTerms)SkillContinueTermsList[_key];
	}

	// -------------------------------------------------------------------------------------------
	// スキル発動条件
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// スキル発動条件マスターの登録.
	/// </summary>
	/// <param name="_data">スキル発動条件マスターデータ</param>
	public void SetSkillProcTerms(MasterData.SkillProcTerms _data)
	{
		string _key = string.Empty + _data.terms_mst_id;
		SetMasterData<MasterData.SkillProcTerms>(ref SkillProcTermsList, _key, _data);
	}

	/// <summary>
	/// スキル発動条件マスターの取得.
	/// </summary>
	/// <returns>取得したスキル発動条件マスター(取れない時はnull)</returns>
	/// <param name="_mstId">スキル発動条件マスターID</param>
	public MasterData.SkillProcTerms GetSkillProcTerms(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(SkillProcTermsList==null)return null;
		if(!SkillProcTermsList.ContainsKey(_key))return null;
		return (MasterData.SkillProcTerms)SkillProcTermsList[_key];
	}


	// -------------------------------------------------------------------------------------------
	// スキル対象条件
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// スキル対象条件マスターの登録.
	/// </summary>
	/// <param name="_data">スキル対象条件マスターデータ</param>
	public void SetSkillTargetTerms(MasterData.SkillTargetTerms _data)
	{
		string _key = string.Empty + _data.terms_mst_id;
		SetMasterData<MasterData.SkillTargetTerms>(ref SkillTargetTermsList, _key, _data);
	}

	/// <summary>
	/// スキル対象条件の取得.
	/// </summary>
	/// <returns>取得したスキル対象条件(取れない時はnull)</returns>
	/// <param name="_mstId">スキル対象条件ID</param>
	public MasterData.SkillTargetTerms GetSkillTargetTerms(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(SkillTargetTermsList==null)return null;
		if(!SkillTargetTermsList.ContainsKey(_key))return null;
		return (MasterData.SkillTargetTerms)SkillTargetTermsList[_key];
	}

	// -------------------------------------------------------------------------------------------
	// キャラクター愛情度
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// キャラクター愛情度マスターの登録.
	/// </summary>
	/// <param name="_data">キャラクター愛情度マスターデータ</param>
	public void SetCharacterLovely(CharacterLovely _data, bool isInit)
	{
		// As with SetNgWord, true discards every character's entries before this one is added.
		// Entries for one character build up in arrival order.
		if( isInit )CharacterLovelytList = null;
		string _key = string.Empty + _data.character_mst_id;
		SetMasterDataByList(ref CharacterLovelytList, _key, _data);
	}


	/// <summary>
	/// キャラクター愛情度マスターの取得.
	/// </summary>
	/// <returns>取得したキャラクター愛情度マスター(取れない時はnull)</returns>
	/// <param name="_mstIdByCharacter">キャラクター愛情度マスターIDByCharacter </param>
	public List<CharacterLovely> GetCharacterLovely(int _mstIdByCharacter)
	{
		string _key = string.Empty + _mstIdByCharacter;
		if(_mstIdByCharacter<0)return null;
		if(CharacterLovelytList==null)return null;
		if(!CharacterLovelytList.ContainsKey(_key))return null;
		// Returns the stored list itself, not a copy.
		return (List<CharacterLovely>)CharacterLovelytList[_key];
	}

	// -------------------------------------------------------------------------------------------
	// CPKファイルバージョン情報
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// CPKファイルバージョンマスターの登録.
	/// </summary>
	/// <param name="_data">CPKファイルバージョンマスターデータ</param>
	public void SetCpkFileVersion(CpkVersion _data)
	{
		// Keyed by record id, so the same file name can appear under several ids with different
		// dates.
		string _key = string.Empty + _data.id;
		SetMasterData<CpkVersion>(ref CpkFileVersiontList, _key, _data);
	}

	/// <summary>
	/// CPKファイルバージョンマスターを、指定ステージで利用可能なリストを取得する.
	/// 取得できない場合は、カラのリスト
	/// </summary>
	/// <returns>取得したCPKファイルバージョンマスターのリスト(マスター未登録時はnull)</returns>
	/// <param name="_stage">ダウンロードステージID</param>
	/// <param name="_unixtime">基準時間</param>
	public List<CpkVersion> GetCpkFileVersionByStage(int _stage, int _unixtime)
	{
		if(CpkFileVersiontList==null)return null;

		List<CpkVersion> retList = new List<CpkVersion>();

		// First gathers the entries active at _unixtime, then keeps only those for the requested
		// download stage. A _unixtime of 0 or below checks active_flg only. No match gives an
		// empty list; an unregistered table gives null.
		List<CpkVersion> _temp = GetActiveList<CpkVersion>(CpkFileVersiontList, _unixtime);
		foreach(CpkVersion item in _temp)
		{
			if(item.download_stage != _stage)continue;
			retList.Add(item);
		}
		return retList;
	}

	/// <summary>
	/// CPKファイルバージョンマスターを、ファイル名から取得する.
	/// 取得できない場合はNULL
	/// </summary>
	/// <returns>取得したCPKファイルバージョンマスター(取れない時はnull)</returns>
	/// <param name="_cpkFileName">CPKファイル名</param>
	/// <param name="_unixtime">基準時間</param>
	public CpkVersion GetCpkFileVersionByFileName(string _cpkFileName, int _unixtime)
	{
		if(CpkFileVersiontList==null)return null;

		List<CpkVersion> _tempList = GetActiveList<CpkVersion>(CpkFileVersiontList, _unixtime);
		// Exact, case-sensitive comparison of file names among active entries.
		List<CpkVersion> _list = _tempList.FindAll(item=>(item.cpk_file_name == _cpkFileName));
		
		if(_list.Count == 0) return null;

		if(_list.Count > 1)
		{
			// More than one active entry for a name is logged as an error, and the first one in
			// the filtered list is used. That list follows Hashtable order, so which duplicate
			// wins is not fixed.
			Debug.LogError("Error:cpkバージョンマスタが重複しています@name:" + _cpkFileName);
		}

		return _list[0];
	}

	/// <summary>
	/// CPKファイルバージョンマスターのリストを、ファイル名の先頭部分が一致するもので取得する.
	/// 取得できない場合はカラのリスト
	/// </summary>
	/// <returns>取得したCPKファイルバージョンマスターのリスト</returns>
	/// <param name="_cpkFileNamePrefix">CPKファイル名</param>
	/// <param name="_unixtime">基準時間</param>
	public List<CpkVersion> GetCpkFileVersionListByPrefixName(string _cpkFileNamePrefix, int _unixtime)
	{
		List<CpkVersion> retList = new List<CpkVersion>();
		if(CpkFileVersiontList!=null)
		{
			List<CpkVersion> _temp = GetActiveList<CpkVersion>(CpkFileVersiontList, _unixtime);
			// IndexOf(prefix) == 0 keeps names that start with the prefix. string.IndexOf(string)
			// compares using the current culture, and an empty prefix matches every name. The
			// result is never null; an unregistered table gives an empty list.
			retList
				= _temp.FindAll(item=>(item.cpk_file_name.IndexOf(_cpkFileNamePrefix) == 0));
		}
		return retList;
	}

	// -------------------------------------------------------------------------------------------
	// イベント専用マスターを読み込む
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// イベント専用マスター読み込み.
	/// </summary>
	/// <param name="type">マスター種別</param>
	/// <param name="_data">イベント専用マスターデータ</param>
	public void SetEventMasterInternal(MasterManager.MASTER_TYPE type, object _data)
	{
		// Each master type gets its own table, named by the enum value's ToString and created the
		// first time a record of that type arrives.
		if(!EventMasterInternalList.ContainsKey(type.ToString()))
		{
			EventMasterInternalList.Add(type.ToString(),new Hashtable());
		}
		// The key comes from calling the record's public parameterless GetMasterKey by reflection
		// and applying ToString to the result. If the record type has no such method, GetMethod
		// returns null and the Invoke call throws; a null _data also throws here.
		string _key = string.Empty + _data.GetType().GetMethod("GetMasterKey").Invoke(_data,null).ToString();
		Hashtable hash = EventMasterInternalList[type.ToString()];
		// hash is a local copy of the reference, but the table already exists, so SetMasterData
		// never replaces it and the record lands in the stored table.
		SetMasterData<object>(ref hash, _key, _data);
	}

	// -------------------------------------------------------------------------------------------
	// すれ違いイベント用マスターポインタ取得
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// すれ違いイベント用マスター全取得用.
	/// </summary>
	public Dictionary<string, Hashtable> GetEventMasterInternalList()
	{
		// Returns the live dictionary, not a copy.
		return EventMasterInternalList;
	}

	// -------------------------------------------------------------------------------------------
	// ユーザー同意情報
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// ユーザー同意項目マスターの登録.
	/// </summary>
	/// <param name="_data">ユーザー同意項目マスターデータ</param>
	public void SetUserAgree(UserAgree _data) {
		string _key = string.Empty + _data.id;
		SetMasterData<UserAgree>(ref UserAgreeList, _key, _data);
	}

	/// <summary>
	/// ユーザー同意項目の取得.
	/// </summary>
	/// <returns>取得したユーザー同意項目マスター(取れない時はnull)</returns>
	/// <param name="_mstId">ユーザー同意項目マスターID</param>
	public UserAgree GetUserAgree(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(UserAgreeList==null)return null;
		if(!UserAgreeList.ContainsKey(_key))return null;
		return (UserAgree)UserAgreeList[_key];
	}
	// -------------------------------------------------------------------------------------------
	// アセットマスター
	// -------------------------------------------------------------------------------------------
	/// <summary>
	/// アセットマスターの登録.
	/// </summary>
	/// <param name="_data">アセットマスターデータ</param>
	public void SetAssetMst(AssetMst _data)
	{
		string _key = string.Empty + _data.asset_id;
		SetMasterData<AssetMst>(ref AssetMstList, _key, _data);
	}

	/// <summary>
	/// アセットマスターの取得.
	/// </summary>
	/// <returns>取得したアセットマスター(取れない時はnull)</returns>
	/// <param name="_mstId">アセットマスターID</param>
	public AssetMst GetAssetMst(int _mstId)
	{
		string _key = string.Empty + _mstId;
		if(AssetMstList==null)return null;
		if(!AssetMstList.ContainsKey(_key))return null;
		return (AssetMst)AssetMstList[_key];
	}

	/// <summary>
	/// アセットマスターの取得.
	/// </summary>
	/// <returns>取得したアセットマスター(取れない時はnull)</returns>
	/// <param name="_type">アセットマスターデータタイプ</param>
	/// <param name="_value">アセットマスター値</param>
	public AssetMst GetAssetMstByTypeValue(int _type, int _value)
	{
		if(AssetMstList!=null)
		{
			// Linear scan over all assets. The first entry whose type and value both match is
			// returned, and Hashtable order decides which one when several match.
			foreach(AssetMst item in AssetMstList.Values)
			{
				if(item.type == _type && item.value == _value) {
					return item;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 巡演シアターマスター登録
	/// </summary>
	/// <param name="_TouringTheaterMst">巡演定義マスター</param>
	public void SetTouringTheaterMst(TouringTheaterMst _TouringTheaterMst)
	{
		// Replaces the whole touring definition with the given object, which is kept by reference.
		TouringTheaterMstList = _TouringTheaterMst;
	}

	public List<TouringTheaterMenu> GetTouringTheaterMstAll()
	{
		List<TouringTheaterMenu> Menulist = new List<TouringTheaterMenu>();

		// SetTouringTheaterMst must have been called first, because the stored object is read
		// directly. Each call builds new menus in touring_list order, and every menu gets the same
		// shared reward group and reward lists.
		foreach(TouringTheaterMst.TouringTheaterMstData item in TouringTheaterMstList.touring_list)
		{
			TouringTheaterMenu Menu = new TouringTheaterMenu();
			Menu.SetMst( item,TouringTheaterMstList.reward_groupe_list,TouringTheaterMstList.reward_list );
			Menulist.Add( Menu );
		}
		return Menulist;
	}

	public void SetCollectionTreeMst(List<CollectionTreeMst> _CollectionTreeMstList)
	{
		// Stores the caller's list reference and replaces any earlier one.
		CollectionTreeMstList = _CollectionTreeMstList;
	}

	public void SetCollectionTreeAssetMst(List<CollectionTreeAssetMst> _CollectionTreeAssetMst)
	{
		// Stores the caller's list reference and replaces any earlier one; it is null until this
		// is called.
		CollectionTreeAssetMst = _CollectionTreeAssetMst;
	}
}
