/*
 * Shows the vote-point ranking as two tabs sharing one scroll list: a per-character list from
 * UserStatus's eventRankingCharCharList and a user score list read through
 * ScorePtRankingMain.GetScoreRankingDataList. m_listMode decides which data list and cell callback
 * the scroll list is built with. The sort button works only on the score tab, where it cycles
 * modes and requests rankings the same way ScorePtRankingMain does. Tapping a character's detail
 * button stores its id, fades out, requests that character's ranking and then opens the
 * CharaPtRankingPanel node with the id. SetScorePtRankingMain must be called before the score tab
 * or a score request is used.
 */
using System.Collections.Generic;
using UnityEngine;

public class VotePtRankingMain : SystemTreeCtrlBase
{
	/// <summary>
	/// FAVORITE is the first member, so a new instance's m_listMode starts as FAVORITE and Awake
	/// hides the sort button.
	/// </summary>
	private enum LIST_MODE
	{
		FAVORITE,
		SCORE
	}

	/// <summary>
	/// Source of the score list; null until SetScorePtRankingMain is called, and
	/// CreateScoreDataList dereferences it.
	/// </summary>
	private ScorePtRankingMain m_scorePtRankingMain;

	private LIST_MODE m_listMode;

	private ScrollListBuilder m_scrollList;

	private List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA> m_favoriteDataList;

	private List<EventAllRankingBase.SCORE_PT_RANKING_DATA> m_scoreDataList;

	/// <summary>
	/// Content index of the player's row from the last OnInitScoreScrollList pass, or -1; only
	/// score cells set it.
	/// </summary>
	private int m_listOwnNo = -1;

	private EventAllRankingBase.SORT_MODE m_sortMode;

	private UILabel m_sortModeLabel;

	private int m_listTop;

	/// <summary>
	/// Character chosen in OnClickFavoriteDetail, read after the fade-out by the request and then
	/// by OrderActiveNode.
	/// </summary>
	private CharacterData.ID m_detailTgtCharaId;

	private List<int> m_rewardLineList;

	private int m_rewardSortIdx;

	public void SetScorePtRankingMain(ScorePtRankingMain scoreMain_)
	{
		m_scorePtRankingMain = scoreMain_;
	}

	/// <summary>
	/// Activating the node starts a 0.3-second guard fade-in; deactivation does nothing here.
	/// </summary>
	public override void ActiveNodeSetting(bool isActive_, object value_)
	{
		if (isActive_)
		{
			BeginGuardFadeIn(0.3f);
		}
	}

	private void Awake()
	{
		SearchBasicComponent();
		AppendComponent<UIButtonCustom>();
		AppendComponent<ScrollListBuilder>();
		AppendComponent<TabSwitchAction>();
		m_scrollList = AccessComponent<ScrollListBuilder>("ScrollListBuilder");
		CreateFavoriteDataList();
		CreateRewardRankLineList();
		// With no character rows the scroll list is hidden instead of built; OnClickTab's guard
		// checks activeSelf, so the tabs still respond.
		if (m_favoriteDataList.Count > 0)
		{
			m_scrollList.Build(m_favoriteDataList.Count).SetCellSettingInitDelegate(OnInitScrollList);
		}
		else
		{
			m_scrollList.gameObject.SetActive(false);
		}
		m_sortModeLabel = AccessComponent<UILabel>("_Label");
		m_sortMode = EventAllRankingBase.SORT_MODE.RANK;
		m_listTop = 0;
		if (m_listMode == LIST_MODE.FAVORITE)
		{
			SetActiveObject<UIButtonCustom>("SortModeBtn", false);
		}
		else
		{
			SetActiveObject<UIButtonCustom>("SortModeBtn");
		}
	}

	/// <summary>
	/// Same rule as in ScorePtRankingMain: every reward entry's high_range except the last, so one
	/// entry or none leaves REWARD unreachable.
	/// </summary>
	private void CreateRewardRankLineList()
	{
		m_rewardLineList = new List<int>();
		List<EventDataAccessor.RankingReward> rankingRewardList = EventDataAccessor.Common.GetRankingRewardList();
		foreach (EventDataAccessor.RankingReward item in rankingRewardList)
		{
			Debug.Log("rank line = " + item.high_range);
			if (item == rankingRewardList[rankingRewardList.Count - 1])
			{
				break;
			}
			int high_range = item.high_range;
			m_rewardLineList.Add(high_range);
		}
		m_rewardSortIdx = 0;
	}

	/// <summary>
	/// Switches the favorite tab's TabSwitchAction once at start, when the list mode is FAVORITE.
	/// </summary>
	private void Start()
	{
		AccessComponent<TabSwitchAction>("FavoriteTabSwitch").Switch();
	}

	/// <summary>
	/// Rebuilds m_favoriteDataList from scratch on each call, so returning to the tab re-reads the
	/// cache; InfoLabel is shown exactly when the cache is null or empty.
	/// </summary>
	private void CreateFavoriteDataList()
	{
		m_favoriteDataList = new List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA>();
		List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA> eventRankingCharCharList = Singleton<UserStatus>.GetInstance().eventRankingCharCharList;
		// Sorts the shared list in place by charaId, so the order also changes for other readers
		// of UserStatus; a null list is left unsorted.
		if (eventRankingCharCharList != null)
		{
			// Orders by charaId ascending by subtracting the two ids.
			eventRankingCharCharList.Sort((EventAllRankingBase.FAVORITE_PT_RANKING_DATA a_, EventAllRankingBase.FAVORITE_PT_RANKING_DATA b_) => (int)(a_.charaId - b_.charaId));
		}
		if (Singleton<UserStatus>.GetInstance().eventRankingCharCharList != null && Singleton<UserStatus>.GetInstance().eventRankingCharCharList.Count != 0)
		{
			SetActiveObject<UILabel>("InfoLabel", false);
			foreach (EventAllRankingBase.FAVORITE_PT_RANKING_DATA item in eventRankingCharCharList)
			{
				m_favoriteDataList.Add(item);
			}
		}
		else
		{
			SetActiveObject<UILabel>("InfoLabel");
		}
	}

	/// <summary>
	/// Same rule as ScorePtRankingMain.CreateDataList: cached rows are kept only when non-empty and
	/// isCreate_ is true; otherwise the list is emptied and InfoLabel shows a message for
	/// m_sortMode.
	/// </summary>
	private void CreateScoreDataList(bool isCreate_ = true)
	{
		m_scoreDataList = m_scorePtRankingMain.GetScoreRankingDataList();
		if (Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null && Singleton<UserStatus>.GetInstance().eventRankingUserUserList.Count != 0 && isCreate_)
		{
			SetActiveObject<UILabel>("InfoLabel", false);
			return;
		}
		m_scoreDataList = new List<EventAllRankingBase.SCORE_PT_RANKING_DATA>();
		SetActiveObject<UILabel>("InfoLabel");
		switch (m_sortMode)
		{
		case EventAllRankingBase.SORT_MODE.RANK:
			ChangeLabel("InfoLabel", "ランキング集計中です");
			break;
		case EventAllRankingBase.SORT_MODE.OWN:
			ChangeLabel("InfoLabel", "このイベントには参加していません");
			break;
		case EventAllRankingBase.SORT_MODE.REWARD:
			ChangeLabel("InfoLabel", "該当するユーザーがいません");
			break;
		}
	}

	/// <summary>
	/// Fills character cells: hides the user layout and the rank sprite, shows the character's main
	/// profile name and a sprite named from charaId minus one, e.g. charaId 3 gives
	/// event_ranking_chara2_2, and wires the cell's detail button to OnClickFavoriteDetail.
	/// </summary>
	public bool OnInitScrollList(List<ScrollListBuilderObject> cellList_)
	{
		foreach (ScrollListBuilderObject cell in cellList_)
		{
			cell.Contents.AppendComponent<UIButtonCustom>();
			cell.Contents.SetActiveObject<UISprite>("UserCell", false);
			EventAllRankingBase.FAVORITE_PT_RANKING_DATA favoriteData = m_favoriteDataList[cell.ContentsNo];
			cell.Contents.SetActiveObject<UISprite>("FavoriteRankingSpr", false);
			cell.Contents.ChangeLabel("FavoriteNameLabel", Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(favoriteData.charaId).name, Singleton<DorviTra>.GetInstance().Color(235, 84, 155, 255), new Color(1f, 1f, 1f, 1f));
			SystemCtrlObject contents = cell.Contents;
			string name_ = "FavoriteCharaSpr";
			string str = "event_ranking_chara2_";
			int charaNo = (int)favoriteData.charaId - 1;
			contents.ChangeSprite(name_, str + charaNo);
			cell.AttachOnClickDelegate(cell.Contents.AccessComponent<UIButtonCustom>("FavoriteDetailBtn").onClick, OnClickFavoriteDetail);
		}
		return true;
	}

	/// <summary>
	/// Starts the click, fade, request and open chain; the id is stored first because each later
	/// step runs as a callback.
	/// </summary>
	public void OnClickFavoriteDetail(ScrollListBuilderObject obj_)
	{
		EventAllRankingBase.FAVORITE_PT_RANKING_DATA favoriteData = m_favoriteDataList[obj_.ContentsNo];
		m_detailTgtCharaId = favoriteData.charaId;
		BeginGuardFadeOut(0.5f, Color.white, OnFinishedGuardFadeOut);
	}

	/// <summary>
	/// Runs once the white fade-out has finished.
	/// </summary>
	private void OnFinishedGuardFadeOut()
	{
		Request(RequestGetCharRankingForTop, OnFinishedRequestGetCharRankingForTop);
	}

	private void RequestGetCharRankingForTop()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, m_detailTgtCharaId, 0, 0, 100);
	}

	/// <summary>
	/// Opens CharaPtRankingPanel only after the request completes, passing the stored id as the
	/// node's value.
	/// </summary>
	private void OnFinishedRequestGetCharRankingForTop()
	{
		OrderActiveNode("CharaPtRankingPanel", true, m_detailTgtCharaId);
	}

	/// <summary>
	/// Score cell setup, the same as ScorePtRankingMain.OnInitScrollList except that the favorite
	/// layout is hidden first; m_listOwnNo is reset and then set to the player's row index among
	/// these cells, if any.
	/// </summary>
	public bool OnInitScoreScrollList(List<ScrollListBuilderObject> cellList_)
	{
		m_listOwnNo = -1;
		foreach (ScrollListBuilderObject cell in cellList_)
		{
			cell.Contents.SetActiveObject<UISprite>("FavoriteCell", false);
			EventAllRankingBase.SCORE_PT_RANKING_DATA data = m_scoreDataList[cell.ContentsNo];
			// ranking minus one maps rankings 1, 2 and 3 to cases 0 to 2; any other value,
			// including 0 or negatives, takes the default branch with its number and 位.
			switch (data.ranking - 1)
			{
			case 0:
				cell.Contents.ChangeSprite("BgSpr", "event_ranking_base_1st");
				cell.Contents.SetActiveObject<UILabel>("RankingLabel", false);
				cell.Contents.ChangeSprite("RankingSpr", "event_ranking_1st", true);
				cell.Contents.ChangeLabel("NameLabel", data.name, Singleton<DorviTra>.GetInstance().Color(255, 215, 1, 255), new Color(1f, 1f, 1f, 1f));
				break;
			case 1:
				cell.Contents.ChangeSprite("BgSpr", "event_ranking_base_2nd");
				cell.Contents.SetActiveObject<UILabel>("RankingLabel", false);
				cell.Contents.ChangeSprite("RankingSpr", "event_ranking_2nd", true);
				cell.Contents.ChangeLabel("NameLabel", data.name, Singleton<DorviTra>.GetInstance().Color(209, 220, 229, 255), new Color(1f, 1f, 1f, 1f));
				break;
			case 2:
				cell.Contents.ChangeSprite("BgSpr", "event_ranking_base_3rd");
				cell.Contents.SetActiveObject<UILabel>("RankingLabel", false);
				cell.Contents.ChangeSprite("RankingSpr", "event_ranking_3rd", true);
				cell.Contents.ChangeLabel("NameLabel", data.name, Singleton<DorviTra>.GetInstance().Color(231, 160, 120, 255), new Color(1f, 1f, 1f, 1f));
				break;
			default:
				cell.Contents.SetActiveObject<UISprite>("RankingSpr", false);
				cell.Contents.ChangeLabel("RankingLabel", data.ranking + "位");
				cell.Contents.ChangeLabel("NameLabel", data.name, Singleton<DorviTra>.GetInstance().Color(235, 84, 155, 255), new Color(1f, 1f, 1f, 1f));
				break;
			}
			cell.Contents.ChangeLabel("RankNumLabel", data.rank.ToString());
			cell.Contents.ChangeLabel("EvPtNumLabel", data.evPt.ToString(), Singleton<DorviTra>.GetInstance().Color(19, 177, 66, 255), new Color(1f, 1f, 1f, 1f));
			cell.Contents.ChangeTexture("IconTex", data.leaderCard.fileIconS, OnFinishedLoadTex);
			if (data.mstId != Singleton<UserStatus>.GetInstance().playerBasic.id)
			{
				cell.Contents.SetActiveObject<UISprite>("OwnFrameSpr", false);
			}
			else
			{
				m_listOwnNo = cell.ContentsNo;
			}
		}
		return true;
	}

	private void OnFinishedLoadTex(UITexture tex_)
	{
		Extensions.SafeFind(tex_.transform, "LoadingIcon").gameObject.SetActive(false);
	}

	/// <summary>
	/// Does nothing on the favorite tab. On the score tab the mode leaves REWARD only after every
	/// threshold has been shown. RANK and REWARD always request, while OWN requests only when
	/// m_listOwnNo is -1 and otherwise just scrolls.
	/// </summary>
	public void OnClickSortModeBtn()
	{
		if (m_listMode != LIST_MODE.FAVORITE)
		{
			if (m_sortMode != EventAllRankingBase.SORT_MODE.REWARD)
			{
				m_sortMode = (EventAllRankingBase.SORT_MODE)((int)(m_sortMode + 1) % 3);
				if (m_sortMode == EventAllRankingBase.SORT_MODE.REWARD && m_rewardLineList.Count == 0)
				{
					m_sortMode = EventAllRankingBase.SORT_MODE.RANK;
				}
			}
			else
			{
				m_rewardSortIdx++;
				if (m_rewardSortIdx >= m_rewardLineList.Count)
				{
					m_rewardSortIdx = 0;
					m_sortMode = (EventAllRankingBase.SORT_MODE)((int)(m_sortMode + 1) % 3);
				}
			}
			switch (m_sortMode)
			{
			case EventAllRankingBase.SORT_MODE.RANK:
				m_sortModeLabel.text = "1位";
				Request(RequestEventPointUserRankingForTop, OnFinishedGetRankingRequest);
				break;
			case EventAllRankingBase.SORT_MODE.OWN:
				m_sortModeLabel.text = "自分";
				if (m_listOwnNo == -1)
				{
					Request(RequestEventPointUserRankingForTop, OnFinishedGetRankingRequest);
				}
				else
				{
					m_scrollList.ToIndexScroll(m_listOwnNo);
				}
				break;
			case EventAllRankingBase.SORT_MODE.REWARD:
				// e.g. thresholds [10, 50] with index 0 show 10位, and the request then passes 9.
				m_sortModeLabel.text = m_rewardLineList[m_rewardSortIdx] + "位";
				Request(RequestEventPointUserRankingForTop, OnFinishedGetRankingRequest);
				break;
			}
		}
	}

	/// <summary>
	/// RANK passes 0 and REWARD the current threshold minus one as the third argument; OWN uses the
	/// per-user call, and every case passes 100 last.
	/// </summary>
	private void RequestEventPointUserRankingForTop()
	{
		switch (m_sortMode)
		{
		case EventAllRankingBase.SORT_MODE.RANK:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, 0, 100);
			break;
		case EventAllRankingBase.SORT_MODE.OWN:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForUser(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, 100);
			break;
		case EventAllRankingBase.SORT_MODE.REWARD:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, m_rewardLineList[m_rewardSortIdx] - 1, 100);
			break;
		}
	}

	/// <summary>
	/// An OWN result counts only if the player's id appears in it; otherwise
	/// CreateScoreDataList(false) empties the list and shows the OWN message. Every rebuild
	/// registers OnInitScoreScrollList again, and a usable OWN result also scrolls to the player's
	/// row once the cells are set.
	/// </summary>
	private void OnFinishedGetRankingRequest()
	{
		bool isCreate_ = false;
		if (m_sortMode == EventAllRankingBase.SORT_MODE.OWN)
		{
			if (Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null)
			{
				foreach (EventAllRankingBase.SCORE_PT_RANKING_DATA item in Singleton<UserStatus>.GetInstance().eventRankingUserUserList)
				{
					if (item.mstId == Singleton<UserStatus>.GetInstance().playerBasic.id)
					{
						isCreate_ = true;
						break;
					}
				}
			}
		}
		else
		{
			isCreate_ = true;
		}
		CreateScoreDataList(isCreate_);
		if (m_sortMode == EventAllRankingBase.SORT_MODE.OWN && isCreate_)
		{
			m_scrollList.Build(m_scoreDataList.Count).SetCellSettingInitDelegate(OnInitScoreScrollList).SetCellSettingTermDelegate(OnFinishedCellSettingToIndexScroll);
		}
		else
		{
			m_scrollList.Build(m_scoreDataList.Count).SetCellSettingInitDelegate(OnInitScoreScrollList);
		}
	}

	/// <summary>
	/// Depends on OnInitScoreScrollList having set m_listOwnNo in the same build.
	/// </summary>
	private bool OnFinishedCellSettingToIndexScroll(List<ScrollListBuilderObject> cellList_)
	{
		m_scrollList.ToIndexScroll(m_listOwnNo);
		return false;
	}

	public void OnClickTab()
	{
		// Tab presses are ignored until the scroll list has finished its first build, unless the
		// list was hidden because there was no character data.
		if (!m_scrollList.IsInit && m_scrollList.gameObject.activeSelf)
		{
			return;
		}
		// The sound plays before the active-tab check, so pressing the tab already shown still
		// plays it but changes nothing.
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE);
		// The tab is identified by the name of the button that fired this handler.
		string name = UIButton.current.name;
		if (name == "FavoriteTabSwitch")
		{
			if (m_listMode == LIST_MODE.FAVORITE)
			{
				return;
			}
			// Both TabSwitchAction components are switched on every actual change of tab.
			AccessComponent<TabSwitchAction>("FavoriteTabSwitch").Switch();
			AccessComponent<TabSwitchAction>("ScoreTabSwitch").Switch();
			m_listMode = LIST_MODE.FAVORITE;
			CreateFavoriteDataList();
			// The favorite list is re-read and sorted again from the cache, with no server
			// request.
			m_scrollList.Build(m_favoriteDataList.Count).SetCellSettingInitDelegate(OnInitScrollList);
		}
		else if (name == "ScoreTabSwitch")
		{
			if (m_listMode == LIST_MODE.SCORE)
			{
				return;
			}
			AccessComponent<TabSwitchAction>("FavoriteTabSwitch").Switch();
			AccessComponent<TabSwitchAction>("ScoreTabSwitch").Switch();
			m_listMode = LIST_MODE.SCORE;
			// No request is made: the score list shows whatever eventRankingUserUserList holds
			// now, and the current m_sortMode is kept.
			CreateScoreDataList(isCreate_: true);
			// Re-enabled because Awake hides the scroll list when there are no character rows.
			m_scrollList.gameObject.SetActive(true);
			m_scrollList.Build(m_scoreDataList.Count).SetCellSettingInitDelegate(OnInitScoreScrollList);
		}
		// The sort button is visible only on the score tab, matching OnClickSortModeBtn's early
		// exit.
		if (m_listMode == LIST_MODE.FAVORITE)
		{
			SetActiveObject<UIButtonCustom>("SortModeBtn", false);
		}
		else
		{
			SetActiveObject<UIButtonCustom>("SortModeBtn");
		}
	}
}
