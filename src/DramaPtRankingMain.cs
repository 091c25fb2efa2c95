/*
 * Shows the event point ranking of all players as a scrollable list, with three sort modes: the
 * top entries, the player's own entry, and blocks starting at each reward rank line. Awake builds
 * the first list from UserStatus.eventRankingUserUserList, registering OnInitScrollList to fill
 * cells and OnTermScrollListToFadeIn to fade the screen in afterwards. Sort button clicks go
 * through Request to RequestEventPointUserRankingForTop, and OnFinishedGetRankingRequest rebuilds
 * the list from UserStatus. m_listOwnNo, written while cells are set up, lets the OWN mode scroll
 * to the player's row.
 */
using System.Collections.Generic;

public class DramaPtRankingMain : SystemTreeCtrlBase
{
	private ScrollListBuilder m_scrollList;

	private List<EventAllRankingBase.DRAMA_PT_RANKING_DATA> m_dataList;

	private EventAllRankingBase.SORT_MODE m_sortMode;

	private UILabel m_sortModeLabel;

	private int m_listTop;

	/// <summary>
	/// ContentsNo of the player's row from the last cell setup, or -1 if it was not among those
	/// cells.
	/// </summary>
	private int m_listOwnNo = -1;

	/// <summary>
	/// Reward rank lines walked by the REWARD mode through m_rewardSortIdx.
	/// </summary>
	private List<int> m_rewardLineList;

	private int m_rewardSortIdx;

	private void Awake()
	{
		SearchBasicComponent();
		AppendComponent<UIButtonCustom>();
		AppendComponent<ScrollListBuilder>();
		m_scrollList = AccessComponent<ScrollListBuilder>("ScrollListBuilder");
		CreateDataList();
		CreateRewardRankLineList();
		// Builds the first list with cell setup and a term delegate that fades the screen in when
		// setup ends.
		m_scrollList.Build(m_dataList.Count).SetCellSettingInitDelegate(OnInitScrollList).SetCellSettingTermDelegate(OnTermScrollListToFadeIn);
		m_sortModeLabel = AccessComponent<UILabel>("_Label");
		m_sortMode = EventAllRankingBase.SORT_MODE.RANK;
		m_listTop = 0;
	}

	/// <summary>
	/// Collects the REWARD rank lines: the high_range of each reward tier, stopping at the final
	/// tier, whose line is never added. A table with only one tier leaves the list empty, and the
	/// sort button then skips REWARD.
	/// </summary>
	private void CreateRewardRankLineList()
	{
		m_rewardLineList = new List<int>();
		List<EventDataAccessor.RankingReward> rankingRewardList = EventDataAccessor.Common.GetRankingRewardList();
		foreach (EventDataAccessor.RankingReward item in rankingRewardList)
		{
			UnityEngine.Debug.Log("rank line = " + item.high_range);
			if (item != rankingRewardList[rankingRewardList.Count - 1])
			{
				int high_range = item.high_range;
				m_rewardLineList.Add(high_range);
				continue;
			}
			break;
		}
		m_rewardSortIdx = 0;
	}

	/// <summary>
	/// Copies the all-player ranking from UserStatus into a new m_dataList. A null or empty source,
	/// or isCreate_ false, leaves the list empty and shows InfoLabel with a message for the current
	/// m_sortMode.
	/// </summary>
	private void CreateDataList(bool isCreate_ = true)
	{
		m_dataList = new List<EventAllRankingBase.DRAMA_PT_RANKING_DATA>();
		if (Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null && Singleton<UserStatus>.GetInstance().eventRankingUserUserList.Count != 0 && isCreate_ != false)
		{
			SetActiveObject<UILabel>("InfoLabel", false);
			foreach (EventAllRankingBase.SCORE_PT_RANKING_DATA item in Singleton<UserStatus>.GetInstance().eventRankingUserUserList)
			{
				EventAllRankingBase.DRAMA_PT_RANKING_DATA data = new EventAllRankingBase.DRAMA_PT_RANKING_DATA();
				data.name = item.name;
				data.mstId = item.mstId;
				data.rank = item.rank;
				data.evPt = item.evPt;
				data.ranking = item.ranking;
				data.leaderCard = item.leaderCard;
				m_dataList.Add(data);
			}
			return;
		}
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
	/// Rankings 1 to 3 get medal sprites and fixed name colours; any higher ranking shows its
	/// number plus the rank suffix. The player's row keeps OwnFrameSpr and is saved to m_listOwnNo.
	/// Indexing m_dataList by ContentsNo relies on the list having been built with
	/// m_dataList.Count.
	/// </summary>
	public bool OnInitScrollList(List<ScrollListBuilderObject> cellList_)
	{
		m_listOwnNo = -1;
		using (List<ScrollListBuilderObject>.Enumerator enumerator = cellList_.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ScrollListBuilderObject current = enumerator.Current;
				EventAllRankingBase.DRAMA_PT_RANKING_DATA rankingData = m_dataList[current.ContentsNo];
				int rankIndex = rankingData.ranking - 1;
				switch (rankIndex)
				{
				case 0:
					current.Contents.ChangeSprite("BgSpr", "event_ranking_base_1st");
					current.Contents.SetActiveObject<UILabel>("RankingLabel", false);
					current.Contents.ChangeSprite("RankingSpr", "event_ranking_1st", value_: true);
					current.Contents.ChangeLabel("NameLabel", rankingData.name, Singleton<DorviTra>.GetInstance().Color(255, 215, 1, 255), new UnityEngine.Color(1f, 1f, 1f, 1f));
					break;
				case 1:
					current.Contents.ChangeSprite("BgSpr", "event_ranking_base_2nd");
					current.Contents.SetActiveObject<UILabel>("RankingLabel", false);
					current.Contents.ChangeSprite("RankingSpr", "event_ranking_2nd", value_: true);
					current.Contents.ChangeLabel("NameLabel", rankingData.name, Singleton<DorviTra>.GetInstance().Color(209, 220, 229, byte.MaxValue), new UnityEngine.Color(1f, 1f, 1f, 1f));
					break;
				case 2:
					current.Contents.ChangeSprite("BgSpr", "event_ranking_base_3rd");
					current.Contents.SetActiveObject<UILabel>("RankingLabel", false);
					current.Contents.ChangeSprite("RankingSpr", "event_ranking_3rd", value_: true);
					current.Contents.ChangeLabel("NameLabel", rankingData.name, Singleton<DorviTra>.GetInstance().Color(231, 160, 120, byte.MaxValue), new UnityEngine.Color(1f, 1f, 1f, 1f));
					break;
				default:
					current.Contents.SetActiveObject<UISprite>("RankingSpr", false);
					current.Contents.ChangeLabel("RankingLabel", (rankIndex + 1) + "位");
					current.Contents.ChangeLabel("NameLabel", rankingData.name, Singleton<DorviTra>.GetInstance().Color(235, 84, 155, byte.MaxValue), new UnityEngine.Color(1f, 1f, 1f, 1f));
					break;
				}
				current.Contents.ChangeLabel("RankNumLabel", rankingData.rank.ToString());
				current.Contents.ChangeLabel("EvPtNumLabel", rankingData.evPt.ToString(), Singleton<DorviTra>.GetInstance().Color(19, 177, 66, byte.MaxValue), new UnityEngine.Color(1f, 1f, 1f, 1f));
				current.Contents.ChangeTexture("IconTex", rankingData.leaderCard.fileIconS, OnFinishedLoadTex);
				if (rankingData.mstId != Singleton<UserStatus>.GetInstance().playerBasic.id)
				{
					current.Contents.SetActiveObject<UISprite>("OwnFrameSpr", false);
				}
				else
				{
					m_listOwnNo = current.ContentsNo;
				}
			}
		}
		return true;
	}

	private void OnFinishedLoadTex(UITexture tex_)
	{
		tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Term delegate set in Awake: fades in over 0.5 seconds after the cells are set up.
	/// </summary>
	public bool OnTermScrollListToFadeIn(List<ScrollListBuilderObject> cellList_)
	{
		BeginGuardFadeIn(0.5f, UnityEngine.Color.white);
		return false;
	}

	/// <summary>
	/// Steps the mode modulo 3. In REWARD each click advances m_rewardSortIdx, and the mode only
	/// moves on after the last line, resetting the index to 0 for the next visit. An empty reward
	/// list sends the REWARD step straight to RANK.
	/// </summary>
	public void OnClickSortModeBtn()
	{
		if (m_sortMode != EventAllRankingBase.SORT_MODE.REWARD)
		{
			m_sortMode++;
			m_sortMode = (EventAllRankingBase.SORT_MODE)((int)m_sortMode % 3);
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
				m_sortMode++;
				m_sortMode = (EventAllRankingBase.SORT_MODE)((int)m_sortMode % 3);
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
			// A row recorded by the last cell setup means the player is already listed, so it only
			// scrolls.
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
			m_sortModeLabel.text = m_rewardLineList[m_rewardSortIdx] + "位";
			Request(RequestEventPointUserRankingForTop, OnFinishedGetRankingRequest);
			break;
		}
	}

	/// <summary>
	/// RANK and REWARD both use the ForTop call, passing 0 or the chosen line minus one, then 100;
	/// a line of 51 passes 50. OWN uses the ForUser call with 100.
	/// </summary>
	private void RequestEventPointUserRankingForTop()
	{
		switch (m_sortMode)
		{
		case EventAllRankingBase.SORT_MODE.RANK:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, 0, 100, _isUseCw: true);
			break;
		case EventAllRankingBase.SORT_MODE.OWN:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForUser(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, 100, _isUseCw: true);
			break;
		case EventAllRankingBase.SORT_MODE.REWARD:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, m_rewardLineList[m_rewardSortIdx] - 1, 100, _isUseCw: true);
			break;
		}
	}

	/// <summary>
	/// In OWN mode the result is used only if the player's mstId is in the returned list; otherwise
	/// the list is built empty and InfoLabel shows the OWN message.
	/// </summary>
	private void OnFinishedGetRankingRequest()
	{
		bool hasOwnData = false;
		if (m_sortMode == EventAllRankingBase.SORT_MODE.OWN)
		{
			if (Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null)
			{
				foreach (EventAllRankingBase.SCORE_PT_RANKING_DATA item in Singleton<UserStatus>.GetInstance().eventRankingUserUserList)
				{
					if (item.mstId == Singleton<UserStatus>.GetInstance().playerBasic.id)
					{
						hasOwnData = true;
						break;
					}
				}
			}
		}
		else
		{
			hasOwnData = true;
		}
		CreateDataList(hasOwnData);
		if (m_sortMode == EventAllRankingBase.SORT_MODE.OWN && hasOwnData)
		{
			m_scrollList.Build(m_dataList.Count).SetCellSettingTermDelegate(OnFinishedCellSettingToIndexScroll);
		}
		else
		{
			m_scrollList.Build(m_dataList.Count);
		}
	}

	/// <summary>
	/// Scrolls to the player's row after the OWN rebuild has set up its cells and recorded
	/// m_listOwnNo.
	/// </summary>
	private bool OnFinishedCellSettingToIndexScroll(List<ScrollListBuilderObject> cellList_)
	{
		m_scrollList.ToIndexScroll(m_listOwnNo);
		return false;
	}
}
