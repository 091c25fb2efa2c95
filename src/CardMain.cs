/*
 * Drives the card menu screen by answering a CardMainController through four callbacks. The Press
 * methods ask the controller for a new mode unless the screen is closing (m_isDecide).
 * onRequestAdvanced copies the current selections from the sub-panels into fields that the Select*
 * properties expose. onRequestCompleted refreshes panels and local card and deck data once a
 * request succeeds. onRequestFinished configures the panel for the new mode, fades out whichever
 * panel is visible and fades in the new one, with GuardMask held on until the switch ends.
 * onRequestReturn sets a flag that the next onRequestAdvanced reads once, and static helpers
 * decide which owned cards can take part in awakening.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Registers itself with m_Controller in Start, so the controller's callbacks only reach this
/// screen after Start has run.
/// </summary>
public class CardMain : MenuBase , CardMainControllerInterface {

	/// <summary>
	/// Signature of mCallback, the step that runs inside the fade-out finish handler of
	/// onRequestFinished.
	/// </summary>
	public delegate void Callback();

	public UITweener[] ActiveTweeners = new UITweener[] {};

	/// <summary>
	/// Turned on at the start of every onRequestAdvanced and turned off either at once in
	/// onRequestFinished when no panel switch is needed, or inside the fade-out handler once the
	/// switch runs.
	/// </summary>
	public GameObject GuardMask;
	/// <summary>
	/// Panel roots. onRequestFinished checks them in this declared order and treats the first one
	/// that is active as the panel to fade out.
	/// </summary>
	public GameObject CardMainListBase;
	public GameObject DeckMainListBase;
	public GameObject DeckExchangeBase;
	public GameObject CardTableBase;
	public GameObject MergMainTopBase;
	public GameObject MergMainAnimBase;
	public GameObject AwakeMainTopBase;
	public GameObject AwakeMainAnimBase;
	public GameObject ResultBase;
	/// <summary>
	/// Fallback panel: activated by onRequestFinished when none of the other roots is active, so
	/// the fade-out always has an object to act on.
	/// </summary>
	public GameObject DummyBase;

	public MiniTutorialCtrl miniTutorialCtrl;

	public CardMainController m_Controller;


	/// <summary>
	/// Passed by ref to SetTweenAlpha for both fade-in and fade-out, so it holds the most recent
	/// tween, and SetEndAnim attaches its finish handler to that tween's onFinished.
	/// </summary>
	TweenAlpha m_AlphaAnim;

	/// <summary>
	/// Receives a load request for each owned card's icon in Start, and Update polls its IsLoading
	/// flag.
	/// </summary>
	TextureLoderWrapper mTextureLoderWrapper = new TextureLoderWrapper();

	MenuCommonDisp m_menuDisp;
	SimpleDialogCtrl m_simpleDialogCtrl;

	CardListCtrl m_cardListCtrl;
	CardDetailDisp m_cardDetailDisp;

	DeckMainListBase 	m_deckMainList;
	DeckExchangeBase 	m_deckExchange;

	MergMainTopBase 	m_mergMainTop;
	MergMainAnimBase 	m_mergMainAnim;

	AwakeMainTopBase 	m_awakeMainTop;
	AwakeMainAnimBase 	m_awakeMainAnim;

	ResultBase 			m_resultBase;

	/// <summary>
	/// Set once by Update when the wrapper first reports that it is not loading. Update does not
	/// check the wrapper again after that.
	/// </summary>
	bool mTextureLoderFinish = false;

	/// <summary>
	/// Shares two numbering bases. onRequestAdvanced stores RequestIndex + 1 (one-based, e.g.
	/// RequestIndex 0 gives 1). The deck cases of onRequestFinished store the zero-based
	/// RequestIndex and use it to index playerDecks.
	/// </summary>
	int 					kDeckIndex = 0;
	DeckData.AUTO 			kDeckAutoType = DeckData.AUTO.NONE;
	/// <summary>
	/// Base card id for merge and awakening. For lock, unlock and special-show requests it holds
	/// the card shown in the detail view.
	/// </summary>
	ulong 					kCardBaseDataId = 0;
	/// <summary>
	/// Card id list filled by onRequestAdvanced: deck members, merge materials or cards to sell.
	/// onRequestCompleted and the MERG_RESULT case remove these ids from stock and decks.
	/// </summary>
	List<ulong> 			mCardDataIds = null;
	ulong 					kCardMaterialDataId = 0;
	/// <summary>
	/// Deck name taken from the deck list when a rename request begins.
	/// </summary>
	string 					mDeckName = "";

	/// <summary>
	/// Cleared at the start of every onRequestFinished, so a callback set for an earlier mode never
	/// runs for a later one.
	/// </summary>
	Callback mCallback = null;

	/// <summary>
	/// Chosen by the mode cases of onRequestFinished and read by SettingMiniTutorial when the
	/// fade-out ends.
	/// </summary>
	MiniTutorialCtrl.TYPE m_currentMiniTutorial;
	/// <summary>
	/// Passed to the tutorial as its finish callback. Only the awake base case sets it, and it is
	/// reset to null on every onRequestFinished.
	/// </summary>
	EventDelegate.Callback m_currentMiniTutorialFinishCallBack;

	/// <summary>
	/// The read-only properties below expose the snapshot that onRequestAdvanced takes, so their
	/// values are only current after that call for the matching request mode.
	/// </summary>
	public int SelectDeckIndex{
		get{
			return kDeckIndex;
		}
	}

	public DeckData.AUTO SelectDeckAutoType{
		get{
			return kDeckAutoType;
		}
	}

	public ulong SelectCardBaseId{
		get{
			return kCardBaseDataId;
		}
	}

	public List<ulong> SelectCardDataIdList{
		get{
			return mCardDataIds;
		}
	}

	public ulong SelectCardMatrialId{
		get{
			return kCardMaterialDataId;
		}
	}

	public string ChangeDeckName{
		get{
			return mDeckName;
		}
	}


	public CardListCtrl CardListCtrl{
		get {return m_cardListCtrl;}
	}


	/// <summary>
	/// Closes the screen. Setting m_isDecide first makes every Press method ignore input during the
	/// fade. EventSetActiveFalse clears the flag when the fade ends.
	/// </summary>
	public void SetEnd()
	{
		m_isDecide = true;
		this.SetEndAnim();
	}

	/// <summary>
	/// Activates the target, which defaults to this screen, before tweening its alpha from 0 to 1
	/// over 0.2 seconds, so the object is visible for the whole tween.
	/// </summary>
	void SetBeginAnim(GameObject toGameObj = null)
	{
		if(toGameObj == null){
			toGameObj = this.gameObject;
		}
			
		toGameObj.SetActive(true);
		this.SetTweenAlpha( toGameObj, ref m_AlphaAnim, 0.0f, 1.0f, 0.2f, UITweener.Method.EaseIn );
	}
	/// <summary>
	/// Tweens alpha from 1 to 0 over 0.2 seconds. With no callback the finish handler deactivates
	/// the whole screen. With a callback only that callback runs, so the caller must hide the
	/// object itself.
	/// </summary>
	void SetEndAnim(GameObject fromGameObj = null , EventDelegate.Callback _callback = null)
	{
		if(fromGameObj == null){
			fromGameObj = this.gameObject;
		}

		this.SetTweenAlpha( fromGameObj, ref m_AlphaAnim, 1.0f, 0.0f, 0.2f, UITweener.Method.EaseIn );

		if (_callback == null) {
			EventDelegate ed = new EventDelegate ();
			// The handler is bound by method name, so renaming EventSetActiveFalse silently breaks
			// the close path. The true flag adds it as a one-shot handler on this tween.
			ed.Set (this, "EventSetActiveFalse");
			EventDelegate.Add (m_AlphaAnim.onFinished, ed, true);
		} else {
			EventDelegate.Add (m_AlphaAnim.onFinished, _callback, true);
		}
	}

	/// <summary>
	/// Public because the fade-out binds it by name. It clears m_isDecide so the screen accepts
	/// input again the next time it opens.
	/// </summary>
	public void EventSetActiveFalse()
	{
		m_isDecide = false;

		this.gameObject.SetActive(false);
	}
		

	void Awake(){
		m_isDecide = false;
	}

	/// <summary>
	/// Every activation of the screen fades it in from transparent.
	/// </summary>
	void OnEnable(){
		SetBeginAnim();
	}


	/// <summary>
	/// The setters below store collaborators. SetDialogCtrl must run before Start, because Start
	/// passes m_simpleDialogCtrl on to the card list and the merge and awake panels.
	/// </summary>
	public void SetMenuDisp(MenuCommonDisp _menuDisp)
	{
		m_menuDisp = _menuDisp;
	}

	public void SetDialogCtrl(SimpleDialogCtrl _simple)
	{
		m_simpleDialogCtrl = _simple;
	}

	public void SetDetailDisp(CardDetailDisp _detail)
	{
		m_cardDetailDisp = _detail;
	}

	/// <summary>
	/// Order matters here. The controller link comes first, then every panel is hidden, the merge
	/// bonus banner is set, icon loads are queued and the sub-panel components are cached.
	/// calcDisposeGacha and the request callbacks depend on the components cached here.
	/// </summary>
	void Start () {

		this.m_Controller.SetInterface (this);

		// Hides every direct child. Panels appear later only through SetBeginAnim in
		// onRequestFinished.
		for (int intIdx = 0; intIdx < this.transform.childCount; intIdx++) {
			this.transform.GetChild(intIdx).gameObject.SetActive(false);
		}

		// 合成ボーナス設定
		int		timeUp		= Singleton<UserStatus>.GetInstance().playerBasic.now();
		// Compares the fusion settings found for id 1 with those for the player's current system
		// id at the current time. When both ids are 1 the great-result values match and the banner
		// stays hidden.
		int 	mergBonusId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(
							  MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM);

		MasterData.CardFusionSystem kStdData = Singleton<MasterStatus>.GetInstance().GetCardFusionSystem(timeUp , 1);
		MasterData.CardFusionSystem kMergData = Singleton<MasterStatus>.GetInstance().GetCardFusionSystem(timeUp , mergBonusId);

		if( kMergData.merg_result_great != kStdData.merg_result_great )
		{
			CardMainListBase.transform.SafeFind("CardMainList/CardOptFrame2/AmazingUp").gameObject.SetActive(true);
			// The custom DateTime format prints the month and day numbers without leading zeros
			// around the literal characters, e.g. an end date in March on the 5th gives 3 and 5.
			CardMainListBase.transform.SafeFind("CardMainList/CardOptFrame2/AmazingUp/AmzBase/Label").GetComponent<UILabel>().text
								= kMergData.end_date_utc.ToString("M月d日まで");
		}
		else
		{
			CardMainListBase.transform.SafeFind("CardMainList/CardOptFrame2/AmazingUp").gameObject.SetActive(false);
		}

		//画像を事前読込
		if(Singleton<UserStatus>.GetInstance().cardStock != null){
			for(int intIdx = 0; intIdx < Singleton<UserStatus>.GetInstance().cardStock.Count; intIdx++){
				CardData data = Singleton<UserStatus>.GetInstance().cardStock[intIdx];
				mTextureLoderWrapper.RequestLoad( data.fileIconM );
			}
		}


		// CardListCtrl is initialised and given the parent for its detail view before any mode
		// asks it to display cards.
		m_cardListCtrl = CardTableBase.GetComponent<CardListCtrl>();
		m_cardListCtrl.Init();
		m_cardListCtrl.SetCardDetailDispParent(m_Controller.UIRootCamera.parent);
		m_cardListCtrl.SetDialogCtrl(m_simpleDialogCtrl);

		m_deckMainList 	= DeckMainListBase.GetComponent <DeckMainListBase>();
		m_deckExchange 	= DeckExchangeBase.GetComponent <DeckExchangeBase>();
		
		m_mergMainTop 	= MergMainTopBase.GetComponent <MergMainTopBase>();
		m_mergMainTop.SetDialogCtrl(m_simpleDialogCtrl);
		m_mergMainAnim 	= MergMainAnimBase.GetComponent <MergMainAnimBase>();

		m_awakeMainTop 	= AwakeMainTopBase.GetComponent <AwakeMainTopBase>();
		m_awakeMainTop.SetDialogCtrl(m_simpleDialogCtrl);
		m_awakeMainAnim	= AwakeMainAnimBase.GetComponent <AwakeMainAnimBase>();

		m_resultBase	= ResultBase.GetSafeComponent<ResultBase>();
		m_resultBase.Init();
	}

	/// <summary>
	/// Picks the mode to open with from gacha results. A pending merge list takes priority over a
	/// pending sale list. The merge list is consumed (set to null) here, while the sale list is
	/// left for SettingBuyMultiple. Example: merge list present and the remembered base id is 0 or
	/// no longer owned gives MERG_BASE. If the base is still owned the result is MERG. Needs Start
	/// to have cached m_mergMainTop.
	/// </summary>
	public CardMainController.DISPOSE_MODE calcDisposeGacha(){
		CardMainController.DISPOSE_MODE disposeMode = CardMainController.DISPOSE_MODE.NONE;
		if(Singleton<UserStatus>.GetInstance().gachaResultMergList != null){
			List<ulong> mergTmpMaterialDataIds = Singleton<UserStatus>.GetInstance().gachaResultMergList;
			m_mergMainTop.SetSelectMaterialDataIds(mergTmpMaterialDataIds);

			ulong mergTmpBaseDataId = Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId;
			List<CardData> cardStock = Singleton<UserStatus>.GetInstance().cardStock;
			// Checks that the remembered base is still in the stock, because a stale id would open
			// the merge screen on a card the player no longer has.
			if(mergTmpBaseDataId > 0&&cardStock!=null&&cardStock.Find(item => item.dataId == mergTmpBaseDataId) !=null){
				m_mergMainTop.SetSelectBaseDataId(mergTmpBaseDataId);
				disposeMode = CardMainController.DISPOSE_MODE.MERG;
			}else{
				disposeMode = CardMainController.DISPOSE_MODE.MERG_BASE;
			}
			Singleton<UserStatus>.GetInstance().gachaResultMergList = null;

		}else if( Singleton<UserStatus>.GetInstance().gachaResultBuyList != null)
		{
			disposeMode = CardMainController.DISPOSE_MODE.BUY;
		}

		return disposeMode;
	}
	
	/// <summary>
	/// Only polls the loader until it first reports idle. After that this method does nothing.
	/// </summary>
	void Update () {
		if(!mTextureLoderFinish){
			if (!mTextureLoderWrapper.IsLoading) {
				mTextureLoderFinish = true;
			}
		}

	}

	public void PressChangeSubMode()
	{
		if(!m_isDecide){
			m_Controller.Mode = CardMainController.MODE.MAIN;
		}
	}

	/// <summary>
	/// Always reports false.
	/// </summary>
	public bool GetIsReturn(){
		return false;
	}

	public void PressOpenDeckMain()
	{
		if(m_isDecide){
			return;
		}

		m_Controller.Mode = CardMainController.MODE.DECK_MAIN;
	}

	/// <summary>
	/// Goes straight to the merge screen when the remembered base card is still owned. Otherwise it
	/// drops any stale materials and starts at base selection.
	/// </summary>
	public void PressOpenMergShow(){
		if(m_isDecide){
			return;
		}

		ulong mergTmpBaseDataId = Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId;
		List<CardData> cardStock = Singleton<UserStatus>.GetInstance().cardStock;
		if(mergTmpBaseDataId > 0&&cardStock!=null&&cardStock.Find(item => item.dataId == mergTmpBaseDataId) !=null){
			m_Controller.Mode = CardMainController.MODE.MERG_MAIN;
		}else{
			m_mergMainTop.SetSelectMaterialDataIds(null);
			m_Controller.Mode = CardMainController.MODE.MERG_BASE_TOP;
		}
		
	}

	public void PressOpenAwakeShow(){
		if(m_isDecide){
			return;
		}
		m_Controller.Mode = CardMainController.MODE.AWAKE_BASE_TOP;
	}

	public void PressOpenTableShow()
	{
		if(m_isDecide){
			return;
		}
		m_Controller.Mode = CardMainController.MODE.TABLE_SHOW;
	}

	/// <summary>
	/// Set by onRequestReturn and consumed by the next onRequestAdvanced, so it affects exactly one
	/// request.
	/// </summary>
	bool m_returnFlag = false;

	/// <summary>
	/// Runs before a request is sent. requestMode selects the case, and mode narrows what is
	/// copied: e.g. entering MERG_MAIN with mode MERG_MATERIAL_SELECT takes the card list's picks
	/// as materials. Read the snapshot values after this call.
	/// </summary>
	public void onRequestAdvanced(CardMainController.MODE requestMode , CardMainController.MODE mode){

		// Copied and cleared first, so a return marks only this one request even when no case
		// reads the flag.
		bool tmpReturnFlag = m_returnFlag;
		m_returnFlag = false;


		GuardMask.SetActive(true);

		switch( requestMode){
			case CardMainController.MODE.MAIN:{
				m_cardListCtrl.ResetSelect();
				break;
			}
			case CardMainController.MODE.DECK_CASTING_DECIDE:{
				// The deck number stored here is one-based: deck list index 2 is sent as 3.
				kDeckIndex = m_deckMainList.RequestIndex + 1;
				mCardDataIds = m_cardListCtrl.GetCardDataIdList();
				break;
			}
			case CardMainController.MODE.DECK_NAME_CHENGE:{
				kDeckIndex = m_deckMainList.RequestIndex + 1;
				mDeckName = m_deckMainList.ChangeDeckName;
				break;
			}
			case CardMainController.MODE.DECK_POSITION_DECIDE:{
				kDeckIndex = m_deckMainList.RequestIndex + 1;
				mCardDataIds = m_deckExchange.GetCardDataIdList();
				break;
			}
			case CardMainController.MODE.DECK_AUTO_SELECT:{
				kDeckIndex = m_deckMainList.RequestIndex + 1;
				kDeckAutoType = m_deckMainList.SelectDeckAutoType;
				break;
			}
			case CardMainController.MODE.DECK_MASTER:{
				kDeckIndex = m_deckMainList.RequestIndex + 1;
				break;
			}
			case CardMainController.MODE.DECK_RESET:{
				kDeckIndex = m_deckMainList.RequestIndex + 1;
				break;
			}

			case CardMainController.MODE.MERG_ANIM:{
				kCardBaseDataId = m_mergMainTop.SelectBaseDataId;
				mCardDataIds = m_mergMainTop.SelectMaterialDataIds;
				break;
			}
			case CardMainController.MODE.AWAKE_ANIM:{
				kCardBaseDataId = m_awakeMainTop.SelectBaseDataId;
				kCardMaterialDataId = m_awakeMainTop.SelectMaterialDataId;
				break;
			}


			// Moves selections into the merge panel. From AWAKE_MAIN the awake base becomes the
			// merge base and is remembered in UserStatus. From MERG_RESULT the used materials are
			// cleared. From MAIN the remembered base is restored and materials are cleared.
			case CardMainController.MODE.MERG_MAIN:{
				if(mode == CardMainController.MODE.AWAKE_MAIN){
					m_mergMainTop.SetSelectBaseDataId( m_awakeMainTop.SelectBaseDataId );
					Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId = m_awakeMainTop.SelectBaseDataId;
					m_mergMainTop.SetSelectMaterialDataIds( null );
				}
				if(mode == CardMainController.MODE.MERG_RESULT){
					m_mergMainTop.SetSelectMaterialDataIds( null );
				}
				if(mode == CardMainController.MODE.MAIN){
					m_mergMainTop.SetSelectBaseDataId( Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId );
					m_mergMainTop.SetSelectMaterialDataIds( null );
				}

				// Only a forward move applies the card list's current pick. After a return the
				// earlier base and materials are kept, so a cancelled pick is not applied.
				if(!tmpReturnFlag){
					switch( mode){
						case CardMainController.MODE.MERG_BASE_TOP:
						case CardMainController.MODE.MERG_BASE_SELECT:{
							m_mergMainTop.SetSelectBaseDataId( m_cardListCtrl.GetCardDataIdBySelect() );
							Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId = m_cardListCtrl.GetCardDataIdBySelect();
							break;
						}
						case CardMainController.MODE.MERG_MATERIAL_SELECT:{
							m_mergMainTop.SetSelectMaterialDataIds( m_cardListCtrl.GetCardDataIdList() );
							break;
						}
					}
				}
				break;
			}
			// From MERG_MAIN the merge base is carried over, and the first eligible material is
			// preselected. Example: eligible list [12, 40] selects 12. An empty or null list
			// leaves the previous material in place.
			case CardMainController.MODE.AWAKE_MAIN:{

				if(mode == CardMainController.MODE.MERG_MAIN){
					ulong baseCardDataId = m_mergMainTop.SelectBaseDataId;
					m_awakeMainTop.SetSelectBaseDataId( baseCardDataId );

					List<ulong> ids = GetAwakeMaterialCardByUserStatus(baseCardDataId);
					if(ids != null && ids.Count > 0){
						m_awakeMainTop.SetSelectMaterialDataId( ids[0] );
					}
				}
				// Leaving the result or coming from the main menu clears both awake selections, so
				// the next visit starts empty.
				if(mode == CardMainController.MODE.AWAKE_RESULT){
					m_awakeMainTop.SetSelectBaseDataId( 0 );
					m_awakeMainTop.SetSelectMaterialDataId( 0 );
				}
				if(mode == CardMainController.MODE.MAIN){
					m_awakeMainTop.SetSelectBaseDataId( 0 );
					m_awakeMainTop.SetSelectMaterialDataId( 0 );
				}

				if(!tmpReturnFlag){
					switch( mode){
						case CardMainController.MODE.AWAKE_BASE_TOP:
						case CardMainController.MODE.AWAKE_BASE_SELECT:{
							ulong baseCardDataId = m_cardListCtrl.GetCardDataIdBySelect();
							m_awakeMainTop.SetSelectBaseDataId( baseCardDataId );
							List<ulong> ids = GetAwakeMaterialCardByUserStatus(baseCardDataId);
							if(ids != null && ids.Count > 0){
								m_awakeMainTop.SetSelectMaterialDataId( ids[0] );
							}
							break;
						}
						case CardMainController.MODE.AWAKE_MATERIAL_SELECT:{
							m_awakeMainTop.SetSelectMaterialDataId( m_cardListCtrl.GetCardDataIdBySelect() );
							break;
						}
					}
				}
				break;
			}


			case CardMainController.MODE.DECK_MAIN:
			case CardMainController.MODE.DECK_CASTING_MULTIPLE:
			case CardMainController.MODE.DECK_CASTING_OTHER:
			case CardMainController.MODE.DECK_POSITION_CHENGE:{
				break;
			}
			case CardMainController.MODE.MERG_BASE_TOP:
			case CardMainController.MODE.MERG_BASE_SELECT:{
				// Clears the merge base, its remembered copy and the materials when arriving from
				// the result, from the main menu, or from the awake screen with no base chosen.
				// Other origins keep the current picks.
				if(mode == CardMainController.MODE.MERG_RESULT || 
				(mode == CardMainController.MODE.AWAKE_MAIN  && m_awakeMainTop.SelectBaseDataId == 0) ||
				mode == CardMainController.MODE.MAIN
				){
					m_mergMainTop.SetSelectBaseDataId( 0 );
					Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId = 0;
					m_mergMainTop.SetSelectMaterialDataIds( null );
				}
				break;
			}
			case CardMainController.MODE.MERG_MATERIAL_SELECT:{
				break;
			}
			case CardMainController.MODE.MERG_RESULT:{
				break;
			}

			case CardMainController.MODE.AWAKE_BASE_TOP:
			case CardMainController.MODE.AWAKE_BASE_SELECT:{
				// Entering awake base selection from the main menu or the merge screen starts with
				// no base and no material.
				if(mode == CardMainController.MODE.MAIN || mode == CardMainController.MODE.MERG_MAIN){
					m_awakeMainTop.SetSelectBaseDataId( 0 );
					m_awakeMainTop.SetSelectMaterialDataId( 0 );
				}
				break;
			}
			case CardMainController.MODE.AWAKE_MATERIAL_SELECT:{
				break;
			}
			case CardMainController.MODE.AWAKE_RESULT:{
				break;
			}


			case CardMainController.MODE.TABLE_SHOW:
			case CardMainController.MODE.BUY_MULTIPLE_SELECT:{
				break;
			}
			case CardMainController.MODE.BUY_MULTIPLE_DECIDE:{
				// Multi-sale takes every card picked in the list.
				mCardDataIds = m_cardListCtrl.GetCardDataIdList();
				break;
			}
			case CardMainController.MODE.CARD_BUY_DECIDE:{
				// A single sale always builds a one-element list from the card shown in the detail
				// view.
				mCardDataIds = new List<ulong>();
				mCardDataIds.Add( m_cardListCtrl.DetailDispCardDataId );
				break;
			}
			case CardMainController.MODE.CARD_LOCK_DECIDE:
			case CardMainController.MODE.CARD_UNLOCK_DECIDE:
			case CardMainController.MODE.SPECIAL_SHOW_ON:
			case CardMainController.MODE.SPECIAL_SHOW_OFF:{
				// These requests act on the detail-view card, so its id goes into the base-id
				// field.
				kCardBaseDataId = m_cardListCtrl.DetailDispCardDataId;
				break;
			}
		}
	}

	/// <summary>
	/// Runs after a request succeeds and updates local views and data to match. The sale cases
	/// remove mCardDataIds from stock and decks, so they rely on onRequestAdvanced having filled
	/// that list for the same request.
	/// </summary>
	public void onRequestCompleted( CardMainController.MODE mode){

		switch( mode){
			case CardMainController.MODE.MAIN:{
					break;
				}
			case CardMainController.MODE.DECK_MAIN:{
				m_deckMainList.UpdateDeckFrameAll();
				break;
			}
			case CardMainController.MODE.DECK_CASTING_DECIDE:
			case CardMainController.MODE.DECK_POSITION_DECIDE:
			case CardMainController.MODE.DECK_AUTO_SELECT:
			case CardMainController.MODE.DECK_RESET:{

				// RequestIndex is zero-based here, unlike the one-based kDeckIndex sent with the
				// request.
				m_deckMainList.UpdateDeckFrame( m_deckMainList.RequestIndex );
				break;
			}
			case CardMainController.MODE.DECK_NAME_CHENGE:{
				m_deckMainList.UpdateDeckStatus( m_deckMainList.RequestIndex );
				break;
			}
			case CardMainController.MODE.DECK_MASTER:{

				// A master change can affect every deck, so the status of each deck is refreshed.
				for(int intDeckIdx = 0; intDeckIdx < Singleton<UserStatus>.GetInstance().playerDecks.Count; intDeckIdx++){
					m_deckMainList.UpdateDeckStatus( intDeckIdx );
				}
				break;
			}


			case CardMainController.MODE.DECK_CASTING_MULTIPLE:
			case CardMainController.MODE.DECK_CASTING_OTHER:
			case CardMainController.MODE.DECK_POSITION_CHENGE:{
				break;
			}
			case CardMainController.MODE.MERG_BASE_SELECT:
			case CardMainController.MODE.MERG_MATERIAL_SELECT:
			case CardMainController.MODE.MERG_MAIN:
			case CardMainController.MODE.MERG_ANIM:
			case CardMainController.MODE.MERG_RESULT:{
				break;
			}
			case CardMainController.MODE.AWAKE_BASE_SELECT:
			case CardMainController.MODE.AWAKE_MATERIAL_SELECT:
			case CardMainController.MODE.AWAKE_MAIN:
			case CardMainController.MODE.AWAKE_ANIM:
			case CardMainController.MODE.AWAKE_RESULT:{
				break;
			}
			case CardMainController.MODE.TABLE_SHOW:
			case CardMainController.MODE.BUY_MULTIPLE_SELECT:{
				break;
			}
			case CardMainController.MODE.CARD_LOCK_DECIDE:
			case CardMainController.MODE.CARD_UNLOCK_DECIDE:{
				break;
			}
			case CardMainController.MODE.BUY_MULTIPLE_DECIDE:
			case CardMainController.MODE.CARD_BUY_DECIDE:{
				Singleton<UserStatus>.GetInstance().RemoveCards( mCardDataIds );
				Singleton<UserStatus>.GetInstance().RemoveDeckDetailCards( mCardDataIds );
				m_cardListCtrl.ResetSelect();
				break;
			}
			case CardMainController.MODE.SPECIAL_SHOW_ON:
			case CardMainController.MODE.SPECIAL_SHOW_OFF:{
				m_cardListCtrl.UpdateCardDetail();
				break;
			}
		}
	}

	/// <summary>
	/// Chooses the panel to fade out, configures the panel for the new mode, and then either hides
	/// the mask at once or runs the fade-out and fade-in. Menu title, return, header and footer
	/// settings are collected in locals and applied only inside the fade-out handler.
	/// </summary>
	public void onRequestFinished( CardMainController.MODE mode){

		Debug.Log("onRequestFinished:"+mode);

		bool showMask = false;

		GameObject activeObj = null;
		GameObject showObj = null;

		string 	menuTitleStr 	= null;
		bool	menuReturnFlg 	= false;
		bool	menuHeaderFlg 	= false;
		bool	menuFooterFlg 	= false;

		// Reset so that callbacks chosen for a previous mode cannot run during this transition.
		mCallback = null;
		m_currentMiniTutorialFinishCallBack = null;

		// Only one panel is expected to be visible. When several are active, the first in this
		// order is the one faded out.
		if( CardMainListBase.activeSelf ){
			activeObj = CardMainListBase;
		}else if( DeckMainListBase.activeSelf ){
			activeObj = DeckMainListBase;
		}else if( DeckExchangeBase.activeSelf ){
			activeObj = DeckExchangeBase;
		}else if( MergMainTopBase.activeSelf ){
			activeObj = MergMainTopBase;
		}else if( MergMainAnimBase.activeSelf ){
			activeObj = MergMainAnimBase;
		}else if( AwakeMainTopBase.activeSelf ){
			activeObj = AwakeMainTopBase;
		}else if( AwakeMainAnimBase.activeSelf ){
			activeObj = AwakeMainAnimBase;
		}else if( CardTableBase.activeSelf ){
			activeObj = CardTableBase;
		}else if( ResultBase.activeSelf ){
			activeObj = ResultBase;
		}else{
			DummyBase.SetActive(true);
			activeObj = DummyBase;
		}

		switch( mode){
			case CardMainController.MODE.WAIT:{
				break;
			}
			case CardMainController.MODE.MAIN:{
				menuTitleStr	= "キャストメニュー";
				menuHeaderFlg 	= true;
				// The main menu also hides GuardMask right away, before the transition check
				// below.
				menuFooterFlg 	= true;GuardMask.SetActive(false);
				showObj = CardMainListBase;
				break;
			}
			case CardMainController.MODE.DECK_MAIN:{
				menuTitleStr	= "チーム編成";
				menuReturnFlg 	= true;
				menuFooterFlg 	= true;
				showObj = DeckMainListBase;
				m_currentMiniTutorial = MiniTutorialCtrl.TYPE.CAST_CASTING;
				mCallback = SettingMiniTutorial;
				break;
			}
			case CardMainController.MODE.DECK_CASTING_MULTIPLE:{
				menuTitleStr	= "チーム編成";
				menuReturnFlg 	= true;
				// Zero-based here, because it indexes playerDecks in the DECK_CASTING_OTHER case
				// and is passed to DeckExchangeBase.Init.
				kDeckIndex 		= m_deckMainList.RequestIndex;

				CardListCtrl.SettingData kSetData = new CardListCtrl.SettingData();

				//全キャラ情報を取得
				List<CardData> kCardStock = Singleton<UserStatus>.GetInstance().cardStock;
				// Every card flagged isDeckDisable goes into the unselectable list once. The
				// Contains check prevents duplicates.
				for(int intIdx = 0; intIdx < kCardStock.Count; intIdx++){
					CardData kCardData = kCardStock[intIdx];
					if(kCardData.isDeckDisable == false){
						continue;
					}
					if( kSetData.mUnSelectCardIdList.Contains( kCardData.dataId ) == false ){
						kSetData.mUnSelectCardIdList.Add( kCardData.dataId );
					}
				}

				m_cardListCtrl.SettingDeckParam( 0 , 0 );
				m_cardListCtrl.Setting(CardListCtrl.MODE.DECK_MULTIPLE , kSetData);

				showObj = CardTableBase;
				break;
			}
			case CardMainController.MODE.DECK_CASTING_OTHER:{
				menuTitleStr	= "チーム編成";
				menuReturnFlg 	= true;
				kDeckIndex 		= m_deckMainList.RequestIndex;

				CardListCtrl.SettingData kSetData = new CardListCtrl.SettingData();

				//指定キャラの情報を取得
				DeckData kDeckData = Singleton<UserStatus>.GetInstance().playerDecks[kDeckIndex];
				// Pre-sized with one zero slot per deck member, so each card can be placed at its
				// one-based slot index minus 1. Example: a three-card deck with CardSelectIndex 1
				// makes the card at index 2 the base, and the list becomes [idA, 0, idC]. The
				// other members are also unselectable, so a card cannot appear twice in the deck.
				kSetData.mSelectCardIdList = new List< ulong >(new ulong[kDeckData.cardList.Count]);
				for(int intIdx = 0; intIdx < kDeckData.cardList.Count; intIdx++){
					DeckData.DeckDetail kDeckDetail = kDeckData.cardList[intIdx];
					if(kDeckDetail.index == m_deckMainList.CardSelectIndex + 1){
						kSetData.mBaseCardDataId = kDeckDetail.cardDataId;
					}else{
						if(kSetData.mUnSelectCardIdList.Contains(kDeckDetail.cardDataId) == false){
							kSetData.mUnSelectCardIdList.Add(kDeckDetail.cardDataId);
						}
						kSetData.mSelectCardIdList[kDeckDetail.index - 1] = kDeckDetail.cardDataId;
					}
				}

				//全キャラ情報を取得
				List<CardData> kCardStock = Singleton<UserStatus>.GetInstance().cardStock;
				for(int intIdx = 0; intIdx < kCardStock.Count; intIdx++){
					CardData kCardData = kCardStock[intIdx];
					if(kCardData.isDeckDisable == false){
						continue;
					}
					if( kSetData.mUnSelectCardIdList.Contains( kCardData.dataId ) == false ){
						kSetData.mUnSelectCardIdList.Add( kCardData.dataId );
					}
				}

				Rhythm.RhythmGameData.DeckParameter param = new Rhythm.RhythmGameData.DeckParameter();
				// The current deck's base performance and toughness are passed to the list, which
				// receives zero for both in the multiple-casting case.
				param.CalcDeckParameter(  Singleton<UserStatus>.GetInstance() , kDeckData , 0 , CardData.ATTRIBUTE.NO ,null);
				m_cardListCtrl.SettingDeckParam( param.BasePerformance , param.BaseToughness );
				m_cardListCtrl.Setting(CardListCtrl.MODE.DECK_SINGLE , kSetData);

				showObj = CardTableBase;
				break;
			}
			case CardMainController.MODE.DECK_POSITION_CHENGE:{
				menuTitleStr	= "配置変更";
				menuReturnFlg 	= true;
				kDeckIndex 		= m_deckMainList.RequestIndex;

				// Reset runs before Init so that the exchange panel drops the previous deck's
				// layout before loading this deck.
				m_deckExchange.Reset();
				m_deckExchange.Init(kDeckIndex);

				showObj = DeckExchangeBase;
				break;
			}
			// Decide requests show no panel. showObj stays null, so the mask is hidden and no fade
			// runs.
			case CardMainController.MODE.DECK_CASTING_DECIDE:
			case CardMainController.MODE.DECK_POSITION_DECIDE:
			case CardMainController.MODE.DECK_AUTO_SELECT:
			case CardMainController.MODE.DECK_MASTER:
			case CardMainController.MODE.DECK_RESET:{
				break;
			}
				

			case CardMainController.MODE.MERG_BASE_TOP:
			case CardMainController.MODE.MERG_BASE_SELECT:{
				menuTitleStr	= "強化レッスン";
				menuReturnFlg 	= true;

				// 除外キャラ取得
				List<CardData> cardStock = Singleton<UserStatus>.GetInstance().cardStock;

				CardListCtrl.SettingData kSetData = new CardListCtrl.SettingData();
				
				for(int intCardIdx = 0; intCardIdx < cardStock.Count; intCardIdx++){
					CardData kCardData = cardStock[intCardIdx];

					// A card cannot be a merge base if it is deck-disabled or already at max
					// parameters. Cards already chosen as materials are also excluded, so one card
					// is never both base and material.
					bool unSelect = false;
					if(kCardData.isDeckDisable){
						unSelect = true;
					}else if(kCardData.isMaxParameter){
						unSelect = true;
					}

					if(unSelect){
						if( kSetData.mUnSelectCardIdList.Contains( kCardData.dataId ) == false ){
							kSetData.mUnSelectCardIdList.Add( kCardData.dataId );
						}
					}
				}

				if(m_mergMainTop.SelectMaterialDataIds!=null)
				{
					foreach(ulong materialDataId in m_mergMainTop.SelectMaterialDataIds)
					{
						if( kSetData.mUnSelectCardIdList.Contains( materialDataId ) == false ){
							kSetData.mUnSelectCardIdList.Add( materialDataId );
						}
					}
				}

				// Preselects the current base, so reopening the list shows the earlier pick.
				if(m_mergMainTop.SelectBaseDataId != 0){
					kSetData.mSelectCardIdList.Add( m_mergMainTop.SelectBaseDataId );
				}

				m_cardListCtrl.Setting(CardListCtrl.MODE.MERG_BASE , kSetData);

				showObj = CardTableBase;
				m_currentMiniTutorial = MiniTutorialCtrl.TYPE.CAST_MERG;
				mCallback = SettingMiniTutorial;

				break;
			}
			case CardMainController.MODE.MERG_MATERIAL_SELECT:{
				menuTitleStr	= "強化レッスン";
				menuReturnFlg 	= true;

				CardListCtrl.SettingData kSetData = new CardListCtrl.SettingData();

				kSetData.mBaseCardDataId = m_mergMainTop.SelectBaseDataId;
				// The base cannot be its own material, and no card placed in any deck can be a
				// material.
				kSetData.mUnSelectCardIdList.Add(m_mergMainTop.SelectBaseDataId);

				//デッキ除外
				for(int intDeckIdx = 0; intDeckIdx < Singleton<UserStatus>.GetInstance().playerDecks.Count; intDeckIdx++){
					DeckData kDeckData = Singleton<UserStatus>.GetInstance().playerDecks[intDeckIdx];
					for(int intCardSelectIdx = 0; intCardSelectIdx < kDeckData.cardList.Count; intCardSelectIdx++){
						DeckData.DeckDetail kDetail = kDeckData.cardList[intCardSelectIdx];
						if( kSetData.mUnSelectCardIdList.Contains( kDetail.cardDataId ) == false ){
							kSetData.mUnSelectCardIdList.Add( kDetail.cardDataId );
						}
					}
				}

				ulong materialCardDataId = m_mergMainTop.GetSelectMaterialCardDataId;

				if(m_mergMainTop.SelectMaterialDataIds!=null)
				{
					foreach(ulong materialDataId in m_mergMainTop.SelectMaterialDataIds)
					{
						// The material id reported by GetSelectMaterialCardDataId is left out of
						// the preselected list, and every other chosen material is marked again.
						if(materialDataId == materialCardDataId){continue;}

						kSetData.mSelectCardIdList.Add(materialDataId);
					}
				}

				m_cardListCtrl.Setting(CardListCtrl.MODE.MERG_MATERIAL , kSetData);

				showObj = CardTableBase;
				break;
			}
			case CardMainController.MODE.MERG_MAIN:{
				menuTitleStr	= "強化レッスン";
				menuReturnFlg 	= true;
				menuFooterFlg 	= true;

				m_mergMainTop.SetThumbnail(m_mergMainTop.SelectBaseDataId , m_mergMainTop.SelectMaterialDataIds);
				showObj = MergMainTopBase;
				break;
			}
			case CardMainController.MODE.MERG_ANIM:{
				// An already maxed base is always animated as SUCCESS whatever the order reports.
				// Example: level 50 of max 50 forces SUCCESS.
				OrderData.TRAIN_RESULT anaResult = Singleton<UserStatus>.GetInstance().orderMerg.result;

				CardData before_base = Singleton<UserStatus>.GetInstance().GetCardData(kCardBaseDataId);
				CardData after_base = Singleton<UserStatus>.GetInstance().orderMerg.afterCard;
				if(before_base.levelNum >= before_base.levelMax){
					anaResult = OrderData.TRAIN_RESULT.SUCCESS;
				}
				if(before_base.isSkillEnable){
					// Plays the skill-up effect only when the first skill's level rose: before 2
					// and after 3 gives 1, which is greater than 0.
					int animSkillLevel = after_base.skill[0].level - before_base.skill [0].level;
					m_mergMainAnim.Setting(kCardBaseDataId , mCardDataIds , anaResult , animSkillLevel > 0);
				}else{
					m_mergMainAnim.Setting(kCardBaseDataId , mCardDataIds , anaResult , false);
				}

				// Tints the background below white during the animation. The result cases set it
				// back to white.
				m_menuDisp.SetBgColorTint( new Color( 0.8627451f , 0.8627451f , 0.8627451f ) );

				showObj = MergMainAnimBase;
				break;
			}
			case CardMainController.MODE.MERG_RESULT:{
				menuTitleStr =  "レッスン結果";
				ResultBase resultBase = ResultBase.GetSafeComponent<ResultBase>();

				// The base card is looked up before the stock is changed, and then the merged card
				// is added and the consumed materials are removed from stock and decks.
				CardData before_base = Singleton<UserStatus>.GetInstance().GetCardData(kCardBaseDataId);
				CardData after_base = Singleton<UserStatus>.GetInstance().orderMerg.afterCard;

				Singleton<UserStatus>.GetInstance().AddCardData( after_base );
				Singleton<UserStatus>.GetInstance().RemoveCards(mCardDataIds);
				Singleton<UserStatus>.GetInstance().RemoveDeckDetailCards(mCardDataIds);

				resultBase.Setting(global::ResultBase.MODE.MERG, before_base, after_base 
					,Singleton<UserStatus>.GetInstance().orderMerg.isStoryOpen 
					,Singleton<UserStatus>.GetInstance().orderMerg.storyMemberMstId
				);

				//レベルMAX処理
				if(before_base.levelNum!=after_base.levelNum && after_base.levelMax == after_base.levelNum){
					CardData pictorialData = Singleton<UserStatus>.GetInstance().GetCardPictorial( after_base.mstId );
					if(pictorialData!=null){
						pictorialData.levelMaxNum++;
					}
				}

				m_menuDisp.SetBgColorTint( UnityEngine.Color.white );

				showObj = ResultBase;
				break;
			}

			case CardMainController.MODE.AWAKE_BASE_TOP:
			case CardMainController.MODE.AWAKE_BASE_SELECT:{
				menuTitleStr	= "特別レッスン";
				menuReturnFlg 	= true;

				System.Collections.Hashtable inDeckCardDataIds = Singleton<UserStatus>.GetInstance().GetCardDataIdListByDeckIn();
				// Only cards that can be an awakening base with some owned material stay
				// selectable. Every other owned card is marked unselectable.
				List<ulong> awakeIds = GetAwakeBaseCardByUserStatus();

				bool existsAwakeBase = awakeIds.Count > 0;

				CardListCtrl.SettingData kSetData = new CardListCtrl.SettingData();

				List<CardData> cardDatas = Singleton<UserStatus>.GetInstance().cardStock;
				foreach(CardData cardData in cardDatas){

					if(awakeIds.Contains(cardData.dataId)){continue;}

					if( kSetData.mUnSelectCardIdList.Contains( cardData.dataId ) == false ){
						kSetData.mUnSelectCardIdList.Add( cardData.dataId );
					}
				}

				if(m_awakeMainTop.SelectBaseDataId != 0){
					kSetData.mSelectCardIdList.Add( m_awakeMainTop.SelectBaseDataId );
				}

				m_cardListCtrl.Setting(CardListCtrl.MODE.AWAKE_BASE , kSetData);

				showObj = CardTableBase;
				m_currentMiniTutorial = MiniTutorialCtrl.TYPE.CAST_AWAKE;
				// If the tutorial will show, it runs first, and when no base qualifies the awake
				// info opens after the tutorial finishes. With no tutorial the info opens directly
				// from the fade-out handler when no base qualifies.
				if(MiniTutorialCtrl.IsDispTutorial(m_currentMiniTutorial)){
					mCallback = SettingMiniTutorial;
					if(!existsAwakeBase){
						m_currentMiniTutorialFinishCallBack = SettingAwakeInfo;
					}
				}else{
					if(!existsAwakeBase){
						mCallback = SettingAwakeInfo;
					}
				}


				break;
			}
			case CardMainController.MODE.AWAKE_MATERIAL_SELECT:{
				menuTitleStr	= "特別レッスン";
				menuReturnFlg 	= true;

				CardListCtrl.SettingData kSetData = new CardListCtrl.SettingData();

				kSetData.mBaseCardDataId = m_awakeMainTop.SelectBaseDataId;

				if(m_awakeMainTop.SelectMaterialDataId != 0){
					kSetData.mSelectCardIdList.Add( m_awakeMainTop.SelectMaterialDataId );
				}

				// Only materials that pass IsAwakeEnableCard for the chosen base are selectable. A
				// base of 0 or not owned leaves the list empty, so every card becomes
				// unselectable.
				List<ulong> awakeIds = GetAwakeMaterialCardByUserStatus(kSetData.mBaseCardDataId);

				foreach(CardData cardData in Singleton<UserStatus>.GetInstance().cardStock){
					
					if(awakeIds.Contains(cardData.dataId)){continue;}
					
					if( kSetData.mUnSelectCardIdList.Contains( cardData.dataId ) == false ){
						kSetData.mUnSelectCardIdList.Add( cardData.dataId );
					}
				}

				m_cardListCtrl.Setting(CardListCtrl.MODE.AWAKE_MATERIAL , kSetData);

				showObj = CardTableBase;
				break;
			}
			case CardMainController.MODE.AWAKE_MAIN:{
				menuTitleStr	= "特別レッスン";
				menuReturnFlg 	= true;
				menuFooterFlg 	= true;

				m_awakeMainTop.SetThumbnail(m_awakeMainTop.SelectBaseDataId , m_awakeMainTop.SelectMaterialDataId);
				showObj = AwakeMainTopBase;
				break;
			}
			case CardMainController.MODE.AWAKE_ANIM:{
				CardData after_base = Singleton<UserStatus>.GetInstance().orderAwake.afterCard;
				m_awakeMainAnim.Setting(kCardBaseDataId , kCardMaterialDataId , after_base);

				m_menuDisp.SetBgColorTint( new Color( 0.8627451f , 0.8627451f , 0.8627451f ) );

				showObj = AwakeMainAnimBase;
				break;
			}
			case CardMainController.MODE.AWAKE_RESULT:{
				menuTitleStr =  "レッスン結果";
				ResultBase resultBase = ResultBase.GetSafeComponent<ResultBase>();

				CardData before_base = Singleton<UserStatus>.GetInstance().GetCardData(kCardBaseDataId);
				CardData after_base = Singleton<UserStatus>.GetInstance().orderAwake.afterCard;


				List<ulong> cardIds = new List<ulong>();
				cardIds.Add(kCardBaseDataId);
				cardIds.Add(kCardMaterialDataId);

				// Both old cards leave the stock and the awakened card is added. Decks then swap
				// the old base id for the new card before the removal takes both old ids out of
				// any deck.
				Singleton<UserStatus>.GetInstance().RemoveCards( cardIds );
				Singleton<UserStatus>.GetInstance().AddCardData( after_base );
				Singleton<UserStatus>.GetInstance().AddCardPictorial(after_base);


				//デッキにセットされているキャラ
				Singleton<UserStatus>.GetInstance().ChangeDeckDetailCard(kCardBaseDataId, after_base.dataId);

				//除去
				Singleton<UserStatus>.GetInstance().RemoveDeckDetailCards(cardIds);

				m_cardListCtrl.ResetSelect();

				resultBase.Setting(global::ResultBase.MODE.AWAKE , before_base, after_base , false , 0);

				m_menuDisp.SetBgColorTint( UnityEngine.Color.white );

				showObj = ResultBase;
				break;
			}
			case CardMainController.MODE.TABLE_SHOW:{
				menuTitleStr	= "キャスト一覧";
				menuReturnFlg 	= true;

				// The plain card list has no exclusions or preselection, so null settings are
				// passed.
				m_cardListCtrl.Setting(CardListCtrl.MODE.CARD_LIST , null);

				showObj = CardTableBase;
				m_currentMiniTutorial = MiniTutorialCtrl.TYPE.CAST_LIST;
				mCallback = SettingMiniTutorial;
				break;
			}
			case CardMainController.MODE.BUY_MULTIPLE_SELECT:{
				menuTitleStr	= "キャスト退団";
				menuReturnFlg 	= true;
				// List setup is deferred to SettingBuyMultiple inside the fade-out handler, and
				// showMask forces the transition even when the card table is already visible.
				mCallback = SettingBuyMultiple;
				showObj = CardTableBase;
				showMask = true;
				break;
			}
			case CardMainController.MODE.BUY_MULTIPLE_DECIDE:{
				break;
			}
			case CardMainController.MODE.CARD_BUY_DECIDE:{
				break;
			}
			case CardMainController.MODE.CARD_LOCK_DECIDE:{
				break;
			}
			case CardMainController.MODE.CARD_UNLOCK_DECIDE:{
				break;
			}
			case CardMainController.MODE.SPECIAL_SHOW_ON:{
				break;
			}
			case CardMainController.MODE.SPECIAL_SHOW_OFF:{
				break;
			}
		}

		if( showMask == false ){
			// When nothing is to be shown, or the target is already visible (e.g. TABLE_SHOW while
			// the table is open), the panel is configured in place without a fade.
			if(showObj == null || showObj.activeSelf ){
				GuardMask.SetActive(false);
				return;
			}
		}

		// The handler captures the locals above. It applies the menu bar, runs mCallback, hides
		// the mask and the old panel, and then fades in the new one. If the forced case makes
		// activeObj and showObj the same object, it is hidden and then reactivated by
		// SetBeginAnim.
		SetEndAnim(activeObj, delegate() {

			m_menuDisp.Init( menuReturnFlg , menuHeaderFlg ,menuFooterFlg , true );
			m_menuDisp.InitTitle( menuTitleStr != null , menuTitleStr , true ); 

			if(mCallback!=null){
				mCallback();
			}

			GuardMask.SetActive(false);

			activeObj.SetActive(false);
			SetBeginAnim(showObj);

		});
	}

	/// <summary>
	/// Uses a pending gacha sale list as the initial selection and consumes it, so it is applied
	/// only once.
	/// </summary>
	void SettingBuyMultiple(){
		CardListCtrl.SettingData kSetData = new CardListCtrl.SettingData();
		if (Singleton<UserStatus>.GetInstance ().gachaResultBuyList != null) {
			kSetData.mSelectCardIdList = Singleton<UserStatus>.GetInstance ().gachaResultBuyList;
			Singleton<UserStatus>.GetInstance ().gachaResultBuyList = null;
		}
		m_cardListCtrl.Setting(CardListCtrl.MODE.BUY_MULTIPLE , kSetData);
	}

	void SettingAwakeInfo(){
		m_cardListCtrl.DispAwakeInfo();
	}

	private void SettingMiniTutorial()
	{
		// Checks the tutorial again when the fade ends, and passes the finish callback, which may
		// be null.
		if (MiniTutorialCtrl.IsDispTutorial (m_currentMiniTutorial)) {
			miniTutorialCtrl.Setting (m_currentMiniTutorial, true, m_currentMiniTutorialFinishCallBack);
		} 
	}

	/// <summary>
	/// Only sets m_returnFlag. None of the cases below does anything else.
	/// </summary>
	public void onRequestReturn( CardMainController.MODE requestMode , CardMainController.MODE mode){

		m_returnFlag = true;

		switch( requestMode){
			case CardMainController.MODE.MAIN:{
				break;
			}
			case CardMainController.MODE.DECK_CASTING_DECIDE:
			case CardMainController.MODE.DECK_POSITION_DECIDE:
			case CardMainController.MODE.DECK_NAME_CHENGE:
			case CardMainController.MODE.DECK_AUTO_SELECT:
			case CardMainController.MODE.DECK_MASTER:
			case CardMainController.MODE.DECK_RESET:
			case CardMainController.MODE.MERG_ANIM:{
				break;
			}
			case CardMainController.MODE.AWAKE_ANIM:{
				break;
			}
			case CardMainController.MODE.MERG_MAIN:{
				break;
			}
			case CardMainController.MODE.AWAKE_MAIN:{
				break;
			}


			case CardMainController.MODE.DECK_MAIN:
			case CardMainController.MODE.DECK_CASTING_MULTIPLE:
			case CardMainController.MODE.DECK_CASTING_OTHER:
			case CardMainController.MODE.DECK_POSITION_CHENGE:{
				break;
			}
			case CardMainController.MODE.MERG_BASE_SELECT:
			case CardMainController.MODE.MERG_MATERIAL_SELECT:
			case CardMainController.MODE.MERG_RESULT:{
				break;
			}
			case CardMainController.MODE.AWAKE_BASE_SELECT:
			case CardMainController.MODE.AWAKE_MATERIAL_SELECT:
			case CardMainController.MODE.AWAKE_RESULT:{
				break;
			}
			case CardMainController.MODE.TABLE_SHOW:
			case CardMainController.MODE.BUY_MULTIPLE_SELECT:
			case CardMainController.MODE.BUY_MULTIPLE_DECIDE:{
				break;
			}
			case CardMainController.MODE.CARD_BUY_DECIDE:{
				break;
			}
			case CardMainController.MODE.CARD_LOCK_DECIDE:{
				break;
			}
			case CardMainController.MODE.CARD_UNLOCK_DECIDE:{
				break;
			}
			case CardMainController.MODE.SPECIAL_SHOW_ON:{
				break;
			}
			case CardMainController.MODE.SPECIAL_SHOW_OFF:{
				break;
			}
		}
	}

	/// <summary>
	/// Checks every ordered pair of owned cards and adds a base at most once, stopping at its first
	/// valid material. A null stock or null deck table returns an empty list.
	/// </summary>
	public static List<ulong> GetAwakeBaseCardByUserStatus()
	{
		List<ulong> baseCardDataIds = new List<ulong>();

		System.Collections.Hashtable inDeckCardDataIds = Singleton<UserStatus>.GetInstance().GetCardDataIdListByDeckIn();
		List<CardData> ownCardDataIds = Singleton<UserStatus>.GetInstance().cardStock;
		if(ownCardDataIds != null && inDeckCardDataIds != null){
			for(int cardDataIndex = 0 ; cardDataIndex < ownCardDataIds.Count ; ++cardDataIndex) {
				CardData baseCard = ownCardDataIds[cardDataIndex];
				for(int materialCardDataIndex = 0 ; materialCardDataIndex < ownCardDataIds.Count ; ++materialCardDataIndex) {
					CardData materialCard = ownCardDataIds[materialCardDataIndex];
					if(IsAwakeEnableCard(baseCard,materialCard,inDeckCardDataIds)){
						baseCardDataIds.Add(baseCard.dataId);
						break;
					}
				}
			}
		}

		return baseCardDataIds;
	}

	/// <summary>
	/// Collects every owned card that can be used as a material for the given base. When the id is
	/// not in the stock, the base is null and every check fails, so the list is empty.
	/// </summary>
	public static List<ulong> GetAwakeMaterialCardByUserStatus(ulong targetCardDataId)
	{
		List<ulong> baseCardDataIds = new List<ulong>();

		System.Collections.Hashtable inDeckCardDataIds = Singleton<UserStatus>.GetInstance().GetCardDataIdListByDeckIn();
		List<CardData> ownCardDataIds = Singleton<UserStatus>.GetInstance().cardStock;
		if(ownCardDataIds != null && inDeckCardDataIds != null){
			CardData baseCard = Singleton<UserStatus>.GetInstance().cardStock.Find(item => item.dataId == targetCardDataId);
			for(int Index = 0 ; Index < ownCardDataIds.Count ; ++Index) {
				CardData materialCard = ownCardDataIds[Index];
				if(IsAwakeEnableCard(baseCard,materialCard,inDeckCardDataIds)){
					baseCardDataIds.Add(materialCard.dataId);
				}
			}
		}

		return baseCardDataIds;
	}

	/// <summary>
	/// A pair qualifies when both cards are present and distinct, both have nonzero awakeAfterId
	/// and awakeOriginalId, the awakeOriginalId values match, the material is not in any deck and
	/// is not locked. Example: two unlocked, undecked copies sharing awakeOriginalId 7 give true.
	/// When no deck table is passed, it is fetched here.
	/// </summary>
	public static bool IsAwakeEnableCard(CardData baseCard , CardData materialCard , System.Collections.Hashtable _deckCardDataIds = null)
	{
		if(_deckCardDataIds == null){
			_deckCardDataIds = Singleton<UserStatus>.GetInstance().GetCardDataIdListByDeckIn();
		}

		List<CardData> ownCardDataIds = Singleton<UserStatus>.GetInstance().cardStock;
		if(baseCard == null || materialCard == null){return false;}
		if(baseCard.awakeAfterId == 0 || baseCard.awakeOriginalId == 0){return false;}
		if(baseCard.dataId == materialCard.dataId){return false;}
		if(materialCard.awakeAfterId == 0 || materialCard.awakeOriginalId == 0){return false;}
		if(baseCard.awakeOriginalId != materialCard.awakeOriginalId){return false;}
		// The deck table is keyed by card data id, so any card placed in a deck cannot be a
		// material.
		if( _deckCardDataIds.ContainsKey(materialCard.dataId) ){return false;}
		if(materialCard.isLock == 1){return false;}
		return true;
	}

}
