/*
 * Runs the bingo screen as a per-frame state machine over MODE. Mode (m_requestMode) is where the
 * screen should go, and Step picks the handler run each frame. Whenever the requested mode differs
 * from m_mode, Update notifies BingoCardMain and routes through CONNECT. CONNECT sends that mode's
 * requests on its first frame, then waits for RequestManager to go idle and for menu assets before
 * moving to the matching step. Startup goes NO (player and active card list) → WAIT (per-card
 * data) → MAIN, and mission clear and reward display loop back through CONNECT to MAIN. The
 * controller also opens the detail and reward dialogs and toggles the loading indicator.
 */
using UnityEngine;

public class BingoCardMainController : Base
{
	private const string LINE_REWARD_SE = "yt_37";
	private const string COMPLETE_REWARD_SE = "yt_100";

	// デバック用のフラグ
	public bool DebugMode = false;

	public enum MODE
	{
		NO = 0,
		CONNECT,
		WAIT,
		MAIN,
		CARD_DETAIL,
		MISSION_CLEAR,
		ANIME,
		RESULT,
		MAX
	}

	/// <summary>
	/// m_mode is the mode whose requests were last sent, m_requestMode the mode asked for, m_step
	/// the running handler. m_stepHis starts at MAX so the first CheckPreUpdate returns true.
	/// </summary>
	private MODE m_mode = MODE.NO;
	private MODE m_requestMode = MODE.NO;
	private MODE m_step = MODE.NO;
	
	private MODE m_stepHis = MODE.MAX;

	public MODE Mode
	{
		get { return m_requestMode; }
		set { m_requestMode = value; }
	}

	public MODE Step
	{
        // The setter logs every change; Update_Step_RESULT writes m_step directly and skips the
        // log.
        get { return m_step; }
        set {
            Debug.Log("Set step=" + value);
            m_step = value; }
	}

	public MenuCommonDisp	m_menuDisp;
	
	public CommonDialogCtrl	m_dialogCtrl;
	public CommonDialogCtrl dialogCtrl{ get{ return m_dialogCtrl; } }


	public BingoCardMain bingoCardMain;

	public GameObject m_goConnect;

	public FadeCtrl m_fadeFillter;

	[SerializeField]
	public BingoCardDetailInfo m_detailInfo;

	public BingoCardRewardInfo m_rewardInfo;

	public BingoCardRewardInfo m_completeRewardInfo;

	bool isUpdating;
	
	void Awake()
	{
		if( DebugMode )
		{
			Boot.DebugInit( true );
		}
		// ビンゴカードの種類初期化
		switch (MenuCommonDisp.GetLastSeqLevel())
		{
		case MenuCommonDisp.LEVEL_ID.EVENT_TOP_SCORE:
		case MenuCommonDisp.LEVEL_ID.EVENT_TOP_DRAMA:
		case MenuCommonDisp.LEVEL_ID.EVENT_TOP_SNS:
			bingoCardMain.InitBingoCardType = BingoCardInfo.BINGO_CARD_TYPE.EVENT;
			break;
		default:
			bingoCardMain.InitBingoCardType = BingoCardInfo.BINGO_CARD_TYPE.NORMAL;
			break;
		}

		m_menuDisp.SetBgAsset("cast_bg_common_yellow");
		// The back handler is registered by method name; SetReturn only acts in MAIN.
		m_menuDisp.SetReturnDelegate(this,"SetReturn");

		m_detailInfo.gameObject.SetActive(false);
		m_rewardInfo.gameObject.SetActive(false);
		m_completeRewardInfo.gameObject.SetActive(false);

		m_goConnect.SetActive( false );


		// ダイアログのロード
		MonoSingleton<CommonWindow>.GetInstance().Load();


		Singleton<TextResourceManager>.GetInstance().Load();
		
	}

    void Start()
    {
        Step = MODE.NO;
    }

	// Update is called once per frame
	void Update ()
	{
		// Nothing runs until UserStatus holds sKey.
		if (Singleton<UserStatus>.GetInstance().sKey == null)
			return;

		// Blocks re-entry while this frame's step handler and mode check are running.
		if( isUpdating )
		{
			return;
		}		

		isUpdating = true;
		switch( Step )
		{
		case MODE.NO:
			Update_Step_NO();
			break;
		case MODE.CONNECT:
			Update_Step_CONNECT();
			break;
		case MODE.WAIT:
			Update_Step_WAIT();
			break;
		case MODE.MAIN:
			Update_Step_MAIN();
			break;
		case MODE.CARD_DETAIL:
			Update_Step_CARD_DETAIL();
			break;
		case MODE.MISSION_CLEAR:
			Update_Step_MISSION_CLEAR();
			break;
		case MODE.RESULT:
			Update_Step_RESULT();
			break;
		// ANIME and MAX have no handler and only update the step history.
		default:
			CheckPreUpdate();
			break;
		}
		
		// Any mode change, whether from BingoCardMain's Mode setter or a step handler, passes
		// through CONNECT. onRequestAdvanced receives the requested mode first and the current
		// mode second.
		if( m_mode != m_requestMode )
		{
			if (bingoCardMain != null)
			{
				bingoCardMain.onRequestAdvanced(m_requestMode, m_mode);
			}
			Step = MODE.CONNECT;
		}
		// Adopted at once, so the CONNECT handler's SetRequest sends requests for the new mode.
		m_mode = m_requestMode;
		
		SetDispConnect();

		isUpdating = false;
	}

	/// <summary>
	/// Returns true only on the first frame after Step changes, which gives handlers one-shot work.
	/// For example, MAIN→CONNECT returns true once, then false until Step changes again. Setting
	/// Step to the value it already had returns false, so no requests are sent again.
	/// </summary>
	private bool CheckPreUpdate()
	{
		bool ret = false;
		if (Step != m_stepHis)
		{
            Debug.Log("CheckPreUpdate m_stepHis " + m_stepHis + " to " + Step);
			m_stepHis = Step;
			ret = true;
		}
		return (ret);
	}

	/// <summary>
	/// On its first frame it requests player data and the active card list. Once idle with a list,
	/// it selects the first card of the initial type (the id stays 0 if none matches). It then
	/// requests WAIT and sets the header and title.
	/// </summary>
	private void Update_Step_NO()
	{
		if (CheckPreUpdate())
		{
			SetRequest();
		}

		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) == false &&
		    Singleton<UserStatus>.GetInstance().bingoCardInfoList != null)
		{
			foreach (BingoCardInfo info in Singleton<UserStatus>.GetInstance().bingoCardInfoList)
			{
				if (info.type == (int)bingoCardMain.InitBingoCardType)
				{
					// 初期値を設定
					bingoCardMain.CurrentBingoCardMstId = info.manager_mst_id;
					break;
				}
			}

			m_requestMode = MODE.WAIT;
			m_menuDisp.Init(true,false,false,true);
			m_menuDisp.SetHeaderEpDisp(false);
			m_menuDisp.SetHeaderTpDisp(false);
			m_menuDisp.InitTitle(true,"ミッション",true);
			Step = MODE.CONNECT;
		}
	}

	/// <summary>
	/// When requests are done and assets received, BingoCardMain handles the mode's result. m_mode
	/// then picks the next step; CARD_DETAIL, ANIME and NO leave Step at CONNECT. onRequestFinished
	/// may still override the chosen step.
	/// </summary>
	private void Update_Step_CONNECT()
	{
		if (CheckPreUpdate())
		{
			SetRequest();
		}

		if( !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) &&
		     m_menuDisp.GetIsReceivedAssets() )
		{
			if (bingoCardMain != null)
			{
				bingoCardMain.onRequestCompleted(m_mode);
			}
			
			switch(m_mode)
			{
			case MODE.WAIT:
				Step = MODE.WAIT;
				break;
			case MODE.MAIN:
				Step = MODE.MAIN;
				break;
			case MODE.CARD_DETAIL:
				break;
			case MODE.MISSION_CLEAR:
				Step = MODE.MISSION_CLEAR;
				break;
			case MODE.ANIME:
				break;
			case MODE.RESULT:
				Step = MODE.RESULT;
				break;
			default:break;
			}
			
			if (bingoCardMain != null)
			{
				bingoCardMain.onRequestFinished(Step);
			}

			// Copying Step after the callback lets a RESULT chosen there become the settled mode,
			// so the next Update sees no mismatch.
			m_requestMode = Step;
			m_mode = m_requestMode;
		}
	}

	/// <summary>
	/// Waits until one data entry has arrived per card info, after WAIT's requests cleared the old
	/// list. It then builds the list, shows the tutorial if due, and reveals the screen. The MAIN
	/// request it makes sends only the player state request in CONNECT.
	/// </summary>
	private void Update_Step_WAIT()
	{
		if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) &&
			Singleton<UserStatus>.GetInstance().bingoCardDataList.Count == Singleton<UserStatus>.GetInstance().bingoCardInfoList.Count)
		{
			// ビンゴリストを作る
			bingoCardMain.MakeBingoList();

			if(MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.BINGO))
			{
				bingoCardMain.transform.SafeFind("MiniTutorial").gameObject.SetActive(true);
			}

			//表示
			m_requestMode = MODE.MAIN;
			bingoCardMain.gameObject.SetActive(true);
			m_menuDisp.gameObject.SetActive(true);
			m_fadeFillter.In(null, 0f);
			Step = MODE.CONNECT;
		}
	}

	/// <summary>
	/// MAIN and CARD_DETAIL only record the step; leaving them happens through the Mode setter.
	/// </summary>
	private void Update_Step_MAIN()
	{
		if (CheckPreUpdate())
		{
		}
	}

	private void Update_Step_CARD_DETAIL()
	{
		if (CheckPreUpdate())
		{
		}
	}

	/// <summary>
	/// Reached after the reward request completed and was applied. It skips CheckPreUpdate, so
	/// m_stepHis stays CONNECT and the following CONNECT step sends no new request. It then goes on
	/// to onRequestFinished(MAIN).
	/// </summary>
	private void Update_Step_MISSION_CLEAR()
	{
		if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) )
		{
			m_requestMode = MODE.MAIN;
			Step = MODE.CONNECT;
		}
	}

	/// <summary>
	/// Shows one reward per entry into RESULT: the next line reward, else the complete reward, else
	/// a return to MAIN. Closing the dialog sets Step to CONNECT. Since m_mode is still RESULT,
	/// CONNECT returns here with CheckPreUpdate true again. For example, two lines and a completion
	/// give three dialogs, then MAIN.
	/// </summary>
	private void Update_Step_RESULT()
	{
		if (CheckPreUpdate())
		{
			SetRequest();

			BingoCardData.RewardBingoCardLine line = null;
			BingoCardData data = null;
			if (bingoCardMain.GetLineRewardQueue(ref line))
			{
				m_rewardInfo.ChangeInfo(BingoCardRewardInfo.RewardType.Line, line.reward, BingoCardRewardInfo.InfoState.Get);
				CommonDialogCtrl ctrl = m_rewardInfo.GetComponent<CommonDialogCtrl>();
				Singleton<DORVELIOCmnLib>.GetInstance().PlaySE(LINE_REWARD_SE, AdxSoundManager.CueSheetType.COMMON_SE, false);
				ctrl.Open(OnCloseRewardDialog);
			}
			else if (bingoCardMain.GetCompleteBingoCardData(ref data))
			{
				m_completeRewardInfo.ChangeInfo(BingoCardRewardInfo.RewardType.Complete, data.complete_reward, BingoCardRewardInfo.InfoState.Get);
				CommonDialogCtrl ctrl = m_completeRewardInfo.GetComponent<CommonDialogCtrl>();
				Singleton<DORVELIOCmnLib>.GetInstance().PlaySE(COMPLETE_REWARD_SE, AdxSoundManager.CueSheetType.COMMON_SE, false);
				ctrl.Open(OnCloseRewardDialog);
			}
			else
			{
				m_requestMode = MODE.MAIN;
				// Changing the requested mode makes Update call onRequestAdvanced and route
				// through CONNECT, where onRequestFinished(MAIN) finds nothing pending.
				m_step = MODE.CONNECT;
			}
		}
	}

	public void OnCloseRewardDialog()
	{
		Step = MODE.CONNECT;
	}

	/// <summary>
	/// Requests depend on m_mode: NO fetches player data and active cards, WAIT fetches each card's
	/// data, and MISSION_CLEAR claims the selected cell only if a card and cell are set. A player
	/// state request is added every time.
	/// </summary>
	private void SetRequest()
	{
		switch(m_mode)
		{
		case MODE.NO:
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestgetActiveBingoCardList(true, false, true, true);
			break;
		case MODE.WAIT:
			if (Singleton<UserStatus>.GetInstance().bingoCardInfoList != null)
			{
				// Cleared before refetching so WAIT's count comparison only counts fresh
				// responses.
				Singleton<UserStatus>.GetInstance().bingoCardDataList.Clear();
				foreach (BingoCardInfo info in Singleton<UserStatus>.GetInstance().bingoCardInfoList)
				{
					MonoSingleton<RequestManager>.GetInstance().RequestGetBingoCardData(info.manager_mst_id, false, true, true);
				}
			}
			break;
		case MODE.MISSION_CLEAR:
			if (bingoCardMain.CurrentBingoCardMstId != 0 &&
			    bingoCardMain.CurrentBingoCardStatus != null)
			{
				MonoSingleton<RequestManager>.GetInstance().RequestOrderRewardBingoCardGet(bingoCardMain.CurrentBingoCardMstId, bingoCardMain.CurrentBingoCardStatus.index_line, bingoCardMain.CurrentBingoCardStatus.index_column, false, true, true);
			}
			break;
		default:
			break;
		}


		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
	}

	/// <summary>
	/// Back is honored only in MAIN. It is ignored during loading, mission clear and reward
	/// display.
	/// </summary>
	public void SetReturn()
	{
		switch(Step)
		{
		case MODE.NO:
		case MODE.CONNECT:
			break;
		case MODE.WAIT:
			break;
		case MODE.MAIN:
			m_menuDisp.FadeToLoadPrevLevel();
			break;
		case MODE.CARD_DETAIL:
			break;
		case MODE.ANIME:
			break;
		case MODE.RESULT:
			break;
		}
	}

	public void FadeToLoadLevel(MenuCommonDisp.LEVEL_ID _id)
	{
		m_menuDisp.FadeToLoadLevel(_id);
	}

	/// <summary>
	///  ロード画面を表示するかどうか
	/// </summary>
	private void SetDispConnect()
	{
		if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) )
		{
			if( !m_goConnect.activeSelf )
			{
				m_goConnect.SetActive(true);
			}
		}
		else
		{
			if( m_goConnect.activeSelf )
			{
				m_goConnect.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Opened without a close callback, so closing it does not change the step.
	/// </summary>
	public void ShowDetailDialog(BingoCardData.BingoCardStatus _status)
	{
		m_detailInfo.ChangeInfo(_status);
		CommonDialogCtrl ctrl = m_detailInfo.GetComponent<CommonDialogCtrl>();
		ctrl.Open(null);
	}

	/// <summary>
	/// BingoCardMain uses this for browsing both line and complete rewards. Unlike RESULT, it uses
	/// m_rewardInfo for both and sets no close callback.
	/// </summary>
	public void ShowLineRewardDialog(BingoCardRewardInfo.RewardType _type, System.Collections.Generic.List<AssetData.Asset> _assets, BingoCardRewardInfo.InfoState _infoState)
	{
		m_rewardInfo.ChangeInfo(_type, _assets, _infoState);
		CommonDialogCtrl ctrl = m_rewardInfo.GetComponent<CommonDialogCtrl>();
		ctrl.Open(null);
	}
}
