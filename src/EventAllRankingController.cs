/*
 * Drives the event ranking scene: it loads player and master data, requests the ranking lists the
 * chosen mode needs, then starts the scene and hands the mode to EventAllRankingBase. The mode
 * comes from the inspector field startMode when it is not NONE, and otherwise from the static
 * value set by SetRankMode. OnInitScene copies a non-NONE startMode into that static field.
 * Character modes send their ranking request from OnFinishedRequestBoot, while drama, score,
 * favorite and vote modes send theirs from OnRequestScene. The lifecycle methods are overrides of
 * SceneCtrlBase hooks.
 */
using UnityEngine;

public class EventAllRankingController : SceneCtrlBase
{
	public enum RANK_MODE
	{
		NONE,
		DRAMA_PT,
		SCORE_PT,
		CHARA_0_PT,
		CHARA_1_PT,
		CHARA_2_PT,
		CHARA_3_PT,
		CHARA_4_PT,
		CHARA_5_PT,
		CHARA_6_PT,
		FAVORITE_PT,
		VOTE_PT
	}

	/// <summary>
	/// Set per scene instance. The value 0, which is NONE, means no override, so the static mode is
	/// used.
	/// </summary>
	public RANK_MODE startMode;

	/// <summary>
	/// Being static, a mode stored by SetRankMode is still there when a controller runs. This class
	/// never resets it, so it keeps its value until SetRankMode or OnInitScene writes it again.
	/// </summary>
	private static RANK_MODE m_startMode;

	private MenuCommonDisp m_menuCommonDisp;

	private EventAllRankingBase m_sceneBase;

	/// <summary>
	/// Only stores the mode. A non-NONE startMode on the controller takes precedence over it in
	/// OnFinishedRequestBoot and OnInitScene.
	/// </summary>
	public static void SetRankMode(RANK_MODE mode_)
	{
		m_startMode = mode_;
	}

	protected override void OnInitBoot()
	{
	}

	protected override void OnRequestBoot()
	{
		// Requests player basic and state data, then the card, skill, performance, event and
		// agreement master tables.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic();
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_AGREE_MST);
	}

	/// <summary>
	/// Character rankings are requested here from startMode, or from m_startMode when startMode is
	/// NONE, so a mode given through SetRankMode also sends its character request. Each asks for
	/// entries from offset 0, up to 100.
	/// </summary>
	protected override void OnFinishedRequestBoot()
	{
		switch ((startMode != 0) ? startMode : m_startMode)
		{
		// Worked case: with startMode NONE and SetRankMode(CHARA_2_PT), the switch sees CHARA_2_PT
		// and requests the MAIN_2 list. Non-character modes match no case and send nothing here.
		case RANK_MODE.CHARA_0_PT:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, CharacterData.ID.MAIN_0, EventDataAccessor.Common.EventRankingShowIndex, 0, 100);
			break;
		case RANK_MODE.CHARA_1_PT:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, CharacterData.ID.MAIN_1, EventDataAccessor.Common.EventRankingShowIndex, 0, 100);
			break;
		case RANK_MODE.CHARA_2_PT:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, CharacterData.ID.MAIN_2, EventDataAccessor.Common.EventRankingShowIndex, 0, 100);
			break;
		case RANK_MODE.CHARA_3_PT:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, CharacterData.ID.MAIN_3, EventDataAccessor.Common.EventRankingShowIndex, 0, 100);
			break;
		case RANK_MODE.CHARA_4_PT:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, CharacterData.ID.MAIN_4, EventDataAccessor.Common.EventRankingShowIndex, 0, 100);
			break;
		case RANK_MODE.CHARA_5_PT:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, CharacterData.ID.MAIN_5, EventDataAccessor.Common.EventRankingShowIndex, 0, 100);
			break;
		case RANK_MODE.CHARA_6_PT:
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, CharacterData.ID.MAIN_6, EventDataAccessor.Common.EventRankingShowIndex, 0, 100);
			break;
		}
	}

	protected override void OnInitScene()
	{
		SetGuardFadeOut(Color.white);
		Boot.DebugInit();
		// Comparing against 0 tests for NONE. For example, a startMode of SCORE_PT overwrites any
		// mode from SetRankMode, while NONE keeps that mode.
		if (startMode != 0)
		{
			m_startMode = startMode;
		}
		// The menu panel's MenuCommonDisp is cached for OnClickReturn, which relies on this lookup
		// having run.
		m_menuCommonDisp = sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_sceneBase = sceneMain.GetSafeComponent<EventAllRankingBase>();
		// Passes the resolved mode to EventAllRankingBase, whose Awake chooses the panel from it.
		m_sceneBase.SetMode(m_startMode);
	}

	protected override void OnRequestScene()
	{
		// Reads only the static field, not startMode. Character modes and NONE request nothing
		// here.
		switch (m_startMode)
		{
		case RANK_MODE.DRAMA_PT:
			Debug.Log("Request Ranking Drama.");
			// Drama, score, favorite and vote all fetch the same top user list, from offset 0 with
			// up to 100 entries.
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, 0, 100);
			break;
		case RANK_MODE.SCORE_PT:
			Debug.Log("Request Ranking Score.");
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, 0, 100);
			break;
		case RANK_MODE.FAVORITE_PT:
			Debug.Log("Request Ranking Favorite.");
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, 0, 100);
			// Favorite and vote also fetch the per-character ranking, which takes no offset or
			// count.
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForChar(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex);
			break;
		case RANK_MODE.VOTE_PT:
			Debug.Log("Request Ranking Vote.");
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, 0, 100);
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForChar(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex);
			break;
		}
	}

	protected override void OnFinishedRequestScene()
	{
		Debug.Log("RankMode = " + m_startMode);
		// The user list is only logged, null or not, so the scene reaches StartSceneMain either
		// way.
		if (Singleton<UserStatus>.GetInstance().eventRankingUserUserList == null)
		{
			Debug.Log("eventRankingUserUserList is null.");
		}
		else
		{
			Debug.Log("eventRankingUserUserList.Count = " + Singleton<UserStatus>.GetInstance().eventRankingUserUserList.Count);
		}
		StartSceneMain();
	}

	protected override bool OnUpdateScene()
	{
		// Each call updates the DorviTra singleton and returns false to SceneCtrlBase.
		Singleton<DorviTra>.GetInstance().Update();
		return false;
	}

	public void OnClickReturn()
	{
		// Goes back to the previous level through the fade on the menu panel cached in
		// OnInitScene.
		m_menuCommonDisp.FadeToLoadPrevLevel();
	}
}
