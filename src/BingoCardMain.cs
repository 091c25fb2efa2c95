/*
 * Holds the bingo screen's current selection (card master id, mission cell, line reward) and
 * reacts to BingoCardMainController's request callbacks. SetMissionClear records a cell and
 * requests MISSION_CLEAR mode. When that request completes, UpdateMissionClear merges the server
 * reward result into the card data, refreshes the cleared cell, and queues line rewards plus a
 * newly completed card. When the controller later settles in MAIN with rewards pending,
 * onRequestFinished switches it to RESULT. RESULT then drains GetLineRewardQueue first and
 * GetCompleteBingoCardData last, one dialog per call. The dialog openers act only while the
 * controller's requested mode is MAIN.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BingoCardMain : MenuBase
{
	private const string DEFAULT_BG_NAME = "bingo_common_bg";

	public BingoCardMainController m_Controller;

	public GameObject GuardMask;

	public MenuCommonDisp menuDisp;

	public UITexture bgTexture;

	public BingoCardTop bingoCardTop;

	public UILabel bingoCardTitleLabel;

	/// <summary>
	/// Selected card id, used to look up the current panel and card in bingoCardTop. It is set from
	/// the first card matching InitBingoCardType at startup, and later by SetCurrentBingoCard,
	/// SetMissionClear and OpenCompleteRewardDialog. 0 means nothing is selected, and the
	/// controller then skips the mission reward request.
	/// </summary>
	public int CurrentBingoCardMstId
	{
		get { return selectedBingoCardMstId; }
		set
		{
			selectedBingoCardMstId = value;
		}
	}
	public BingoCardData.BingoCardStatus CurrentBingoCardStatus { get { return selectedBingoCardStatus; } }
	public BingoCardData.RewardBingoCardLine CurrentBingoCardLineReward { get { return selectedBingoCardLineReward; } }
	/// <summary>
	/// Looked up again on every access, so it follows CurrentBingoCardMstId and yields null when
	/// bingoCardTop has no card with that id.
	/// </summary>
	public BingoCardPanel CurrentBingoCardPanel { get { return bingoCardTop.GetBingoCardPanel(CurrentBingoCardMstId); } }
	public BingoCard CurrentBingoCard { get { return bingoCardTop.GetBingoCard(CurrentBingoCardMstId); } }

	private int selectedBingoCardMstId = 0;
	private BingoCardData.BingoCardStatus selectedBingoCardStatus = null;
	private BingoCardData.RewardBingoCardLine selectedBingoCardLineReward = null;

	private MissionDetailDialog missionDetailDialog = null;
	private MissionRewardDialog missionRewardDialog = null;

	/// <summary>
	/// Line rewards waiting to be shown in the RESULT step. It is created in Start, and
	/// onRequestFinished reads Count, so Start must run before the controller reaches MAIN.
	/// </summary>
	private Queue<BingoCardData.RewardBingoCardLine> clearLineRewardQueue = null;
	/// <summary>
	/// Card data that became cleared (is_clear == 1) in the last mission clear; it is handed out
	/// once by GetCompleteBingoCardData.
	/// </summary>
	private BingoCardData completeBingoCardData = null;
	/// <summary>
	/// Card type the screen opens on; the controller's Awake sets it from the previous level.
	/// </summary>
	private BingoCardInfo.BINGO_CARD_TYPE init_type;
	public BingoCardInfo.BINGO_CARD_TYPE InitBingoCardType
	{
		get { return init_type; }
		set { init_type = value; }
	}

	private class MissionDetailDialog
	{
		public CommonDialogCtrl ctrl;
		public UILabel title;
		public UILabel rewardTarget;
		public UITexture rewardTex;
		public UILabel rewardMessage;
	}

	private class MissionRewardDialog
	{
		public CommonDialogCtrl ctrl;
		public UILabel title;
		public UILabel rewardTarget;
		public UITexture rewardTex;
		public UILabel rewardMessage;
	}

	void Awake()
	{
		IsDecide = false;
	}

	// Use this for initialization
	void Start ()
	{
		new TextureAssetCallBack(ref bgTexture, DEFAULT_BG_NAME, null);

		// Created before any mission clear can run, because UpdateMissionClear and
		// onRequestFinished use the queue without a null check.
		clearLineRewardQueue = new Queue<BingoCardData.RewardBingoCardLine>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public bool GetIsReturn()
	{
		bool ret = false;

		bool is_decide = m_isDecide;
		
		if(is_decide)
		{
			ret = false;
		}
		
		return ret;
	}

	/// <summary>
	/// The controller calls this whenever the requested mode differs from the current one. The
	/// guard mask blocks input until onRequestFinished(MAIN) finds no rewards pending.
	/// </summary>
	public void onRequestAdvanced(BingoCardMainController.MODE _preMode, BingoCardMainController.MODE _mode)
	{
		GuardMask.SetActive(true);
	}

	/// <summary>
	/// Receives the mode whose requests just finished. Only MISSION_CLEAR acts here, applying the
	/// reward response before the controller moves on.
	/// </summary>
	public void onRequestCompleted(BingoCardMainController.MODE _mode)
	{
		switch(_mode)
		{
		case BingoCardMainController.MODE.CONNECT:
			break;
		case BingoCardMainController.MODE.WAIT:
			break;
		case BingoCardMainController.MODE.MAIN:
			break;
		case BingoCardMainController.MODE.CARD_DETAIL:
			break;
		case BingoCardMainController.MODE.MISSION_CLEAR:
			UpdateMissionClear();
			break;
		case BingoCardMainController.MODE.ANIME:
			break;
		case BingoCardMainController.MODE.RESULT:
			break;
		default:break;
		}
	}

	/// <summary>
	/// Receives the step the controller just chose. The controller copies Step into its requested
	/// mode after this call, so setting RESULT here makes RESULT the settled mode.
	/// </summary>
	public void onRequestFinished(BingoCardMainController.MODE _mode)
	{
		switch(_mode)
		{
		case BingoCardMainController.MODE.NO:
		case BingoCardMainController.MODE.CONNECT:
		case BingoCardMainController.MODE.WAIT:
			break;
		case BingoCardMainController.MODE.MAIN:
			if (clearLineRewardQueue.Count > 0 || completeBingoCardData != null)
			{
				m_Controller.Step = BingoCardMainController.MODE.RESULT;
			}
			else
			{
				// The mask stays up through the whole RESULT sequence. RESULT ends by requesting
				// MAIN again, which returns here with an empty queue and releases the mask.
				GuardMask.SetActive(false);
			}
			break;
		case BingoCardMainController.MODE.CARD_DETAIL:
			break;
		case BingoCardMainController.MODE.ANIME:
			break;
		case BingoCardMainController.MODE.RESULT:
			break;
		default:break;
		}
	}

	public void MakeBingoList()
	{
		if (Singleton<UserStatus>.GetInstance().bingoCardInfoList != null)
		{
			bingoCardTop.Initialize(this);
		}
	}

	/// <summary>
	/// Makes this card the selected one and shows its flavor text as the screen title.
	/// </summary>
	public void SetCurrentBingoCard(BingoCardData _bingoCardData)
	{
		CurrentBingoCardMstId = _bingoCardData.manager_mst_id;
		bingoCardTitleLabel.text = _bingoCardData.flavor_text;
	}

	/// <summary>
	/// Applies the mission reward response in UserStatus to a copy of the card data. It returns
	/// early with no UI or queue change if there is no response, the card is not found, or
	/// UpdateBingoCardReward reports failure. selectedBingoCardStatus must be set, which
	/// SetMissionClear does before the mode change.
	/// </summary>
	void UpdateMissionClear()
	{
		if (Singleton<UserStatus>.GetInstance().bingoCardRewardData == null)
		{
			return;
		}

		BingoCardData targetBingoCardData = new BingoCardData();

		if (!Singleton<UserStatus>.GetInstance().GetBingoCardData(Singleton<UserStatus>.GetInstance().bingoCardRewardData.manager_mst_id, ref targetBingoCardData))
		{
			return;
		}
		
		if (!targetBingoCardData.UpdateBingoCardReward(Singleton<UserStatus>.GetInstance().bingoCardRewardData))
		{
			return;
		}

		//UserStatusから取得した最新の情報でステータスを再更新する
		targetBingoCardData.GetBingoCardStatus(selectedBingoCardStatus.index_column, selectedBingoCardStatus.index_line, ref selectedBingoCardStatus);

		//UI更新
		BingoCard targetCard = bingoCardTop.GetBingoCard(CurrentBingoCardMstId);

		if (targetCard != null)
		{
			// 達成したカードを更新
			BingoCardButton targetButton = null;

			// The button lookup takes line before column, while GetBingoCardStatus above takes
			// column before line.
			if (targetCard.GetBingoCardButton(selectedBingoCardStatus.index_line, selectedBingoCardStatus.index_column, ref targetButton))
			{
				targetButton.ChangeInfoState(selectedBingoCardStatus);
			}

			// Earlier pending rewards are dropped, so only this response's lines are queued, in
			// list order.
			if (clearLineRewardQueue.Count > 0)
			{
				clearLineRewardQueue.Clear();
			}

			foreach (BingoCardData.RewardBingoCardLine line in Singleton<UserStatus>.GetInstance().bingoCardRewardData.line_reward_list)
			{
				clearLineRewardQueue.Enqueue(line);
			}

			// Reset on each clear, so a complete reward is queued only when this response left the
			// card cleared.
			completeBingoCardData = null;

			if (targetBingoCardData.is_clear == 1)
			{
				completeBingoCardData = targetBingoCardData;
			}
		}

		// The merged data is written back even when no card UI matched the selected id.
		Singleton<UserStatus>.GetInstance().UpdateBingoCardData(targetBingoCardData);
	}

	/// <summary>
	/// Dequeues one line reward per call and switches the matching line button on the current card
	/// to the reward's new state. It returns false and leaves _lineReward untouched when the queue
	/// is empty.
	/// </summary>
	public bool GetLineRewardQueue(ref BingoCardData.RewardBingoCardLine _lineReward)
	{
		if (clearLineRewardQueue.Count > 0)
		{
			_lineReward = clearLineRewardQueue.Dequeue();
			if (CurrentBingoCard != null)
			{
				BingoCardLineRewardButton targetButton = null;
				if (CurrentBingoCard.GetBingoCardLineRewardButton(_lineReward.index_type, _lineReward.index, ref targetButton))
				{
					targetButton.ChangeInfoState(_lineReward);
				}
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// Hands out the completed card at most once, clearing it afterwards, and refreshes the current
	/// panel's reward frame first.
	/// </summary>
	public bool GetCompleteBingoCardData(ref BingoCardData _bingoCardData)
	{
		if (completeBingoCardData != null)
		{
			_bingoCardData = completeBingoCardData;
			CurrentBingoCardPanel.SetReward();
			completeBingoCardData = null;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Ignored for null or unless the controller's requested mode is MAIN. The status is kept so
	/// OnClickDetailPositive knows where to send the user.
	/// </summary>
	public void OpenMissionDetail(BingoCardData.BingoCardStatus _bingoCardStatus)
	{
		if (_bingoCardStatus == null || m_Controller.Mode != BingoCardMainController.MODE.MAIN)
		{
			return;
		}

		selectedBingoCardStatus = _bingoCardStatus;
		m_Controller.ShowDetailDialog(selectedBingoCardStatus);
	}

	/// <summary>
	/// The card id and cell are stored before the mode change because the controller's
	/// MISSION_CLEAR request reads CurrentBingoCardMstId and CurrentBingoCardStatus. A null status
	/// clears the selection and leaves the mode unchanged.
	/// </summary>
	public void SetMissionClear(BingoCardData.BingoCardStatus _bingoCardStatus)
	{
		selectedBingoCardStatus = _bingoCardStatus;
		if (selectedBingoCardStatus != null)
		{
			selectedBingoCardMstId = selectedBingoCardStatus.CardMasterId;
			m_Controller.Mode = BingoCardMainController.MODE.MISSION_CLEAR;
		}
	}

	/// <summary>
	/// Loads the level tied to the selected mission's SceneId. NONE, and any value not listed, stay
	/// on this screen. The selection is cleared afterwards in every case.
	/// </summary>
	public void OnClickDetailPositive()
	{
		switch(selectedBingoCardStatus.SceneId)
		{
		case BingoCardData.SCENE_ID.NONE:
			break;
		case BingoCardData.SCENE_ID.THEATRE:
			menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MENU);
			break;
		case BingoCardData.SCENE_ID.BACKSTAGE:
			menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.BACKSTAGE);
			break;
		case BingoCardData.SCENE_ID.MUSICAL:
			menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.SELRHTHM);
			break;
		case BingoCardData.SCENE_ID.STORY:
			menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.STORY_MAIN);
			break;
		case BingoCardData.SCENE_ID.CAST:
			menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.DECK_MENU);
			break;
		case BingoCardData.SCENE_ID.GACHA:
			menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GACHA);
			break;
		}
		selectedBingoCardStatus = null;
	}

	/// <summary>
	/// is_get 0 shows the reward as a detail (not yet received); any other value shows it as
	/// cleared.
	/// </summary>
	public void OpenMissionRewardDialog(BingoCardData.RewardBingoCardLine _lineReward)
	{
		if (_lineReward == null || m_Controller.Mode != BingoCardMainController.MODE.MAIN)
		{
			return;
		}

		selectedBingoCardLineReward = _lineReward;
		BingoCardRewardInfo.InfoState tmp;
		if (_lineReward.is_get == 0)
		{
			tmp = BingoCardRewardInfo.InfoState.Detail;
		}
		else
		{
			tmp = BingoCardRewardInfo.InfoState.Clear;
		}
		m_Controller.ShowLineRewardDialog(BingoCardRewardInfo.RewardType.Line, selectedBingoCardLineReward.reward, tmp);
	}

	/// <summary>
	/// Also selects the card. Its complete rewards go through the same dialog as line rewards,
	/// typed Complete, with Clear state only when the card reports IsComplete.
	/// </summary>
	public void OpenCompleteRewardDialog(BingoCard _bingoCard)
	{
		if (_bingoCard == null || m_Controller.Mode != BingoCardMainController.MODE.MAIN)
		{
			return;
		}

		selectedBingoCardMstId = _bingoCard.ManagerMstId;
		BingoCardRewardInfo.InfoState tmp;
		if (_bingoCard.IsComplete == false)
		{
			tmp = BingoCardRewardInfo.InfoState.Detail;
		}
		else
		{
			tmp = BingoCardRewardInfo.InfoState.Clear;
		}
		m_Controller.ShowLineRewardDialog(BingoCardRewardInfo.RewardType.Complete, _bingoCard.GetCompleteRewards(), tmp);
	}
}
