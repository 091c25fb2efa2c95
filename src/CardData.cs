/*
 * Holds one card's display and game values. The constructor builds a card from a master card row,
 * then loads its skills and leader skills from the MasterStatus singleton, then overlays values
 * from a server copy of the card, and last copies collection counts from a pictorial record. Skill
 * and LeaderSkill each expand their master terms rows into fixed-length lists, and Skill scales
 * its effect number by level for display text. Computed properties derive asset file names, rarity
 * labels, deck eligibility and unlock state; unlock state is read from collection data in the
 * UserStatus singleton.
 */
using UnityEngine;
using System.Collections.Generic;


public class CardData
{
	public enum ATTRIBUTE
	{
		NO = 0,
		MUSIC = 1,
		DANCE = 2,
		STORY = 3,
		ALL = 4,
		MAX = 5
	}

	public enum CARD_TYPE
	{
		NORMAL = 0,
		MERG = 1,
		SKILL = 2,
		BUY = 3,
		EVENT = 4,		// イベントカード (EventAllTopControllerが読む)
	}

	public enum RARITY
	{
		NO = 0,
		N = 1,
		R = 2,
		SR = 3,
		UR = 4,
		MAX = 5
	}

	public class Skill {
		public int level;
		public int exp;

		public int card_skill_detail_mst_id;
		public SkillEffectType type;
		public double value;
		public int count;
		public string name;
		/// <summary>
		/// Template text for the effect; it is read only through effectText and GetGrowSkillText,
		/// which replace its [num0] token with the level-scaled value.
		/// </summary>
		string text = string.Empty;
		public int max_lv;
		public int grow_value_max;
		
		public List<SkillContinueTerms> continueTerms = new List<SkillContinueTerms>();
		public List<SkillTargetTerms> targetTerms = new List<SkillTargetTerms>();
		public List<SkillProcTerms> procTerms = new List<SkillProcTerms>();
		
		//スキルの初期効果量(最小値)
		public int growValueMin{
			// SET_03 skills take their base value straight from value, truncated to int; every
			// other type uses the first proc term of type SPT_001, or 0 when there is none.
			get {
				if( type == SkillEffectType.SET_03 ) return (int)value;
				SkillProcTerms ret = procTerms.Find(item => item.type == SkillProcType.SPT_001);
				return ret != null ? ret.value : 0;
			}
		}
		
		//現在の効果量に加算する値を算出
		public int growValueAdd {
			// Scales linearly from 0 at level 1 to grow_value_max minus the base at max_lv, with
			// integer division. For example, base 10, grow_value_max 50, level 3 and max_lv 5 give
			// 40*2/4 = 20. A skill with max_lv of 1 or less never grows.
			get { return (max_lv > 1) ? (grow_value_max - growValueMin) * (level-1) / (max_lv-1) : 0; }
		}
		
		//スキルの効果テキスト
		public string effectText {
			// With the example above, effectText shows 10 + 20 = 30 in place of [num0].
			get { return text.Replace(@"[num0]", (growValueMin + growValueAdd).ToString()); }
		}
		
		/// <summary>
		/// Applies the same formula as growValueAdd but for a caller-chosen level instead of the
		/// current one, for example to preview the text at a higher level. Its guard is max_lv !=
		/// 1, not max_lv &gt; 1.
		/// </summary>
		public string GetGrowSkillText( int tgtLv_ ) {
			int growValueAdd_ = (max_lv != 1) ? (grow_value_max - growValueMin) * (tgtLv_-1) / (max_lv-1) : 0;
			return text.Replace(@"[num0]", (growValueMin + growValueAdd_).ToString());
		}
		
		public Skill() {
		}
		
		/// <summary>
		/// Copies the detail row, then resolves the three term rows by id through MasterStatus.
		/// level and exp are left at 0 and are not set here.
		/// </summary>
		public Skill(MasterData.CardSkillDetail _data){
			card_skill_detail_mst_id = _data.card_skill_detail_mst_id;
			type = (SkillEffectType)_data.type;
			value = _data.value;
			count = _data.count;
			name = _data.name;
			text = _data.text;
			max_lv = _data.max_lv;
			grow_value_max = _data.grow_value_max;
			
			MasterData.SkillContinueTerms continue_terms   = Singleton<MasterStatus>.GetInstance().GetSkillContinueTerms( _data.continue_terms_mst_id );
			MasterData.SkillTargetTerms   target_terms     = Singleton<MasterStatus>.GetInstance().GetSkillTargetTerms(   _data.target_terms_mst_id );
			MasterData.SkillProcTerms     proc_terms       = Singleton<MasterStatus>.GetInstance().GetSkillProcTerms(     _data.proc_terms_mst_id );
			
			continueTerms  = new List<SkillContinueTerms>();
			targetTerms    = new List<SkillTargetTerms>();
			procTerms      = new List<SkillProcTerms>();
			// Each list always gets exactly SkillParamMst.LENGTH entries, in slot order, with
			// master slots numbered from 1. When a term row is missing, its slots stay as default
			// objects, so the list length does not depend on the master data.
			for (int idx = 0; idx < MasterBase.SkillParamMst.LENGTH; idx++) {
				int     num           = idx + 1;
				SkillContinueTerms add_continue_terms = new SkillContinueTerms();
				SkillTargetTerms   add_target_terms   = new SkillTargetTerms(); 
				SkillProcTerms     add_proc_terms     = new SkillProcTerms();
				if (continue_terms != null) {
					add_continue_terms.type  = (SkillContinueType)continue_terms.getType( num );
					add_continue_terms.value = continue_terms.getValue( num );
				}
				if (target_terms != null) {
					add_target_terms.type  = (SkillTargetType)target_terms.getType( num );
					add_target_terms.value = target_terms.getValue( num );
				}
				if (proc_terms != null) {
					add_proc_terms.type  = (SkillProcType)proc_terms.getType( num );
					add_proc_terms.value = proc_terms.getValue( num );
				}
				continueTerms.Add(add_continue_terms);
				targetTerms.Add(add_target_terms);
				procTerms.Add(add_proc_terms);
			}
		}
	};
	
	public class LeaderSkill {
		public enum TYPE
		{
			NO = 0, 
			TOUGHNESS_MOD_SINGLE = 1, 
			TOUGHNESS_MOD_ALL = 2, 
			TOUGHNESS_ADD_SINGLE = 3, 
			TOUGHNESS_ADD_ALL = 4, 
			PERFORMANCE_MOD_SINGLE = 5, 
			PERFORMANCE_MOD_ALL = 6, 
			PERFORMANCE_ADD_SINGLE = 7, 
			PERFORMANCE_ADD_ALL = 8, 
			LOTTERY_UP_LOVELY_POINT = 9, 
			LOTTERY_UP_FRIEND_POINT = 10, 
			LOTTERY_UP_GACHA_POINT = 11, 
			LOTTERY_UP_RARE_ITEM = 12, 
			LOTTERY_UP_HIGH_RARE_ITEM = 13
		}

		public int leader_skill_mst_id;
		public string name;
		public TYPE type;
		public double value;
		public string text;
		
		public List<SkillTargetTerms> targetTerms = new List<SkillTargetTerms>();

		public LeaderSkill() {
		}
		
		/// <summary>
		/// Fills targetTerms the same way as the Skill constructor: SkillParamMst.LENGTH entries,
		/// default objects when the target row is missing.
		/// </summary>
		public LeaderSkill(MasterData.CardLeaderSkillDetail _data){
			leader_skill_mst_id = _data.leader_skill_detail_mst_id;
			name = _data.name;
			type = (TYPE)_data.type;
			value = _data.value;
			text = _data.text;
			
			MasterData.SkillTargetTerms target_terms = Singleton<MasterStatus>.GetInstance().GetSkillTargetTerms( _data.target_terms_mst_id );
			
			targetTerms  = new List<SkillTargetTerms>();
			for (int idx = 0; idx < MasterBase.SkillParamMst.LENGTH; idx++) {
				int     num           = idx + 1;
				SkillTargetTerms add_target_terms   = new SkillTargetTerms(); 
				if (target_terms != null) {
					add_target_terms.type  = (SkillTargetType)target_terms.getType( num );
					add_target_terms.value = target_terms.getValue( num );
				}
				targetTerms.Add(add_target_terms);
			}
		}
	};
	
	/// <summary>
	/// Collection record for one card: how many were obtained and how many reached max level or max
	/// bond.
	/// </summary>
	public class Pictorial {
		public int user_id;
		public int card_mst_id;
		public int total_num;		//取得数
		public int level_max_num;	//Lv最大数
		public int kizuna_max_num;	//絆最大数
	};

	//コンストラクタ
	public CardData()
	{
	}
	
	/// <summary>
	/// The order matters. Master defaults come first, then master skills, then server values, then
	/// pictorial counts. Each later step overwrites the earlier ones, so a server copy decides the
	/// final level, stats and skill lists.
	/// </summary>
	public CardData(MasterData.CardMst _cardMst, Pictorial _picData = null, CardData _serverData = null)
	{
		uid                    = 0;
		nameMain               = _cardMst.name;
		nameSub                = _cardMst.sub_name;
		dataId                 = 0;
		mstId                  = _cardMst.card_mst_id;
		characterId            = _cardMst.character_mst_id;
		levelNum               = 1;
		levelMax               = _cardMst.max_level;
		expNum                 = 0;
		expMax                 = 0;
		expTotal               = 0;
		toughness              = _cardMst.def_toughness;
		performance            = _cardMst.def_performance;
		toughnessMax           = _cardMst.max_toughness;
		performanceMax         = _cardMst.max_performance;
		attribute              = (ATTRIBUTE)_cardMst.attribute;
		rarity                 = (RARITY)_cardMst.rarity;
		awake                  = _cardMst.awake;
		friendlyNum            = 0;
		friendlyMax            = _cardMst.max_kizuna;
		cost                   = 0;
		mergExp                = _cardMst.merg_exp;
		price                  = _cardMst.price_point;
		ticket                 = _cardMst.price_ticket;
		seriesMstId            = _cardMst.series_mst_id;
		awakeAfterId           = _cardMst.awaking_id;
		awakeOriginalId        = _cardMst.awaking_original_id;
		storyNewbieMstId       = _cardMst.story_newbie_mst_id;
		storyMemberMstId       = _cardMst.story_member_mst_id;
		growType               = _cardMst.grow_type;
		cardType               = (CARD_TYPE)_cardMst.card_type;
		flavorText             = string.Empty;
		illustratorName        = string.Empty;
		cvName                 = string.Empty;
		offset_s_x             = _cardMst.offset_s_x;
		offset_s_y             = _cardMst.offset_s_y;
		offset_l_x             = _cardMst.offset_l_x;
		offset_l_y             = _cardMst.offset_l_y;
		createDateTime         = 0;
		isLock                 = 0;
		showType               = 0;//通常表示
		
		skill = new List<Skill>();
		
		List<MasterData.CardSkillMst>  cardSkillMstList  = Singleton<MasterStatus>.GetInstance().GetCardSkillMst( _cardMst.card_mst_id, 0 );
		if (cardSkillMstList != null) {
			foreach(MasterData.CardSkillMst cardSkillMst in cardSkillMstList){
				MasterData.CardSkillDetail skillDetail = Singleton<MasterStatus>.GetInstance().GetCardSkillDetail( cardSkillMst.card_skill_detail_mst_id );
				Skill addSkill = new Skill(skillDetail);
				skill.Add(addSkill);
			}
		}
		// A card with no skills gets null rather than an empty list, so readers must check for
		// null; isSkillEnable does this.
		if( skill.Count == 0 ) {
			//なし
			skill = null;
		}
		
		leaderSkill = new List<LeaderSkill>();
		
		List<MasterData.CardLeaderSkillMst>  cardLSkillMstList  = Singleton<MasterStatus>.GetInstance().GetCardLeaderSkillMst( _cardMst.card_mst_id, 0 );
		if (cardLSkillMstList != null) {
			foreach(MasterData.CardLeaderSkillMst cardLSkillMst in cardLSkillMstList){
				MasterData.CardLeaderSkillDetail lskillDetail = Singleton<MasterStatus>.GetInstance().GetCardLeaderSkillDetail( cardLSkillMst.leader_skill_detail_mst_id );
				LeaderSkill add_leaderSkill = new LeaderSkill(lskillDetail);
				leaderSkill.Add(add_leaderSkill);
			}
		}
		if( leaderSkill.Count == 0 ) {
			//なし
			leaderSkill = null;
		}
		
		//サーバのデータをある程度反映
		if( _serverData != null ){
			//データ設定
			uid                    = _serverData.uid;
			dataId                 = _serverData.dataId;
			levelNum               = _serverData.levelNum;
			expNum                 = _serverData.expNum;
			expMax                 = _serverData.expMax;
			expTotal               = _serverData.expTotal;
			friendlyNum            = _serverData.friendlyNum;
			isLock                 = _serverData.isLock;
			showType               = _serverData.showType;
			toughness              = _serverData.toughness;
			performance            = _serverData.performance;
			// These assignments copy the server card's list references, replacing the lists just
			// built from master data. If the server copy holds null, the card ends up with no
			// skills even when master data defines some.
			leaderSkill            = _serverData.leaderSkill;
			skill                  = _serverData.skill;
		}
		
		//図鑑情報があったら反映
		if( _picData != null ){
			// Without a pictorial record, these counts keep their default of 0.
			totalNum       = _picData.total_num;		//取得数
			levelMaxNum    = _picData.level_max_num;	//Lv最大数
			kizunaMaxNum   = _picData.kizuna_max_num;	//絆最大数
		}

	}
	
	
	
	//--------------------------------------------------
	//データ取得
	//--------------------------------------------------
	static int[] testCardData = {
		10001, 10002, 10003, 10004, 10005, 10006, 10007, 10008, 10009, 10010, 10011, 10012, 10013, 10014, 
		20001, 20002, 20003, 20004, 20005, 20006, 20007, 20008, 20009, 20010, 20011, 20012, 20013, 20014, 20015, 20016, 20017, 20018, 20019, 20020, 20021, 20022, 20023, 20024, 20025, 20026, 20027, 20028, 
		30001, 30002, 30003, 30005, 30007, 30010, 30011, 30013, 
		40001, 40002, 40003, 40004, 40005, 40006, 40007, 40008, 40009, 40010, 40011, 40012, 40013, 40014, 40017, 40019, 40021, 40023, 40025, 40027
	};
	/// <summary>
	/// Shared counter that rises by one on each getTestData call, so consecutive results get
	/// distinct dataId values.
	/// </summary>
	static int incId = 1;
	
	/// <summary>
	/// Builds a card with preset values, a random master id from testCardData and a random
	/// characterId from 1 to 7. A regular skill is attached only when tmp is above 0; a leader
	/// skill is always attached.
	/// </summary>
	public static CardData getTestData(int tmp=0)
	{
		CardData ret = new CardData();
		
		ret.uid = 1;
		// dataId takes the counter before the increment, while the fields below read it
		// afterwards. On the first call dataId is 1, levelNum is 2 + tmp, expNum is 200 and expMax
		// is 1200.
		ret.dataId = (ulong)(incId++);
		// Random.Range with int arguments excludes the upper bound, so every index of the array
		// can be picked and none lies outside it.
		ret.mstId = testCardData[UnityEngine.Random.Range(0, testCardData.Length)];
		ret.characterId = UnityEngine.Random.Range(1, 8);
		ret.levelNum = incId+tmp;
		ret.levelMax = 40;
		ret.expNum = incId * 100;
		ret.expMax = incId * 600;
		ret.toughness = 150 + tmp;
		ret.performance = 1235 + tmp;
		ret.attribute = ATTRIBUTE.MUSIC;
		ret.rarity = RARITY.R;
		ret.friendlyNum = 9;
		ret.friendlyMax = 900;
		ret.cost = 4;
		ret.mergExp = 800;
		ret.price = 10000;
		ret.isLock = 0;
		ret.awakeAfterId = 40027;
		ret.storyNewbieMstId = 10001;
		
		ret.leaderSkill = new List<LeaderSkill>();
		ret.leaderSkill.Add(new LeaderSkill());
		ret.leaderSkill[0].leader_skill_mst_id = 1;
		ret.leaderSkill[0].type = LeaderSkill.TYPE.PERFORMANCE_MOD_SINGLE;
		ret.leaderSkill[0].value = 0.06f;
		ret.leaderSkill[0].name = "テストあああ"+incId;
		ret.leaderSkill[0].targetTerms = new List<SkillTargetTerms>();
		ret.leaderSkill[0].targetTerms.Add(new SkillTargetTerms());
		ret.leaderSkill[0].targetTerms[0].type = SkillTargetType.STT_01;
		ret.leaderSkill[0].targetTerms[0].value = 1;
		ret.leaderSkill[0].text = "効果あああ"+incId;
		
		if (tmp > 0) {
			ret.skill = new List<Skill>();
			ret.skill.Add(new Skill());
			ret.skill[0].card_skill_detail_mst_id = 1;
			ret.skill[0].name = "あああ";
			
			ret.skill[0].level = 1+tmp;
			ret.skill[0].exp = 1+tmp;
			ret.skill[0].type = SkillEffectType.SET_01;
			
			// max_lv is one above level, so isMaxParameter stays false for these cards even when
			// levelNum reaches levelMax.
			ret.skill[0].max_lv = ret.skill[0].level + 1;
			ret.skill[0].continueTerms = new List<SkillContinueTerms>();
			ret.skill[0].continueTerms.Add(new SkillContinueTerms());
		
		}
		
		return ret;
	}
	
	/// <summary>
	/// Shallow copy. The clone shares the skill and leaderSkill lists, and the Skill and
	/// LeaderSkill objects in them, with the original, so editing a skill through one card also
	/// changes the other.
	/// </summary>
	public CardData Clone()
	{
		return (CardData)this.MemberwiseClone();
	}


	//--------------------------------------------------
	//取得したデータを代入
	//--------------------------------------------------
	
	//ユーザーテーブルから設定された固有番号
	public int uid;
	
	//カード名
	public string nameMain;
	
	//カード名サブ
	public string nameSub;
	
	//カード絵
	public string sdCharaAssetName;
	
	//テーブルID
	public ulong dataId;
	public int mstId;
	public int characterId;
	public int levelNum;
	public int levelMax;
	public int expNum;
	public int expMax;
	public int expTotal;
	public int toughness;
	public int performance;
	public int toughnessMax;
	public int performanceMax;
	public ATTRIBUTE attribute;
	public RARITY rarity;
	public int awake;
	public List<Skill> skill;
	/// <summary>
	/// The field initializer gives an empty list, but the parameterized constructor replaces it
	/// with null when the card has no leader skills.
	/// </summary>
	public List<LeaderSkill> leaderSkill = new List<LeaderSkill>();
	
	//絆Lv
	public int friendlyNum;
	public int friendlyMax;
	
	//コスト
	public int cost;
	
	//合成した時に上がる経験値
	public int mergExp;
	
	//カードの売値
	public int price;
	
	//チケットで交換するときの値（ガチャで出たら交換する）
	public int ticket;
	
	//覚醒した後のカードのmstId
	public int awakeAfterId;
	
	//覚醒した前のカードのmstId
	public int awakeOriginalId;
	
	//物語三昧で物語が紐づいているカードのmstId
	public int storyNewbieMstId;

	//物語三味動画再生でセットする時の、カードのmst_id
	public int storyMemberMstId; 
				
	//上昇タイプ
	public int growType;
	
	//種別 ノーマルカード / 進化カード / スキルチケット
	public CARD_TYPE cardType;
	
	/// <summary>
	/// Indexed by the RARITY value; slot 0 belongs to RARITY.NO and holds an empty label.
	/// </summary>
	static string[] rarity_name = { string.Empty, "N", "R", "SR", "UR" };
    /// <summary>
    /// Values below RARITY.MAX index the table. For example, SR (3) yields "SR", and rewardItemName
    /// yields "キャスト(SR)". Values of MAX or above fall back to an empty label or the bare "キャスト".
    /// </summary>
    public string rarityName { get { return (int)rarity < (int)RARITY.MAX ? rarity_name[(int)rarity] : string.Empty; } }
    public string rewardItemName { get { return (int)rarity < (int)RARITY.MAX ? "キャスト(" + rarity_name[(int)rarity] + ")" : "キャスト";} }
	
	//フレーバーテキスト
	public string flavorText;

	//イラストレータ名
	public string illustratorName;
	
	//声優
	public string cvName;
	
	//表示座標
	public int offset_s_x;
	public int offset_s_y;
	public int offset_l_x;
	public int offset_l_y;
	
	public ulong createDateTime; //取得日時
	public int isLock; //0:無   1:有
	public int showType; //表示タイプ
	public int seriesMstId;

	public int totalNum;		//取得数
	public int levelMaxNum;		//Lv最大数
	public int kizunaMaxNum;	//絆最大数

	/// <summary>
	/// Returns 9999 when no series row matches seriesMstId; otherwise it returns that row's
	/// show_priority.
	/// </summary>
	public int seriesMstIdIndex{get{
		MasterData.SeriesMst ret = Singleton<MasterStatus>.GetInstance().GetSeriesMst( seriesMstId );
		return  ret == null ? 9999 : ret.show_priority;
	}}
	
	public int seriesBonus{get{
		// The bonus is looked up by rarity and awake state, not by series id, and is 0 when no row
		// matches.
		MasterData.PerformSeriesBonus bonusRet = Singleton<MasterStatus>.GetInstance().GetPerformSeriesBonusMst( (int)rarity, awake );
		if( bonusRet != null ) return bonusRet.bonus;
			else               return 0;
	}}
	
	/// <summary>
	/// Only NORMAL cards may go into a deck.
	/// </summary>
	public bool isDeckDisable { get { return cardType != CARD_TYPE.NORMAL; } }
	/// <summary>
	/// A card counts as maxed when its level is at the cap and either it has no skill or its first
	/// skill is at max_lv. Only skill[0] is checked.
	/// </summary>
	public bool isMaxParameter { get { return levelNum >= levelMax && (!isSkillEnable || skill[0].level >= skill[0].max_lv); } }
	public bool isLeaderSkillEnable{ get{ return leaderSkill != null && 0 < leaderSkill.Count; } }
	public bool isSkillEnable{ get{ return skill != null && 0 < skill.Count; } }
	public bool isMainCharacter{ get{ return IsMainCharacterID( characterId ); } }
	/// <summary>
	/// The range 1 to 7 matches CharacterData.ID MAIN_0 through MAIN_6.
	/// </summary>
	public static bool IsMainCharacterID( int _characterId ) { return _characterId >= 1 && _characterId <= 7; }
	public bool isCollaboCharacter{ get{ return IsCollaboCharacterID( characterId ); } }
	public static bool IsCollaboCharacterID( int _characterId ) { return _characterId >= 100001 && _characterId <= 200000; }
	// 覚醒済みか
	public bool isAlreadyAwake { get {
		CardData p;
		// An awakened card checks its own collection record; an unawakened one checks the record
		// of its awakened form (awakeAfterId). The answer is true once that card has been obtained
		// at least once.
		if (awake > 0) {
			p = Singleton<UserStatus>.GetInstance().GetCardPictorial(this.mstId);
		} else {
			p = Singleton<UserStatus>.GetInstance().GetCardPictorial(awakeAfterId);
		}
		return p != null && p.totalNum > 0;
		}
	}
	// ドラマ開放済みか
	public bool isOpenDrama { get {
		CardData p;
		if (awake > 0) {
			p = Singleton<UserStatus>.GetInstance().GetCardPictorial(this.mstId);
		} else {
			p = Singleton<UserStatus>.GetInstance().GetCardPictorial(awakeAfterId);
		}
		// Uses the same record choice as isAlreadyAwake, but needs the card to have reached max
		// level at least once.
		return p != null && p.levelMaxNum > 0;
		}
	}
	// ボイス視聴解放済みか
	public bool isTestPlaySkillVoiceMain { get {
		CardData p;
		CardData p_;
		// Unlocked when the awakened form has been obtained, or when this card itself has reached
		// max level. For a card already awakened, both lookups use its own id.
		if (awake > 0) {
			p  = Singleton<UserStatus>.GetInstance().GetCardPictorial(this.mstId);
			p_ = Singleton<UserStatus>.GetInstance().GetCardPictorial(this.mstId);
		} else {
			p  = Singleton<UserStatus>.GetInstance().GetCardPictorial(this.mstId);
			p_ = Singleton<UserStatus>.GetInstance().GetCardPictorial(awakeAfterId);
		}
		return (p_ != null && p_.totalNum > 0) || (p != null && p.levelMaxNum > 0);
		}
	}
	
	/// <summary>
	/// Asset names are a prefix plus the master id, so a card with mstId 20005 uses "card_s_20005".
	/// </summary>
	public string fileIconS { get{ return "card_s_" + mstId; } }	//カードアイコン画像(小)
	public string fileIconM { get{ return "card_m_" + mstId; } }	//カードアイコン画像(中)
	public string fileIconL { get{ return "card_l_" + mstId; } }	//カードアイコン画像(大)
	public string fileCutin { get{ return "card_c_" + mstId; } }	//カットイン
	public string fileIconBG { get{ return "card_bg_" + mstId; } }	//カード背景

	/// <summary>
	/// 覚醒されて表示されていたら覚醒前のカードファイル名を返す
	/// </summary>
	public string fileCutinByShowType{ get{ return showType == 1 ? "card_c_" + awakeOriginalId : fileCutin; } }	//覚醒する前の画像

	/// <summary>
	/// 覚醒されて表示されていたら覚醒前のカードファイル名を返す
	/// </summary>
	public string fileIconBGByShowType{ get{ return showType == 1 ? "card_bg_" + awakeOriginalId : fileIconBG; } }	//覚醒する前の画像

	/// <summary>
	/// 覚醒されて表示されていたら覚醒前のカードファイル名を返す
	/// </summary>
	public string fileIconLByShowType{ get{ return showType == 1 ? "card_l_" + awakeOriginalId : fileIconL; } }	//覚醒する前の画像
}
