/*
 * Drives the card menu scene as a per-frame state machine: Awake wires the menu bar, card panel,
 * dialogs and connection indicator, and Update advances m_step through startup (NO → CONNECT →
 * WAIT → CONNECT → DISPOSE) and then whatever screen is requested. A screen change is requested by
 * writing m_requestMode, either through the Mode property or through SetReturn (the menu's back
 * action). Update then moves m_step to CONNECT, and on the next frame SetRequest sends the server
 * calls for that mode. Once RequestManager is idle and menu assets have arrived, the CONNECT step
 * maps the mode to its screen step. The optional CardMainControllerInterface is notified before,
 * during and after each transition.
 */
using UnityEngine;

public class CardMainController : Base {
	//===============================================================
	public bool DebugMode = false;

	//===============================================================
	public enum DISPOSE_MODE {
		NONE,				//なし
		MERG,				//強化
		MERG_BASE,			//進化取得
		BUY,				//売却
	};

	//===============================================================
	public enum MODE {
		NO,									//初期化未完
		CONNECT,							//初期化中
		WAIT,								//初期化完了
		DISPOSE,							//ガチャ報酬、ガチャ演出、進化取得演出　処分
		MAIN,								//メインメニュー

		DECK_MAIN,							//デッキトップ
		DECK_CASTING_MULTIPLE,				//デッキ内配置変更（交換）
		DECK_CASTING_OTHER,					//デッキ外配置変更（交換）
		DECK_CASTING_DECIDE,				//配置変更　決定
		DECK_POSITION_CHENGE,				//デッキ位置変更
		DECK_POSITION_DECIDE,				//デッキ位置変更（決定）
		DECK_NAME_CHENGE,					//デッキ名変更
		DECK_AUTO_SELECT,					//デッキ自動編成
		DECK_MASTER,						//メインデッキにする
		DECK_RESET,							//デッキ初期化

		MERG_BASE_TOP,						//強化トップ
		MERG_BASE_SELECT,					//ベース選択
		MERG_MATERIAL_SELECT,				//強化用カード素材選択
		MERG_MAIN,							//強化メイン
		MERG_ANIM,							//強化アニメーション
		MERG_RESULT,						//強化演出

		AWAKE_BASE_TOP,						//進化取得トップ
		AWAKE_BASE_SELECT,					//進化取得元選択
		AWAKE_MATERIAL_SELECT,				//進化取得先選択
		AWAKE_MAIN,							//進化取得
		AWAKE_ANIM,							//進化取得アニメーション
		AWAKE_RESULT,						//進化取得演出

		TABLE_SHOW,							//所持カード表示
		BUY_MULTIPLE_SELECT,				//複数売却
		BUY_MULTIPLE_DECIDE,				//複数売却決定

		CARD_BUY_DECIDE,					//単独売却
		CARD_LOCK_DECIDE,					//カード鍵ON
		CARD_UNLOCK_DECIDE,					//カード鍵OFF
		SPECIAL_SHOW_ON,					//スペシャル表示ON
		SPECIAL_SHOW_OFF,					//スペシャル表示OFF
		DECK_SELECT,						//デッキ選択 (CardDeckFrameが読む。設定する箇所はない)

		MAX,								//総数
	}
	/// <summary>
	/// Mode currently in effect; Update compares it with m_requestMode every frame to detect a
	/// requested change, and SetRequest reads it to decide which server calls to send.
	/// </summary>
	private MODE					m_mode;						//モード
	/// <summary>
	/// Pending mode, written by the Mode setter, SetReturn and Update itself; copied into m_mode at
	/// the end of every Update.
	/// </summary>
	private MODE					m_requestMode;				//モードリクエスト
	/// <summary>
	/// Current step of Update's state machine; CONNECT means requests are in flight, and the other
	/// values are the screen being shown.
	/// </summary>
	private MODE					m_step;						//モードステップ
	/// <summary>
	/// Last step whose entry action ran; starting at MAX makes the first Update treat NO as a new
	/// step and send the startup requests.
	/// </summary>
	private MODE					m_stepHis = MODE.MAX;		//モードステップ履歴

	//===============================================================
	private MenuCommonDisp			m_menuDisp;					//メニュー共通部分
	private CardDialogCtrl			m_dialogCtrl;				//ダイアログ操作（フルバージョン）
	private SimpleDialogCtrl		m_simpleDialogCtrl;			//ダイアログ操作（シンプルバージョン）
	private Transform				m_camera;					//カメラ
	private CardMain				m_cardMain;					//カードメイン操作クラス
	private GameObject				m_goConnect;				//インジケータ

	//===============================================================
	private CardMainControllerInterface mInterface = null;

	//===============================================================
	public MODE Mode {
		set { m_requestMode = value; }
		get { return m_requestMode; }
	}

	public MenuCommonDisp menuDisp {
		get { return m_menuDisp; }
	}

	public CardDialogCtrl dialogCtrl {
		get { return m_dialogCtrl; }
	}
	public Transform UIRootCamera {
		get { return m_camera; }
	}

	public CardMain cardMainClass {
		get { return m_cardMain; }
	}

	/// <summary>
	/// Callbacks arrive in this order per transition: onRequestAdvanced when the mode changes,
	/// onRequestCompleted once requests finish, then onRequestFinished with the resolved step;
	/// onRequestReturn comes from SetReturn.
	/// </summary>
	public void SetInterface(CardMainControllerInterface _interface) {
		mInterface = _interface;
	}
	/*********************************************************
	 * Unityフック
	 * 
	 * 
	 */

	//=====================================================================
	//	フック：起動時
	//=====================================================================
	void Awake() {
		if (DebugMode)
		{
			Boot.DebugInit(true);
		}

		// GameObject.Find only finds active objects, so CardMainPanel must be active when the
		// scene loads.
		Transform cardPanel = GameObject.Find("CardMainPanel").transform;

		//メニュー共通部分を繋ぎ込み
		m_menuDisp = cardPanel.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_menuDisp.SetBgAsset("cast_bg_common_yellow");
		// The return handler is linked by the method name string, so renaming SetReturn needs this
		// string changed too.
		m_menuDisp.SetReturnDelegate(this, "SetReturn");

		//メイン操作を繋ぎ込み
		m_cardMain = cardPanel.Find("CardMain").GetComponent<CardMain>();
		// Kept hidden until Update reaches the WAIT step, after the card and deck data have
		// loaded.
		m_cardMain.gameObject.SetActive(false);

		Transform rootUi = GameObject.Find("UI Root (2D)").transform;
		Transform indicatorTr = Utility.FindChild(rootUi, "Indicator");
		m_goConnect = indicatorTr.SafeFind("IndConnect").gameObject;
		// Hidden at start; SetDispConnect turns it on and off each frame from RequestManager's
		// state.
		m_goConnect.SetActive(false);

		m_camera = rootUi.Find("Camera").transform;

		//ダイアログを繋ぎ込み
		Transform dialog = Utility.FindChild(rootUi, "CardDialog");
		m_dialogCtrl = dialog.GetComponent<CardDialogCtrl>();
		Transform dialogPanelSimple = Utility.FindChild(rootUi, "DialogPanelSimple");
		m_simpleDialogCtrl = dialogPanelSimple.FindChild("Dialog").GetComponent<SimpleDialogCtrl>();

		//コントローラメンバーを互いに繋ぎ込み
		m_cardMain.SetMenuDisp(m_menuDisp);
		// CardMain gets the simple dialog, while the full CardDialogCtrl is only exposed through
		// the dialogCtrl property.
		m_cardMain.SetDialogCtrl(m_simpleDialogCtrl);

		//ローディングを繋ぎ込み
		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();
	}

	//=====================================================================
	//	フック：有効時
	//=====================================================================
	void OnEnable() {
	}

	//=====================================================================
	//	フック：スタート時
	//=====================================================================
	void Start() {
		// m_mode and m_requestMode still hold their default NO here, so the first SetRequest sends
		// the startup requests.
		m_step = MODE.NO;
	}

	//=====================================================================
	//	フック：アップデート（実行前）
	//=====================================================================
	void Update() {

		//ユーザーステータスが取得されるのを監視
		if (Singleton<UserStatus>.GetInstance().sKey == null)
			return;

		//ステップに変化があったのか監視
		if (m_step != m_stepHis) {
			// Entry actions run once per step change; SetRequest reads m_mode, which the previous
			// frame already set to the requested mode.
			switch (m_step) {
				case MODE.NO:															//初期化未完
					SetRequest();
					break;

				case MODE.CONNECT:														//初期化中
					SetRequest();
					break;

				case MODE.WAIT:															//初期化完了
					// The card panel and menu bar become visible only once the startup data has
					// loaded.
					m_cardMain.gameObject.SetActive(true);
					m_menuDisp.gameObject.SetActive(true);
					break;
			}
			m_stepHis = m_step;
		}

		//ステップフロー
		switch (m_step) {
			case MODE.NO:												//初期化未完
				// Waits for the startup requests from SetRequest to finish; asking for WAIT makes
				// the mode watch below switch to CONNECT, and the next frame's SetRequest then
				// sends the WAIT requests.
				if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()) {
					m_requestMode = MODE.WAIT;
					//UI切り替え
					m_menuDisp.Init(false, true, true, true);	// セットは通常通りのセットのため有効化
					m_menuDisp.InitTitle(true, "キャストメニュー");
					//ユーザのエナジーとコンティニューは非表示
					m_menuDisp.SetHeaderEpDisp(false);
					m_menuDisp.SetHeaderTpDisp(false);
					m_step = MODE.CONNECT;
				}
				break;
			case MODE.WAIT:												//初期化完了
				// Example trace: this frame sets the request to DISPOSE, and the mode watch sees
				// DISPOSE != WAIT. Next frame SetRequest has no DISPOSE case and only requests
				// player state. CONNECT then resolves to the DISPOSE step.
				m_requestMode = MODE.DISPOSE;
				m_step = MODE.CONNECT;
				break;
			case MODE.DISPOSE:											//ガチャ報酬、ガチャ演出、進化取得演出　処分
				// For NONE m_mode stays DISPOSE, so the mode watch fires onRequestAdvanced(MAIN,
				// DISPOSE). The other branches copy the request into m_mode first, so no
				// onRequestAdvanced is sent for them.
				switch (cardMainClass.calcDisposeGacha()) {
					case DISPOSE_MODE.NONE:
						m_requestMode = MODE.MAIN;
						m_step = MODE.CONNECT;
						break;
					case DISPOSE_MODE.MERG:
						m_requestMode = MODE.MERG_MAIN;
						m_mode = m_requestMode;
						m_step = MODE.CONNECT;
						break;
					case DISPOSE_MODE.MERG_BASE:
						m_requestMode = MODE.MERG_BASE_TOP;
						m_mode = m_requestMode;
						m_step = MODE.CONNECT;
						break;

					case DISPOSE_MODE.BUY:
						m_requestMode = MODE.BUY_MULTIPLE_SELECT;
						m_mode = m_requestMode;
						m_step = MODE.CONNECT;
						break;
				}
				break;

			case MODE.CONNECT:											//初期化中
				// Leaves CONNECT only when no request is running and the menu's assets have
				// arrived; until then this runs again each frame.
				if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() && m_menuDisp.GetIsReceivedAssets()) {

					// 遷移時の処理を通知
					if (mInterface != null) {
						// Receives the mode as requested, before it is mapped to a screen step.
						mInterface.onRequestCompleted(m_mode);
					}

					// Decide and one-shot modes map back to the screen they were started from, so
					// after their request the user lands on that screen again. For example,
					// DECK_NAME_CHENGE resolves to DECK_MAIN.
					switch (m_mode) {
						case MODE.WAIT:											//初期化完了
							m_step = MODE.WAIT;
							break;
						case MODE.DISPOSE:										//ガチャ報酬、ガチャ演出、進化取得演出　処分
							m_step = MODE.DISPOSE;
							break;
						case MODE.MAIN:											//メインメニュー
							m_step = MODE.MAIN;
							break;

						case MODE.DECK_MAIN:									//デッキトップ
							m_step = MODE.DECK_MAIN;
							break;
						case MODE.DECK_CASTING_MULTIPLE:						//デッキ内配置変更（交換）
							m_step = MODE.DECK_CASTING_MULTIPLE;
							break;
						case MODE.DECK_CASTING_OTHER:							//デッキ外配置変更（交換）
							m_step = MODE.DECK_CASTING_OTHER;
							break;
						case MODE.DECK_CASTING_DECIDE:							//配置変更　決定
							m_step = MODE.DECK_MAIN;
							break;
						case MODE.DECK_POSITION_CHENGE:							//デッキ位置変更
							m_step = MODE.DECK_POSITION_CHENGE;
							break;
						case MODE.DECK_POSITION_DECIDE:							//デッキ位置変更（決定）
							m_step = MODE.DECK_MAIN;
							break;
						case MODE.DECK_NAME_CHENGE:								//デッキ名変更
							m_step = MODE.DECK_MAIN;
							break;
						case MODE.DECK_AUTO_SELECT:								//デッキ自動編成
							m_step = MODE.DECK_MAIN;
							break;
						case MODE.DECK_MASTER:									//メインデッキにする
							m_step = MODE.DECK_MAIN;
							break;
						case MODE.DECK_RESET:									//デッキ初期化
							m_step = MODE.DECK_MAIN;
							break;

						case MODE.MERG_BASE_TOP:								//強化トップ
							m_step = MODE.MERG_BASE_TOP;
							break;
						case MODE.MERG_BASE_SELECT:								//ベース選択
							m_step = MODE.MERG_BASE_SELECT;
							break;
						case MODE.MERG_MATERIAL_SELECT:							//強化用カード素材選択
							m_step = MODE.MERG_MATERIAL_SELECT;
							break;
						case MODE.MERG_MAIN:									//強化メイン
							m_step = MODE.MERG_MAIN;
							break;
						case MODE.MERG_ANIM:									//強化アニメーション
							m_step = MODE.MERG_ANIM;
							break;
						case MODE.MERG_RESULT:									//強化演出
							m_step = MODE.MERG_RESULT;
							break;

						case MODE.AWAKE_BASE_TOP:								//進化取得トップ
							m_step = MODE.AWAKE_BASE_TOP;
							break;
						case MODE.AWAKE_BASE_SELECT:							//進化取得元選択
							m_step = MODE.AWAKE_BASE_SELECT;
							break;
						case MODE.AWAKE_MATERIAL_SELECT:						//進化取得先選択
							m_step = MODE.AWAKE_MATERIAL_SELECT;
							break;
						case MODE.AWAKE_MAIN:									//進化取得
							m_step = MODE.AWAKE_MAIN;
							break;
						case MODE.AWAKE_ANIM:									//進化取得アニメーション
							m_step = MODE.AWAKE_ANIM;
							break;
						case MODE.AWAKE_RESULT:									//進化取得演出
							m_step = MODE.AWAKE_RESULT;
							break;

						case MODE.TABLE_SHOW:									//所持カード表示
							m_step = MODE.TABLE_SHOW;
							break;
						case MODE.BUY_MULTIPLE_SELECT:							//複数売却
							m_step = MODE.BUY_MULTIPLE_SELECT;
							break;
						case MODE.BUY_MULTIPLE_DECIDE:							//複数売却決定
							m_step = MODE.BUY_MULTIPLE_SELECT;
							break;

						case MODE.CARD_BUY_DECIDE:								//単独売却
						case MODE.CARD_LOCK_DECIDE:								//鍵ON
						case MODE.CARD_UNLOCK_DECIDE:							//鍵OFF
						case MODE.SPECIAL_SHOW_ON:								//スペシャル表示ON
						case MODE.SPECIAL_SHOW_OFF:								//スペシャル表示OFF
							// Single-card sell, lock, unlock and special-display changes all
							// return to the owned-card table.
							m_step = MODE.TABLE_SHOW;
							break;

					}

					// 遷移後の処理を通知
					if (mInterface != null) {
						// Receives the resolved step, which can differ from the mode passed to
						// onRequestCompleted.
						mInterface.onRequestFinished(m_step);
					}

					// Writing the step back into both fields stops the mode watch from firing this
					// frame; for example DECK_CASTING_DECIDE becomes DECK_MAIN in both.
					m_requestMode = m_step;
					m_mode = m_requestMode;
				}
				break;
		}

		//モード切り替わりフラグが立っているか、監視
		if (m_mode != m_requestMode) {
			// 遷移前の処理を通知
			if (mInterface != null) {
				// Receives the new mode first and the old one second, before m_mode is
				// overwritten.
				mInterface.onRequestAdvanced(m_requestMode, m_mode);
			}
			// Any mode change goes through CONNECT, so SetRequest runs on the next frame for the
			// new mode even when that mode sends only the player-state request.
			m_step = MODE.CONNECT;
		}

		//モードステップ受け渡し
		m_mode = m_requestMode;

		//リクエスト中、画面に小さい画像をだす．
		SetDispConnect();
	}



	//=========================================================================
	// リターン操作
	//=========================================================================
	public void SetReturn() {
		// Chooses the screen to go back to from the current step; the switch only writes
		// m_requestMode, and Update performs the change on its next frame. Animation, result and
		// single-card steps leave the request unchanged.
		switch (m_step) {
			case MODE.MAIN:												//メインメニュー
				if (m_cardMain.GetIsReturn()) {
					// Leaves this scene for the Menu scene only when CardMain allows it; otherwise
					// back on the main menu does nothing.
					Application.LoadLevel("Menu");
					
				}
				break;


			case MODE.DECK_MAIN:										//デッキトップ
				m_requestMode = MODE.MAIN;
				break;
			case MODE.DECK_CASTING_MULTIPLE:							//デッキ内配置変更（交換）
			case MODE.DECK_CASTING_OTHER:								//デッキ外配置変更（交換）
			case MODE.DECK_CASTING_DECIDE:								//配置変更　決定
			case MODE.DECK_POSITION_CHENGE:								//デッキ位置変更
			case MODE.DECK_POSITION_DECIDE:								//デッキ位置変更（決定）
				m_requestMode = MODE.DECK_MAIN;
				break;
			case MODE.DECK_NAME_CHENGE:									//デッキ名変更
			case MODE.DECK_AUTO_SELECT:									//デッキ自動編成
			case MODE.DECK_MASTER:										//メインデッキにする
			case MODE.DECK_RESET:										//デッキ初期化
				m_requestMode = MODE.MAIN;
				break;

			case MODE.MERG_BASE_TOP:									//強化トップ
				m_requestMode = MODE.MAIN;
				break;
			case MODE.MERG_BASE_SELECT:									//ベース選択
				// Going back from base or material selection returns to the merge main screen, not
				// to the main menu.
				m_requestMode = MODE.MERG_MAIN;
				break;
			case MODE.MERG_MATERIAL_SELECT:								//強化用カード素材選択
				m_requestMode = MODE.MERG_MAIN;
				break;
			case MODE.MERG_MAIN:										//強化メイン
				m_requestMode = MODE.MAIN;
				break;
			case MODE.MERG_ANIM:										//強化アニメーション
			case MODE.MERG_RESULT:										//強化演出
				break;

			case MODE.AWAKE_BASE_TOP:									//進化取得トップ
				m_requestMode = MODE.MAIN;
				break;
			case MODE.AWAKE_BASE_SELECT:								//進化取得元選択
				m_requestMode = MODE.AWAKE_MAIN;
				break;
			case MODE.AWAKE_MATERIAL_SELECT:							//進化取得先選択
				m_requestMode = MODE.AWAKE_MAIN;
				break;
			case MODE.AWAKE_MAIN:										//進化取得
				m_requestMode = MODE.MAIN;
				break;
			case MODE.AWAKE_ANIM:										//進化取得アニメーション
			case MODE.AWAKE_RESULT:										//進化取得演出
				break;

			case MODE.TABLE_SHOW:										//所持カード表示
			case MODE.BUY_MULTIPLE_SELECT:								//複数売却
			case MODE.BUY_MULTIPLE_DECIDE:								//複数売却決定
				m_requestMode = MODE.MAIN;
				break;

			case MODE.CARD_BUY_DECIDE:									//単独売却
			case MODE.CARD_LOCK_DECIDE:									//鍵ON
			case MODE.CARD_UNLOCK_DECIDE:								//鍵OFF
			case MODE.SPECIAL_SHOW_ON:									//スペシャル表示ON
			case MODE.SPECIAL_SHOW_OFF:									//スペシャル表示OFF
				break;
		}
		//呼び出し元へ遷移情報を渡す
		if (mInterface != null) {
			// Called on every return, including the cases that changed nothing, with the possibly
			// unchanged request and the current step.
			mInterface.onRequestReturn(m_requestMode, m_step);
		}
	}

	/*********************************************************
	 * 通信関連
	 * 
	 * 
	 */

	//=====================================================================
	//	カーソル表示切り換え
	//=====================================================================
	void SetDispConnect() {
		// Calls SetActive only when the state differs, so the indicator's state is not reset every
		// frame.
		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()) {
			if (!m_goConnect.activeSelf) {
				m_goConnect.SetActive(true);	//アクティブにする
			}
		}
		else {
			if (m_goConnect.activeSelf) {
				m_goConnect.SetActive(false);	//非アクティブにする
			}
		}
	}

	//=====================================================================
	//	リクエスト設定
	//=====================================================================
	void SetRequest() {
		// Called only from Update when the step enters NO or CONNECT, and picks the server calls
		// from m_mode; every call ends with a player-state request, including for modes with no
		// case here such as DISPOSE and MAIN.
		switch (m_mode) {
			case MODE.NO:												//初期化未完
				// Startup requests: basic player data plus card and skill master records; Update's
				// NO step waits for these to finish.
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false);
				break;

			// Loaded once after startup: home data, owned cards, decks, the card picture book and
			// further master records that the card screens read.
			case MODE.WAIT:												//初期化完了
				//ガチャ箱情報をリクエスト
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerHome(false, true, true);
				
				//カード情報を取得
				MonoSingleton<RequestManager>.GetInstance().RequestCardList(false, true, true);

				//デッキ編成情報を取得
				MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(false, true, true);

				//カード図鑑を取得
				MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(false, true, true);

				//マスタ情報を取得
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM, false);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_GROW_TYPE, false);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_GROW_TYPE, false);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER, false);

				break;

			case MODE.MAIN:												//メインメニュー
				break;

			case MODE.DECK_MAIN:										//デッキトップ
				break;
			case MODE.DECK_CASTING_DECIDE:								//配置変更　決定
			case MODE.DECK_POSITION_DECIDE:								//デッキ位置変更（決定）
				// Swapping within a deck, swapping with outside cards and moving positions all
				// send the same order-change request, built from the deck index and card id list
				// held by CardMain.
				MonoSingleton<RequestManager>.GetInstance().RequestOrderChangeDeckCard(cardMainClass.SelectDeckIndex, cardMainClass.SelectCardDataIdList, false, true, true);
				break;
			case MODE.DECK_NAME_CHENGE:									//デッキ名変更
				MonoSingleton<RequestManager>.GetInstance().RequestOrderChangeDeckName(cardMainClass.SelectDeckIndex, cardMainClass.ChangeDeckName, false, true, true);
				break;
			case MODE.DECK_AUTO_SELECT:									//デッキ自動編成
				MonoSingleton<RequestManager>.GetInstance().RequestOrderAutoDeck(cardMainClass.SelectDeckIndex, cardMainClass.SelectDeckAutoType, false, true, true);
				break;
			case MODE.DECK_MASTER:										//メインデッキにする
				MonoSingleton<RequestManager>.GetInstance().RequestOrderSetMainDeck(cardMainClass.SelectDeckIndex, false, true, true);
				break;
			case MODE.DECK_RESET:										//デッキ初期化
				MonoSingleton<RequestManager>.GetInstance().RequestOrderResetDeck(cardMainClass.SelectDeckIndex, false, true, true);
				break;

			case MODE.MERG_ANIM:										//強化アニメーション
				// The merge is sent on entering the animation step, so CONNECT holds the animation
				// back until the server has answered.
				MonoSingleton<RequestManager>.GetInstance().RequestOrderCardMerg(cardMainClass.SelectCardBaseId, cardMainClass.SelectCardDataIdList, false, true, false);
				break;
				
			case MODE.AWAKE_ANIM:										//進化取得アニメーション
				MonoSingleton<RequestManager>.GetInstance().RequestOrderCardAwake(cardMainClass.SelectCardBaseId, cardMainClass.SelectCardMatrialId, false, true, false);
				break;

			case MODE.TABLE_SHOW:										//所持カード表示
			case MODE.BUY_MULTIPLE_SELECT:								//複数売却
				break;
			case MODE.BUY_MULTIPLE_DECIDE:								//複数売却決定
			case MODE.CARD_BUY_DECIDE:									//単独売却
				// Multiple and single sell share one request, both reading SelectCardDataIdList.
				MonoSingleton<RequestManager>.GetInstance().RequestOrderCardSell(cardMainClass.SelectCardDataIdList, false, true, false);
				break;

			case MODE.CARD_LOCK_DECIDE:									//鍵ON
			case MODE.CARD_UNLOCK_DECIDE:								//鍵OFF
				// One request serves both modes: the flag is 1 for lock and 0 for unlock.
				MonoSingleton<RequestManager>.GetInstance().RequestOrderCardChangeProtected(
					cardMainClass.SelectCardBaseId,
					m_mode == MODE.CARD_LOCK_DECIDE ? 1 : 0,
					false, true, true);
				break;

			case MODE.SPECIAL_SHOW_ON:									//スペシャル表示ON
			case MODE.SPECIAL_SHOW_OFF:									//スペシャル表示OFF
				// Same pattern as lock: the flag is 1 for special display on and 0 for off, sent
				// for the card in SelectCardBaseId.
				MonoSingleton<RequestManager>.GetInstance().RequestOrderCardChangeShowType(
					cardMainClass.SelectCardBaseId,
					m_mode == MODE.SPECIAL_SHOW_ON ? 1 : 0,
					false, true, true);
				break;

		}
		//ステータスを取得
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
	}

}
