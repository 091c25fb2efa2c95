/*
 * Shows the reward, world and ranking information window for one song in the rhythm game, built
 * from a SelectorMusicalData that holds one MusicalGameData per segment. Awake caches the panels
 * and hides the window. OpenWindow fills the reward pages for either one part or all four, then
 * shows the window. While the window is active, Update drives ScrollContents every frame.
 * ScrollContents follows the scrolled page and redraws the title and summary labels for the
 * selected part. Tab and sort callbacks switch which panel is visible, and OnClickBtnDecide plays
 * the close tween, which hides the window and runs m_finishCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm {

	public class SelRhythmRewardController : MonoBehaviour
	{
		public enum RewardType
		{
			NO = 0,
			Rank,
			Combo,
			Special,
			Interior,
			MAX,
		}

		//他で使わないと思われるので、列挙型を使用する為この値を除外。
		public static int PartNum = 4;
		/// <summary>
		/// A parts value equal to this opens the multi-part view; any other value is taken as a
		/// part index into PartIndex2Segment.
		/// </summary>
		public static int DetailButton = 5;
		/// <summary>
		/// Maps a part index (0 to PartNum-1) to its segment, whose int value indexes
		/// m_mgdBySegment; index 3 is FULL, which the multi-part view starts on.
		/// </summary>
		private static readonly List<MusicalData.Segment> PartIndex2Segment = new List<MusicalData.Segment> (){
			MusicalData.Segment.PART_A,
			MusicalData.Segment.PART_B,
			MusicalData.Segment.PART_C,
			MusicalData.Segment.FULL,
		};

		/// <summary>
		/// TabIndex2Segment lists these in tab-button order (Ranking, Reward, World), the same
		/// order as m_informationPanel, so a tab index picks both the panel and its type.
		/// </summary>
		public enum TabType
		{
			NO = 0,
			Reward,
			World,
			Ranking,
			MAX,
		}

		//他のタブで使わないと思われるので、列挙型を使用する為この値を除外。
		private static readonly List<TabType> TabIndex2Segment = new List<TabType> (){
			TabType.Ranking,
			TabType.Reward,
			TabType.World,
		}; 

		/// <summary>
		/// Sort-panel index to reward type; the order matches m_rewardPanel, SortTextList and the
		/// page panels, so one index selects all of them.
		/// </summary>
		private static readonly List<RewardType> RewardIndex2Segment = new List<RewardType> (){
			RewardType.Rank,
			RewardType.Combo,
			RewardType.Special,
			RewardType.Interior,
		}; 

		/// <summary>
		/// Run by OnFinishedScale after the close tween ends and the window is hidden; may be left
		/// null.
		/// </summary>
		public EventDelegate m_finishCallback;

		private TabButtonManager m_tabButtonManager;

		/// <summary>
		/// Index order follows the tabs: 0 ranking, 1 reward, 2 world.
		/// </summary>
		private UIPanel[] m_informationPanel = new UIPanel[3];
		private UIPanel[] m_rewardPanel = new UIPanel[4];

		private TweenScale m_tweenScale;
		private PanelTitle m_panelTitle;
		private PanelRankReward m_panelRankReward;
		private PanelComboReward m_panelComboReward;
		private PanelSpecialReward m_panelSpecialReward;
		private PanelInteriorReward m_panelInteriorReward;
		private PanelWorld m_panelWorld;
		private SelectorMusicalData m_selectorMusicalData;
		private PanelCommonReward m_panelCommonReward;
		private SelRhythmRankingController m_selRhythmRanking;
		public SortPanelController m_sortPanel;
		public TextureLoderWrapper m_textureLoderWrapper;


		/// <summary>
		/// Part index of the page being shown; it indexes PartIndex2Segment, the part tabs and the
		/// per-part interior counters.
		/// </summary>
		private int m_selectPart;
		private int m_tabIndex;
		/// <summary>
		/// Set by SelectPage so that ScrollContents ignores the scroll panel's page until it
		/// reports m_selectPart; after that, m_selectPart follows the user's scrolling.
		/// </summary>
		private bool isTabChange;
		private bool isEventFlag;
		private bool isRankingFlag;
		/// <summary>
		/// True when the window was opened with DetailButton, so the user can scroll between all
		/// four parts.
		/// </summary>
		private bool isDetailButtonFlag;
		private int m_selectReward;
		/// <summary>
		/// Ensures the sort panel is set up only on the first visit to the reward tab; the flag is
		/// not reset when the window closes.
		/// </summary>
		private bool isFirstRewardOpen;

		/// <summary>
		/// Caches panels and helper wrappers by child path under SpriteWindow and then deactivates
		/// the object. Update therefore does not run until OpenWindow has set the tab manager and
		/// the song data.
		/// </summary>
		void Awake() {
			Transform transform = this.transform.FindChild ("SpriteWindow");

			m_tweenScale = transform.GetSafeComponent<TweenScale> ();
			m_informationPanel[0] = transform.FindChild ("PanelRhythmRanking").GetComponent<UIPanel>();
			m_informationPanel[1] = transform.FindChild ("PanelReward").GetComponent<UIPanel>();
			m_informationPanel[2] = transform.FindChild ("PanelWorld").GetComponent<UIPanel>();
			m_rewardPanel[0] = transform.FindChild ("PanelReward/PanelRankReward").GetComponent<UIPanel>();
			m_rewardPanel[1] = transform.FindChild ("PanelReward/PanelComboReward").GetComponent<UIPanel>();
			m_rewardPanel[2] = transform.FindChild ("PanelReward/PanelSpecialReward").GetComponent<UIPanel>();
			m_rewardPanel[3] = transform.FindChild ("PanelReward/PanelInteriorReward").GetComponent<UIPanel>();
			m_panelTitle = new PanelTitle (transform.FindChild ("PanelTitle"));
			m_panelRankReward = new PanelRankReward (transform.FindChild ("PanelReward/PanelRankReward"));
			m_panelComboReward = new PanelComboReward (transform.FindChild ("PanelReward/PanelComboReward"));
			m_panelSpecialReward = new PanelSpecialReward (transform.FindChild ("PanelReward/PanelSpecialReward"));
			m_panelInteriorReward = new PanelInteriorReward (transform.FindChild ("PanelReward/PanelInteriorReward"));
			m_panelCommonReward  = new PanelCommonReward (transform);
			m_panelWorld = new PanelWorld (transform.FindChild ("PanelWorld"));
			m_selRhythmRanking = transform.FindChild ("PanelRhythmRanking").GetComponent<SelRhythmRankingController> ();
			m_sortPanel = transform.FindChild ("PanelReward/SortPanel").GetComponent<SortPanelController> ();

			this.gameObject.SetActive (false);
		}

		void Start() {
		}

		/// <summary>
		/// Sort button captions, in RewardIndex2Segment order.
		/// </summary>
		private readonly List<string> SortTextList = new List<string> (){
			"ランク",
			"コンボ",
			"上演回数",
			"インテリア",
		};

		void Update() {
			ScrollContents ();
		}

		//タブ移動中には電源ボタンを押せなくする。
		public bool isMovingScrollView() {
			// Starts true and becomes false if any existing part scroll view is being dragged, so
			// callers enable their colliders only when nothing is being dragged.
			bool isMovingScrollFlag = true;
			for(int i=0; i<PartNum; i++) {
				if((m_panelCommonReward.m_scrollView[i] != null) && m_panelCommonReward.m_scrollView[i].isDragging)
				{
					isMovingScrollFlag = false;
				}
			}
			return isMovingScrollFlag;
		}

		/// <summary>
		/// Tab-button callback. It shows only the information panel at index, reapplies the current
		/// reward choice in case the reward tab was opened, and resets every page to m_selectPart.
		/// </summary>
		private void OnSwitchTab(int index)
		{
			m_tabIndex = index;

			foreach (var panel in m_informationPanel) 
			{
				panel.gameObject.SetActive (false);
			}
			m_informationPanel[m_tabIndex].gameObject.SetActive (true);


			m_tabButtonManager.SelectTab (m_tabIndex);


			// Does nothing unless the new tab maps to TabType.Reward.
			OnSwitchReward(m_selectReward);

			SelectPage ();
		}

		/// <summary>
		/// Shows only the reward panel at index, and only while the reward tab is current.
		/// Otherwise the index is not stored. Also used as the sort panel's callback, so it always
		/// returns true.
		/// </summary>
		private bool OnSwitchReward(int index)
		{
			if (TabIndex2Segment [m_tabIndex] == TabType.Reward) {

				m_selectReward = index;

				if(!isFirstRewardOpen) {
					// Passes this method as the sort panel's selection callback, so choosing a
					// sort entry switches the reward panel.
					m_sortPanel.Setting (SortTextList, OnSwitchReward, m_selectReward);
					isFirstRewardOpen = true;
				}

				foreach (var panel in m_rewardPanel) 
				{
					panel.gameObject.SetActive (false);
				}

				// Every one of the four mapped types activates the panel at the same index, so any
				// index from 0 to 3 shows exactly one panel.
				switch (RewardIndex2Segment [m_selectReward]) {
				case RewardType.Rank:
					m_rewardPanel [m_selectReward].gameObject.SetActive (true);
					break;
				case RewardType.Combo:
					m_rewardPanel [m_selectReward].gameObject.SetActive (true);
					break;
				case RewardType.Special:
					m_rewardPanel [m_selectReward].gameObject.SetActive (true);
					break;
				case RewardType.Interior:
					m_rewardPanel [m_selectReward].gameObject.SetActive (true);
					break;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns at once if the window is already open. Otherwise it stores the data and flags,
		/// picks the starting part, and builds the reward pages with SetupWindow. Single-part mode
		/// builds only the chosen part; the multi-part view builds all four. It then fills the
		/// world tab, activates the window and opens the ranking panel.
		/// </summary>
		public void OpenWindow(SelectorMusicalData _smgd, int _parts, bool _eventFlag = false, bool _rankingFlag = false)
		{
			if (this.gameObject.activeSelf) {
				return;
			}

			// Clears any leftover close handler so that the opening tween does not trigger
			// OnFinishedScale when it finishes.
			m_tweenScale.onFinished.Clear ();
			m_tweenScale.PlayForward ();

			Transform transform = this.transform.FindChild ("SpriteWindow");

			m_tabButtonManager = transform.FindChild ("PanelTab/ContainerTabs").GetComponent<TabButtonManager> ();
			m_tabButtonManager.switchEvent = OnSwitchTab;

			m_selectorMusicalData = _smgd;
			isEventFlag = _eventFlag;
			isRankingFlag = _rankingFlag;
			// Example: _parts 5 sets detail mode and starts on part 3 (FULL); _parts 1 starts on
			// PART_B without detail mode.
			if (_parts == DetailButton) {
				isDetailButtonFlag = true;
				m_selectPart = PartNum - 1;
			} else if (_parts != DetailButton) {
				isDetailButtonFlag = false;
				m_selectPart = _parts;
			}
			//VC版では上位パートを全て非表示に。
			for(int i=0; i<PartNum; i++) {
				// All part tabs, arrows and scroll views start hidden or disabled; only the
				// multi-part branch turns them back on.
				m_panelCommonReward.m_activeTab [i].SetActive (false);
				m_panelCommonReward.m_buttonArrow [i].SetActive (false);
				m_panelCommonReward.m_scrollView [i].enabled = false;
			}

			// An event opening always takes the single-part path, even with DetailButton, and then
			// shows part 3 only.
			if (isEventFlag || _parts != DetailButton) {
				MusicalGameData _mgd = m_selectorMusicalData.m_mgdBySegment [(int)PartIndex2Segment[m_selectPart]];
				SetupWindow (_mgd, m_selectPart);
				SelectPage ();

			} else {
				// Each part's page is filled from its own segment data, so the per-part interior
				// counters are set for all four.
				for(int i=0; i<PartNum; i++) {
					MusicalGameData _mgd = m_selectorMusicalData.m_mgdBySegment [(int)PartIndex2Segment[i]];
					SetupWindow(_mgd, i);
					SelectPage ();
				}
				for(int i=0; i<PartNum; i++) {
					m_panelCommonReward.m_activeTab [i].SetActive (true);
					m_panelCommonReward.m_buttonArrow [i].SetActive (true);
					m_panelCommonReward.m_scrollView [i].enabled = true;
				}
			}
			// Uses the data passed in, which is the same object just stored in
			// m_selectorMusicalData.
			SetupWorldSettingTab (_smgd);
			this.gameObject.SetActive (true);
			m_selRhythmRanking.OpenWindow (m_selectorMusicalData, m_selectPart, isRankingFlag);


			// m_tabIndex keeps its value from the last time the window was used, so a reopened
			// window returns to the same tab. The ranking panel is shown only when that tab is
			// index 0.
			m_tabButtonManager.SelectTab (m_tabIndex);
			m_informationPanel [0].gameObject.SetActive (m_tabIndex == 0);
		}

		/// <summary>
		/// Moves all four reward scroll panels to m_selectPart and marks a pending change for
		/// ScrollContents.
		/// </summary>
		private void SelectPage() {
			m_panelRankReward.m_scrollPanel.SetPageNo (m_selectPart);
			m_panelComboReward.m_scrollPanel.SetPageNo (m_selectPart);
			m_panelSpecialReward.m_scrollPanel.SetPageNo (m_selectPart);
			m_panelInteriorReward.m_scrollPanel.SetPageNo (m_selectPart);
			// Without this flag, ScrollContents could read a page number the scroll panel has not
			// reached yet and overwrite m_selectPart.
			isTabChange = true;
		}

		/// <summary>
		/// Starts the closing animation. The window is hidden only when the reverse tween finishes.
		/// </summary>
		public void OnClickBtnDecide()
		{
			EventDelegate finish = new EventDelegate ();
			finish.Set (this, "OnFinishedScale");
			// The delegate is added as one-shot and calls OnFinishedScale by name, so it runs once
			// and is removed.
			EventDelegate.Add (m_tweenScale.onFinished, finish, true);
			m_tweenScale.PlayReverse ();
		}

		/// <summary>
		/// End of the close tween: turns the tween off, hides the window, then runs the finish
		/// callback if one is set.
		/// </summary>
		public void OnFinishedScale()
		{
			m_tweenScale.enabled = false;
			this.gameObject.SetActive (false);

			if (m_finishCallback != null) {
				m_finishCallback.Execute ();
			}
		}

		/// <summary>
		/// Fills the four reward pages of one part from mgd: rank, combo, play-count and interior
		/// rewards. It also stores that part's interior reward totals, which ScrollContents later
		/// shows.
		/// </summary>
		private void SetupWindow(MusicalGameData mgd, int parts)
		{



			//ランクごとの報酬
			for (int i = 0; i < 4; i++) {

				//この曲のランクが、報酬ランクを超えているかどうか
				bool isUnlocked = mgd.md_playStatus == MusicalData.PlayStatus.CLAER && (int)mgd.md_clearRank > i;
				// A reward is shown as obtained only when the song is cleared and the rank's int
				// value is greater than the slot. Example: a rank worth 2 unlocks slots 0 and 1,
				// and slots 2 and 3 stay locked.
				GameObject go = m_panelRankReward.m_rewardContains[parts].transform.SafeFind("_SpriteRankReward" + i).gameObject;
				go.transform.SafeFind("SpriteOption").GetComponent<UISprite>().spriteName = !isUnlocked ? "rankpresent_lock" : "rankpresent_got";
				go.transform.SafeFind("LabelInfo").GetComponent<UILabel>().text = mgd.mm_rankRewardList [i].GetRewardText ();
				go.transform.SafeFind("SpriteReward").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture( mgd.mm_rankRewardList [i].GetTextureName(true));
			}
			//全てコンプしたかどうか
			m_panelRankReward.m_rewardContains[parts].transform.SafeFind("SpriteComplete").gameObject.SetActive (mgd.md_playStatus == MusicalData.PlayStatus.CLAER && mgd.md_clearRank == MusicalData.ClearType.S);


			//コンボごとの報酬
			int[] _val = {mgd.md_getComboRewardFlag};
			// BitArray built from an int lists the bits lowest first. Example: a flag of 5 sets
			// bits 0 and 2, so combo rewards 0 and 2 are shown as obtained.
			BitArray ary = new BitArray(_val);
			for (int i = 0; i < MusicalData.MAX_COMBO_REWARD_TYPE_NUM; i++) {
				GameObject go = m_panelComboReward.m_PanelCombo [parts].transform.FindChild ("SpriteComboReward" + i).gameObject;
				// Slots past the reward list or with type 0 are hidden; the rest always show their
				// rarity icon.
				if(i < mgd.mm_allComboRewardList.Length && (int)mgd.mm_allComboRewardList[i].type != 0)
				{
					UIPanel panel = go.transform.FindChild ("Panel").GetComponent<UIPanel>();
					panel.transform.FindChild ("Sprite").GetComponent<UISprite> ().spriteName = mgd.mm_allComboRewardList [i].GetSelectorRarityIcon ();
					if (ary [i]) {
						panel.transform.FindChild ("LabelInfo").GetComponent<UILabel>().color = Color.black;
						panel.transform.FindChild ("LabelInfo").GetComponent<UILabel> ().text = mgd.mm_allComboRewardList [i].GetRewardText ();
						panel.transform.FindChild ("TextureRewrd").GetComponent<UITexture> ().mainTexture = m_textureLoderWrapper.GetTexture ( mgd.mm_allComboRewardList [i].GetTextureName(true));
					}else{
						// A reward not yet obtained is shown in pink with "？？？" and no texture.
						panel.transform.FindChild ("LabelInfo").GetComponent<UILabel>().color = new Color32 (235, 84, 155, 255);
						panel.transform.FindChild ("LabelInfo").GetComponent<UILabel> ().text = "？？？";
						panel.transform.FindChild ("TextureRewrd").GetComponent<UITexture> ().mainTexture = null;
					}

					go.gameObject.SetActive (true);

					panel.Refresh();
				}else{
					go.gameObject.SetActive (false);
				}
			}
			// Asks the grid to lay out again, because slots were shown and hidden above.
			m_panelComboReward.m_PanelCombo [parts].GetComponent<UIGrid> ().repositionNow = true;


			//プレイ回数ごとの報酬
			int cnt = 0;
			// cnt counts rewards whose border is reached; hasPlayNumReward records whether any
			// slot so far had a reward.
			bool hasPlayNumReward = false;
			for (int i = 0; i < 4; i++) {
				int no = i;
				//常設は最大数報酬上限回数を表示しない
				if(mgd.mm_playNumRewardList != null && i < mgd.mm_playNumRewardList.Length && (int)mgd.mm_playNumRewardList[i].type != 0)
				{
					// Example: borders 10 and 30 with 15 clears give slot 0 obtained, slot 1
					// locked, and cnt 1.
					GameObject go = m_panelSpecialReward.m_rewardContains[parts].transform.FindChild("SpriteSpecialReward" + no + "/Panel").gameObject;
					hasPlayNumReward = true;
					go.transform.parent.gameObject.SetActive (true);
					go.SetActive (true);
					go.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = "上演" + mgd.mm_playNumBorderList[i] + "回報酬";
					go.transform.FindChild("TextureReward").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture(mgd.mm_playNumRewardList[i].GetTextureName(true));
					go.transform.FindChild("SpriteOption").GetComponent<UISprite>().spriteName = mgd.md_totalClearNum < mgd.mm_playNumBorderList[i] ? "rankpresent_lock" : "rankpresent_got";
					go.transform.FindChild("LabelInfo").GetComponent<UILabel>().text = mgd.mm_playNumRewardList[i].GetRewardText();

					if (mgd.md_totalClearNum >= mgd.mm_playNumBorderList[i]) {
						cnt++;
					}

					m_panelSpecialReward.m_rewardContains[parts].transform.FindChild("PanelNote").gameObject.SetActive (false);
				} else if (i < 3 || hasPlayNumReward) {
					// A slot without a reward is hidden on its own, unless it is the last slot and
					// no earlier slot had a reward.
					m_panelSpecialReward.m_rewardContains[parts].transform.FindChild("SpriteSpecialReward" + no + "/Panel").gameObject.SetActive (false);
				} else {
					// Reached only at slot 3 when none of the four slots had a reward. It hides
					// every child, then shows the note saying this part has none.
					foreach(Transform child in m_panelSpecialReward.m_rewardContains[parts].transform) {
						child.gameObject.SetActive (false);
					}
					m_panelSpecialReward.m_rewardContains[parts].transform.FindChild("PanelNote").gameObject.SetActive (true);
					m_panelSpecialReward.m_rewardContains[parts].transform.FindChild("PanelNote/Panel/_Label").GetComponent<UILabel>().text = "このPartには上演回数報酬はありません";
				}
			}
			// Complete only when the number of reached borders equals the full list length; a null
			// list never counts as complete.
			m_panelSpecialReward.m_rewardContains[parts].transform.SafeFind("SpriteComplete").gameObject.SetActive (mgd.mm_playNumRewardList != null && mgd.mm_playNumRewardList.Length == cnt);



			// Reset before counting so that rebuilding a part does not add to the old totals.
			m_panelInteriorReward.m_maxInteriorNum [parts] = 0;
			m_panelInteriorReward.m_unlockInteriorNum [parts] = 0;
			// Fills the two interior categories: index 0 is S-rank rewards and index 1 is
			// full-combo rewards. The totals count categories that have any entry, not single
			// items.
			Action<List<MusicalData.TheaterAvatarInfo>[], PanelInteriorReward.PanelInterior[]> SetReward = (_targetList, _targetComp) => {
				for( int k=0;k<_targetList.Length;k++) {
					bool _unlock = false;
					// Category 0 unlocks with an S-rank clear, and category 1 with a full or
					// perfect combo. Any further index would stay locked.
					if(k == 0) {
						_unlock = mgd.md_playStatus == MusicalData.PlayStatus.CLAER && mgd.md_clearRank == MusicalData.ClearType.S;
					} else if(k == 1) {
						_unlock = mgd.md_comboStatus == MusicalData.ComboStatus.ACHIEVED_FULL || mgd.md_comboStatus == MusicalData.ComboStatus.ACHIEVED_PERFECT;
					}

					//リストが一つでも格納されているならば、ベースオブジェクトを表示させる	
					if(_targetList[k].Count > 0) {
						m_panelInteriorReward.m_maxInteriorNum [parts]++;
						if(_unlock) {
							m_panelInteriorReward.m_unlockInteriorNum [parts]++;
						}

						//RepeatArrayの実装。
						_targetComp [k].m_baseObj.SetActive (true);
						// Reads at most five entries per category. Each entry found in the master
						// data overwrites the same label, sprite and texture, so the last valid
						// one is what is shown.
						for(int n=0; n<5; n++) {
							if(n < _targetList[k].Count) {
								MasterData.TheatreAvatarMst _TheatreMst = Singleton<MasterStatus>.GetInstance().GetTheatreAvatarMst(_targetList[k][n].theaterAvatarMstID);
								if(_TheatreMst == null) {
									Debug.LogWarning ("Warning:インテリア報酬情報が取得できません。表示条件と開放条件を見直してください@ID:" + _targetList[k][n].theaterAvatarMstID);
								} else {
									// More than one entry in a category is logged, since only one
									// can be displayed.
									if(n > 0) {
										Debug.LogWarning ("Warning:紐づくインテリアが2つ以上あります。表示条件と開放条件を見直してください@ID:" + _targetList[k][n-1].theaterAvatarMstID + "&" + _targetList[k][n].theaterAvatarMstID);
									}

						
									_targetComp [k].m_LabelInfo.text = _TheatreMst.name;
									_targetComp [k].m_SpriteOption.spriteName = !_unlock ?  "reward_icon_lock" : "reward_icon_unlock";
									// The icon texture name is "icon_" plus the master entry's
									// asset name.
									_targetComp [k].m_TextureReward.mainTexture = m_textureLoderWrapper.GetTexture("icon_" + _TheatreMst.unityasset); 
									_targetComp [k].m_SpriteInteriorReward.gameObject.SetActive(true);
								}
							}
						}
					} else {
						//リストが一つも格納されていなければベースオブジェクトは表示されないようにする
						_targetComp [k].m_baseObj.SetActive (false);
					}
					_targetComp [k].m_baseObj.transform.parent.GetComponent<UIGrid> ().repositionNow = true;
				}

				// Example: S-rank list with one entry, combo list empty and S rank achieved gives
				// 1/1, so the complete mark is shown.
				if(m_panelInteriorReward.m_maxInteriorNum[parts] > 0) {
					m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("PanelNote").gameObject.SetActive (false);
					m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("SpriteComplete").gameObject.SetActive (m_panelInteriorReward.m_maxInteriorNum [parts] == m_panelInteriorReward.m_unlockInteriorNum [parts]);

				} else {
					m_panelInteriorReward.m_rewardContains [parts].transform.FindChild ("SpriteComplete").gameObject.SetActive (false);
					m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("PanelNote/Panel/_Label").GetComponent<UILabel>().text = "このPartにはインテリア報酬はありません";
					m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("PanelNote").gameObject.SetActive (true);
				}
			};

			//解除条件：Sランクをとる
			//解除条件：Full Comboをとる
			List<MusicalData.TheaterAvatarInfo> list = mgd.GetUnlockAvatarList();
			// Splits the unlock list by unlock type; entries of any other type are not shown.
			List<MusicalData.TheaterAvatarInfo> _sRankListupList = list.FindAll (item => item.unlockType == MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.S_RANK_CLEAR);
			List<MusicalData.TheaterAvatarInfo> _fullComboList = list.FindAll (item => item.unlockType == MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO);

			List<MusicalData.TheaterAvatarInfo>[] result = new List<MusicalData.TheaterAvatarInfo>[] {_sRankListupList, _fullComboList};

			// The order must match the category indices used inside SetReward: 0 rank, 1 combo.
			PanelInteriorReward.PanelInterior[] PanelRewards = new PanelInteriorReward.PanelInterior[2];
			PanelRewards[0] = new PanelInteriorReward.PanelInterior (m_panelInteriorReward.m_rewardContains [parts].transform.FindChild ("_Container/_SpriteRank/Panel"));
			PanelRewards[1] = new PanelInteriorReward.PanelInterior (m_panelInteriorReward.m_rewardContains [parts].transform.FindChild ("_Container/_SpriteCombo/Panel"));

			SetReward (result, PanelRewards);
		}


		//ワールド情報設定
		public void SetupWorldSettingTab(SelectorMusicalData _smgd)
		{
			// Shows the world details only when the commentary text is non-null and non-empty;
			// otherwise it shows the info label instead.
			if (_smgd.m_mstGroup.commentary_text != null && _smgd.m_mstGroup.commentary_text != string.Empty) {
				m_panelWorld.m_worldInformation.SetActive (true);
				m_panelWorld.m_infoLabel.gameObject.SetActive (false);

				m_panelWorld.m_musicalLabel.text = _smgd.MusicalTitleByInformation;
				m_panelWorld.m_flavorText.text = _smgd.m_mstGroup.commentary_text;
				m_panelWorld.m_vocalLabel.text = _smgd.m_mstGroup.vocalist;
			}else{
				m_panelWorld.m_worldInformation.SetActive (false);
				m_panelWorld.m_infoLabel.gameObject.SetActive (true);
			}
		}



		/// <summary>
		/// Opens the window in single-part mode on part 0 with dummy data.
		/// </summary>
		public void OpenTest()
		{
			this.OpenWindow (SelectorMusicalData.GetDummyData (0, 0, false), 0);
		}

		/// <summary>
		/// Runs every frame while the window is active. It locks the tab and exit colliders during
		/// a drag and follows the scrolled page in the multi-part view. It then redraws the title,
		/// part tabs and summary labels for m_selectPart.
		/// </summary>
		public void ScrollContents() {
			foreach (TabSwitchAction child in m_tabButtonManager.m_tabSwitchActionList) {
				child.GetComponent<BoxCollider> ().enabled = isMovingScrollView ();
			}
			m_panelTitle.m_buttonExit.GetComponent<BoxCollider> ().enabled = isMovingScrollView ();

			// Only the multi-part, non-event view lets scrolling change the selected part; it
			// reads the page of the reward type currently chosen.
			if (isDetailButtonFlag && !isEventFlag) {
				switch(RewardIndex2Segment [m_selectReward])
				{
				case RewardType.Rank:
					// While a change is pending, the page is accepted only once it equals
					// m_selectPart, which clears the flag. After that, every frame copies the
					// page.
					if (isTabChange && m_panelRankReward.m_scrollPanel.GetPageNo () == m_selectPart) {
						m_selectPart = m_panelRankReward.m_scrollPanel.GetPageNo ();
						isTabChange = false;
					} else if(!isTabChange)  {
						m_selectPart = m_panelRankReward.m_scrollPanel.GetPageNo ();
					}
					break;
				case RewardType.Combo:
					if (isTabChange && m_panelComboReward.m_scrollPanel.GetPageNo () == m_selectPart) {
						m_selectPart = m_panelComboReward.m_scrollPanel.GetPageNo ();
						isTabChange = false;
					} else if(!isTabChange) {
						m_selectPart = m_panelComboReward.m_scrollPanel.GetPageNo ();
					}
					break;
				case RewardType.Special:
					if (isTabChange && m_panelSpecialReward.m_scrollPanel.GetPageNo () == m_selectPart) {
						m_selectPart = m_panelSpecialReward.m_scrollPanel.GetPageNo ();
						isTabChange = false;
					} else if(!isTabChange) {
						m_selectPart = m_panelSpecialReward.m_scrollPanel.GetPageNo ();
					}
					break;
				case RewardType.Interior:
					if (isTabChange && m_panelInteriorReward.m_scrollPanel.GetPageNo () == m_selectPart) {
						m_selectPart = m_panelInteriorReward.m_scrollPanel.GetPageNo ();
						isTabChange = false;
					} else if(!isTabChange) {
						m_selectPart = m_panelInteriorReward.m_scrollPanel.GetPageNo ();
					}
					break;
				}
			}

			// Uses the segment of the current part, so the labels follow scrolling.
			MusicalGameData _mgd = m_selectorMusicalData.m_mgdBySegment [(int)PartIndex2Segment[m_selectPart]];

			m_panelTitle.m_LabelTitle.text = _mgd.mm_title;
			MusicalGameUtill.SetupUILabelByRank (m_panelTitle.m_LabelRank, _mgd.mm_rank);
			m_panelTitle.m_LabelSegment.text = MusicalGameUtill.Segment2Name(_mgd.mm_segment);
			// In the multi-part view, the ranking tab (index 0) always shows "Full", whatever part
			// is scrolled to.
			if (isDetailButtonFlag && m_tabButtonManager.GetCurrentTabIndex() == 0) {
				m_panelTitle.m_LabelSegment.text = "Full";
			}

			for (int i = 0; i < PartNum; i++) {
				m_panelCommonReward.m_activeTab [i].transform.FindChild ("ActiveSprite").gameObject.SetActive (m_selectPart == i);
				m_panelCommonReward.m_activeTab [i].transform.FindChild ("PassiveSprite").gameObject.SetActive (!(m_selectPart == i));
			}

			// ランク報酬
			m_panelRankReward.m_LabelHighScore.text = _mgd.md_highScore.ToString ();
			m_panelRankReward.m_LabelHighRank.text = _mgd.GetHighRankText ();

			// コンボ報酬
			for (int i = 0; i < MusicalData.MAX_COMBO_REWARD_NUM; i++) {
				// Combo borders of zero or past the list end show a blank label under a cover.
				if (i < _mgd.mm_comboBorderList.Length && _mgd.mm_comboBorderList [i] > 0) {
					m_panelComboReward.m_LabelCombo [i].GetComponent<UILabel> ().text = _mgd.mm_comboBorderList [i].ToString ();
					m_panelComboReward.m_LabelCombo [i].transform.FindChild ("SpriteCover").gameObject.SetActive (false);
				} else {
					m_panelComboReward.m_LabelCombo [i].GetComponent<UILabel> ().text = string.Empty;
					m_panelComboReward.m_LabelCombo [i].transform.FindChild ("SpriteCover").gameObject.SetActive (true);
				}
			}
			// The extra label after the last combo border is uncovered only for the FULL segment,
			// so m_LabelCombo has one more entry than MAX_COMBO_REWARD_NUM.
			m_panelComboReward.m_LabelCombo [MusicalData.MAX_COMBO_REWARD_NUM].transform.FindChild ("SpriteCover").gameObject.SetActive (!(_mgd.mm_segment == MusicalData.Segment.FULL));
			m_panelComboReward.m_LabelMaxCombo.text = _mgd.md_maxCombo.ToString () + "/" + _mgd.mt_maxNote.ToString ();
			m_panelComboReward.m_SpriteOptionIcon.gameObject.SetActive (true);
			switch (_mgd.md_comboStatus) {
			case MusicalData.ComboStatus.ACHIEVED_FULL:
				m_panelComboReward.m_SpriteOptionIcon.spriteName = "cmn_fcombo_icon";
				break;
			case MusicalData.ComboStatus.ACHIEVED_PERFECT:
				m_panelComboReward.m_SpriteOptionIcon.spriteName = "cmn_pcombo_icon";
				break;
			default:
				m_panelComboReward.m_SpriteOptionIcon.gameObject.SetActive (false);
				break;
			}

			// プレイ回数報酬
			m_panelSpecialReward.m_LabelPlayNum.text = _mgd.md_totalClearNum.ToString () + "回";

			//インテリア報酬
			m_panelInteriorReward.m_LabelMaxCombo.text = _mgd.md_maxCombo.ToString () + "/" + _mgd.mt_maxNote.ToString ();
			m_panelInteriorReward.m_LabelHighRank.text = _mgd.GetHighRankText ();
			// Shows the counters SetupWindow stored for this part as unlocked/total. The label is
			// hidden when the part has no interior rewards.
			m_panelInteriorReward.m_LabelUnlockNum.text = m_panelInteriorReward.m_unlockInteriorNum [m_selectPart].ToString () + "/" + m_panelInteriorReward.m_maxInteriorNum [m_selectPart].ToString ();
			if (m_panelInteriorReward.m_maxInteriorNum [m_selectPart] > 0) {
				m_panelInteriorReward.m_LabelUnlockNum.gameObject.SetActive (true);
			} else {
				m_panelInteriorReward.m_LabelUnlockNum.gameObject.SetActive (false);
			}
			m_panelInteriorReward.m_SpriteOptionIcon.gameObject.SetActive (true);
			switch (_mgd.md_comboStatus) {
			case MusicalData.ComboStatus.ACHIEVED_FULL:
				m_panelInteriorReward.m_SpriteOptionIcon.spriteName = "cmn_fcombo_icon";
				break;
			case MusicalData.ComboStatus.ACHIEVED_PERFECT:
				m_panelInteriorReward.m_SpriteOptionIcon.spriteName = "cmn_pcombo_icon";
				break;
			default:
				m_panelInteriorReward.m_SpriteOptionIcon.gameObject.SetActive (false);
				break;
			}

			// Every frame sets all four reward pages to the selected part, so switching reward
			// type keeps the same part in view.
			m_panelRankReward.m_scrollPanel.SetPageNo (m_selectPart);
			m_panelComboReward.m_scrollPanel.SetPageNo (m_selectPart);
			m_panelSpecialReward.m_scrollPanel.SetPageNo (m_selectPart);
			m_panelInteriorReward.m_scrollPanel.SetPageNo (m_selectPart);
		}
	}

}

/// <summary>
/// Holds the title bar labels and exit button, looked up by child path from the given transform.
/// ScrollContents updates them and turns the exit button's collider on or off.
/// </summary>
class PanelTitle {
	public UILabel m_LabelTitle;
	public UILabel m_LabelRank;
	public UILabel m_LabelSegment;

	public GameObject m_buttonExit;

	public PanelTitle(Transform tr) {
		m_LabelTitle = tr.FindChild ("_Sprite/LabelTitle").GetComponent<UILabel> ();
		m_LabelRank = tr.FindChild ("_Sprite/LabelRank").GetComponent<UILabel> ();
		m_LabelSegment = tr.FindChild ("_Sprite/LabelSegment").GetComponent<UILabel> ();

		m_buttonExit = tr.FindChild ("ButtonExit").gameObject;

	}
}
