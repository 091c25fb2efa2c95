/*
 * Drives the musical selection scene. Awake finds the sub-screens in the scene (musical list,
 * friend pick, team casting, matching info, download view) and chains their finish delegates,
 * Start hides them and queues server requests, and Update walks a numbered load step until the
 * list is shown and the guard mask drops. From the list the user goes through GoToFriend and
 * GoToCasting, or for score-event musicals straight to casting and then matching info, while
 * m_returnCallBack holds the screen the back button returns to. RequestStartMusical does the last
 * waits, stores the choice in the RhythmRamData singleton and hands off to the menu. Static Nohost
 * helpers fill the singletons with placeholder data when no session key exists, and a debug region
 * runs quick plays and reward tallies.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Ralnezo;

namespace Rhythm
{
	public class SelMusicalManager : MonoBehaviour
	{
		#region QA関連
		/// <summary>
		/// Debug play modes picked from a popup. OnValueChangeSimulatePlayType maps the popup text
		/// to a member by its position in the name list, and NO (position 0) is the value that
		/// GoToCasting and GoToFriend treat as off.
		/// </summary>
		public enum SimulateType
		{
			NO		,
			SINGLE	,
			SEGMENT	,
			GROUP	,
			MODE	,
			ALL
		}
		#endregion

		/// <summary>
		/// Marker used as the starting value of m_simulateByComboRewardDialogResult, before
		/// SimulateByComboRewardDialog stores a pressed button index.
		/// </summary>
		static readonly int INVALID_DIALOG_RESULT = 99;

		#region Event関連
		/// <summary>
		/// Shape of the back-button target; SetReturn invokes whichever screen switch is stored in
		/// m_returnCallBack.
		/// </summary>
		delegate void ReturnCallBack();
		#endregion

		#region Private Variable

		private SelRhythmSoundContoroller m_selSoundController;
		private SelRhythmMusicalController m_selRhythmMusical;
		private SelRhythmFriendContoroller m_selRhythmFriend;
		private SelRhythmCastingController m_selRhythmCasting;
        private SelMatchingInfoController m_selMatchingInfo;
		private DownloadDispMain m_downloadDispMain;
		private MenuCommonDisp m_menuDisp;
		private PanelFadeAction m_fadeFilter;
		private GameObject m_tutorialPanel;
		private GameObject m_goConnect;
		private GameObject m_GuardMask;
		private Transform m_uiRootBack;

		/// <summary>
		/// Set by GoToCasting and GoToFriend to the screen one step back. It stays null on the
		/// musical list until one of them runs, and SetReturn then does nothing.
		/// </summary>
		private ReturnCallBack m_returnCallBack;
		/// <summary>
		/// -1 means the Bow tutorial dialog has not been answered yet. RequestStartMusical resets
		/// it before opening the dialog and polls until OnClickTutorialDialog writes the button
		/// index.
		/// </summary>
		private int m_dialogResultIndex = -1;
		/// <summary>
		/// Cleared again at the end of RequestStartMusical, after that method has used it to skip
		/// both mini tutorials.
		/// </summary>
		private bool m_matchingFlag; //マッチング画面遷移を行ったかどうか。行った場合は何もしない。

		#endregion

		#region Public Variable
		public SimpleDialogCtrl m_cmnDialog;
		public MiniTutorialCtrl	m_miniTutorialCtrl;
		/// <summary>
		/// Its alpha must be exactly 0 before Update leaves load step 2.
		/// </summary>
		public UIPanel m_fadePanel;
		#endregion

		#region Private Function

		/// <summary>
		/// Copy of RhythmRamData.tutorialType taken in Awake. Later changes to the singleton, such
		/// as the switch to BOW_REVIEW in RequestStartMusical, do not update this copy.
		/// </summary>
		private int m_tutorialMode;

		/// <summary>
		/// 画面が生成された直後に呼ばれる関数。
		/// </summary>
		void Awake()
		{
			// Runs before the singletons load so that, when no session key exists, the HTTP layer
			// is set up and its requests are queued before the rest of Awake uses UserStatus.
			SettingByNohost();

			Singleton<TheaterComponent>.GetInstance().Init();
			MonoSingleton<CommonWindow>.GetInstance().Load();
			Singleton<TextResourceManager>.GetInstance().Load();

			// This has to come before m_tutorialMode is copied below, so a player between those
			// two story chapters enters Bow practice on this same load.
			if(Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN008)
				&& !Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN009))
			{//メインストーリー008をクリア、009未クリアならBowリズム練習モードのチュートリアルを実行する。
				Singleton<RhythmRamData>.GetInstance().tutorialType = (int)RhythmRamData.TutorialType.BOW_PRACTICE;
			}

			m_tutorialMode = Singleton<RhythmRamData>.GetInstance().tutorialType;
			// Each sub-screen is looked up by its scene object name. If an object is renamed, Find
			// returns null and the GetComponent call throws.
			m_selRhythmMusical = GameObject.Find("SelRhythmMusical").GetComponent<SelRhythmMusicalController>();
			m_selRhythmFriend = GameObject.Find("SelRhythmFriend").GetComponent<SelRhythmFriendContoroller>();
			m_selRhythmCasting = GameObject.Find("SelRhythmCasting").GetComponent<SelRhythmCastingController>();
			m_selMatchingInfo = GameObject.Find("SelMatchingInfo").GetComponent<SelMatchingInfoController>();
			m_downloadDispMain = GameObject.Find("DownloadDisp").GetComponent<DownloadDispMain>();
			m_menuDisp = GameObject.Find("MenuCommonDisp").GetComponent<MenuCommonDisp>();
			m_fadeFilter = m_menuDisp.transform.FindChild("FadeFilter").GetComponent<PanelFadeAction>();
			m_selSoundController = GameObject.Find("SelRhythmSoundContoroller").GetComponent<SelRhythmSoundContoroller>();

			// The casting and matching info screens both finish into GoToMusicalMode, and the
			// friend screen finishes into GoToCasting. GoToCasting may later rewire the casting
			// delegate to GoToMatchingInfo for score events.
			m_selRhythmCasting.m_selectFinishDelegate = new SelRhythmCastingController.FinishDelegate(GoToMusicalMode);
			m_selRhythmFriend.m_selectFinishDelegate = new SelRhythmFriendContoroller.FinishDelegate(GoToCasting);
			m_selMatchingInfo.m_selectFinishDelegate = new SelMatchingInfoController.FinishDelegate(GoToMusicalMode);


			// The three selection screens get the same tutorial mode value that this class
			// branches on.
			m_selRhythmMusical.m_tutorialMode = m_tutorialMode;
			m_selRhythmFriend.m_tutorialMode = m_tutorialMode;
			m_selRhythmCasting.m_tutorialMode = m_tutorialMode;

			m_menuDisp.SetBgAsset("cmn_bg_musical01");
			m_menuDisp.Init(false, true, true, true);
			m_menuDisp.InitTitle(true, " ", true);
			// The menu calls back by method name, so renaming SetReturn breaks the back button.
			m_menuDisp.SetReturnDelegate(this, "SetReturn");
			m_menuDisp.SetHeaderEpDisp(false);
			m_menuDisp.SetHeaderTpDisp(true);

			m_tutorialPanel = GameObject.Find("TextureTutorial");
			m_tutorialPanel.SetActive(false);

			Transform uiRoot = GameObject.Find("UI Root (2D)").transform;

			// The connect indicator starts hidden; SetDispConnect turns it on and off every frame
			// after that.
			Transform tIndConnect = Utility.FindChild(uiRoot, "Indicator");
			m_goConnect = tIndConnect.SafeFind("IndConnect").gameObject;
			m_goConnect.SetActive(false);

			//GuardMask
			m_GuardMask = GameObject.Find("UI Root (2D)").transform.FindChild("GuardMask").gameObject;

			m_uiRootBack = GameObject.Find("UI Root Back").transform;

			/*
			 * チュートリアルのパターンで
			 * 前のボタンを消すパターンがあるのでここで設定する
			 */
			if(m_tutorialMode == (int)RhythmRamData.TutorialType.BOW)
			{
				// Repeats Init with different flags for the Bow tutorial, replacing the call made
				// above, so it must stay after the first Init.
				m_menuDisp.Init(false, false, false, true);
			}

			// Chooses the background from the musical stored as the one to play. When no master
			// record comes back, the default background stays.
			MasterData.PerformMst perform = Singleton<MasterStatus>.GetInstance().GetPerformMst(Singleton<RhythmRamData>.GetInstance().playMusicalId);
            if(perform != null)
            {
                // A musical counts as an event one when its type is EVENT, or when it is NORMAL
                // while an event with the DRAMA config is running. Every other case keeps
                // TextureBG.
                bool isMusicalEvent = false;

                if(perform.type == (int)MusicalData.Type.EVENT)
                {
                    isMusicalEvent = true;
                }
                else if(perform.type == (int)MusicalData.Type.NORMAL && EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA)
                {
                    isMusicalEvent = true;
                }

                if(isMusicalEvent)
                {//イベントミュージカルの背景に切り替える
                    m_uiRootBack.FindChild("TextureBG").gameObject.SetActive(false);
                    m_uiRootBack.FindChild("TextureBG2").gameObject.SetActive(true);
                }
            }
        }

		void Start()
		{
			// All sub-screens start hidden; load step 1 in Update shows the musical list once its
			// data is ready.
			m_selRhythmFriend.gameObject.SetActive(false);
			m_selRhythmCasting.gameObject.SetActive(false);
			m_selRhythmMusical.gameObject.SetActive(false);
			m_downloadDispMain.gameObject.SetActive(false);
            m_selMatchingInfo.gameObject.SetActive(false);

			// These requests are only queued here. Update's step 0 waits for GetIsRequesting to go
			// false before using their results.
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBannerList(true, true, true); // ②バナーリスト取得
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true); // ①プレイヤー情報取得
			MonoSingleton<RequestManager>.GetInstance().RequestCardList(false, true, true); // ③カード情報取得
            MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(false, true, true); // ④デッキ取得
			MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(false, true, true); // カード図鑑リクエスト
			MonoSingleton<RequestManager>.GetInstance().RequestItemList(true, true, true); // アイテムリストリクエスト
			// When the skip flag is set, the cached musical list is reused and neither the list
			// request nor the BGM restart happens. Step 100 clears the flag afterwards.
			if(!Singleton<RhythmRamData>.GetInstance().isMusicalListUpdateSkip)
			{
				MonoSingleton<RequestManager>.GetInstance().RequestMusicalList(true, true, true); // ミュージカルリストリクエスト
				AdxSoundManager.GetInstance().PlayBgm("bgm_home01", true);
			}
			// Runs after the requests are queued. With a session key present and no-host mode off,
			// it does nothing.
			SettingEventByNohost();

			// The guard mask blocks input until Update reaches load step 4.
			m_GuardMask.SetActive(true);
		}

		/// <summary>
		/// Load state for Update. 0 waits for requests, 100 waits for CPK checks, 1 for list setup
		/// and 2 for the opening effect. 3 decides on the combo mini tutorial, with 300 waiting for
		/// it to close. 4 drops the guard mask, and 999 idles.
		/// </summary>
		private int m_loadStep = 0;
		/// <summary>
		/// True when the combo reward mini tutorial must be shown on this load. Step 0 computes it,
		/// and steps 100 and 3 use it.
		/// </summary>
		bool m_isDispMiniTutorialByComboReward;

		void Update()
		{
			switch(m_loadStep)
			{
			case 0:
				// Both conditions are needed: the request queue must be idle and the menu's assets
				// must have arrived.
				if(!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() &&
					m_menuDisp.GetIsReceivedAssets())
				{
					m_menuDisp.InitPlayerStateDisp();

					//CPK準備
					int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
					// For each musical group and each CPK version the master data lists for the
					// current server time, only files whose download_stage is NONE get an
					// existence check. Step 100 waits until every check started here has ended.
					List<int> groupIdList = Singleton<UserStatus>.GetInstance().GetMusicalGroupIdList(MusicalData.Type.NO);
					for (int i = 0; i < groupIdList.Count; ++i)
					{
						List<MasterData.CpkVersion> cpkList = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixName(UserStatus.GroupID2CpkName(groupIdList[i]), now);
						foreach (MasterData.CpkVersion currentCpk in cpkList)
						{
							if(currentCpk.download_stage == (int)AdxFileManager.STAGE.NONE)
							{
								AdxFileManager.GetInstance().CheckExistCpkFile(currentCpk.cpk_file_name);
							}
						}
					}

                    // Example: with no main quest clear info, two NORMAL groups and the tutorial
                    // still unseen, the flag ends true. A single group, any clear info, or
                    // IsDispTutorial returning false makes it false.
                    bool tutorialFinish = Singleton<RhythmRamData>.GetInstance().hasMainQuestClearInfo;
                    m_isDispMiniTutorialByComboReward = !tutorialFinish && Singleton<UserStatus>.GetInstance().GetMusicalGroupIdList(MusicalData.Type.NORMAL).Count > 1;
                    m_isDispMiniTutorialByComboReward &= MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.MUSICAL_COMBO_REWARD);

                    m_loadStep = 100;
				}
				break;
			case 100:
				// Setup of the list waits here until every CPK existence check from step 0 has
				// finished.
				if(AdxFileManager.GetInstance().IsFinishCheckExistCpkFileAll())
				{
					m_loadStep = 1;

					// The list is rebuilt from fresh data unless the skip flag is set. The flag is
					// then cleared, so the next load of this scene requests the list again.
					m_selRhythmMusical.SetupMusicalGameData(!Singleton<RhythmRamData>.GetInstance().isMusicalListUpdateSkip);

					m_selRhythmCasting.MakeDictionary();

                    if (m_isDispMiniTutorialByComboReward)
                    {
                        // For the combo tutorial, InitDrum is called with 0 here and with 1 in
                        // step 300, once the tutorial object goes inactive.
                        m_selRhythmMusical.InitDrum(0, false);
                    }

                    Singleton<RhythmRamData>.GetInstance().isMusicalListUpdateSkip = false;
				}
				break;
			case 101:
				break;
			case 1:	//ミュージカルエフェクト前
				if(m_selRhythmMusical.isSetupFinish)
				{
					m_selRhythmMusical.gameObject.SetActive(true);
					m_loadStep++;
				}
				break;
			case 2:	//ミュージカルエフェクト後
				// The comparison with 0 is exact: the step waits until the fade panel is fully
				// clear and the list's opening effect has ended, then moves on to 3 by increment.
				if(0f == m_fadePanel.alpha && m_selRhythmMusical.isStartEffectFinish)
				{
					m_loadStep++;
				}
				break;
            case 200:   //ミニチュートリアル開始直後
                if (!m_miniTutorialCtrl.gameObject.activeSelf)
                {
                    m_loadStep = 3;
                }
                break;
            case 3:	//ミニチュートリアル開始直前
                // The step moves to 4 by default; the combo tutorial case overrides it with 300,
                // so the order of these two assignments matters.
                m_loadStep++;
                if (m_isDispMiniTutorialByComboReward)
                {
                    m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.MUSICAL_COMBO_REWARD);
                    m_loadStep = 300;
                }
                break;
            case 300:	//ミニチュートリアル終了後
                // The tutorial counts as closed once its object is inactive.
                if (!m_miniTutorialCtrl.gameObject.activeSelf)
                {
                    m_loadStep = 4;
                    m_selRhythmMusical.InitDrum(1, true);
                }
                break;
            case 4:	//セレクターフェードイン完了
				// Input is opened only here, after all loading and the optional tutorial are done.
				m_GuardMask.SetActive(false);
				m_loadStep = 999;
				break;
			case 999:
				break;
			}

			// Runs every frame whatever the step, so the indicator follows the request state.
			SetDispConnect();

            // Debug key: each press starts a new consistency check coroutine, even while an
            // earlier one is still running.
            if (Input.GetKeyDown(KeyCode.C))
            {
                StartCoroutine(SelRhythmMusicalController.CheckConsistency(this));
            }
		}

		#endregion

		#region Public Function

		/*
		 * 演出の切り替えを行う。
		 */
		public void GoToCasting()
		{
            // Any simulate mode other than NO replaces the casting screen with the simulation
            // coroutine.
            if((int)Singleton<RhythmTestData>.GetInstance().simulatePlayType != 0)
            {
                StartCoroutine(SimulateByComboReward(m_selRhythmMusical.m_decideMusicalData));
            }
            else
            {
			    // Outside the Bow tutorial, the header name plate is hidden and the menu is set up
			    // again for casting; GoToSelecotr undoes both.
			    if(m_tutorialMode != (int)RhythmRamData.TutorialType.BOW)
			    {	//チュートリアルではないとき
				    m_menuDisp.transform.FindChild("Header/NameBase").gameObject.SetActive(false);
				    m_menuDisp.Init(true, true, false, true);
			    }

                if (m_tutorialMode == (int)RhythmRamData.TutorialType.BOW_PRACTICE)
                {	//チュートリアルでBow練習モード
                    // In Bow practice, the return and jewel shop buttons are closed before the
                    // title is set.
                    m_menuDisp.CloseBtnReturn();
                    m_menuDisp.JewelShopBtnActive(false);
                }

                m_menuDisp.InitTitle(true, "チーム選択", true);

                m_selRhythmMusical.gameObject.SetActive(false); 
			    m_selRhythmFriend.gameObject.SetActive(false);
			    m_selRhythmCasting.gameObject.SetActive(true);

			    // Score-event musicals skip the friend screen: casting gets friend id 0, finishes
			    // into matching info, and the back button leads to the list. Otherwise casting
			    // uses the chosen friend, finishes into GoToMusicalMode, and the back button leads
			    // to the friend screen.
			    if(EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE
				    && m_selRhythmMusical.m_decideMusicalData.mm_type == MusicalData.Type.EVENT)
			    {
				    m_selRhythmCasting.UpdateParameter(m_selRhythmMusical.m_decideMusicalData, 0);
				    m_selRhythmCasting.m_selectFinishDelegate = new SelRhythmCastingController.FinishDelegate(GoToMatchingInfo);
				    m_returnCallBack = GoToSelecotr;
			    }
                else
                {
				    m_selRhythmCasting.UpdateParameter(m_selRhythmMusical.m_decideMusicalData, m_selRhythmFriend.currentFriendId);
				    // The delegate is set again on every call, so a rewiring done for a score
				    // event never carries over to a normal musical.
				    m_selRhythmCasting.m_selectFinishDelegate = new SelRhythmCastingController.FinishDelegate(GoToMusicalMode);
				    m_returnCallBack = GoToFriend;
			    }
            }
		}

		/*
		 * フレンドの切り替えを行う。
		 */
		public void GoToFriend()
		{
            // Quick play is checked before simulation, and both of them bypass the friend screen
            // entirely.
            if (Singleton<RhythmTestData>.GetInstance().quickPlay)
            {
                StartCoroutine(RequestQuickMusical(m_selRhythmMusical.m_decideMusicalData));
            }
            else if ((int)Singleton<RhythmTestData>.GetInstance().simulatePlayType != 0)
            {
                StartCoroutine(SimulateByComboReward(m_selRhythmMusical.m_decideMusicalData));
            }
            else
            {

                if(m_tutorialMode != (int)RhythmRamData.TutorialType.BOW)
                {	//チュートリアルではないとき
                    m_menuDisp.Init(true, false, true, true);
                }

                m_menuDisp.InitTitle(true, "友情出演選択", true);
                // From the friend screen, the back button returns to the musical list.
                m_returnCallBack = GoToSelecotr;

                m_selRhythmMusical.gameObject.SetActive(false);
                m_selRhythmFriend.gameObject.SetActive(true);
                m_selRhythmCasting.gameObject.SetActive(false);

                m_selRhythmFriend.UpdateParameter(m_selRhythmMusical.m_decideMusicalData);
            }
		}

		/*
		 * ミュージカルの選択画面に切り替える
		 */
		public void GoToSelecotr()
		{
			// Undoes GoToCasting's header changes. The menu object is also reactivated, because
			// the download path hides it.
			if(m_tutorialMode != (int)RhythmRamData.TutorialType.BOW)
			{	//チュートリアルではないとき
				m_menuDisp.transform.FindChild("Header/NameBase").gameObject.SetActive(true);
				m_menuDisp.Init(false, true, true, true);
			}
			m_menuDisp.gameObject.SetActive(true);
			m_menuDisp.InitTitle(true, " ", true);

			m_selRhythmMusical.gameObject.SetActive(true);
			m_selRhythmFriend.gameObject.SetActive(false);
			m_selRhythmCasting.gameObject.SetActive(false);
			m_downloadDispMain.gameObject.SetActive(false);

		}
		/*
		 * ミュージカルモードに切り替える(フレンドのくだりを抜いて、そのままミュージカルモードに切り替える)
		 */
		public bool GoToMusicalMode()
		{
            // The deck at the casting screen's current index decides whether the musical may
            // start. Returning false leaves all screens as they are.
            DeckData deck = Singleton<UserStatus>.GetInstance().playerDecks[m_selRhythmCasting.CurrentDeckIndex];

            if (deck.isEnableDeckByRhythm)
            {
                StartCoroutine(RequestStartMusical());
                return true;
            }
            return false;
        }

		/*
		 * 各フェードアウト終了後呼ばれるfunction
		 */
		public void OnFinishedFadeOutByDonwLoad()
		{
			// Runs once the fade filter reaches full opacity: the BGM is restarted and every other
			// screen is hidden before the download view shows.
			AdxSoundManager.GetInstance().PlayBgm("bgm_home01", true);
			m_menuDisp.gameObject.SetActive(false);
			m_selRhythmMusical.gameObject.SetActive(false);
			m_selRhythmFriend.gameObject.SetActive(false);
			m_selRhythmCasting.gameObject.SetActive(false);
			m_downloadDispMain.gameObject.SetActive(true);
		}

		/*
		 * ダウンロードの切り替えを行う。
		 */
		public void GoToDonwLoad()
		{
			// Fades the filter from 0 to 1 over 0.2 seconds; the screen swap waits for the
			// callback.
			m_fadeFilter.Begin(0.0f, 1.0f, 0.2f, new EventDelegate.Callback(OnFinishedFadeOutByDonwLoad));
		}

		public void OnFinishedFadeOutByMatchingInfo()
		{
			// Begins the fade back from 1 to 0 before the matching screen is set
			// up.
			m_fadeFilter.Begin(1.0f, 0.0f, 0.2f, new EventDelegate.Callback(OnFinishedFadeIn));
            // The swap happens while the fade back is already running, so the matching info view
            // appears as the filter clears.
            m_selRhythmMusical.gameObject.SetActive(false);
            m_selRhythmFriend.gameObject.SetActive(false);
			m_selRhythmCasting.gameObject.SetActive(false);
			m_selMatchingInfo.gameObject.SetActive(true);
			// Matching info receives the decided musical and the casting screen's current deck
			// index, read at the moment this callback runs.
			m_selMatchingInfo.UpdateParameter(m_selRhythmMusical.m_decideMusicalData, m_selRhythmCasting.CurrentDeckIndex);
		}

		/*
		 * マッチング情報画面の切り替えを行う。
		 */
		public bool GoToMatchingInfo()
		{
			DeckData deck = Singleton<UserStatus>.GetInstance().playerDecks[m_selRhythmCasting.CurrentDeckIndex];
			// Marks the matching path, so RequestStartMusical skips its mini tutorials.
			m_matchingFlag = true;

			if(deck.isEnableDeckByRhythm)
			{
				// With a usable deck, the menu is set up again, a 0.5 second fade out starts, and
				// OnFinishedFadeOutByMatchingInfo swaps the screens when it ends.
				m_menuDisp.Init(false,false,false,true);
				m_fadeFilter.Begin(0.0f, 1.0f, 0.5f, new EventDelegate.Callback(OnFinishedFadeOutByMatchingInfo));
				return true;
			}
			return false;
		}

		/*
		 * フェードイン終了後呼ばれるfunction
		 */
		public void OnFinishedFadeIn()
		{
		}

		/// <summary>
		/// ダウンロード開始時に呼ばれるコールバック
		/// </summary>
		public void StartDownload()
		{
			// Starts a download for every CPK version the master data lists for the current
			// musical's group at the server time. FinishDownload is the matching end callback.
			SelectorMusicalData musicalData = m_selRhythmMusical.currentMusicalData;
			//ダウンロード対象の曲情報取得
			int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
			List<MasterData.CpkVersion> currentCpkList = Singleton<MasterStatus>.GetInstance().
               GetCpkFileVersionListByPrefixName(UserStatus.GroupID2CpkName(musicalData.UnionData.mm_groupID), now);
			foreach (MasterData.CpkVersion currentCpk in currentCpkList)
			{
				AdxFileManager.GetInstance().StartDownLoadCpkFile(currentCpk.cpk_file_name);
			}
		}

		/// <summary>
		/// ダウンロード終了時に呼ばれるコールバック
		/// </summary>
		public void FinishDownload()
		{
			// The refresh runs as a coroutine, so its one-second wait does not hold up this
			// callback.
			StartCoroutine(RefreshScene());
		}

        private IEnumerator RefreshScene()
        {
			// Waits one second before showing the menu again that OnFinishedFadeOutByDonwLoad hid.
			yield return new WaitForSeconds(1.0f);
            m_menuDisp.SetChangeMusicSel(false);
            m_menuDisp.gameObject.SetActive(true);
        }

		/// <summary>
		/// 戻るボタンのコールバック
		/// </summary>
		public void SetReturn()
		{
			// Null until GoToCasting or GoToFriend has run; until then a back press is ignored
			// here.
			if(null != m_returnCallBack)
			{
				m_returnCallBack();
			}
		}


		private bool isEffectFinish = false;
		private void FinishEffect()
		{
			isEffectFinish = true;
		}

		IEnumerator RequestStartMusical()
		{
			// Yields one frame first, so the screen that started this coroutine gets its return
			// value before any work is done.
			yield return null;
			AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.BGM);

			//選択したフレンド情報
			PlayerData.Friend selectFriend = null;
			// Score-event musicals never pass through the friend screen, so no friend is taken.
			// Otherwise the friend is looked up by the friend screen's current id, and it stays
			// null when no actor matches.
			if(EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE
				&& m_selRhythmMusical.m_decideMusicalData.mm_type == MusicalData.Type.EVENT)
			{//スコアイベントかつ、Eventミュージカルの場合、友情出演選択していないので何もしない。
				selectFriend = null;
			}
			else
			{
				selectFriend = Singleton<UserStatus>.GetInstance().musicalFriendActorList.Find(item => item.id == m_selRhythmFriend.currentFriendId);
			}

			//ミュージカル開始直前にログインチェックをする
			MonoSingleton<RequestManager>.GetInstance().RequestLoginCheck();
			// The login check must finish before the start goes ahead; the loop polls the shared
			// request flag once per frame.
			while(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				yield return null;
			}

			//パーティクル決定演出を見てもらうための待機
			while (!m_selRhythmCasting.isFinishDecideParticle)
			{
				// Keeps yielding until the casting screen's decide particle has finished.
				yield return null;
			}

            // playMusicalId is written first, because the game data lookup below reads it back
            // from the singleton.
            Singleton<RhythmRamData>.GetInstance().playMusicalId = m_selRhythmMusical.m_decideMusicalData.mm_mstID;

            MusicalGameData playMusicalData = Singleton<UserStatus>.GetInstance().GetMusicalGameData(Singleton<RhythmRamData>.GetInstance().playMusicalId);
            // Falls back to the selector's decided data when UserStatus holds no game data for
            // this id.
            if (null==playMusicalData)
            {
                playMusicalData = m_selRhythmMusical.m_decideMusicalData;
            }

            Singleton<RhythmRamData>.GetInstance().selectDeckIndex = m_selRhythmCasting.CurrentDeckIndex;
            // When no friend was chosen, the stored friend id is 0.
            Singleton<RhythmRamData>.GetInstance().selectFriendId = ((null == selectFriend) ? 0 : selectFriend.id);

			// The matching path skips both mini tutorials. On the other path, each mini tutorial
			// that is shown blocks the start until its object goes inactive.
			if (!m_matchingFlag)
			{
                //ミニチュートリアル(ミュージカル開始時)
                if ((int)playMusicalData.mm_rank >= (int)MusicalData.Rank.NORMAL || (int)playMusicalData.mm_rank >= (int)MusicalData.Rank.HARD)
                {
                    if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING))
                    {
                        m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING);

                        while (m_miniTutorialCtrl.gameObject.activeSelf)
                        {
                            yield return null;
                        }
                    }
                }

                //ミニチュートリアル(フルバージョンミュージカル初回)
                if (playMusicalData.mm_segment == MusicalData.Segment.FULL)
                {
                    if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.MUSICAL_FULL))
                    {
                        m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.MUSICAL_FULL);

                        while (m_miniTutorialCtrl.gameObject.activeSelf)
                        {
                            yield return null;
                        }
                    }
                }
            }
            m_matchingFlag = false;

			// In the Bow tutorial a two-button dialog is shown. Index 0 switches the stored
			// tutorial type to BOW_REVIEW and index 1 keeps it; m_tutorialMode keeps its old value
			// either way.
			if(m_tutorialMode == (int)RhythmRamData.TutorialType.BOW)
			{
				m_dialogResultIndex = -1;
				var buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
				buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "練習する"));	
				buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "本番に挑む!"));
				m_cmnDialog.Open("リズム練習の復習", "ミュージカルをプレイする前に\nもう一度リズム打ちと長押しの練習をしますか？\n\n※練習はいつでも中断することが出来ます", buttonList, false, OnClickTutorialDialog);

				while(m_dialogResultIndex == -1)
				{
					yield return null;
				}

				if(m_dialogResultIndex == 0)
				{//練習する
					Singleton<RhythmRamData>.GetInstance().tutorialType = (int)RhythmRamData.TutorialType.BOW_REVIEW;
				}
			}

			//SEが残ったので再度CueSheetを解放する
			AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.BGM);

			//SE読み込みが終わるまで、止める
			m_selSoundController.m_requestFileName = string.Empty;
			// The requested file name is cleared before the wait, and the loop then holds until
			// the sound controller reports that it is polling.
			while (!m_selSoundController.isRequestPolling)
			{
				yield return null;
			}

            // The menu switches to music play only after the sound controller is ready.
            m_menuDisp.SetChangeMusicPlay(true);
        }

        private void OnClickTutorialDialog(int index)
        {
            // Stores the pressed button index, which ends the polling loop in RequestStartMusical.
            m_dialogResultIndex = index;
        }

		private void SetDispConnect()
		{
			// The indicator shows while any request is running, during load steps 0 to 2, or while
			// matching info is connecting. Step 100 is above 2, so during the CPK checks it shows
			// only for a request or for matching. SetActive is called only when the state changes.
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()
				|| m_loadStep <= 2
				|| m_selMatchingInfo.IsConnecting())
			{
				if(!m_goConnect.activeSelf)
				{
					m_goConnect.SetActive(true);
				}
			}
			else
			{
				if(m_goConnect.activeSelf)
				{
					m_goConnect.SetActive(false);
				}
			}
		}

		#region QA機能

		public void OnValueChangeAutoPlay()
		{
			// UIToggle.current is the toggle that fired the callback; its value is copied into the
			// test data singleton.
			Singleton<RhythmTestData>.GetInstance().autoPlay = UIToggle.current.value;
		}

		public void OnValueChangeQuickPlay()
		{
			Singleton<RhythmTestData>.GetInstance().quickPlay = UIToggle.current.value;
		}

		public void OnValueChangeDispInfo()
		{
			Singleton<RhythmTestData>.GetInstance().dispInfo = UIToggle.current.value;
		}

		public void OnValueChangeSimulatePlayType()
		{
			string[] typeNameList = System.Enum.GetNames(typeof(SimulateType));
			// Example: the popup value SEGMENT sits at position 2 among the enum names, so
			// SimulateType.SEGMENT is stored. The popup entries must match the member names
			// exactly.
			Singleton<RhythmTestData>.GetInstance().simulatePlayType = (SimulateType)System.Array.IndexOf(typeNameList, UIPopupList.current.value);
		}

		public void OnValueChangeSimulatePlayNum()
		{
			int[] numList = new int[]{ 10, 50, 100, 200, 500, 1000 };
			// The popup text is parsed and matched against the fixed list. For example, 100 is
			// found at index 2, so 100 is stored.
			Singleton<RhythmTestData>.GetInstance().simulatePlayNum = numList[System.Array.IndexOf(numList, int.Parse(UIPopupList.current.value))];
		}

		/// <summary>
		/// Tallies for each combo reward row. The first table counts rewards per rarity index, and
		/// the second counts them per entry of mm_allComboRewardList.
		/// </summary>
		int[,] m_simulateTemporary = null;
		int[,] m_simulateTemporary2 = null;
		/// <summary>
		/// Holds the button index written by SimulateByComboRewardDialog, starting at the invalid
		/// marker.
		/// </summary>
		int m_simulateByComboRewardDialogResult = INVALID_DIALOG_RESULT;

		/// <summary>
		/// Opens a one-button notice and loads the SelRhythm scene in the same call, without
		/// waiting for the dialog to be answered.
		/// </summary>
		IEnumerator SimulateByComboReward(MusicalGameData mgd)
		{
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "はい"));
			m_cmnDialog.Open("デバッグ", "この機能はUnity上でしか使用できません", buttonList, false, null);
			Application.LoadLevel("SelRhythm");

			yield break;
		}

		/// <summary>
		/// Rows 0 to MAX_COMBO_REWARD_NUM-1 match combo reward slots, and row MAX_COMBO_REWARD_NUM
		/// holds the mc reward. The rarity table has 4 columns, indexed by reward rarity.
		/// </summary>
		IEnumerator SimulateByComboRewardSub(MusicalGameData mgd)
		{
			m_simulateTemporary = new int[(MusicalData.MAX_COMBO_REWARD_NUM+1), 4];
			m_simulateTemporary2 = new int[(MusicalData.MAX_COMBO_REWARD_NUM+1), MusicalData.MAX_COMBO_REWARD_TYPE_NUM];

			// Locked musicals, and musicals needing more AP than the player's maximum, are skipped
			// with an error log; no file is written for them.
			if(mgd.md_playStatus == MusicalData.PlayStatus.LOCK)
			{
				Debug.LogError("解放されていないのでスキップします@" + mgd.mm_mstID);
				yield break;
			}

			if(mgd.mm_needAP > Singleton<UserStatus>.GetInstance().playerState.SpMax)
			{
				Debug.LogError("最大APでプレイできないのでスキップします@" + mgd.mm_mstID);
				yield break;
			}

			// Each run spends one play with deck 0 and friend 0. When local SP is below the AP the
			// musical needs, stamina is healed with jewels and the player's basic data is
			// reloaded. Running out of jewels ends the coroutine before the CSV is written.
			for(int i=0; i<Singleton<RhythmTestData>.GetInstance().simulatePlayNum; i++)
			{
				if(mgd.mm_needAP > Singleton<UserStatus>.GetInstance().playerState.localSp)
				{
					if(Singleton<UserStatus>.GetInstance().playerState.jewel >= m_selRhythmMusical.m_apRecoveryJewelNum)
					{
						//スタミナ回復
						MonoSingleton<RequestManager>.GetInstance().RequestOrderHealStamina();
						while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
						{
							yield return null;
						}

						MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true);
						while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
						{
							yield return null;
						}
					}
					else
					{
						Debug.LogError("回復する夢石が無いので終了します");
						yield break;
					}
				}

				//ミュージカルスタート
				MonoSingleton<RequestManager>.GetInstance().RequestOrderSpendByMusical(mgd.mm_mstID, Singleton<UserStatus>.GetInstance().playerDecks[0].index, 0);
				// Each spend is awaited before the rewards are counted, so runs never overlap.
				while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
				{
					yield return null;
				}

				// The combo rewards of mgd are tallied by slot on each run, and the mc reward,
				// when present, goes into the last row.
				for(int rewardIndex=0; rewardIndex<mgd.mm_comboRewardList.Length; rewardIndex++)
				{
					InsertSimulateTemporary(mgd, mgd.mm_comboRewardList[rewardIndex], rewardIndex);
				}

				if(mgd.mm_mcReward != null)
				{
					InsertSimulateTemporary(mgd, mgd.mm_mcReward, MusicalData.MAX_COMBO_REWARD_NUM);
				}
			}

			// Header row: an empty cell, one column per reward debug string, an empty separator,
			// then rarity names from index 1. Rarity index 0 is counted but never printed.
			string csv = string.Empty;
			csv += ",";
			//報酬内容一覧
			for(int index1=0; index1<m_simulateTemporary2.GetLength(1); index1++)
			{
				csv += mgd.mm_allComboRewardList[index1].GetDebugString() + ",";
			}
			csv += ",";
			for(int index2=1; index2<m_simulateTemporary.GetLength(1); index2++)
			{
				csv += (MusicalData.RewardData.RARITY)index2 + ",";
			}
			csv += "\n";
			// Each row starts with its combo border: --- when the border list is shorter than the
			// slot count, and ソロ for the last row. Then come the per-reward counts, a separator
			// and the rarity counts from index 1.
			for(int index1=0; index1<m_simulateTemporary2.GetLength(0); index1++)
			{
				if(index1 < MusicalData.MAX_COMBO_REWARD_NUM)
				{
					//コンボ条件
					if(index1 < mgd.mm_comboBorderList.Length)
					{
						csv += mgd.mm_comboBorderList[index1].ToString() + ",";
					}
					else
					{
						csv += "---" + ",";
					}
				}
				else
				{
					csv += "ソロ" + ",";
				}
				//出現数
				for(int index2=0; index2<m_simulateTemporary2.GetLength(1); index2++)
				{
					csv += m_simulateTemporary2[index1, index2].ToString() + ",";
				}

				csv += ",";
				//星率
				for(int index2=1; index2<m_simulateTemporary.GetLength(1); index2++)
				{
					csv += m_simulateTemporary[index1, index2].ToString() + ",";
				}
				csv += "\n";
			}

			// The file is named after the musical master id and placed under
			// persistentDataPath/SimulateOut. File.WriteAllText needs that folder to exist
			// already.
			string out_path = Application.persistentDataPath + "/SimulateOut/" + mgd.mm_mstID.ToString() + ".csv";
			System.IO.File.WriteAllText(out_path, csv, System.Text.Encoding.UTF8);
		}

		void InsertSimulateTemporary(MusicalGameData mgd, MusicalData.RewardData reward, int rewardIndex)
		{
			// Rewards of type NONE are not counted.
			if(reward.type != AssetData.TYPE.NONE)
			{
				// Rewards are matched by equal debug strings, so two list entries with the same
				// string are both counted under the first.
				int index = System.Array.FindIndex(mgd.mm_allComboRewardList, item => item.GetDebugString() == reward.GetDebugString());

				if(index != -1)
				{
					// The rarity value is used directly as the column index, so it must be below
					// 4.
					m_simulateTemporary[(int)rewardIndex, (int)reward.rarity]++;
					m_simulateTemporary2[(int)rewardIndex, index]++;
				}
				else
				{
					Debug.LogError("不正なアイテムがあります:"+mgd.mm_mstID + ":" + reward.GetDebugString());
				}
			}
		}

		void SimulateByComboRewardDialog(int idx)
		{
			// Stores the pressed button index; INVALID_DIALOG_RESULT means no button has been
			// pressed yet.
			m_simulateByComboRewardDialogResult = idx;
		}

		/*
		 * フレンド選択画面をすっ飛ばしてミュージカルを完了させる
		 */
		IEnumerator RequestQuickMusical(MusicalGameData mgd)
		{
			//近所の人取得
			MonoSingleton<RequestManager>.GetInstance().RequestFindFriendActorList();
			// Polls until the friend actor list request finishes. The first entry of that list is
			// used next, so the list must not be empty.
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				yield return null;
			}
            //ミュージカルスタート
            PlayerData.Friend selectFriend = Singleton<UserStatus>.GetInstance().musicalFriendActorList[0];
			// Spends a play with deck 0, the first friend, and that friend's leader card.
			MonoSingleton<RequestManager>.GetInstance().RequestOrderSpendByMusical(mgd.mm_mstID, 
                                                                                  Singleton<UserStatus>.GetInstance().playerDecks[0].index, 
                                                                                  selectFriend.id,
                                                                                  selectFriend.leaderCardData.mstId);
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				yield return null;
			}
			// After the spend, the game data is read again by the decided musical's id; its
			// md_playingLogId is what the finish request sends.
			mgd = Singleton<UserStatus>.GetInstance().GetMusicalGameData(m_selRhythmMusical.m_decideMusicalData.mm_mstID);

            //ミュージカルリザルト送信
            MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishByMusical(mgd.mm_mstID, 
                                                                                    mgd.md_playingLogId, 
                                                                                    mgd.mm_rankBorderList[1], 
                                                                                    1, 1, 
                                                                                    new List<int> { 0, 1, 1, 1, 1, 1 }, 
                                                                                    0, MusicalData.ComboStatus.NO_ACHIEVED, 
                                                                                    false, 0);
			// The finish request sends the second entry of the rank border list, fixed counts and
			// the NO_ACHIEVED combo status, and the loop waits for its reply.
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				yield return null;
			}

			//リザルト送信後の全実行処理を通しておこなう
			yield return StartCoroutine(RhythmController.UploadResultByFinishAfter(mgd));

			// Runs after the whole post-result flow has finished. The scene is then reloaded with
			// the skip flag cleared, so the list is requested fresh.
			Singleton<RhythmRamData>.GetInstance().playMusicalId = mgd.mm_mstID;
			Singleton<RhythmRamData>.GetInstance().isMusicalListUpdateSkip = false;

			Application.LoadLevel("SelRhythm");
		}
		#endregion

        #region テスト用処理

        /// <summary>
        /// Acts only when there is no session key or no-host mode is already on. It sets up HTTP,
        /// creates a session key and turns no-host mode on. Because of that flag, later checks such
        /// as the one in SettingEventByNohost take the same branch even though the key now exists.
        /// </summary>
        public static void SettingByNohost()
		{
			//セッションキー関連
			if(Singleton<UserStatus>.GetInstance().sKey == null ||
				MonoSingleton<RequestManager>.GetInstance().isNoHost)
			{
				Dorbetor.Http.Init (new Dorbetor.HttpConnector.Creater(Dorbetor.UniWebConnector.Factory));
				Singleton<UserStatus>.GetInstance().sKey = new Ralnezo.CmnAccount.SessionKey();
				MonoSingleton<RequestManager>.GetInstance().isNoHost = true;

                // These are queued here; Update's step 0 waits for them just as it does for the
                // requests from Start.
                MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestCardList(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestMusicalList(true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestFindFriendActorList(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false, true, false);

                // ユーザデータシステムダミーデータセット
                var userDataSys = new MasterData.UserDataSystem();
                // A placeholder user data system record is marked active and stored in the master
                // status.
                userDataSys.active_flg = true;
                userDataSys.tension_limit = 100;
                userDataSys.start_date = "2000-01-01 00:00:00";
                userDataSys.end_date = "2036-01-01 00:00:00";
                Singleton<MasterStatus>.GetInstance().SetUserDataSystem(userDataSys);

                Singleton<UserStatus>.GetInstance().playerBasic.tutorialMiniFlag = -1;
			}
		}

		/// <summary>
		/// Uses the same guard as SettingByNohost. It fills the player state event fields, then
		/// registers one placeholder record for each event master type and one asset record.
		/// </summary>
		public static void SettingEventByNohost()
		{
			if(Singleton<UserStatus>.GetInstance().sKey == null ||
				MonoSingleton<RequestManager>.GetInstance().isNoHost)
			{
				//PLAYER_STATEのイベント情報だけ設定しておけばOK
				Singleton<UserStatus>.GetInstance().playerState.eventEnableFlag = true;
				Singleton<UserStatus>.GetInstance().playerState.eventMangerMstId = 21001;	//このIDで開催中のイベントが引っ張れるようになってる想定
				Singleton<UserStatus>.GetInstance().playerState.eventPoint = 1200;
				Singleton<UserStatus>.GetInstance().playerState.eventTicketNum = 9999;
					
				//Eventのエムマス初期化
				MasterData.EventManager setMaster_EventMng = new MasterData.EventManager();
				// The manager id equals the eventMangerMstId set above, which pairs the player
				// state with this record; its config type is SCORE.
				setMaster_EventMng.id = 21001;
				setMaster_EventMng.config_mst_id = 1;
				setMaster_EventMng.config_type = (int)EventDataAccessor.ConfigType.SCORE;
				setMaster_EventMng.active_flg = true;
				setMaster_EventMng.start_date = "2000-01-01 00:00:00";
				setMaster_EventMng.end_date = "2036-01-01 00:00:00";
				
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_MANAGER, setMaster_EventMng);
				
				
				//ポイント報酬Dropのドロップアイテムを設定しておく
				MasterData.EventPointRewardDrop setMaster_PR_DROP = new MasterData.EventPointRewardDrop();
				// The records from here on link to each other through id 1 values such as
				// manager_mst_id, config_mst_id and terms_mst_id.
				setMaster_PR_DROP.manager_mst_id = 1;
				setMaster_PR_DROP.reward_item_mst_id = 1;
				setMaster_PR_DROP.index = 1;
				setMaster_PR_DROP.point_range = 100;
				setMaster_PR_DROP.active_flg = true;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP, setMaster_PR_DROP);
				
				//ポイント報酬Itemのドロップアイテム設定。ここもテストのため一個だけ
				MasterData.EventPointRewardItem setMaster_PR_ITEM = new MasterData.EventPointRewardItem();
				setMaster_PR_ITEM.id = 1;
				setMaster_PR_ITEM.asset_id_1 = 1;
				setMaster_PR_ITEM.asset_num_1 = 1;
				setMaster_PR_ITEM.asset_type_1 = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM, setMaster_PR_ITEM);
				
				//ランキング報酬Rangeのマスタ
				MasterData.EventRankingRewardRange setMaster_RR_RANGE = new MasterData.EventRankingRewardRange();
				setMaster_RR_RANGE.id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE, setMaster_RR_RANGE);
				
				//ランキング報酬Itemのマスタ
				MasterData.EventRankingRewardItem setMaster_RR_ITEM = new MasterData.EventRankingRewardItem();
				setMaster_RR_ITEM.id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM, setMaster_RR_ITEM);
				
				//ランキング報酬Agreeのマスタ
				MasterData.EventRankingRewardAgree setMaster_RR_AGREE = new MasterData.EventRankingRewardAgree();
				setMaster_RR_AGREE.id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE, setMaster_RR_AGREE);
				
				//ストーリー報酬Rewardのマスタ
				MasterData.EventStoryClearReward setMaster_SR_REWARD = new MasterData.EventStoryClearReward();
				setMaster_SR_REWARD.id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD, setMaster_SR_REWARD);
				
				//ストーリー報酬開放条件Unlockのマスタ
				MasterData.EventStoryClearUnlock setMaster_SR_UNLOCK = new MasterData.EventStoryClearUnlock();
				setMaster_SR_UNLOCK.terms_mst_id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK, setMaster_SR_UNLOCK);
				
				//ストーリー報酬解禁条件Termsのマスタ
				MasterData.EventStoryClearTerms setMaster_SR_TERMS = new MasterData.EventStoryClearTerms();
				setMaster_SR_TERMS.terms_mst_id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS, setMaster_SR_TERMS);
				
				//ストーリーのマスタ
				MasterData.EventStoryContents setMaster_SR_CONTENTS = new MasterData.EventStoryContents();
				setMaster_SR_CONTENTS.id = 1;
				setMaster_SR_CONTENTS.config_mst_id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS, setMaster_SR_CONTENTS);
				
				//ブーストのマスタ
				MasterData.EventPointBoostManager setMaster_BOOST_MGR = new MasterData.EventPointBoostManager();
				setMaster_BOOST_MGR.id = 1;
				setMaster_BOOST_MGR.event_manager_mst_id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER, setMaster_BOOST_MGR);
				
				//イベントのストーリー倍率マスタ
				MasterData.EventStoryConfig setMaster_ESTORY_CONFIG = new MasterData.EventStoryConfig();
				setMaster_ESTORY_CONFIG.id = 1;
				// Rank multipliers are decimal literals that fall from 1.3 for rank S through
				// 1.25, 1.2 and 1.15 to 1.1 for rank D.
				setMaster_ESTORY_CONFIG.point_rank_s_magni = 1.3m;
				setMaster_ESTORY_CONFIG.point_rank_a_magni = 1.25m;
				setMaster_ESTORY_CONFIG.point_rank_b_magni = 1.2m;
				setMaster_ESTORY_CONFIG.point_rank_c_magni = 1.15m;
				setMaster_ESTORY_CONFIG.point_rank_d_magni = 1.1m;
				setMaster_ESTORY_CONFIG.point_special_magni = 1.1m;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG, setMaster_ESTORY_CONFIG);
				
				//イベントのバトル倍率マスタ
				MasterData.EventBattleConfig setMaster_EBATTLE_CONFIG = new MasterData.EventBattleConfig();
				setMaster_EBATTLE_CONFIG.id = 1;
				setMaster_EBATTLE_CONFIG.point_rank_s_magni = 1.3m;
				setMaster_EBATTLE_CONFIG.point_rank_a_magni = 1.25m;
				setMaster_EBATTLE_CONFIG.point_rank_b_magni = 1.2m;
				setMaster_EBATTLE_CONFIG.point_rank_c_magni = 1.15m;
				setMaster_EBATTLE_CONFIG.point_rank_d_magni = 1.1m;
				setMaster_EBATTLE_CONFIG.item_unityasset = "item_event_21001";
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG, setMaster_EBATTLE_CONFIG);
				
				//アイテムのイベントアセット
				MasterData.AssetMst setMaster_ASSET = new MasterData.AssetMst();
				// This asset record is stored through SetAssetMst rather than
				// SetEventMasterInternal.
				setMaster_ASSET.asset_id = 4001;
				setMaster_ASSET.type = 4;
				setMaster_ASSET.value = 1;
				Singleton<MasterStatus>.GetInstance().SetAssetMst(setMaster_ASSET);
			}
		}
		
		/// <summary>
		/// Replaces the musical game data list, so any entries already in it are dropped. It then
		/// builds 50 groups times 4 difficulties, which gives 200 SelectorMusicalData sets. Each
		/// set adds its per-segment game data and master records, its group record and one CPK
		/// version.
		/// </summary>
		public static void SettingMusicalByNohost()
		{
			Singleton<UserStatus>.GetInstance().musicalGameDataList = new List<MusicalGameData>();

			//モード・難易度別にグループデータを生成
			for(int groupNo = 0; groupNo < 50; ++groupNo)
			{
				for(int diff = 0; diff < 4; ++diff)
				{
					SelectorMusicalData musicalData = SelectorMusicalData.GetDummyData(groupNo, diff);

					//GameData作成
					MusicalGameData[] dummyGdList = musicalData.m_mgdBySegment;
					foreach(MusicalGameData dgd in dummyGdList)
					{
						Singleton<UserStatus>.GetInstance().musicalGameDataList.Add(dgd);
					}

					//MST作成
					MasterData.PerformMst[] dummyMstList = musicalData.m_mstBySegment;
					foreach(MasterData.PerformMst dummyMst in dummyMstList)
					{
						Singleton<MasterStatus>.GetInstance().SetPerformMst(dummyMst);
					}
					Singleton<MasterStatus>.GetInstance().SetPerformMusicalGroup(musicalData.m_mstGroup);

					//CPK情報作成
					string prefixName = string.Empty;
					RhythmSoundController.MakeCpkFileName(musicalData.UnionData.GetFileNamePrefix(), ref prefixName);
					MasterData.CpkVersion cpkVersion = new MasterData.CpkVersion();
					// Example: group 12 with difficulty 3 gives CPK id 1203, and the file name is
					// the generated prefix followed by _000.
					cpkVersion.id = groupNo * 100 + diff;
					cpkVersion.active_flg = true;
					cpkVersion.cpk_file_name = prefixName + "_000";
					cpkVersion.start_date = Utility.UnixEpoch.ToString();
					cpkVersion.end_date = "2036-01-01 00:00:00";
					Singleton<MasterStatus>.GetInstance().SetCpkFileVersion(cpkVersion);
				}
			}

			//ソロCPKテスト
			MasterData.CpkVersion cpkVersion2 = new MasterData.CpkVersion();
			// One more solo CPK record is registered after the loop, with a fixed id and file
			// name.
			cpkVersion2.id = 601;
			cpkVersion2.active_flg = true;
			cpkVersion2.cpk_file_name = "SoloVoice601_000";
			cpkVersion2.start_date = Utility.UnixEpoch.ToString();
			cpkVersion2.end_date = "2036-01-01 00:00:00";
			Singleton<MasterStatus>.GetInstance().SetCpkFileVersion(cpkVersion2);
		}

		#endregion
		#endregion
	}
}
