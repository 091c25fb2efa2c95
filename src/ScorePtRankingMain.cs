/*
 * Shows the event-point user ranking in a scroll list, with one sort button that cycles between a
 * top view, a view around the player and views starting at each reward threshold. Awake reads the
 * reward thresholds and the ranking already cached in UserStatus, then builds the list. Each
 * button press updates the mode label and either scrolls or issues a server request through
 * Request. When a request finishes, OnFinishedGetRankingRequest refills m_dataList from UserStatus
 * and rebuilds the list. OnInitScrollList fills each cell and records where the player's row is,
 * which the OWN mode later uses to scroll.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScorePtRankingMain : SystemTreeCtrlBase
{
	private ScrollListBuilder m_scrollList;

	private List<EventAllRankingBase.SCORE_PT_RANKING_DATA> m_dataList;

	/// <summary>
	/// Content index of the player's own row from the last OnInitScrollList pass, or -1 when no
	/// cell passed in belonged to the player; the OWN mode scrolls to it instead of requesting
	/// again.
	/// </summary>
	private int m_listOwnNo = -1;

	private EventAllRankingBase.SORT_MODE m_sortMode;

	private UILabel m_sortModeLabel;

	private int m_listTop;

	/// <summary>
	/// Rank thresholds offered by the REWARD mode, filled by CreateRewardRankLineList;
	/// m_rewardSortIdx points at the one shown and is kept below Count while the mode is REWARD.
	/// </summary>
	private List<int> m_rewardLineList;

	private int m_rewardSortIdx;

	public List<EventAllRankingBase.SCORE_PT_RANKING_DATA> DataList
	{
		get
		{
			return m_dataList;
		}
	}

	private void Awake()
	{
		SearchBasicComponent();
		AppendComponent<UIButtonCustom>();
		AppendComponent<ScrollListBuilder>();
		m_scrollList = AccessComponent<ScrollListBuilder>("ScrollListBuilder");
		// The data list must exist before Build, since the cell count comes from m_dataList.Count
		// and OnInitScrollList indexes into it.
		CreateDataList();
		CreateRewardRankLineList();
		m_scrollList.Build(m_dataList.Count).SetCellSettingInitDelegate(OnInitScrollList).SetCellSettingTermDelegate(OnTermScrollListToFadeIn);
		m_sortModeLabel = AccessComponent<UILabel>("_Label");
		m_sortMode = EventAllRankingBase.SORT_MODE.RANK;
		m_listTop = 0;
	}

	/// <summary>
	/// Keeps the high_range of every reward entry except the last, e.g. entries with high_range 10,
	/// 50 and 100 give [10, 50]. With one entry or none the list stays empty and OnClickSortModeBtn
	/// never stays in REWARD; an empty source skips the loop, so the last-element lookup is never
	/// reached.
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
	/// Keeps the cached ranking only when it is non-empty and isCreate_ is true; otherwise
	/// m_dataList becomes empty and InfoLabel shows a message picked by the current sort mode.
	/// Passing false forces that empty state even when the cache holds rows, which
	/// OnFinishedGetRankingRequest does when the player is absent from an OWN result.
	/// </summary>
	private void CreateDataList(bool isCreate_ = true)
	{
		m_dataList = GetScoreRankingDataList();
		if (Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null && Singleton<UserStatus>.GetInstance().eventRankingUserUserList.Count != 0 && isCreate_)
		{
			SetActiveObject<UILabel>("InfoLabel", false);
			return;
		}
		m_dataList = new List<EventAllRankingBase.SCORE_PT_RANKING_DATA>();
		SetActiveObject<UILabel>("InfoLabel", true);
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
	/// Returns a new list filled with the items of UserStatus's eventRankingUserUserList, or an
	/// empty list when that is null or empty, so callers never get null and can change the list's
	/// length or order without touching the shared one.
	/// </summary>
	public List<EventAllRankingBase.SCORE_PT_RANKING_DATA> GetScoreRankingDataList()
	{
		List<EventAllRankingBase.SCORE_PT_RANKING_DATA> list = new List<EventAllRankingBase.SCORE_PT_RANKING_DATA>();
		if (Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null && Singleton<UserStatus>.GetInstance().eventRankingUserUserList.Count != 0)
		{
			foreach (EventAllRankingBase.SCORE_PT_RANKING_DATA item in Singleton<UserStatus>.GetInstance().eventRankingUserUserList)
			{
				list.Add(item);
			}
			return list;
		}
		return list;
	}

	/// <summary>
	/// Cell setup callback: rankings 1 to 3 get their own background, a sprite in place of the
	/// ranking label and a distinct name colour, and any other ranking shows its number followed by
	/// 位. m_listOwnNo is reset first, so after the pass it holds the content index of the player's
	/// row among these cells, or -1.
	/// </summary>
	private bool OnInitScrollList(List<ScrollListBuilderObject> cellList_)
	{
		m_listOwnNo = -1;
		foreach (ScrollListBuilderObject cell in cellList_)
		{
			EventAllRankingBase.SCORE_PT_RANKING_DATA data = m_dataList[cell.ContentsNo];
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
			// Only the player's row keeps OwnFrameSpr visible.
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
	/// Term delegate for the first build in Awake; it starts a 0.5-second guard fade-in.
	/// </summary>
	public bool OnTermScrollListToFadeIn(List<ScrollListBuilderObject> cellList_)
	{
		BeginGuardFadeIn(0.5f);
		return false;
	}

	public void OnClickSortModeBtn()
	{
		if (m_sortMode != EventAllRankingBase.SORT_MODE.REWARD)
		{
			// Adds one to the mode's underlying value and wraps after three values.
			m_sortMode = (EventAllRankingBase.SORT_MODE)((int)(m_sortMode + 1) % 3);
			if (m_sortMode == EventAllRankingBase.SORT_MODE.REWARD && m_rewardLineList.Count == 0)
			{
				m_sortMode = EventAllRankingBase.SORT_MODE.RANK;
			}
		}
		else
		{
			// Within REWARD each press moves to the next threshold, and only after the last one
			// does the mode advance; with no thresholds the press out of OWN skips REWARD and
			// goes straight to RANK.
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
			// When the player's row was found in the current list, only scroll to it; otherwise
			// ask the server for the ranking around the player.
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
			// Label and request both read the current threshold, e.g. [10, 50] with
			// m_rewardSortIdx 1 shows 50位.
			m_sortModeLabel.text = m_rewardLineList[m_rewardSortIdx] + "位";
			Request(RequestEventPointUserRankingForTop, OnFinishedGetRankingRequest);
			break;
		}
	}

	/// <summary>
	/// Passed to Request as the request step. The third argument is 0 for RANK and the threshold
	/// minus one for REWARD, e.g. 50 becomes 49; OWN uses the per-user call instead, and every case
	/// passes 100 last.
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
	/// For OWN the result counts only if the player's id is among the returned rows, while other
	/// modes always keep it. The list is then rebuilt, and a usable OWN result also registers a
	/// term delegate that scrolls to the player's row once the cells are set.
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
		CreateDataList(isCreate_);
		if (m_sortMode == EventAllRankingBase.SORT_MODE.OWN && isCreate_)
		{
			m_scrollList.Build(m_dataList.Count).SetCellSettingTermDelegate(OnFinishedCellSettingToIndexScroll);
		}
		else
		{
			m_scrollList.Build(m_dataList.Count);
		}
	}

	/// <summary>
	/// Relies on OnInitScrollList having set m_listOwnNo during the same build.
	/// </summary>
	private bool OnFinishedCellSettingToIndexScroll(List<ScrollListBuilderObject> cellList_)
	{
		m_scrollList.ToIndexScroll(m_listOwnNo);
		return false;
	}
}
