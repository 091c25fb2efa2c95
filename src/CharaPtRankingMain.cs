/*
 * Shows one character's event point ranking as a scrollable list, and lets the player switch
 * between the top of the ranking, their own entry, and blocks starting at each reward rank line.
 * Awake registers OnInitScrollList to fill cells and builds the first list from the ranking
 * UserStatus already holds for m_charaId. Each sort button click picks a mode, then Request pairs
 * RequestEventPointUserRankingForTop with OnFinishedGetRankingRequest, which reads UserStatus
 * again and rebuilds m_dataList and the scroll list. ActiveNodeSetting switches the character and
 * refreshes the title and portrait, and OnClickReturn fades out to VotePtRankingPanel.
 */
using System.Collections.Generic;

public class CharaPtRankingMain : SystemTreeCtrlBase
{
	/// <summary>
	/// Character whose ranking is shown; every ranking request, UserStatus lookup and title lookup
	/// uses it.
	/// </summary>
	private CharacterData.ID m_charaId = CharacterData.ID.MAIN_0;

	private ScrollListBuilder m_scrollList;

	private List<EventAllRankingBase.CHARA_PT_RANKING_DATA> m_dataList;

	private EventAllRankingBase.SORT_MODE m_sortMode;

	private UILabel m_sortModeLabel;

	private int m_listTop;

	private bool m_isInit;

	/// <summary>
	/// ContentsNo of the player's own row as found by the last OnInitScrollList pass, or -1 when
	/// none of the cells set up belonged to the player.
	/// </summary>
	private int m_listOwnNo = -1;

	/// <summary>
	/// Rank lines for the REWARD sort mode, one per reward tier except the last; m_rewardSortIdx
	/// selects the current one.
	/// </summary>
	private List<int> m_rewardLineList;

	private int m_rewardSortIdx;

	/// <summary>
	/// Only stores the id; unlike ActiveNodeSetting it neither rebuilds the list nor refreshes the
	/// title.
	/// </summary>
	public void SetCharaId(CharacterData.ID id_)
	{
		m_charaId = id_;
	}

	public override void ActiveNodeSetting(bool isActive_, object value_)
	{
		// A non-null value_ is taken as the character id; a null value keeps the current character
		// and queues no title refresh.
		if (value_ != null)
		{
			CharacterData.ID prevCharaId = m_charaId;
			m_charaId = (CharacterData.ID)value_;
			// Rebuild only when the character really changed and Awake has already set up the
			// scroll list; the list is rebuilt for the new id and the sort state returns to RANK
			// at the top.
			if (prevCharaId != m_charaId && m_scrollList != null)
			{
				gameObject.SetActive(value: true);
				CreateScrollList();
				m_sortModeLabel.text = "1位";
				m_sortMode = EventAllRankingBase.SORT_MODE.RANK;
				m_listTop = 0;
			}
			AddTask(UpdateRenewTexture, null, null);
		}
		if (isActive_)
		{
			BeginGuardFadeIn(0.3f, UnityEngine.Color.white);
		}
	}

	/// <summary>
	/// Sets the title to the character's main profile name plus a fixed suffix and loads the
	/// profile's portrait; returns false without changing anything while the game object is
	/// inactive, and true once both are set.
	/// </summary>
	private bool UpdateRenewTexture(object value_)
	{
		if (!gameObject.activeSelf)
		{
			return false;
		}
		ChangeLabel("TitleLabel", Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(m_charaId).name + "主演");
		ChangeTexture("CharaTex", Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(m_charaId).assetName);
		return true;
	}

	/// <summary>
	/// m_sortMode is set to RANK before CreateScrollList, so an empty first list shows the RANK
	/// message in InfoLabel.
	/// </summary>
	private void Awake()
	{
		SearchBasicComponent();
		AppendComponent<UIButtonCustom>();
		AppendComponent<ScrollListBuilder>();
		m_scrollList = AccessComponent<ScrollListBuilder>("ScrollListBuilder");
		m_scrollList.SetCellSettingInitDelegate(OnInitScrollList);
		m_sortModeLabel = AccessComponent<UILabel>("_Label");
		m_sortModeLabel.text = "1位";
		m_sortMode = EventAllRankingBase.SORT_MODE.RANK;
		m_listTop = 0;
		CreateScrollList();
		CreateRewardRankLineList();
	}

	/// <summary>
	/// Keeps the high_range of each reward entry until the loop reaches the entry that is the final
	/// element, which is not added. Tiers with high_range 1, 11, 101 and 1001 give the list 1, 11,
	/// 101; a table with zero or one entry gives an empty list, which makes the sort button skip
	/// REWARD.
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

	private void CreateScrollList()
	{
		CreateDataList();
		m_scrollList.Build(m_dataList.Count);
	}

	/// <summary>
	/// Copies the ranking for m_charaId from UserStatus into a fresh m_dataList and hides
	/// InfoLabel. If the stored list is null or empty, or isCreate_ is false, m_dataList stays
	/// empty and InfoLabel shows a message chosen by m_sortMode, so the mode should be set before
	/// calling.
	/// </summary>
	private void CreateDataList(bool isCreate_ = true)
	{
		m_dataList = new List<EventAllRankingBase.CHARA_PT_RANKING_DATA>();
		List<EventAllRankingBase.SCORE_PT_RANKING_DATA> eventRankingCharUserList = Singleton<UserStatus>.GetInstance().GetEventRankingCharUserList(m_charaId);
		if (eventRankingCharUserList != null && eventRankingCharUserList.Count != 0 && isCreate_ != false)
		{
			SetActiveObject<UILabel>("InfoLabel", false);
			foreach (EventAllRankingBase.SCORE_PT_RANKING_DATA item in eventRankingCharUserList)
			{
				EventAllRankingBase.CHARA_PT_RANKING_DATA data = new EventAllRankingBase.CHARA_PT_RANKING_DATA();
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
			ChangeLabel("InfoLabel", "このランキングには参加していません");
			break;
		case EventAllRankingBase.SORT_MODE.REWARD:
			ChangeLabel("InfoLabel", "該当するユーザーがいません");
			break;
		}
	}

	/// <summary>
	/// Fills each cell from m_dataList at its ContentsNo. Rankings 1, 2 and 3 get their own
	/// background, medal sprite and name colour with the number label hidden; any other ranking,
	/// such as 57, hides the medal and shows 57 plus the rank suffix. Rows not matching
	/// playerBasic.id by mstId hide OwnFrameSpr, and the matching row's ContentsNo goes to
	/// m_listOwnNo.
	/// </summary>
	public bool OnInitScrollList(List<ScrollListBuilderObject> cellList_)
	{
		// Reset first so m_listOwnNo only names a row among the cells set up in this pass.
		m_listOwnNo = -1;
		using (List<ScrollListBuilderObject>.Enumerator enumerator = cellList_.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ScrollListBuilderObject current = enumerator.Current;
				EventAllRankingBase.CHARA_PT_RANKING_DATA rankingData = m_dataList[current.ContentsNo];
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

	/// <summary>
	/// Hides the loading indicator under the icon once ChangeTexture reports the load finished.
	/// </summary>
	private void OnFinishedLoadTex(UITexture tex_)
	{
		tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(value: false);
	}

	public void OnClickSortModeBtn()
	{
		// Outside REWARD a click moves to the next mode, wrapping modulo 3; if that lands on
		// REWARD with no reward lines, the mode jumps to RANK instead.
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
			// A row recorded by the last cell setup means the player is already in the list, so it
			// only scrolls there and sends no request.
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
			// m_rewardSortIdx is always below the list count here. Both paths that reach REWARD
			// leave it in range; an empty list skips REWARD above.
			m_sortModeLabel.text = m_rewardLineList[m_rewardSortIdx] + "位";
			Request(RequestEventPointUserRankingForTop, OnFinishedGetRankingRequest);
			break;
		}
	}

	/// <summary>
	/// Sends the ranking request for the current mode and m_charaId. RANK passes 0 and 100 after
	/// the show index, REWARD passes the chosen line minus one and 100, so a line of 101 passes
	/// 100, and OWN uses the ForUser call with 100.
	/// </summary>
	private void RequestEventPointUserRankingForTop()
	{
		switch (m_sortMode)
		{
		case EventAllRankingBase.SORT_MODE.RANK:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, m_charaId, EventDataAccessor.Common.EventRankingShowIndex, 0, 100, _isUseCw: true);
			break;
		case EventAllRankingBase.SORT_MODE.OWN:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForUser(EventDataAccessor.Common.eventMstID, m_charaId, EventDataAccessor.Common.EventRankingShowIndex, 100, _isUseCw: true);
			break;
		case EventAllRankingBase.SORT_MODE.REWARD:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, m_charaId, EventDataAccessor.Common.EventRankingShowIndex, m_rewardLineList[m_rewardSortIdx] - 1, 100, _isUseCw: true);
			break;
		}
	}

	/// <summary>
	/// In OWN mode the result is only used when the player's mstId appears in the returned list;
	/// otherwise CreateDataList(false) leaves the list empty and shows the OWN message. The other
	/// modes build from whatever was returned.
	/// </summary>
	private void OnFinishedGetRankingRequest()
	{
		bool hasOwnData = false;
		if (m_sortMode == EventAllRankingBase.SORT_MODE.OWN)
		{
			List<EventAllRankingBase.SCORE_PT_RANKING_DATA> eventRankingCharUserList = Singleton<UserStatus>.GetInstance().GetEventRankingCharUserList(m_charaId);
			if (eventRankingCharUserList != null)
			{
				foreach (EventAllRankingBase.SCORE_PT_RANKING_DATA item in eventRankingCharUserList)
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
		// For OWN the term delegate scrolls to the player's row once the cells are set, using the
		// index OnInitScrollList recorded for the new list.
		if (m_sortMode == EventAllRankingBase.SORT_MODE.OWN && hasOwnData)
		{
			m_scrollList.Build(m_dataList.Count).SetCellSettingTermDelegate(OnFinishedCellSettingToIndexScroll);
		}
		else
		{
			m_scrollList.Build(m_dataList.Count);
		}
	}

	private bool OnFinishedCellSettingToIndexScroll(List<ScrollListBuilderObject> cellList_)
	{
		m_scrollList.ToIndexScroll(m_listOwnNo);
		return false;
	}

	/// <summary>
	/// Clears the title and portrait before fading out, then activates VotePtRankingPanel when the
	/// fade ends.
	/// </summary>
	public void OnClickReturn()
	{
		ChangeLabel("TitleLabel", string.Empty);
		ChangeTexture("CharaTex", string.Empty);
		BeginGuardFadeOut(0.3f, UnityEngine.Color.white, delegate
		{
			OrderActiveNode("VotePtRankingPanel", true);
		});
	}
}
