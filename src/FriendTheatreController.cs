/*
 * Sets up and runs the scene for visiting a friend's theatre. At boot it requests the player's own
 * data and masters, then stores a fixed test friend with MenuController. Once the scene requests
 * are done, a coroutine sends the friend-related requests one after another, waiting for each to
 * finish. A per-frame state machine in OnUpdateScene then loads the friend theatre. When the load
 * callback fires, it starts the scene with a white fade-in. After the fade it sets up
 * FriendTheatreMenuMain and, if needed, the mini tutorial.
 */
using System.Collections;
using UnityEngine;

public class FriendTheatreController : SceneCtrlBase
{
    /// <summary>
    /// Copied into the test friend's friend flag, which FriendTheatreMenuMain.Setting later
    /// receives to choose the friend footer or the other footer.
    /// </summary>
    public bool isFriend = false;

    private MenuCommonDisp m_menuCommonDisp = null;
    public MenuCommonDisp MenuCommonDispCtrl { get { return m_menuCommonDisp; } }

    private FriendTheatreBaseMain m_friendTheatreBaseMain = null;
    private MenuController.FriendTheaterData m_friendTheaterData = null;
    private FriendTheatreMenuMain m_friendTheaterMenu = null;

    private MiniTutorialCtrl m_miniTutorialCtrl = null;

    /// <summary>
    /// Starts at WAIT_REQUEST, so OnUpdateScene does nothing until CoroutineSetWaitRequest moves
    /// the scene on to SETTING_THEATRE.
    /// </summary>
    private SCENE_MODE m_sceneMode = SCENE_MODE.WAIT_REQUEST;

    /// <summary>
    /// Public, so Unity serialises it and it can be edited in the Inspector; its only use is as the
    /// id of the test friend built in OnFinishedRequestBoot.
    /// </summary>
    public int testFriendId = 3753;

    /// <summary>
    /// Each mode is entered once, in declaration order: the coroutine sets SETTING_THEATRE,
    /// OnUpdateScene sets SETTING_THEATRE_WAIT and MAIN, and OnFinishedTheaterLoad sets
    /// START_SCENE.
    /// </summary>
    private enum SCENE_MODE
    {
        WAIT_REQUEST,       // リクエスト待ち

        SETTING_THEATRE,    // 劇場読み込み
        SETTING_THEATRE_WAIT,   // 劇場読み込み待機

        START_SCENE,        // 画面開始

        MAIN,               // メイン
    }

    protected override void OnInitBoot() { }
    protected override void OnRequestBoot()
    {
        // ユーザー情報取得
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(true, true, true);

        // キャラクタ装備アイテム取得
        MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);

        // 自分のギフト情報
        MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true, true, true);
        // カード情報
        MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, true);
        // デッキ情報
        MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(true, true, true);

        // オーダーマスター取得
        MonoSingleton<MasterManager>.GetInstance().RequestOrderMstVersionMaster(true);
        // マスター取得
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COMMON_NG_WORD);
    }
    /// <summary>
    /// Builds a hard-coded test friend from the test card data with the inspector values and hands
    /// it to MenuController; OnInitScene reads friend data back through GetFriendTheaterData.
    /// </summary>
    protected override void OnFinishedRequestBoot()
    {
        MenuController.FriendTheaterData friendTheaterData_ = new MenuController.FriendTheaterData();
        friendTheaterData_.friendData = new PlayerData.Friend();
        friendTheaterData_.friendData.id = (ulong)testFriendId;
        friendTheaterData_.friendData.leaderCardData = CardData.getTestData(0);
        friendTheaterData_.friendData.thxComment = "来てくれてありがとうテスト";
        friendTheaterData_.friendData.friend = isFriend;
        friendTheaterData_.friendData.name = "テストやろうぜ";
        friendTheaterData_.friendData.level = 5;

        MenuController.SetStartFriendTheaterMode(friendTheaterData_);
    }

    protected override void OnInitScene()
    {
        SetGuardFadeOut(Color.white);

        // デバッグいらない物を除外
        Boot.DebugInit(false);

        DialogBuilder().AppendComponent<UIButtonCustom>();

        // 全パーツを除外
        DialogBuilder().PartsAllActive(false);

        // 必要なオブジェクト取得
        m_menuCommonDisp = sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp")
            .GetSafeComponent<MenuCommonDisp>();

        m_friendTheatreBaseMain = sceneMain.GetSafeComponent<FriendTheatreBaseMain>();

        m_friendTheaterMenu = sceneMain.SafeFind("MenuPanel/TheaterMenuFriendMain")
            .GetSafeComponent<FriendTheatreMenuMain>();


        // 劇場データ取得
        m_friendTheaterData = MenuController.GetFriendTheaterData();

        m_miniTutorialCtrl = sceneMain.SafeFind("MenuPanel/MiniTutorial").GetSafeComponent<MiniTutorialCtrl>();

        // FriendTheatreMenuMain.Setting reads menuCtrl from this shared component, so it gets null
        // in this scene; its return and profile buttons use the menuCommonDisp set here.
        TheaterComponent component = TheaterComponent.GetInstance();
        component.menuCtrl = null;
        component.tutorialMenuCtrl = null;
        component.menuCommonDisp = m_menuCommonDisp;
    }

    protected override void OnRequestScene() { }
    /// <summary>
    /// Each request is followed by CoroutineWaitRequest, so a request is only sent once
    /// RequestManager reports nothing in flight. The order is own data, visit, friend avatar and
    /// deck, spectator update, friend lists, then stamp assets.
    /// </summary>
    private IEnumerator CoroutineSetWaitRequest()
    {
        // 自分の情報
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true, true, true);
        // String-based StartCoroutine finds the method by name, so renaming CoroutineWaitRequest
        // without updating these strings stops the waits from running.
        yield return StartCoroutine("CoroutineWaitRequest");
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail(true, true, true);
        yield return StartCoroutine("CoroutineWaitRequest");
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState();

        yield return StartCoroutine("CoroutineWaitRequest");

        Debug.Log("Friend Theater : UserId = " + m_friendTheaterData.friendData.id);

        // フレンドデータ
        MonoSingleton<RequestManager>.GetInstance().RequestOrderVisitFriendTheatre((int)m_friendTheaterData.friendData.id);
        yield return StartCoroutine("CoroutineWaitRequest");

        // フレンド劇場情報
        MonoSingleton<RequestManager>.GetInstance().RequestTheatreFriendAvatar((int)m_friendTheaterData.friendData.id);
        yield return StartCoroutine("CoroutineWaitRequest");
        // フレンドデッキ情報
        MonoSingleton<RequestManager>.GetInstance().RequestTheatreFriendAvatarDeckData((int)m_friendTheaterData.friendData.id, 0);
        yield return StartCoroutine("CoroutineWaitRequest");


        // フレンド劇場来訪
        MonoSingleton<RequestManager>.GetInstance().RequestUpdateFriendTheatreSpectator((int)m_friendTheaterData.friendData.id);
        yield return StartCoroutine("CoroutineWaitRequest");

        // フレンドリスト
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerFriends();
        yield return StartCoroutine("CoroutineWaitRequest");
        // フレンド申請リスト
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerAcceptFriends();
        yield return StartCoroutine("CoroutineWaitRequest");

        // スタンプのアセットなどを予め裏で取得させておく
        MonoSingleton<RequestManager>.GetInstance().RequestGetCheerStampAssetList();

        yield return StartCoroutine("CoroutineWaitRequest");

        // This is the only way out of WAIT_REQUEST; if a request never finishes, the theatre is
        // never loaded.
        m_sceneMode = SCENE_MODE.SETTING_THEATRE;
    }

    /// <summary>
    /// Polls GetIsRequesting once per frame. If nothing is in flight at the first check, it ends
    /// without waiting a frame.
    /// </summary>
    private IEnumerator CoroutineWaitRequest()
    {
        while (true)
        {
            if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
            {
                yield break;
            }
            yield return null;
        }
    }

    protected override void OnFinishedRequestScene()
    {
        // 仮BGM
        Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong("bgm_home01");

        // リクエスト集を開始
        StartCoroutine("CoroutineSetWaitRequest");
    }

    /// <summary>
    /// Passed as the load-finished callback in SETTING_THEATRE. Until it is called, the scene stays
    /// in SETTING_THEATRE_WAIT.
    /// </summary>
    public void OnFinishedTheaterLoad()
    {
        // 開始処理へ
        m_sceneMode = SCENE_MODE.START_SCENE;
    }

    /// <summary>
    /// Called when the fade-in ends, so the menu is set up only once the theatre is visible. The
    /// tutorial object is activated only when IsDispTutorial returns true for THEATER_FRIEND_GO.
    /// </summary>
    private void OnFinishedStartFade()
    {
        m_friendTheaterMenu.Setting(m_friendTheaterData.friendData.friend);

        if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.THEATER_FRIEND_GO))
        {
            m_miniTutorialCtrl.gameObject.SetActive(true);
        }
    }

    // 毎フレーム更新
    protected override bool OnUpdateScene()
    {
        Singleton<DorviTra>.GetInstance().Update();

        // シーンの動作
        switch (m_sceneMode)
        {
            // リクエスト待ち
            case SCENE_MODE.WAIT_REQUEST:
                break;

            // 劇場読み込み
            case SCENE_MODE.SETTING_THEATRE:
                // 劇場の読み込み
                m_friendTheatreBaseMain.SettingLoadFriendTheatre(
                    Singleton<UserStatus>.GetInstance().theatreDeck, new EventDelegate.Callback(OnFinishedTheaterLoad));

                // Switching to the wait state in the same frame means the theatre load is started
                // only once.
                m_sceneMode = SCENE_MODE.SETTING_THEATRE_WAIT;
                break;

            // 劇場読み込み待機
            case SCENE_MODE.SETTING_THEATRE_WAIT:
                break;

            // これから始める的な
            case SCENE_MODE.START_SCENE:
                // In one frame: start the scene, begin a 0.5 second white fade-in that calls
                // OnFinishedStartFade, and enter MAIN, where nothing more happens per frame.
                StartSceneMain();
                BeginGuardFadeIn(0.5f, Color.white, OnFinishedStartFade);
                m_sceneMode = SCENE_MODE.MAIN;
                break;

            // 劇場再生メイン
            case SCENE_MODE.MAIN:
                break;
        }

        // Returns false for every mode.
        return false;
    }
}
