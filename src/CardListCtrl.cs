/*
 * Drives a paged, horizontally scrolling card-selection grid that serves several screens: team
 * building, the two lesson flows (base pick and material pick), releasing cards, and a plain card
 * list. Setting rebuilds per-card display state from the player's card stock for the chosen MODE,
 * sorts it and redraws the NGUI wrap-content containers. Taps then flow through
 * onPressCardThumbnail into the SelectCardInfo slot list, which in turn drives the footer labels
 * and the decide button. Update keeps the scroll panel within bounds every frame and derives the
 * current page for the pager and the arrow buttons. Decisions and detail-view requests go back to
 * the controller by assigning m_Controller.Mode, some of them only after confirmation dialogs run
 * as coroutines that poll callbackMassage; Init must run before Setting, because Setting uses the
 * frames, labels and containers that Init looks up.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Implements CardThumbnailInterface so that Init can hand this instance to every thumbnail, which
/// lets thumbnail taps and holds report back to this controller.
/// </summary>
public class CardListCtrl : MonoBehaviour, CardThumbnailInterface
{
	//カードダイアログ用定数
	private const int TILE_SIZE_WIDTH	= 7;
	/// <summary>
	/// The grid is 7 columns by 2 rows; the scroll math in Update and PressPageChange treats each
	/// column as DRAW_SIZE_WIDTH wide and two cards tall.
	/// </summary>
	private const int TILE_SIZE_HEIGHT	= 2;
	
	/// <summary>
	/// One page holds 14 cards; page counts, the partial last page and the scroll limits are all
	/// computed in units of this.
	/// </summary>
	private const int PAGE_TILE_NUM = TILE_SIZE_WIDTH * TILE_SIZE_HEIGHT;
	
	private const int DRAW_START_POS_X	= -411;
    private const int DRAW_START_POS_Y	= 66;	// 開始座標

	/// <summary>
	/// Horizontal distance between columns in panel units; one full page therefore spans 7 × 137 =
	/// 959 units of panel offset, the divisor used to turn an offset into a page number.
	/// </summary>
	private const int DRAW_SIZE_WIDTH	= 137;	// 間隔
	private const int DRAW_SIZE_HEIGHT	= 232;

	private const int DRAW_CARD_SIZE_WIDTH = 120;

	private const int DECK_FRAME_SIZE_WIDTH = 1136;
    
	#region テーブル表示用
	private const string TABLE_STATUS_FRAME_LABEL = "Label";
	private const string TABLE_STATUS_FRAME_LABEL_VALUE_NUM = "LabelValue";
	private const string TABLE_STATUS_FRAME_LABEL_VALUE_MAX = "LabelMax";
	private const string TABLE_STATUS_FRAME_LABEL_PROGRESS = "LabelProgress";
	#endregion
	
	/// <summary>
	/// Receives the flow's next step: team, lesson and release decisions and detail-view requests
	/// are signalled only by assigning its Mode.
	/// </summary>
	public CardMainController m_Controller;

	public GameObject CardThumbnailPrefab;
	public GameObject DummyThumbnailPrefab;
	public GameObject CardDetailDispPrefab;
	
	public GameObject CardListTable;

	public UIPanel BasePanel;
	public UIScrollView BaseScrollView;
	public UICenterOnChild BaseCenterOnChild;
	public UIWrapContent BaseWrapContent;

	public GameObject TitleLabelFrame;
	public GameObject InfoLabelFrame;
	public GameObject SortStatusFrame;
	public GameObject SortModeFrame;
	public GameObject EnterFrame;
	public GameObject TotalCardFrame;
	public GameObject CardTableStatusFrame;
	public GameObject HeaderFrame;
	public GameObject FooterFrame;
	
	public Transform PagePositionParent;
	public GameObject PagerFramePrefab;
	public UIScrollBar ScrollBar;
	
	public GameObject BtnArrowLeft;
	public GameObject BtnArrowRight;

	//　デッキ編成
	public UILabel[] DeckChgLabelList;

	//	特別レッスン-ベース - マテリアル選択画面用
	public UILabel[] AwakeChgBaseLabelList;
	
	//  強化レッスン-生え抜き - 該当ベルト選択
	public UILabel[] MergChgBaseLabelList;
	
	//  強化レッスン-マテリアル - ベルト内マテリアル選択
	public UILabel[] MergChgTgtLabelList;

	//　キャスト一覧
	public UILabel[] TableShowLabelList;

	// キャスト退団
	public UILabel[] BuyMultipleLabelList;
	
	// 演出時
	public Transform[] GaugeExpList;
	public GameObject LvUpFrame;
	public UISprite[] LvUpNumber;
	public GameObject SkillLvUpFrame;

	//--------

	//固有表示系　オブジェクト
	private Transform mCardDetailDispParent;
	
	/// <summary>
	/// Indexed by (int)MODE, so it needs one slot per MODE value; SetDecideBtn ignores entries left
	/// null, which lets screens without a decide button leave theirs empty.
	/// </summary>
	public CardListBtn[] DecideBtnList = new CardListBtn[(int)(MODE.MAX)];
	private SimpleDialogCtrl mDialogCtrl;
	private GameObject mCardDetailDisp;

	//スレッドステータスフレーム
	private GameObject mCardTableStatus_PictStatusFrame;
	
	//チーム編成フレーム
	private GameObject	mDeckStatus_TotalPerformance;
	private GameObject	mDeckStatus_TotalToughness;

	//強化レッスン系　フレーム
	private GameObject mMergStatus_ExpProgress;
	private GameObject mMergStatus_ExpProgressBar;
	private GameObject mMergStatus_SkillLvUp;
	private GameObject mMergStatus_CardSelect;

    //　特別レッスン系　フレーム
	private GameObject mAwakeStatus_Level;
	private GameObject mAwakeStatus_Params;
	private GameObject mAwakeStatus_Skill;

	// キャスト退団系　フレーム
	private GameObject mBuyStatus_Point;
	private GameObject mBuyStatus_Ticket;
	private GameObject mBuyStatus_CardSelect;
	
	//　一覧表示系　フレーム
	private GameObject mListStatus_Level;
	private GameObject mListStatus_Params;
	private GameObject mListStatus_Skill;
	
	//　表示図鑑　フレーム	
	private GameObject mPictStatus_Level;
	private GameObject mPictStatus_Params;
	private GameObject mPictStatus_Skill;
	
	//フッターステータスフレーム
	private GameObject mSettingDeckChgFrame;
	private GameObject mSettingAwakeChgBaseFrame;
	private GameObject mSettingMergChgBaseFrame;
	private GameObject mSettingMergChgTgtFrame;
	private GameObject mSettingTableShowFrame;
	private GameObject mSettingBuyChgBaseFrame;

	//ラベル
	private UILabel mSceneTitleLabel;
	private UILabel mSceneInfoLabel;
	//ページ表示
	private UISprite[] mPagePositionList;
	//ソート方法
	private UILabel mSortModeLabel;

	//共通
	private int mPageNo;
	private int mNextPageNo;
	/// <summary>
	/// Page count, ceil(card count / 14), set in UpdateScrollView and read by Update, OnEnable and
	/// PressPageChange; it is 0 for an empty list.
	/// </summary>
	private int mMaxPageNo;

	//フッター表示対象ラベル
	private UILabel[] mTgtLabelList;

	//coroutine message(暫定)
	private string callbackMassage = string.Empty;
	
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//表示データ
	System.Collections.Generic.List<ThumbnailInfo> mThumbnailInfoList = new List<ThumbnailInfo>();
	
	//表示機能用（SortStatus）
	enum SORT_STATUS
	{
		/// <summary>
		/// NONE has no case in SortCardList, so sorting with it leaves the list order unchanged;
		/// the values after it line up with SORT_STATUS_OPTIONS shifted by one.
		/// </summary>
		NONE = 0,
		
		PERFORMANCE,
		TOUGHNESS,
		TEAM,
		
		MUSIC,
		DANCE,
		STORY,
		
		SKILL_LV,
		
		RARITY,
		CARD_LV,
		CREATE_DATE,
		AWAKED,
		SERIES,
		
		MAX,
	};
	
	//表示機能用（Table Label）
	enum LABEL_LIST_ID
	{
		/// <summary>
		/// Each value is an index into the footer label arrays held in mTgtLabelList; a screen
		/// without a given label leaves that array entry null, and every writer checks for null
		/// first.
		/// </summary>
		HAVE_NOW,
		HAVE_MAX,
		
		LV_NOW,
		LV_MAX,
		
		PERFORM,
		STAMINA,
		
		SKL_NAME,
		SKL_LV,
		
		SELECT_NUM,
		SELECT_MAX,
		SKL_PERCENT,
		
		PERFORM_UP,
		STAMINA_UP,
		
		GACHA_UP,
		TICKET_UP,
		
	};
	
	//表示機能用　経験値バー
	enum GAUGE_EXP
	{
		/// <summary>
		/// Indexes GaugeExpList: the current-exp gauge and the gauge that previews the exp added by
		/// the chosen materials.
		/// </summary>
		NOW_GAUGE = 0,
		ADD_GAUGE,
	};
	
	/// <summary>
	/// Also indexes MAX_SELECT_NUM and DecideBtnList, so both arrays must keep one entry for each
	/// value before MAX in the same order.
	/// </summary>
	public enum MODE
	{
		NONE,
		
		DECK_SINGLE,
		DECK_MULTIPLE,
		MERG_BASE,
		MERG_MATERIAL,
		AWAKE_BASE,
		AWAKE_MATERIAL,
		BUY_MULTIPLE,
		CARD_LIST,
		PICTORIAL,
		
		MAX,
	};
	
	/// <summary>
	/// NONE is the value before Init; every sort branch except TEAM builds an ascending order and
	/// reverses it for DESC.
	/// </summary>
	enum SORT_MODE
	{
		NONE,
		
		DESC,
		ASC,
		
		MAX,
	};
	
	//オプションの一時保存
    SortPanelController mSortPanelCtrl;
	
	//一度に選択できる枚数
	static int[] MAX_SELECT_NUM = {0,7,7,1,10,1,1,10,1,1};
	/// <summary>
	/// Upper bound on selection slots; SelectCardInfo.LIST_LENGTH reads it, so raising it changes
	/// the slot count only when the slot list is next created or reset.
	/// </summary>
	static int MAX_SELECT_NUM_ALL = 10;
	/// <summary>
	/// Index i of this list is SORT_STATUS i+1, because OnClickSortPanel adds one to skip NONE; the
	/// 12 entries match PERFORMANCE through SERIES in order.
	/// </summary>
	static string[] SORT_STATUS_OPTIONS = {"パフォーマンス","タフネス","チーム順","MUSIC属性順","DANCE属性順","STORY属性順","スキルLv","レアリティ","キャストLv","最近入手した順","覚醒経験あり","衣装シリーズ"};
	static string[] SORT_MODE_OPTIONS = {"降順","昇順"};
	
	/// <summary>
	/// Input to Setting: the preselected slot ids in slot order, ids to grey out, and the base card
	/// id used by the material-pick modes to frame the base card and compute the exp preview.
	/// </summary>
	public class SettingData
	{
		public ulong mBaseCardDataId = SelectCardInfo.INVALID_ID;
		public List<ulong> mSelectCardIdList = new List<ulong>();
		public List<ulong> mUnSelectCardIdList = new List<ulong>();
	};
	
	//表示カードダイアログ用
	private TweenScale[] mScaleTween;
	/// <summary>
	/// Current screen mode; Setting writes it, and every tap, footer renewal, decide check and
	/// decide press switches on it.
	/// </summary>
	private MODE kMode = MODE.NONE;

	private SORT_STATUS kSortStatus = SORT_STATUS.NONE;
	private SORT_MODE kSortMode = SORT_MODE.NONE;
	
	//保持データ用
	System.Collections.Hashtable mCardHash;
	
	//カードダイアログ
	private ThumbnailContainer[] mThumbnailObjList;
	/// <summary>
	/// Selection slots shared by taps, footer renewals, the decide check, GetCardDataIdList and the
	/// release dialogs.
	/// </summary>
	private SelectCardInfo mSelectCardInfo = new SelectCardInfo();
	
	//デッキ編成用
	int kTotalPerformance;
	int kTotalToughness;
	/// <summary>
	/// Team totals from before editing, supplied through SettingDeckParam; RenewDeckInfo shows the
	/// selected team's totals as an up or down difference against these.
	/// </summary>
	int kHoldPerformance;
	int kHoldToughness;
	
	//強化レッスン用
	int kAddLevelUp;
	
	//表示位置調整用
	private PagerFrame mPagerFrame;
    /// <summary>
    /// Filled lazily by GetSpringPanel so the component lookup happens only once.
    /// </summary>
    private SpringPanel mSpringPanel;
	
	//前フレームでの情報保存用
	private bool isset = false;


	#region public set
	public void SetCardDetailDispParent(Transform _parent)
	{
		mCardDetailDispParent = _parent;
	}
	
	public void SetDialogCtrl(SimpleDialogCtrl _dialog)
	{
		mDialogCtrl = _dialog;
	}
	
	public UInt64 DetailDispCardDataId {
		get{
			// Reads the card currently shown in the detail display, so it is only usable once
			// onHoldCardThumbnail has created that display.
			return mCardDetailDisp.GetComponent<CardDetailDisp>().DispCardData.dataId;
		}
	}
	
	public void ResetSelect()
	{
		mSelectCardInfo.Reset();
	}
	
	public MODE CurrentMode {
		get{
			return kMode;
		}
	}
	
	public static void SetMaxBuyMultipleNum(int num)
	{
		// The overall slot cap only ever grows: calling with 20 raises both the cap and the
		// BUY_MULTIPLE limit to 20, while calling with 5 lowers only the BUY_MULTIPLE limit and
		// leaves the slot count alone.
		if(num > MAX_SELECT_NUM_ALL){
			MAX_SELECT_NUM_ALL = num;
		}
		// The new limit applies to taps at once, but a larger slot list appears only after
		// SelectCardInfo is reset, which Setting does through SetByList, so call this before
		// Setting.
		MAX_SELECT_NUM[(int)MODE.BUY_MULTIPLE] = num;
	}
	#endregion

	//--------------------------------------------------------------------------

	void Awake()
	{
	}
	
	void OnEnable()
	{
		// With a single page there is nothing to scroll, so the panel, its clip offset and any
		// leftover momentum are put back at the origin whenever the list is shown again.
		if(mMaxPageNo == 1){
			BasePanel.transform.localPosition = Vector3.zero;
			BasePanel.clipOffset			  = Vector2.zero;
			BaseScrollView.currentMomentum	  = Vector3.zero;
		}
	}
	
	void Start()
	{
	}

	//
	//	public method
	//

	//
	//	セット
	//
	public void Init()
	{
		// Remembers the active state so the object can be switched on for the lookups below and
		// restored to its previous state afterwards.
		bool _f = gameObject.activeInHierarchy;
		gameObject.SetActive(true);

		mSceneTitleLabel = HeaderFrame.transform.SafeFind("TitleLabelFrame/Label").GetSafeComponent<UILabel>();
		mSceneInfoLabel = HeaderFrame.transform.SafeFind("InfoLabel").GetSafeComponent<UILabel>();

		//コンポーネントを取得
		mSettingDeckChgFrame			= FooterFrame.transform.SafeFind("SettingDeckChgFrame").gameObject;
		mSettingAwakeChgBaseFrame		= FooterFrame.transform.SafeFind("SettingAwakeChgBaseFrame").gameObject;
		mSettingMergChgBaseFrame		= FooterFrame.transform.SafeFind("SettingMergChgBaseFrame").gameObject;
		mSettingMergChgTgtFrame			= FooterFrame.transform.SafeFind("SettingMergChgTgtFrame").gameObject;
		mSettingTableShowFrame			= FooterFrame.transform.SafeFind("SettingTableShowFrame").gameObject;
		mSettingBuyChgBaseFrame			= FooterFrame.transform.SafeFind("SettingBuyChgBaseFrame").gameObject;

		mSortModeLabel = SortModeFrame.transform.SafeFind("Container/_Label").GetComponent<UILabel>();
		
		// On the first Init kSortMode is still NONE, so the label reads descending, which agrees
		// with the DESC assigned a few lines below.
		if(kSortMode == SORT_MODE.ASC){
			mSortModeLabel.text = "昇順";
		}else{
			mSortModeLabel.text = "降順";
		}
		
		//初期化
		mPageNo = 0;
		
		// Inactive containers are included too; each container holds the thumbnails of one grid
		// column and is later redrawn by UpdateThumbnail.
		mThumbnailObjList = CardListTable.transform.FindChild("Container").GetComponentsInChildren<ThumbnailContainer>(true);

		//カードサムネールから、インターフェイス取得
		for(int dIdx=0; dIdx < mThumbnailObjList.Length; dIdx++){
			for(int tIdx = 0; tIdx < mThumbnailObjList[dIdx].mCardThumbnail.Length; tIdx++){
				// Registers this controller with every thumbnail so its taps and holds come back
				// through onPressCardThumbnail and onHoldCardThumbnail.
				mThumbnailObjList[dIdx].mCardThumbnail[tIdx].SetInterface(this,null);
			}
		}
		
		//WrapContentに関数登録
        BaseWrapContent.onInitializeItem = WpOnInitializeItem;
		
		// Each Init resets sorting to performance, descending, which matches the sort panel's
		// preselected index 0 passed below.
		kSortStatus = SORT_STATUS.PERFORMANCE;
		kSortMode = SORT_MODE.DESC;

		gameObject.SetActive(_f);

		//-------------------------------------------
		mSortPanelCtrl = HeaderFrame.transform.SafeFind("SortPanel").GetSafeComponent<SortPanelController>();

		List<string>	_SortData = new List<string>();
		
		for(int i=0; i< SORT_STATUS_OPTIONS.Length; i++){
			_SortData.Add(SORT_STATUS_OPTIONS[i]);
		}
		
		// Index 0 preselects the first option, which OnClickSortPanel maps to PERFORMANCE.
		mSortPanelCtrl.Setting(_SortData, OnClickSortPanel, 0);
	}

	//
	//ソートボタン押下
	//
	public bool OnClickSortPanel(int selectIdx_)
    {
		// Panel index 0 becomes PERFORMANCE (1), skipping NONE at 0; e.g. index 11 becomes SERIES
		// (12).
		kSortStatus = (SORT_STATUS)(selectIdx_+1);
		
        // Sorting reorders the same ThumbnailInfo objects, so cursors, markers and slot numbers
        // travel with their cards and only a full redraw is needed afterwards.
        SortCardList(ref mThumbnailInfoList, kSortStatus, kSortMode);
		UpdateThumbnailAll();
		return true;
	}
	
	//
	//昇順降順切り替えボタン
	//
	public void PressSortModeChange()
	{
		// Flips between ascending and descending and re-sorts at once with the current sort key.
		if(kSortMode == SORT_MODE.ASC){
			kSortMode = SORT_MODE.DESC;
			mSortModeLabel.text = "降順";
		}else{
			kSortMode = SORT_MODE.ASC;
			mSortModeLabel.text = "昇順";
		}

		SortCardList(ref mThumbnailInfoList, kSortStatus, kSortMode);
        UpdateThumbnailAll();
	}
	
	//
	//覚醒 キャスト不在
	//
	public void DispAwakeInfo()
	{
		mDialogCtrl.Open("覚醒キャスト不在",
			             "覚醒できるキャストを所持していません。",
			             SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
			             false,
			             null,
			             null,
			             new Vector2(680f, 300f));
	}
	
	//
	//モード変更
	//
	public void Setting(MODE _mode, SettingData _settingData)
	{
		// The mode is stored first because the footer, sort, number-icon and decide-button steps
		// at the end of this method all read kMode.
		kMode = _mode;
		
		// A null argument behaves as no preselection, no greyed-out cards and no base card.
		if(_settingData == null){
			_settingData = new SettingData();
		}
		
		// Resets the slots and copies the preselected ids in order, so entry i of the caller's
		// list becomes slot i here.
		mSelectCardInfo.SetByList(_settingData);
		
		// All footer variants are hidden first; the case below then shows only the one belonging
		// to this mode.
		mSettingDeckChgFrame.SetActive(false);
		mSettingAwakeChgBaseFrame.SetActive(false);
		mSettingMergChgBaseFrame.SetActive(false);
		mSettingMergChgTgtFrame.SetActive(false);
		mSettingTableShowFrame.SetActive(false);
		mSettingBuyChgBaseFrame.SetActive(false);

		// Display state is rebuilt from scratch from the player's stock on each call, so cursors
		// and markers from a previous mode never carry over.
		mThumbnailInfoList.Clear();

		for(int i = 0; i < Singleton<UserStatus>.GetInstance().cardStock.Count; i++){
			ThumbnailInfo _thumbnailInfo = new ThumbnailInfo();
			_thumbnailInfo.m_cardData = Singleton<UserStatus>.GetInstance().cardStock[i];
			mThumbnailInfoList.Add(_thumbnailInfo);
		}
		
		//デッキに装備経験あるか情報
		Hashtable mExpJoinHash = new Hashtable();
		// Collects the dataId of every card placed in any of the player's decks; a card in several
		// decks is stored once and empty deck slots are skipped.
		List<DeckData> deck = Singleton<UserStatus>.GetInstance().playerDecks;
		foreach (DeckData data in deck)
		{
			List<DeckData.DeckDetail> cardList = data.cardList;
			foreach (DeckData.DeckDetail detail in cardList)
			{
				CardData cd = detail.cardData;
				if(cd == null){
					continue;
				}
				
				if(!mExpJoinHash.ContainsKey(cd.dataId)){
					mExpJoinHash.Add(cd.dataId, true);
				}
			}
		}
		
		// Stays null for modes without a footer, PICTORIAL and NONE, which makes the footer
		// renewal below be skipped.
		mTgtLabelList = null;
		switch(kMode){
		case MODE.DECK_SINGLE:
		case MODE.DECK_MULTIPLE:		//デッキ編成
		        mSceneTitleLabel.text = "チーム編成";
		        mSceneInfoLabel.text = "キャストを選択してください";
				mTgtLabelList = DeckChgLabelList;
				mSettingDeckChgFrame.SetActive(true);
				
				//設定情報での選択済み除外リスト
				for(int i = 0; i < mThumbnailInfoList.Count; i++){
					ThumbnailInfo _thumbnailInfo = mThumbnailInfoList[i];
					UInt64 _dataId = _thumbnailInfo.m_cardData.dataId;
					if(_settingData.mUnSelectCardIdList.Contains(_dataId)){
						_thumbnailInfo.m_isUnSelect = true;
					}
				}
				
				// DECK_SINGLE fixes the slot to edit once, at the first empty slot at this moment;
				// every later tap overwrites that same slot, replacing the previous pick.
				if(kMode == MODE.DECK_SINGLE){
					mSelectCardInfo.mFirstSpaceIndex = mSelectCardInfo.GetSpece();
				}
				
				break;
		case MODE.MERG_BASE:			//強化レッスン:ベース
		        mSceneTitleLabel.text = "強化レッスン";
		        mSceneInfoLabel.text = "強化レッスンするキャストを選択してください";
				mSettingMergChgBaseFrame.SetActive(true);
			
				//設定情報での選択済み除外リスト
				for(int i = 0; i < mThumbnailInfoList.Count; i++){
					ThumbnailInfo _thumbnailInfo = mThumbnailInfoList[i];
					UInt64 _dataId = mThumbnailInfoList[i].m_cardData.dataId;
					if(_settingData.mUnSelectCardIdList.Contains(_dataId)){
						_thumbnailInfo.m_isUnSelect = true;
					}
					
					// In this mode cards that sit in a team keep the in-team marker off, unlike
					// the other modes.
					if(mExpJoinHash.ContainsKey(_dataId)){
						_thumbnailInfo.m_dispJoin = false;
					}
					
					if(mSelectCardInfo.Contains(_dataId)){
						_thumbnailInfo.m_dispCursor = true;
					}
				}
				
				mTgtLabelList = MergChgBaseLabelList;
			
				break;
		case MODE.MERG_MATERIAL:			//強化レッスン:対象(ベルト)
		        mSceneTitleLabel.text = "強化レッスン";
		        mSceneInfoLabel.text = "強化レッスン相手を選択してください";
				mSettingMergChgTgtFrame.SetActive(true);

				//アニメ用
				mScaleTween = new TweenScale[2];
				mScaleTween[0] = LvUpFrame.GetComponent<TweenScale>();
				mScaleTween[1] = SkillLvUpFrame.GetComponent<TweenScale>();
											
				//設定情報での選択リスト
				for(int i = 0; i < mThumbnailInfoList.Count; i++){
					ThumbnailInfo _thumbnailInfo = mThumbnailInfoList[i];
					UInt64 _dataId = _thumbnailInfo.m_cardData.dataId;
					
					if(_settingData.mUnSelectCardIdList.Contains(_dataId)){
						_thumbnailInfo.m_isUnSelect = true;
						
						// The base card appears only among the greyed-out ids, and is additionally
						// given the base frame so it stands apart from the other unpickable cards.
						if(_settingData.mBaseCardDataId == _dataId){
							_thumbnailInfo.m_dispBaseFrame = true;
						}
					}
					
					if(mExpJoinHash.ContainsKey(_dataId)){
						_thumbnailInfo.m_dispJoin = true;
					}
					
					// Locked cards (isLock 1) are greyed out as materials even when the caller did
					// not list them.
					if(_thumbnailInfo.m_cardData.isLock == 1){
						_thumbnailInfo.m_isUnSelect = true;
					}
					
					if(mSelectCardInfo.Contains(_dataId)){
						_thumbnailInfo.m_dispCursor = true;
					}
				}
				
				mTgtLabelList = MergChgTgtLabelList;
		
				break;
				
		case MODE.AWAKE_BASE:				//特別レッスン-ベース
	            mSceneTitleLabel.text = "特別レッスン";
	            mSceneInfoLabel.text = "特別レッスンするキャストを選択してください";
				mSettingAwakeChgBaseFrame.SetActive(true);
				
				//設定情報での選択済み除外リスト
				for(int i = 0; i < mThumbnailInfoList.Count; i++){
					ThumbnailInfo _thumbnailInfo = mThumbnailInfoList[i];
					UInt64 _dataId = _thumbnailInfo.m_cardData.dataId;
					if(_settingData.mUnSelectCardIdList.Contains(_dataId)){
						_thumbnailInfo.m_isUnSelect = true;
					}
					
					if(mExpJoinHash.ContainsKey(_dataId)){
						_thumbnailInfo.m_dispJoin = true;
					}
				
					if(mSelectCardInfo.Contains(_dataId)){
						_thumbnailInfo.m_dispCursor = true;
					}
				}
				
				//共通化
				GameObject _containerBg = mSettingAwakeChgBaseFrame.transform.FindChild("ContainerBg").gameObject;
				// AWAKE_BASE shares its footer frame with AWAKE_MATERIAL; the base step hides
				// ContainerBg and the material step shows it again.
				_containerBg.SetActive(false);

				mTgtLabelList = AwakeChgBaseLabelList;
				break;

		
		case MODE.AWAKE_MATERIAL:			//特別レッスン-対象
	            mSceneTitleLabel.text = "特別レッスン";
	            mSceneInfoLabel.text = "特別レッスン相手を選択してください";
				mSettingAwakeChgBaseFrame.SetActive(true);
				
				//設定情報での選択リスト
				for(int i = 0; i < mThumbnailInfoList.Count; i++){
					ThumbnailInfo _thumbnailInfo = mThumbnailInfoList[i];
					UInt64 _dataId = _thumbnailInfo.m_cardData.dataId;
					
					if(_settingData.mUnSelectCardIdList.Contains(_dataId)){
						_thumbnailInfo.m_isUnSelect = true;
						
						if(_settingData.mBaseCardDataId == _dataId){
							_thumbnailInfo.m_dispBaseFrame = true;
						}
					}
					
					if(mExpJoinHash.ContainsKey(_dataId)){
						_thumbnailInfo.m_dispJoin = true;
					}
					
					if(_thumbnailInfo.m_cardData.isLock == 1){
						_thumbnailInfo.m_isUnSelect = true;
					}
					
					if(mSelectCardInfo.Contains(_dataId)){
						_thumbnailInfo.m_dispCursor = true;
					}
				}
				
				_containerBg = mSettingAwakeChgBaseFrame.transform.FindChild("ContainerBg").gameObject;
				_containerBg.SetActive(true);
	
				mTgtLabelList = AwakeChgBaseLabelList;
				break;
				
		case MODE.BUY_MULTIPLE:		//キャスト退団
	            mSceneTitleLabel.text = "キャスト退団";
	            mSceneInfoLabel.text = "退団させたいキャストを選択してください";
				mSettingBuyChgBaseFrame.SetActive(true);
			
				//設定情報での選択済み除外リスト
				for(int i = 0; i < mThumbnailInfoList.Count; i++){
					ThumbnailInfo _thumbnailInfo = mThumbnailInfoList[i];
					UInt64 _dataId = _thumbnailInfo.m_cardData.dataId;
					
					// Cards in any team are both marked and greyed out, so they cannot be chosen
					// for release; locked cards below are greyed out as well.
					if(mExpJoinHash.ContainsKey(_dataId)){
						_thumbnailInfo.m_dispJoin = true;
						_thumbnailInfo.m_isUnSelect = true;
					}
				
					if(_thumbnailInfo.m_cardData.isLock == 1){
						_thumbnailInfo.m_isUnSelect = true;
					}
					
					if(mSelectCardInfo.Contains(_dataId)){
						_thumbnailInfo.m_dispCursor = true;
					}
				}
				
				mTgtLabelList = BuyMultipleLabelList;
				
			
				break;
		case MODE.CARD_LIST:		//テーブルショー
		        mSceneTitleLabel.text = "キャスト一覧";
		        mSceneInfoLabel.text = "キャストをタップすると詳細が確認できます";
				mSettingTableShowFrame.SetActive(true);
				
				// The card list only marks team membership; nothing is greyed out or preselected
				// here.
				for(int i = 0; i < mThumbnailInfoList.Count; i++){
					ThumbnailInfo _thumbnailInfo = mThumbnailInfoList[i];
					UInt64 _dataId = mThumbnailInfoList[i].m_cardData.dataId;
					
					if(mExpJoinHash.ContainsKey(_dataId)){
						_thumbnailInfo.m_dispJoin = true;
					}
				}
				
				mTgtLabelList = TableShowLabelList;
				
				break;
		case MODE.PICTORIAL:		//表示図鑑
			// No labels, frames or flags are set for this mode; the list is still sorted, drawn
			// and paged below.
			break;
		}

        // Footer first, then sort, slot numbers, redraw and pager; the scroll view step needs the
        // final card count to compute the page total.
        if (mTgtLabelList != null) {
            RenewFooterInfo();
        }
		SortCardList(ref mThumbnailInfoList, kSortStatus, kSortMode);
        UpdateThumbnailInfoByNumberIcon();
		UpdateThumbnailAll();
		UpdateScrollView();
		// The decide button starts enabled only when the preselection already satisfies the mode's
		// rule in IsCardDecide, e.g. a full 7-card team.
		SetDecideBtn(kMode, IsCardDecide());
	}
	
	public void SettingDeckParam(int _performance, int _toughness)
	{
		// Read by RenewDeckInfo at every renewal; values set after Setting show up only from the
		// next tap.
		kHoldPerformance = _performance;
		kHoldToughness = _toughness;
	}

	//
	//	更新
	//
	private void RenewCardInfo(){
		// Slot 0 decides which card the status labels describe; in the team modes that is the
		// first team slot.
		UInt64 _cardDataId = mSelectCardInfo.GetByOnce();
		if(_cardDataId == SelectCardInfo.INVALID_ID){
			// With slot 0 empty, labels are filled by position: the index is cast to
			// LABEL_LIST_ID, owned-count labels get real numbers and per-card labels get
			// placeholders, while indexes past SKL_LV keep their text.
			for(int lIdx = 0; lIdx < mTgtLabelList.Length; lIdx++){
				if(mTgtLabelList[lIdx] == null)continue;
				
				switch((LABEL_LIST_ID)lIdx){
				case LABEL_LIST_ID.HAVE_NOW:	mTgtLabelList[lIdx].text = mThumbnailInfoList.Count.ToString();continue;
				case LABEL_LIST_ID.HAVE_MAX:		mTgtLabelList[lIdx].text = Singleton<UserStatus>.GetInstance().playerState.getCardMax().ToString();continue;

				case LABEL_LIST_ID.LV_NOW:			mTgtLabelList[lIdx].text = "---";continue;
				case LABEL_LIST_ID.LV_MAX:		mTgtLabelList[lIdx].text = "---";continue;

				case LABEL_LIST_ID.PERFORM:	mTgtLabelList[lIdx].text = "-------";continue;
				case LABEL_LIST_ID.STAMINA:	mTgtLabelList[lIdx].text = "-------";continue;

				case LABEL_LIST_ID.SKL_NAME:		mTgtLabelList[lIdx].text = "なし";continue;
				case LABEL_LIST_ID.SKL_LV:		mTgtLabelList[lIdx].text = "(Lv.--)";continue;
				}
			}
		}else{
		    // Looks the card up in the displayed list by id, so slot 0 must hold a card from the
		    // player's stock.
		    CardData _cardData = mThumbnailInfoList.Find(delegate(ThumbnailInfo item) { return _cardDataId == item.m_cardData.dataId; }).m_cardData;
		
			// Only the first skill of the card is shown in the footer.
			CardData.Skill toneSkill = null;
			if(_cardData.skill != null && _cardData.skill.Count > 0){
				toneSkill = _cardData.skill[0];
			}
		
			if(mTgtLabelList[(int)LABEL_LIST_ID.HAVE_NOW] != null)mTgtLabelList[(int)LABEL_LIST_ID.HAVE_NOW].text = mThumbnailInfoList.Count.ToString();
			if(mTgtLabelList[(int)LABEL_LIST_ID.HAVE_MAX] != null)mTgtLabelList[(int)LABEL_LIST_ID.HAVE_MAX].text = Singleton<UserStatus>.GetInstance().playerState.getCardMax().ToString();
			if(mTgtLabelList[(int)LABEL_LIST_ID.LV_NOW] != null)mTgtLabelList[(int)LABEL_LIST_ID.LV_NOW].text = _cardData.levelNum.ToString();
			if(mTgtLabelList[(int)LABEL_LIST_ID.LV_MAX] != null)mTgtLabelList[(int)LABEL_LIST_ID.LV_MAX].text = _cardData.levelMax.ToString();
			if(mTgtLabelList[(int)LABEL_LIST_ID.PERFORM] != null)mTgtLabelList[(int)LABEL_LIST_ID.PERFORM].text = _cardData.performance.ToString();
			if(mTgtLabelList[(int)LABEL_LIST_ID.STAMINA] != null)mTgtLabelList[(int)LABEL_LIST_ID.STAMINA].text = _cardData.toughness.ToString();
			if(mTgtLabelList[(int)LABEL_LIST_ID.SKL_NAME] != null){
				if(toneSkill != null){
				    mTgtLabelList[(int)LABEL_LIST_ID.SKL_NAME].text = toneSkill.name;
				    // The skill level label is written only inside the skill name check, so it
				    // relies on both labels being present together.
				    mTgtLabelList[(int)LABEL_LIST_ID.SKL_LV].text = "(Lv." + toneSkill.level.ToString() + ")";
				}else{
					mTgtLabelList[(int)LABEL_LIST_ID.SKL_NAME].text = "なし";
					mTgtLabelList[(int)LABEL_LIST_ID.SKL_LV].text = "(Lv.--)";
				}
			}
		}
	}
	
	private void RenewDeckInfo()
	{
		// Sums performance and toughness over every slot; empty slots and ids not found in the
		// list add nothing.
		int _perform = 0;
		int _stamina = 0;
		
		for(int i = 0; i < SelectCardInfo.LIST_LENGTH; i++){
			UInt64 _dataId = mSelectCardInfo.GetByIndex(i);
			ThumbnailInfo _ti = mThumbnailInfoList.Find(delegate(ThumbnailInfo item) { return item.m_cardData.dataId == _dataId; });
			
			if(_ti != null)
			{
				CardData _cardData = _ti.m_cardData;
				_perform += _cardData.performance;
				_stamina += _cardData.toughness;
			}
		}
		
		if(mTgtLabelList[(int)LABEL_LIST_ID.PERFORM] != null)mTgtLabelList[(int)LABEL_LIST_ID.PERFORM].text = "" + _perform;
		if(mTgtLabelList[(int)LABEL_LIST_ID.STAMINA] != null)mTgtLabelList[(int)LABEL_LIST_ID.STAMINA].text = "" + _stamina;
		
		if(mTgtLabelList[(int)LABEL_LIST_ID.PERFORM_UP] != null){
			UILabel _lbl = mTgtLabelList[(int)LABEL_LIST_ID.PERFORM_UP];
			// Difference from the team held before editing: 5200 against 5000 shows "↑ 200" in
			// orange, −150 shows "↓ -150" in blue, and 0 shows "0" in black.
			int _value = (_perform - kHoldPerformance);
			
			float[] _color = new float[]{0,0,0};
			string _pre = string.Empty; 
			
			if(_value > 0){
				_color = new float[]{255,153,0};
				_pre = "↑ "; 
			}else if(_value < 0){
				_color = new float[]{0,160,255};
				_pre = "↓ "; 
			}
			
			_lbl.text = _pre + _value;
			// Components are written as 0–255 and divided by 255 into Unity's 0–1 colour range.
			_lbl.color = new Color(_color[0]/255,_color[1]/255,_color[2]/255);
		}
		
		if(mTgtLabelList[(int)LABEL_LIST_ID.STAMINA_UP] != null){
			UILabel _lbl = mTgtLabelList[(int)LABEL_LIST_ID.STAMINA_UP];

			int _value = (_stamina - kHoldToughness);
			
			float[] _color = new float[]{0,0,0};
			string _pre = string.Empty; 
			
			if(_value > 0){
				_color = new float[]{255,153,0};
				_pre = "↑ "; 
			}else if(_value < 0){
				_color = new float[]{0,160,255};
				_pre = "↓ "; 
			}
			
			_lbl.text = _pre + _value;
			_lbl.color = new Color(_color[0]/255,_color[1]/255,_color[2]/255);
		}
	}
	
	private void RenewMergMaterial(){
		// Shows the current material count against the MERG_MATERIAL limit of 10.
		if(mTgtLabelList[(int)LABEL_LIST_ID.SELECT_NUM] != null)mTgtLabelList[(int)LABEL_LIST_ID.SELECT_NUM].text = "" + mSelectCardInfo.GetEnableSelectNum();
		if(mTgtLabelList[(int)LABEL_LIST_ID.SELECT_MAX] != null)mTgtLabelList[(int)LABEL_LIST_ID.SELECT_MAX].text = "" + MAX_SELECT_NUM[(int)MODE.MERG_MATERIAL];
	}
	
	private void RenewMergMaterialEx()
	{
		// The base card comes from the id passed in SettingData, so that id must be in the
		// player's stock.
		CardData _baseCardData = mThumbnailInfoList.Find(delegate(ThumbnailInfo item) { return item.m_cardData.dataId == mSelectCardInfo.mBaseCardDataId; }).m_cardData;
		
		List <CardData> _cardDataList = new List<CardData>();
		//参照用マテリアルリスト
		for(int i = 0; i < SelectCardInfo.LIST_LENGTH; i++){
			UInt64 _dataId = mSelectCardInfo.GetByIndex(i);
			ThumbnailInfo _ti = mThumbnailInfoList.Find(delegate(ThumbnailInfo item) { return item.m_cardData.dataId == _dataId; });
			
			if(_ti != null)_cardDataList.Add(_ti.m_cardData);
		}
		
		//現在のベルトに対して与えられる経験値
		float _addPercent = CardMainCalcUtil.GetMergLevelAndPercent(_baseCardData, _cardDataList);
		int _addLevelUp = 0;
		
		// E.g. 2.3 yields two level-ups and leaves 0.3 for the gauge.
		if(_addPercent >= 1){
			while(_addPercent >= 1){
				_addPercent -= 1;
				_addLevelUp += 1;
			}
		}else{
			//レベルMAX
			if(_baseCardData.levelNum < _baseCardData.levelMax){
				// Without a level-up the value is rescaled to the gauge left above current exp:
				// current 0.5 and 0.75 returned give (0.75 − 0.5) / (1 − 0.5) = 0.5; expMax of 0
				// or less counts current as 0, and at max level the added gauge is 0.
				float _nowPercent =  (_baseCardData.expMax <= 0 ?  0 :(float)_baseCardData.expNum / (float)_baseCardData.expMax);
				
				_addPercent = (_addPercent - _nowPercent) / (1-_nowPercent);
				
			}else{
				_addPercent = 0;
			}
		}
		
		Transform GaugeExp_Before = GaugeExpList[(int)GAUGE_EXP.NOW_GAUGE];
		Transform GaugeExp_Adding = GaugeExpList[(int)GAUGE_EXP.ADD_GAUGE];
		// Only the adding gauge is shown while materials are chosen; its x scale is capped at 1 so
		// it never overflows the bar.
		GaugeExp_Before.gameObject.SetActive(false);
		GaugeExp_Adding.gameObject.SetActive(true);
		
		float _beforePercent = (_baseCardData.expMax <= 0 ?  0 :(float)_baseCardData.expNum / (float)_baseCardData.expMax);
		float _afterPercent = _addPercent;
		GaugeExp_Adding.localScale = new Vector3(_afterPercent >= 1 ? 1 : _afterPercent, GaugeExp_Adding.localScale.y, GaugeExp_Adding.localScale.z);
		
		if(_addLevelUp > 0){
			LvUpFrame.SetActive(true);
		
			LvUpNumber[0].gameObject.SetActive(true);
			// The level-up count is drawn with digit sprites: 12 uses cast_num_2 for the ones and
			// cast_num_1 for the tens; a single digit hides the tens sprite, and 100 or more shows
			// only the last two digits.
			ChangeSprite(LvUpNumber[0], "cast_num_"+(_addLevelUp%10));
			
			if(_addLevelUp >= 10){
				LvUpNumber[1].gameObject.SetActive(true);
				ChangeSprite(LvUpNumber[1], "cast_num_"+((_addLevelUp/10)%10));
			}else{
				LvUpNumber[1].gameObject.SetActive(false);
			}
			
			// The pop animation replays only when the count differs from the previous renewal, not
			// on every tap.
			if(kAddLevelUp != _addLevelUp){
				
				mScaleTween[0].ResetToBeginning();
				mScaleTween[0].PlayForward();
			}
			
		}else{
			LvUpFrame.SetActive(false);
		}
		kAddLevelUp = _addLevelUp;
		
		
		// A skill gain above 100 is shown as 100 and coloured red on both skill labels; otherwise
		// they are black.
		float _skillPercent = CardMainCalcUtil.GetMergSkill(_baseCardData, _cardDataList);
		
		Color _skillAddLvColor = Color.black;
		if(_skillPercent > 100.0f){
			_skillAddLvColor = Color.red;
			_skillPercent = 100;
		}
		
		//色の変更
		SkillLvUpFrame.transform.FindChild("LabelSklLv").GetComponent<UILabel>().color = _skillAddLvColor;
		SkillLvUpFrame.transform.FindChild("LabelSklPercent").GetComponent<UILabel>().color = _skillAddLvColor;
		
		
		var _label = MergChgTgtLabelList[(int)LABEL_LIST_ID.SKL_PERCENT];
		string _vstr = _skillPercent.ToString();
		// Comparing the text means the skill pop animation replays only when the shown value
		// changes.
		if(_vstr != _label.text){
			_label.text = _vstr;
			mScaleTween[1].ResetToBeginning();
			mScaleTween[1].PlayForward();
		}

	}
	
	private void RenewBuyMultiple()
	{
		int _gacha = 0;
		int _ticket = 0;
		bool _isRare = false;
		
		
		// fromDetail false: totals come from the selected slots, not from the detail display.
		CalcBuyInfo(ref _gacha, ref _ticket, ref _isRare, false);
		
		if(mTgtLabelList[(int)LABEL_LIST_ID.GACHA_UP] != null)mTgtLabelList[(int)LABEL_LIST_ID.GACHA_UP].text = "" + _gacha;
		// PAGE_TILE_NUM is 14, the same index as LABEL_LIST_ID.TICKET_UP, so this writes the
		// ticket total label.
		if(mTgtLabelList[PAGE_TILE_NUM] != null)mTgtLabelList[PAGE_TILE_NUM].text = "" + _ticket;
		
		if(mTgtLabelList[(int)LABEL_LIST_ID.SELECT_NUM] != null)mTgtLabelList[(int)LABEL_LIST_ID.SELECT_NUM].text = "" + mSelectCardInfo.GetEnableSelectNum();
		if(mTgtLabelList[(int)LABEL_LIST_ID.SELECT_MAX] != null)mTgtLabelList[(int)LABEL_LIST_ID.SELECT_MAX].text = "" + MAX_SELECT_NUM[(int)MODE.BUY_MULTIPLE];
	}
	
	private void RenewFooterInfo()
	{
		// Every mode renews the card status labels; team, material and release modes then add
		// their own totals on top.
		switch(kMode){
		//デッキ編成
		case MODE.DECK_SINGLE:
		case MODE.DECK_MULTIPLE: 
			RenewCardInfo();
			RenewDeckInfo();
			break;
			
		//強化レッスン : マテリアル
		case MODE.MERG_MATERIAL:
			RenewCardInfo();
			RenewMergMaterial();
			// Needs the base card id copied into the selection info by SettingData.
			RenewMergMaterialEx();
			break;
			
		
		//キャスト退団 : マテリアル
		case MODE.BUY_MULTIPLE:
			RenewCardInfo();
			RenewBuyMultiple();
			break;
			
		default:
			RenewCardInfo();
			break;
		}
	}

	
	//
	//	便利系
	//
	private UILabel GetUILabelComponet(GameObject _obj, string _name)
	{
		// Returns null when the object is null, the named direct child is missing, or that child
		// has no UILabel.
		UILabel _label = null;
			
		if(_obj != null){
			Transform _trans = _obj.transform.Find(_name);
			if(_trans != null){
				_label = _trans.gameObject.GetComponent<UILabel>();
			}
		}
		
		return _label;
	}
	
	//
	//	デッキ編成用
	//
	public List<UInt64> GetCardDataIdList()
	{
		// Returns the filled slots in slot order; empty slots are skipped, so with gaps a position
		// in the result can differ from its slot index.
		List<UInt64> _cardDataIdList = new List<UInt64>();
		for(int space = 0; space < SelectCardInfo.LIST_LENGTH; space++){
			UInt64 _cardDataId = mSelectCardInfo.GetByIndex(space);
			if(_cardDataId == SelectCardInfo.INVALID_ID)continue;
				
			_cardDataIdList.Add(_cardDataId);
		}
	
		return _cardDataIdList;
	}
	
	//
	//	デッキ編成以外
	//
	public UInt64 GetCardDataIdBySelect()
	{
		// Slot 0, or INVALID_ID when nothing is chosen.
		return mSelectCardInfo.GetByOnce();
	}
	
	
	//--------------------------------------------------------------------------
	//
	//	private method
	//
    private void UpdateScrollView()
    {
		UIScrollView _scrollView		= CardListTable.GetComponent<UIScrollView>();
				
		// Page count is ceil(count / 14): 20 cards give (1 + 1) × 14 / 14 = 2 pages; 28 give 3
		// then minus 1 = 2; 0 cards give 1 then minus 1 = 0.
		int _tmp_page = ((int)(mThumbnailInfoList.Count / PAGE_TILE_NUM)+1) * PAGE_TILE_NUM;
		mMaxPageNo = _tmp_page/PAGE_TILE_NUM;
		if((mThumbnailInfoList.Count % PAGE_TILE_NUM) == 0){
			mMaxPageNo = mMaxPageNo - 1;
		}
		
		//バグ回避用に、消して再生成
		if(mPagerFrame != null)mPagerFrame.Delete();
		
		mPagerFrame = PagerFramePrefab.GetComponent<PagerFrame>();
		mPagerFrame.Init(PagePositionParent, mMaxPageNo);

		//実装の関係上、画面外の要素がある場合に表示がおかしくなるの回避
		//表示場所 >= データ数 だった場合の強制割合
		if(mPageNo >= mMaxPageNo){
			// Keeps the page index inside the new page count after the list shrinks; with 0 pages
			// it becomes -1.
			mPageNo = mMaxPageNo-1;
		}
		
		mPagerFrame.change(mPageNo);
		
		//
		//	カードフレームリセット
		//
		CardListTable.SetActive(false);
        CardListTable.SetActive(true);
		
		//1ページで十分場合は、無駄なドラッグはさせないように。
		if(mMaxPageNo <= 1){
            // With one page the view is reset and dragging switched off; Update also keeps it off
            // while there are 14 cards or fewer.
            _scrollView.ResetPosition();
			_scrollView.enabled = false;
		}
    }

    private void SettingValueStatus(CardThumbnail cardThumb, CardData data)
    {
        // Picks the number shown on each thumbnail to match the sort key; TEAM, the three
        // attribute sorts and CREATE_DATE all show performance.
        switch (kSortStatus) {
        case SORT_STATUS.PERFORMANCE:
        case SORT_STATUS.TEAM:
        case SORT_STATUS.MUSIC:
        case SORT_STATUS.DANCE:
        case SORT_STATUS.STORY:
			case SORT_STATUS.CREATE_DATE:
			{
				cardThumb.SetValueStatus(data.performance.ToString(), true);
				break;
			}
			
        case SORT_STATUS.TOUGHNESS:
			{
				cardThumb.SetValueStatus(data.toughness.ToString(), true);
				break;
            }
			
        case SORT_STATUS.SKILL_LV:
			{
				String _sklLv = "スキルなし";
				if (data.skill != null && data.skill.Count > 0)_sklLv = data.skill[0].level.ToString();
				
                cardThumb.SetValueStatus(_sklLv, true);
				break;
            }
			
        case SORT_STATUS.RARITY:
			{
                cardThumb.SetValueStatus(data.rarity.ToString(), true);
				break;
            }
			
        case SORT_STATUS.CARD_LV:
			{
                cardThumb.SetValueStatus(data.levelNum.ToString(), true);
				break;
            }
			
		case SORT_STATUS.AWAKED:
			{
				// Only NORMAL cards show awakened (○) or not (×); other card types show a dash.
				if (data.cardType == CardData.CARD_TYPE.NORMAL) {
					cardThumb.SetValueStatus(data.isAlreadyAwake ? "○" : "×", true);
				} else {
					cardThumb.SetValueStatus("－", true);
				}

				break;
			}
		case SORT_STATUS.SERIES:
			{
				cardThumb.SetValueStatus("－", true);

				// seriesMstId 0 or an id without a master entry keeps the dash set above.
				if(data.seriesMstId != 0){
					MasterData.SeriesMst _series = Singleton<MasterStatus>.GetInstance().GetSeriesMst(data.seriesMstId);
					if(_series != null){
						String _seriesName = _series.name;

						// Names longer than five characters are cut to five plus an ellipsis; a
						// seven-character name shows its first five followed by '…'.
						if(_seriesName.Length > 5){
							//超えたら省略
							_seriesName = _seriesName.Substring(0,5);
							_seriesName += "…";
						}
						cardThumb.SetValueStatus(_seriesName, true);
					}
				}

				break;
			}
        }
    }
	
    /// <summary>
    /// Each OrderBy or OrderByDescending here re-sorts the whole sequence with a stable sort, so
    /// the last call is the main key and earlier calls only break ties; the result is ascending and
    /// then reversed for DESC, TEAM reversing for ASC instead. NONE and MAX match no case and leave
    /// the list untouched.
    /// </summary>
    private static void SortCardList(ref List<ThumbnailInfo> _baseList, SORT_STATUS _kSortStatus, SORT_MODE _kSortMode)
    {
		System.Linq.IOrderedEnumerable<ThumbnailInfo> _list;
        switch (_kSortStatus) {
        case SORT_STATUS.PERFORMANCE:
        case SORT_STATUS.TOUGHNESS:
		{
            // Main key performance or toughness, then rarity, attribute descending, level, and
            // mstId descending.
            _list =	_baseList
                .OrderByDescending(data => data.m_cardData.mstId)
                .OrderBy(data => data.m_cardData.levelNum)
                .OrderByDescending(data => data.m_cardData.attribute)
                .OrderBy(data => data.m_cardData.rarity);

			if(_kSortStatus == SORT_STATUS.PERFORMANCE)	_list = _list.OrderBy(data => data.m_cardData.performance);
			else											_list = _list.OrderBy(data => data.m_cardData.toughness);
            _baseList = _list.ToList();
            // Reversing also flips every tie-breaker, so in DESC lower mstId comes first among
            // otherwise equal cards.
            if (_kSortMode == SORT_MODE.DESC)	_baseList.Reverse();
            break;
        }
		
        case SORT_STATUS.TEAM:
			{
				//デッキから、カレントで並び替えた、新しいリストを作る事になる
	        	List<DeckData> deck = Singleton<UserStatus>.GetInstance().playerDecks;	
	        	List<ThumbnailInfo> _newCardList = new List<ThumbnailInfo>();
				
				{
					// Builds the new order from teams: the main deck's slots 1 to 7 first, then
					// each other deck in list order, then every card not in a team in its current
					// order.
					DeckData mainDeck = deck.Find(delegate(DeckData item) { return item.mainFlg == DeckData.TYPE.MAIN; });
					ConvertCardList(mainDeck, ref _newCardList, ref _baseList);
				}
				
				foreach (DeckData data in deck)
				{
					if(data.mainFlg == DeckData.TYPE.MAIN)continue;
					ConvertCardList(data, ref _newCardList, ref _baseList);
				}
				
				//現在のリストの、残りを挿入
				foreach(ThumbnailInfo ti in _baseList){
					_newCardList.Add(ti);
				}
				
				_baseList = _newCardList;
				// The built order counts as descending, so only ASC reverses it here.
				if(_kSortMode == SORT_MODE.ASC)_baseList.Reverse();
				
		        break;
			}
			
        case SORT_STATUS.MUSIC:
        case SORT_STATUS.DANCE:
        case SORT_STATUS.STORY:
			{
				int[] attrCostTable = null;
	            _list = _baseList
	                .OrderByDescending(data => data.m_cardData.mstId)
	                .OrderBy(data => data.m_cardData.performance)
	                .OrderBy(data => data.m_cardData.rarity);
				
				// Each table maps an attribute value, used as the index, to a rank; value 0 always
				// ranks 9 and value 4 ranks -1 except in the unlisted fallback, and the three
				// tables give rank 2 to a different attribute, so after the DESC reversal that
				// attribute follows right after value 0.
				switch(_kSortStatus){
				case SORT_STATUS.MUSIC:
						attrCostTable = new int[]{9,2,1,0,-1};
						break;
				case SORT_STATUS.DANCE:
						attrCostTable = new int[]{9,0,2,1,-1};
						break;
				case SORT_STATUS.STORY:
						attrCostTable = new int[]{9,1,0,2,-1};
						break;
				default:
						attrCostTable = new int[]{9,0,1,2,9};
						break;
				}
				
				// Attribute rank becomes the main key; rarity, performance and mstId descending
				// break ties.
				_list = _list.OrderBy(
						(ThumbnailInfo data) => attrCostTable[(int)data.m_cardData.attribute]
					);
				
				
	            _baseList = _list.ToList();
	            
				if(_kSortMode == SORT_MODE.DESC)	_baseList.Reverse();
				
				break;
            }
			
        case SORT_STATUS.SKILL_LV:
			{
	            // Cards without an enabled skill count as level 0 and type 999; main key skill
	            // level, then rarity, attribute descending, skill type descending and mstId
	            // descending.
	            _list = _baseList
	                .OrderByDescending(data => data.m_cardData.mstId)
	                .OrderByDescending(data => data.m_cardData.isSkillEnable ? (int)data.m_cardData.skill[0].type : 999)
	                .OrderByDescending(data => data.m_cardData.attribute)
	                .OrderBy(data => data.m_cardData.rarity)
	                .OrderBy(data => data.m_cardData.isSkillEnable ? (int)data.m_cardData.skill[0].level : 0);
	            _baseList = _list.ToList();
	            if (_kSortMode == SORT_MODE.DESC) _baseList.Reverse();
	            break;
            }
			
        case SORT_STATUS.RARITY:
			{
	            // Main key rarity, then awake, attribute descending, level, and mstId descending.
	            _list = _baseList
	                .OrderByDescending(data => data.m_cardData.mstId)
	                .OrderBy(data => data.m_cardData.levelNum)
	                .OrderByDescending(data => data.m_cardData.attribute)
	                .OrderBy(data => data.m_cardData.awake)
	                .OrderBy(data => data.m_cardData.rarity);
	            _baseList = _list.ToList();
	            if (_kSortMode == SORT_MODE.DESC) _baseList.Reverse();
	            break;
            }
			
        case SORT_STATUS.CARD_LV:
			{
	            // Main key level, then rarity, attribute descending, performance, and mstId
	            // descending.
	            _list = _baseList
	                .OrderByDescending(data => data.m_cardData.mstId)
	                .OrderBy(data => data.m_cardData.performance)
	                .OrderByDescending(data => data.m_cardData.attribute)
	                .OrderBy(data => data.m_cardData.rarity)
	                .OrderBy(data => data.m_cardData.levelNum);
	            _baseList = _list.ToList();
	            if (_kSortMode == SORT_MODE.DESC) _baseList.Reverse();
	            break;
            }
        case SORT_STATUS.CREATE_DATE:
			{
	            // Ordered by dataId with mstId descending for ties, so DESC puts the largest ids
	            // first.
	            _list = _baseList
	                .OrderByDescending(data => data.m_cardData.mstId)
	                .OrderBy(data => data.m_cardData.dataId);
	            _baseList = _list.ToList();
	            if (_kSortMode == SORT_MODE.DESC) _baseList.Reverse();
	            break;
            }
        case SORT_STATUS.AWAKED:
			{
				//コレクション
				SortCardList(ref _baseList, SORT_STATUS.PERFORMANCE, SORT_MODE.ASC);
				
				// After a performance-ascending pre-sort, cardType descending is the main key and
				// not-awakened cards come before awakened ones within each type.
				_list = _baseList
					.OrderBy(data => data.m_cardData.isAlreadyAwake)
					.OrderByDescending(data => data.m_cardData.cardType);
				
	            _baseList = _list.ToList();
				if(_kSortMode == SORT_MODE.DESC)_baseList.Reverse();
				break;
            }
		case SORT_STATUS.SERIES:
			{
				//コレクション
				SortCardList(ref _baseList, SORT_STATUS.PERFORMANCE, SORT_MODE.ASC);
			
				// After the same performance pre-sort, seriesMstIdIndex descending is the only
				// remaining key, so cards of one series keep performance order.
				_list = _baseList
					.OrderByDescending(data => data.m_cardData.seriesMstIdIndex);
				
	            _baseList = _list.ToList();
				if(_kSortMode == SORT_MODE.DESC)_baseList.Reverse();
				break;
			}

        }
    }

	/// <summary>
	/// Moves the cards in the deck's slots 1 to 7 from the old list to the new one in slot order;
	/// removing them from the old list stops later decks and the remainder from adding a card
	/// twice, and slots with no matching card are skipped.
	/// </summary>
	private static void ConvertCardList(DeckData _deckData, ref List<ThumbnailInfo> _newCardList, ref List<ThumbnailInfo> _oldCardList)
	{
		for(int i=1; i<=7; i++){
			DeckData.DeckDetail dd = _deckData.cardList.Find(delegate(DeckData.DeckDetail item){return item.index == i;});
			
			if(dd != null){
			ThumbnailInfo _ti = _oldCardList.Find(delegate(ThumbnailInfo item){return item.m_cardData.dataId == dd.cardDataId;});
				if(_ti != null){
					_newCardList.Add(_ti);
					_oldCardList.Remove(_ti);
				}
			}
		}

	}
	
	
	
	/// <summary>
	/// Sets the sprite and resizes the widget to the atlas sprite's own width and height, so each
	/// digit keeps its native size.
	/// </summary>
	private void ChangeSprite(UISprite spr_, string name_){
		
		spr_.spriteName = name_;

		UISpriteData data = spr_.GetAtlasSprite();
		spr_.width = data.width;
		spr_.height = data.height;
	}

	private SpringPanel GetSpringPanel()
	{
		if(mSpringPanel == null){
			mSpringPanel = CardListTable.transform.GetComponent<SpringPanel>();
		}
		
		return mSpringPanel;
	}

	//フレーム
	void Update()
	{
		// Dragging is allowed only with more than one page of cards, i.e. more than 14.
		if(mThumbnailInfoList != null && mThumbnailInfoList.Count > PAGE_TILE_NUM){
			BaseScrollView.enabled = true;
			//transform, 即ち画面左から右に行くには、マイナスしていく必要がある
			if(BasePanel.transform.localPosition.x > 0 || BasePanel.clipOffset.x < 0){
				BasePanel.transform.localPosition = Vector3.zero;
				BasePanel.clipOffset			  = Vector2.zero;
				BaseScrollView.currentMomentum	  = Vector3.zero;
			}
			
			int maxOffsetX = 0;
			{
				// Farthest scroll is columns of two minus the 7 visible, times 137; e.g. 20 cards
				// give 137 × (10 − 7) = 411.
				if(mThumbnailInfoList != null)maxOffsetX = DRAW_SIZE_WIDTH * ((mThumbnailInfoList.Count +1)/ 2 - TILE_SIZE_WIDTH);
			}
			
			// Clamps the far end the same way, snapping position and clip to the limit and
			// clearing momentum.
			if(BasePanel.transform.localPosition.x < -maxOffsetX || BasePanel.clipOffset.x > maxOffsetX){
				BasePanel.transform.localPosition = new Vector3(-maxOffsetX, 0, 0);
				BasePanel.clipOffset			  = new Vector2(maxOffsetX, 0);
				BaseScrollView.currentMomentum	  = Vector3.zero;

			}

			{
                SpringPanel _sp = GetSpringPanel();
				// A running spring animation is kept from targeting beyond either end, so page
				// buttons cannot push the view out of range.
				if(_sp != null && _sp.enabled){
					Vector3 _target = _sp.target;
					if(_target.x > 0){
						_target = Vector3.zero;
					}else if(_target.x < -maxOffsetX){
						_target = new Vector3(-maxOffsetX,0,0);
					}
					_sp.target = _target;
				}
			}
		}else{
			BaseScrollView.enabled = false;
		}
		
		int _prevPageNo = mPageNo;
		
		{
			SpringPanel _sp = GetSpringPanel();
			if(_sp != null && _sp.enabled){
				// While a spring is moving its target is used, so the page indicator switches as
				// soon as the move starts; the offset is cast to int and divided by −959, so −959
				// gives page 1 and −958 page 0.
				mPageNo = (int)(_sp.target.x - 0.01f) / (-DRAW_SIZE_WIDTH * TILE_SIZE_WIDTH);
			}else{
				mPageNo = (int)(CardListTable.transform.localPosition.x - 0.01f) / (-DRAW_SIZE_WIDTH * TILE_SIZE_WIDTH);
			}
		}
		
		// The left arrow appears once the view has moved at least 68 units, about half a column;
		// hidden arrows are moved 2000 units aside rather than deactivated.
		bool _isEnableLeftArrow = (mMaxPageNo > 1 ? (-CardListTable.transform.localPosition.x >= 68) : false);
		BtnArrowLeft.transform.localPosition = (_isEnableLeftArrow ? Vector3.zero : new Vector3(2000f,0,0));
		
		// The right arrow hides within 68 units of the end: 20 cards give ((20 − 14 + 1) / 2) ×
		// 137 − 68 = 3 × 137 − 68 = 343.
		int maxWidthOffset = (int)((mThumbnailInfoList.Count - PAGE_TILE_NUM + 1) / 2) * DRAW_SIZE_WIDTH;
		maxWidthOffset = maxWidthOffset - 68;
		bool _isEnableRightArrow = (mMaxPageNo > 1 ? (-CardListTable.transform.localPosition.x < maxWidthOffset) : false);
		BtnArrowRight.transform.localPosition = (_isEnableRightArrow ? Vector3.zero : new Vector3(2000f,0,0));
		
		// At the right end the last page is reported even when the offset math gives an earlier
		// one, because the last page can be partial.
		if(!_isEnableRightArrow){
			mPageNo = mMaxPageNo-1;
		}
		
		//ページ切り替わったか判定
		if(_prevPageNo != mPageNo){
			mPagerFrame.change(mPageNo);
		}
	}
	
	
	
	

	//--------------------------------------------------------------------------
	//ボタン系
	public void PressPageChange()
	{
		Debug.Log("PressPageChange");
		// The left arrow moves one page back and any other sender one page forward; the result is
		// clamped to the valid page range.
		int _direction = (UIButtonCustom.current.name == "BtnArrowLeft") ? 1 : -1;
		
		int nextPageNo = Mathf.Clamp((mPageNo + (-1 * _direction)), 0, mMaxPageNo-1);

        SpringPanel _sp = GetSpringPanel();
		// A partial last page scrolls only as far as its columns need: 20 cards going to page 1
		// give 0 − 137 × (6 / 2 + 6 % 2 = 3) = −411, the same limit Update enforces.
		if(nextPageNo == mMaxPageNo-1 && (mThumbnailInfoList.Count % PAGE_TILE_NUM != 0)){
            float to = (nextPageNo - 1) * (-DRAW_SIZE_WIDTH * TILE_SIZE_WIDTH);

			int _lastRemaindSize = (mThumbnailInfoList.Count % PAGE_TILE_NUM);
			_lastRemaindSize = (_lastRemaindSize/2) + (_lastRemaindSize % 2);
			to -= DRAW_SIZE_WIDTH * _lastRemaindSize;
			
            // Setting the target and enabling the SpringPanel starts the animated move; Update
            // then derives the page from this target.
            _sp.target.x = to;
            _sp.enabled = true;
		}else{ 
            float to = nextPageNo * (-DRAW_SIZE_WIDTH * TILE_SIZE_WIDTH);
            _sp.target.x = to;
            _sp.enabled = true;
		}
	}

	//詳細表示処理
	public bool onPressCardThumbnail(int _idx, CardData _data)
	{
		Debug.Log("onPressCardThumnail : Idx = " + _idx + ":" + kMode);
		
		// Collects the ids whose thumbnails must be redrawn after this tap.
		List<ulong> changedCardList = new List<ulong>();
		switch(kMode){
			
		case MODE.CARD_LIST:
			// The card list opens the detail display on tap instead of selecting.
			return onHoldCardThumbnail(_idx, _data);
			
		case MODE.DECK_SINGLE:			//デッキ編成 ( 一度set後は単眼 )
			{
				// Edits only the slot fixed in Setting.
				int targetIndex = mSelectCardInfo.mFirstSpaceIndex;

				// The card that held the slot loses its cursor; an empty slot matches no card,
				// hence the null check.
				ThumbnailInfo oldInfo = mThumbnailInfoList.Find(delegate(ThumbnailInfo item) { return item.m_cardData.dataId == mSelectCardInfo.GetByIndex(targetIndex); });
				if (oldInfo != null) {
					oldInfo.m_dispCursor = false;
					changedCardList.Add(oldInfo.m_cardData.dataId);
				}
				
                ThumbnailInfo newInfo = mThumbnailInfoList[_idx];
                newInfo.m_dispCursor = true;
                changedCardList.Add(newInfo.m_cardData.dataId);

				mSelectCardInfo.SetByIndex(newInfo.m_cardData.dataId, targetIndex);
				break;
			}
			
		case MODE.MERG_BASE:			//強化レッスン:ベース
		case MODE.AWAKE_BASE:			//特別レッスン:ベース
		case MODE.AWAKE_MATERIAL:		//特別レッスン:対象
			{
                // Single-pick modes keep their only choice in slot 0; a new tap moves the cursor
                // from the old card to the tapped one.
                ThumbnailInfo oldInfo = mThumbnailInfoList.Find(delegate(ThumbnailInfo item) { return item.m_cardData.dataId == mSelectCardInfo.GetByOnce(); });
				if(oldInfo != null){
					oldInfo.m_dispCursor = false;
					changedCardList.Add(oldInfo.m_cardData.dataId);
				}
				
                ThumbnailInfo newInfo = mThumbnailInfoList[_idx];
                newInfo.m_dispCursor = true;
                changedCardList.Add(newInfo.m_cardData.dataId);
				mSelectCardInfo.SetByOnce(newInfo.m_cardData.dataId);
				
				break;
			}
			
		default:
			{
				// Remaining modes toggle: a selected card is removed, an unselected one fills the
				// first empty slot if the count is below the mode's limit.
				bool _spaceAligned = (kMode == MODE.DECK_MULTIPLE);

		        ThumbnailInfo newInfo = mThumbnailInfoList[_idx];
		        if (mSelectCardInfo.Contains(_data.dataId)) {
		            newInfo.m_dispCursor = false;
		            changedCardList.Add(newInfo.m_cardData.dataId);
					
					mSelectCardInfo.RemoveByDataId(_data.dataId,_spaceAligned);
					// In DECK_MULTIPLE removal shifts later slots up, so every remaining selected
					// card's number changes and all are redrawn; removing B from A, B, C shows A
					// as 1 and C as 2.
					if(_spaceAligned)changedCardList.AddRange(GetCardDataIdList());
		        } else {
					// At the limit the tap is ignored and nothing is redrawn or renewed.
					if(mSelectCardInfo.GetEnableSelectNum() < MAX_SELECT_NUM[(int)kMode]){
                    	newInfo.m_dispCursor = true;
                    	changedCardList.Add(newInfo.m_cardData.dataId);
						
						mSelectCardInfo.SetBySpace(_data.dataId);
					}else{
						//制限超過の場合は、何もしない
						return true;
					}
               }
            }
			break;
        }
		
		// Only the tapped card, the card it replaced and any cards whose slot moved are redrawn, not the whole grid.
		UpdateThumbnailInfoByNumberIcon(changedCardList);
		
		UpdateThumbnailList(changedCardList);
        RenewFooterInfo();
		return true;
	}

    private void UpdateThumbnailInfoByNumberIcon(List<ulong> _updateCardDataIdList = null)
    {
        //一度クリアする
        for (int i = 0; i < mThumbnailInfoList.Count; i++) {
            // Numbers are cleared for every card and reassigned from the slots, so cards whose
            // slot moved get the right number.
            mThumbnailInfoList[i].ClearDecideIndex();
        }

        switch (kMode) {
        case MODE.DECK_SINGLE:
        case MODE.DECK_MULTIPLE:
			{
				for(int i = 0; i < SelectCardInfo.LIST_LENGTH; i++){
					UInt64 _dataId = mSelectCardInfo.GetByIndex(i);
		            ThumbnailInfo newInfo = mThumbnailInfoList.Find(delegate(ThumbnailInfo item) { return item.m_cardData.dataId == _dataId; });
					
					if(newInfo != null){
						newInfo.m_dispDecideIndex = true;
						// Numbers are 1-based: slot 0 shows 1.
						newInfo.m_decideIndex = i + 1;
						newInfo.m_deckSet = (kMode == MODE.DECK_SINGLE || kMode == MODE.DECK_MULTIPLE);
					}
				}
				break;
            }
        }
		
		// Keeps the decide button in step after every selection change.
		SetDecideBtn(kMode, IsCardDecide());
    }


    private void SetDecideBtn(MODE _mode, bool _active)
    {
        if(DecideBtnList[(int)_mode] == null) {
			return;
        }

        DecideBtnList[(int)_mode].SetMode((_active ? CardListBtn.MODE.ON : CardListBtn.MODE.OFF));
    }
	
	
	//---------------------------------------
	//その二			
	public bool onHoldCardThumbnail(int _idx, CardData _data)
	{
		// The detail display is created once; later holds only re-show it, with the card list and
		// start index it was first set up with.
		if(mCardDetailDisp == null){
			mCardDetailDisp = (GameObject)Instantiate(CardDetailDispPrefab);
			CardDetailDisp _ctrl = mCardDetailDisp.GetComponent<CardDetailDisp>();
			
            List<CardData> _dataList = mThumbnailInfoList.ConvertAll( delegate(ThumbnailInfo item) { return item.m_cardData; } );
			
			MODE mode = kMode;
			
			switch(mode){
			case MODE.CARD_LIST:	//キャスト表示（キャスト引退とか）
			{
				_ctrl.Init(CardDetailDisp.DetailType.CAST);
				// Puts the held card alone in slot 0, so GetCardDataIdBySelect reports it to the
				// controller.
				mSelectCardInfo.Reset();
				mSelectCardInfo.SetBySpace(_data.dataId);
				// Only the card list passes the request callback, so lock, release and show
				// requests arrive only from this mode.
				_ctrl.Setting(_dataList, _dataList.IndexOf(_data), m_onRequestCoroutineByCardDetailDisp);
				break;
			}
			
			default:
			{
				_ctrl.Init(CardDetailDisp.DetailType.DEFAULT);
				_ctrl.Setting(_dataList, _dataList.IndexOf(_data), null);
				break;
			}
			
			}
		}
		
		mCardDetailDisp.SetActive(true);
		return true;
	}
	
	private IEnumerator m_onRequestCoroutineByCardDetailDisp(CardDetailDisp.RequestCallbackType rct)
	{
		switch(rct){
		case CardDetailDisp.RequestCallbackType.LOCK:
		case CardDetailDisp.RequestCallbackType.UNLOCK:
			// Lock and unlock go straight to the controller; like BUY and the show cases, they
			// then continue to the wait at the end.
			m_Controller.Mode =	(rct == CardDetailDisp.RequestCallbackType.LOCK) ? (CardMainController.MODE.CARD_LOCK_DECIDE) : (CardMainController.MODE.CARD_UNLOCK_DECIDE);
			break;
			
		case CardDetailDisp.RequestCallbackType.BUY:
			// Runs the release confirmation for the single card in the detail display.
			yield return StartCoroutine(OpenDialogBuyMultiple(CardMainController.MODE.CARD_BUY_DECIDE));
			break;
			
		case CardDetailDisp.RequestCallbackType.BUY_NG:
		case CardDetailDisp.RequestCallbackType.BUY_NG2:
			// The refusal cases only inform: they wait for OK and end without waiting for the
			// controller.
			callbackMassage = string.Empty;
			mDialogCtrl.Open("退団確認",
			                 rct == CardDetailDisp.RequestCallbackType.BUY_NG ? "お気に入りのキャストは退団できません" : "チームに入れているキャストは退団できません",
			                 SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
			                 false,
			                 PositiveCallback,
			                 null,
			                 new Vector2(680f, 300f));
			
			while(callbackMassage == string.Empty){
				yield return null;
			}
			yield break;
		
		case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_ON:
			yield return StartCoroutine(OpenDialogShowTypeON());
			break;
			
		case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_OFF:
			m_Controller.Mode = (CardMainController.MODE.SPECIAL_SHOW_OFF);
			break;
			
		case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG:
		case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG2:
		case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG3:
			{
				string mass = string.Empty;
				switch(rct){
				case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG:mass = "チームに入れることが出来ないキャストは設定できません。";break;
				case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG2:mass = "覚醒していないキャストは設定できません。";break;
				case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG3:mass = "このキャストは条件を満たしていないので設定できません。\n条件はスキルツリー（仮）から解放できます";break;
				}
				
				callbackMassage = string.Empty;
				mDialogCtrl.Open("公演設定", mass,
					SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
					false, PositiveCallback, null, new Vector2(680f, 300f));
				
				while(callbackMassage == string.Empty){
					yield return null;
				}
				yield break;
			}
		}
		
		// Ends only once the controller is back in TABLE_SHOW, so the detail display's request
		// completes after the controller has left the requested mode.
		while(m_Controller.Mode != CardMainController.MODE.TABLE_SHOW)
		{
			yield return null;
		}
		
		yield break;
	}

	//---

	public void UpdateCardDetail()
	{
		if( mCardDetailDisp != null ){
			CardDetailDisp _ctrl = mCardDetailDisp.GetComponent<CardDetailDisp>();
			_ctrl.UpdateCardImageByCasting();
		}
	}
	
	//---------------------------------------
	//その三			

	private bool IsCardDecide()
	{
		// Team modes need exactly 7 picks, base and awake modes exactly 1, material and release at
		// least one; the card list and pictorial modes never enable the button.
		int maxNum = MAX_SELECT_NUM[(int)kMode];
		switch(kMode){
		//デッキ編成 完了できるか
		case MODE.DECK_SINGLE:
		case MODE.DECK_MULTIPLE:
			return				mSelectCardInfo.GetEnableSelectNum() == maxNum;
	
		//強化レッスン-ベース-サポート選択可能か
		case MODE.MERG_BASE:
		case MODE.AWAKE_BASE:
		case MODE.AWAKE_MATERIAL:
			return				mSelectCardInfo.GetEnableSelectNum() == maxNum;
		
		//強化レッスン-サポート-マテリアル特訓可能か
		case MODE.MERG_MATERIAL:
			return				mSelectCardInfo.IsEnableSelectCard();
		
		case MODE.BUY_MULTIPLE:
			return				mSelectCardInfo.IsEnableSelectCard();
	
		default:
			return false;
		}
	}
	public void PressCardDecide()
	{
		Debug.Log("PressCardDecide");

		bool _isDecide = IsCardDecide();

        switch(kMode){
		//デッキ編成
        case MODE.DECK_SINGLE: 
			{
				if(_isDecide){
                	m_Controller.Mode		= (CardMainController.MODE.DECK_CASTING_DECIDE);
				}else if(mDialogCtrl != null){
					mDialogCtrl.Open("キャスト未選択", "キャストを選択してください。", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
				}
	            break;
			}
		case MODE.DECK_MULTIPLE: 
			{
				if(_isDecide){
                	m_Controller.Mode		= (CardMainController.MODE.DECK_CASTING_DECIDE);
				}else if(mDialogCtrl != null){
					mDialogCtrl.Open("キャストの枚数不足", "キャストの選択枚数が足りないため、\n完了できません。\n\nチーム内のキャストが\n7枚になるように選択してください。", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK));
				}
	            break;
			}

		case MODE.MERG_BASE:			//強化レッスン:ベース
			{
				if(_isDecide){
                	m_Controller.Mode		= (CardMainController.MODE.MERG_MAIN);
				}else if(mDialogCtrl != null){
					mDialogCtrl.Open("キャスト未選択", "キャストを選択してください。", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
				}
	            break;
			}
			
		case MODE.MERG_MATERIAL:		//強化レッスン:マテリアル
			{
				if(_isDecide){
          		  	m_Controller.Mode		= (CardMainController.MODE.MERG_MAIN);
				}else if(mDialogCtrl != null){
					mDialogCtrl.Open("キャスト未選択", "キャストを選択してください。", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
				}
	            break;
			}
			
		case MODE.AWAKE_BASE:			//特別レッスン:ベース
		case MODE.AWAKE_MATERIAL:		//特別レッスン:対象
			{
				if(_isDecide){
          		  	m_Controller.Mode		= (CardMainController.MODE.AWAKE_MAIN);
				}else if(mDialogCtrl != null){
					mDialogCtrl.Open("キャスト未選択", "キャストを選択してください。", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
				}
				break;
			}

		case MODE.CARD_LIST:	//キャスト一覧
			{
				// The card list's decide button leads to the release-selection step with a cleared
				// selection.
				mSelectCardInfo.Reset();
				m_Controller.Mode		= (CardMainController.MODE.BUY_MULTIPLE_SELECT);
				break;
			}
		
		case MODE.BUY_MULTIPLE:
			{
				if(_isDecide){
					//確認
					StartCoroutine(OpenDialogBuyMultiple(CardMainController.MODE.BUY_MULTIPLE_DECIDE));
				}else if(mDialogCtrl != null){
					mDialogCtrl.Open("キャスト未選択", "キャストを選択してください。", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
				}
				break;
			}
				
		default: 
			Debug.LogError("PressCardDecide: Unknown kMode");
			// Pauses the editor on a mode with no decide handling.
			Debug.Break();
			break;
		}
	}
	
	private void PositiveCallback(int idx)
	{
		// Dialog callbacks write callbackMassage; the coroutines reset it to empty before opening
		// a dialog and poll it each frame until one of these sets it.
		callbackMassage = "positive";
	}
	
	private void NegativeCallback(int idx)
	{
		callbackMassage = "negative";
	}
	
	private void YesNoCallback(int idx)
	{
		// Button index 1 counts as confirm and any other index as cancel.
		callbackMassage = (idx == 1 ? "positive" : "negative");
	}
	
	//----------------------------------------------
	
	IEnumerator OpenDialogShowTypeON()
	{
		callbackMassage = string.Empty;
		mDialogCtrl.Open("公演確認",
			             "ミュージカル中のキャストの姿を\n覚醒前のものにしますか？",
			             SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK),
			             true,
			             YesNoCallback,
			             null,
			             new Vector2(680f, 300f));
		
		while(callbackMassage == string.Empty){
			yield return null;
		}
		
		// Cancelling leaves the controller mode unchanged.
		if(callbackMassage == "negative")yield break;
		
		
		m_Controller.Mode = CardMainController.MODE.SPECIAL_SHOW_ON;
	}
	
	IEnumerator OpenDialogBuyMultiple(CardMainController.MODE nextMode)
	{
		List<string> resultList = new List<string>();
		
		string buyInfo = string.Empty;
		// fromDetail is true only for the single card in the detail display.
		MakeBuyDialogMessage(ref resultList, ref buyInfo, nextMode == CardMainController.MODE.CARD_BUY_DECIDE);
		
		callbackMassage = string.Empty;
		mDialogCtrl.Open("退団確認",
			             resultList[0] + "\n\n" + buyInfo,
			             SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK),
			             true,
			             YesNoCallback, Color.white);
		
		while(callbackMassage == string.Empty){
			yield return null;
		}
		
		if(callbackMassage == "negative")yield break;
		
		// Each extra warning, such as the rarity warning, needs its own confirmation; cancelling
		// any of them stops before the mode change.
		for(int i=1; i < resultList.Count; i++){
			callbackMassage = string.Empty;
			
			mDialogCtrl.Open("注意",
				             resultList[i] + "\n\n" + buyInfo,
				             SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK),
				             true,
				             YesNoCallback, Color.white);
		
			while(callbackMassage == string.Empty){
				yield return null;
			}
		
		
			if(callbackMassage == "negative")yield break;
		}
		
		m_Controller.Mode = nextMode;
	}
	
	private void MakeBuyDialogMessage(ref List<string> resultList, ref string buyInfo, bool fromDetail)
	{
	
		UserStatus _userStatus = Singleton<UserStatus>.GetInstance();

		// _Before values receive the gains from CalcBuyInfo and _After values the player's current
		// totals; lines read current → current + gain, e.g. 100 gacha points plus 30 shows "100 →
		// 130".
		int _BeforeGacha = 0;
		int _BeforeTicket = 0;
		
		int _AfterGacha = _userStatus.playerState.gacha;
		int _AfterTicket = _userStatus.playerState.ticket;
		
		bool _isHaveRare = false;
		
		CalcBuyInfo(ref _BeforeGacha, ref _BeforeTicket, ref _isHaveRare, fromDetail);
		
		{
			// Counts one card when fromDetail, otherwise the filled slots.
			string _message = Utility.ColorDefaultTextStr + "キャスト " + (fromDetail ? 1 : mSelectCardInfo.GetEnableSelectNum()) + "枚 とお別れします。\nよろしいですか？";
			resultList.Add(_message);
		}

		// Any released card of rarity 2 or higher adds a second confirmation.
		if(_isHaveRare){
			string _message = Utility.ColorDefaultTextStr + "Ｒ(★２)以上のキャストが含まれています。\nお別れしてよろしいですか？";
			resultList.Add(_message);
		}
		
		buyInfo = string.Empty;
		// Lines appear only for gains above 0; with no gains buyInfo stays empty.
		if(_BeforeGacha > 0){
			buyInfo += Utility.ColorDefaultTextStr + "ガチャpt: " + _AfterGacha + " → " + Utility.ColorParameterUpStr + (_BeforeGacha+_AfterGacha) + "\n";
		}
		
		if(_BeforeTicket > 0){
			buyInfo += Utility.ColorDefaultTextStr + "引換券: " + _AfterTicket + " → " + Utility.ColorParameterUpStr + (_BeforeTicket+_AfterTicket) + string.Empty;
		}
	}
	
	private void CalcBuyInfo(ref int addGacha, ref int addTicket, ref bool isHaveRare, bool fromDetail)
	{
		// Adds to the passed totals instead of replacing them, so callers start from 0.
		if(fromDetail){
			// Reads the card in the detail display, which must already exist.
			CardData data = mCardDetailDisp.GetComponent<CardDetailDisp>().DispCardData;
			
			addGacha += data.price;
			addTicket += data.ticket;
			
			if((int)data.rarity >= 2){
				isHaveRare = true;
			}
		}else{

			for(int i = 0; i < SelectCardInfo.LIST_LENGTH; i++){
				UInt64 _dataId = mSelectCardInfo.GetByIndex(i);
				ThumbnailInfo _ti = mThumbnailInfoList.Find(delegate(ThumbnailInfo item) { return item.m_cardData.dataId == _dataId; });
				
				if(_ti != null)
				{
					CardData _cardData = _ti.m_cardData;
					
					addGacha += _cardData.price;
					addTicket += _cardData.ticket;
					
					if((int)_cardData.rarity >= 2){
						isHaveRare = true;
					}
				}
			}
		}
	}
	
	//------------
	//共用部分
	private void WpOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		ThumbnailContainer _tc = go.GetComponent<ThumbnailContainer>();
		if(_tc != null){
			UpdateThumbnail(_tc, realIndex);
		}
	}
	
	private void UpdateThumbnail(ThumbnailContainer _tc, int realIndex, List<ulong> _updateCardDataIdList = null)
	{
		for (int i = 0; i < _tc.mCardThumbnail.Length; i++) {
			CardThumbnail _ct = _tc.mCardThumbnail[i];

			// Each container is one column: thumbnail i of column realIndex shows list position
			// realIndex × 2 + i, so column 3, row 1 is card 7; positions past the list end are
			// hidden.
			int _pos = realIndex * TILE_SIZE_HEIGHT + i;
			if (_pos >= 0 && _pos < mThumbnailInfoList.Count) {
				_ct.gameObject.name = _pos.ToString();
				_ct.gameObject.SetActive(true);

				var item = mThumbnailInfoList[_pos];
				// With a filter only listed ids are re-initialised, but naming, activation and
				// hiding still run for every thumbnail.
				if(_updateCardDataIdList == null || _updateCardDataIdList.IndexOf(item.m_cardData.dataId)>=0){
					_ct.Init(0, item.m_cardData, false, true);
					item.DecorateThumbnail(_ct);
					SettingValueStatus(_ct, item.m_cardData);
				}
			} else {
				_ct.gameObject.SetActive(false);
			}

		}
	}
	
	private void UpdateThumbnailList(List<ulong> _updateCardDataIdList)
	{
		for(int i = 0; i < mThumbnailObjList.Length; i++){
			// Container names are parsed as their column index, so each container must carry a
			// numeric name.
			UpdateThumbnail(mThumbnailObjList[i], int.Parse(mThumbnailObjList[i].gameObject.name), _updateCardDataIdList);
		}
	}
	
	private void UpdateThumbnailAll()
	{
		for(int i = 0; i < mThumbnailObjList.Length; i++){
			UpdateThumbnail(mThumbnailObjList[i], int.Parse(mThumbnailObjList[i].gameObject.name));
		}
	}
	
	//--------------------------------------------------------------------------
	//
	// structure
	//

    private class ThumbnailInfo {

        public CardData m_cardData;

        /// <summary>
        /// Per-card display state kept apart from the thumbnails, so recycled containers can be
        /// redrawn from it at any time.
        /// </summary>
        public bool m_isUnSelect;
        public bool m_dispCursor;
        public bool m_dispJoin;
        public bool m_dispBaseFrame;
        public bool m_dispAttributeEffect;
        //表示しているNumberIconの番号は、データで指定するひつようがある(設定初期化とかの為）
        public bool m_dispDecideIndex;
        /// <summary>
        /// -1 together with m_dispDecideIndex false means no slot number is shown.
        /// </summary>
        public int m_decideIndex = -1;
        public bool m_deckSet;

        public ThumbnailInfo() { }

        /// <summary>
        /// Pushes every flag to the thumbnail; UpdateThumbnail calls it right after the thumbnail's
        /// Init.
        /// </summary>
        public void DecorateThumbnail(CardThumbnail _ct)
        {
            _ct.ShowCursor(m_dispCursor);
            _ct.ShowJoin(m_dispJoin);
            _ct.SetUnSelect(m_isUnSelect);
            _ct.ShowBaseFrame(m_dispBaseFrame);
            _ct.ShowAttributeEffect(m_dispAttributeEffect);
            _ct.SetDecideIndex(m_dispDecideIndex, m_decideIndex, m_deckSet);
        }

        public void ClearDecorate()
        {
            m_dispCursor = false;
            m_dispJoin = false;
            m_isUnSelect = false;
            m_dispBaseFrame = false;
            m_dispAttributeEffect = false;
            m_dispDecideIndex = false;
            m_deckSet = false;
            m_decideIndex = -1;
        }
        /// <summary>
        /// Clears only the slot numbering; cursor and marker flags stay.
        /// </summary>
        public void ClearDecideIndex()
        {
            m_dispDecideIndex = false;
            m_deckSet = false;
            m_decideIndex = -1;
        }
    }

    //異常なほど紛らわしい名前です　選択キャストオブジェクト
    private class SelectCardInfo
    {
        /// <summary>
        /// Empty-slot marker; new slot arrays start with every entry equal to it.
        /// </summary>
        public static readonly ulong INVALID_ID = 0;
        /// <summary>
        /// Read at construction and Reset, so the slot count follows MAX_SELECT_NUM_ALL as it was
        /// at that moment.
        /// </summary>
        public static int LIST_LENGTH { get { return MAX_SELECT_NUM_ALL; } }

        /// <summary>
        /// Fixed length: entries are replaced in place, except for the remove-and-append pair in
        /// RemoveByDataId, which keeps the length.
        /// </summary>
        private List<ulong> mSelectCardDataIdList;
        /// <summary>
        /// Slot that DECK_SINGLE edits; -1 until Setting picks one.
        /// </summary>
        public int mFirstSpaceIndex = -1;
        /// <summary>
        /// Not cleared by Reset; only SetByList changes it.
        /// </summary>
        public ulong mBaseCardDataId = INVALID_ID;

        public SelectCardInfo()
        {
            mSelectCardDataIdList = new List<ulong>(new ulong[LIST_LENGTH]);
        }

        public void Reset()
        {
            mSelectCardDataIdList = new List<ulong>(new ulong[LIST_LENGTH]);
        }

        public void RemoveByDataId(ulong cardDataId, bool isSpaceAligned)
        {
            // Acts on the first occurrence only.
            int index = mSelectCardDataIdList.IndexOf(cardDataId);
            if (index >= 0) {
                if (isSpaceAligned) {
                    // Aligned removal shifts later slots down and appends an empty one: [A, B, C,
                    // empty] minus B gives [A, C, empty, empty]; otherwise the slot is emptied in
                    // place.
                    mSelectCardDataIdList.Remove(cardDataId);
                    mSelectCardDataIdList.Add(INVALID_ID);
                } else {
                    mSelectCardDataIdList[index] = INVALID_ID;
                }
            }
        }

        public void SetByList(SettingData sd) {
            Reset();

            if (sd != null) {
                mBaseCardDataId = sd.mBaseCardDataId;

                if (sd.mSelectCardIdList != null) {
                    // Ids beyond the slot count are dropped; 12 ids with 10 slots keep the first
                    // 10.
                    for (int i = 0; i < sd.mSelectCardIdList.Count && i < mSelectCardDataIdList.Count; i++ ) {
                        mSelectCardDataIdList[i] = sd.mSelectCardIdList[i];
                    }
                }
            }
        }

        public void SetByIndex(ulong cardDataId, int index) {
            mSelectCardDataIdList[index] = cardDataId;
        }
        //空き(INVALID_ID)を探して登録
        public int SetBySpace(ulong cardDataId)
        {
            // Fills the first empty slot and returns its index, or -1 when every slot is full.
            int index = mSelectCardDataIdList.IndexOf(INVALID_ID);
            if (index >= 0) {
                mSelectCardDataIdList[index] = cardDataId;
                return index;
            }
            return -1;
        }

        public void SetByOnce(ulong cardDataId) { mSelectCardDataIdList[0] = cardDataId; }

        public ulong GetByIndex(int index) { return mSelectCardDataIdList[index]; }
        public ulong GetByOnce() { return mSelectCardDataIdList[0]; }
        /// <summary>
        /// First empty slot, or -1 when all are filled.
        /// </summary>
        public int GetSpece() { return mSelectCardDataIdList.IndexOf(INVALID_ID); }
        
        public bool Contains(ulong cardDataId) { return mSelectCardDataIdList.Contains(cardDataId); }
        public int IndexOf(ulong cardDataId) { return mSelectCardDataIdList.IndexOf(cardDataId); }

        //有効な選択がされているか
        public bool IsEnableSelectCard() { return (mSelectCardDataIdList.FindIndex(item => item != INVALID_ID) != -1); }
        //選択数
        public int GetEnableSelectNum() { return mSelectCardDataIdList.FindAll(item => item != INVALID_ID).Count; }
    }
};
