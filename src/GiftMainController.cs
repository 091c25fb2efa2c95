/*
 * Runs the gift screen and its tutorial as a step machine polled in Update. Awake caches the
 * panel's children, plus the tutorial masks and arrows only when the static tutorial flag is set.
 * Update runs one-time entry actions whenever m_step differs from m_stepHis, then polls conditions
 * that move m_step: NO sends the first requests and picks gift_MAIN mode, and CONNECT waits for
 * requests and assets before entering the main or scene step. A Mode change from outside routes
 * back to CONNECT, whose entry calls SetRequest for the new mode. Tutorial steps advance on taps
 * from OnClickText, and SetReturn leaves for Menu when the story scene ends.
 */
using UnityEngine;

//--------------------------------------------
// 楽屋
//--------------------------------------------
public class GiftMainController : Base
{
    /// <summary>
    /// gift_MAIN and gift_SCENE are the normal steps. The TUTORIAL_ variants replace them when
    /// m_isTutorialEnable is set, and MAIN_TUTORIAL_1 to 4 and SCENE_TUTORIAL_1 to 5 are visited in
    /// that order. MAX serves only as the starting m_stepHis, so the first Update sees a change.
    /// </summary>
    enum STEP
    {
        NO = 0,
        CONNECT,
        gift_MAIN,      // 楽屋メイン
        gift_MAIN_TUTORIAL_1,       // 楽屋メインチュートリアル１
        gift_MAIN_TUTORIAL_2,       // 楽屋メインチュートリアル２
        gift_MAIN_TUTORIAL_3,       // 楽屋メインチュートリアル３
        gift_MAIN_TUTORIAL_4,       // 楽屋メインチュートリアル４
        gift_SCENE,     // 楽屋シーン
        gift_SCENE_TUTORIAL_1,      // 楽屋シーンチュートリアル１
        gift_SCENE_TUTORIAL_2,      // 楽屋シーンチュートリアル２
        gift_SCENE_TUTORIAL_3,      // 楽屋シーンチュートリアル３
        gift_SCENE_TUTORIAL_4,      // 楽屋シーンチュートリアル４
        gift_SCENE_TUTORIAL_5,      // 楽屋シーンチュートリアル５
        MAX
    };
    /// <summary>
    /// Outside code selects the screen half through the public Mode property, and Update answers a
    /// change by returning to CONNECT. NO lasts only until the first requests finish.
    /// </summary>
    public enum MODE
    {
        NO = 0,
        gift_MAIN,      // 楽屋メイン
        gift_SCENE,     // 楽屋シーン
        MAX
            
    };

    /// <summary>
    /// This is static, so it outlives this object. It must be set through SetTutorialEnable before
    /// Awake, which reads it to decide whether the tutorial masks and arrows are looked up at all.
    /// </summary>
    public static bool m_isTutorialEnable = false;

    /// <summary>
    /// OnClickText sets this and every completed Update clears it, so a tap counts only for the
    /// next Update pass.
    /// </summary>
    private bool m_bTapScreen;		// 画面をタップしたか?

    // 表示キャラIDを外部からセットする
    private static int m_GiftCharaID = 1;
    /// <summary>
    /// m_GiftCharaID is read only in Awake, so this call takes effect only when made before the
    /// controller wakes.
    /// </summary>
    public static void SetGiftCharaID(int _id)
    {
        m_GiftCharaID = _id;
    }

    // チュートリアストリングリスト
    private string[] TutorialMessageList = new string[]{
        "[chara:1][face:1][black]それじゃあ、伊織に[red]差し入れ[black]してみよう。[wait:30][br]" +
        "[red]キャラが好きなもの[black]をあげると、いいことがあるかも！?[wait:30][br]",
        "[chara:1][face:2][black]今はあげられるものが少ないけど、[wait:30][br]" +
        "[red]RankUP[black]したり、[red]ラブLV[black]が上がるとラインナップが増えてくよ。[wait:30][br]",
        "[chara:1][face:2][black]差し入れは、[red]観客から貰える☆[black]で購入するんだけど、[wait:30][br]" +
        "[black]今回はタダ！さぁ、渡してみて！[wait:30][br]",
        "[chara:1][face:2][black]良かった！喜んでくれたみたいだね！[wait:30][br]" +
        "[black]差し入れをあげると[red]テンションが上がる[black]んだ。[wait:30][br]",
        "[chara:1][face:2][black]テンションゲージが満タンになると、[wait:30][br]" +
        "[green]ミュージカルですごくイイコト[black]があるらしいよ！[wait:30][br]",
        "[chara:1][face:2][black]さらに！ラブptが貰えることがあるんだ。[wait:30][br]" +
		"[red]好きなものをあげる[black]と、[red]貰えるptがアップ[black]するみたいだよ！[wait:30][br]",
        "[black]これで楽屋の説明はおしまい。[wait:30][br]" +
        "[black]差し入れによって色んな反応をするから色々試してみてね！[wait:30][br]",

    };



    // 	[red][赤文字][-]
    // 	[blue][青文字][-]
    // 	[green][緑文字][-]
    // 	[yellow][黄色文字][-]
    // 	[orange][オレンジ文字][-]
    // 	[purple][紫文字][-]
    // 	[pink][ピンク文字][-]
    // 	[#FF9800][文字にカラーコードを使って色指定][-]

    // 	[chara:1][キャラクター1][-]  ※指定キャラを表示するコマンド
    // 	[br][強制改行][-]      ※セリフを改行するコマンド
    // 	[face:1][冷静][-]       ※表情を変えるコマンド、数字の部分で変えられる（左から順番に 冷静、微笑み、怒り、不安、照れ（赤面）となっています。）
    // 	[pause][表示セリフを停止する][-]  ※これ入れるとセリフの流れが止まって次に進まない
    // 	[wait:30][表示セリフを停止する][-]  ※これ入れると wait:数字の分だけセリフの流れが止まる
    // 	[black][カラーリセット][-]　　※これ以降何も色コマンドはいらなくなる
    // 	[chara:0][上記以外のキャラ][-]  ※表情しか変えないキャラの場合はこちらに"0"を指定する


    public static void SetTutorialEnable( bool _flag ){
        m_isTutorialEnable = _flag;
    }

    public bool IsTutorial(){
        return m_isTutorialEnable;
    }

    /// <summary>
    /// m_stepHis starts at MAX, so the first Update sees a change and runs the NO entry action,
    /// which sends the first requests.
    /// </summary>
    private STEP m_step = STEP.NO;
    private STEP m_stepHis = STEP.MAX;

    private MODE m_mode = MODE.NO;

    // 画面
    private MenuCommonDisp m_menuDisp = null;
    private GiftMain m_giftMain = null;
    private StorySceneMain m_StorySceneMain = null;
    /// <summary>
    /// This field is public and never assigned here, so it must be linked from outside. Only the
    /// tutorial paths use it.
    /// </summary>
    public CharaMsgWndCtrl m_charaMsgWndCtrl = null;

    private GameObject m_touchMask = null;      // 画面タップを誘導するため、コールバック用のタッチ以外を遮断する
    private GameObject m_touchMaskSelect = null;   // オブジェクトタッチ用
    
    private GameObject m_tutorialArrow1 = null;
    private GameObject m_tutorialArrow2 = null;
    private GameObject m_tutorialArrow3 = null;

    /// <summary>
    /// This is the connect indicator under the shared UI root. SetDispConnect toggles it to mirror
    /// RequestManager's requesting state.
    /// </summary>
    private GameObject m_goConnect = null;

    public MODE Mode
    {
        set
        {
            m_mode = value;
        }
        get
        {
            return m_mode;
        }
    }

    /// <summary>
    /// Awake registers this as the message window's finish callback, but it does nothing; tutorial
    /// pages advance on OnClickText taps.
    /// </summary>
    public void OnFinishedDispCharaMsg()
    {
    }
    
    // チュートリアル用コールバックウィンドウ
    public void OnClickText()
    {
        // チュートリアル中に画面タップでメッセージ送り
        if (m_charaMsgWndCtrl.IsDispFinished() == false)
        {
            // While text is still appearing, a tap only reveals the rest of it. Only a tap on
            // fully shown text sets m_bTapScreen, so a page never advances before its message is
            // complete. The click sound plays in both cases.
            m_charaMsgWndCtrl.SetDispAllMes();
        }
        else
        {
            m_bTapScreen = true;
        }

        // アニメーションサウンド再生
        AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE,"yt_01", false );
    }

    public void StorySceneEnd()
    {
        // Awake registers this as the story scene's end callback. SetReturn acts only in
        // gift_SCENE or gift_SCENE_TUTORIAL_5, so an end reported in any other step is ignored.
        SetReturn();
    }

    //--------------------------------------
    // 初期化
    //--------------------------------------
    void Awake()
	{
		Boot.DebugInit();

        // GiftMainPanel must exist with GiftMain, StoryScene and MenuCommonDisp children. Both
        // content objects start hidden, and the step entry actions show them.
        Transform l_panelTrans = GameObject.Find("GiftMainPanel").transform;

        m_menuDisp = GameObject.Find("GiftMainPanel").transform.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();

        m_giftMain = l_panelTrans.Find("GiftMain").GetComponent<GiftMain>();
        m_giftMain.gameObject.SetActive( false );
        // The character ID is applied only here, so SetGiftCharaID has to run earlier.
        m_giftMain.SetChara( m_GiftCharaID );

        m_StorySceneMain = l_panelTrans.Find("StoryScene").GetComponent<StorySceneMain>();
        m_StorySceneMain.gameObject.SetActive( false );
        m_StorySceneMain.SetSceneEndCallback( StorySceneEnd );

        //----------------
        // チュートリアル用
        //----------------
        if( m_isTutorialEnable )
        {
            // These lookups happen only when the tutorial flag is set. TouchMask starts on, while
            // TouchMaskSelect and the three arrows stay off until their tutorial steps turn them
            // on.
            m_charaMsgWndCtrl.gameObject.SetActive( true );
            m_charaMsgWndCtrl.SetDispFinishCallback( OnFinishedDispCharaMsg );

            // 画面中央にタッチ用ウィンドウ
            m_touchMask = l_panelTrans.Find("TouchMask").gameObject;
			m_touchMask.SetActive( true );

            // 下部にタッチ用ウィンドウ
            m_touchMaskSelect = l_panelTrans.Find("TouchMaskSelect").gameObject;
            m_touchMaskSelect.SetActive( false );

            m_tutorialArrow1 = ( l_panelTrans.Find("AttentionArrow1") ).gameObject;
            m_tutorialArrow1.SetActive( false );
            m_tutorialArrow2 = ( l_panelTrans.Find("AttentionArrow2") ).gameObject;
            m_tutorialArrow2.SetActive( false );
            m_tutorialArrow3 = ( l_panelTrans.Find("AttentionArrow3") ).gameObject;
            m_tutorialArrow3.SetActive( false );
        }

        // The connect indicator lives under the shared UI root, not this panel. It starts hidden,
        // and SetDispConnect keeps it in step with requests.
        GameObject l_header  = GameObject.Find("UI Root (2D)");
        Transform l_indicate = Utility.FindChild(l_header.transform, "Indicator");
        m_goConnect = l_indicate.SafeFind("IndConnect").gameObject;
        m_goConnect.SetActive(false);


        MonoSingleton<CommonWindow>.GetInstance().Load();
        Singleton<TextResourceManager>.GetInstance().Load();
        

        return;
    }
    
    //--------------------------------------
    // 初期化
    //--------------------------------------
    void OnEnable()
    {
        // This runs after Awake has cached m_menuDisp, and it re-initializes the header each time
        // the object is enabled.
        m_menuDisp.Init( false, true, false, true );
        m_menuDisp.InitTitle(true, "楽屋");

        // ヘッダーにEPTPを表示させない
        m_menuDisp.SetHeaderEpDisp( true );
        m_menuDisp.SetHeaderTpDisp( true );
        
        m_menuDisp.RenewPresentNum(1);
        return;
    }
    

    //--------------------------------------
    // 
    //--------------------------------------
	void Start () 
    {
        // m_stepHis stays MAX, so the first Update still runs the NO entry action.
        m_step = STEP.NO;
        return;
	}
	

    //--------------------------------------
    // 
    //--------------------------------------
	void Update () 
    {
        // サーバ通信前
        if ( Singleton<UserStatus>.GetInstance().sKey == null )
        {
            // Nothing runs until UserStatus holds an sKey. During that wait no step advances and
            // m_bTapScreen is not cleared.
            return;
        }

        //------------
        // ステップ変更
        // 遷移時１回のみの処理を書くところ
        //------------
        if ( m_step != m_stepHis )
        {
            // Entry actions. m_step changes in the poll switch below, so the matching entry action
            // runs on the next Update, not the same one.
            m_stepHis = m_step;

            switch ( m_step ) {
            case STEP.NO:
                {
                    // The NO and CONNECT entries both call SetRequest, which chooses its requests
                    // by the current Mode. At NO the mode is still NO; at CONNECT it has become
                    // gift_MAIN or gift_SCENE.
                    SetRequest();
                }
                break;
            case STEP.CONNECT:
                {
                    SetRequest();
                }
                break;
                case STEP.gift_MAIN:
                {
                    m_giftMain.gameObject.SetActive( true );
                    m_giftMain.Init();
                    m_menuDisp.gameObject.SetActive(true);
                }
                break;
                case STEP.gift_MAIN_TUTORIAL_1:
                {
                    m_giftMain.gameObject.SetActive( true );
                    m_giftMain.Init();
                    m_menuDisp.gameObject.SetActive(true);

                    // TutorialMessageList indices 0 to 2 are shown by MAIN_TUTORIAL_1 to 3, and
                    // indices 3 to 6 by SCENE_TUTORIAL_2 to 5.
                    m_charaMsgWndCtrl.Open( TutorialMessageList[0] );
                }
                break;
                case STEP.gift_MAIN_TUTORIAL_2:
                {
                    m_charaMsgWndCtrl.Open( TutorialMessageList[1] );
                }
                break;
                case STEP.gift_MAIN_TUTORIAL_3:
                {
                    m_charaMsgWndCtrl.Open( TutorialMessageList[2] );
                }
                break;
                case STEP.gift_MAIN_TUTORIAL_4:
                {
                    // The poll of MAIN_TUTORIAL_3 has already closed the message window. This
                    // entry swaps the central touch mask for the selection mask and shows the
                    // first arrow.
                    m_tutorialArrow1.SetActive( true );
                    m_touchMask.SetActive( false );
                    m_touchMaskSelect.SetActive( true );
                }
                break;
                case STEP.gift_SCENE:
                case STEP.gift_SCENE_TUTORIAL_1:
                {
                    // The normal scene step and the first tutorial scene step share this entry. It
                    // reads giftResult's script name and result data, so giftResult must already
                    // be filled when CONNECT moves here.
                    m_giftMain.gameObject.SetActive( false );
                    m_StorySceneMain.gameObject.SetActive( true );
                    string l_giftScriptName = Singleton<UserStatus>.GetInstance().giftResult.result_script_file_name;

                    m_StorySceneMain.LoadScript( l_giftScriptName );
                    m_StorySceneMain.SetResultData( Singleton<UserStatus>.GetInstance().giftResult );

                    m_menuDisp.gameObject.SetActive(true);

                    // ストーリーリスト更新
                    if( Singleton<UserStatus>.GetInstance().giftResult.love_storyList != null
                        && Singleton<UserStatus>.GetInstance().giftResult.love_storyList.Count > 0 )
                    {
                        // This runs only when the result's love_storyList is non-null and
                        // non-empty.
                        StoryMainController.RefreshStoryList();
                    }

                }
                break;
                case STEP.gift_SCENE_TUTORIAL_2:
                                m_charaMsgWndCtrl.Open( TutorialMessageList[3] );
                                m_tutorialArrow2.SetActive( true );
                break;
                case STEP.gift_SCENE_TUTORIAL_3:
                                m_charaMsgWndCtrl.Open( TutorialMessageList[4] );
                break;
                case STEP.gift_SCENE_TUTORIAL_4:
                                m_charaMsgWndCtrl.Open( TutorialMessageList[5] );
                                m_tutorialArrow3.SetActive( true );
                break;
                case STEP.gift_SCENE_TUTORIAL_5:
                                m_charaMsgWndCtrl.Open( TutorialMessageList[6] );
                break;
            default:
                {}
                break;
            }
        }

        // Per-frame polls. Each case only decides the next step, and the effects of that step wait
        // for the entry switch above.
        switch ( m_step ) {
            
		case STEP.NO:
			// This waits for the requests sent by the NO entry to finish. It then picks gift_MAIN
			// and moves to CONNECT, whose entry calls SetRequest again for that mode.
			if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
            {
                m_mode = MODE.gift_MAIN;

                m_menuDisp.Init(false, true, false, true);
                m_menuDisp.InitTitle(true, "楽屋");

                m_step = STEP.CONNECT;
            }
        break;
		case STEP.CONNECT:
			// Both the requests and the menu's received assets must be done. The chosen step
			// depends on Mode and the tutorial flag; any other Mode leaves the step at CONNECT.
			if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false && m_menuDisp.GetIsReceivedAssets() == true)
            {
                switch ( m_mode ) {

                    case MODE.gift_MAIN:
                    {
                        if( m_isTutorialEnable )
                        {
                            m_step = STEP.gift_MAIN_TUTORIAL_1;
                        }
                        else
                        {
                            m_step = STEP.gift_MAIN;
                        }
                    }
                    break;
                    case MODE.gift_SCENE:
                    {
                        if( m_isTutorialEnable )
                        {
                            m_step = STEP.gift_SCENE_TUTORIAL_1;
                        }
                        else
                        {
                            m_step = STEP.gift_SCENE;
                        }
                    }
                    break;
                default :
                    {}
                    break;
                }
			}

            break;

        case STEP.gift_MAIN_TUTORIAL_1:
            // Main tutorial pages 1 to 3 advance one per tap. The tap on page 3 also closes the
            // message window before page 4's entry.
            if ( m_bTapScreen == true )
                m_step = STEP.gift_MAIN_TUTORIAL_2;
        break;
        case STEP.gift_MAIN_TUTORIAL_2:
            if ( m_bTapScreen == true )
                m_step = STEP.gift_MAIN_TUTORIAL_3;            
        break;
        case STEP.gift_MAIN_TUTORIAL_3:
            if ( m_bTapScreen == true )
            {
                m_step = STEP.gift_MAIN_TUTORIAL_4;
                m_charaMsgWndCtrl.Close();
            }
            break;
        case STEP.gift_MAIN_TUTORIAL_4:
            // Page 4 waits for outside code to move Mode away from gift_MAIN. It then hides the
            // tutorial objects, switches to gift_SCENE and returns to CONNECT, reporting tutorial
            // step MAIN008 as done. CONNECT's entry then requests player home data for the scene.
            if ( Mode != MODE.gift_MAIN )
            {                
                m_menuDisp.Init(false, false, false, true);
                m_menuDisp.InitTitle(false, "", true);

                m_tutorialArrow1.SetActive( false );
                m_touchMask.SetActive( false);
                m_touchMaskSelect.SetActive( false );

                Mode = MODE.gift_SCENE;
                m_step = STEP.CONNECT;

                // チュートリアル終わったよRequest送信
                MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(
                    PlayerData.TutorialMainID.MAIN008, false, true, false
                );
        
            }
        break;

        case STEP.gift_MAIN:
            // In the normal main step, a Mode change sends it back to CONNECT with the header
            // switched to its untitled form.
            if ( Mode != MODE.gift_MAIN )
            {
                m_menuDisp.Init( false, false, false, true );
                m_menuDisp.InitTitle(false, "", true);
                m_step = STEP.CONNECT;
            }
        break;

            case STEP.gift_SCENE_TUTORIAL_1:
            {
                // The touch mask comes back once the story scene opens its result window.
                // m_bTapScreen is checked either way, so a tap can advance this page before the
                // window opens.
                if ( m_StorySceneMain.IsOpenResultWindow() )
                    m_touchMask.SetActive( true );

                if( m_bTapScreen == true )
                    m_step = STEP.gift_SCENE_TUTORIAL_2;
            }
            break;
            case STEP.gift_SCENE_TUTORIAL_2:
            {
                if ( m_bTapScreen == true )
                    m_step = STEP.gift_SCENE_TUTORIAL_3;
            }
            break;
            case STEP.gift_SCENE_TUTORIAL_3:
            {
                if ( m_bTapScreen == true )
                {
                    m_step = STEP.gift_SCENE_TUTORIAL_4;
                    // Each arrow goes off when the page after the one that showed it is tapped
                    // away: arrow2 appears at page 2 and goes off leaving page 3, and arrow3
                    // appears at page 4 and goes off leaving page 4.
                    m_tutorialArrow2.SetActive( false );
                }
            }
            break;
            case STEP.gift_SCENE_TUTORIAL_4:
            {
                if ( m_bTapScreen == true )
                {
                    m_step = STEP.gift_SCENE_TUTORIAL_5;
                    m_tutorialArrow3.SetActive( false );
                }
            }
            break;
            case STEP.gift_SCENE_TUTORIAL_5:
            {
                if ( m_bTapScreen == true )
                {
                    // The last page's tap closes the result window, the message window and the
                    // mask, but the step stays here. That lets SetReturn act when the story scene
                    // ends, while a Mode change instead returns to CONNECT.
                    m_StorySceneMain.CloseResultWindow();
                    m_charaMsgWndCtrl.Close();

                    m_touchMask.SetActive( false);
                }

                if ( Mode != MODE.gift_SCENE )
                {
                    m_menuDisp.Init(false, true, false, true);
                    m_menuDisp.InitTitle(true, "楽屋");
                    m_step = STEP.CONNECT;
                }
            }
            break;
        case STEP.gift_SCENE:
        {
            if ( Mode != MODE.gift_SCENE )
            {
                m_menuDisp.Init(false, true, false, true);
                m_menuDisp.InitTitle(true, "楽屋");
                m_step = STEP.CONNECT;
            }
        }
        break;
        
        }

        // This runs every Update that gets past the sKey check, whether or not the step changed.
        SetDispConnect();

        // Clearing the flag here means one tap advances at most one step.
        m_bTapScreen = false;		// 画面をタップしたか?

        return;
	}

    //--------------------------------------
    // 戻る動作
    //--------------------------------------
    public void SetReturn()
    {
        // This leaves only from the scene steps: it refreshes player state, tells MenuController
        // to start at BACKSTAGE and loads the Menu scene. In any other step the call does nothing.
        switch ( m_step ) {
        case STEP.gift_SCENE:
                case STEP.gift_SCENE_TUTORIAL_5:
            {
                MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( true, true, true, true );
                MenuController.SetStartTheaterMode( MenuController.START_THEATER_MODE.BACKSTAGE, 0 );
                Application.LoadLevel("Menu");
            }
            break;
        }

        return;
    }

    //--------------------------------------
    // 通信アイコンを表示する
    //--------------------------------------
    private void SetDispConnect()
    {
        // activeSelf is checked first, so SetActive is called only when the indicator actually has
        // to change.
        if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true)
        {
            if (m_goConnect.activeSelf == false)
            {
                m_goConnect.SetActive(true);
            }
        }
        else
        {
            if (m_goConnect.activeSelf == true)
            {
                m_goConnect.SetActive(false);
            }
        }
    
    }

    
    // チュートリアルアイテムリスト生成
    private void SetTutorialItemList()
    {
        // リスト生成
        System.Collections.Generic.List<GiftData.GiftItem> l_GiftItemList = new System.Collections.Generic.List<GiftData.GiftItem>();

        // プレミアムウォーター
        GiftData.GiftItem l_GiftItem = new GiftData.GiftItem();
        // The tutorial gift list is a single item with price 0 and num 1, two favList entries of
        // _GREAT and _NORMAL, and an empty sendCharaIDs list. It replaces UserStatus.giftItemList
        // in place of the server request.
        l_GiftItem.uid = 0;
        l_GiftItem.salable = true;
        l_GiftItem.name = "プレミアムウォーター";
        l_GiftItem.price = 0;
        l_GiftItem.newbie = false;
        l_GiftItem.isopen = true;
        l_GiftItem.salable = false;
        l_GiftItem.num = 1;

        l_GiftItem.stdId = 1003;
        l_GiftItem.iconType = 1001;
        l_GiftItem.tension = 100;

        l_GiftItem.favList = new System.Collections.Generic.List<GiftData.GiftItem.favData>();
        GiftData.GiftItem.favData l_giftItemFavDataGrate = new GiftData.GiftItem.favData();
        GiftData.GiftItem.favData l_giftItemFavDataNormal = new GiftData.GiftItem.favData();

        l_giftItemFavDataGrate.charaID = 9999;
        l_giftItemFavDataGrate.type = GiftData.GiftItem.FAVTYPE._GREAT;
        l_giftItemFavDataNormal.charaID = 0;
        l_giftItemFavDataNormal.type = GiftData.GiftItem.FAVTYPE._NORMAL;

        l_GiftItem.favList.Add( l_giftItemFavDataGrate );
        l_GiftItem.favList.Add( l_giftItemFavDataNormal );
        
        l_GiftItem.sendCharaIDs = new System.Collections.Generic.List<int>();

        l_GiftItemList.Add( l_GiftItem );

        Singleton<UserStatus>.GetInstance().giftItemList = l_GiftItemList;
    }

    //--------------------------------------------
    // 通信
    //--------------------------------------------
    void SetRequest()
    {
        // Mode NO is the first call. It requests master data and player basics, plus the gift list
        // outside the tutorial; the tutorial builds its own list instead. gift_MAIN adds nothing
        // here, and gift_SCENE asks for player home data.
        switch( Mode )
        {
        case MODE.NO:
            {
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.USER_DATA_SYSTEM );
                MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);

                if( ! m_isTutorialEnable )
                {
                    MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList( true, true, true );
                }
                else
                {
                    // チュートリアル時、送れる差し入れを作成する
                    SetTutorialItemList();
                }
            }
            break;
        case MODE.gift_MAIN:
            {
            }
            break;
        case MODE.gift_SCENE:
            {
                MonoSingleton<RequestManager>.GetInstance().RequestPlayerHome(false, true, true);
            }
            break;
        }

        // Player state is requested after every mode's requests, including gift_MAIN.
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
    }
}
