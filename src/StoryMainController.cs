/*
 * Drives the story (drama) menu screen through a step machine in Update that does nothing until
 * the user's session key is set. Each step has an entry action, run once when m_step changes
 * (tracked through m_stepHis), and a per-frame part. Mode is set from outside through the Mode
 * property. The story_MAIN and story_SCENE steps react to a Mode change by re-initialising the
 * menu display and going back to CONNECT. CONNECT waits for requests and menu assets, then picks
 * the next step from Mode. A finished scene calls StorySceneEnd, which restores the mode saved
 * before the scene so that step machine leaves the scene.
 */
using UnityEngine;


public class StoryMainController : Base
{
	/// <summary>
	/// Screen modes; CONNECT maps each one to a step, and list and sub-list modes are collapsed to
	/// story_MAIN once handled.
	/// </summary>
	public enum MODE
	{
		NO,
		story_MAIN,
		story_MAIN_TOP_AWAKE,
		story_MAIN_TOP,
		story_MAIN_MAIN_LIST,
		story_MAIN_MAIN,
		story_MAIN_EXT_LIST,
		story_MAIN_EXT,
		story_MAIN_CHARA,
		story_MAIN_OTHER,
		story_SCENE,

		MAX
	}
	private MODE m_mode;
	public MODE Mode
	{
		set { this.m_mode = value; }
		get { return this.m_mode; }
	}
	/// <summary>
	/// Set by StoreMode when CONNECT collapses a list or sub-list mode, and put back by
	/// StorySceneEnd so the menu returns to the list that was showing before the scene.
	/// </summary>
	private MODE m_store_mode;
	public void StoreMode()
	{
		this.m_store_mode = this.m_mode;
	}
	public void RestoreMode()
	{
		this.m_mode = this.m_store_mode;
	}

	private enum STEP
	{
		NO,
		CONNECT,
		story_MAIN,
		story_SCENE,

		MAX
	}
	private STEP m_step = STEP.NO;
	/// <summary>
	/// Starts at MAX so the very first Update sees a change and runs the entry action for STEP.NO.
	/// </summary>
	private STEP m_stepHis = STEP.MAX;

	private MenuCommonDisp m_menuDisp;
	public StoryMain m_storyMain;
	public StorySceneMain m_storyScene;
	public MainQuestClearDialogController m_mqDialog;
	
	/// <summary>
	/// Set when leaving the scene step, so the next completed CONNECT handles quest-clear results
	/// before dispatching on Mode.
	/// </summary>
	private bool m_bCheckQuest;

	/// <summary>
	/// Static, so it is shared by every instance; RefreshStoryList sets it and SetRequest clears it
	/// under MODE.NO.
	/// </summary>
	private static bool m_bReqStoryListForce = true;

	/// <summary>
	/// Set when a cleared quest unlocks a drama; the next mode dispatch rebuilds the main episode
	/// list for main-list modes, and the flag is cleared after any dispatch.
	/// </summary>
	private bool m_bResetStoryList;

	//------------------------------------------------------
	//ストーリーシーン
	private string m_story_filename;
	public string StoryFileName
	{
		get
		{
			return this.m_story_filename;
		}
		set
		{
			this.m_story_filename = value;
		}
	}
	private DramaData.STORY_TYPE m_story_type;
	public DramaData.STORY_TYPE StoryType
	{
		get
		{
			return this.m_story_type;
		}
		set
		{
			this.m_story_type = value;
		}
	}
	private int m_story_id;
	public int StoryID
	{
		get
		{
			return this.m_story_id;
		}
		set
		{
			this.m_story_id = value;
		}
	}
	/// <summary>
	/// Registered in Awake as the scene-end callback. The restored mode differs from story_SCENE,
	/// so the story_SCENE step sees the change on its next Update and returns to CONNECT. StoryType
	/// and StoryID must already hold the finished story when this runs.
	/// </summary>
	public void StorySceneEnd()
	{
		//ドラマモード参照用モードを戻す
		this.RestoreMode();

		//リクエスト
		RequestManager requestManager = MonoSingleton<RequestManager>.GetInstance();
		requestManager.RequestOrderFinishStory(this.m_story_type, this.m_story_id, false, true, false, true);
	}
	//------------------------------------------------------


	private void Awake()
	{
		Boot.DebugInit(false);

		// The named objects must exist in the loaded scene, since the lookups are used without
		// null checks.
		Transform transform = GameObject.Find("StoryMainPanel").transform;
		//メニュー共通ディスプレイ
		this.m_menuDisp = transform.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		this.m_menuDisp.SetBgAsset("cmn_bg_musical");
		this.m_menuDisp.SetReturnDelegate(this, "SetReturn");
		this.m_menuDisp.Init(false, true, true, true);
		this.m_menuDisp.InitTitle(true, "ドラマ選択", true);
		this.m_menuDisp.SetHeaderEpDisp(false);
		this.m_menuDisp.SetHeaderTpDisp(false);

		//ストーリーメイン
		this.m_storyMain.gameObject.SetActive(false);

		// ストーリーシーン
		this.m_storyScene.SetSceneEndCallback(this.StorySceneEnd);
		this.m_storyScene.gameObject.SetActive(false);

		Transform transform2 = GameObject.Find("UI Root (2D)").transform;
		Transform parent = Utility.FindChild(transform2, "Indicator");
		this.m_goConnect = parent.SafeFind("IndConnect").gameObject;
		// Hidden at start; SetDispConnect toggles it each frame from the request state.
		this.m_goConnect.SetActive(false);
		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();

		this.m_bCheckQuest = false;
	}
	private void OnEnable()
	{

	}
	private void Start()
	{
		// STEP
		this.m_step = STEP.NO;
	}
	private void Update()
	{
		// Until the key exists, neither entry actions nor step updates run, so the first request
		// waits for it.
		if (null == Singleton<UserStatus>.GetInstance().sKey)
		{
			return;
		}

		// STEP.FLAG
		if (this.m_step != this.m_stepHis)
		{
			this.m_stepHis = this.m_step;

			switch (this.m_step)
			{
				// At start m_mode is NO, so SetRequest asks for player basic data and the story
				// list as well as player state.
				case STEP.NO:
					this.SetRequest();

					break;
				case STEP.CONNECT:
					this.SetRequest();

					break;
				case STEP.story_MAIN:
					this.m_storyScene.gameObject.SetActive(false);
					this.m_storyMain.gameObject.SetActive(true);
					this.m_menuDisp.gameObject.SetActive(true);

					break;
				case STEP.story_SCENE:
					// The list view is ended before the scene loads the file named by
					// StoryFileName.
					this.m_storyMain.SetEnd();

					this.m_storyScene.gameObject.SetActive(true);

					this.m_storyScene.EnableMenuBtn(true);
					this.m_storyScene.LoadScript(this.m_story_filename);
					// Reward data is passed only when a start order exists with readNum below 1,
					// e.g. 0 on a first read.
					if (Singleton<UserStatus>.GetInstance().orderDramaStart != null && Singleton<UserStatus>.GetInstance().orderDramaStart.readNum < 1)
					{
						this.m_storyScene.SetRewardData(Singleton<UserStatus>.GetInstance().orderDramaStart.asset);
					}

					this.m_menuDisp.gameObject.SetActive(true);


					break;
			}
		}

		// STEP.UPDATE
		switch (this.m_step)
		{
			case STEP.NO:
				// Once the initial requests finish, Mode becomes story_MAIN_TOP_AWAKE, so the
				// following CONNECT builds the story list base.
				if (false == MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
				{
					this.m_mode = MODE.story_MAIN_TOP_AWAKE;

					this.m_menuDisp.Init(false, true, true, true);
					this.m_menuDisp.InitTitle(true, "ドラマ選択", true);

					this.m_step = STEP.CONNECT;
				}

				break;
			case STEP.CONNECT:
				// Needs both no request in flight and the menu's assets received; otherwise
				// CONNECT just waits.
				if (false == MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) &&
					this.m_menuDisp.GetIsReceivedAssets())
				{
					//クエストクリア演出
					if (this.m_bCheckQuest)
					{
						if (Singleton<UserStatus>.GetInstance().mainQuestClearInfoList != null)
						{
							int max = Singleton<UserStatus>.GetInstance().mainQuestClearInfoList.Count;
							for (int i = 0; i < max; i++)
							{
								PlayerData.MainQuestInfo q = Singleton<UserStatus>.GetInstance().mainQuestClearInfoList[i];
								// Each UNLOCK_DORAMA entry issues its own story list request, so
								// two such entries request it twice.
								if (q.rewardType == PlayerData.MainQuestInfo.RewardType.UNLOCK_DORAMA)
								{
									MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(true, true, true);
									this.m_bResetStoryList = true;
								}
							}
							this.m_mqDialog.OpenDialog(Singleton<UserStatus>.GetInstance().mainQuestClearInfoList);
						}

						this.m_menuDisp.InitPlayerStateDisp();
						this.m_bCheckQuest = false;
						break;
					}
					else
					{
						// Example: Mode story_MAIN_EXT is saved by StoreMode, the step becomes
						// story_MAIN and Mode becomes story_MAIN. NO and MAX match no case, so the
						// step stays CONNECT.
						switch (this.m_mode)
						{
							case MODE.story_MAIN_TOP_AWAKE:
								this.m_storyMain.InitStoryListBase();
								this.m_step = STEP.story_MAIN;
								this.m_mode = MODE.story_MAIN;
								break;
							case MODE.story_MAIN_TOP:
								this.m_step = STEP.story_MAIN;
								this.m_mode = MODE.story_MAIN;
								break;
							case MODE.story_MAIN:
								this.m_step = STEP.story_MAIN;
								this.m_mode = MODE.story_MAIN;
								break;
							case MODE.story_MAIN_MAIN_LIST:
							case MODE.story_MAIN_MAIN:
								this.StoreMode();
								this.m_step = STEP.story_MAIN;
								this.m_mode = MODE.story_MAIN;
								if (this.m_bResetStoryList)
								{
									this.m_storyMain.RestMainEpList();
								}
								break;
							case MODE.story_MAIN_EXT_LIST:
							case MODE.story_MAIN_EXT:
								this.StoreMode();
								this.m_step = STEP.story_MAIN;
								this.m_mode = MODE.story_MAIN;
								break;
							case MODE.story_MAIN_CHARA:
								this.StoreMode();
								this.m_step = STEP.story_MAIN;
								this.m_mode = MODE.story_MAIN;
								break;
							case MODE.story_MAIN_OTHER:
								this.StoreMode();
								this.m_step = STEP.story_MAIN;
								this.m_mode = MODE.story_MAIN;
								break;
							case MODE.story_SCENE:
								this.m_step = STEP.story_SCENE;

								break;
						}
						this.m_bResetStoryList = false;
					}
				}
				break;
			case STEP.story_MAIN:
				// Any outside change of Mode sends the machine back through CONNECT. The menu is
				// re-initialised for the target first: a scene gets an empty title, the top gets
				// the drama selection title, and the rest get their list title.
				if (this.Mode != MODE.story_MAIN)
				{
					if (this.Mode == MODE.story_SCENE)
					{
						this.m_menuDisp.Init(false, false, false, true);
						this.m_menuDisp.InitTitle(false, string.Empty, true);

						this.m_step = STEP.CONNECT;
					}
					else if (this.Mode == MODE.story_MAIN_TOP)
					{
						this.m_menuDisp.Init(false, true, true, true);
						this.SetTitle();

						this.m_step = STEP.CONNECT;
					}
					else
					{
						this.m_menuDisp.Init(true, true, true, true);
						this.SetTitle();

						this.m_step = STEP.CONNECT;
					}

				}
				break;
			case STEP.story_SCENE:
				// Mode leaves story_SCENE when StorySceneEnd restores the saved mode.
				if (this.Mode != MODE.story_SCENE)
				{
					this.m_bCheckQuest = true;

					this.m_menuDisp.Init(true, true, true, true);
					this.SetTitle();

					this.m_storyScene.SetEnd();

					this.m_step = STEP.CONNECT;
				}

				break;
		}


		// CONNECT
		this.SetDispConnect();
	}

	/// <summary>
	/// Must follow a menu Init call. Modes without a case (NO, TOP_AWAKE, story_SCENE) leave the
	/// title as it was.
	/// </summary>
	private void SetTitle()
	{
		switch (this.m_mode)
		{
			case MODE.story_MAIN_TOP:
				this.m_menuDisp.InitTitle(true, "ドラマ選択", true);
				break;
			case MODE.story_MAIN:
				this.m_menuDisp.InitTitle(true, string.Empty, true);
				break;
			case MODE.story_MAIN_MAIN_LIST:
			case MODE.story_MAIN_MAIN:
				this.m_menuDisp.InitTitle(true, "メインドラマ", true);
				break;
			case MODE.story_MAIN_EXT_LIST:
			case MODE.story_MAIN_EXT:
				this.m_menuDisp.InitTitle(true, "特別ドラマ", true);
				break;
			case MODE.story_MAIN_CHARA:
				this.m_menuDisp.InitTitle(true, "メンバードラマ", true);
				break;
			case MODE.story_MAIN_OTHER:
				this.m_menuDisp.InitTitle(true, "メンバードラマ", true);
				break;
		}
	}

	public void SetReturn()
	{
		STEP step = this.m_step;
		if (step == STEP.story_MAIN)
		{
			if (!this.m_storyMain.GetIsReturn())
			{
				return;
			}
			
			return;
		}
		else
		{
			return;
		}
	}

	private GameObject m_goConnect;

	/// <summary>
	/// Calls SetActive only when the state differs from the requested one.
	/// </summary>
	private void SetDispConnect()
	{
		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
		{
			if (!this.m_goConnect.activeSelf)
			{
				this.m_goConnect.SetActive(true);
			}
		}
		else
		{
			if (this.m_goConnect.activeSelf)
			{
				this.m_goConnect.SetActive(false);
			}
		}
	}

	public static void RefreshStoryList()
	{
		StoryMainController.m_bReqStoryListForce = true;
	}

	/// <summary>
	/// Only MODE.NO adds player basic and story list requests; every mode ends with a player state
	/// request.
	/// </summary>
	private void SetRequest()
	{
		switch (this.m_mode)
		{
			case MODE.NO:
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(true, true, true);
				StoryMainController.m_bReqStoryListForce = false;
				break;
			case MODE.story_MAIN:
			case MODE.story_MAIN_MAIN_LIST:
			case MODE.story_MAIN_MAIN:
			case MODE.story_MAIN_EXT_LIST:
			case MODE.story_MAIN_EXT:
			case MODE.story_MAIN_CHARA:
			case MODE.story_MAIN_OTHER:
				break;
			case MODE.story_SCENE:
				break;
		}
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
	}
}
