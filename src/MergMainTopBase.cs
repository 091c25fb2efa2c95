/*
 * Drives a card-merge screen: it shows a base card and a row of material cards, previews the level
 * gain and skill-up chance, and carries the player through confirmation to the merge animation.
 * SetThumbnail fills the slots from the stored base id and material id list, and it is reached
 * from outside and from auto-select. It also stores m_SkillUpEXP, which MakeMergeFlag later reads,
 * so it must run before Decide for the warnings to match what is shown. Decide turns the selection
 * into MergInfo flags, and CheckCanMerge then shows one warning dialog per flag. Each confirmation
 * calls back into it until no flags are left and the controller switches to MERG_ANIM.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class MergMainTopBase : MonoBehaviour, CardThumbnailInterface {
	public CardMainController Controller;

	public GameObject CardDetailDispPrefab;

	public CardThumbnail ThumbnailBase;
	public UITexture CardBg;
	public UITexture CardChara;
	public UITexture CardFrame;
	public Transform ThumbnailListBase;
	public UILabel[] LabelList;
	public CardThumbnail[] ThumbList;
	public Transform[] GaugeExpList;
	public GameObject LvUpFrame;
	public UISprite[] LvUpNumber;
	public GameObject SkillLvUpFrame;
	public UILabel SkillUpText;
	public TriangleDecideBtnController TriangleDecideBtn;

    private class MergInfo
    {
        /// <summary>
        /// Looked up by casting an INFOTYPE value to int, so the entries must stay in the same
        /// order as the enum members.
        /// </summary>
        public static readonly string[] WarningMassage = new string[] 
        {
            "レッスン相手にＲ(★２)以上の\nキャストが含まれています。\nこのまま実行してよろしいですか？",
            "レッスン相手にベースと\n同じキャストが含まれています。\n強化レッスンではキャストを\n覚醒することはできませんがよろしいですか？",
            "キャストのLvがMAXです。\nこのまま実行してよろしいですか？",            
            "スキルLvアップ確率が100％を超えています。\n1回の強化レッスンでは、1Lvまでしかアップしませんが、\nこのまま実行してよろしいですか？",
        };

        public enum INFOTYPE
        {
            RARECARD = 0,
            NOAWAKECARD,
            LEVELMAX,
            SKILLUPLIMIT,
        }
        
        /// <summary>
        /// Each flag marks one pending warning; CheckCanMerge clears a flag when it shows that
        /// dialog, so every warning appears once per Decide.
        /// </summary>
        public bool isRareCard = false;
        public bool isNoAwakeCard = false;
        public bool isLevelMax = false;
        public bool isSkillUpLimit = false;
    }

    private enum GAUGE_EXP
    {
        NOW_GAUGE = 0,
        ADD_GAUGE,
    }

	private enum LABEL_LIST_ID
	{
		LV_NOW = 0,
		LV_MAX,
		PERFORM,
		STAMINA,
		SKL_NAME,
		SKL_LV,
	}
    /// <summary>
    /// Besides capping auto-selected materials, this constant is used as the decimal base when the
    /// level-up count is split into digit sprites.
    /// </summary>
    private const int MERG_MATERIAL_LENGTH = 10; // 10合の素材数(横)

	/// <summary>
	/// Every input handler returns early while this is set, and OnEnable resets it each time the
	/// screen is shown.
	/// </summary>
	private bool m_isDecide = false;
    private ulong kBaseDataId = 0;
	private ulong kSelectCardDataId = 0;
    private List<ulong> mMaterialDataIds = new List<ulong>();
	private SimpleDialogCtrl mDialogCtrl;
	
	private GameObject mCardDetailDisp;
	
	private int m_addLevelUp = 0;
	/// <summary>
	/// Holds the unclamped skill-up value from the last SetThumbnail, so MakeMergeFlag can still
	/// tell when it went above 100 after the display clamped it.
	/// </summary>
	private float m_SkillUpEXP = 0;

	private MergInfo m_mergInfo;

	public ulong SelectBaseDataId{
		get { return kBaseDataId; }
	}
	public void SetSelectBaseDataId( ulong _dataId )
	{
		kBaseDataId = _dataId;
	}

	public List<ulong> SelectMaterialDataIds
	{
		get { return mMaterialDataIds; }
	}
	public void SetSelectMaterialDataIds( List<ulong> _list )
	{
		// Keeps the caller's list object itself rather than a copy, so later changes the caller
		// makes to it show up here.
		mMaterialDataIds = _list;
	}

	public ulong GetSelectMaterialCardDataId
	{
		get{ return kSelectCardDataId; }
	}

	public void SetDialogCtrl( SimpleDialogCtrl _dialog )
	{
		mDialogCtrl = _dialog;
	}

	void Start()
	{
		// Registers this screen as the callback target so presses and holds on any thumbnail reach
		// onPressCardThumbnail and onHoldCardThumbnail.
		ThumbnailBase.SetInterface( this, null );
		for( int i=0; i<ThumbList.Length; i++ )
		{
			ThumbList[ i ].SetInterface( this, null );
		}
	}

	void OnEnable()
	{
		m_isDecide = false;
	}

	/// <summary>
	/// Also stores both arguments as the current selection, so the later Decide checks run against
	/// whatever was last displayed.
	/// </summary>
	public void SetThumbnail( ulong _baseDataId, List<ulong> _materialDataIds )
	{
		kBaseDataId = _baseDataId;
		mMaterialDataIds = _materialDataIds;
		
		CardData baseCard = null;
		
		List<CardData> materialCards = new List<CardData>();
		
		// ベース選択
		if( _baseDataId > 0 )
		{
			CardData cardData = UserStatus.GetInstance().GetCardData ( _baseDataId );
			baseCard = cardData;
			
			ThumbnailBase.Init( 0, cardData, false, true );
			LabelList[ (int)LABEL_LIST_ID.LV_NOW ].text = cardData.levelNum.ToString();
			LabelList[ (int)LABEL_LIST_ID.LV_MAX ].text = cardData.levelMax.ToString();
			LabelList[ (int)LABEL_LIST_ID.PERFORM ].text = cardData.performance.ToString();
			LabelList[ (int)LABEL_LIST_ID.STAMINA ].text = cardData.toughness.ToString();

			if( cardData.isSkillEnable )
			{
				CardData.Skill skl = cardData.skill[ 0 ];
				LabelList[ (int)LABEL_LIST_ID.SKL_NAME ].text = skl.name;
				LabelList[ (int)LABEL_LIST_ID.SKL_LV ].text = "(Lv." + skl.level.ToString() + ")";
			}
			else
			{
				LabelList[ (int)LABEL_LIST_ID.SKL_NAME ].text = "なし";
				LabelList[ (int)LABEL_LIST_ID.SKL_LV ].text = "(Lv.--)";
			}
		}
		else
		{
			ThumbnailBase.Init( 0, null, false, true );
			LabelList[ (int)LABEL_LIST_ID.LV_NOW ].text = "---";
			LabelList[ (int)LABEL_LIST_ID.LV_MAX ].text = "---";
			LabelList[ (int)LABEL_LIST_ID.PERFORM ].text = "-------";
			LabelList[ (int)LABEL_LIST_ID.STAMINA ].text = "-------";
			LabelList[ (int)LABEL_LIST_ID.SKL_NAME ].text = "なし";
			LabelList[ (int)LABEL_LIST_ID.SKL_LV ].text = "(Lv.--)";
		}
		
		
		// マテリアル選択
		bool materialExist = false;
		
		if( _materialDataIds != null )
		{
			for( int i=0; i<ThumbList.Length; i++ )
			{
				// Ids past ThumbList.Length are neither shown nor passed to the EXP and skill
				// calculations; slots past the end of the list are cleared.
				if( i < _materialDataIds.Count )
				{
                    ulong id = _materialDataIds[ i ];
					CardData cardData = UserStatus.GetInstance().GetCardData ( id );
					materialCards.Add( cardData );
					ThumbList[ i ].Init( i, cardData, false, true );
					
					if( cardData != null && baseCard != null )
                    {
                        // A material of the base's attribute, or of the ALL attribute, turns on
                        // the attribute effect for both that slot and the base thumbnail.
                        if (cardData.attribute == baseCard.attribute || cardData.attribute == CardData.ATTRIBUTE.ALL)
                        {
                            ThumbList[i].ShowAttributeEffect(true);
                            ThumbnailBase.ShowAttributeEffect(true);
                        }
                    }
					
					materialExist = true;
				}
				else
				{
					ThumbList[ i ].Init( i, null, false, true );
				}
			}
		}
		else
		{
			for( int i=0; i<ThumbList.Length; i++ )
			{
				ThumbList[ i ].Init( i, null, false, true );
			}
		}
		
		// The decide button is enabled only when a base is set and at least one material id landed
		// in a visible slot.
		bool isEnable = _baseDataId > 0 && materialExist;
		
		TriangleDecideBtn.Setup( isEnable, TriangleDecideBtnController.Type.CASTING );
		
		// Expゲージ設定

		
		Transform nowGauge = GaugeExpList[ 0 ];
		Transform addGauge = GaugeExpList[ 1 ];


		// EXPゲージのセットアップ
		if (baseCard != null)
		{
			// 追加されるEXPとLVアップ数を計算
			float addExp = CardMainCalcUtil.GetMergLevelAndPercent (baseCard, materialCards);
			int addLevel = 0;
			
			// Splits the returned value into whole levels and a remaining fraction, e.g. 2.35
			// gives addLevel 2 and addExp 0.35, and that 0.35 becomes the gauge's x scale.
			while (addExp >= 1.0f)
			{
				addExp -= 1.0f;
				addLevel++;
			}
			
			m_addLevelUp = addLevel;

			nowGauge.gameObject.SetActive (false);
			addGauge.gameObject.SetActive (true);

			// 現在のEXP設定
			float nowExpPercent = baseCard.expMax <= 0 ? 0.0f : (float)baseCard.expNum / (float)baseCard.expMax;
			
			// 追加するEXP

			float addExpPercent = addExp;
			addGauge.localScale = new Vector3 (addExpPercent >= 1.0f ? 1.0f : addExpPercent, addGauge.localScale.y, addGauge.localScale.z);
			
			if (addLevel > 0)
			{
				LvUpFrame.SetActive (true);

				LvUpNumber[0].gameObject.SetActive (true);
				// Shows the ones digit of the level gain as a sprite, e.g. addLevel 12 gives
				// "cast_num_2" here and "cast_num_1" for the tens digit below; gains of 100 or
				// more show only their last two digits.
				ChangeSprite(LvUpNumber[0], "cast_num_" + (addLevel % MERG_MATERIAL_LENGTH));

				// 二桁目の処理
				
				if (addLevel >= MERG_MATERIAL_LENGTH)
				{
					LvUpNumber[1].gameObject.SetActive (true);
					ChangeSprite(LvUpNumber[1], "cast_num_" + ((addLevel / MERG_MATERIAL_LENGTH) % MERG_MATERIAL_LENGTH));
				}
				else
				{
					LvUpNumber[1].gameObject.SetActive (false);
				}
			}
			else
			{
				LvUpFrame.SetActive (false);
				
				// With no level gain and the base already at its maximum level, both gauges are
				// hidden.
				if (baseCard.levelNum >= baseCard.levelMax)
				{
					nowGauge.gameObject.SetActive (false);
					addGauge.gameObject.SetActive (false);
				}
			}
		}
		else
		{
			nowGauge.gameObject.SetActive (false);
			addGauge.gameObject.SetActive (false);
			LvUpFrame.SetActive (false);
		}

		SkillLvUpFrame.SetActive (true);

		float skillUpEXP = baseCard == null ? 0.0f : CardMainCalcUtil.GetMergSkill (baseCard, materialCards);
		m_SkillUpEXP = skillUpEXP ;

		SkillUpText.gameObject.SetActive (true);
		Color textColor = Color.black;

		// Values above 100 are shown as 100 in red; the LvUp image appears at 100 or more, so
		// exactly 100 shows the image in black, while 130 shows "100" in red and later raises the
		// skill-up warning.
		if( skillUpEXP > 100 )
		{
			textColor = Color.red;
			skillUpEXP = 100;
		}

		SkillLvUpFrame.transform.FindChild ("LvUpImg").gameObject.SetActive (skillUpEXP >= 100);
		SkillLvUpFrame.transform.FindChild ("LabelSklPercent").GetComponent<UILabel> ().color = textColor;
		SkillLvUpFrame.transform.FindChild ("LabelSklLv").GetComponent<UILabel> ().color = textColor;

		SkillUpText.text = skillUpEXP.ToString();
	}

	private void ChangeSprite( UISprite spr_ , string name_ )
	{
		// After the sprite name changes, the widget is resized to the atlas sprite's own width and
		// height so digits of different widths are not stretched.
		spr_.spriteName = name_;
		UISpriteData data = spr_.GetAtlasSprite ();
		spr_.width = data.width;
		spr_.height = data.height;
	}

	// 強化カード押下
    public bool onPressCardThumbnail(int _idx, CardData _data)
    {
		if( m_isDecide ) return false;

        // An index equal to MERG_MATERIAL_LENGTH opens base selection; any other index records the
        // pressed card's id, or 0 for an empty slot, and opens material selection.
        if (_idx == MERG_MATERIAL_LENGTH)
        {
            Controller.Mode = CardMainController.MODE.MERG_BASE_SELECT;
        }
        else
        {
            kSelectCardDataId = ( _data == null ) ? 0 : _data.dataId;
            Controller.Mode = CardMainController.MODE.MERG_MATERIAL_SELECT;
        }

        return true;
    }

	public bool onHoldCardThumbnail (int _idx, CardData _data)
	{
		// An empty slot has no details, so the hold is reported as not handled.
		if (_data == null)
		{
			return false;
		}

		// The detail view is created once and reused. Its contents are set on every hold, so it
		// shows the held card's details.
		if (mCardDetailDisp == null) 
		{
			mCardDetailDisp = GameObject.Instantiate (CardDetailDispPrefab) as GameObject;			
			CardDetailDisp script = mCardDetailDisp.GetComponent<CardDetailDisp> ();
			
			script.Init (CardDetailDisp.DetailType.DEFAULT);
		}
		mCardDetailDisp.GetComponent<CardDetailDisp> ().Setting (_data, null);
		
		mCardDetailDisp.SetActive (true);

		return true;
	}

	// ターゲットリストのサムネイルを押したとき
	public void OnClickTgtListThumnail()
	{
		if( m_isDecide ) return;

		// Expects the clicked button's name to hold a number after its first underscore, e.g.
		// "Thumb_3" gives 3; int.Parse throws if that part is missing or not numeric.
		int idx_ = int.Parse( UIButton.current.name.Split( '_' )[ 1 ] );
		Debug.Log( idx_ );		
		Controller.Mode = CardMainController.MODE.MERG_MATERIAL_SELECT;
	}


	// おまかせ選択ボタン
	public void OnClickAutoSelect()
	{
		if( m_isDecide ) return;

		CardData baseCard = UserStatus.GetInstance().GetCardData( kBaseDataId );
		if( baseCard == null ) return;

		// すでにデッキに編成されているカードは合成素材に含めない
		Hashtable deckedCards = new Hashtable();
		// The base card goes into the excluded set with the deck cards so it can never be picked
		// as its own material.
		deckedCards.Add( kBaseDataId, 0 );

		for( int i=0; i<Singleton< UserStatus >.GetInstance().playerDecks.Count; i++ )
		{
			DeckData deck = Singleton< UserStatus >.GetInstance().playerDecks[ i ];
			for( int j=0; j<deck.cardList.Count; j++ )
			{
				DeckData.DeckDetail deckDetail = deck.cardList[ j ];
				if( deckedCards.ContainsKey( deckDetail.cardDataId ) ) continue;
				deckedCards.Add( deckDetail.cardDataId, 0 );
			}
		}


		List<CardData> tmpList = new List<CardData>();
		// カードの取捨選択
		for (int i = 0; i < Singleton<UserStatus>.GetInstance().cardStock.Count; i++)
		{
			CardData data = Singleton<UserStatus>.GetInstance().cardStock[i];

			// メルゲ以外のＲ以上は無視
			if (data.cardType != CardData.CARD_TYPE.MERG && data.rarity >= CardData.RARITY.R)
				continue;

			if (data.cardType != CardData.CARD_TYPE.MERG && data.awake > 0)
				continue;

			// ロックが掛かっている
			if (data.isLock == 1)
				continue;
			
			// 編成済みカードは無視
			if( deckedCards.ContainsKey( data.dataId ) )
				continue;

			// 未覚醒素材が自由化素材になる問題
			if (data.cardType != CardData.CARD_TYPE.MERG && data.awake == 0 && !Singleton<UserStatus>.GetInstance().IsAlreadyObtainedCard(data.awakeAfterId))
				continue;

			tmpList.Add (data);
		}

		CardData baseCard_ = UserStatus.GetInstance ().GetCardData (kBaseDataId);

		// おまかせのカテゴリ選び
		tmpList = tmpList
			.OrderBy (data => data.levelNum)
			.OrderBy (data => data.rarity)
			.OrderBy (data => baseCard_.attribute == data.attribute ? 0 : 1)
			.OrderBy (data => data.cardType == CardData.CARD_TYPE.MERG ? 0 : 1)
			.ToList();
		
		List<CardData> autoSelectMaterialCards = new List<CardData> (); //おまかせによって選ばれたマテリアル情報
		
		for (int i = 0; i < tmpList.Count; i++)
		{
			CardData data = tmpList [i];
			
			// マテリアルにカードを格納
			autoSelectMaterialCards.Add (data);
			
			// Greedy pass: each candidate is added in sorted order and taken back out if the
			// running total would bring the base to or past its maximum level, e.g. a base at
			// level 8 of 10 drops any card that pushes addLevel to 2.
			if (autoSelectMaterialCards.Count != 0)
			{
				// 追加されるEXPとLVアップ数を計算
				float addExp = CardMainCalcUtil.GetMergLevelAndPercent (baseCard, autoSelectMaterialCards);
				int addLevel = 0;
				
				while (addExp >= 1.0f)
				{
					addExp -= 1.0f;
					addLevel++;
				}
				
				if (baseCard.levelNum + addLevel >= baseCard.levelMax)
				{
					autoSelectMaterialCards.Remove (data);
				}
			}
		}

		List<ulong> autoSelectMaterialIds = new List<ulong> ();
		
		// The greedy pass runs over every candidate; only the first MERG_MATERIAL_LENGTH cards it
		// kept are used.
		for (int i = 0; i < MERG_MATERIAL_LENGTH; i++)
		{
			if( autoSelectMaterialCards.Count <= i )
			{
				break;
			}
			
			CardData card = autoSelectMaterialCards[ i ];
			autoSelectMaterialIds.Add( card.dataId );
		}
		
		// A base already at maximum level, or no usable candidates, gives a notice dialog and
		// leaves the current selection unchanged.
		if( autoSelectMaterialIds.Count == 0 || baseCard.levelNum >= baseCard.levelMax )
		{
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			btnList.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ" ) );
			
			mDialogCtrl.Open ( "おまかせ選択", "おまかせ選択の条件に合うキャストはありませんでした。", btnList, false , OnClickDialog);
		}
		else
		{
			SetThumbnail (kBaseDataId, autoSelectMaterialIds);
		}
	}
	
	public void OnClickDialog( int index )
	{

	}


	public void OnClickQuestionDialog (int index)
	{
		// Only the button at index 1 goes on; any other button stops here and leaves the remaining
		// flags unshown until the next Decide rebuilds them.
		if (index == 1) //OK
		{
			// While any flag is still set, the next warning is shown; once all have been cleared,
			// the merge animation starts.
			if (m_mergInfo != null && (m_mergInfo.isNoAwakeCard || m_mergInfo.isRareCard || m_mergInfo.isLevelMax || m_mergInfo.isSkillUpLimit))
			{
				CheckCanMerge ();
			}
			else
			{
				Controller.Mode = CardMainController.MODE.MERG_ANIM;
			}
		}
	}

	// ベース再選択
	public void OnClickBaseChange()
	{
		if( m_isDecide ) return;

		Controller.Mode = CardMainController.MODE.MERG_BASE_SELECT;
	}
	
	// 決定
	public void OnClickDecide()
	{
		if( m_isDecide ) return;

		// Cleared first so that when MakeMergeFlag returns early on a missing base or materials,
		// the null left here stops the warning chain.
		m_mergInfo = null;

		MakeMergeFlag ();
		if (m_mergInfo != null)
		{
			CheckCanMerge ();
		}
	}

	public void MakeMergeFlag ()
	{
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
		
		// ベースが未選択
		if (kBaseDataId <= 0)
		{
			btnList.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open ("キャスト未選択", "キャストを選択してください。", btnList, false , OnClickDialog);
			AdxSoundManager.GetInstance (true).PlayAdx (AdxSoundManager.CueSheetType.COMMON_SE, "yt_02", false);
			return;
		}
		
		// マテリアルが未選択
		if (mMaterialDataIds == null || mMaterialDataIds.Count <= 0)
		{
			btnList.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open ("キャスト未選択", "レッスン相手を選択してください。", btnList, false , OnClickDialog);
			AdxSoundManager.GetInstance (true).PlayAdx (AdxSoundManager.CueSheetType.COMMON_SE, "yt_02", false);
			return;
		}
		
		m_mergInfo = new MergInfo ();
		
		CardData baseCard = UserStatus.GetInstance ().GetCardData( kBaseDataId );
		
		// Ids in mMaterialDataIds must be distinct, because Hashtable.Add throws on a duplicate
		// key.
		Hashtable usedList = new Hashtable();
		
		if (baseCard.levelNum >= baseCard.levelMax)
		{
			m_mergInfo.isLevelMax = true;
		}

		// Compares against the unclamped value from SetThumbnail, so 100 exactly raises no warning
		// but anything higher does.
		if (m_SkillUpEXP > 100) {
			m_mergInfo.isSkillUpLimit = true;
		}

		foreach (ulong id in mMaterialDataIds)
		{
			usedList.Add (id, true);
			
			CardData card = UserStatus.GetInstance ().GetCardData( id );
			
			if (card.rarity >= CardData.RARITY.R)
				m_mergInfo.isRareCard = true;
			
			// Warns when a material is the same card as the base, the base is not awakened, and
			// the awakened form is not owned yet.
			if (card.mstId == baseCard.mstId && baseCard.awake == 0 && !Singleton< UserStatus >.GetInstance ().IsAlreadyObtainedCard (baseCard.awakeAfterId))
			{
				m_mergInfo.isNoAwakeCard = true;
			}
		}
	}

	public void CheckCanMerge()
	{
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();

		AdxSoundManager.GetInstance (true).PlayAdx (AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
		// Warnings come in a fixed priority order: level max, same card, skill-up limit, rare
		// material. Each clears its own flag before opening its dialog, so confirming through
		// OnClickQuestionDialog moves to the next one.
		if(m_mergInfo.isLevelMax)
		{
			m_mergInfo.isLevelMax = false;
			btnList.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
			btnList.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open ("確認", MergInfo.WarningMassage [(int)MergInfo.INFOTYPE.LEVELMAX], btnList, false , OnClickQuestionDialog, null, new Vector2 (700, 400));
		}
		else if(m_mergInfo.isNoAwakeCard)
		{
			m_mergInfo.isNoAwakeCard = false;
			btnList.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
			btnList.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open ("確認", MergInfo.WarningMassage[(int)MergInfo.INFOTYPE.NOAWAKECARD], btnList, false , OnClickQuestionDialog, null, new Vector2 (700, 400));
		}
		else if (m_mergInfo.isSkillUpLimit) {
			m_mergInfo.isSkillUpLimit = false;
			btnList.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
			btnList.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open ("確認", MergInfo.WarningMassage [(int)MergInfo.INFOTYPE.SKILLUPLIMIT], btnList, false , OnClickQuestionDialog, null, new Vector2 (700, 400));
		}
		else if(m_mergInfo.isRareCard)
		{
			m_mergInfo.isRareCard = false;
			btnList.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
			btnList.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open ("確認", MergInfo.WarningMassage[(int)MergInfo.INFOTYPE.RARECARD], btnList, false , OnClickQuestionDialog, null, new Vector2 (700, 400));
		}
		else
		{
			// With no flags set, the merge animation starts directly, without a dialog.
			Controller.Mode = CardMainController.MODE.MERG_ANIM;
		}
	}
	
	public void OnClickToMakeUp()
	{	
		if( m_isDecide ) return;
		// 覚醒素材カードが足りている場合
		if( CardMain.GetAwakeMaterialCardByUserStatus( kBaseDataId ).Count > 0 )
		{
			Controller.Mode = CardMainController.MODE.AWAKE_MAIN;
		}
		else
		{
			Controller.Mode = CardMainController.MODE.AWAKE_BASE_TOP;
		}
	}
}
