/*
 * Runs a cast-selection screen of seven looping character pages. Awake starts loading the seven
 * background textures, and when every callback has arrived the controller fades in and
 * m_isWorkStart lets Update run. Update steps m_mode as a state machine: SetChara clones the still
 * animation and loads eight textures, StillAssetLoadCallback plays it once all arrive, SetL2DModel
 * loads the model behind guardMask, and SetCommentPlate shows the comment and returns to WAIT.
 * While the scroll panel moves, DestroyChara tears everything down each frame, and when it stops
 * the current page is rebuilt.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// チュートリアル動画箇所、キャスト情報画面
/// </summary>
public class TutorialCastSelectMain : MonoBehaviour
{
    /// <summary>
    /// Page count. The per-page arrays here (backgrounds, colours, stills, icon names) are indexed
    /// by m_nowPage 0 to 6 and need this many entries.
    /// </summary>
    private const int MAIN_CHARA_MAX = 7;
    /// <summary>
    /// Supplies the fade control that BackTexLoadCallback uses for the first fade-in.
    /// </summary>
    public TutorialCastSelectController controller;	// TutorialCastSelectController
	
    // キャスト
    public Transform animObj;						// 静止画再生用オブジェクト
    /// <summary>
    /// Template cloned by SetCommentPlate. The clone's MesRote/Message texture receives the page's
    /// comment asset.
    /// </summary>
    public Transform commentObj;					// コメント吹き出し用オブジェクト

    // モデル
    public LAppModelTheatreBase l2dBase = null;

    /// <summary>通常の操作を行えないようにするためのパネル。基本的に勝手に制御するので、プレハブから差し替えないでください</summary>
    public GameObject guardMask = null;

    // member
    private PagePositionFrameCtrl m_pagePositionCtrl = null;		// PagePositionFrameCtrl
    /// <summary>
    /// Its page number is what CheckPageChange copies into m_nowPage, and IsWorking() switches
    /// Update between rebuilding and tearing down.
    /// </summary>
    private ScrollViewLoopCtrl m_scrollPanel = null;				// ScrollViewLoopCtrl
    /// <summary>
    /// Left and right arrow icons, set by CheckPageChange to the neighbouring pages with
    /// wraparound.
    /// </summary>
    private UISprite[] m_scrollBtnCharaIcon;						// GUIキャラアイコン
    /// <summary>
    /// Current page, 0 to 6. It changes only in CheckPageChange.
    /// </summary>
    private int m_nowPage;											// 現在のページ
    private UITexture[] m_backTexList;								// 背景テクスチャ
	/// <summary>
	/// Counts background texture callbacks started in Awake. Reaching 7 starts the fade-in.
	/// </summary>
	private int m_backTexLoadCount;
    private string[] scrollBtnCharaSpriteNameList = new string[] {
        "charaprof_next_kyo",
        "charaprof_next_iori",
        "charaprof_next_sousei",
        "charaprof_next_hinata",
        "charaprof_next_takuto",
        "charaprof_next_amane",
        "charaprof_next_subaru"
    };
    private string[] selectBack = new string[] {
        "item_s_101",
        "item_s_101",
        "item_s_101",
        "item_s_101",
        "item_s_101",
        "item_s_101",
        "item_s_101"
    };
    private Color[] selectBackColor = new Color[] {
        Color.red,
        Color.green,
        Color.blue,
        Color.cyan,
        Color.magenta,
        Color.yellow,
        Color.white
    };
    /// <summary>
    /// One entry per page. SetChara loads name[0..7] into Image1–3, Star1–3, Name and CV of the
    /// cloned still in that order, and SetCommentPlate loads comment into the comment clone.
    /// </summary>
    private STILL_ASSET[] stillAssetList = new STILL_ASSET[] {
        // 行城　キョウ(2)
        new STILL_ASSET(new string[] {
            "sel_chara_image1_chara0",
            "sel_chara_image2_chara0",
            "sel_chara_image3_chara0",
            "sel_chara_star_chara0",
            "sel_chara_star_chara0",
            "sel_chara_star_chara0",
            "sel_chara_name_chara0",
            "sel_chara_cv_chara0"
        }, "sel_chara_mes_chara0"),
        // 藤枝　いおり(3)
        new STILL_ASSET(new string[] {
            "sel_chara_image1_chara1",
            "sel_chara_image2_chara1",
            "sel_chara_image3_chara1",
            "sel_chara_star_chara1",
            "sel_chara_star_chara1",
            "sel_chara_star_chara1",
            "sel_chara_name_chara1",
            "sel_chara_cv_chara1"
        }, "sel_chara_mes_chara1"),
        // 小早川　瀬那(4)
        new STILL_ASSET(new string[] {
            "sel_chara_image1_chara2",
            "sel_chara_image2_chara2",
            "sel_chara_image3_chara2",
            "sel_chara_star_chara2",
            "sel_chara_star_chara2",
            "sel_chara_star_chara2",
            "sel_chara_name_chara2",
            "sel_chara_cv_chara2"
        }, "sel_chara_mes_chara2"),
        // 小鳥遊　ひなた(5)
        new STILL_ASSET(new string[] {
            "sel_chara_image1_chara3",
            "sel_chara_image2_chara3",
            "sel_chara_image3_chara3",
            "sel_chara_star_chara3",
            "sel_chara_star_chara3",
            "sel_chara_star_chara3",
            "sel_chara_name_chara3",
            "sel_chara_cv_chara3"
        }, "sel_chara_mes_chara3"),
        // 九条　巧(6)
        new STILL_ASSET(new string[] {
            "sel_chara_image1_chara4",
            "sel_chara_image2_chara4",
            "sel_chara_image3_chara4",
            "sel_chara_star_chara4",
            "sel_chara_star_chara4",
            "sel_chara_star_chara4",
            "sel_chara_name_chara4",
            "sel_chara_cv_chara4"
        }, "sel_chara_mes_chara4"),
        // 杜宮　天音(7)
        new STILL_ASSET(new string[] {
            "sel_chara_image1_chara5",
            "sel_chara_image2_chara5",
            "sel_chara_image3_chara5",
            "sel_chara_star_chara5",
            "sel_chara_star_chara5",
            "sel_chara_star_chara5",
            "sel_chara_name_chara5",
            "sel_chara_cv_chara5"
        }, "sel_chara_mes_chara5"),
        // 常盤　昴(1)
        new STILL_ASSET(new string[] {
            "sel_chara_image1_chara6",
            "sel_chara_image2_chara6",
            "sel_chara_image3_chara6",
            "sel_chara_star_chara6",
            "sel_chara_star_chara6",
            "sel_chara_star_chara6",
            "sel_chara_name_chara6",
            "sel_chara_cv_chara6"
        }, "sel_chara_mes_chara6")
    };
    
    /// <summary>
    /// STILL_ASSETSクラス
    /// </summary>
    private class STILL_ASSET
    {
        /// <summary>
        /// The length of this array is the number of callbacks StillAssetLoadCallback waits for
        /// before playing.
        /// </summary>
        public string[] name;
        public string comment;
        /// <summary>
        /// Callbacks received for the current still clone. It is reset to 0 when the animation
        /// starts or the clone is destroyed.
        /// </summary>
        public int loadNum;

        public STILL_ASSET(string[] name_, string comment_)
        {
            name = name_;
            comment = comment_;
            loadNum = 0;
        }
    }

    /// <summary>
    /// 元の背景にdefineがあったのでそれを再現する形で用意
    /// </summary>
    private Color[] m_backColor = {
        DorviTra.GetInstance().Color(243, 77,  128, 255), // red;
        DorviTra.GetInstance().Color(66,  168, 255, 255), // blue;
        DorviTra.GetInstance().Color(50,  204, 214, 255), // green;
        DorviTra.GetInstance().Color(239, 200, 19,  255), // yellow;
        DorviTra.GetInstance().Color(244, 161, 15,  255), // orange;
        DorviTra.GetInstance().Color(183, 86,  194, 255), //  purple;
        DorviTra.GetInstance().Color(110, 196, 35,  255)  // emerald;
    };
    /// <summary>
    /// Dimmed colours for pages not in view. Each is about half its m_backColor entry, e.g.
    /// 243,77,128 becomes 121,38,64.
    /// </summary>
    private Color[] m_backOffColor = {
        DorviTra.GetInstance().Color(121, 38,  64,  255), // red;offcolor
        DorviTra.GetInstance().Color(33,  84,  127, 255), // blue;offcolor
        DorviTra.GetInstance().Color(25,  102, 107, 255), // green;offcolor
        DorviTra.GetInstance().Color(119, 100, 9,   255), // yellow;offcolor
        DorviTra.GetInstance().Color(122, 80,  7,   255), // orange;offcolor
        DorviTra.GetInstance().Color(91,  43,  97,  255), // purple;offcolor
        DorviTra.GetInstance().Color(55,  98,  17,  255)  // emerald;offcolor
    };

    /// <summary>
    /// 自スクリプトに必要な機能を設定
    /// </summary>
    private void Awake()
    {
        m_pagePositionCtrl = transform.SafeFind("GUIPanel/PagePositionCharaFrame").GetSafeComponent<PagePositionFrameCtrl>();
        m_scrollPanel = transform.SafeFind("ScrollPanel").GetSafeComponent<ScrollViewLoopCtrl>();
	
        m_scrollBtnCharaIcon = new UISprite[2];
        m_scrollBtnCharaIcon[0] = transform.SafeFind("GUIPanel/AllowBtnCharaL/Image/CharaIcon").GetSafeComponent<UISprite>();
        m_scrollBtnCharaIcon[1] = transform.SafeFind("GUIPanel/AllowBtnCharaR/Image/CharaIcon").GetSafeComponent<UISprite>();

        m_backTexList = new UITexture[MAIN_CHARA_MAX];
        for (int i = 0; i < MAIN_CHARA_MAX; ++i)
        {
            m_backTexList[i] = m_scrollPanel.transform.SafeFind("ContaintsBase" + i.ToString() + "/Containts" + i.ToString() + "/BackTex").GetSafeComponent<UITexture>();
            // Every page loads the same base texture, and each load reports to
            // BackTexLoadCallback, which counts them.
            new TextureAssetCallBack(ref m_backTexList[i],
                "sel_chara_base_img",
                new TextureAssetCallBack.CallBack(BackTexLoadCallback));
            // All pages start bright; SetChara and DestroyChara later switch them between the two
            // colour sets.
            m_backTexList[i].color = this.m_backColor[i];
        }
        
        m_historyLabel = transform.SafeFind("Footer/HistoryLabel").GetSafeComponent<UILabel>();
        m_loadingIcon = transform.SafeFind("StillPanel/LoadingIcon").gameObject;
        m_l2dPanel = transform.SafeFind("CharaFrame").GetSafeComponent<UIPanel>();

        m_nowPage = 0;
        // Seven page dots, one per page, with page 0 enlarged first.
        m_pagePositionCtrl.Setting(7);
        SetActivePagePoint(m_nowPage);
        m_prevSpotLightActive = false;
        // Sets the footer text for page 0 and arms m_isSePlay so the first scroll plays the sound.
        RenewHistoryLabel();
        m_isSePlay = true;
        // The play button starts hidden and untappable, and the coroutine shows it once the model
        // can play. A coroutine started by name can only be stopped by name, so stopping first
        // keeps two waits from running.
        StopCoroutine("WaitCanPlayProfAnimation");
        CharaPlayBtn.SetActive(false);
        CharaPlayBtn.transform.FindChild("PlayBtn").collider.enabled = false;
        StartCoroutine("WaitCanPlayProfAnimation");

        // Stays visible until StillAssetLoadCallback has every still texture.
        m_loadingIcon.SetActive(true);
    }

    /// <summary>
    /// キャスト詳細へ移動
    /// </summary>
    public void OnClickCastDetail()
    {
        // guardMask is active from SetL2DModel until SetCommentPlate, so clicks while the model
        // loads are ignored.
        if (!guardMask.activeSelf) // ガードされていない場合  
        {
            DestroyChara();
        }
    }

    /// <summary>
    /// プロフィールアニメ再生
    /// </summary>
    public void OnClickPlayBtn()
    {
        // BGM drops to 0.6 while the animation plays. WaitCanPlayProfAnimation restores it to 1
        // once CanPlayProfAnimation is true again.
        if (l2dBase.CanPlayProfAnimation())
        {
            if (AdxSoundManager.GetInstance(true).CriAtomSourceBGM != null)
            {
                AdxSoundManager.GetInstance(true).CriAtomSourceBGM.volume = 0.6f;
            }

            l2dBase.PlayProfAnimation();

            // Fades the button out and restarts the wait, so the button reappears after this
            // playback ends.
            StopCoroutine("WaitCanPlayProfAnimation");
            ProfAnimPlayBtnOff();
            StartCoroutine("WaitCanPlayProfAnimation");
        }
    }

    /// <summary>
    /// プロフィールアニメ再生準備待ち
    /// </summary>
    public IEnumerator WaitCanPlayProfAnimation()
    {
        // Polls once per frame and finishes only when the model can play, so the button follows
        // the model's state.
        while (!l2dBase.CanPlayProfAnimation())
        {
            yield return null;
        }

        if (AdxSoundManager.GetInstance(true).CriAtomSourceBGM != null)
        {
            AdxSoundManager.GetInstance(true).CriAtomSourceBGM.volume = 1f;
        }

        ProfAnimPlayBtnOn();
    }

    /// <summary>
    /// Fades the button in. The PlayBtn collider is enabled only in ProfAnimPlayBtnOnFinish, so it
    /// cannot be tapped mid-fade.
    /// </summary>
    private void ProfAnimPlayBtnOn()
    {
        CharaPlayBtn.SetActive(true);
        TweenAlpha tween_alpha = CharaPlayBtn.GetComponent<TweenAlpha>();
        {
            tween_alpha.onFinished.Clear();

            // Forward, reset, then forward again makes the fade-in begin from its starting value
            // whatever state the tween was in.
            tween_alpha.PlayForward();
            tween_alpha.ResetToBeginning();
            tween_alpha.PlayForward();

            EventDelegate onFinish = new EventDelegate();
            onFinish.Set(this, "ProfAnimPlayBtnOnFinish");
            // onFinished was cleared first, so only this callback runs, and the true argument
            // makes it fire once.
            EventDelegate.Add(tween_alpha.onFinished, onFinish, true);
        }
    }

    public void ProfAnimPlayBtnOnFinish()
    {
        CharaPlayBtn.transform.FindChild("PlayBtn").collider.enabled = true;
    }

    private void ProfAnimPlayBtnOff()
    {
        // The collider is disabled before the fade starts so the button cannot be tapped while
        // fading out. ProfAnimPlayBtnOffFinish hides the object when the fade ends.
        CharaPlayBtn.transform.FindChild("PlayBtn").collider.enabled = false;

        TweenAlpha tween_alpha = CharaPlayBtn.GetSafeComponent<TweenAlpha>();
        {
            tween_alpha.onFinished.Clear();

            tween_alpha.PlayReverse();

            EventDelegate onFinish = new EventDelegate();
            onFinish.Set(this, "ProfAnimPlayBtnOffFinish");
            EventDelegate.Add(tween_alpha.onFinished, onFinish, true);
        }
    }

    public void ProfAnimPlayBtnOffFinish()
    {
        CharaPlayBtn.SetActive(false);
    }

    /// <summary>
    /// チャラクターの背景テクスチャロード終了時のコールバック関数
    /// </summary>
    private void BackTexLoadCallback(UITexture tex_)
    {
		// Each of the seven background loads from Awake lands here. When the count reaches
		// m_backTexList.Length the screen fades in, and OnFinishedFadeIn opens Update.
		m_backTexLoadCount++;
        if (m_backTexLoadCount >= m_backTexList.Length)
        {
            controller.GetFadeCtrl().In(new EventDelegate.Callback(OnFinishedFadeIn), 0f);
        }
    }

    /// <summary>
    /// In()のコールバック
    /// </summary>
    private void OnFinishedFadeIn()
    {
        // Until this is set, Update and ReStart do nothing.
        m_isWorkStart = true;
    }

    /// <summary>
    /// キャラビューの再生開始
    /// </summary>
    private void SetChara()
    {
        // Update calls this every idle frame. An existing still clone means the page is already
        // built, so it returns until DestroyChara clears m_stillAnim.
        if (m_stillAnim != null)
        {
            return;
        }
        m_loadingIcon.SetActive(true);

        // Only the current page keeps its bright colour. On page 2, for example, entries 0, 1 and
        // 3–6 get m_backOffColor.
        for (int loop = 0; loop < m_backTexList.Length; loop++)
        {
            if (loop == m_nowPage)
            {
                m_backTexList[loop].color = m_backColor[loop];
            }
            else
            {
                m_backTexList[loop].color = m_backOffColor[loop];
            }
        }
		
        // The clone takes animObj's parent, position and scale, and it is destroyed and rebuilt
        // for each page.
        GameObject tmp_obj = (GameObject)GameObject.Instantiate(animObj.gameObject);
        tmp_obj.transform.parent = animObj.parent;
        tmp_obj.transform.localPosition = animObj.transform.localPosition;
        tmp_obj.transform.localScale = animObj.transform.localScale;
		
        m_stillAnim = tmp_obj.GetComponent<Animation>();
        // SETUP_CHARA is ignored by Update until the eighth texture callback moves the mode on.
        m_mode = MODE.SETUP_CHARA;

        // Each of the eight loads reports to StillAssetLoadCallback, and the order matches the
        // name array layout.
        UITexture assetUITexture;
        assetUITexture = tmp_obj.transform.SafeFind("Image1").GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref assetUITexture,
            stillAssetList[m_nowPage].name[0],
            new TextureAssetCallBack.CallBack(StillAssetLoadCallback));
        
        assetUITexture = tmp_obj.transform.SafeFind("Image2").GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref assetUITexture,
            stillAssetList[m_nowPage].name[1],
            new TextureAssetCallBack.CallBack(StillAssetLoadCallback));
        
        assetUITexture = tmp_obj.transform.SafeFind("Image3").GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref assetUITexture,
            stillAssetList[m_nowPage].name[2],
            new TextureAssetCallBack.CallBack(StillAssetLoadCallback));
        
        assetUITexture = tmp_obj.transform.SafeFind("Star1").GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref assetUITexture,
            stillAssetList[m_nowPage].name[3],
            new TextureAssetCallBack.CallBack(StillAssetLoadCallback));
        
        assetUITexture = tmp_obj.transform.SafeFind("Star2").GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref assetUITexture,
            stillAssetList[m_nowPage].name[4],
            new TextureAssetCallBack.CallBack(StillAssetLoadCallback));
        
        assetUITexture = tmp_obj.transform.SafeFind("Star3").GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref assetUITexture,
            stillAssetList[m_nowPage].name[5],
            new TextureAssetCallBack.CallBack(StillAssetLoadCallback));
        
        assetUITexture = tmp_obj.transform.SafeFind("NameAndCV/Name").GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref assetUITexture,
            stillAssetList[m_nowPage].name[6],
            new TextureAssetCallBack.CallBack(StillAssetLoadCallback));
        
        assetUITexture = tmp_obj.transform.SafeFind("NameAndCV/CV").GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref assetUITexture,
            stillAssetList[m_nowPage].name[7],
            new TextureAssetCallBack.CallBack(StillAssetLoadCallback));
    }
    
    /// <summary>
    /// 静止画読込終了時のコールバック関数
    /// </summary>
    private void StillAssetLoadCallback(UITexture tex_)
    {
        // Callbacks arriving after DestroyChara (mode WAIT, clone cleared) are dropped so they do
        // not count toward a later view.
        if (m_mode == MODE.WAIT)
        {
            return;
        }
        
        if (m_stillAnim == null)
        {
            return;
        }

        // With eight names, the eighth callback reaches 8 >= 8, resets the count, hides the
        // loading icon and starts the animation.
        stillAssetList[m_nowPage].loadNum += 1;
        //8はSTILL_ASSET構造体に格納する要素数
        if (stillAssetList[m_nowPage].loadNum >= stillAssetList[m_nowPage].name.Length)
        {
            stillAssetList[m_nowPage].loadNum = 0;
            m_loadingIcon.gameObject.SetActive(false);
            m_stillAnim.gameObject.SetActive(true);
            m_stillAnim.Play();
            // Update now waits for the animation to stop before calling SetL2DModel.
            m_mode = MODE.STILL_ANIM;
        }
    }

    /// <summary>
    /// 静止画+l2dCharaの割当
    /// </summary>
    private void SetL2DModel()
    {
        // モデルリソースのロード開始
        if (m_mode != MODE.STILL_ANIM)
        {   // 通常通るなら発生しないはず
            return;
        }

        // Blocks OnClickCastDetail while the model loads, and SetCommentPlate deactivates it
        // again.
        guardMask.SetActive(true);

        // Model IDs start at 1, so page 0 maps to ID 1.
        l2dBase.SetModel(StorySceneView.GetCharaNameID(m_nowPage + 1));

        m_mode = MODE.SETUP_L2DMODEL;

        // The play button is hidden for the new model and reappears once it can play.
        StopCoroutine("WaitCanPlayProfAnimation");
        ProfAnimPlayBtnOff();
        StartCoroutine("WaitCanPlayProfAnimation");
    }

    /// <summary>
    /// コメントプレート設定
    /// </summary>
    private void SetCommentPlate()
    {
        // Reached from Update once the model is initialized, right after its panel is moved into
        // place.
        guardMask.SetActive(false);

        // The clone copies the template's parent, position, scale and rotation.
        GameObject tmp_obj = (GameObject)GameObject.Instantiate(commentObj.gameObject);
        tmp_obj.transform.parent = commentObj.transform.parent;
        tmp_obj.transform.localPosition = commentObj.transform.localPosition;
        tmp_obj.transform.localScale = commentObj.transform.localScale;
        tmp_obj.transform.eulerAngles = commentObj.transform.eulerAngles;

        // コメントアセット読込
        m_mode = MODE.WAIT;
        // WAIT ends the mode sequence for this page. The clone is shown in
        // CommentAssetLoadCallback once its texture arrives.
        m_commentTex = tmp_obj.transform.SafeFind("MesRote/Message").GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref m_commentTex,
            stillAssetList[m_nowPage].comment,
            new TextureAssetCallBack.CallBack(CommentAssetLoadCallback));
    }

    /// <summary>
    /// コメントアセット読込終了時のコールバック関数
    /// </summary>
    private void CommentAssetLoadCallback(UITexture tex_)
    {   // 手抜きでオブジェクトの生存確認による処理とする
        // DestroyChara sets m_commentTex to null, so a load finishing after teardown is skipped.
        if (m_commentTex == null)
        {
            return;
        }

        // Two levels above Message is the clone made in SetCommentPlate, which is shown only now.
        m_commentTex.transform.parent.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// キャラビューの破棄
    /// </summary>
    public void DestroyChara()
    {
        // Called every frame while scrolling and before the detail view opens, so each step checks
        // what exists. With nothing built, it only resets the colours, icon and mode.
        m_loadingIcon.gameObject.SetActive(false);

        // 背景を通常状態に戻す
        if (m_backTexList[m_nowPage].color != m_backOffColor[m_nowPage])
        {
            // Every page, including the current one, goes dim while no view is shown.
            for (int loop = 0; loop < m_backTexList.Length; loop++)
            {
                m_backTexList[loop].color = m_backOffColor[loop];
            }
        }

        // キャログリソースの破棄
        if (l2dBase.GetModel() != null)
        {
            // Runs only when a model is loaded: it disposes the model, moves the panel back to x
            // 2048, frees unused bundle assets, restores BGM to 1 and restarts the play-button
            // wait.
            l2dBase.ModelDispose();
            // パネルオフセットの顔位置戻し
            m_l2dPanel.transform.localPosition = new Vector3(2048.0f,
                0.0f,
                0.0f);

            //ロードされたアセットバンドル内の未使用アセットの破棄
            AssetbundleLoader.UnloadUnusedAssets();

            //**************************
            //プロフィールアニメ停止
            //**************************
            if (AdxSoundManager.GetInstance(true).CriAtomSourceBGM != null)
            {
                AdxSoundManager.GetInstance(true).CriAtomSourceBGM.volume = 1f;
            }

            StopCoroutine("WaitCanPlayProfAnimation");
            CharaPlayBtn.SetActive(false);
            CharaPlayBtn.transform.FindChild("PlayBtn").collider.enabled = false;
            StartCoroutine("WaitCanPlayProfAnimation");
        }

        // 静止画リソースの破棄
        if (m_stillAnim != null)
        {	// 手抜きでオブジェクトの生存確認による処理とする
            GameObject.Destroy(m_stillAnim.gameObject);
            // Resets the counter so the page's next build counts its eight callbacks from zero.
            stillAssetList[m_nowPage].loadNum = 0;
        }

        m_stillAnim = null;

        // コメントリソースの破棄
        if (m_commentTex != null)
        {	// 手抜きでオブジェクトの生存確認による処理とする
            // Destroys the whole comment clone, two parents above Message.
            GameObject.Destroy(m_commentTex.transform.parent.parent.gameObject);
        }
        m_commentTex = null;

        // WAIT also makes any pending still callbacks be ignored.
        m_mode = MODE.WAIT;
    }
    
    /// <summary>
    /// キャラクター猶予画面遷移先からの復帰
    /// 前画面への復帰のため、Awake()は呼ばれないのを利用する
    /// </summary>
    public void ReStart()
    {
        // False until the first fade-in. After that it rebuilds the current page directly, since
        // Awake does not run again on return from the detail view.
        if (!m_isWorkStart)
        {
            return;
        }
        SetChara();
    }

    /// <summary>
    /// キャラクターを選択した画像の表示
    /// </summary>
    public void setupSelectChara(UITexture _tex)
    {
        _tex.gameObject.SetActive(true);
    }

    public int GetNowPage()
    {
        return m_nowPage;
    }

    public void ChangePage(int page_)
    {
        // Jumps the scroll view, then CheckPageChange copies the page into m_nowPage and updates
        // the dots and arrows.
        m_scrollPanel.SetPageNo(page_);
        CheckPageChange();
        RenewHistoryLabel();
    }

    /// <summary>
    /// ヒストリーラベルの更新
    /// </summary>
    private void RenewHistoryLabel()
    {
        // The page index plus one is used as the ID, so page 0 reads ID 1's tutorial history.
        CharacterDataProfileTable.CharacterDataMainProfile mainProf =
            CharacterDataProfileTable.GetInstance().GetMainProfile((CharacterData.ID)(m_nowPage + 1));
        m_historyLabel.text = mainProf.tutorialHistory;
        // Runs on every idle frame, so the scroll sound is re-armed whenever scrolling stops.
        m_isSePlay = true;
    }

    /// <summary>
    /// ページ送りの点の制御
    /// </summary>
    private void SetActivePagePoint(int idx_)
    {
        UISprite[] sprite_list = m_pagePositionCtrl.GetSpriteList();

        for (int loop = 0; loop < sprite_list.Length; loop++)
        {
            if (loop == idx_)
            {
                // The current dot is drawn at full scale and the others at 0.7.
                sprite_list[loop].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
            else
            {
                sprite_list[loop].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }
        }
    }

    /// <summary>
    /// ページの変更を確認し作業を行う
    /// </summary>
    private void CheckPageChange()
    {
        // Runs every idle frame and returns unless the scroll page differs, so the dots and icons
        // change only on a real page change.
        if (m_nowPage == m_scrollPanel.GetPageNo())
        {	// 範囲チェック済み
            return;
        }

        m_nowPage = m_scrollPanel.GetPageNo();

        SetActivePagePoint(m_nowPage);

        // 飛ばし相手設定
        int left_idx = m_nowPage - 1 < 0 ? MAIN_CHARA_MAX - 1 : m_nowPage - 1;	// トップに戻る
        int right_idx = m_nowPage + 1 >= MAIN_CHARA_MAX ? 0 : m_nowPage + 1;	// ラストへ戻る

        Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_scrollBtnCharaIcon[0],
            scrollBtnCharaSpriteNameList[left_idx]);
        Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_scrollBtnCharaIcon[1],
            scrollBtnCharaSpriteNameList[right_idx]);
    }

    /// <summary>
    /// 動作
    /// </summary>
    private void Update()
    {
        // Nothing runs until the backgrounds have loaded and the fade-in has finished.
        if (!m_isWorkStart)
        {
            return;
        }

        switch (m_mode)
        {
            case MODE.WAIT:
            // The still textures are still loading, and StillAssetLoadCallback advances the mode.
            case MODE.SETUP_CHARA:	// 無反応であるべき
                break;
            case MODE.STILL_ANIM:	// アニメ再生待ち
                if (m_stillAnim.isPlaying)
                {
                    break;
                }
                // The still animation has finished, so the model load starts.
                SetL2DModel();
                break;
            case MODE.SETUP_L2DMODEL:
                // モデルのロードが終わるまで何もしない
                if (!l2dBase.GetModel().isInitialized())
                {
                    break;
                }
                // The model is ready: its panel moves into place (DestroyChara returns it to x
                // 2048) and the comment is shown.
                m_l2dPanel.transform.localPosition = new Vector3(350.0f, -43.0f, 0.0f);
                SetCommentPlate();
                break;
        }

        // While the scroll is idle these run every frame, and CheckPageChange and SetChara return
        // early when nothing has changed.
        if (!m_scrollPanel.IsWorking())
        {
            CheckPageChange();
            SetChara();
            RenewHistoryLabel();
        }
        else
        {
            // スクロール開始時にコメント音声を再生
            if (m_isSePlay)
            {
                // Plays once at the start of each scroll, because RenewHistoryLabel re-arms the
                // flag on idle frames.
                DORVELIOCmnLib.GetInstance().PlaySE(
                    "yt_08",
                    AdxSoundManager.CueSheetType.COMMON_SE,
                    false);
                m_isSePlay = false;
            }
            // Any built view is torn down while scrolling, and the next idle frame rebuilds it for
            // the page scrolled to.
            DestroyChara();
        }
    }

    // member
    private MODE m_mode = MODE.WAIT;

    // キャスト
    private UILabel m_historyLabel = null;
    /// <summary>
    /// Shown from Awake and SetChara until all still textures of the page arrive.
    /// </summary>
    private GameObject m_loadingIcon = null;
    private bool m_prevSpotLightActive;
    /// <summary>
    /// True when the next scroll may play its sound.
    /// </summary>
    private bool m_isSePlay;
    /// <summary>
    /// The current still clone. A non-null value tells SetChara the page is already built.
    /// </summary>
    private Animation m_stillAnim = null;					// Animationコンポーネント
    /// <summary>
    /// Message texture in the current comment clone, or null when no clone exists.
    /// </summary>
    private UITexture m_commentTex = null;

    // モデル
    private UIPanel m_l2dPanel = null;						// UIPanel

    // その他
    private bool m_isWorkStart = false;

    /// <summary>
    /// 動作を管理するモード
    /// </summary>
    private enum MODE
    {
        /// <summary>
        /// No build in progress. This is also the state after the comment is requested and after
        /// DestroyChara.
        /// </summary>
        WAIT,

        SETUP_CHARA,
        STILL_ANIM,
        SETUP_L2DMODEL,
        SETUP_COMMENT
    }

    /// <summary>
    /// Play button root, with a TweenAlpha and a PlayBtn child whose collider gates taps.
    /// </summary>
    public GameObject CharaPlayBtn;
}
