/*
 * Runs the rhythm-game song selection screen. It fills a grid per mode, rank and song from the
 * player's song data and master tables. It shows that grid as a scrolling drum of 640-unit panels,
 * with five title bars above and five below the centre. SetupMusicalGameData must run after Awake;
 * it leaves m_step in LOAD_WAIT. Update then walks a step machine through unlock effects,
 * quest-clear dialogs and the tutorial before it settles in POLLING. Dialog callbacks and
 * coroutines hand control back by writing m_step, and jacket textures stream through a load,
 * assign and unload cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Rhythm
{
	// -------------------------------------
	// クラス
	// -------------------------------------
	public class SelRhythmMusicalController : MonoBehaviour
	{
		// ---------------------------------
		// public
		// ---------------------------------
		public int m_tutorialMode = 0;




		/// <summary>
		/// Dialogs assigned in the inspector. m_itemUseDialog handles the AP potion. m_cmnDialog
		/// serves most notices and the jewel prompts. m_cmnDialog2 is used only for the choice
		/// between jewel and potion recovery in ButtonDecideMusical.
		/// </summary>
		public ItemUseDialogCtrl m_itemUseDialog;
		public SimpleDialogCtrl m_cmnDialog;
		public SimpleDialogCtrl m_cmnDialog2;
		/// <summary>
		/// Placeholder jacket. UpdateJacketImage treats a jacket widget that still holds this exact
		/// texture reference as a slot that is waiting for its real image. That comparison decides
		/// both which jackets to request and which widgets may be overwritten once loading ends.
		/// </summary>
		public Texture m_dummyJacketImage;
		
		// 必要とする曲情報
		private static readonly int MAX_MODE = 3;
		/// <summary>
		/// Each mode holds MAX_RANK rows of MAX_DATA song slots. SetupMusicalInternal ignores slots
		/// at or beyond MAX_DATA, and the drama merge stops there as well.
		/// </summary>
		private static readonly int MAX_RANK = 4;
		public static readonly int MAX_DATA = 100;
		/// <summary>
		/// MAX_DISP_DATA jacket widgets are reused cyclically: the current jacket slot is the song
		/// index modulo min(MAX_DISP_DATA, song count). For example, song 11 of 20 uses widget 11 %
		/// 9 = 2.
		/// </summary>
		public static readonly int MAX_DISP_DATA = 9;
		/// <summary>
		/// Once a mode has at least this many songs, UpdateMusicalListByCurrentMode adds a
		/// UIWrapContent and the list becomes endless. UpdateAllBar then wraps bar indices, and
		/// ButtonUDCursor stops clamping. Below this count, both ends are hard stops.
		/// </summary>
		private static readonly int EnableWrapNum = 7;
		/// <summary>
		/// Level stars above the song's level keep white at half alpha; stars up to the level take
		/// the rank colour.
		/// </summary>
		private static readonly Color32 offStarColor = new Color32(255, 255, 255, 128);
		/// <summary>
		/// Jewel cost of a full AP recovery. SetupMusicalInternal overwrites it from the
		/// user-data-system master row when one is found; otherwise the inspector value stays. The
		/// recovery dialogs and the result message read it.
		/// </summary>
		public  int m_apRecoveryJewelNum = 5;
		// ---------------------------------
		// private
		// ---------------------------------
		// 参照
		private MenuCommonDisp m_menuDisp;
		/// <summary>
		/// m_animation plays the mode-switch animations on this screen. m_animationBack plays the
		/// matching background animation on the object named "UI Root Back".
		/// </summary>
		private Animation m_animation;
		private Animation m_animationBack;
		/// <summary>
		/// Holds every widget reference of the screen; it is built from this transform in Awake.
		/// </summary>
		private SelRhythmMusical m_guiData;

		private SelRhythmSoundContoroller m_selSoundController;
		private OpenMusicalDialogController m_openMusicalDialog;
		private MainQuestClearDialogController m_mainQuestClearDialog;
		private SelRhythmRewardController m_selRhythmReward;
		private SelRhythmRankingController m_selRhythmRanking;
		private SelRhythmTutorialContoroller m_selRhythmTutorial;

		// 曲情報
		private SelectorModeData[] m_musicalData = new SelectorModeData[MAX_MODE];
		/// <summary>
		/// Index into m_musicalData and ModeIndex2Mode: 0 normal, 1 special, 2 event. Almost every
		/// display method reads it, so it only changes during setup and in MusicalChangeModeEffect,
		/// and each time the drum, bars and options are rebuilt right after.
		/// </summary>
		private int m_currentModeIndex = 0;
		/// <summary>
		/// Set by InitDrum and consumed once in POLLING, which springs the drum by one item so the
		/// list rolls in.
		/// </summary>
		private bool m_isStartEffect = false;
		/// <summary>
		/// Becomes true when the roll-in has settled (UpdateDrumMenu) or when no roll is needed.
		/// Until then, preview sounds, the scroll sound effect and the swipe hint stay off.
		/// </summary>
		private bool m_isStartEffectFinish = false;
		/// <summary>
		/// 0 means the drum was placed one item below the target and springs back up by 640; 1
		/// means it was placed above and springs down.
		/// </summary>
		private int m_startEffectType;
		/// <summary>
		/// Banners for the event banner button. The index of the banner shown is stored in the
		/// banner object's name and parsed back in ButtonEventBanner.
		/// </summary>
		private List<PlayerData.BannerInfo> m_infoList;

		// 難易度。センターから左回りなのでコンテナ内での左右の難易度関係無し。
		private static readonly List<MusicalData.Segment> PartIndex2Segment = new List<MusicalData.Segment>(){
				MusicalData.Segment.PART_A,
				MusicalData.Segment.PART_B,
				MusicalData.Segment.PART_C,
				MusicalData.Segment.FULL,
			};
		/// <summary>
		/// Index tables. A rank index 0–3 maps to EASY through EXPERT, and a mode index maps to
		/// NORMAL, SPECIAL, EVENT. The part panel index 0–3 maps to PART_A, PART_B, PART_C, FULL in
		/// PartIndex2Segment. Array.IndexOf on these arrays turns master values back into indices.
		/// </summary>
		private static readonly MusicalData.Rank[] RankIndex2Rank = {
				MusicalData.Rank.EASY,
				MusicalData.Rank.NORMAL,
				MusicalData.Rank.HARD,
				MusicalData.Rank.EXPERT,
			};
		private static readonly MusicalData.Type[] ModeIndex2Mode = {
				MusicalData.Type.NORMAL,
				MusicalData.Type.SPECIAL,
				MusicalData.Type.EVENT,
			};
		/// <summary>
		/// Set in ButtonDecideMusical before any check runs, so it still holds the tapped part even
		/// when the play is refused by lock, time, ticket or AP.
		/// </summary>
		public MusicalGameData m_decideMusicalData = null;
		
		// その他
		private STEP m_step;
		/// <summary>
		/// Screen states driven by Update. The order is LOAD_WAIT, then MUSICAL_OPEN_CHECK and its
		/// effect states, then MAIN_QUEST_CLEAR_CHECK and its dialog states, then POLLING, with
		/// TUTORIAL_WAIT as a branch from LOAD_WAIT. CHANGE_MODE, EFFECT_WAIT and INFO_BY_STAMINA
		/// are held while a coroutine, another scene or a request is running. Any state other than
		/// POLLING shows the guard mask.
		/// </summary>
		private enum STEP
		{
			NO,
			LOAD_WAIT,
			POLLING,
			MUSICAL_OPEN_CHECK,
			MUSICAL_OPEN_EFFECT,
			MUSICAL_OPEN_EFFECT_WAIT,
			MAIN_QUEST_CLEAR_CHECK,
			MAIN_QUEST_CLEAR_EFFECT,
			MAIN_QUEST_CLEAR_EFFECT_WAIT,
			TUTORIAL_WAIT,
			CHANGE_MODE,
			EFFECT_WAIT,
			INFO_BY_STAMINA,
			MAX
		};

		/// <summary>
		/// Tutorial progress used only when m_tutorialMode is 2. EXPLAN_DIFFICULT waits for the
		/// difficulty button until the rank index reaches 2. SELECT_DIFFICULT resets the rank to 0,
		/// and SELECT_PARTS enables only the first part panel.
		/// </summary>
		private TUTORIALSTEP m_tutorialStep;
		private enum TUTORIALSTEP
		{
			NO,
			EXPLAN_DIFFICULT,
			SELECT_DIFFICULT,
			SELECT_PARTS,
			MAX
		}

		/// <summary>
		/// Static, so it keeps its value across loads of this screen. The debug injection in
		/// SetupMusicalGameData runs only when it is 0 and sets it to 1 afterwards, so the
		/// injection happens at most once per 0.
		/// </summary>
		private static int m_debugCount = 2;

		// 確認中
		public SelectorMusicalData currentMusicalData {get {return m_musicalData[m_currentModeIndex].currentData;}}

		/// <summary>
		/// Converts the current mode's rank index into a MusicalData.Rank for colours and labels.
		/// </summary>
		private MusicalData.Rank CurrentRank {get {return RankIndex2Rank[m_musicalData[m_currentModeIndex].m_currentRankIndex];}}
		
		/// <summary>
		/// True while the drum is being dragged or pressed, or while the spring's target is more
		/// than 100 units from the drum's position, which is under a sixth of a 640-unit item.
		/// Update shows GuardMaskSub while this is true.
		/// </summary>
		public bool isMovingScrollView
		{
			get 
			{ 
				if (m_guiData.m_ContainerScrollView != null)
				{
					if(m_guiData.m_ContainerScrollView.isDragging || m_guiData.m_ContainerScrollView.isPressed)
					{
						return true;
					}
				}
				if (m_guiData.m_SpringPanel != null)
				{
					return Mathf.Abs(m_guiData.m_SpringPanel.target.y - m_guiData.m_SpringPanel.transform.localPosition.y) > 100f;
				}
				return false;
			}
		}

		// ---------------------------------
		// 
		// ---------------------------------
		private void Awake()
		{
			// 
			m_guiData = new SelRhythmMusical(this.transform);
			
			//
			m_animation = this.transform.GetComponent<Animation>();
			// GameObject.Find only returns active objects, so "UI Root Back" and the other objects
			// looked up by name in Awake must be active when this component wakes.
			m_animationBack = GameObject.Find("UI Root Back").GetComponent<Animation>();
			
			// デバッグ
			var objDebug = this.transform.FindChild("DebugPanel").gameObject;
			// The debug panel mirrors the RhythmTestData settings; it is shown only when
			// isDebugDisp is set.
			objDebug.SetActive(Singleton<RhythmTestData>.GetInstance().isDebugDisp);
			objDebug.transform.FindChild("ToggleAuto").GetComponent<UIToggle>().value = Singleton<RhythmTestData>.GetInstance().autoPlay;
			objDebug.transform.FindChild("ToggleQuick").GetComponent<UIToggle>().value = Singleton<RhythmTestData>.GetInstance().quickPlay;
			objDebug.transform.FindChild("ToggleInfo").GetComponent<UIToggle>().value = Singleton<RhythmTestData>.GetInstance().dispInfo;
			
			objDebug.transform.FindChild("ContainerSimulate/PopupType").GetComponent<UIPopupList>().value = Singleton<RhythmTestData>.GetInstance().simulatePlayType.ToString();
			objDebug.transform.FindChild("ContainerSimulate/PopupNum").GetComponent<UIPopupList>().value = Singleton<RhythmTestData>.GetInstance().simulatePlayNum.ToString();
			
			
			
			// サウンド取得
			m_selSoundController = GameObject.Find("SelRhythmSoundContoroller").GetComponent<SelRhythmSoundContoroller>();
			
			// 演目開放ダイアログ取得
			m_openMusicalDialog = this.transform.FindChild("OpenMusicalDialog").GetComponent<OpenMusicalDialogController>();

			//ストーリークリアダイアログ取得
			m_mainQuestClearDialog = this.transform.parent.FindChild("MainQuestClearDialog").GetComponent<MainQuestClearDialogController>();
			
			//ボーナスパネル取得
			m_selRhythmReward = this.transform.FindChild("PanelRhythmReward").GetComponent<SelRhythmRewardController>();
			//ランキングパネル取得
			m_selRhythmRanking = m_selRhythmReward.transform.FindChild("SpriteWindow/PanelRhythmRanking").GetComponent<SelRhythmRankingController>();
			//チュートリアルパネル取得
			m_selRhythmTutorial = GameObject.Find("TutorialGui").GetComponent<SelRhythmTutorialContoroller>();

			//メニュー
			m_menuDisp = GameObject.Find("MenuCommonDisp").GetComponent<MenuCommonDisp>();
		}
		
		// ---------------------------------
		// ダイアログが閉じた時に呼ばれるFinish()
		// ---------------------------------
		public void FinishDialog()
		{
			// Called when the open-musical dialog or the main-quest-clear dialog closes. In either
			// wait state it moves the step machine on; in any other step it does nothing.
			switch(m_step)
			{
			case STEP.MUSICAL_OPEN_EFFECT_WAIT:
				// Goes back to the check so the next queued unlock, if any, is shown.
				m_step = STEP.MUSICAL_OPEN_CHECK;
				break;
			case STEP.MAIN_QUEST_CLEAR_EFFECT_WAIT:
				// CLOSE drops the whole quest-clear queue. REFRESH removes only the head and asks
				// the menu to refresh the song selection. DRAMA starts the story for the head's
				// reward item, fades to the story scene, then removes the head.
				switch(m_mainQuestClearDialog.m_finishType)
				{
				case MainQuestClearDialogController.FinishType.CLOSE:
					Singleton<RhythmRamData>.GetInstance().m_mainQuestClearInfoList = null;
					break;
				case MainQuestClearDialogController.FinishType.REFRESH:
					Singleton<RhythmRamData>.GetInstance().m_mainQuestClearInfoList.RemoveAt(0);
					m_menuDisp.SetChangeMusicSel(true);
					break;
				case MainQuestClearDialogController.FinishType.DRAMA:
					EventStoryViewController.StoryType = DramaData.STORY_TYPE.MAIN;
					EventStoryViewController.StoryID = Singleton<RhythmRamData>.GetInstance().m_mainQuestClearInfoList[0].rewardItemID;
					m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_STORY_VIEW);
					Singleton<RhythmRamData>.GetInstance().m_mainQuestClearInfoList.RemoveAt(0);
					break;
				}
				// A queue emptied by REFRESH or DRAMA is nulled here as well, so later reads see
				// no pending info.
				if (!Singleton<RhythmRamData>.GetInstance().hasMainQuestClearInfo)
				{
					Singleton<RhythmRamData>.GetInstance().m_mainQuestClearInfoList = null;
				}
				// Only CLOSE resumes the step machine here. After REFRESH or DRAMA the step stays
				// in MAIN_QUEST_CLEAR_EFFECT_WAIT while the scene changes or refreshes.
				if (m_mainQuestClearDialog.m_finishType == MainQuestClearDialogController.FinishType.CLOSE)
				{
					m_step = STEP.MAIN_QUEST_CLEAR_CHECK;
				}
				break;
			}
		}

		// ---------------------------------
		// デバッグ: 手持ちの曲とマスターの整合チェック (1フレームに1曲)
		// SetupMusicalInternalが引くマスター (演目・グループ・シリーズ・cpk) が揃っているかをログに出す
		// ---------------------------------
		public static IEnumerator CheckConsistency(SelMusicalManager _manager)
		{
			// Debug check of every owned song against the masters that SetupMusicalInternal reads:
			// perform master, musical group, series and cpk version list. It checks one song per
			// frame and logs each missing entry and a total.
			List<MusicalGameData> list = Singleton<UserStatus>.GetInstance().musicalGameDataList;
			if(list == null)
			{
				yield break;
			}
			// Iterates over a copy, because yielding between songs lets other code change the
			// player's list, and changing a List during foreach throws.
			list = new List<MusicalGameData>(list);
			int unixTime = Singleton<UserStatus>.GetInstance().playerBasic.now();
			int errorNum = 0;
			foreach(MusicalGameData mgd in list)
			{
				string head = _manager.name + ": CheckConsistency musical " + mgd.mm_mstID + " group " + mgd.mm_groupID + ": ";
				if(Singleton<MasterStatus>.GetInstance().GetPerformMst(mgd.mm_mstID) == null)
				{
					Debug.LogWarning(head + "no PerformMst");
					errorNum++;
				}
				MasterData.PerformMusicalGroup group = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup(mgd.mm_groupID);
				if(group == null)
				{
					Debug.LogWarning(head + "no PerformMusicalGroup");
					errorNum++;
				}
				else if(Singleton<MasterStatus>.GetInstance().GetSeriesMst(group.series_mst_id) == null)
				{
					Debug.LogWarning(head + "no SeriesMst " + group.series_mst_id);
					errorNum++;
				}
				// The cpk check uses the same group-to-name mapping and the same current time as
				// the download check in SetupMusicalInternal.
				string cpkName = UserStatus.GroupID2CpkName(mgd.mm_groupID);
				if(Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixName(cpkName, unixTime).Count == 0)
				{
					Debug.LogWarning(head + "no CpkVersion " + cpkName);
					errorNum++;
				}
				yield return null;
			}
			Debug.Log(_manager.name + ": CheckConsistency " + list.Count + " musicals, " + errorNum + " errors");
		}

		// ---------------------------------
		// setup楽曲indexを受け取る
		// ---------------------------------
		public bool SetupMusicalInternal(int i0, int i1, int i2, int groupId)
		{
			// 手持ちの曲情報の取得
			int unixTime = Singleton<UserStatus>.GetInstance().playerBasic.now();
			// The player's system master id together with the current time selects the
			// user-data-system row that holds the jewel cost of AP recovery.
			int sysID = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
			bool isHaveNewData = false;

			// apが回復できる枚数を取得しておきます
			MasterData.UserDataSystem userSysMst = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(unixTime, sysID);
			if (userSysMst != null)
			{
				m_apRecoveryJewelNum = userSysMst.stamina_heal_jewel_num;
			}

			// Fills slot [i0][i1, i2] from every segment the player owns for group groupId at rank
			// i1. It returns true only for modes 1 and 2 when the group has data at that rank. A
			// group with no data at the rank leaves the slot null and does not count.
			if(i2 < MAX_DATA)
			{
				List<MusicalGameData> mgd = Singleton<UserStatus>.GetInstance().GetMusicalGameDataByGrpRank(groupId, SelRhythmMusicalController.RankIndex2Rank[i1]);
				if(mgd.Count > 0)
				{
					// ダウンロードチェック
					// 楽曲情報からcpkを逆取得
					bool isDl = false;
					// The song needs a download when any cpk of this group at download stage 0 is
					// not on the device. For example, with two stage-0 files of which one is
					// present, isDl is true.
					var cpkList = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixName(UserStatus.GroupID2CpkName(groupId), unixTime);
					foreach (var x in cpkList)
					{
						if ((x.download_stage == 0) && (!AdxFileManager.GetInstance().IsExsitCpkFile(x.cpk_file_name)))
						{
							isDl = true;
							break;
						}
					}

					// The return value reports data in the special or event mode.
					// SetupMusicalGameData hides the mode button when no call returns true, so
					// normal-only players cannot switch modes.
					if ((i0 == 1) || (i0 == 2))
					{
						isHaveNewData = true;
					}

					// データ格納
					m_musicalData[i0].m_enableMusicalNum[i1]++;
					m_musicalData[i0].m_data[i1, i2] = new SelectorMusicalData(isDl);
					// Event songs are judged complete at PART_B and other modes at FULL. Only the
					// EASY entry of that segment sets the mode's NEW badge, and UpdateAllBar uses
					// the same segment rule for its NEW markers.
					var segment = ModeIndex2Mode[i0] == MusicalData.Type.EVENT ? MusicalData.Segment.PART_B : MusicalData.Segment.FULL;
					foreach (var item in mgd)
					{
						// その他の情報取得
						m_musicalData[i0].m_data[i1, i2].m_mgdBySegment[(int)item.mm_segment] = item;
						m_musicalData[i0].m_data[i1, i2].m_mstBySegment[(int)item.mm_segment] = Singleton<MasterStatus>.GetInstance().GetPerformMst(item.mm_mstID);
						// Group and series masters are read once, from the first segment seen,
						// since all segments of a slot share one group.
						if (m_musicalData[i0].m_data[i1, i2].m_mstGroup == null)
						{
							m_musicalData[i0].m_data[i1, i2].m_mstGroup = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup(item.mm_groupID);
							m_musicalData[i0].m_data[i1, i2].m_mstSeries = Singleton<MasterStatus>.GetInstance().GetSeriesMst(m_musicalData[i0].m_data[i1, i2].m_mstGroup.series_mst_id);
						}

						if ((item.mm_rank == MusicalData.Rank.EASY) && (item.mm_segment == segment))
						{
							if (item.isDispNew)
							{
								m_musicalData[i0].hasNew = true;
							}
						}
					}
				}
			}
			return isHaveNewData;
		}

		// ---------------------------------
		// setup楽曲indexを受け取る
		// ---------------------------------
		public void SetupMusicalGameData(bool isStartEffect)
		{
			// Rebuilds all three mode grids from scratch, queues every texture the screen needs,
			// picks the initial mode, rank and song, then places the drum and enters LOAD_WAIT. It
			// runs after Awake, which creates m_guiData.
			m_isStartEffect = isStartEffect;

			// 手持ちの曲情報の取得
			bool isHaveData = false;
			List<int> exclusionList = Singleton<RhythmRamData>.GetInstance().ExclusionGroupIdList;

			for (int i0 = 0; i0 < MAX_MODE; i0++)
			{
				// Every mode gets a fresh SelectorModeData even when it is skipped below, so later
				// code can index all three modes without null checks on the mode.
				List<int> groupIdList = Singleton<UserStatus>.GetInstance().GetMusicalGroupIdList(ModeIndex2Mode[i0], exclusionList);
				m_musicalData[i0] = new SelectorModeData();

				// Event mode stays empty without an active event. During a drama event both
				// special and event are left empty here and refilled by the merge below.
				if (!EventDataAccessor.Common.isEventEnable && (ModeIndex2Mode[i0] == MusicalData.Type.EVENT))
				{
					continue;
				}
				if (EventDataAccessor.Common.isEventEnable &&
				    (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA) &&
				    (ModeIndex2Mode[i0] != MusicalData.Type.NORMAL))
				{
					continue;
				}

				// データ格納。
				for (int i1 = 0; i1 < MAX_RANK; i1++)
				{
					// Groups are placed in list order at their list position, and at most MAX_DATA
					// of them are stored per rank.
					for (int i2 = 0; (i2 < groupIdList.Count) && (i2 < MAX_DATA); ++i2)
					{
						if (SetupMusicalInternal(i0, i1, i2, groupIdList[i2]))
						{
							isHaveData = true;
						}
					}
				}
			}

			// During a drama event the event groups (i0 = 2) and then the special groups (i0 = 1)
			// are appended into mode 1, each pass starting after the slots already counted for
			// that rank. For example, 3 event groups followed by 2 special groups fill slots 0–4
			// of special.
			if (EventDataAccessor.Common.isEventEnable &&
			    (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA))
			{
				for (int i0 = MAX_MODE - 1; i0 > 0; i0--)
				{
					List<int> groupIdList = Singleton<UserStatus>.GetInstance().GetMusicalGroupIdList(ModeIndex2Mode[i0], exclusionList);

					// データ格納。
					for (int i1 = 0; i1 < MAX_RANK; i1++)
					{
						// The start index is read once per rank and pass; every slot filled in the
						// inner loop raises the count for the next pass.
						int currentIndex = m_musicalData[1].m_enableMusicalNum[i1];
						for (int i2 = 0; (i2 < groupIdList.Count) && (i2 < MAX_DATA); ++i2)
						{
							int index = currentIndex + i2;
							if (index >= MAX_DATA)
							{
								break;
							}

							// The second pass runs with mode index 1, so the NEW segment is FULL
							// even for event groups. It always returns true when data exists,
							// which is how dramaMusicalExist is detected.
							if (SetupMusicalInternal(1, i1, index, groupIdList[i2]))
							{
								if ((ModeIndex2Mode[i0] == MusicalData.Type.EVENT) && (groupIdList.Count > 0))
								{
									dramaMusicalExist = true;
								}
								isHaveData = true;
							}
						}
					}
				}
			}

			// 演目データがなかったらまんちゅしないよ
			if (!isHaveData)
			{
				// Shown only when special or event data exists; see the return value of
				// SetupMusicalInternal.
				m_guiData.m_ButtonMode.SetActive(false);
			}

			// アバター会話開放に必要な情報を読み込む
			List<AvatarData> avaterDataList = Singleton<UserStatus>.GetInstance().allAvatarList;

			// テクスチャ取得をマニュアルリクエストへ
			foreach(var musicalGameData in Singleton<UserStatus>.GetInstance().musicalGameDataList)
			{
				// Reward and unlock-avatar icons go through the shared loader. Update later hands
				// that loader to the reward window, so these textures must be queued before
				// LOAD_WAIT ends.
				foreach(MusicalData.RewardData rankReward in musicalGameData.mm_rankRewardList)
				{
					m_textureLoderWrapper.RequestLoad(rankReward.GetTextureName(true));
				}
				foreach(MusicalData.RewardData allComboReward in musicalGameData.mm_allComboRewardList)
				{
					m_textureLoderWrapper.RequestLoad(allComboReward.GetTextureName(true));
				}
				if(musicalGameData.mm_playNumRewardList != null)
				{
					foreach(MusicalData.RewardData playNumReward in musicalGameData.mm_playNumRewardList)
					{
						m_textureLoderWrapper.RequestLoad(playNumReward.GetTextureName(true));
					}
				}
				{
					foreach (var info in musicalGameData.GetUnlockAvatarList())
					{
						var avatarMst = Singleton<MasterStatus>.GetInstance().GetTheatreAvatarMst(info.theaterAvatarMstID);
						if (avatarMst == null)
						{
							continue;
						}

						m_textureLoderWrapper.RequestLoad("icon_" + avatarMst.unityasset);
					}
				}
			}

			if (EventDataAccessor.Common.isEventEnable &&
			    (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE))
			{
				m_textureLoderWrapper.RequestLoad(EventDataAccessor.Score.EventTicketNoFrameIconName);
			}

			// バナーを持ってくる
			m_infoList = Singleton<UserStatus>.GetInstance().bannerList;
			// Without a session key or without a host, a single local banner with scene id 2
			// replaces the server list, so the banner widget still has something to show.
			if ((Singleton<UserStatus>.GetInstance().sKey == null) || MonoSingleton<RequestManager>.GetInstance().isNoHost)
			{
				m_infoList = new List<PlayerData.BannerInfo>();
				m_infoList.Add(new PlayerData.BannerInfo("event_00000_top", 2));
			}

			m_guiData.m_EventBanner.SetActive(false);
			// The first banner with scene id 2 is shown; its list index is written into the object
			// name for ButtonEventBanner. Tutorial mode 2 never shows the banner.
			if ((m_tutorialMode != 2) && (m_infoList != null) && (m_infoList.Count > 0))
			{
				for (int yy = 0; yy < m_infoList.Count; yy++)
				{
					var info = m_infoList[yy];
					if (info.scene_id == 2)
					{
						var bg = m_guiData.m_EventBanner.transform.SafeFind("Banner").GetSafeComponent<UITexture>();
						new TextureAssetCallBack(ref bg, info.assetName + "_fix");
						m_guiData.m_EventBanner.name = "" + yy;
						m_guiData.m_EventBanner.SetActive(true);
						break;
					}
				}
			}

			// デバッグ用に演目開放の表示とメインストーリクリアの再生をする
			if(m_debugCount == 0)
			{
				m_debugCount = 1;
				m_isStartEffect = false;
				Singleton<RhythmRamData>.GetInstance().m_mainQuestClearInfoList = MainQuestClearDialogController.GetDummy();
				Singleton<RhythmRamData>.GetInstance().openMusicalDataList.Add(m_musicalData[0].m_data[0,8].m_mgdBySegment[(int)MusicalData.Segment.PART_C]);
			}
			
			// 現在位置の初期化
			for(int i = 0; i < m_musicalData.Length; i++)
			{
				m_musicalData[i].m_currentDataIndex = 0;
			}

			// 演目を選択してきたらその演目にdataIndexを差し替え& 難易度を自動でそろえる
			MasterData.PerformMst pmst = Singleton<MasterStatus>.GetInstance().GetPerformMst(Singleton<RhythmRamData>.GetInstance().playMusicalId);
			// When a song was played before, the screen reopens on it. The mode comes from the
			// master type (an event song during a drama event maps to special), the rank from the
			// master rank, and the song index from the first slot with the same group.
			if(pmst != null)
			{
				MusicalGameData playMusicalData = Singleton<UserStatus>.GetInstance().musicalGameDataList.Find(item => item.mm_mstID == pmst.perform_publicly_mst_id);
				if (playMusicalData != null)
				{
					m_currentModeIndex = Array.IndexOf(ModeIndex2Mode, (MusicalData.Type)pmst.type);
					if ((pmst.type == 3) && EventDataAccessor.Common.isEventEnable &&
					    (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA))
					{
						m_currentModeIndex = Array.IndexOf(ModeIndex2Mode, MusicalData.Type.SPECIAL);
					}
					m_musicalData[m_currentModeIndex].m_currentRankIndex = Array.IndexOf(RankIndex2Rank, (MusicalData.Rank)pmst.rank);
					// Jacket slot = song index modulo the widget count. For example, with 12 songs
					// and 9 widgets, song 10 uses widget 1.
					int jacketNum = Math.Min(MAX_DISP_DATA, m_musicalData[m_currentModeIndex].EnableMusicalNum);
					for(int i = 0; i < MAX_DATA; i++)
					{
						SelectorMusicalData smdata = m_musicalData[m_currentModeIndex].getData(i);
						if(smdata != null && smdata.UnionData.mm_groupID == pmst.perform_publicly_musical_group_mst_id)
						{
							m_musicalData[m_currentModeIndex].m_currentDataIndex = i;
							m_currentJacketIndex = i % jacketNum;
							break;
						}
					}
				}
			}

			// Forced load of the jackets around the start position; LOAD_WAIT waits for this
			// loader as well.
			UpdateJacketImage(true);
			
			// 内容の表示
			ButtonDifficultChange();
			UpdateMusicalListByCurrentMode();
			InitDrum(m_musicalData[m_currentModeIndex].m_currentDataIndex, m_isStartEffect);
			
			// Pending quest-clear info turns off the roll-in, so the drum is settled before the
			// dialog opens.
			if (Singleton<RhythmRamData>.GetInstance().hasMainQuestClearInfo)
			{
				m_isStartEffect = false;
				m_isStartEffectFinish = true;
			}
			
			// The swipe hint appears only when the list has exactly two songs.
			if(m_isStartEffectFinish && m_musicalData[m_currentModeIndex].EnableMusicalNum == 2)
			{
				m_guiData.m_IconSwipe.gameObject.SetActive(true);
			}
			
			// The step is set before UpdateDrumMenu, which checks it to decide whether the roll-in
			// has finished.
			m_step = STEP.LOAD_WAIT;
			UpdateDrumMenu();
			UpdateAllBar();
			UpdateOption(m_currentModeIndex);
			
		}

		#region Wraps
		// 項目数によってwrapsを入り切り
		private void UpdateMusicalListByCurrentMode()
		{
			// 表示する項目を更新
			UIWrapContent ic = m_guiData.m_ActiveBgContainer.GetComponent<UIWrapContent>();
			// The old wrap component is removed first, and its clip callback and restriction are
			// reset so the panel scrolls as a bounded list again.
			if (ic != null)
			{
				m_guiData.m_ContainerScrollView.GetComponent<UIPanel>().onClipMove = null;
				m_guiData.m_ContainerScrollView.restrictWithinPanel = true;
				Destroy(ic);
			}

			// 少なければ非アクティブ
			for (int i = 0; i < m_guiData.m_ContainerBg.Length; i++)
			{
				if (i >= m_musicalData[m_currentModeIndex].EnableMusicalNum)
				{
					m_guiData.m_ContainerBg[i].gameObject.SetActive(false);
					m_guiData.m_ContainerBg[i].transform.parent = m_guiData.m_InactiveBgContainer;
				}
				else
				{
					m_guiData.m_ContainerBg[i].transform.localPosition = new Vector3(0, (i * -640), 0);
					m_guiData.m_ContainerBg[i].gameObject.SetActive(true);
					m_guiData.m_ContainerBg[i].transform.parent = m_guiData.m_ActiveBgContainer;
				}
			}

			// With seven or more songs a fresh UIWrapContent with 640-unit items recycles the
			// backgrounds, so the list scrolls endlessly.
			if (m_musicalData[m_currentModeIndex].EnableMusicalNum >= EnableWrapNum)
			{
				// 大量
				UIWrapContent irc = m_guiData.m_ActiveBgContainer.gameObject.AddComponent<UIWrapContent>();
				irc.itemSize = 640;
				irc.SortBasedOnScrollMovement();
			}
		}
		#endregion

		// ---------------------------------
		// 
		// ---------------------------------
		private void OnEnable()
		{
			// ButtonDecideMusical leaves the step in EFFECT_WAIT while another scene is open;
			// re-enabling returns to POLLING. Before setup the step is NO, and options are not
			// touched.
			if(m_step == STEP.EFFECT_WAIT) // オンの時だけ
			{
				m_step = STEP.POLLING;
			}
			if(m_step != STEP.NO) // オンの時だけ
			{
				UpdateOption(m_currentModeIndex);
			}
		}
		
		// ---------------------------------
		// 
		// ---------------------------------
		private void OnDisable()
		{
			// Hides the first tutorial emphasis so it does not remain when the screen comes back.
			m_selRhythmTutorial.m_emphasisSprite[0].SetActive(false);
		}
		
		/// <summary>
		/// Asks for the badge state, waits for the request manager to go idle, then refreshes
		/// footer badges. It is started once the quest-clear queue is empty.
		/// </summary>
		IEnumerator UpdateStoryBadge()
		{
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false);
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				yield return null;
			}
			// 演目で使わないリクエストしちゃったので、演目から離脱ならフッターUI更新
			if (m_menuDisp != null)
			{
				m_menuDisp.FooterBadgeCheck();
			}
		}

		// ---------------------------------
		// 
		// ---------------------------------
		private void Start ()
		{
		}

		// ---------------------------------
		// 画像とかの読み込みがおわったかどうかを提出
		// ---------------------------------
		public bool isStartEffectFinish { get { return m_isStartEffectFinish; } }

		// ---------------------------------
		// 画像とかの読み込みがおわったかどうかを提出
		// ---------------------------------
		public bool isSetupFinish { get { return !m_textureLoderWrapper.IsLoading && !m_textureLoderWrapperByJacket.IsLoading; } }

		// ---------------------------------
		// 
		// ---------------------------------
		private void Update ()
		{
			// Runs the step machine once per frame, then updates the guard masks and the boost
			// timer whatever the step.
			switch(m_step)
			{
			case STEP.LOAD_WAIT:
				// Once all queued textures are in, the jackets are refreshed, the shared loader is
				// passed to the reward window, and the event ticket count and icons are filled.
				if(isSetupFinish)
				{
					// ジャケット画像の更新
					UpdateJacketImage(false);
					// rewardウインドウで使わせるものをライターから持ってきます。
					m_selRhythmReward.m_textureLoderWrapper = m_textureLoderWrapper;

					// イベントポイント表示
					if (EventDataAccessor.Common.isEventEnable &&
					    (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE))
					{
						m_guiData.m_LabelEventHaveTicket.text = EventDataAccessor.Score.UserTicketNum.ToString();
						foreach (UITexture x in m_guiData.m_TextureEventTicketIcon)
						{
							x.mainTexture = m_textureLoderWrapper.GetTexture(EventDataAccessor.Score.EventTicketNoFrameIconName);
						}
					}

					// チュートリアル且つ外部から再生IDの指定がない時に通知する
					if(m_tutorialMode == 2)
					{
						m_selRhythmTutorial.RequestMeaage(5);

						m_tutorialStep = TUTORIALSTEP.EXPLAN_DIFFICULT;
						m_step = STEP.TUTORIAL_WAIT;

						var data = m_musicalData[m_currentModeIndex].getData(m_musicalData[m_currentModeIndex].m_currentDataIndex, 0);
						if ((data != null) && !data.m_isNeedDownload)
						{
							m_selSoundController.m_requestFileName = data.UnionData.GetFileNamePrefix();
						}
						else
						{
							m_selSoundController.m_requestFileName = string.Empty;
						}
					}
					else
					{
						m_step = STEP.MUSICAL_OPEN_CHECK;
					}
				}
				break;
				
			case STEP.TUTORIAL_WAIT:
				// メッセージ表示して欲しい時に使用する
				if(!m_selRhythmTutorial.isMsgWindowActive)
				{
					foreach(var item in this.transform.GetComponentsInChildren<BoxCollider>())
					{
						item.enabled = false;
					}
					
					if(m_tutorialMode == 2)
					{
						switch(m_tutorialStep)
						{
						case TUTORIALSTEP.NO: break;
						case TUTORIALSTEP.EXPLAN_DIFFICULT:
							m_guiData.m_ButtonDifficulty.gameObject.GetComponent<BoxCollider>().enabled = true;
							m_selRhythmTutorial.m_emphasisSprite[7].SetActive(true);
							break;
						// Resets to the first rank and restarts the rank animation by name.
						// ChangeRank ends in TUTORIAL_WAIT because the step is SELECT_PARTS and
						// the rank index is 0, which leads to the next case.
						case TUTORIALSTEP.SELECT_DIFFICULT:
							m_selRhythmTutorial.RequestMeaage(0);
							m_musicalData[m_currentModeIndex].m_currentRankIndex = 0;
							ButtonDifficultChange();
							// というかChangeRankをコルーチンにしてるからとりあえず止めないとどうしようもないので、止めてから。
							StopCoroutine("ChangeRank");
							StartCoroutine("ChangeRank");
							m_tutorialStep = TUTORIALSTEP.SELECT_PARTS;
							m_step = STEP.TUTORIAL_WAIT;
							break;
						case TUTORIALSTEP.SELECT_PARTS:
							m_guiData.m_SpritePartPanel[0].gameObject.GetComponent<BoxCollider>().enabled = true;
							m_selRhythmTutorial.m_emphasisSprite[0].SetActive(true);

							m_step = STEP.POLLING;
							break;
						}
					}
				}
				break;
				
			case STEP.POLLING:
				// 初期化効果
				if(m_isStartEffect)
				{
					m_guiData.m_SpringPanel.strength = 6.0f;
					m_guiData.m_SpringPanel.target.y = m_startEffectType == 0 ? m_guiData.m_SpringPanel.target.y - 640.0f : m_guiData.m_SpringPanel.target.y + 640.0f;
					m_guiData.m_SpringPanel.enabled = true;
					m_isStartEffect = false;
				}
				// 初期化効果に伴う操作記録
				if(!m_guiData.m_UICenterOnChild.enabled && m_isStartEffectFinish)
				{
					m_guiData.m_UICenterOnChild.enabled = true;
				}

				UpdateJacketImage(false);
				UpdateDrumMenu();

				if(Input.GetKeyDown(KeyCode.T))
				{
					InitDrum(1, true); // 対象楽曲、エフェクトを使うか
				}
				break;
			case STEP.INFO_BY_STAMINA:
				// Waits for the heal and player requests sent by StoneUseCallBack. It then shows
				// the old and new AP, and the jewel count before the cost, rebuilt as current plus
				// cost. For example, 20 jewels left at cost 5 shows 25 → 20.
				if (isRequestHealStamina && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
				{
					isRequestHealStamina = false;
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> table = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					table.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
					m_cmnDialog.Open("ＡＰの回復完了",
					                 Utility.ColorDefaultTextStr +
					                 "ＡＰを回復しました！\nＡＰ：" + m_preSp +
					                 "→" + Utility.ColorParameterUpStr + Singleton<UserStatus>.GetInstance().playerState.localSp +
					                 Utility.ColorDefaultTextStr + "\n夢石：" +
					                 (Singleton<UserStatus>.GetInstance().playerState.jewel + m_apRecoveryJewelNum) +
					                 "個→" + Utility.ColorParameterDownStr + Singleton<UserStatus>.GetInstance().playerState.jewel + "個",
					                 table, false, StoneUseFinishCallBack, Color.white, new Vector2(680f, 300f));
					m_menuDisp.InitPlayerStateDisp();
				}
				break;
				
			case STEP.MAIN_QUEST_CLEAR_CHECK:
				// Shows quest-clear dialogs while any info is pending. Once the queue is empty, it
				// refreshes badges and ends in POLLING.
				if(Singleton<RhythmRamData>.GetInstance().hasMainQuestClearInfo)
				{
					m_step = STEP.MAIN_QUEST_CLEAR_EFFECT;
				}
				else
				{
					StartCoroutine(UpdateStoryBadge());
					m_step = STEP.POLLING;
				}
				break;
			case STEP.MAIN_QUEST_CLEAR_EFFECT:
				m_mainQuestClearDialog.OpenDialog(Singleton<RhythmRamData>.GetInstance().m_mainQuestClearInfoList);
				m_step = STEP.MAIN_QUEST_CLEAR_EFFECT_WAIT;
				break;
			case STEP.MAIN_QUEST_CLEAR_EFFECT_WAIT:
				break;
			case STEP.MUSICAL_OPEN_CHECK:
				// Each unlock in the queue is handled once, oldest first.
				if(Singleton<RhythmRamData>.GetInstance().openMusicalDataList.Count > 0)
				{
					m_step = STEP.MUSICAL_OPEN_EFFECT;
				}
				else
				{
					m_step = STEP.MAIN_QUEST_CLEAR_CHECK;
				}
				break;
			case STEP.MUSICAL_OPEN_EFFECT:
				Debug.Log("cri:" + m_musicalData[m_currentModeIndex].m_currentRankIndex + " cdi:" + m_musicalData[m_currentModeIndex].m_currentDataIndex);
				foreach(var item in Singleton<RhythmRamData>.GetInstance().openMusicalDataList)
				{
					Debug.Log(item.mm_mstID);
				}
				Debug.Log("Count:" + Singleton<RhythmRamData>.GetInstance().openMusicalDataList.Count);
				MusicalGameData mmdata = Singleton<RhythmRamData>.GetInstance().openMusicalDataList[0];
				Singleton<RhythmRamData>.GetInstance().openMusicalDataList.RemoveAt(0);
				m_step = STEP.MUSICAL_OPEN_EFFECT_WAIT;
				
				// PART_A unlocks and unlocks of a segment not shown by the current entry are
				// dropped without an effect. Only a matching segment plays
				// MusicalSegmentOpenEffect, which returns to the check about 0.8 seconds later.
				if(mmdata.mm_segment != MusicalData.Segment.PART_A)
				{
					if(mmdata.mm_mstID == currentMusicalData.m_mgdBySegment[(int)mmdata.mm_segment].mm_mstID)
					{
						StartCoroutine(MusicalSegmentOpenEffect(mmdata));
					}
					else
					{
						// 通常とランクの二種の表示があって、ランク時の効果をかけてしまっていたので弾く
						m_step = STEP.MUSICAL_OPEN_CHECK;
					}
				}
				else
				{
					// ランクは遡及しません
					m_step = STEP.MUSICAL_OPEN_CHECK;
				}
				break;
			case STEP.MUSICAL_OPEN_EFFECT_WAIT:
				break;
			}

			// Everything except POLLING shows the main guard mask over the screen.
			m_guiData.m_GuardMask.SetActive(m_step != STEP.POLLING);
			m_guiData.m_GuardMaskSub.SetActive(isMovingScrollView);

			// The boost timer is ticked only while one of the boost panels is shown;
			// UpdateCurrentBar decides which.
			if ((m_guiData.m_PtBoostTime.activeSelf) || (m_guiData.m_TicketBoostTime.activeSelf))
			{
				UpdateBoostTime();
			}
		}

		private void UpdateBoostTime()
		{
			var eventPtEndSecond = Singleton<UserStatus>.GetInstance().playerState.eventPointBoostSec;
			var unixTime = Singleton<UserStatus>.GetInstance().playerBasic.now();
			// When the boost end time has passed, both panels are hidden and stay hidden until
			// UpdateCurrentBar shows them again.
			if ((ulong)unixTime > eventPtEndSecond)
			{
				m_guiData.m_PtBoostTime.SetActive(false);
				m_guiData.m_TicketBoostTime.SetActive(false);
				return;
			}
			var dt = eventPtEndSecond - (ulong)unixTime;
			// イベントポイント増加率判定
			if (EventDataAccessor.Common.GetEventPointBoost(Singleton<UserStatus>.GetInstance().playerState.eventPointBoostId) != 0)
			{
				// The remaining seconds are shown as minutes:seconds without an hour field. For
				// example, 125 s gives 02:05 and 3725 s gives 62:05.
				m_guiData.m_PtBoostTimeLabel.text = string.Format("{0:D2}", dt/60UL) + ":" + string.Format("{0:D2}", dt%60UL);
			}
			else if (EventDataAccessor.Common.GetEventTicketBoost(Singleton<UserStatus>.GetInstance().playerState.eventPointBoostId) != 0)
			{
				m_guiData.m_TicketBoostTimeLabel.text = string.Format("{0:D2}", dt/60UL) + ":" + string.Format("{0:D2}", dt%60UL);
			}
		}

		/// <summary>
		/// Redraws the drum, waits 0.3 s, plays the particle on the part panel of the unlocked
		/// segment, and refreshes the part icons. The unlocked entry has just left the queue, so
		/// its lock icon clears here. After 0.5 s the step goes back to the unlock check.
		/// </summary>
		IEnumerator MusicalSegmentOpenEffect(MusicalGameData openData)
		{
			UpdateDrumMenu();
			
			yield return new WaitForSeconds(0.3f);
			// The segment is turned into a panel index through PartIndex2Segment, so PART_B uses
			// panel 1 and FULL uses panel 3.
			UIWidget openPanel = m_guiData.m_SpritePartPanel[PartIndex2Segment.FindIndex((MusicalData.Segment item) => item == openData.mm_segment)];
			ParticleWrapper pw = openPanel.transform.FindChild("SpritePartPanel/particle").GetComponent<ParticleWrapper>();
			pw.Play(false);
			UpdateCurrentBar();
			yield return new WaitForSeconds(0.5f);
			
			m_step = STEP.MUSICAL_OPEN_CHECK;
		}

		/// <summary>
		/// Plays the rank-unlock effect: the rank label with the unlock text appended, with scale
		/// and alpha tweens reset and replayed. It returns to the unlock check right after starting
		/// them, without waiting for them to end.
		/// </summary>
		IEnumerator MusicalRankOpenEffect(MusicalGameData openData)
		{
			yield return new WaitForSeconds(0.3f);
			
			ParticleWrapper pw      = m_guiData.m_ContainerEffect.transform.FindChild("effect"      ).GetComponent<ParticleWrapper>();
			TweenScale      ts      = m_guiData.m_ContainerEffect.transform.FindChild("SpriteEffect").GetComponent<TweenScale>();
			TweenAlpha      ta      = m_guiData.m_ContainerEffect.transform.FindChild("SpriteEffect").GetComponent<TweenAlpha>();
			UILabel         label   = m_guiData.m_ContainerEffect.transform.FindChild("SpriteEffect/LabelInfo").GetComponent<UILabel>();
			
			MusicalGameUtill.SetupUILabelByRank(label, openData.mm_rank);
			label.text += "開放";
			
			m_guiData.m_ContainerEffect.gameObject.SetActive(true);
			ts.ResetToBeginning();
			ta.ResetToBeginning();
			ts.PlayForward();

			m_step = STEP.MUSICAL_OPEN_CHECK;
		}

		// ---------------------------------
		// 
		// ---------------------------------
		private void UpdateOption(int modeIndex)
		{
			bool isDispEventTab = EventDataAccessor.Common.isEventEnable && (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE);
			// The next mode for the mode button. Without a score event it toggles between 0 and 1.
			// With one it cycles 0→1→2→0, except that normal goes straight to event when special
			// is empty. The same rule appears in MusicalChangeModeEffect and UpdateJacketImage,
			// and all copies must stay identical.
			int nextModeIndex = !isDispEventTab ? (modeIndex != 0 ? 0 : 1) : ((modeIndex + 1) % MAX_MODE);
			if (isDispEventTab && (ModeIndex2Mode[m_currentModeIndex] == MusicalData.Type.NORMAL) && (m_musicalData[1].EnableMusicalNum <= 0))
			{
				nextModeIndex = 2;
			}
			switch(nextModeIndex)
			{
			case 0 : m_guiData.m_LabelMode.text = "通常演目";	break;
			case 1 : m_guiData.m_LabelMode.text = "特別演目";	break;
			case 2 : m_guiData.m_LabelMode.text = string.Empty;	break;
			}
			// ポップアップ
			m_guiData.m_LabelMode.transform.parent.GetComponent<UISprite>().spriteName = nextModeIndex == 2 ? "event_musical_btn_eventmusic" : "button_changemusic";
			// The ticket panel shows only in event mode.
			m_guiData.m_panelTicket.SetActive(modeIndex == 2);
			
			// バナー
			bool isEnableModeEvent0 = dramaMusicalExist && (modeIndex == 0);
			// The event badge shows on the normal mode during a drama event with drama songs, or
			// during a score event on special or on normal when special is empty. The NEW badge
			// for the next mode shows only when the event badge does not.
			bool isEnableModeEvent1 = (isDispEventTab && (modeIndex == 1)) || ((isDispEventTab && (modeIndex == 0) && !(m_musicalData[1].EnableMusicalNum > 0)));
			m_guiData.m_SpriteModeEvent.gameObject.SetActive(isEnableModeEvent0 ? true : isEnableModeEvent1);
			
			m_guiData.m_SpriteModeNew.gameObject.SetActive(!m_guiData.m_SpriteModeEvent.gameObject.activeSelf && m_musicalData[nextModeIndex] != null && m_musicalData[nextModeIndex].hasNew);
			
			m_menuDisp.InitTitle(true, ModeIndex2String(modeIndex), true);
		}

		/// <summary>
		/// Title for each mode index; any other index gives an empty title.
		/// </summary>
		public static string ModeIndex2String(int modeIndex)
		{
			switch(modeIndex)
			{
			case 0: return "通常演目選択";
			case 1: return "特別演目選択";
			case 2: return "イベント演目選択";
			default: return string.Empty;
			}
		}

		// ---------------------------------
		// 
		// ---------------------------------
		private IEnumerator MusicalChangeModeEffect()
		{
			// Mode switch. It computes the next mode, plays the first animation and waits for it,
			// then switches mode and rebuilds the list, drum, bars and jacket slots. It waits for
			// the second animation, releases the drum, and returns to POLLING.
			m_guiData.m_ContainerEffect.gameObject.SetActive(false);
			
			bool isDispEventTab = EventDataAccessor.Common.isEventEnable && (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE);
			int nextModeIndex = !isDispEventTab ? (m_currentModeIndex != 0 ? 0 : 1) : ((m_currentModeIndex + 1) % MAX_MODE);
			if (isDispEventTab && (ModeIndex2Mode[m_currentModeIndex] == MusicalData.Type.NORMAL) && (m_musicalData[1].EnableMusicalNum <= 0))
			{
				nextModeIndex = 2;
			}

			// The dummy jacket panel shows the next mode's jacket, preloaded by UpdateJacketImage,
			// during the transition.
			m_guiData.m_TextureJacketDummy.transform.parent.gameObject.SetActive(true);
			m_guiData.m_TextureJacketDummy.transform.parent.GetComponent<UIPanel>().alpha = 0.1f;
			
			m_guiData.m_ActiveBgContainer  .gameObject.SetActive(false);
			m_guiData.m_ActiveBgContainer  .gameObject.SetActive(true);
			
			m_animation    .Play("guiSelRhythm1");
			while (m_animation.isPlaying) 
			{
				yield return null;
			}
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_22", false);
			
			m_animation    .Play("guiSelRhythm1_1");
			// The background animation is skipped when leaving event mode, and when normal jumps
			// straight to event.
			if(m_currentModeIndex != 2)
			{
				if (!isDispEventTab || (ModeIndex2Mode[m_currentModeIndex] != MusicalData.Type.NORMAL) || (m_musicalData[1].EnableMusicalNum > 0))
				{
					m_animationBack.Play(nextModeIndex == 1 ? "guiSelRhythm2" : "guiSelRhythm3");
				}
			}
			
			// 左回りなので逆
			m_currentModeIndex = nextModeIndex;

			// 表示の更新
			UpdateOption(m_currentModeIndex);
			UpdateMusicalListByCurrentMode();
			
			// ドラム情報をもどす
			UIScrollView sv = m_guiData.m_ContainerScrollView;
			// Places the drum on the mode's saved song: position +640×index with the clip offset
			// negated, so the visible area stays aligned, and a spring target at the same spot.
			// For example, index 2 gives y = 1280 and clip −1280.
			sv.transform.localPosition = new Vector3(0, 640 * m_musicalData[m_currentModeIndex].m_currentDataIndex, 0);
			sv.transform.GetComponent<UIPanel>().clipOffset = new Vector2(0, -640 * m_musicalData[m_currentModeIndex].m_currentDataIndex);
			m_guiData.m_SpringPanel.target.y = m_musicalData[m_currentModeIndex].m_currentDataIndex * 640;
			
			if(m_musicalData[m_currentModeIndex].m_enableMusicalNum[0] != 2)
			{
				m_guiData.m_IconSwipe.gameObject.SetActive(false);
			}
			
			ButtonDifficultChange();
			// UpdateDrumMenu recomputes m_currentJacketIndex from the new position, which the
			// jacket loop below relies on.
			UpdateDrumMenu();
			UpdateAllBar();
			// The current jacket slot takes the preloaded texture, and every other slot goes back
			// to the placeholder so UpdateJacketImage reloads them. The widget is toggled off and
			// on to refresh it.
			for (int i = 0; i < MAX_DISP_DATA; i++)
			{
				if(i == m_currentJacketIndex)
				{
					m_guiData.m_TextureJacket[m_currentJacketIndex].mainTexture = m_guiData.m_TextureJacketDummy.mainTexture;
					m_guiData.m_LoadingIcon[m_currentJacketIndex].SetActive(false);
				}
				else
				{
					m_guiData.m_TextureJacket[i].mainTexture = m_dummyJacketImage;
					m_guiData.m_LoadingIcon[i].SetActive(true);
				}
				m_guiData.m_TextureJacket[i].enabled = false;
				m_guiData.m_TextureJacket[i].enabled = true;
			}

			// Restarts the 20-frame wait before the next jacket load request.
			m_jacketLoadTimeCounter = 0;

			while (m_animation.isPlaying) 
			{
				yield return null;
			}

			// Releases any press held during the switch, then waits one frame before hiding the
			// dummy panel.
			m_guiData.m_ContainerScrollView.Press(false);
			yield return null;
			
			m_guiData.m_TextureJacketDummy.transform.parent.gameObject.SetActive(false);
			m_guiData.m_ContainerBgGroup   .alpha = 1;
			
			m_step = STEP.POLLING;
		}

		// ---------------------------------
		// 
		// ---------------------------------
		private void UpdateDrumMenu()
		{
			// Turns the drum position into the current song index and lays out the five title bars
			// above and below. One 640-unit jacket step equals 48 units of bar movement. For
			// example, y = 1280 gives offsetH 96 and index 2.
			int curIndex = m_musicalData[m_currentModeIndex].m_currentDataIndex;
			
			float ItemHeight = 48f;
			int ItemNum = 5;	

			Vector3 cPos = m_guiData.m_ContainerScrollView.transform.localPosition;
			float offsetH = cPos.y / 640f * ItemHeight;
			
			// 更新
			int newIndex = (int)Mathf.Round(offsetH / ItemHeight);
			int num = m_musicalData[m_currentModeIndex].EnableMusicalNum;
			int jacketNum = Math.Min(MAX_DISP_DATA, num);
			// Negative indices are wrapped into range with a double modulo. For example, y = −640
			// gives index −1, which with 5 songs becomes (−1 % 5 + 5) % 5 = 4.
			m_currentJacketIndex = (newIndex % jacketNum + jacketNum) % jacketNum;
			m_musicalData[m_currentModeIndex].m_currentDataIndex = newIndex;
			m_musicalData[m_currentModeIndex].m_currentDataIndex = (m_musicalData[m_currentModeIndex].m_currentDataIndex % num + num) % num;
			
			// The bar that sits at the centre: B counts forward from the index and T counts
			// backward, both modulo 5.
			m_guiData.m_ContainerBTopIndex = newIndex;
			m_guiData.m_ContainerBTopIndex = (m_guiData.m_ContainerBTopIndex % ItemNum + ItemNum) % ItemNum;
			m_guiData.m_ContainerTBottomIndex = -newIndex;
			m_guiData.m_ContainerTBottomIndex = (m_guiData.m_ContainerTBottomIndex % ItemNum + ItemNum) % ItemNum;
			
			// 移動
			for(int i = 0; i < m_guiData.m_ContainerB.Length; i++)
			{
				// Each bar's base y is shifted by 5×48 when it leaves the band between −240 and
				// 48, so the five bars rotate in place. The centre bar is pinned at 0 (B) or −192
				// (T), and the others are pushed 30 units away from it.
				Vector3 tPos = m_guiData.m_ContainerBPos[i];
				tPos.y += offsetH;
				if(tPos.y >= ItemHeight * 1f)
				{
					m_guiData.m_ContainerBPos[i].y -= ItemHeight * ItemNum;
					tPos = m_guiData.m_ContainerBPos[i];
					tPos.y += offsetH;
				}
				else if(tPos.y <= -(ItemHeight * 5f))
				{
					m_guiData.m_ContainerBPos[i].y += ItemHeight * ItemNum;
					tPos = m_guiData.m_ContainerBPos[i];
					tPos.y += offsetH;
				}
				if(m_guiData.m_ContainerBTopIndex != i)
				{
					tPos.y -= 30f;
				}
				else
				{
					tPos.y = 0;
				}
				m_guiData.m_ContainerB[i].transform.localPosition = tPos;
				
				Vector3 bPos = m_guiData.m_ContainerTPos[i];
				bPos.y += offsetH;
				while(bPos.y >= ItemHeight * 1f)
				{
					m_guiData.m_ContainerTPos[i].y -= ItemHeight * ItemNum;
					bPos = m_guiData.m_ContainerTPos[i];
					bPos.y += offsetH;
				}
				while(bPos.y <= -(ItemHeight * 5f))
				{
					m_guiData.m_ContainerTPos[i].y += ItemHeight * ItemNum;
					bPos = m_guiData.m_ContainerTPos[i];
					bPos.y += offsetH;
				}
				if(m_guiData.m_ContainerTBottomIndex != i)
				{
					bPos.y += 30f;
				}
				else
				{
					bPos.y = -192f;
				}
				m_guiData.m_ContainerT[i].transform.localPosition = bPos;
			}
			
			// できてから変える
			if(curIndex != m_musicalData[m_currentModeIndex].m_currentDataIndex)
			{
				// 個数の更新
				UpdateAllBar();
				if(isStartEffectFinish)
				{
					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false);
				}
			}
			// While the spring is moving, the effect container is hidden. When it has stopped in
			// POLLING for the first time, the roll-in is marked finished and this frame skips the
			// preview sound.
			if (m_guiData.m_SpringPanel.enabled == true)
			{
				m_guiData.m_ContainerEffect.gameObject.SetActive(false);
			}
			else if(m_step == STEP.POLLING && !m_isStartEffectFinish)
			{
				m_isStartEffectFinish = true;
				
				if(m_musicalData[m_currentModeIndex].EnableMusicalNum == 2)
				{
					m_guiData.m_IconSwipe.gameObject.SetActive(true);
				}
				return;
			}
			// ステータスが読み込み待ち以上だったらサウンドの再生
			if(isStartEffectFinish)
			{
				// The preview sound always uses the EASY entry of the song. It is cleared while
				// not POLLING or while the song needs a download.
				SelectorMusicalData data = m_musicalData[m_currentModeIndex].getData(m_musicalData[m_currentModeIndex].m_currentDataIndex, 0);
				if(m_step == STEP.POLLING && (data != null) && !data.m_isNeedDownload)
				{
					m_selSoundController.m_requestFileName = data.UnionData.GetFileNamePrefix();
				}
				else
				{
					m_selSoundController.m_requestFileName = string.Empty;
				}
			}
		}

		// ---------------------------------
		// 
		// ---------------------------------
		private void UpdateAllBar()
		{
			// Fills the five bars below (B) and above (T) the current song. Entries at the current
			// rank show their title and NEW marker. Slots empty at this rank but present at EASY
			// show the EASY title without a marker. Indices outside the list hide the bar unless
			// the list wraps.
			int barNum = 5;
			
			var completeSegment = ModeIndex2Mode[m_currentModeIndex] != MusicalData.Type.EVENT ? MusicalData.Segment.FULL : MusicalData.Segment.PART_B;
			
			// 下から
			for (int i = 0; i < barNum; i++)
			{
				int index = m_musicalData[m_currentModeIndex].m_currentDataIndex + i;
				// Only wrapping lists fold indices back into range. For example, 8 songs at index
				// 6 fill bars with songs 6, 7, 0, 1, 2.
				if (m_musicalData[m_currentModeIndex].EnableMusicalNum >= EnableWrapNum)
				{
					index %= m_musicalData[m_currentModeIndex].EnableMusicalNum;
				}
				var data = m_musicalData[m_currentModeIndex].getData(index);
				int targetBtmIndex = (m_guiData.m_ContainerBTopIndex + i) % barNum;

				if(data != null)
				{
					m_guiData.m_LabelSubBarTitleB[targetBtmIndex].text = data.UnionData.mm_title;
					m_guiData.m_SpriteSubBarOptionB[targetBtmIndex].gameObject.SetActive(data.m_mgdBySegment[(int)completeSegment].isDispNew);
					m_guiData.m_ContainerB[targetBtmIndex].gameObject.SetActive(true);
				}
				else if(index >= 0 && index < m_musicalData[m_currentModeIndex].EnableMusicalNum)
				{
					data = m_musicalData[m_currentModeIndex].getData(index, 0);
					m_guiData.m_LabelSubBarTitleB[targetBtmIndex].text = data == null ? "？？？？" : data.UnionData.mm_title;
					m_guiData.m_SpriteSubBarOptionB[targetBtmIndex].gameObject.SetActive(false);
					m_guiData.m_ContainerB[targetBtmIndex].gameObject.SetActive(true);
				}
				else
				{
					m_guiData.m_ContainerB[targetBtmIndex].gameObject.SetActive(false);
				}
			}
			for (int i = 0; i < barNum; i++)
			{
				int index = m_musicalData[m_currentModeIndex].m_currentDataIndex - i;
				// Upward the index is folded by adding the count. For example, index 1 of 8 with i
				// = 3 gives −2 + 8 = 6.
				if (index < 0  && m_musicalData[m_currentModeIndex].EnableMusicalNum >= EnableWrapNum)
				{
					index = m_musicalData[m_currentModeIndex].EnableMusicalNum + index;
				}
				var data = m_musicalData[m_currentModeIndex].getData(index);
				int targetBtmIndex = (m_guiData.m_ContainerTBottomIndex + i) % barNum;
				
				if(data != null)
				{
					if(targetBtmIndex < 0) targetBtmIndex = barNum - targetBtmIndex;
					m_guiData.m_LabelSubBarTitleT[targetBtmIndex].text = data.UnionData.mm_title;
					m_guiData.m_SpriteSubBarOptionT[targetBtmIndex].gameObject.SetActive(data.m_mgdBySegment[(int)completeSegment].isDispNew);
					m_guiData.m_ContainerT[targetBtmIndex].gameObject.SetActive(true);
				}
				else if(index >= 0 && index < m_musicalData[m_currentModeIndex].EnableMusicalNum)
				{
					data = m_musicalData[m_currentModeIndex].getData(index, 0);
					m_guiData.m_LabelSubBarTitleT[targetBtmIndex].text = data == null ? "？？？？" : data.UnionData.mm_title;
					m_guiData.m_SpriteSubBarOptionT[targetBtmIndex].gameObject.SetActive(false);
					m_guiData.m_ContainerT[targetBtmIndex].gameObject.SetActive(true);
				}
				else
				{
					m_guiData.m_ContainerT[targetBtmIndex].gameObject.SetActive(false);
				}
			}
			
			// upBarT
			if (m_musicalData[m_currentModeIndex].EnableMusicalNum < EnableWrapNum)
			{
				m_guiData.m_ButtonCursorU.transform.localPosition = new Vector3(m_musicalData[m_currentModeIndex].m_currentDataIndex <= 0 ? -2000 : 0, 0, 0);
				m_guiData.m_ButtonCursorD.transform.localPosition = new Vector3(m_musicalData[m_currentModeIndex].m_currentDataIndex >= m_musicalData[m_currentModeIndex].EnableMusicalNum - 1 ? -2000 : 0, 0, 0);
			}
			else
			{
				m_guiData.m_ButtonCursorU.transform.localPosition = new Vector3(0, 0, 0);
				m_guiData.m_ButtonCursorD.transform.localPosition = new Vector3(0, 0, 0);
			}
			
			
			// 現在のバーの更新
			UpdateCurrentBar();
		}

		// ---------------------------------
		// ドラム初期化
		// ---------------------------------
		public void InitDrum(int _soundIndex, bool isRolling)
		{
			// Places the drum for song _soundIndex. With rolling and more than one song, the drum
			// starts one 640-unit item past the song and POLLING springs it back: below for most
			// songs, above for the last one. For example, index 3 of 5 starts at 2560 and springs
			// to 1920.
			m_isStartEffect = true;
			m_isStartEffectFinish = false;
			UIScrollView sv = m_guiData.m_ContainerScrollView;
			float emptyArea = _soundIndex * 640;
			if (isRolling && (m_musicalData[m_currentModeIndex].EnableMusicalNum > 1))
			{
				if(_soundIndex != m_musicalData[m_currentModeIndex].EnableMusicalNum - 1)
				{
					m_startEffectType = 0;
					emptyArea += 640f;
				}
				else
				{
					m_startEffectType = 1;
					emptyArea -= 640f;
				}
			}
			else
			{
				// Without rolling, the drum is placed on the song directly and the roll-in counts
				// as finished.
				m_isStartEffect = false;
				m_isStartEffectFinish = true;
			}
			sv.transform.localPosition = new Vector3(0, emptyArea, 0);
			sv.transform.GetComponent<UIPanel>().clipOffset = new Vector2(0, -emptyArea);
			m_guiData.m_SpringPanel.target.y = emptyArea;
			UpdateAllBar();
		}

		/// <summary>
		/// Jacket streaming state. The step cycles 0 wait and request, 1 assign, 2 unload wait. The
		/// old index detects centre changes, and the counter delays requests until the centre rests
		/// for 20 frames. The window covers the centre ±2, five jackets in all.
		/// </summary>
		private int m_jacketLoadStep = 0;
		private int m_currentJacketIndex = 0;
		private int m_oldCurrentJacketIndex = 0;
		private int m_jacketLoadTimeCounter = 0;
		private static readonly int JACKET_LOAD_SCOPE = 2;
		private static readonly int JACKET_LOAD_LENGTH = JACKET_LOAD_SCOPE * 2 + 1;
		// 自前でロード→アンロード
		TextureLoderWrapper m_textureLoderWrapper = new TextureLoderWrapper();
		TextureLoderWrapper m_textureLoderWrapperByJacket = new TextureLoderWrapper();
		private AsyncOperation m_jacketUnloadOperation = null;
		
		/// <summary>
		/// Called every POLLING frame and during setup. It keeps real jackets only in the five
		/// slots around the centre and turns farther slots back to the placeholder. It loads the
		/// missing ones and the next mode's current jacket, then unloads the loader and unused
		/// assets before the next cycle.
		/// </summary>
		private void UpdateJacketImage(bool loadForce)
		{
			const int LOAD_WAIT_TIME = 20;
			
			// 見えなくなったものはダミージャケットにする
			// 中央要素は常に読み込み
			int centerIndex = m_currentJacketIndex;
			var num = Math.Min(MAX_DISP_DATA, m_musicalData[m_currentModeIndex].EnableMusicalNum);
			// When the centre moves, slots outside the ±2 window go back to the placeholder. For
			// example, with 9 widgets and the centre at 0, i = 5..8 resets slots 3–6 and keeps 7,
			// 8, 0, 1, 2.
			if (centerIndex != m_oldCurrentJacketIndex)
			{
				// 見えなくなるものの画像をダミージャケットに差し替える
				for (int i = JACKET_LOAD_LENGTH; i < num; i++)
				{
					int targetIndex = (centerIndex - JACKET_LOAD_SCOPE + i + num) % num;
					if (m_guiData.m_TextureJacket[targetIndex].mainTexture != m_dummyJacketImage)
					{
						m_guiData.m_TextureJacket[targetIndex].mainTexture = m_dummyJacketImage;
						m_guiData.m_LoadingIcon[targetIndex].SetActive(true);
					}
				}
				m_jacketLoadTimeCounter = 0;
			}
			
			switch (m_jacketLoadStep)
			{
			case 0:
				++m_jacketLoadTimeCounter;
				// Requests start after 20 frames at rest, or at once when forced. The counter is
				// clamped so that it does not pass the wait value.
				if((m_jacketLoadTimeCounter == LOAD_WAIT_TIME) || loadForce)
				{
					m_jacketLoadTimeCounter = LOAD_WAIT_TIME;
					
					// ロードリクエスト
					for (int i = 0; i < JACKET_LOAD_LENGTH; i++)
					{
						int targetIndex = (centerIndex - JACKET_LOAD_SCOPE + i + num) % num;
						// The widget slot wraps over the widget count and the song index over the
						// song count. For example, 12 songs at song 10 with widget 1 map window
						// position 0 to widget 8 and song 8.
						int mdataIndex = (m_musicalData[m_currentModeIndex].m_currentDataIndex - JACKET_LOAD_SCOPE + i + m_musicalData[m_currentModeIndex].EnableMusicalNum) % m_musicalData[m_currentModeIndex].EnableMusicalNum;
						if (m_guiData.m_TextureJacket[targetIndex].mainTexture == m_dummyJacketImage)
						{
							m_textureLoderWrapperByJacket.RequestLoad(m_musicalData[m_currentModeIndex].getJacketName(mdataIndex));
						}
					}
					bool isDispEventTab = EventDataAccessor.Common.isEventEnable && (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE);
					int nextModeIndex2 = !isDispEventTab ? (m_currentModeIndex != 0 ? 0 : 1) : ((m_currentModeIndex + 1) % MAX_MODE);
					if (isDispEventTab && (ModeIndex2Mode[m_currentModeIndex] == MusicalData.Type.NORMAL) && (m_musicalData[1].EnableMusicalNum <= 0))
					{
						nextModeIndex2 = 2;
					}
					// The next mode's current jacket is loaded as well, so MusicalChangeModeEffect
					// can show it at once through the dummy jacket.
					string nextjacketName = m_musicalData[nextModeIndex2].getJacketName(m_musicalData[nextModeIndex2].m_currentDataIndex);
					if (nextjacketName != string.Empty)
					{
						m_textureLoderWrapperByJacket.RequestLoad(nextjacketName);
					}
					m_jacketLoadStep = 1;
				}
				break;
			case 1:
				if (!m_textureLoderWrapperByJacket.IsLoading)
				{
					// ロードが終わったらテクスチャ設定
					for (int i = 0; i < JACKET_LOAD_LENGTH; i++)
					{
						int targetIndex = (centerIndex - JACKET_LOAD_SCOPE + i + num) % num;
						int mdataIndex = (m_musicalData[m_currentModeIndex].m_currentDataIndex - JACKET_LOAD_SCOPE + i + m_musicalData[m_currentModeIndex].EnableMusicalNum) % m_musicalData[m_currentModeIndex].EnableMusicalNum;
						var fileName = m_musicalData[m_currentModeIndex].getJacketName(mdataIndex);
						var tex = m_textureLoderWrapperByJacket.GetTexture(fileName);
						// 「取得できて」→「差し替え待機の時に」差し替える
						if(tex != null && m_guiData.m_TextureJacket[targetIndex].mainTexture == m_dummyJacketImage)
						{
							m_guiData.m_TextureJacket[targetIndex].mainTexture = tex;
							m_guiData.m_LoadingIcon[targetIndex].SetActive(false);
						}
					}
					
					// 次モードのジャケット
					bool isDispEventTab = EventDataAccessor.Common.isEventEnable && (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE);
					int nextModeIndex2 = !isDispEventTab ? (m_currentModeIndex != 0 ? 0 : 1) : ((m_currentModeIndex + 1) % MAX_MODE);
					if (isDispEventTab && (ModeIndex2Mode[m_currentModeIndex] == MusicalData.Type.NORMAL) && (m_musicalData[1].EnableMusicalNum <= 0))
					{
						nextModeIndex2 = 2;
					}
					string nextjacketName = m_musicalData[nextModeIndex2].getJacketName(m_musicalData[nextModeIndex2].m_currentDataIndex);
					if (nextjacketName != string.Empty)
					{
						Texture tex = m_textureLoderWrapperByJacket.GetTexture(nextjacketName);
						if(tex != null)
						{
							m_guiData.m_TextureJacketDummy.mainTexture = tex;
						}
					}
					
					// The loader drops its textures right after assigning them; the widgets keep
					// their references, and unused assets are released before step 0 may request
					// again.
					m_textureLoderWrapperByJacket.UnloadAllTexture ();
					m_jacketUnloadOperation = Resources.UnloadUnusedAssets();
					m_jacketLoadStep = 2;
				}
				break;
			case 2:
				if(m_jacketUnloadOperation.isDone)
				{
					m_jacketLoadStep = 0;
				}
				
				break;
			}
			
			// 状態の更新
			m_oldCurrentJacketIndex = centerIndex;
		}

		// ---------------------------------
		// 
		// ---------------------------------
		private void UpdateCurrentBar()
		{
			// Redraws the centre panel for the current song at the current rank. With data, it
			// shows titles, level stars, boost panels and, in order of priority, a download
			// button, the event play button, or four part panels with lock, NEW or clear-rank
			// icons. Without data, it falls back to the EASY entry and shows coming-soon and all
			// parts locked.
			Color32 diffColor = MusicalGameUtill.Rank2Color(CurrentRank);
			SelectorMusicalData data = currentMusicalData;


			// ボタンの描画停止系
			for(int i = 0; i < m_guiData.m_SpritePartPanel.Length; i++)
			{
				m_guiData.m_SpritePartPanel[i].gameObject.SetActive(false);
			}
			m_guiData.m_ButtonDownLoad.gameObject.SetActive(false);
			m_guiData.m_ButtonEventPlay.gameObject.SetActive(false);
			m_guiData.m_SpriteComingSoon.gameObject.SetActive(false);
			m_guiData.m_LabelTimeLimit.transform.parent.gameObject.SetActive(false);
			m_guiData.m_EventPtUp.SetActive(false);
			if (data != null)
			{
				m_guiData.m_LabelCurrentTitle.text = data.m_mstGroup.name;
				m_guiData.m_LabelCurrentSubTitle.text = data.m_mstGroup.flavor_text;
				m_guiData.m_SpriteAttribute.spriteName = AttributeType2SprName(data.UnionData.mm_attribute);
				for (int i = 0; i < m_guiData.m_SpriteLevelIcon.Length; i++)
				{
					// Stars below the song's level take the rank colour. For example, level 3
					// colours stars 0–2.
					m_guiData.m_SpriteLevelIcon[i].color = data.UnionData.mm_level > i ? diffColor : offStarColor;
				}

				//ブーストパネル
				m_guiData.m_PtBoostTime.SetActive(false);
				m_guiData.m_TicketBoostTime.SetActive(false);
				// A boost id selects the point boost panel first and the ticket boost panel
				// otherwise; UpdateBoostTime then fills the one shown.
				if (Singleton<UserStatus>.GetInstance().playerState.eventPointBoostId != 0)
				{
					if (EventDataAccessor.Common.GetEventPointBoost(Singleton<UserStatus>.GetInstance().playerState.eventPointBoostId) != 0)
					{
						m_guiData.m_PtBoostTime.SetActive(true);
						m_guiData.m_TicketBoostTime.SetActive(false);
					}
					else if (EventDataAccessor.Common.GetEventTicketBoost(Singleton<UserStatus>.GetInstance().playerState.eventPointBoostId) != 0)
					{
						m_guiData.m_PtBoostTime.SetActive(false);
						m_guiData.m_TicketBoostTime.SetActive(true);
					}
				}

				int activeButtonListLen = 4;
				// ダウンロードが必要な場合の表示
				if(data.m_isNeedDownload)
				{
					m_guiData.m_ButtonDownLoad.gameObject.SetActive(true);
				}
				else if(ModeIndex2Mode[m_currentModeIndex] == MusicalData.Type.EVENT)
				{
					m_guiData.m_ButtonEventPlay.gameObject.SetActive(true);
					m_guiData.m_LabelEventPlayTicket.text = data.UnionData.mm_needAP.ToString();
				}
				else
				{
					// 楽曲開放が済んでいるかどうかでボタン通知を変化させる
					for (int i = 0; i < m_guiData.m_SpritePartPanel.Length; i++)
					{
						m_guiData.m_SpritePartPanel[i].gameObject.SetActive(true);
					}
					for (int i = 0; i < activeButtonListLen; i++)
					{
						MusicalGameData mmdata = data.m_mgdBySegment[(int)(PartIndex2Segment[i])];
						// A part still queued in openMusicalDataList is drawn locked, so its
						// unlock effect can reveal it later.
						if (mmdata.md_playStatus == MusicalData.PlayStatus.LOCK || (Singleton<RhythmRamData>.GetInstance().openMusicalDataList.Find(item => item.mm_mstID == mmdata.mm_mstID) != null))
						{
							// ロック状態
							m_guiData.m_SpritePartOption[i, 0].gameObject.SetActive(true);
							m_guiData.m_SpritePartOption[i, 1].gameObject.SetActive(false);
							m_guiData.m_SpritePartOption[i, 2].gameObject.SetActive(false);
							m_guiData.m_SpriteRank[i].gameObject.SetActive(false);
						}
						else if (mmdata.isDispNew)
						{
							// 新規だった時の値。
							m_guiData.m_SpritePartOption[i, 0].gameObject.SetActive(false);
							m_guiData.m_SpritePartOption[i, 1].gameObject.SetActive(false);
							m_guiData.m_SpriteRank[i].gameObject.SetActive(false);
							m_guiData.m_SpritePartOption[i, 2].gameObject.SetActive(true);
						}
						else
						{
							// ロック解除の時の値
							m_guiData.m_SpritePartOption[i, 0].gameObject.SetActive(false);
							m_guiData.m_SpritePartOption[i, 2].gameObject.SetActive(false);
							m_guiData.m_SpriteRank[i].gameObject.SetActive(true);
							m_guiData.m_SpriteRank[i].spriteName = ClearRankType2SprName(mmdata.md_clearRank);
							m_guiData.m_SpritePartOption[i, 1].gameObject.SetActive(true);
							// Full combo and perfect combo each have their own icon; any other
							// combo status hides the icon.
							if (mmdata.md_comboStatus == MusicalData.ComboStatus.ACHIEVED_FULL)
							{
								m_guiData.m_SpritePartOption[i, 1].spriteName = "cmn_fcombo_icon";
							}
							else if (mmdata.md_comboStatus == MusicalData.ComboStatus.ACHIEVED_PERFECT)
							{
								m_guiData.m_SpritePartOption[i, 1].spriteName = "cmn_pcombo_icon";
							}
							else
							{
								m_guiData.m_SpritePartOption[i, 1].gameObject.SetActive(false);
							}
						}
						
						m_guiData.m_LabelAP[i].text = "AP:" + mmdata.mm_needAP;

					}
					// The event point badge shows when the drama bonus ratio of the song exceeds
					// 1.
					m_guiData.m_EventPtUp.SetActive(EventDataAccessor.Common.isEventEnable &&
					                                (EventDataAccessor.Drama.MusicalMstId2BonusRatio(data.UnionData.mm_mstID) > 1));
				}
				
				MusicalGameUtill.SetupUILabelByRank(m_guiData.m_LabelDifficultyRank, CurrentRank);
				// The play count always comes from the PART_B entry.
				m_guiData.m_LabelPlayNum.text = data.m_mgdBySegment[(int)MusicalData.Segment.PART_B].md_totalClearNum + "回";
				m_guiData.m_SpriteDirricultyPanel.color = MusicalGameUtill.Rank2Color(CurrentRank);
				m_guiData.m_ButtonRewardSprite.color = Color.white;
				
				string ltlStr = string.Empty;
				// Only the text output is used here: a non-empty time-limit string shows the
				// time-limit label.
				MusicalGameUtill.IsEnableByTime(data.UnionMstData, ref ltlStr);
				if(ltlStr != string.Empty)
				{
					m_guiData.m_LabelTimeLimit.text = ltlStr;
					m_guiData.m_LabelTimeLimit.transform.parent.gameObject.SetActive(true);
				}
				else
				{
					m_guiData.m_LabelTimeLimit.transform.parent.gameObject.SetActive(false);
				}
			}
			else
			{
				// NULLなので↓を読み込む
				data = m_musicalData[m_currentModeIndex].getData(m_musicalData[m_currentModeIndex].m_currentDataIndex, 0);
				m_guiData.m_LabelCurrentTitle.text = data == null ? "？？？？" : data.UnionData.mm_title;
				m_guiData.m_SpriteDirricultyPanel.color = MusicalGameUtill.Rank2Color(CurrentRank);
				m_guiData.m_LabelCurrentTitle.text = data == null ? "？？？？" : data.m_mstGroup.name;
				m_guiData.m_LabelCurrentSubTitle.text = data == null ? "？？？？？？？？" : data.m_mstGroup.flavor_text;
				if(data != null)
				{
					m_guiData.m_SpriteAttribute.spriteName = AttributeType2SprName(data.UnionData.mm_attribute);
				}
				MusicalGameUtill.SetupUILabelByRank(m_guiData.m_LabelDifficultyRank, CurrentRank);
				for (int i = 0; i < m_guiData.m_SpriteLevelIcon.Length; i++)
				{
					m_guiData.m_SpriteLevelIcon[i].color = offStarColor;
				}
				if(data != null)
				{
					m_guiData.m_SpriteComingSoon.gameObject.SetActive(true);
				}
				m_guiData.m_ButtonRewardSprite.color = Color.gray;
				
				int partNum = 4;
				for (int i = 0; i < partNum; i++)
				{
					m_guiData.m_SpritePartOption[i, 0].gameObject.SetActive(true);
					m_guiData.m_SpritePartOption[i, 1].gameObject.SetActive(false);
					m_guiData.m_SpritePartOption[i, 2].gameObject.SetActive(false);
					m_guiData.m_SpriteRank[i].gameObject.SetActive(false);
				}
			}
		}
		#region ButtonEvent
		// ---------------------------------
		// ダウンロード
		// ---------------------------------
		public void OnClickDownloadButton()
		{
			// Asks for confirmation; OnClickDownloadDialog receives the button index, where 1
			// means OK.
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> table = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			table.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
			table.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			m_cmnDialog.Open("楽曲データのダウンロード", "楽曲データをダウンロードします。\nよろしいですか？", table, false, OnClickDownloadDialog, null, new Vector2(680f, 300f));
		}
		
		// ---------------------------------
		// ダウンロードダイアログコールバック
		// ---------------------------------
		private void OnClickDownloadDialog(int idx)
		{
			if(idx == 1)
			{
				SelectorMusicalData data = currentMusicalData;
				// The screen switches to download only if the song still needs one. Otherwise a
				// retry notice opens with this same callback, whose only button then starts the
				// check again.
				if(data.m_isNeedDownload)
				{
					// The chosen song is stored so that setup can reopen it after the download.
					Singleton<RhythmRamData>.GetInstance().playMusicalId = data.UnionData.mm_mstID;
					GameObject.Find("SelMusicalManager").GetComponent<SelMusicalManager>().GoToDonwLoad();
				}
				else
				{
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> table = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					table.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
					m_cmnDialog.Open("楽曲データのダウンロード", "ダウンロードできませんでした。\nもう一度ダウンロードボタンを押してください。", table, false, OnClickDownloadDialog, null, new Vector2(680f, 300f));
				}
			}
		}
		#endregion

		// ---------------------------------
		// 
		// ---------------------------------
		private int ButtonName2PartIndex(string name)
		{
			// Maps the tapped object's name to a part index 0–3, where the event play button
			// counts as the full part. It maps the reward and ranking buttons to 5 and 6, and
			// unknown names to −1, which callers ignore.
			switch(name)
			{
			case "SpritePartPanel0": return 0;
			case "SpritePartPanel1": return 1;
			case "SpritePartPanel2": return 2;
			case "SpritePartPanel3": return 3;
			case "ButtonEventPlay3": return 3;
			case "ButtonReward_5": return 5;
			case "ButtonRanking": return 6;
			default: return -1;
			}
		}

		// ---------------------------------
		// 
		// ---------------------------------
		private IEnumerator LoadRankingData(SelectorMusicalData _smdata, int _part,bool _eventFlag)
		{
			// Requests the ranking for the song's PART_B ranking id, waits until the request
			// manager is idle, then opens the reward window in ranking form.
			MonoSingleton<RequestManager>.GetInstance().RequestMusicalRankingList(_smdata.m_mgdBySegment[(int)MusicalData.Segment.PART_B].md_ranking_manager_id, true, true, true);
			while( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() )
			{
				yield return null;
			}
			m_selRhythmReward.OpenWindow(_smdata, _part, _eventFlag, true);
		}
		// ---------------------------------
		// 
		// ---------------------------------
		public void ButtonOpenRewardWindow()
		{
			// タッチされているボタンの名前でどの部位のウィンドウを開くかを決定
			if(UICamera.hoveredObject != null)
			{
				// 項目が無い場合は開かない。
				if(currentMusicalData != null)
				{
					// The part comes from the object under the pointer. The event-tab flag here
					// means event mode during a score event.
					int buttonIndex = ButtonName2PartIndex(UICamera.hoveredObject.name);
					if(buttonIndex >= 0)
					{
						bool isDispEventTab = (ModeIndex2Mode[m_currentModeIndex] == MusicalData.Type.EVENT) && (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE);

						int currentDifficulty = currentMusicalData == null ? 0 : currentMusicalData.UnionData.mm_level;
						
						int currentButtonIndex = buttonIndex == SelRhythmRewardController.DetailButton ? 3 : buttonIndex;

						// ランキングボタンだった時
						if((PartIndex2Segment[currentButtonIndex] == MusicalData.Segment.FULL) && (currentMusicalData.m_mgdBySegment[(int)MusicalData.Segment.PART_B].md_ranking_manager_id != 0))
						{
							StartCoroutine(LoadRankingData(currentMusicalData, buttonIndex, isDispEventTab));
						}
						else
						{
							m_selRhythmReward.OpenWindow(currentMusicalData, buttonIndex, isDispEventTab);
						}
					}
				}
				else
				{
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> table = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					table.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
					// Without data at this rank, a not-yet-released notice opens instead.
					m_cmnDialog.Open("未配信です", "この演目はまだ配信されていません。\n情報公開を待っててね！", table, false, null, null, new Vector2(800f, 300f));
				}
			}
		}

		// ---------------------------------
		// 
		// ---------------------------------
		public void ButtonOpenRankingWindow()
		{
			// タッチされているボタンの名前でどの部位のウィンドウを開くかを決定
			if(UICamera.hoveredObject != null)
			{
				SelectorMusicalData data = currentMusicalData;
				if(data != null)
				{
					int buttonIndex = ButtonName2PartIndex(UICamera.hoveredObject.name);
					if(buttonIndex >= 0)
					{
						bool isDispEventTab = (ModeIndex2Mode[m_currentModeIndex] == MusicalData.Type.EVENT) && (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE);
						m_selRhythmRanking.OpenWindow(data, buttonIndex, isDispEventTab);
					}
				}
			}
		}


		// ---------------------------------
		// 
		// ---------------------------------
		public void ButtonDecideMusical()
		{
			if(UIButtonCustom.current != null)
			{
				// Checks run in this order: lock, time window, event tickets, max AP, current AP
				// (skipped in tutorial mode 2). The first that fails shows a dialog. Passing all
				// of them sets EFFECT_WAIT and moves to casting for event songs or to friend
				// selection otherwise.
				int buttonIndex = ButtonName2PartIndex(UIButtonCustom.current.transform.name);
				SelectorMusicalData data = currentMusicalData;
				if(data != null && buttonIndex >= 0)
				{
					string noUseText = string.Empty;
					// ロックなら選択出来ない
					MusicalGameData mgdata  = data.m_mgdBySegment[(int)(PartIndex2Segment[buttonIndex  ])];
					MasterData.PerformMst mst = data.m_mstBySegment[(int)(PartIndex2Segment[buttonIndex])];
					 
					m_decideMusicalData = mgdata;
					// ロック
					if(mgdata.md_playStatus == MusicalData.PlayStatus.LOCK)
					{
						List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> table = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
						table.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
						m_cmnDialog.Open("開放条件", Utility.ColorDefaultTextStr + mgdata.mm_unlockText, table,false,null, Color.white, new Vector2(800f, 300f));
						return;
					}
					// 期間
					else if(!MusicalGameUtill.IsEnableByTime(mst, ref noUseText))
					{
						List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> table = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
						table.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
						m_cmnDialog.Open("プレイ期間外です", "この演目は期間外のため\nプレイできません。", table, false, null, null, new Vector2(680f, 300f));
						return;
					}
					// イベント中のため、足りない場合は表示する。
					else if ((ModeIndex2Mode[m_currentModeIndex] == MusicalData.Type.EVENT) &&
					    mgdata.mm_needAP > EventDataAccessor.Score.UserTicketNum)
					{
						List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> table = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
						table.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
						m_cmnDialog.Open("注意", "プレイするために必要なチケット数が足りません。\n\n通常演目や特別演目をプレイすると\nチケットを入手できます", table);
						return;
					}
					else if ((Singleton<UserStatus>.GetInstance().playerState != null) &&
							 (mgdata.mm_needAP > Singleton<UserStatus>.GetInstance().playerState.SpMax) &&
					    	 (ModeIndex2Mode[m_currentModeIndex] != MusicalData.Type.EVENT))
					{
						List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> table = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
						table.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
						// The max-AP case shows a notice but does not return or change the step;
						// the screen stays in POLLING.
						m_cmnDialog.Open("最大ＡＰが不足しています",
						                 Utility.ColorDefaultTextStr +
						                 "この演目をプレイするには\nＡＰが " + mgdata.mm_needAP + " 必要です",
						                 table, false, null, Color.white, new Vector2(670f, 300f));
					}
					else if ((m_tutorialMode != 2) && 
						(Singleton<UserStatus>.GetInstance().playerState != null) &&
						(mgdata.mm_needAP > Singleton<UserStatus>.GetInstance().playerState.localSp) &&
					    (ModeIndex2Mode[m_currentModeIndex] != MusicalData.Type.EVENT))
					{
						// やっぱり回復薬の開放を検討
						if (Singleton<UserStatus>.GetInstance().GetItemStockNumByType(ItemData.TYPE.HEAL) != 0)
						{
							List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> table = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
							table.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "夢石で回復する"));
							table.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "AP回復薬で回復する"));
							m_cmnDialog2.Open("ＡＰが不足しています",
							                  Utility.ColorDefaultTextStr + "APを回復する方法を選んでください\n\n\n\n",
							                  table, true, StaminaRecoveryCallBack, Color.white);
							
						}
						else
						{
							OpenStaminaRecoveryWindowByStone();
						}
						m_step = STEP.INFO_BY_STAMINA;
						return;
					}
					else
					{
						m_step = STEP.EFFECT_WAIT;
						// 選択
						if (ModeIndex2Mode[m_currentModeIndex] == MusicalData.Type.EVENT)
						{
							GameObject.Find("SelMusicalManager").GetComponent<SelMusicalManager>().GoToCasting();
						}
						else
						{
							GameObject.Find("SelMusicalManager").GetComponent<SelMusicalManager>().GoToFriend();
						}
					}
				}
			}
		}
		
		// ---------------------------------
		// 
		// ---------------------------------
		public void StaminaRecoveryCallBack(int idx)
		{
			// −1 cancels back to POLLING, 1 opens the AP potion dialog, and any other index goes
			// to jewel recovery.
			if(idx == -1)
			{
				m_step = STEP.POLLING;
			}
			// 回復薬
			else if(idx == 1)
			{
				m_itemUseDialog.Open("ＡＰの回復", "[FB60AA]ＡＰ回復薬[343434]を使用しますか？","ＡＰを回復しました！", ItemData.TYPE.HEAL, ItemUseCallBack);
			}
			// 石
			else
			{
				OpenStaminaRecoveryWindowByStone();
			}
		}
		
		// ---------------------------------
		// 
		// ---------------------------------
		private void OpenStaminaRecoveryWindowByStone()
		{
			// Enough jewels for the cost opens the use dialog (StoneUseCallBack). Fewer opens the
			// buy dialog (StoneBuyCallBack).
			if(Singleton<UserStatus>.GetInstance().playerState.jewel >= m_apRecoveryJewelNum)
			{
				List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> table = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
				table.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
				table.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "使う"));
				m_cmnDialog.Open("ＡＰが不足しています", Utility.ColorDefaultTextStr + 
				                 "夢石を"+ Utility.ColorStoneTextStr + m_apRecoveryJewelNum + "個" + Utility.ColorDefaultTextStr + " 使うと\nＡＰを全回復することができます。\n\n" + 
				                 "所持夢石："+ Utility.ColorStoneTextStr + Singleton<UserStatus>.GetInstance().playerState.jewel + "個", table, false, StoneUseCallBack, Color.white);
			}
			else
			{
				List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> table = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
				table.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
				table.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "購入する"));
				m_cmnDialog.Open("ＡＰが不足しています", Utility.ColorDefaultTextStr + 
				                 "夢石を" + Utility.ColorStoneTextStr + m_apRecoveryJewelNum + "個" + Utility.ColorDefaultTextStr + " 使うと\nＡＰを全回復することができます。\n\n夢石を購入しますか？\n\n" + 
				                 "所持夢石：" + Utility.ColorStoneTextStr + Singleton<UserStatus>.GetInstance().playerState.jewel + "個", table, false, StoneBuyCallBack, Color.white);
			}
		}
		
		// ---------------------------------
		// 
		// ---------------------------------
		private int m_preSp = 0;
		/// <summary>
		/// Set when the heal requests are sent; Update in INFO_BY_STAMINA clears it once requests
		/// end and shows the result, so the result appears only once. m_preSp keeps the AP before
		/// the heal for that message.
		/// </summary>
		bool isRequestHealStamina = false;
		public void StoneUseCallBack(int idx)
		{
			if(idx == 1)
			{
				m_preSp = Singleton<UserStatus>.GetInstance().playerState.localSp;
				// 回復リクエスト & プレイヤー更新
				MonoSingleton<RequestManager>.GetInstance().RequestOrderHealStamina(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true, true, true);
				
				isRequestHealStamina = true;
			}
			else
			{
				m_step = STEP.POLLING;
			}
		}
		
		// ---------------------------------
		// 
		// ---------------------------------
		public void StoneUseFinishCallBack(int idx)
		{
			m_step = STEP.POLLING;
		}
		
		// ---------------------------------
		// 
		// ---------------------------------
		public void StoneBuyCallBack(int idx)
		{
			// Buying opens the shop dialog under the menu; both choices return to POLLING.
			if(idx == 1)
			{
				m_menuDisp.transform.FindChild("ShopDialog").gameObject.SetActive(true);
				m_step = STEP.POLLING;
			}
			else
			{
				m_step = STEP.POLLING;
			}
		}
		
		// ---------------------------------
		// 
		// ---------------------------------
		public void ItemUseCallBack()
		{
			// The item dialog reports whether an item was used, but either way the screen returns
			// to POLLING.
			if(!m_itemUseDialog.IsUse)
			{
			}
			m_step = STEP.POLLING;
		}

		// ---------------------------------
		// 
		// ---------------------------------
		public void ButtonChangeDifficulty()
		{
			// Cycles the rank of the current mode. For example, without expert data it goes
			// 0→1→2→0, and with expert data it goes 0→1→2→3→0. The difficulty button is disabled
			// until ChangeRank re-enables it.
			bool isEx = m_musicalData[m_currentModeIndex].hasExpert;
			int dataMaxNum = isEx ? MAX_RANK : (MAX_RANK - 1);
			int nextRankIndex = (m_musicalData[m_currentModeIndex].m_currentRankIndex + 1) % dataMaxNum;
			
			nextRankIndex %= dataMaxNum;
			m_musicalData[m_currentModeIndex].m_currentRankIndex = nextRankIndex;
			
			ButtonDifficultChange();
			m_guiData.m_ButtonDifficulty.GetComponent<BoxCollider>().enabled = false;
			m_step = STEP.EFFECT_WAIT;
			// StopCoroutine with a name only stops coroutines started with that name, so
			// ChangeRank is always started by string.
			StopCoroutine("ChangeRank");
			StartCoroutine("ChangeRank");
		}

		// ダミーオブジェクトの履歴用
		private List<UIWidget> dummyList = new List<UIWidget>();

		// ---------------------------------
		// 
		// ---------------------------------
		private IEnumerator ChangeRank()
		{
			// Cross-slide for a rank change. Copies of the part panels and coming-soon sprite stay
			// as the old view while the real ones jump 130 units left. Over 12 steps of 0.01 s
			// both move right by 130/12 each step, the copies fade out, the real ones fade in, and
			// colours ramp up.
			m_guiData.m_ContainerEffect.gameObject.SetActive(false);
			float offset = 130.0f;

			// バーのインスタンス生成
			foreach(var item in m_guiData.m_SpritePartPanel)
			{
				GameObject go = (GameObject )Instantiate(item.gameObject);
				go.transform.parent = item.transform.parent;
				dummyList.Add(go.transform.GetComponent<UIWidget>());
				
				go.transform.localPosition = item.transform.localPosition;
				go.transform.localScale    = item.transform.localScale;
				
				item.transform.localPosition -= new Vector3(offset, 0, 0);
			}

			// Coming
			{
				GameObject go = (GameObject )Instantiate(m_guiData.m_SpriteComingSoon.gameObject);
				go.transform.parent = m_guiData.m_SpriteComingSoon.transform.parent;
				dummyList.Add(go.transform.GetComponent<UIWidget>());
				
				go.transform.localPosition = m_guiData.m_SpriteComingSoon.transform.localPosition;
				go.transform.localScale    = m_guiData.m_SpriteComingSoon.transform.localScale;
			}
			m_guiData.m_SpriteComingSoon.transform.localPosition -= new Vector3(offset, 0, 0);
			
			
			int currentDifficulty = currentMusicalData == null ? 0 : currentMusicalData.UnionData.mm_level;
			Color32 diffColor = MusicalGameUtill.Rank2Color(CurrentRank);
			m_guiData.m_SpriteDirricultyPanel.color = new Color32(0, 0, 0, 255);
			
			// ボタンの描画停止系
			UpdateAllBar();
			
			for(int i = 0; i < currentDifficulty; i++)
			{
				m_guiData.m_SpriteLevelIcon[i].color = offStarColor;
			}
			
			
			m_guiData.m_SpriteDirricultyPanel.color = new Color32(0, 0, 0, 255);
			
			// リスト式
			float cnt = 12;
			Color32 onStartColor         = MusicalGameUtill.Rank2Color(CurrentRank);
			for(int i = 0; i < cnt; i++)
			{
				float pow = i / cnt;
				for(int j = 0; j < m_guiData.m_SpritePartPanel.Length; j++)
				{
					m_guiData.m_SpritePartPanel[j].transform.localPosition += new Vector3(offset / cnt, 0, 0);
					m_guiData.m_SpritePartPanel[j].color = new Color(1f,1f,1f,pow);
				}
				m_guiData.m_SpriteComingSoon						.transform.localPosition += new Vector3(offset / cnt, 0, 0);
				
				m_guiData.m_SpriteComingSoon.color = new Color(1f,1f,1f,pow);

				for(int j = 0; j < dummyList.Count; j++)
				{
					dummyList[j].transform.localPosition += new Vector3(offset / cnt, 0, 0);
					dummyList[j].color = new Color(1f,1f,1f, 1f - pow);
				}
				
				yield return new WaitForSeconds(0.01f);
				
				m_guiData.m_ButtonRewardSprite.color = new Color32((byte)(diffColor.r * pow), (byte)(diffColor.g * pow), (byte)(diffColor.b * pow), 255);
				
				m_guiData.m_SpriteDirricultyPanel.color = new Color32((byte)(diffColor.r * pow), (byte)(diffColor.g * pow), (byte)(diffColor.b * pow), 255);
				
				m_guiData.m_LabelCurrentSubTitle.color = new Color32((byte)(255f * pow), (byte)(255f * pow), (byte)(255f * pow), 255);
				m_guiData.m_SpriteAttribute.color = new Color32((byte)(255f * pow), (byte)(255f * pow), (byte)(255f * pow), 255);
				
				// One more level star lights in each of the 12 steps until the song's level is
				// reached.
				if(currentDifficulty > i)
				{
					m_guiData.m_SpriteLevelIcon[i].color = onStartColor;
				}
			}
			
			m_guiData.m_SpriteDirricultyPanel.color = onStartColor;
			m_guiData.m_LabelCurrentSubTitle.color = new Color32(255, 255, 255, 255);
			
			if(currentMusicalData != null)
			{
				m_guiData.m_ButtonRewardSprite.color = Color.white;
			}
			else
			{
				m_guiData.m_ButtonRewardSprite.color = Color.gray;
			}
			
			m_guiData.m_SpriteAttribute.color     = new Color32(255, 255, 255, 255);
			for(int j = 0; j < m_guiData.m_SpritePartPanel.Length; j++)
			{
				m_guiData.m_SpritePartPanel[j].color = new Color(1f,1f,1f,1f);
			}
			for(int j = 0; j < dummyList.Count; j++)
			{
				Destroy(dummyList[j].gameObject);
			}
			dummyList.Clear();

			// Re-enables the difficulty button and returns to POLLING. In tutorial mode, reaching
			// rank 2 advances from EXPLAN_DIFFICULT to SELECT_DIFFICULT, and reaching rank 0
			// during SELECT_PARTS returns to TUTORIAL_WAIT.
			m_guiData.m_ButtonDifficulty.GetComponent<BoxCollider>().enabled = true;
			m_step = STEP.POLLING;

			if (m_tutorialMode == 2)
			{
				if (m_musicalData[m_currentModeIndex].m_currentRankIndex == 2)
				{
					if (m_tutorialStep == TUTORIALSTEP.EXPLAN_DIFFICULT)
					{
						m_selRhythmTutorial.RequestMeaage(6);
						m_selRhythmTutorial.m_emphasisSprite[7].SetActive(false);
						m_tutorialStep = TUTORIALSTEP.SELECT_DIFFICULT;
						m_step = STEP.TUTORIAL_WAIT;
					}
				}
				else if (m_musicalData[m_currentModeIndex].m_currentRankIndex == 0)
				{
					if (m_tutorialStep == TUTORIALSTEP.SELECT_PARTS)
					{
						m_step = STEP.TUTORIAL_WAIT;
					}
				}
			}
		}

		// ---------------------------------
		// 
		// ---------------------------------
		public void ButtonDifficultChange()
		{
			// Shows only the colour object of the current rank on the difficulty button.
			for (int i = 0; i < MAX_RANK; i++)
			{
				if(m_musicalData[m_currentModeIndex].m_currentRankIndex == i)
				{
					m_guiData.m_ButtonDifficultyColor[i].gameObject.SetActive(true);
				}
				else
				{
					m_guiData.m_ButtonDifficultyColor[i].gameObject.SetActive(false);
				}
			}
		}

		// ---------------------------------
		// 掴みの演出を入れるならここ
		// ---------------------------------
		public void ButtonChangeMode()
		{
			// The mode switch starts only from POLLING, so repeated taps during the animation are
			// ignored.
			if(m_step == STEP.POLLING)
			{
				m_step = STEP.CHANGE_MODE;
				StartCoroutine(MusicalChangeModeEffect());
			}
		}

		// ---------------------------------
		// 
		// ---------------------------------
		public void ButtonUDCursor()
		{
			var sv = m_guiData.m_SpringPanel;
			// Snaps the spring target to an item boundary and moves one item. Integer division
			// cuts toward zero, so 3 is added away from zero first. For example, 1278 becomes
			// 1281, then 1280, and Down makes it 1920. A bounded list refuses targets outside the
			// range from 0 to 640 times the count.
			int nowTargetIndex = (int)(sv.target.y + (sv.target.y >= 0 ? 3 : -3)); // 0に足元をすくわれるので3だけ変える
			nowTargetIndex = nowTargetIndex / 640 * 640;
			nowTargetIndex += UIButtonCustom.current.name == "ButtonCursorD" ? 640 : -640;
			if (m_musicalData[m_currentModeIndex].EnableMusicalNum >= EnableWrapNum ||
			    (nowTargetIndex >= 0 && nowTargetIndex < m_musicalData[m_currentModeIndex].m_enableMusicalNum[0] * 640))
			{
				sv.target.y = nowTargetIndex;
				sv.enabled = true;
			}
		}

		public void ButtonEventBanner()
		{
			// Banners do nothing without a session key or a host. The list index comes from the
			// button's name, which SetupMusicalGameData set.
			if (m_infoList.Count >= 1)
			{
				if ((Singleton<UserStatus>.GetInstance().sKey == null) || MonoSingleton<RequestManager>.GetInstance().isNoHost)
				{
					return;
				}
				int selectedIndex = int.Parse(UIButton.current.transform.name);
				Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false);

				// Scene id chooses the target scene; an event-top banner opens the top screen of
				// the active event type.
				switch ((PlayerData.BannerInfo.SCENE_ID)m_infoList[selectedIndex].scene_id)
				{
				case PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST:
					m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.REWARD_QUEST);
					break;
				case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:
					switch (EventDataAccessor.Common.configType)
					{
					case EventDataAccessor.ConfigType.SCORE:
						m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_SCORE);
						break;
					case EventDataAccessor.ConfigType.DRAMA:
						m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_DRAMA);
						break;
					case EventDataAccessor.ConfigType.THEATER:
						m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_SNS);
						break;
					}
					break;
				case PlayerData.BannerInfo.SCENE_ID.GACHA:
					m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GACHA);
					break;
				}
			}
		}
		
		/// <summary>
		/// Set by the drama merge when event groups were placed into special mode. UpdateOption
		/// then shows the event badge on the normal mode.
		/// </summary>
		private bool dramaMusicalExist = false;

		public static string AttributeType2SprName(CardData.ATTRIBUTE type)
		{
			switch (type)
			{
			case CardData.ATTRIBUTE.ALL:	return "common_all_icon";
			case CardData.ATTRIBUTE.MUSIC:	return "common_music_icon";
			case CardData.ATTRIBUTE.DANCE:	return "common_dance_icon";
			default:						return "common_story_icon";
			}
		}

		/// <summary>
		/// Unknown clear types use the D sprite.
		/// </summary>
		public static string ClearRankType2SprName(MusicalData.ClearType type)
		{
			switch (type)
			{
			case MusicalData.ClearType.S: return "musical_select_rank_s";
			case MusicalData.ClearType.A: return "musical_select_rank_a";
			case MusicalData.ClearType.B: return "musical_select_rank_b";
			case MusicalData.ClearType.C: return "musical_select_rank_c";
			default: return "musical_select_rank_d";
			}
		}

		/// <summary>
		/// Pattern 0 gives star sprites and pattern 1 gives text sprites for EASY to HARD. EXPERT
		/// or any other pattern gives an empty string.
		/// </summary>
		public static string RankType2SprName(MusicalData.Rank type,int pattern)
		{
			switch (pattern) {

				case 0:
					switch (type)
					{
					case MusicalData.Rank.EASY:   return "star_easy";
					case MusicalData.Rank.NORMAL: return "star_normal";
					case MusicalData.Rank.HARD:   return "star_hard";
					}
					break;	
				
				case 1:
					switch (type)
					{
					case MusicalData.Rank.EASY:   return "text_easy_difficulty";
					case MusicalData.Rank.NORMAL: return "text_normal_difficulty";
					case MusicalData.Rank.HARD:   return "text_hard_difficulty";
					}
					break;	
				}

			return string.Empty;
		}
		/// <summary>
		/// Per-mode selector state: a grid of rank × song slot and a filled count per rank. It also
		/// holds the mode's current song index, which is kept between mode switches, and the
		/// current rank index.
		/// </summary>
		private class SelectorModeData
		{
			public int m_currentDataIndex = 0;
			public int m_currentRankIndex = 0;
			public bool hasNew            = false;
			public SelectorMusicalData[,] m_data = new SelectorMusicalData[MAX_RANK,MAX_DATA];
			public int[] m_enableMusicalNum = new int[MAX_RANK];
			
			public SelectorMusicalData currentData{get{return m_data[m_currentRankIndex,m_currentDataIndex];}}
			/// <summary>
			/// Returns null for a song index outside 0–99 instead of throwing. A rank of −1 means
			/// the current rank; the rank itself is not range-checked.
			/// </summary>
			public SelectorMusicalData getData(int dataIndex, int rankIndex = -1)
			{
				if(m_data.GetLength(1) <= dataIndex || dataIndex < 0)
					return null;
				
				return m_data[rankIndex != -1 ? rankIndex : m_currentRankIndex, dataIndex];
			}
			/// <summary>
			/// Jacket names always come from the EASY row, so all ranks of a song share one jacket.
			/// It returns empty for out-of-range or missing entries, and callers skip empty names.
			/// </summary>
			public string getJacketName(int dataIndex)
			{
				if(m_data.GetLength(1) <= dataIndex || dataIndex < 0)
					return string.Empty;

				if(m_data[0, dataIndex] == null || m_data[0, dataIndex].UnionData == null)
				{
					return string.Empty;
				}
				return m_data[0,dataIndex].UnionData.GetJacketFileName(MonoSingleton<RequestManager>.GetInstance().isNoHost || Singleton<RhythmTestData>.GetInstance().isDummyJacketAndBg);
			}
			/// <summary>
			/// Expert counts as present when any expert slot was filled; ButtonChangeDifficulty
			/// then cycles through four ranks.
			/// </summary>
			public bool hasExpert { get { return m_enableMusicalNum[MAX_RANK - 1] > 0;} }
			/// <summary>
			/// The list length of a mode is the number of EASY entries.
			/// </summary>
			public int  EnableMusicalNum { get { return m_enableMusicalNum[0];}}
		}
	}
}
