/*
 * Shows one card's details in a popup and lets the player step through a list of cards, toggle
 * favourite lock, sell the card or switch its awakened look. Setting stores the list and index,
 * and SettingInternal resolves which CardData to show. CardDataSetting then fills the labels,
 * icons, gauge and lazily loaded portrait. In album mode, three tabs pick between the
 * before-awake, after-awake and max-parameter variants through OnClickModeTab. Button presses go
 * through PressBtnInternal, which yields on a caller-supplied coroutine for each request and may
 * fade out and destroy the popup. InitHierarchy must run before any setting call, because every
 * cached widget reference comes from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardDetailDisp: MonoBehaviour
{
	/// <summary>
	/// Selects which CardData CardDataSetting shows. ORIGINAL and SPECIAL both show the current
	/// list entry; SPECIAL swaps the detail frame for the voice frame.
	/// </summary>
	public enum INFO_MODE
	{
		AWAKE_BEFORE,
		AWAKE_AFTER,
		ORIGINAL,
		ORIGINAL_MAX,
		SPECIAL
	}

	public enum DetailType
	{
		NONE,
		DEFAULT,
		CAST,
		ALBUM
	}

	/// <summary>
	/// Caller-supplied coroutine that performs a request. PressBtnInternal yields on it, so the
	/// popup waits for the request to finish before deciding whether to close.
	/// </summary>
	public delegate IEnumerator onRequestCoroutine(RequestCallbackType rct);

	public enum RequestCallbackType
	{
		NONE,
		BUY,
		BUY_NG,
		BUY_NG2,
		LOCK,
		UNLOCK,
		SPECIAL_SHOW_ON,
		SPECIAL_SHOW_OFF,
		SPECIAL_SHOW_NG,
		SPECIAL_SHOW_NG2,
		SPECIAL_SHOW_NG3
	}

	/// <summary>
	/// Values are indexes into LabelList, so the inspector order of that array must follow this
	/// enum exactly.
	/// </summary>
	private enum LABEL_LIST_ID
	{
		NAME,
	 	LV_NOW, 
		LV_MAX, 
		LV_UP, 
		PERFORM, 
		PERFORM_UP, 
		STAMINA, 
		STAMINA_UP, 
		LOVE_LV, 
		LOVE_UP, 
		FRIEND_NOW, 
		FRIEND_MAX, 
		FRIEND_UP, 
		SKL_NAME, 
		SKL_LV_NOW, 
		SKL_LV_MAX, 
		SKL_LV_UP, 
		SKL_DETAIL, 
		LSKL_NAME, 
		LSKL_DETAIL, 
		LOCK_BTN_DETAIL, 
		SUB_NAME, 
		SPECIAL_BTN_DETAIL
	}

	private enum RESULT_ANIM_TYPE
	{
		RESULT,
		LEVELUP
	}
	
	/// <summary>
	/// Loads the portrait asynchronously and reports back through OnFinishedLoadTex.
	/// </summary>
	private TextureAssetCallBackCustom m_TextureAssetCallBackCustom = new TextureAssetCallBackCustom();

	private onRequestCoroutine m_onRequestCoroutine;
	private INFO_MODE m_infoMode = INFO_MODE.ORIGINAL;

	public Transform HeaderFrame;
	public Transform MainFrame;

	private Transform DetailFrame;
	private Transform VoiceFrame;
	private Transform CastOptionFrame;
	private Transform AlbumOptionFrame;

	/// <summary>
	/// Indexed by LABEL_LIST_ID; a missing entry throws when CardDataSetting runs.
	/// </summary>
	public UILabel[] LabelList;
	DetailType m_detailType = DetailType.NONE;

	UILabel m_TitleLabel;
	UILabel m_RarityUpLabel;

	UITexture m_TexChara;
	UISprite m_TypeIcon;
	UISprite m_RarityLabel;
	UISprite m_RarityStar;
	UISprite m_LockIcon;
	UISprite m_LockIconSub;
	UISprite m_ExpGageSprite;
	UISprite m_SkillIcon;
	UISprite m_LeaderSkillIcon;
	UISprite m_ShowTypeIcon;
	UISprite m_ShowTypeIconSub;

	UIButtonCustom m_BuyButton;
	UIButtonCustom m_LockButton;
	UIButtonCustom m_SpecialButton;

	UIButton m_ArrowLeftButton;
    UIButton m_ArrowRightButton;

	UIButtonCustom m_CardFrameButton;

	GameObject m_frontGuardMask;

	//cardDisp系変数
	UITexture cardDispTex;
	/// <summary>
	/// Holds the zoom tweens in the order position, scale, rotation. OnClickCard plays them all
	/// together.
	/// </summary>
	List< UITweener > cardDispTweenList;

	CardDetailVoice m_cardDetailVoice;

    public TabButtonManager TabButtonMng;

	/// <summary>
	/// Lock state as 0 or 1. It is copied from the shown card and flipped locally by OnPressLock
	/// before the request is sent.
	/// </summary>
	int m_isLockByLocal = 0;

	/// <summary>
	/// DispCardData indexes this list, so it throws until Setting has stored a list and a valid
	/// index.
	/// </summary>
	List<CardData> m_dispCardList = null;
	int			m_dispCardIndex = 0;
	public CardData DispCardData{
		get{
			return m_dispCardList[m_dispCardIndex];
		}
	}

	/// <summary>
	/// Variants filled only in album mode by SettingInternal; CardDataSetting picks one of them
	/// according to m_infoMode.
	/// </summary>
	CardData m_origMaxCardData = null;
	CardData m_awakeBefCardData = null;
	CardData m_awakeAftCardData = null;

	/// <summary>
	/// Set when the shown card sits in any player deck; a sale is then refused with BUY_NG2.
	/// </summary>
	bool m_isDeckCard = false;
    bool bStartActive = false;
    bool m_isChangeAction = false;
    /// <summary>
    /// Stays true after a closing press, so every later button press is ignored until the popup is
    /// destroyed.
    /// </summary>
    bool isActiveByCoroutine = false;

    void Awake() 
    {
    }
	
	// Use this for initialization
	void Start () 
    {
        // Passes the default DetailType. If a caller already ran Init with another type,
        // InitHierarchy keeps that type and only the reparenting repeats.
        Init();
	
	}
	
	// Update is called once per frame
	void Update () 
    {

	}

    /// <summary>
    /// The arrows are only activated for lists longer than one, so this path does not check the
    /// count itself.
    /// </summary>
    public void OnClickCursor()
    {
        if( m_isChangeAction == false )
        {
            StartCoroutine( ChangeMainFrame( UIButton.current == m_ArrowRightButton ? 1: -1 ) );
        }
    }

    /// <summary>
    /// While a slide is running, m_isChangeAction drops further flicks, so only one frame copy
    /// exists at a time.
    /// </summary>
    public void OnFlickFrameL()
    {
        if( m_dispCardList.Count > 1 && m_isChangeAction == false )
        {
            StartCoroutine( ChangeMainFrame( -1 ) );
        }
    }
    public void OnFlickFrameR()
    {
        if( m_dispCardList.Count > 1 && m_isChangeAction == false )
        {
            StartCoroutine( ChangeMainFrame( 1 ) );
        }
    }

	public UIButtonCustom GetCardFrameButton(){
		return m_CardFrameButton;
	}

    /// <summary>
    /// Clones MainFrame so the clone keeps showing the old card while the real frame is refilled
    /// and slides in from the other side.
    /// </summary>
    IEnumerator ChangeMainFrame( int moveIndex )
    {
        AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_09");
        m_isChangeAction = true;
        // Example: moveIndex 1 gives moveVec -1. MainFrame then starts 1148 units to the right and
        // the clone leaves toward -1148, so the new card enters from the right.
        int moveVec = ( moveIndex <= 0 ) ? 1 : -1 ;

        Vector3 basePosition = MainFrame.transform.localPosition;
        GameObject  FrameCopy = (GameObject)GameObject.Instantiate( MainFrame.gameObject );
        FrameCopy.transform.parent = MainFrame.transform.parent;
        FrameCopy.transform.localScale = Vector3.one;
        FrameCopy.transform.localPosition = basePosition;

        MainFrame.transform.localPosition = basePosition - new Vector3( 1148 * moveVec, 0 ,0 );
        // Adding Count keeps the sum positive before the modulo. With 5 cards at index 0 and
        // moveIndex -1, this gives (5+0-1)%5 = 4, wrapping to the last card.
        int nextIndex = m_dispCardList.Count + m_dispCardIndex + moveIndex ;
        nextIndex = nextIndex % m_dispCardList.Count;

        // Refills MainFrame after the clone was taken, so the clone still shows the old card.
        SettingInternal( nextIndex );

        TweenPosition _tp = MainFrame.transform.GetSafeComponent<TweenPosition>();
        _tp.from = MainFrame.transform.localPosition;
        _tp.to = basePosition;
        _tp.ResetToBeginning();
        _tp.PlayForward();

        _tp = FrameCopy.transform.GetSafeComponent<TweenPosition>();
        _tp.from = FrameCopy.transform.localPosition;
        _tp.to = basePosition - new Vector3( -1148 * moveVec, 0 ,0 );
        // Drops finished callbacks on the clone's tween, so the throwaway copy does not trigger
        // them.
        _tp.onFinished = null;
        _tp.ResetToBeginning();
        _tp.PlayForward();

        // Waits on the clone's tween only; both tweens start together from the same call.
        while( _tp.enabled )
        {
            yield return null;
        }
        GameObject.Destroy( FrameCopy );
        // One extra frame passes before input is accepted again.
        yield return null;
        m_isChangeAction = false;
    }

    public void InitHierarchy( DetailType detailType )
    {
		// Runs only while the type is still NONE, so the first call fixes the detail type and
		// caches the child references once.
		if( m_detailType == DetailType.NONE ){
			m_detailType = detailType;
			CastOptionFrame = transform.SafeFind( "CastOption" );
			AlbumOptionFrame = transform.SafeFind( "AlbumOption" );
			DetailFrame = MainFrame.SafeFind( "InfoFrame/DetailFrame" );
			VoiceFrame = MainFrame.SafeFind( "VoiceFrame" );


			m_TitleLabel = HeaderFrame.SafeFind( "TitleFrameBase/TitleFrame/TitleLabel" ).GetSafeComponent<UILabel>();

			m_TexChara = MainFrame.SafeFind( "CardFrame/Card/TexChara" ).GetSafeComponent<UITexture>();

			m_RarityUpLabel = MainFrame.SafeFind( "InfoFrame/NameFrame/UpFrameLabel/UpValueLabel" ).GetSafeComponent<UILabel>();
			m_TypeIcon = MainFrame.SafeFind( "InfoFrame/NameFrame/ImgType" ).GetSafeComponent<UISprite>();
			m_RarityLabel = MainFrame.SafeFind( "InfoFrame/NameFrame/ImgRarity" ).GetSafeComponent<UISprite>();
			m_RarityStar = MainFrame.SafeFind( "InfoFrame/NameFrame/ImgRarityStar" ).GetSafeComponent<UISprite>();
			m_LockIcon = MainFrame.SafeFind( "CardFrame/Card/ImgLock" ).GetSafeComponent<UISprite>();
			m_LockIconSub = CastOptionFrame.SafeFind( "LockBtn/ButtonImage/SpriteIcon" ).GetSafeComponent<UISprite>();
			m_ExpGageSprite = MainFrame.SafeFind( "InfoFrame/DetailFrame/LvFrame/StatusBaseFrame/GaugeExpBase/GaugeExpNow" ).GetSafeComponent<UISprite>();
			m_SkillIcon = MainFrame.SafeFind( "InfoFrame/DetailFrame/SklFrame/ImgType" ).GetSafeComponent<UISprite>();
			m_LeaderSkillIcon = MainFrame.SafeFind( "InfoFrame/DetailFrame/LeaderSklFrame/ImgType" ).GetSafeComponent<UISprite>();
			m_ShowTypeIcon = MainFrame.SafeFind( "CardFrame/Card/ImgShowType" ).GetSafeComponent<UISprite>();
            m_ShowTypeIconSub = CastOptionFrame.SafeFind( "SpecialBtn/ButtonImage/SpriteIcon" ).GetSafeComponent<UISprite>();


			m_BuyButton = CastOptionFrame.SafeFind( "BuyBtn" ).GetSafeComponent<UIButtonCustom>();
			m_LockButton = CastOptionFrame.SafeFind( "LockBtn" ).GetSafeComponent<UIButtonCustom>();
			m_SpecialButton = CastOptionFrame.SafeFind( "SpecialBtn" ).GetSafeComponent<UIButtonCustom>();


			// All widget paths are fixed child names. Init and every setting method rely on these
			// references, so they must run after this block.
			m_ArrowLeftButton = transform.SafeFind( "BtnArrowLeft" ).GetComponent<UIButton>();
	        m_ArrowRightButton = transform.SafeFind( "BtnArrowRight" ).GetComponent<UIButton>();

			m_CardFrameButton = MainFrame.FindChild ("CardFrame/Card").GetComponent<UIButtonCustom>();


			m_frontGuardMask = transform.FindChild( "FrontGuardMask" ).gameObject;




			//cardDispTweenList
			Transform cardDispBase = transform.SafeFind( "CardDispBase/CardBase");
			cardDispTweenList = new List<UITweener>();
			cardDispTweenList.Add(cardDispBase.GetSafeComponent<TweenPosition>());
			cardDispTweenList.Add(cardDispBase.GetSafeComponent<TweenScale>());
			cardDispTweenList.Add(cardDispBase.GetSafeComponent<TweenRotation>());
			//テクスチャコンポ
			cardDispTex = cardDispBase.SafeFind("CardDispTex").GetSafeComponent<UITexture>();

			


			// Create must come first, because the CardDetailVoice is looked up on the clone that
			// it instantiates.
			MainFrame.SafeFind( "VoiceFrame" ).GetComponent<NguiPrefabWrapper>().Create();
			m_cardDetailVoice = MainFrame.SafeFind( "VoiceFrame/DetailVoiceFrame(Clone)" ).GetComponent<CardDetailVoice>();

			// Tab clicks feed straight into OnClickModeTab, which reloads the displayed data.
			TabButtonMng.switchEvent = OnClickModeTab;
			//状態によるオブジェクト有効向こう化
			switch ( m_detailType )
			{
			case DetailType.DEFAULT:
				CastOptionFrame.gameObject.SetActive( false );
				AlbumOptionFrame.gameObject.SetActive( false );
				break;
			case DetailType.ALBUM:
				CastOptionFrame.gameObject.SetActive( false );
				AlbumOptionFrame.gameObject.SetActive( true );
				break;
			case DetailType.CAST:
				CastOptionFrame.gameObject.SetActive( true );
				AlbumOptionFrame.gameObject.SetActive( false );
				break;
			}
		}
	}
	
    public void Init( DetailType detailType = DetailType.DEFAULT )
    { 
        InitHierarchy( detailType );
        
        // Reparents the popup under the 2D root camera and resets its local position and scale;
        // this fails if that root object is absent.
        Transform root = GameObject.Find("UI Root (2D)").transform;
        Transform camera = root.Find("Camera").transform;
        transform.parent = camera;
        transform.localPosition = new Vector3();
        transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

		// Rewinds the alpha tween so the closing PlayReverse in PressBtnInternal has a known start
		// state.
		GetComponent<TweenAlpha>().ResetToBeginning();
    }
    
	public void Setting( CardData _data, onRequestCoroutine rc = null )
    {
        // Wraps a single card in a one-item list, so the arrows stay hidden.
        List< CardData> list = new List<CardData>();
        list.Add(_data);
        Setting( list, 0, rc );
    }
    
	public void Setting( List<CardData> _dataList, int currentIndex, onRequestCoroutine rc = null )
	{
		// The action buttons are only shown when a request coroutine exists, because BUY, LOCK and
		// SPECIAL all call it.
		if ( rc != null ){
			m_onRequestCoroutine = rc;
	    	m_BuyButton.gameObject.SetActive( true );
	    	m_LockButton.gameObject.SetActive( true );
			m_SpecialButton.gameObject.SetActive( true );
		}

		if( _dataList.Count > 1 ){
	        m_ArrowLeftButton.gameObject.SetActive(true);
	        m_ArrowRightButton.gameObject.SetActive(true);
	    }

		// Keeps the caller's list instance, not a copy; ChangeMainFrame and DispCardData index it
		// later.
		m_dispCardList = _dataList;
		SettingInternal( currentIndex );
	}

	void SettingInternal( int _setIndex )
	{
//AWAKE CHECK
		m_dispCardIndex = _setIndex;
		CardData _data = DispCardData;

		// In album mode, the shown entry is either the before-awake or the after-awake card. The
		// other side is fetched by id from the pictorial table and set to null when its id is 0.
		if( m_detailType == DetailType.ALBUM )
		{
			if( _data.awake == 0 )
			{
				m_awakeBefCardData = Singleton<UserStatus>.GetInstance().cardPictorialTable[_data.mstId] as CardData;
				if( _data.awakeAfterId != 0){
					m_awakeAftCardData = Singleton<UserStatus>.GetInstance().cardPictorialTable[_data.awakeAfterId] as CardData;
				}
				else{
					m_awakeAftCardData = null;
				}
			}else{
				m_awakeAftCardData = Singleton<UserStatus>.GetInstance().cardPictorialTable[_data.mstId] as CardData;
				if( _data.awakeOriginalId != 0){
					m_awakeBefCardData = Singleton<UserStatus>.GetInstance().cardPictorialTable[_data.awakeOriginalId] as CardData;
				}else{
					m_awakeBefCardData = null;
				}
			}

			// UpdateModeTab ends by calling OnClickModeTab, which sets m_infoMode and fills the
			// view, so album mode never calls CardDataSetting directly here.
			m_origMaxCardData = CardMainCalcUtil.GetMaxParamCardData( _data.mstId );
			UpdateModeTab();
		}else{
			// Outside album mode, m_infoMode stays ORIGINAL unless a tab changed it, so the
			// current list entry is shown.
			CardDataSetting( );
		}
	}

	void CardDataSetting( )
	{
		CardData	_data = null;
		// Variant fields are filled only in album mode. In other modes, AWAKE_* or ORIGINAL_MAX
		// would read null here.
		switch( m_infoMode )
		{
		case INFO_MODE.AWAKE_AFTER:
			_data = m_awakeAftCardData;
			break;
		case INFO_MODE.AWAKE_BEFORE:
			_data = m_awakeBefCardData;
			break;
		case INFO_MODE.ORIGINAL_MAX:
			_data = m_origMaxCardData;
			break;
		default:
			_data = DispCardData;
			break;
		}

		//? 重複所持チェック
		m_isDeckCard = false;
		// Linear scan over every deck slot; it stops at the first slot whose cardDataId matches.
		for( int i = 0; i < Singleton<UserStatus>.GetInstance().playerDecks.Count; ++i )
		{
			DeckData _deck	= Singleton<UserStatus>.GetInstance().playerDecks[i];
			for( int j = 0; j < _deck.cardList.Count; ++j )
			{
				DeckData.DeckDetail _detail = _deck.cardList[j];
				if( _detail.cardDataId == _data.dataId)
				{
					m_isDeckCard = true;
					break;
				}
			}
			if( m_isDeckCard )
			{
				break;
			}
		}


		//ｷｬｽﾄ名称Label
		m_TitleLabel.text = "キャスト詳細";
		//ｷｬﾗｸﾀｰ画像(縦長)
		m_isLockByLocal = _data.isLock;
		//その他情報取得
		CardData.Skill skill = null;
		CardData.LeaderSkill leaderSkill = null;
		// Only the first skill and first leader skill are displayed; null or empty lists leave
		// them null, and they are shown as placeholders.
		if( _data.skill != null && _data.skill.Count > 0 )
		{
			//ｽｷﾙ情報
			skill = _data.skill[0];
		}
		if( _data.leaderSkill != null && _data.leaderSkill.Count > 0 )
		{
			//ﾘｰﾀﾞｰｽｷﾙ情報
			leaderSkill = _data.leaderSkill[0];
		}

		Transform _tmpT;
		// The portrait is hidden and a loading icon is shown until OnFinishedLoadTex re-enables
		// it. OnClickCard relies on this enabled flag to refuse zooming early.
		if( m_TexChara != null )
		{
			m_TexChara.gameObject.SetActive( true );

			_tmpT = m_TexChara.transform.FindChild("LoadingIcon");
			if( _tmpT != null ){
				_tmpT.gameObject.SetActive( true );
			}

			m_TexChara.enabled = false;
			m_TextureAssetCallBackCustom.RequestLoad( ref m_TexChara, _data.fileIconLByShowType, OnFinishedLoadTex );
		}

		//ｷｬｽﾄ名称Label
		LabelList[(int)LABEL_LIST_ID.NAME].text = _data.nameMain;
		// Null or empty sub-names both fall back to the placeholder.
		if( _data.nameSub != null && _data.nameSub != string.Empty ){
			LabelList[(int)LABEL_LIST_ID.SUB_NAME].text = _data.nameSub;
		}else{
			LabelList[(int)LABEL_LIST_ID.SUB_NAME].text = "---";	
		}
		//Lvの現在値
		LabelList[(int)LABEL_LIST_ID.LV_NOW].text = _data.levelNum.ToString() ;
		//Lvの最大値
		LabelList[(int)LABEL_LIST_ID.LV_MAX].text = _data.levelMax.ToString() ;
		//Lvの増加値
        LabelList[(int)LABEL_LIST_ID.LV_UP].gameObject.SetActive(false);

		//攻撃力(とりあえず)
		LabelList[(int)LABEL_LIST_ID.PERFORM].text = _data.performance.ToString() ;
        LabelList[(int)LABEL_LIST_ID.PERFORM_UP].gameObject.SetActive(false);
		
		//防御力(とりあえず)
		LabelList[(int)LABEL_LIST_ID.STAMINA].text = _data.toughness.ToString() ;
        LabelList[(int)LABEL_LIST_ID.STAMINA_UP].gameObject.SetActive(false);


		CharacterData chara = Singleton<UserStatus>.GetInstance().GetCharaData(_data.characterId);
		// Affection level comes from the character record; a card without one shows a placeholder.
		LabelList[(int)LABEL_LIST_ID.LOVE_LV].text = (chara == null)? "--" : chara.lovelyLvNum.ToString();
        LabelList[(int)LABEL_LIST_ID.LOVE_UP].gameObject.SetActive(false);
			
		//親愛度の現在値
		LabelList[(int)LABEL_LIST_ID.FRIEND_NOW].text = _data.friendlyNum.ToString() ;
		//親愛度の最大値
		LabelList[(int)LABEL_LIST_ID.FRIEND_MAX].text = _data.friendlyMax.ToString() ;
		//親愛度の増加値
        LabelList[(int)LABEL_LIST_ID.FRIEND_UP].gameObject.SetActive(false);

		//ｽｷﾙの名称
		if( skill != null)
		{
			LabelList[(int)LABEL_LIST_ID.SKL_NAME].text = skill.name;
			LabelList[(int)LABEL_LIST_ID.SKL_LV_MAX].text = skill.max_lv.ToString();
            LabelList[(int)LABEL_LIST_ID.SKL_LV_UP].gameObject.SetActive(false);
			// A skill level of 0 is shown as level 1, with the level-1 grow text used instead of
			// effectText.
			if ( skill.level > 0 )
			{
				LabelList[(int)LABEL_LIST_ID.SKL_LV_NOW].text = skill.level.ToString();
				LabelList[(int)LABEL_LIST_ID.SKL_DETAIL].text = skill.effectText;
			}else{
				//こいつは必ずLv01からなので１固定で。。
				LabelList[(int)LABEL_LIST_ID.SKL_LV_NOW].text = 1.ToString() ;
				LabelList[(int)LABEL_LIST_ID.SKL_DETAIL].text = skill.GetGrowSkillText( 1 );
			}
		}else{
			//ｽｷﾙの名称
			LabelList[(int)LABEL_LIST_ID.SKL_NAME].text = string.Empty;
			LabelList[(int)LABEL_LIST_ID.SKL_LV_NOW].text = "--";
			LabelList[(int)LABEL_LIST_ID.SKL_LV_MAX].text = "--";
            LabelList[(int)LABEL_LIST_ID.SKL_LV_UP].gameObject.SetActive(false);
			LabelList[(int)LABEL_LIST_ID.SKL_DETAIL].text = "---";
		}
		//ﾘｰﾀﾞｰｽｷﾙの名称
		if( leaderSkill  != null)
		{
			LabelList[(int)LABEL_LIST_ID.LSKL_NAME].text = leaderSkill.name;
			LabelList[(int)LABEL_LIST_ID.LSKL_DETAIL].text = leaderSkill.text;
		}else{
			LabelList[(int)LABEL_LIST_ID.LSKL_NAME].text = string.Empty;
			LabelList[(int)LABEL_LIST_ID.LSKL_DETAIL].text = "---";
		}

		UpdateCardInfoIcon( m_RarityLabel, m_RarityStar, m_TypeIcon, _data );

		//経験値
		float _width = ((_data.expMax == 0)? 0: (float)_data.expNum/(float)_data.expMax);
		m_ExpGageSprite.transform.localScale = new Vector3( _width, 1.0f, 1.0f);

		// Both branches keep the icon visible; only the sprite changes. The enabled branch reads
		// skill[0], so it needs a non-empty skill list.
		if ( _data.isSkillEnable == true ){
			m_SkillIcon.gameObject.SetActive( true );
			m_SkillIcon.spriteName = MusicalGameUtill.SkillType2SprName(_data.skill[0].type);
		}else{
			m_SkillIcon.gameObject.SetActive( true );
			m_SkillIcon.spriteName = "musical_icon_skill_empty";
		}
		if ( _data.isLeaderSkillEnable == true ){
			m_LeaderSkillIcon.gameObject.SetActive(true);
			m_LeaderSkillIcon.spriteName = MusicalGameUtill.LeaderSkillType2SprName(_data.leaderSkill[0].type);
		}else{
			m_LeaderSkillIcon.gameObject.SetActive(true);
			m_LeaderSkillIcon.spriteName = "musical_icon_skill_empty";
		}


		UpdateLockBtnDetail();
		UpdateSpecialBtnDetail();
		// Only SPECIAL swaps the stats panel for the voice panel; each other mode shows the detail
		// frame.
		switch( m_infoMode )
		{
		case INFO_MODE.SPECIAL:
			DetailFrame.gameObject.SetActive(false);
			VoiceFrame.transform.localScale = Vector3.one;
			VoiceFrame.gameObject.SetActive(true);
			break;
		default:
			DetailFrame.localScale = Vector3.one;
			DetailFrame.gameObject.SetActive(true);
			VoiceFrame.gameObject.SetActive(false);
			break;
		}
	}

	//テクスチャのロード
	public void OnFinishedLoadTex( UITexture tex_ ){
		// Hides the loading icon under whichever texture finished. It re-enables m_TexChara
		// itself, which is the only texture requested here.
		Transform _tmpT = tex_.transform.FindChild("LoadingIcon");
		if( _tmpT != null ){
			_tmpT.gameObject.SetActive( false );
		}
		if( m_TexChara != null ){
			m_TexChara.enabled = true;
		}
	}

	/// <summary>
	/// Reloads the portrait from the current list entry and refreshes the special button, for use
	/// after the card's show type has changed.
	/// </summary>
	public void UpdateCardImageByCasting()
	{
		if( m_TexChara != null )
		{
			m_TexChara.gameObject.SetActive( true );

			Transform _tmpT = m_TexChara.transform.FindChild("LoadingIcon");
			if( _tmpT != null ){
				_tmpT.gameObject.SetActive( true );
			}

			m_TexChara.enabled = false;
			m_TextureAssetCallBackCustom.RequestLoad( ref m_TexChara, DispCardData.fileIconLByShowType, OnFinishedLoadTex );
		}
		UpdateSpecialBtnDetail();
	}

	/// <summary>
	/// Static so other screens can reuse it. A rarity or attribute outside the listed cases leaves
	/// that sprite unchanged.
	/// </summary>
	public static void UpdateCardInfoIcon( UISprite rareIcn, UISprite rareStar, UISprite attribute, CardData cardData, bool attrIconBig = true )
	{
		// Each rarity maps to its own icon. The star sprite uses a suffix of b when awake > 0 and
		// a otherwise.
		switch( cardData.rarity )
		{
		case CardData.RARITY.N:
			ChangeSprite( rareIcn, "cast_Rarity_N" );
			if( cardData.awake > 0 ){
				ChangeSprite( rareStar, "cast_star_1b" );
			}else{
				ChangeSprite( rareStar, "cast_star_1a" );
			}
			break;
		case CardData.RARITY.R:
			ChangeSprite( rareIcn, "cast_Rarity_R" );
			if( cardData.awake > 0 ){
				ChangeSprite( rareStar, "cast_star_2b" );
			}else{
				ChangeSprite( rareStar, "cast_star_2a" );
			}
			break;
		case CardData.RARITY.SR:
			ChangeSprite( rareIcn, "cast_Rarity_SR" );
			if( cardData.awake > 0 ){
				ChangeSprite( rareStar, "cast_star_3b" );
			}else{
				ChangeSprite( rareStar, "cast_star_3a" );
			}
			break;
		case CardData.RARITY.UR:
			ChangeSprite( rareIcn, "cast_Rarity_UR" );
			if( cardData.awake > 0 ){
				ChangeSprite( rareStar, "cast_star_4b" );
			}else{
				ChangeSprite( rareStar, "cast_star_4a" );
			}
			break;
		}
		
		//属性
		switch( cardData.attribute )
		{
		// attrIconBig chooses between the large common icon and the small musical icon.
		case CardData.ATTRIBUTE.MUSIC:
			ChangeSprite( attribute, (attrIconBig)?  "common_music_icon" : "musical_attribute_music_s" );
			break;
		case CardData.ATTRIBUTE.DANCE:
			ChangeSprite( attribute, (attrIconBig)?  "common_dance_icon" :  "musical_attribute_dance_s" );
			break;
		case CardData.ATTRIBUTE.STORY:
			ChangeSprite( attribute, (attrIconBig)?  "common_story_icon" :  "musical_attribute_story_s" );
			break;
		case CardData.ATTRIBUTE.ALL:
			ChangeSprite( attribute, (attrIconBig)?  "common_all_icon" : "musical_attribute_story_s" );
			break;
		}
	}

	/// <summary>
	/// Resizes the widget to the atlas sprite's native size after the name changes; the name must
	/// exist in the atlas.
	/// </summary>
	public static void ChangeSprite( UISprite spr_, string name_ ){
		spr_.spriteName = name_;
		UISpriteData upd_ = spr_.GetAtlasSprite();
		spr_.width = upd_.width;
		spr_.height = upd_.height;
	}

//Callback系
	public void OnPressDecide(){
		StartCoroutine( PressBtnInternal( (int)RequestCallbackType.NONE) );
 	}

	/// <summary>
	/// Single entry point for every button. NONE always closes; BUY closes only if the card left
	/// cardStock; LOCK and SPECIAL never close.
	/// </summary>
	private IEnumerator PressBtnInternal( int type = (int)RequestCallbackType.NONE)
	{
		// Drops presses while an earlier request coroutine is still running.
		if( isActiveByCoroutine )
		{
			yield break;
		}

		isActiveByCoroutine = true;

		bool	isClose = false;
		switch( type )
		{
		case (int)RequestCallbackType.NONE:
			isClose = true;
			break;
		case (int)RequestCallbackType.BUY:
			// A locked card is refused first, then a card used in a deck; only otherwise is the
			// sale requested.
			if( m_isLockByLocal == 1 ){
				yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.BUY_NG ) );
			}else if( m_isDeckCard ){
				yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.BUY_NG2 ) );
			}else{
				yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.BUY ) );
				// Closes only when the sale removed the card from cardStock; if it is still there,
				// the popup stays open.
				isClose = ( Singleton<UserStatus>.GetInstance().cardStock.Find( item => item.dataId == DispCardData.dataId) == null );
			}
			break;
		case (int)RequestCallbackType.LOCK:
			// OnPressLock has already flipped the flag, so a value of 1 here means the player just
			// locked the card.
			if( m_isLockByLocal == 1 ){
				yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.LOCK ) );
			}else{
				yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.UNLOCK ) );
			}
			break;
		case (int)RequestCallbackType.SPECIAL_SHOW_ON:
			{
				CardData _data = DispCardData;
				// Non-normal cards get NG and unawakened cards get NG2. Otherwise, showType 0
				// requests ON and any other value requests OFF.
				if( _data.cardType != CardData.CARD_TYPE.NORMAL )
				{
					yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.SPECIAL_SHOW_NG ) );
				}else if( _data.awake == 0 )
				{
					yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.SPECIAL_SHOW_NG2 ) );
				}else{
					if( _data.showType == 0 ){
						//特訓前
						yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.SPECIAL_SHOW_ON ) );
					}else{
						//特訓後
						yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.SPECIAL_SHOW_OFF ) );
					}
				}
			}
			break;
		}

		// Closing shows the guard mask to block input, plays the fade backwards and destroys the
		// object when the fade finishes.
		if( isClose )
		{
	        m_frontGuardMask.gameObject.SetActive(true);

            TweenAlpha _anim = this.gameObject.GetComponent<TweenAlpha>();
            _anim.AddOnFinished( new EventDelegate( delegate() 
			{
                Destroy( this.gameObject ); 
            } ) );
            _anim.PlayReverse();
		}else{
			// The flag is cleared only on the non-closing path, so the popup accepts presses
			// again.
			isActiveByCoroutine = false;
		}
	}

    public void PressHeaderReturn()
    {
		
	}
	
    public void PressHeaderArrowLeft()
    {
	}
	
    public void PressHeaderArrowRight()
    {
	}
	
    public void PressFooterFavorite()
    {
	}
	
	public void PressFooterDecide()
    {
        PressHeaderReturn();
    }
	
    public void PressFooterBuy()
    {
	}
	
    public void PressFooterRhythm()
    {
		// Leaves this popup by loading the rhythm selection scene directly.
		Application.LoadLevel("SelRhythm");
	}

	public void OnPressBuy()
	{
		StartCoroutine( PressBtnInternal( (int)RequestCallbackType.BUY ) );
	}

	public void OnPressLock()
	{
		// Flips the local flag first so the button look updates at once. PressBtnInternal then
		// picks LOCK or UNLOCK from the new value.
		m_isLockByLocal = (m_isLockByLocal == 0 )? 1: 0;
		UpdateLockBtnDetail();
		StartCoroutine( PressBtnInternal( (int)RequestCallbackType.LOCK ) );
	}
	public void OnPressSpecial()
	{
		StartCoroutine( PressBtnInternal( (int)RequestCallbackType.SPECIAL_SHOW_ON ) );
	}
	/// <summary>
	/// Unlocked (0) shows the first text in pink (255,89,167); locked (1) shows the other text in
	/// black. The card's lock icon is shown only when locked.
	/// </summary>
	public void UpdateLockBtnDetail()
	{
		m_LockIcon.gameObject.SetActive( m_isLockByLocal == 1 );
		LabelList[(int)LABEL_LIST_ID.LOCK_BTN_DETAIL].text = (m_isLockByLocal == 0)? "お気に入り登録": "お気に入り解除";
		UnityEngine.Color32 color = (m_isLockByLocal == 0)? new Color32( 255, 89, 167, 255 ): new Color32(0,0,0,255);

		LabelList[(int)LABEL_LIST_ID.LOCK_BTN_DETAIL].color = color;
		m_LockIconSub.color = color;
	}

	public void UpdateSpecialBtnDetail()
	{
		CardData _data = DispCardData;
		// Only awakened normal cards get the active white button. Every other card gets the black
		// button with grey text and the card's show-type icon hidden.
		if( _data.awake != 0 && _data.cardType == CardData.CARD_TYPE.NORMAL)
		{
			m_SpecialButton.transform.FindChild("ButtonImage").GetComponent<UISprite>().spriteName = "cmn_win_button_white";
			LabelList[(int)LABEL_LIST_ID.SPECIAL_BTN_DETAIL].color = Color.black;
			// Text follows showType != 1 and the colour follows showType == 0, so a showType
			// outside 0 and 1 gets the first text in black.
			LabelList[(int)LABEL_LIST_ID.SPECIAL_BTN_DETAIL].text = (_data.showType != 1)? "覚醒前で出演": "覚醒後で出演";
			UnityEngine.Color32 color = (_data.showType == 0)? new Color32( 255, 89, 167, 255 ): new Color32(0,0,0,255);

			LabelList[(int)LABEL_LIST_ID.SPECIAL_BTN_DETAIL].color = color;
			m_ShowTypeIconSub.color = color;
			m_ShowTypeIcon.gameObject.SetActive( _data.showType == 1 );
		}else{
			m_SpecialButton.transform.FindChild("ButtonImage").GetComponent<UISprite>().spriteName = "layout_button_black";
			LabelList[(int)LABEL_LIST_ID.SPECIAL_BTN_DETAIL].text = (_data.cardType != CardData.CARD_TYPE.NORMAL)? "---": "覚醒後で出演" ;
			LabelList[(int)LABEL_LIST_ID.SPECIAL_BTN_DETAIL].color = new UnityEngine.Color32( 197, 197, 197, 255 );
			m_ShowTypeIconSub.color = new UnityEngine.Color32( 197, 197, 197, 255 );
			m_ShowTypeIcon.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// The zoom base's x scale acts as state: exactly 0.6 means shrunk and 1.22 means enlarged.
	/// Mid-tween values match neither, so clicks during the animation are ignored.
	/// </summary>
	public void OnClickCard()
	{

		if( m_TexChara != null && m_TexChara.enabled ){
			if( cardDispTex.transform.parent.localScale.x == 0.6f ){
				AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
				//テクスチャ画像の設定
				cardDispTex.mainTexture = m_TexChara.mainTexture;
				//アクティブ化
				cardDispTex.transform.parent.parent.gameObject.SetActive( true );
				//画像拡大演出開始
				foreach ( UITweener tweenAction in cardDispTweenList )
				{
					tweenAction.PlayForward();
				}
			}else if( cardDispTex.transform.parent.localScale.x == 1.22f ){
				AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
				//画像縮小演出開始
				foreach ( UITweener tweenAction in cardDispTweenList )
				{
					tweenAction.PlayReverse();
				}
			}
		}
	}

	//画像縮小演出完了
	public void OnFinishedTweenCardDisp(){
		// Runs at the end of both directions; it hides the layer only when the scale is back at
		// 0.6.
		if( cardDispTex.transform.parent.localScale.x == 0.6f ){
				cardDispTex.transform.parent.parent.gameObject.SetActive( false );
		}
	}

	//情報画面の左右移動
	public void OnClickChangeInfo(){
		// Ignored while the frame's animation plays. With animType 0, the clip is set to its end
		// at speed -1, so it plays backwards.
		if( MainFrame.animation.isPlaying == false )
		{
			int animType = 0;
			if( animType == (int)RESULT_ANIM_TYPE.RESULT){
				MainFrame.animation[MainFrame.animation.clip.name].time = MainFrame.animation.clip.length;
				MainFrame.animation[MainFrame.animation.clip.name].speed = -1;
			}else{
				MainFrame.animation[MainFrame.animation.clip.name].time = 0;
				MainFrame.animation[MainFrame.animation.clip.name].speed = 1;
			}
			MainFrame.animation.Play();
		}
	}

	private void OnClickModeTab( int index )
	{
		// Tab indexes 0, 1 and 2 map to AWAKE_BEFORE, AWAKE_AFTER and ORIGINAL_MAX. Any other
		// index is cast straight to INFO_MODE, so 3 gives ORIGINAL_MAX and 4 gives SPECIAL.
		INFO_MODE _mode = (INFO_MODE)index;
		switch( (TAB_INFO_MODE)index )
		{
		case TAB_INFO_MODE.NORMAL:
			_mode = INFO_MODE.AWAKE_BEFORE;
			break;
		case TAB_INFO_MODE.AWAKE:
			_mode = INFO_MODE.AWAKE_AFTER;
			break;
		case TAB_INFO_MODE.MAX:
			_mode = INFO_MODE.ORIGINAL_MAX;
			break;
		}
		m_infoMode = _mode;
		CardDataSetting( );
	}

	/// <summary>
	/// Re-enables all three tabs, then chooses the active tab from the card's awake state. It
	/// finishes by loading that tab's data.
	/// </summary>
	private void UpdateModeTab(){
		CardData	_data = DispCardData;

		TabButtonMng.m_tabSwitchActionList[0].Disable( false );
		TabButtonMng.m_tabSwitchActionList[1].Disable( false );
		TabButtonMng.m_tabSwitchActionList[2].Disable( false );

		//覚醒フラグ
		if( _data.awake == 0)
		{
			bool isAwakeZero = false;
			// The awake tab is disabled when the pictorial table is null or empty, when the card
			// has no awakeAfterId, or when that entry's totalNum is 0.
			if( Singleton<UserStatus>.GetInstance().cardPictorialTable != null
				&& Singleton<UserStatus>.GetInstance().cardPictorialTable.Count > 0 )
			{
				// With a non-empty table, this needs awakeAfterId to have an entry there, or the
				// cast result is null.
				if( _data.awakeAfterId == 0 || ( Singleton<UserStatus>.GetInstance().cardPictorialTable[_data.awakeAfterId] as CardData ).totalNum == 0 )
				{
					isAwakeZero = true;
				}
			}else{
				isAwakeZero = true;
			}

			//覚醒情報があるかないか
			TabButtonMng.m_tabSwitchActionList[0].SwitchOn();
			TabButtonMng.m_tabSwitchActionList[2].SwitchOff();
			if( isAwakeZero )
			{
				//覚醒以下
				TabButtonMng.m_tabSwitchActionList[1].Disable( true );
			}else{
				//覚醒あり
				TabButtonMng.m_tabSwitchActionList[1].SwitchOff();
			}
			// Calls the handler directly, because SetCurrentTab alone is not relied on to fire
			// switchEvent for the initial tab.
			OnClickModeTab( (int)TAB_INFO_MODE.NORMAL );
			TabButtonMng.SetCurrentTab( 0);
		}
		else
		{
			// An awakened card opens on the after-awake tab.
			TabButtonMng.m_tabSwitchActionList[0].SwitchOff();
			TabButtonMng.m_tabSwitchActionList[1].SwitchOn();
			TabButtonMng.m_tabSwitchActionList[2].SwitchOff();
			OnClickModeTab( (int)TAB_INFO_MODE.AWAKE );
			TabButtonMng.SetCurrentTab( 1);
		}
	}

	/// <summary>
	/// Tab order in TabButtonMng: NORMAL is index 0, AWAKE is 1 and MAX is 2.
	/// </summary>
	enum TAB_INFO_MODE{
		NORMAL = 0,
		AWAKE,
		MAX
	}
}
