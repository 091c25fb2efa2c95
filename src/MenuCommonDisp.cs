/*
 * Draws and drives the menu frame that every menu screen shares: a header with player stats,
 * footer function buttons with badges, a return button, a title frame, the background and a fade
 * filter. It also routes every scene change. Awake caches child objects by fixed hierarchy paths,
 * so later methods assume those paths exist. Init and InitTitle store the requested visibility and
 * apply it at once, or hold it until OnFinishedFadeIn if the fade-in is still running. A
 * SetChange* method either runs a callback registered through SetChangeWork or calls ExecFadeOut.
 * When the fade ends, OnFinishedFadeOut updates the static previous/current level, clears that
 * level's badge and loads the scene. Update recomputes AP each frame while m_updateAp is set, and
 * maps the Escape key to the return or home button.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// メニュー上部
/// </summary>
public class MenuCommonDisp : MenuBase
{
    /// <summary>
    /// 工程データ
    /// </summary>
    public enum LEVEL_ID {
        /// <summary>
        /// Each value has exactly one case in OnFinishedFadeOut that loads a scene. Several values
        /// share a scene: FRIEND, OPTION_MENU and ETC_MENU all load "EtcMenu", MENU and BACKSTAGE
        /// load "Menu", and the EVENT_TOP_* values plus EVENT_RANK_SNS load "EventAllTop".
        /// </summary>
        SAMPLE = 0,
        SELRHTHM,
        RHTHM,
        STORY_MAIN,
        FRIEND,
        MENU,
        DECK_MENU,
        ETC_MENU,
        ALBUM,
        TROPHY,
        GACHA,
        GOODS_SHOP,
        CHARA_PROFILE,
        BACKSTAGE,
        ITEM_SELECT,
        REWARD_QUEST,
        OPTION_MENU,
        EVENT_TOP_SCORE,
        EVENT_TOP_DRAMA,
        EVENT_TOP_SNS,
        PRESENT_BOX,
        EVENT_RANK_SCORE,
        EVENT_RANK_SCORE_FAVORITE,
        EVENT_RANK_DRAMA,
        EVENT_RANK_SNS,
        EVENT_REWARD,
        EVENT_STORY_VIEW,
        MENU_FRIEND,
        BINGO_CARD_MAIN,
        CAST_TREE,
        EVENT_RANK_SCORE_VOTE,
        SHOP_ALL_TOP,
        ITEM_SHOP,
        TITLE_LOAD,
    }
	
	/// <summary>
	/// Picks which Resources prefab CreateBgAnim instantiates: YELLOW gives BgIdle1, BLUE gives
	/// BgIdle2.
	/// </summary>
	private enum BG_ANIM_TYPE
	{
		YELLOW,
		BLUE,
	}

    /// <summary>
    /// 工程データ
    /// </summary>
    private static LEVEL_ID				m_prevLevel			= LEVEL_ID.MENU;
    /// <summary>
    /// m_prevLevel and m_nowLevel are static, so they survive the scene loads that destroy this
    /// component. This returns the level that was current before the last completed transition, the
    /// same value FadeToLoadPrevLevel goes back to.
    /// </summary>
    public static LEVEL_ID GetLastSeqLevel() { return m_prevLevel; }
    /// <summary>
    /// Updated in OnFinishedFadeOut just before the scene loads. Update checks it to decide whether
    /// Escape on the home button asks to quit (MENU) or goes home.
    /// </summary>
    private static LEVEL_ID				m_nowLevel			= LEVEL_ID.MENU;

    /// <summary>
    /// 背景用のアセット名
    /// </summary>
    private static string m_bgAssetName = "CommonPlaneGray";

	// 背景
    private UITexture m_bgTex;
    /// <summary>
    /// Holds the loader object built in InitBg for the static background texture.
    /// </summary>
    private TextureAssetCallBack m_bgCb;

    // 戻るボタン
    private GameObject m_BtnReturnBase    	= null;
    /// <summary>
    /// The clickable child of the return base. SetReturnDelegate adds handlers to its
    /// UIButtonCustom.onClick, and Update's Escape handling raycasts against its collider.
    /// </summary>
    private GameObject m_BtnReturnObject   	= null;
    /// <summary>
    /// Logical visibility of the return button, kept apart from activeSelf. On hide, the object
    /// stays active until its reverse tween ends and ActiveCtrl.SetDisable runs, so activeSelf
    /// alone would give the wrong answer during that time.
    /// </summary>
    private bool m_bReturnEnable            = false;

    // 判定周りのUIを拾ってくる
    private GameObject m_TitleFrameBase     = null;
    private GameObject m_HeadObject			= null;
    private GameObject m_FootObject			= null;
    /// <summary>
    /// Target of the Escape key when the return button is not shown.
    /// </summary>
    private GameObject m_BtnHomeObject		= null;

    /// <summary> ホームボタンが押せるかどうかの判定 </summary>
    private bool m_isFuncBtnActive = true;

    /// <summary>
    /// 反映済みかどうか（反映されていないのは救済コードがあるので）
    /// ※Header周りだけ
    /// </summary>
    private bool init_btn_return = false;
    /// <summary>
    /// init_btn_return, init_header and init_footer hold the most recent Init arguments. InitUpdate
    /// reads them, possibly later, from OnFinishedFadeIn.
    /// </summary>
    private bool init_header = false;
    private bool init_footer = false;
    /// <summary>
    /// True while an Init call is waiting for the fade-in to finish. While it is set,
    /// SetHeaderEpDisp and SetHeaderTpDisp only store their flag, and OnFinishedFadeIn applies all
    /// three.
    /// </summary>
    private bool set_init_param = false;

	/// <summary>
	/// Instance of the animated background prefab. Its name is set to the asset name, so
	/// CreateBgAnim can see that the same background is already built.
	/// </summary>
	private Transform m_bgAnimObj;

    private bool init_title_enable = false;
    private string init_title_label = string.Empty;
    /// <summary>
    /// Same deferral flag as set_init_param, but for InitTitle, cleared in OnFinishedFadeIn.
    /// </summary>
    private bool set_init_title_param = false;

	// ヘッダー
    private Transform m_trHead;
    private UILabel m_strLv;
    private UISprite m_gageLp;
    private UISprite m_gageAp;
    private UILabel m_labelApTime;
    private UILabel m_labelAp;
    private UILabel m_strName;
    private UILabel m_strFp;
    private UILabel m_strEp;
    private GameObject m_EpObject;
    private GameObject m_TpObject;
    private DispTweenCtrl m_dispEpBase;
    private DispTweenCtrl m_dispTensionBase;
    private UILabel m_strTp;
    private UISprite m_gageTp;
    private UILabel m_strPresent;
    /// <summary>
    /// EP visibility last applied. SetHeaderTpDispUpdate reads it to choose the tension block's x
    /// position, so the EP flag must be applied before the tension flag.
    /// </summary>
    private bool m_bHeaderEpEnable = true;
    /// <summary>
    /// Defaults: EP shown, tension hidden, until a screen calls SetHeaderEpDisp / SetHeaderTpDisp.
    /// </summary>
    private bool init_epdisp_flag = true;
    private bool init_tpdisp_flag = false;
    /// <summary>
    /// The TweenPosition on the return button with tweenGroup 1, found in Awake. OnPressReturn
    /// replays it as the press animation.
    /// </summary>
    private TweenPosition m_pressDownTp;
    private UILabel m_strStone;

    // フェードフィルター
    private PanelFadeAction m_fadeFilter;
    /// <summary>
    /// Becomes true when the fade filter reports that the fade-in is done, or right away in Awake
    /// when there is no FadeFilter child. Once true, Init and InitTitle apply their settings at
    /// once instead of deferring.
    /// </summary>
    private bool finished_fadein = false;

    // ダイアログ
    private MenuDialogCtrl m_menuDialog;

    // ホームフッター
    private MenuFunctionBtnCtrl m_menuFuncBtnCtrl;

    // ap回復更新してよいかどうか
    private bool m_updateAp = false;

    // ユーザープロフィール
    private ProfileCtrl m_profileCtrl;

    // テンション最大表示
    private UILabel m_tensionMax = null;

    // 最大経験値
    private UILabel m_expMax = null;

    // 経験値残量
    private Transform m_dispExp = null;
    /// <summary>
    /// m_dispExp and its label form a popup shown only while the exp gauge is pressed (OnPressExp /
    /// OnReleaseExp).
    /// </summary>
    private UILabel m_dispExpLabel = null;

	// WebView画面
    private WebViewWindow m_webViewWindow;
	/// <summary>
	/// Camera that renders this object's layer. Update uses it to turn button world positions into
	/// screen points for the Escape raycast. If it is null, Escape is ignored.
	/// </summary>
	private Camera m_guiCamera;

    // 終了時に元画面戻る時に戻る先の画面にイベント登録（通信完了など）
    // 設定時： SetChangeWork(MenuCommonDisp.LEVEL_ID.ALBUM, new EventDelegate.Callback(設定対象のFunc));
    private Hashtable m_changeWorkTable;

    // 次の画面
    private LEVEL_ID m_nextLevel;

	/// <summary>
    /// リクエスト制御用
    /// </summary>
    private RequestCtrl m_requestCtrl = null;

    /// <summary>
    /// Exposes the WebViewWindow child found in Awake.
    /// </summary>
    public WebViewWindow WebView { get { return m_webViewWindow; } }

    /// <summary>
    /// Stores the name in a static field, so the next InitBg, possibly on the instance in a later
    /// scene, uses it. This method only finds and activates the texture object, first under "Bg"
    /// and then "Bg/Texture"; the texture itself is loaded by InitBg, which Init calls.
    /// </summary>
    public void SetBgAsset(string _file)
    {
        m_bgAssetName = _file;
        // 背景確認
        if (m_bgTex == null)
        {
            GameObject work = this.transform.FindChild("Bg").gameObject;
            if (work != null)
            {
                m_bgTex = work.GetComponent<UITexture>();
            }
            if (m_bgTex == null)
            {
                work = this.transform.FindChild("Bg/Texture").gameObject;
                if (work != null)
                {
                    m_bgTex = work.GetComponent<UITexture>();
                }
            }
            if (work != null && m_bgTex != null)
            {
                work.SetActive(true);
            }
        }
        else
        {
            m_bgTex.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// m_bgTex must already be set, by Awake or SetBgAsset.
    /// </summary>
    public void SetBgColorTint(Color _color)
    {
        m_bgTex.color = _color;
    }

	public void SetActiveBg(bool _flg)
	{
		m_bgTex.gameObject.SetActive(_flg);
	}

    /// <summary>
    /// Caches every child the frame uses by fixed hierarchy path, so the prefab must contain these
    /// paths. The return base and the title frame start inactive, and m_bReturnEnable starts false,
    /// so the first request to show either one plays its show tween.
    /// </summary>
    void Awake()
    {
        m_isFuncBtnActive = true;

        m_profileCtrl = transform.SafeFind("ProfileLayer").GetSafeComponent<ProfileCtrl>();


        GameObject work = null;
        // 戻るボタン
        work = this.transform.FindChild("LeftAnchor/BtnReturnBase").gameObject;
        m_BtnReturnBase = work;
        // SetReturnDelegate can also fill this field lazily with the same path, so it is only
        // looked up here when still empty.
        if (m_BtnReturnObject == null)
        {
            m_BtnReturnObject = m_BtnReturnBase.transform.FindChild("ButtonReturn").gameObject;
        }
        m_BtnReturnBase.SetActive(false);

        // タイトル
        work = this.transform.FindChild("LeftAnchor/TitleFrameBase").gameObject;
        m_TitleFrameBase = work;
        m_TitleFrameBase.SetActive(false);
        m_bReturnEnable = false;

        // 背景確認
        work = this.transform.FindChild("Bg/Texture").gameObject;
        // Unlike SetBgAsset, Awake only tries "Bg/Texture" for the background texture.
        if (m_bgTex == null)
        {
            m_bgTex = work.GetComponent<UITexture>();
        }

        // フッター確認
        work = this.transform.FindChild("Footer").gameObject;
        m_FootObject = work;
        m_BtnHomeObject = m_FootObject.transform.FindChild("FunctionFrame/BtnHome").gameObject;

        // ヘッダー確認
        work = this.transform.FindChild("Header").gameObject;
        m_HeadObject = work;
         
		// OnApplicationPause reads the enabled flag of this request controller to tell whether a
		// request is already running.
		m_requestCtrl = m_HeadObject.transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();

        Transform work_trans;
        // ヘッダー関連の初期値を設定するtransform
        m_trHead = work.transform;
        // All header lookups below are relative to the "Header" object. GetSafeComponent/SafeFind
        // are used for each one.
        Transform headTrans = m_trHead;
        work_trans = headTrans.SafeFind("StatusBase/GageAp");
        m_gageAp = work_trans.GetSafeComponent<UISprite>();

        work_trans = headTrans.SafeFind("StatusBase/LabelApRemain");
        m_labelApTime = work_trans.GetSafeComponent<UILabel>();

        work_trans = headTrans.SafeFind("StatusBase/LabelAp");
        m_labelAp = work_trans.GetSafeComponent<UILabel>();

        work_trans = headTrans.SafeFind("StatusBase/LabelPresent");
        m_strPresent = work_trans.GetSafeComponent<UILabel>();

        work_trans = headTrans.SafeFind("NameBase/LabelLv");
        m_strLv = work_trans.GetSafeComponent<UILabel>();

        work_trans = headTrans.SafeFind("NameBase/LabelName");
        m_strName = work_trans.GetSafeComponent<UILabel>();

        work_trans = headTrans.SafeFind("NameBase/GageLp");
        m_gageLp = work_trans.GetSafeComponent<UISprite>();

        work_trans = headTrans.SafeFind("NameBase/LabelMax");
        m_expMax = work_trans.GetSafeComponent<UILabel>();

        // EpBase supplies both the EP label and the DispTweenCtrl whose Show/Hide
        // SetHeaderEpDispUpdate calls. Tension follows the same pattern under TensionGageBase.
        work_trans = headTrans.SafeFind("EpBase");
        m_strEp = work_trans.SafeFind("LabelEp").GetSafeComponent<UILabel>();
        m_EpObject = work_trans.gameObject;
        m_dispEpBase = work_trans.GetSafeComponent<DispTweenCtrl>();

        // ダイヤの現在値
        work_trans = headTrans.SafeFind("StoneBase/LabelSt");
        m_strStone = work_trans.GetSafeComponent<UILabel>();

        work_trans = headTrans.SafeFind("TensionGageBase");
        m_strTp = work_trans.SafeFind("LabelTe").GetSafeComponent<UILabel>();
        m_gageTp = work_trans.SafeFind("GageTe").GetSafeComponent<UISprite>();
        m_tensionMax = work_trans.SafeFind("LabelMax").GetSafeComponent<UILabel>();
        m_TpObject = work_trans.gameObject;
        m_dispTensionBase = work_trans.GetSafeComponent<DispTweenCtrl>();

        // 経験値残量
        m_dispExp = headTrans.SafeFind("NameBase/DispExp");
        m_dispExpLabel = headTrans.SafeFind("NameBase/DispExp/DispExpLabel").GetSafeComponent<UILabel>();

        // Created only if still null. SetChangeWork also creates it on demand, so a registration
        // made before Awake is kept.
        if (m_changeWorkTable == null)
        {
            m_changeWorkTable = new Hashtable();
        }

        // 戻るボタン押下時のトゥイーンを取得
        TweenPosition[] tps = m_BtnReturnObject.GetComponents<TweenPosition>();
        foreach(TweenPosition tp in tps)
        {
            if (tp.tweenGroup == 1)
            {
                m_pressDownTp = tp;
            }
        }


		{
            // フェードフィルターの設定
            work_trans = this.transform.FindChild("FadeFilter");
            if (work_trans != null)
            {
                work_trans.gameObject.SetActive(true);
                m_fadeFilter = work_trans.GetSafeComponent<PanelFadeAction>();

                m_fadeFilter.SetCallback(new EventDelegate.Callback(OnFinishedFadeIn));
                finished_fadein = false;
            }
            else
            {
                // なかったらフェードいんが完了しているのと同じ
                finished_fadein = true;
            }
			m_menuDialog = transform.SafeFind("MenuDialog").GetSafeComponent<MenuDialogCtrl>();
			m_menuFuncBtnCtrl = transform.SafeFind("Footer/FunctionFrame").GetSafeComponent<MenuFunctionBtnCtrl>();
			m_webViewWindow = transform.SafeFind("WebViewWindow").GetSafeComponent<WebViewWindow>();
            // Finds the NGUI camera that draws this object's layer. It is used only for the
            // Escape-key raycasts.
            m_guiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
        }
    }

    void Start()
    {
		// Runs after every Awake, so the footer and menu dialog references are set before the
		// badges are drawn once.
		FooterBadgeCheck();
    }

    /// <summary>
    /// Unity calls this with true when the app goes to the background and false when it resumes.
    /// Only a resume does work, and only if the header is visible and no request is already
    /// running.
    /// </summary>
    void OnApplicationPause( bool pauseStatus_ )
    {
        if ( pauseStatus_ != false )
        {
            Debug.Log( "To Background." );
        }
        else
        {
            Debug.Log( "From Background." );
            if ( m_HeadObject.activeSelf == false )
            {
                return;
            }
            // リクエスト制御中はなにもしない
            if (m_requestCtrl.enabled == true) { 
                return;
            }
            // The request controller gets the method that issues the status requests and the
            // callback to run when they finish.
            m_requestCtrl.OrderRequest(RequestRenewStatus, OnFinishedRequestRenewStatus);
        }
    }

    /// <summary>
    /// ゲーム中にリジュームしたときのデータ更新処理
    /// </summary>
    private void RequestRenewStatus() 
    {
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, false, false, true);
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true, false, false);
    }

    /// <summary>
    /// ゲーム中にリジュームしたときのデータ更新終了コールバック
    /// </summary>
    private void OnFinishedRequestRenewStatus()
    {
        // After the refresh only AP is redrawn. The other header values stay as they were until
        // InitPlayerStateDisp or InitUpdate runs.
        SetAp();
    }

    /// <summary>
    /// 課金石入手ダイアログ
    /// </summary>
    public void OpenJewelShopDialog()
    {
        // Opens the jewel shop on the MenuDialogBaseCtrl found under the menu dialog.
        m_menuDialog.transform.SafeFind("MenuDialogBase").GetSafeComponent<MenuDialogBaseCtrl>().OpenJewelShop();
    }

    /// <summary>
    /// ダイアログボタン有効化・無効化
    /// </summary>
    public void JewelShopBtnActive(bool isActive_)
    {
        // Turns the UIButton on the StoneBase header element on or off, so the jewel display can
        // be made unclickable during certain screens.
        m_trHead.SafeFind("StoneBase").GetSafeComponent<UIButton>().enabled = isActive_;
    }

    /// <summary>
    /// Shows the exp still needed as expMax − exp. For example, expMax 500 and exp 320 show "あと
    /// 180". It does nothing until playerState exists.
    /// </summary>
    public void OnPressExp()
    {
        if (Singleton<UserStatus>.GetInstance().playerState == null)
        {
            return;
        }
        m_dispExpLabel.text = "あと " +
            (Singleton<UserStatus>.GetInstance().playerState.expMax - Singleton<UserStatus>.GetInstance().playerState.exp).ToString();
        m_dispExp.gameObject.SetActive(true);
    }
    
    public void OnReleaseExp()
    {
        if (Singleton<UserStatus>.GetInstance().playerState == null)
        {
            return;
        }
        m_dispExp.gameObject.SetActive(false);
    }


	/// <summary>
	/// Copies the saved badge flags onto the footer and menu dialog. It returns early when either
	/// playerState or badgeInfo is null, leaving the badges as they were.
	/// </summary>
	public void FooterBadgeCheck()
	{
		if (Singleton<UserStatus>.GetInstance().playerState == null)
		{
			return;
		}
		if (Singleton<UserStatus>.GetInstance().badgeInfo == null)
		{
			return;
		}
		PlayerData.BadgeInfo tBInfo = Singleton<UserStatus>.GetInstance().badgeInfo;

        // フッターバッジ
		m_menuFuncBtnCtrl.DispBadge(MenuFunctionBtnCtrl.SCENE_ID.BACKSTAGE, tBInfo.backstage);
		m_menuFuncBtnCtrl.DispBadge(MenuFunctionBtnCtrl.SCENE_ID.MUSICAL, tBInfo.musical);
		m_menuFuncBtnCtrl.DispBadge(MenuFunctionBtnCtrl.SCENE_ID.DRAMA, tBInfo.story);
		// The footer MENU button has no flag of its own. It is lit when either friend or
		// collection_tree is set, mirroring the two entries inside the menu dialog below.
		if (tBInfo.friend || tBInfo.collection_tree)
		{
			m_menuFuncBtnCtrl.DispBadge(MenuFunctionBtnCtrl.SCENE_ID.MENU, true);
		}
		else
		{
			m_menuFuncBtnCtrl.DispBadge(MenuFunctionBtnCtrl.SCENE_ID.MENU, false);
		}

		// メニューバッジ
		m_menuDialog.DispBadge(MenuDialogBaseCtrl.MENU_ID.FRIEND, tBInfo.friend);
		m_menuDialog.DispBadge(MenuDialogBaseCtrl.MENU_ID.CAST_TREE, tBInfo.collection_tree);
    }
    /// <summary>
    /// アクティブになった時
    /// </summary>
    void OnEnable()
    {
        // Each enable turns on per-frame AP updates in Update. InitUpdate with the header hidden
        // turns them off again.
        m_updateAp = true;
    }

    /// <summary>
    /// Computes the AP shown locally between server syncs from Sp, SpMax, SpHealSec and SpTime. It
    /// writes localSp and remainSec back into playerState and updates the label, the gauge and the
    /// m:ss countdown. It returns early if the AP label, playerState or playerBasic is missing.
    /// </summary>
    void SetAp()
    {
        if (m_labelAp == null || Singleton<UserStatus>.GetInstance().playerState == null || Singleton<UserStatus>.GetInstance().playerBasic == null)
        {
            return;
        }

        // At or above the maximum, the server value is shown as-is with a full gauge and a 0:00
        // timer. Above the maximum, the current value uses a different NGUI color tag than the
        // maximum.
        if (Singleton<UserStatus>.GetInstance().playerState.Sp >= Singleton<UserStatus>.GetInstance().playerState.SpMax)
        {
            // AP が最大値ならば全回復
            Singleton<UserStatus>.GetInstance().playerState.localSp = Singleton<UserStatus>.GetInstance().playerState.Sp;
            string iro = "[FFFFFF]";
            if (Singleton<UserStatus>.GetInstance().playerState.Sp > Singleton<UserStatus>.GetInstance().playerState.SpMax)
            {
                iro = "[FFF100]";
            }
            m_labelAp.text = iro + Singleton<UserStatus>.GetInstance().playerState.Sp.ToString() + "/[FFFFFF]" + Singleton<UserStatus>.GetInstance().playerState.SpMax.ToString();
            m_labelApTime.text = string.Format("{0}:{1:D2}", 0, 0);
            Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageAp, new Vector2(120.0f, 12.0f), 1.0f, false);

            return;
        }

        // AP 全回復までにかかる経過時間[sec]を算出( 0 以下（以前）ならば 0 )
        int iElapTime = Utility.GetElapSec(Singleton<UserStatus>.GetInstance().playerState.SpTime) * (-1);
        if (Singleton<UserStatus>.GetInstance().playerState.Sp >= Singleton<UserStatus>.GetInstance().playerState.SpMax)
        {
            iElapTime = 0;
        }

        int iHealSec = Singleton<UserStatus>.GetInstance().playerState.SpHealSec;                   // AP 1 回復するまでの[sec]
        int iMaxSp = Singleton<UserStatus>.GetInstance().playerState.SpMax;

        int iMaxHealValue = iMaxSp - Singleton<UserStatus>.GetInstance().playerState.Sp;        // サーバー上にあった AP と、最大値までの差分値

        int iHealValue = 0;     // 回復する AP 量
        int iTmpSec = 0;        // 剰余算の計算しなおして [sec] を保存するための変数

        // Worked example: SpMax 100, Sp 40, SpHealSec 300 and 1000 s left give iMaxHealValue 60
        // and ceil(1000/300) = 4 points still to come. That makes iHealValue 56, local AP 96, and
        // iTmpSec 1000 % 300 = 100, shown as "1:40". SpHealSec must be nonzero on this path,
        // because the % throws on zero.
        if ( iElapTime > 0 )
        {   // 剰余をしてだめなのは、[0-fh] 回復なのかどうかわからない・・・
            iHealValue = iMaxHealValue - (int)System.Math.Ceiling((float)iElapTime / iHealSec);
            iTmpSec = iElapTime % iHealSec;
        }
        else
        {   // サーバー上にあった AP から、最大値までの差分値
            iHealValue = iMaxSp - Singleton<UserStatus>.GetInstance().playerState.Sp;
            iTmpSec = 0;
        }

        int iLocalAp = Singleton<UserStatus>.GetInstance().playerState.Sp + iHealValue;        // ローカルで計算した AP
        // Caps the local value at the server's maximum.
        if ( iLocalAp > iMaxSp )
        {
            iLocalAp = iMaxSp;       // ローカルで計算した AP が、サーバーで取得した現在の AP の最大値を超える場合は、最大値に上書き
        }

        // Other code can read these through UserStatus. remainSec holds the seconds until the next
        // point, not until full.
        Singleton<UserStatus>.GetInstance().playerState.localSp = iLocalAp;
        Singleton<UserStatus>.GetInstance().playerState.remainSec = iTmpSec;

        m_labelAp.text = Singleton<UserStatus>.GetInstance().playerState.localSp + "/" + iMaxSp;
        // A zero maximum would divide by zero, so the gauge is drawn empty instead.
        if (iMaxSp > 0)
        {
            float fRatio = (float)Singleton<UserStatus>.GetInstance().playerState.localSp / (float)iMaxSp;
            Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageAp, new Vector2(120.0f, 12.0f), fRatio, false);
        }
        else {
            Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageAp, new Vector2(120.0f, 12.0f), 0.0f, false);
        }

        // Splits the remaining seconds for display. For example, 100 becomes minutes 1 and seconds
        // 40, and D2 pads the seconds, giving "1:40".
        int ap_time_min = (int)iTmpSec / 60;
        int ap_time_sec = (int)iTmpSec % 60;
        // Once local AP reaches the maximum, the timer shows 0:00 whatever iTmpSec is.
        if (Singleton<UserStatus>.GetInstance().playerState.localSp == iMaxSp)
        {
            m_labelApTime.text = string.Format("{0}:{1:D2}", 0, 0);
        }
        else {
            m_labelApTime.text = string.Format("{0}:{1:D2}", ap_time_min, ap_time_sec);
        }
    }

    /// <summary>
    /// Overwrites only the label. The next InitUpdate or InitPlayerStateDisp rewrites it from
    /// playerBasic.
    /// </summary>
    public void SetName(string name_)
    {
        m_strName.text = name_;
    }


    /// <summary>
    /// ヘッダー・フッター・戻るボタンの表示非表示などを行なう
    /// </summary>
    public void Init( bool _btn_return = false, bool _header = true, bool _footer = true, bool _fadedelay = true )
    {
        // Stores the requested visibility. It applies it through InitUpdate at once when
        // _fadedelay is false or the fade-in is already finished; otherwise it leaves it for
        // OnFinishedFadeIn. Later calls overwrite earlier ones, so only the last request before
        // the fade ends is applied. InitBg always runs at once.
        Debug.Log("MenuCommonDisp : Init(" + _btn_return + "," + _header + "," + _footer + ")" );
        // A null m_trHead means Awake has not run yet, because the object is inactive. Activating
        // it lets Unity run Awake and fill the cached references before they are used.
        if (m_trHead == null)
        {
            this.gameObject.SetActive(true);
        }

        // 保持しておいて１度しか反映しない
        init_btn_return = _btn_return;
        init_header = _header;
        init_footer = _footer;

        if (_fadedelay == false || finished_fadein == true)
        {
        InitUpdate();
        set_init_param = false;
        }
        else
        {
            // 遅延
            set_init_param = true;
        }

        InitBg();
    }

    /// <summary>
    /// Applies the stored flags. The header, footer and return button are each toggled only when
    /// their current state differs from the request, so repeated calls with the same flags play no
    /// tweens.
    /// </summary>
    void InitUpdate()
    {
        bool _btn_return = init_btn_return;
        bool _header = init_header;
        bool _footer = init_footer;

        Debug.Log("MenuCommonDisp : InitUpdate(" + _btn_return + "," + _header + "," + _footer + ")");
        if (m_trHead == null)
        {
            this.gameObject.SetActive(true);
        }

        // Showing clears onFinished first, so a SetDisable still queued from an earlier hide
        // cannot deactivate the object after it reappears. PlayForward, ResetToBeginning,
        // PlayForward then restarts the slide-in from its start.
        if (m_HeadObject.activeSelf == false && _header != false)
        {
            UITweener tw_head = m_HeadObject.GetSafeComponent<UITweener>();
            tw_head.onFinished.Clear();
            tw_head.PlayForward();
            tw_head.ResetToBeginning();
            tw_head.PlayForward();
            m_HeadObject.SetActive(true);
        }
        else if (m_HeadObject.activeSelf == true && _header == false)
        {
            UITweener tw_head = m_HeadObject.GetSafeComponent<UITweener>();
            tw_head.PlayReverse();
            tw_head.ResetToBeginning();
            tw_head.PlayReverse();
            EventDelegate ed_head = new EventDelegate();
            ed_head.Set(m_HeadObject.GetSafeComponent<ActiveCtrl>(), "SetDisable");
            tw_head.onFinished.Add(ed_head);
        }

        if (m_FootObject.activeSelf == false && _footer != false)
        {
            UITweener tw_foot = m_FootObject.GetSafeComponent<UITweener>();
            tw_foot.onFinished.Clear();
            tw_foot.PlayForward();
            tw_foot.ResetToBeginning();
            tw_foot.PlayForward();
            m_FootObject.SetActive(true);
        }
        else if (m_FootObject.activeSelf == true && _footer == false)
        {
            UITweener tw_foot = m_FootObject.GetSafeComponent<UITweener>();
            tw_foot.PlayReverse();
            tw_foot.ResetToBeginning();
            tw_foot.PlayReverse();
            EventDelegate ed_head = new EventDelegate();
            ed_head.Set(m_FootObject.GetSafeComponent<ActiveCtrl>(), "SetDisable");
            tw_foot.onFinished.Add(ed_head);
        }

        // 戻るボタン
        if (m_bReturnEnable == false && _btn_return != false)
        {
            m_bReturnEnable = true;
            UITweener tw_ret = m_BtnReturnBase.GetSafeComponent<UITweener>();
            tw_ret.onFinished.Clear();
            tw_ret.PlayForward();
            tw_ret.ResetToBeginning();
            tw_ret.PlayForward();
            m_BtnReturnBase.SetActive(true);
        }
        else if (m_bReturnEnable == true && _btn_return == false)
        {
            m_bReturnEnable = false;
            UITweener tw_ret = m_BtnReturnBase.GetSafeComponent<UITweener>();
            tw_ret.onFinished.Clear();
            tw_ret.PlayReverse();
            tw_ret.ResetToBeginning();
            tw_ret.PlayReverse();
            EventDelegate ed_ret = new EventDelegate();
            ed_ret.Set(m_BtnReturnBase.GetSafeComponent<ActiveCtrl>(), "SetDisable");
            tw_ret.onFinished.Add(ed_ret);
        }
        // ヘッダー設定
        if (_header == true)
        {
            m_strLv.text = Singleton<UserStatus>.GetInstance().playerState.level.ToString();
            float fRatio;
            // When expMax is 0, the level gauge is drawn empty and the "max" label is shown.
            // Otherwise the gauge shows exp/expMax and the label is hidden.
            if (Singleton<UserStatus>.GetInstance().playerState.expMax == 0)
            {
                fRatio = 0.0f;
                m_expMax.gameObject.SetActive(true);
            }
            else
            {
                fRatio = (float)Singleton<UserStatus>.GetInstance().playerState.exp / (float)Singleton<UserStatus>.GetInstance().playerState.expMax;
                m_expMax.gameObject.SetActive(false);
            }            
            // ダイヤの現在値
            m_strStone.text = Singleton<UserStatus>.GetInstance().playerState.jewel.ToString();
            
            Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageLp, new Vector2(120.0f, 12.0f), fRatio, false);

            // An empty player name falls back to "ID:" followed by the numeric id.
            if (Singleton<UserStatus>.GetInstance().playerBasic.name == string.Empty)
            {
                m_strName.text = "ID:" + Singleton<UserStatus>.GetInstance().playerBasic.id.ToString();
            }
            else
            {
                m_strName.text = Singleton<UserStatus>.GetInstance().playerBasic.name;
            }
            // tensionUsed is the cost of one unit. The label shows how many whole units fit and
            // the gauge shows the remainder. For example, tension 250 with tensionUsed 100 shows
            // "2" and a half-full gauge (50 × 1/100 = 0.5). A cost of 0 shows "0" with an empty
            // gauge.
            int useNum = Singleton<UserStatus>.GetInstance().playerState.tensionUsed;
            // EP is clamped to 0..9999999 before display, so negative or huge values cannot widen
            // the label.
            m_strEp.text = Mathf.Clamp(Singleton<UserStatus>.GetInstance().playerState.emotional, 0, 9999999).ToString();
            if (useNum != 0)
            {
                m_strTp.text =
                    (Singleton<UserStatus>.GetInstance().playerState.tension / useNum).ToString();
            }
            else
            {
                m_strTp.text = "0";
            }
            if (useNum != 0) { fRatio = (float)(Singleton<UserStatus>.GetInstance().playerState.tension % useNum) * (1f / useNum); }
            else { fRatio = 0f; }
            if (useNum != 0)
            {
                Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageTp, new Vector2(120.0f, 12.0f), fRatio, false);
            }
            else
            {
                Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageTp, new Vector2(120.0f, 12.0f), 0f, false);
            }

            // The tension "max" label appears only when tension equals tensionLimit exactly.
            if (Singleton<UserStatus>.GetInstance().playerState.tension == Singleton<UserStatus>.GetInstance().playerState.tensionLimit)
            {
                m_tensionMax.gameObject.SetActive(true);
            }
            else {
                m_tensionMax.gameObject.SetActive(false);
            }

            // ap更新する
            SetAp();
            // Keeps the AP countdown live in Update while the header is shown. The else branch
            // stops it when the header is hidden.
            m_updateAp = true;
            m_strPresent.text = Singleton<UserStatus>.GetInstance().playerState.giftSendNum.ToString();


        }
        else {
            m_updateAp = false;
        }

    }

	/// <summary>
	/// 背景初期化
	/// </summary>
	void InitBg()
	{
		// Two asset names map to the yellow animated background and one to the blue one. Any other
		// name is loaded as a static texture into m_bgTex.
		switch (m_bgAssetName) {
		case "cast_bg_common_yellow":
		case "cmn_bg_musical01":
			CreateBgAnim(BG_ANIM_TYPE.YELLOW);
			break;
		case "cast_bg_commn_blue":
			CreateBgAnim(BG_ANIM_TYPE.BLUE);
			break;
		default:
			if (m_bgTex != null) {
				// Skips the reload when the texture already shown carries the requested name, so
				// calling Init on the same screen again does not reload it.
				if(m_bgTex.mainTexture && m_bgTex.mainTexture.name.CompareTo(m_bgAssetName) == 0){
					return;
				}
				// The loader is given m_bgTex by reference, the asset name and OnFinishedLoadBgTex
				// as the callback that runs once the texture is in place.
				m_bgCb = new TextureAssetCallBack( ref m_bgTex, m_bgAssetName, new TextureAssetCallBack.CallBack( OnFinishedLoadBgTex ) );
				m_bgTex.enabled = true;
			}
			break;
		}
	}

    /// <summary>
    /// 背景テクスチャのロードが完了した時呼ばれるコールバック
    /// </summary>
    /// <param name="tex_"></param>
	public void OnFinishedLoadBgTex(UITexture tex_)
	{
		// Replaces the shader of the loaded texture with the one found by this name.
		tex_.shader = Shader.Find( "Unlit/ChromaPack Opaque" );
	}
	

    /// <summary>
    /// 指定のアニメーション背景を生成する
    /// </summary>
    /// <param name="type_"></param>
	void CreateBgAnim(BG_ANIM_TYPE type_)
	{
		// Hides the static texture and shows the prefab in its place. If the existing animated
		// instance already has the current asset name it is kept; otherwise it is destroyed and a
		// new one is built. It does nothing when m_bgTex is null.
		if (m_bgTex == null) {
			return;
		}
		m_bgTex.transform.gameObject.SetActive(false);
		if (m_bgAnimObj != null) {
			if(m_bgAssetName == m_bgAnimObj.name){
				return;
			}
			Destroy(m_bgAnimObj.gameObject);
		}
		
		GameObject workObj = null;
		
		switch(type_)
		{
		case BG_ANIM_TYPE.YELLOW:
			workObj = ( GameObject )Instantiate(Resources.Load("DORVELIO/Common/Bg/BgIdle1") );
			break;
		case BG_ANIM_TYPE.BLUE:
			workObj = ( GameObject )Instantiate(Resources.Load("DORVELIO/Common/Bg/BgIdle2") );
			break;
		}
		
		// The prefab goes under the texture's parent with unit scale at the local origin, so it
		// takes the texture's place in the layout.
		Transform workTrans = m_bgTex.transform.parent;
		workObj.transform.parent = workTrans;
		workObj.transform.localScale = Vector3.one;
		workObj.transform.localPosition = Vector3.zero;
		// Naming the instance after the asset is what the reuse check above compares against.
		workObj.name = m_bgAssetName;
		workObj.SetActive(true);
		m_bgAnimObj = workObj.transform;
	}

    /// <summary>
    /// タイトル制御がある場合
    /// </summary>
    /// <param name="_enable"></param>
    /// <param name="_label"></param>
    public void InitTitle( bool _enable, string _label = "", bool _fadedelay = true )
    {
        // Same deferral rule as Init. The values are kept and applied either now or in
        // OnFinishedFadeIn, and later calls overwrite earlier ones.
        init_title_enable = _enable;
        init_title_label = _label;
        if (_fadedelay == false || finished_fadein == true)
        {
            InitTitleUpdate();
            set_init_title_param = false;
        }
        else
        {
            set_init_title_param = true;
        }
    }

    /// <summary>
    /// Opens the frame when enabled and closes it otherwise. The label text is replaced, and its
    /// tween replayed, only when the new label is not empty and differs from the current text; an
    /// empty label keeps the previous text.
    /// </summary>
    void InitTitleUpdate()
    {
        bool _enable = init_title_enable;
        string _label = init_title_label;
        
        if (_enable == true)
        {
            OpenTitleFrame();
            if (_label != null && _label != string.Empty)
            {
                GameObject work = m_TitleFrameBase.transform.FindChild("TitleFrame/TitleLabel").gameObject;
                UILabel workLabel = work.GetSafeComponent<UILabel>();
                if (workLabel.text != _label)
                {
                    workLabel.text = _label;
                    UITweener work_tw = work.GetSafeComponent<UITweener>();
                    work_tw.PlayForward();
                    work_tw.ResetToBeginning();
                    work_tw.PlayForward();
                }
            }
        }
        else {
            CloseTitleFrame();
        }
    }
	

    /// <summary>
    /// プレイヤー情報の再表示
    /// </summary>
    public void InitPlayerStateDisp()
    {	
        // Redraws the header values without changing header, footer or return-button visibility,
        // then refreshes the badges. Unlike InitUpdate, it writes playerBasic.name straight to the
        // label with no "ID:" fallback for an empty name.
        m_strLv.text = Singleton<UserStatus>.GetInstance().playerState.level.ToString();
        float fRatio;
        if (Singleton<UserStatus>.GetInstance().playerState.expMax == 0)
        {
            fRatio = 0.0f;
            m_expMax.gameObject.SetActive(true);
        }
        else
        {
            fRatio = (float)Singleton<UserStatus>.GetInstance().playerState.exp / (float)Singleton<UserStatus>.GetInstance().playerState.expMax;
            m_expMax.gameObject.SetActive(false);
        }
            
        // ダイヤの現在値
        m_strStone.text = Singleton<UserStatus>.GetInstance().playerState.jewel.ToString();
            
        Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageLp, new Vector2(120.0f, 12.0f), fRatio, false);

        m_strName.text = Singleton<UserStatus>.GetInstance().playerBasic.name;
        m_strEp.text = Mathf.Clamp(Singleton<UserStatus>.GetInstance().playerState.emotional, 0, 9999999).ToString();
        int useNum = Singleton<UserStatus>.GetInstance().playerState.tensionUsed;
        if (useNum != 0)
        {
            m_strTp.text =
                (Singleton<UserStatus>.GetInstance().playerState.tension / useNum).ToString();
        }
        else
        {
            m_strTp.text = "0";
        }
        if (useNum != 0) { fRatio = (float)(Singleton<UserStatus>.GetInstance().playerState.tension % useNum) * (1f / useNum); }
        else { fRatio = 0f; }
        if (useNum != 0)
        {
            Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageTp, new Vector2(120.0f, 12.0f), fRatio, false);
        }
        else
        {
            Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageTp, new Vector2(120.0f, 12.0f), 0f, false);
        }

        if (Singleton<UserStatus>.GetInstance().playerState.tension == Singleton<UserStatus>.GetInstance().playerState.tensionLimit)
        {
            m_tensionMax.gameObject.SetActive(true);
        }
        else {
            m_tensionMax.gameObject.SetActive(false);
        }

        // ap更新する
        SetAp();
        m_updateAp = true;
        m_strPresent.text = Singleton<UserStatus>.GetInstance().playerState.giftSendNum.ToString();

		FooterBadgeCheck();
    }


    /// <summary>
    /// ダイヤ表示の更新
    /// </summary>
    public void RenewDispStoneNum()
    {
        // Skips the update if the stone label was never found.
        if (m_strStone != null)
        {
            m_strStone.text = Singleton<UserStatus>.GetInstance().playerState.jewel.ToString();
        }
    }
    /// <summary>
    /// プレゼント数表示の更新
    /// </summary>
    /// <param name="dec_">(optional) プレゼント受け取りに伴い減らすBOX数</param>
    public void RenewPresentNum(int dec_ = 0)
    {
        // Shows giftSendNum minus dec_ without changing giftSendNum itself. For example, 5 with
        // dec_ 2 shows "3".
        int disp_num = Singleton<UserStatus>.GetInstance().playerState.giftSendNum;
        disp_num -= dec_;
        m_strPresent.text = disp_num.ToString();
    }

    /// <summary>
    /// EPの表示
    /// </summary>
    /// <param name="_flag"></param>
    public void SetHeaderEpDisp(bool _flag)
    {
        // While an Init is deferred, the flag is only stored. OnFinishedFadeIn then applies it,
        // after InitUpdate has shown the header.
        init_epdisp_flag = _flag;
        if (set_init_param == false)
        {
            SetHeaderEpDispUpdate();
        }
    }

    public void SetHeaderEpDispUpdate()
    {
        bool _flag = init_epdisp_flag;

        // The Show/Hide tween runs only while the header is active, but m_bHeaderEpEnable is
        // updated either way, so the tension layout can use it later.
        if (m_HeadObject.activeSelf == true)
        {
            if (_flag == true)
            {
                m_dispEpBase.Show();
            }
            else
            {
                m_dispEpBase.Hide();
            }
        }
        m_bHeaderEpEnable = _flag;
    }

    /// <summary>
    /// テンションの表示
    /// </summary>
    /// <param name="_flag"></param>
    public void SetHeaderTpDisp(bool _flag)
    {
        init_tpdisp_flag = _flag;
        if (set_init_param == false)
        {
            SetHeaderTpDispUpdate();
        }
    }

    /// <summary>
    /// With the header active, a shown tension block is placed at x 275 if EP is visible and 480
    /// otherwise. The group-0 tweens get that as their end x and all other groups as their start x,
    /// then DispTweenCtrl.Show plays.
    /// </summary>
    public void SetHeaderTpDispUpdate()
    {
        bool _flag = init_tpdisp_flag;

        if (m_HeadObject.activeSelf == true)
        {
            if (_flag == true)
            {
                float nPosX;
                if (m_bHeaderEpEnable == true)
                {
                    nPosX = 275f;
                }
                else
                {
                    nPosX = 480f;
                }

                TweenPosition[] tps = m_TpObject.GetComponents<TweenPosition>();
                foreach( TweenPosition tp in tps ) {
                    if (tp.tweenGroup == 0)
                    {
                        tp.to.x = nPosX;
                    }
                    else
                    {
                        tp.from.x = nPosX;
                    }
                }
                
                m_dispTensionBase.Show();
            }
            else
            {
                m_dispTensionBase.Hide();
            }
        }
    }
    


    /// <summary>
    /// 戻る表示
    /// </summary>
    public void OpenBtnReturn()
    {
        // Same show sequence as InitUpdate's return-button branch, guarded by m_bReturnEnable so a
        // second call does nothing.
        if (m_bReturnEnable == false)
        {
            m_bReturnEnable = true;
            UITweener tw_ret = m_BtnReturnBase.GetSafeComponent<UITweener>();
            tw_ret.onFinished.Clear();
            tw_ret.PlayForward();
            tw_ret.ResetToBeginning();
            tw_ret.PlayForward();
            m_BtnReturnBase.SetActive(true);
        }
    }
    /// <summary>
    /// 戻るを非表示
    /// </summary>
    public void CloseBtnReturn()
    {
        // Adds SetDisable as a one-shot handler, so it runs on the next finish only. onFinished is
        // not cleared here before the reverse tween starts.
        if (m_bReturnEnable == true)
        {
            m_bReturnEnable = false;
            UITweener tw_ret = m_BtnReturnBase.GetSafeComponent<UITweener>();
            tw_ret.PlayReverse();
            tw_ret.ResetToBeginning();
            tw_ret.PlayReverse();
            EventDelegate ed_ret = new EventDelegate();
            ed_ret.Set(m_BtnReturnBase.GetSafeComponent<ActiveCtrl>(), "SetDisable");
            EventDelegate.Add(tw_ret.onFinished, ed_ret, true);
        }
    }

    /// <summary>
    /// タイトルセット
    /// </summary>
    public void OpenTitleFrame()
    {
        // The tween starts from the current position. Its target x depends on m_bReturnEnable (0
        // with the return button, −110 without), so the return button must be set before the title
        // opens. OnFinishedFadeIn keeps that order by calling InitUpdate before InitTitleUpdate.
        m_TitleFrameBase.SetActive(true);
        TweenPosition tw = m_TitleFrameBase.GetSafeComponent<TweenPosition>();
        tw.onFinished.Clear();
        tw.SetStartToCurrentValue();
        if ( m_bReturnEnable == true ) 
        {
            tw.to = new Vector3( 0.0f, m_TitleFrameBase.transform.localPosition.y, 0.0f );
        }
        else {
            tw.to = new Vector3(-110.0f, m_TitleFrameBase.transform.localPosition.y, 0.0f);
        }
        tw.ResetToBeginning();
        tw.PlayForward();
    }
    /// <summary>
    /// タイトル非表示
    /// </summary>
    public void CloseTitleFrame()
    {
        // Only acts if the frame is active. It slides the frame to x −340 and then deactivates it
        // once through a one-shot ActiveCtrl.SetDisable.
        if (m_TitleFrameBase.activeSelf == true)
        {
            TweenPosition tw = m_TitleFrameBase.GetSafeComponent<TweenPosition>();
            tw.SetStartToCurrentValue();
            tw.to = new Vector3(-340f, m_TitleFrameBase.transform.localPosition.y, 0.0f);
            tw.ResetToBeginning();
            tw.PlayForward();
            EventDelegate ed_ret = new EventDelegate();
            ed_ret.Set(m_TitleFrameBase.GetSafeComponent<ActiveCtrl>(), "SetDisable");
            EventDelegate.Add(tw.onFinished, ed_ret, true);
        }
    }
	
    /// <summary>
    /* システム側から読み込んだアセットが生成されているかどうかのチェック機構
    /* 現在は背景だけでやっている・・・
     */
    public bool GetIsReceivedAssets()
    {
        // Reports ready once the background texture has been assigned. m_bgTex must be set, which
        // Awake does.
        if (m_bgTex.mainTexture == null)
        {
            return false;
        }
        return true;
    }
	/// <summary>
	/// Each frame, AP is recomputed while m_updateAp is set. On Escape, with no request running and
	/// no system dialog open, the return button takes priority over the home button.
	/// </summary>
	void Update()
    {
        if (m_updateAp)
        {
            SetAp();
        }
        if (Input.GetKeyDown(KeyCode.Escape) && m_guiCamera != null)
        {
            if ((!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) && (!SystemDialogController.GetInstance().IsActiveDialog()))
            {
                // Escape acts like a tap only if a UI raycast at the button's screen position hits
                // the button's own collider. Anything drawn over the button therefore blocks the
                // key just as it would block a touch.
                if (m_BtnReturnObject != null && m_BtnReturnObject.activeInHierarchy && m_bReturnEnable)
                {
                    // 戻るボタンが生きてる時は戻るボタンが呼ばれるのでそちらを優先
                    Vector3 sub_pos = m_guiCamera.WorldToScreenPoint(m_BtnReturnObject.transform.position);
                    if (UICamera.Raycast(sub_pos) && UICamera.lastHit.collider == m_BtnReturnObject.collider)
                    {
                        // Sends OnClick, so the button's own onClick handlers, including those
                        // added by SetReturnDelegate, run.
                        m_BtnReturnObject.SendMessage( "OnClick" );
                    }
                }
                else if (m_BtnHomeObject != null && m_BtnHomeObject.activeInHierarchy)
                {
                    Vector3 sub_pos = m_guiCamera.WorldToScreenPoint(m_BtnHomeObject.transform.position);
                    if (UICamera.Raycast(sub_pos) && UICamera.lastHit.collider == m_BtnHomeObject.collider)
                    {
                        // On the home screen Escape asks to quit; OK calls Application.Quit and
                        // Cancel does nothing. On any other level it goes home with the sound
                        // effect.
                        if (m_nowLevel == LEVEL_ID.MENU)
                        {
                            SystemDialogController.GetInstance().Open("確認", "アプリケーションを終了します。");
                            SystemDialogController.GetInstance().SetBtn("キャンセル", null, "OK", delegate
                            {
                                Application.Quit();
                            });
                        }
                        else
                        {
                            SetChangeHome(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 戻るボタンに登録する
    /// </summary>
    /// <param name="_target"></param>
    /// <param name="_func"></param>
    public void SetReturnDelegate( MonoBehaviour _target, string _func )
    {
        // Adds a handler to the return button without removing earlier ones, so each call adds one
        // more handler. The delegate is bound by target and method name, so _func must name a
        // method on _target.
        EventDelegate ed_work = new EventDelegate();
        ed_work.Set(_target, _func);

        if (m_BtnReturnObject == null)
        {
            m_BtnReturnObject = this.transform.FindChild("LeftAnchor/BtnReturnBase/ButtonReturn").gameObject;
        }
        EventDelegate.Add(m_BtnReturnObject.GetComponent<UIButtonCustom>().onClick, ed_work);

        // 押下演出
        if (m_pressDownTp != null)
        {
            // Registers the press animation alongside the caller's handler. It is added only when
            // a group-1 tween was found, since OnPressReturn uses it without a null check.
            EventDelegate.Add(m_BtnReturnObject.GetComponent<UIButtonCustom>().onClick, OnPressReturn);
        }
    }

    public void OnPressReturn()
    {
        m_pressDownTp.ResetToBeginning();
        m_pressDownTp.PlayForward();
    }

    /// <summary>
    /// 機能ボタンの選択状態を切り替える
    /// </summary>
    /// <param name="id_"></param>
    public void SetActiveFuncButton(MenuFunctionBtnCtrl.SCENE_ID id_)
    {
		// Changes the selected footer button. No scene change happens here.
		m_menuFuncBtnCtrl.Change(id_);
    }
    /// <summary>
    /// シーン切替時に実行する処理を登録する。
    /// </summary>
    /// <param name="levelName_"></param>
    /// <param name="cb_"></param>
    public void SetChangeWork(LEVEL_ID levelName_, EventDelegate.Callback cb_)
    {
        // Rebuilds the callback from its target and method name, so cb_ must be an instance method
        // of a MonoBehaviour. While an entry exists, the matching SetChange* method runs it
        // instead of fading out. Hashtable.Add throws if the same level is registered twice, and
        // nothing in this class removes entries.
        EventDelegate ed_work = new EventDelegate();
        ed_work.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
        if (m_changeWorkTable == null)
        {
            m_changeWorkTable = new Hashtable();
        }
        m_changeWorkTable.Add(levelName_, ed_work);
    }

    /// <summary>
    /// ユーザープロフィールを開く
    /// </summary>
    /// <param name="fdata_"></param>
    public void OpenProfileFriend(PlayerData.Friend fdata_)
    {
        m_profileCtrl.Setting(fdata_);
    }

    /// <summary>
    /// Pattern shared by every SetChange* below: do nothing while function buttons are disabled,
    /// play the common sound unless muted, then run the callback registered for that level, or else
    /// fade out and load its scene.
    /// </summary>
    public void SetChangeGacha(bool isMuteSE = false)
    {
        if (m_isFuncBtnActive == false)
        {
            return;
        }

        if (!isMuteSE)
        {
            AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
        }

        if (m_changeWorkTable.ContainsKey(LEVEL_ID.GACHA) == false)
        {
            ExecFadeOut(LEVEL_ID.GACHA);
        }
        else
        {
            EventDelegate ed_work = (EventDelegate)m_changeWorkTable[LEVEL_ID.GACHA];
            ed_work.Execute();
        }
    }
    public void ChangeLevelGacha()
    {
        // Loads the scene for GACHA, once OnFinishedFadeOut reaches it.
        Application.LoadLevel("OldGachaMain");
    }
    public void ChangeLevelSample()
    {
        Application.LoadLevel("Sample");
    }

    public void SetChangeMusicSel(bool isMuteSE = false)
    {
        if (m_isFuncBtnActive == false)
        {
            return;
        }

        if (!isMuteSE)
        {
            AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
        }

        if (m_changeWorkTable.ContainsKey(LEVEL_ID.SELRHTHM) == false)
        {
            ExecFadeOut(LEVEL_ID.SELRHTHM);
        }
        else
        {
            EventDelegate ed_work = (EventDelegate)m_changeWorkTable[LEVEL_ID.SELRHTHM];
            ed_work.Execute();
        }
    }
    public void ChangeLevelMusicSel()
    {
        // Holding 2 or 3 while this runs sets the rhythm tutorial type before the selection scene
        // loads. If both are held, 3 wins because it is checked last.
        if (Input.GetKey(KeyCode.Alpha2))
        {
            Singleton<Rhythm.RhythmRamData>.GetInstance().tutorialType = 2;
        }

        if (Input.GetKey(KeyCode.Alpha3))
        {
            Singleton<Rhythm.RhythmRamData>.GetInstance().tutorialType = 3;
        }

        Application.LoadLevel("SelRhythm");
    }
    public void SetChangeMusicPlay(bool isMuteSE = false)
    {
        if (m_isFuncBtnActive == false)
        {
            return;
        }

        if (!isMuteSE)
        {
            AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
        }

        // Same gate/sound/callback-or-fade pattern, for the rhythm play level.
        if (m_changeWorkTable.ContainsKey(LEVEL_ID.RHTHM) == false)
        {
            ExecFadeOut(LEVEL_ID.RHTHM);
        }
        else
        {
            EventDelegate ed_work = (EventDelegate)m_changeWorkTable[LEVEL_ID.RHTHM];
            ed_work.Execute();
        }
    }
    public void ChangeLevelMusicPlay()
    {
        Application.LoadLevel("Rhythm");
    }

    public void SetChangeStorySel(bool isMuteSE = false)
    {
        if (m_isFuncBtnActive == false)
        {
            return;
        }

        if (!isMuteSE)
        {
            AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
        }

        // Same pattern, for the story screen.
        if (m_changeWorkTable.ContainsKey(LEVEL_ID.STORY_MAIN) == false)
        {
            ExecFadeOut(LEVEL_ID.STORY_MAIN);
        }
        else
        {
            EventDelegate ed_work = (EventDelegate)m_changeWorkTable[LEVEL_ID.STORY_MAIN];
            ed_work.Execute();
        }
    }
    public void ChangeLevelStoryMain()
    {
        Application.LoadLevel("StoryMain");
    }

    public void SetChangeDeckMenu(bool isMuteSE = false)
    {
        if (m_isFuncBtnActive == false)
        {
            return;
        }

        if (!isMuteSE)
        {
            AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
        }

        // Same pattern, for the deck screen, which loads the "CardMain" scene.
        if (m_changeWorkTable.ContainsKey(LEVEL_ID.DECK_MENU) == false)
        {
            ExecFadeOut(LEVEL_ID.DECK_MENU);
        }
        else
        {
            EventDelegate ed_work = (EventDelegate)m_changeWorkTable[LEVEL_ID.DECK_MENU];
            ed_work.Execute();
        }
    }
    public void ChangeLevelDeckMenu()
    {
        Application.LoadLevel("CardMain");
    }

    public void SetChangeFriend(bool isMuteSE = false)
    {
        if (m_isFuncBtnActive == false)
        {
            return;
        }

        if (!isMuteSE)
        {
            AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
        }

        // Same pattern. Note that FRIEND loads the same "EtcMenu" scene as OPTION_MENU and
        // ETC_MENU.
        if (m_changeWorkTable.ContainsKey(LEVEL_ID.FRIEND) == false)
        {
            ExecFadeOut(LEVEL_ID.FRIEND);
        }
        else
        {
            EventDelegate ed_work = (EventDelegate)m_changeWorkTable[LEVEL_ID.FRIEND];
            ed_work.Execute();
        }
    }
    public void ChangeLevelFriend()
    {
        Application.LoadLevel("EtcMenu");
    }

    public void SetChangeOptionMenu(bool isMuteSE = false)
    {
        if (m_isFuncBtnActive == false)
        {
            return;
        }

        if (!isMuteSE)
        {
            AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
        }

        // Same pattern for OPTION_MENU.
        if (m_changeWorkTable.ContainsKey(LEVEL_ID.OPTION_MENU) == false)
        {
            ExecFadeOut(LEVEL_ID.OPTION_MENU);
        }
        else
        {
            EventDelegate ed_work = (EventDelegate)m_changeWorkTable[LEVEL_ID.OPTION_MENU];
            ed_work.Execute();
        }
    }
    public void ChangeLevelOptionMenu()
    {
        Application.LoadLevel("EtcMenu");
    }

    /// <summary>
    /// イベント報酬管理
    /// </summary>
    public void SetChangeEventReward(bool isMuteSE = false)
    {
        if (m_isFuncBtnActive == false)
        {
            return;
        }

        if (!isMuteSE)
        {
            AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
        }

        // Same pattern for the event reward level.
        if (m_changeWorkTable.ContainsKey(LEVEL_ID.EVENT_REWARD) == false)
        {
            ExecFadeOut(LEVEL_ID.EVENT_REWARD);
        }
        else
        {
            EventDelegate ed_work = (EventDelegate)m_changeWorkTable[LEVEL_ID.EVENT_REWARD];
            ed_work.Execute();
        }
    }
    public void ChangeLevelEventReward()
    {
        Application.LoadLevel("EventReward");
    }

    /// <summary>
    /// Reached only through FadeToLoadLevel, since no SetChange* method targets EVENT_STORY_VIEW.
    /// </summary>
    public void ChangeLevelEventStoryView()
    {
        Application.LoadLevel("EventStoryView");
    }
    /// <summary>
    /// ホーム画面に戻る
    /// </summary>
    public void SetChangeHome(bool isMuteSE = false)
    {
        if (m_isFuncBtnActive == false)
        {
            return;
        }

        if (!isMuteSE)
        {
            AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
        }

        // Same pattern for MENU. Update's Escape handling also calls this with the sound on.
        if (m_changeWorkTable.ContainsKey(LEVEL_ID.MENU) == false)
        {
            ExecFadeOut(LEVEL_ID.MENU);
        }
        else
        {
            EventDelegate ed_work = (EventDelegate)m_changeWorkTable[LEVEL_ID.MENU];
            ed_work.Execute();
        }
    }
    public void ChangeLevelHome()
    {
        Application.LoadLevel("Menu");
    }

	public void SetChangeHomeFriend(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive == false)
		{
			return;
		}
		
		if (!isMuteSE)
		{
			AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
		}
		
		// Same pattern for MENU_FRIEND, which loads "FriendTheatre".
		if (m_changeWorkTable.ContainsKey(LEVEL_ID.MENU_FRIEND) == false)
		{
			ExecFadeOut(LEVEL_ID.MENU_FRIEND);
		}
		else
		{
			EventDelegate ed_work = (EventDelegate)m_changeWorkTable[LEVEL_ID.MENU_FRIEND];
			ed_work.Execute();
		}
	}
	public void ChangeLevelHomeFriend()
	{
		Application.LoadLevel("FriendTheatre");
	}

	public void SetChangeBackstage(bool isMuteSE = false)
    {
        if (m_isFuncBtnActive == false)
        {
            return;
        }

        if (!isMuteSE)
        {
            AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
        }

		// Same pattern for BACKSTAGE.
		if (m_changeWorkTable.ContainsKey(LEVEL_ID.BACKSTAGE) == false)
		{
			ExecFadeOut(LEVEL_ID.BACKSTAGE);
		}
		else
		{
			EventDelegate ed_work = (EventDelegate)m_changeWorkTable[LEVEL_ID.BACKSTAGE];
			ed_work.Execute();
		}
    }
    public void ChangeLevelBackstage()
    {
        // Backstage is not its own scene: the start mode is set first, then the home scene loads.
        MenuController.SetStartTheaterMode(MenuController.START_THEATER_MODE.BACKSTAGE, 0ul);
        Application.LoadLevel("Menu");
    }

    public void SetChangeEtcMenu(bool isMuteSE = false)
    {
        if (m_isFuncBtnActive == false)
        {
            return;
        }

        if (!isMuteSE)
        {
            AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
        }

        // Unlike the other SetChange* methods, this does not fade out or load a scene. It shows
        // the menu dialog, selects the MENU footer button and runs the ETC_MENU callback only if
        // one is registered.
        m_menuDialog.gameObject.SetActive(true);
        m_menuFuncBtnCtrl.Change(MenuFunctionBtnCtrl.SCENE_ID.MENU);
        if (m_changeWorkTable.ContainsKey(LEVEL_ID.ETC_MENU))
        {
            EventDelegate ed_work = (EventDelegate)m_changeWorkTable[LEVEL_ID.ETC_MENU];
            ed_work.Execute();
        }
    }
    public void ChangeLevelEtcMenu()
    {
        Application.LoadLevel("EtcMenu");
    }
    public void OnFinishedMenu()
    {
        // Runs when the menu dialog closes: the footer button is reset through PreviewSet, then
        // any registered ETC_MENU callback runs.
        m_menuFuncBtnCtrl.PreviewSet();
        if (m_changeWorkTable.ContainsKey(LEVEL_ID.ETC_MENU))
        {
            EventDelegate ed_work = (EventDelegate)m_changeWorkTable[LEVEL_ID.ETC_MENU];
            ed_work.Execute();
        }
    }

    public void ChangeLevelAlbum()
    {
        Application.LoadLevel("Album");
    }
    public void ChangeLevelTrophy()
    {
        Application.LoadLevel("Trophy");
    }
    public void ChangeLevelGoodsShop()
    {
        Application.LoadLevel("GoodsShop");
    }
    public void ChangeLevelCharaProfile()
    {
        Application.LoadLevel("CharaProfile");
    }
    public void ChangeLevelItemSelect()
    {
        Application.LoadLevel("ItemSelect");
    }
    public void ChangeLevelRewardQuest()
    {
        Application.LoadLevel("RewardQuest");
    }
    public void ChangeLevelEventTopScore()
    {
        // トップモードに必ずスコアを入れておく
        EventAllTopController.topMode = EventAllTopController.EVENT_TOP_MODE.SCORE;
        Application.LoadLevel("EventAllTop");
    }

    public void ChangeLevelEventTopDrama()
    {
        // Sets the event top mode before loading the shared event top scene. The score and SNS
        // variants do the same with their own mode.
        EventAllTopController.topMode = EventAllTopController.EVENT_TOP_MODE.DRAMA;
        Application.LoadLevel("EventAllTop");
    }

    public void ChangeLevelEventTopSns()
    {
        EventAllTopController.topMode = EventAllTopController.EVENT_TOP_MODE.SNS;
        Application.LoadLevel("EventAllTop");
    }

    public void ChangeLevelPresentBox()
    {
        Application.LoadLevel("PresentBox");
    }

    public void ChangeLevelEventRankScore()
    {
        // Sets the ranking mode before loading. The favorite, vote and drama variants differ only
        // in the mode they set.
        EventAllRankingController.SetRankMode(EventAllRankingController.RANK_MODE.SCORE_PT);
        Application.LoadLevel("EventAllRanking");
    }
    public void ChangeLevelEventRankScoreFavorite()
    {
        EventAllRankingController.SetRankMode(EventAllRankingController.RANK_MODE.FAVORITE_PT);
        Application.LoadLevel("EventAllRanking");
    }
    public void ChangeLevelEventRankScoreVote()
    {
        EventAllRankingController.SetRankMode(EventAllRankingController.RANK_MODE.VOTE_PT);
        Application.LoadLevel("EventAllRanking");
    }
    public void ChangeLevelEventRankDrama()
    {
        EventAllRankingController.SetRankMode(EventAllRankingController.RANK_MODE.DRAMA_PT);
        Application.LoadLevel("EventAllRanking");
    }
    public void ChangeLevelEventRankSns()
    {
        // Loads the event top scene without setting a top mode.
        Application.LoadLevel("EventAllTop");
    }

    public void ChangeLevelBingoCardMain()
    {
        Application.LoadLevel("BingoCardMain");
    }

    public void ChangeLevelCastTree()
    {
        Application.LoadLevel("CastTree");
    }

    public void ChangeLevelShopAllTop()
    {
        Application.LoadLevel("ShopAllTop");
    }

    public void ChangeLevelItemShop()
    {
        Application.LoadLevel("ItemShop");
    }

    public void ChangeLevelTitleLoad()
    {
        // Sets the title scene to skip its main part before it loads.
        TitleController.SetSkipTitleMain();
        Application.LoadLevel("Title");
    }

    /// <summary>
    /// Applies whatever Init, SetHeaderEp/TpDisp and InitTitle stored while the fade-in ran. EP is
    /// applied before tension because the tension position depends on it, and InitUpdate before
    /// InitTitleUpdate because the title position depends on the return button. After this,
    /// finished_fadein stays true, so later calls apply at once.
    /// </summary>
    public void OnFinishedFadeIn()
    {
        // 遅延処理
        if (set_init_param == true)
        {
            InitUpdate();
            SetHeaderEpDispUpdate();
            SetHeaderTpDispUpdate();
        }
        if (set_init_title_param)
        {
            InitTitleUpdate();
        }
        finished_fadein = true;
        set_init_param = false;
        set_init_title_param = false;
    }

    public void SetFuncBtnActive(bool flag_)
    {
        // While false, every SetChange* method and ExecFadeOut return without doing anything,
        // which blocks all scene changes started from this frame.
        m_isFuncBtnActive = flag_;
    }

    /// <summary>
    /// フェードアウト処理
    /// </summary>
    /// <param name="next_"></param>
    void ExecFadeOut(LEVEL_ID next_)
    {
        // Remembers the destination for OnFinishedFadeOut. With a fade filter, it starts the
        // filter's fade with OnFinishedFadeOut as the completion callback; without one, it
        // switches at once.
        if (m_isFuncBtnActive == false)
        {
            return;
        }

        m_nextLevel = next_;
        if (m_fadeFilter == null)
        {
            OnFinishedFadeOut();
        }
        else
        {
            m_fadeFilter.Begin(0f, 1f, 0.2f, OnFinishedFadeOut );
        }
    }
    /// <summary>
    /// 指定のレベルに遷移する
    /// </summary>
    /// <param name="id_"></param>
    public void FadeToLoadLevel(LEVEL_ID id_)
    {
        // Goes straight to the fade, with no sound and no lookup of registered callbacks, unlike
        // the SetChange* methods.
        ExecFadeOut(id_);
    }
    /// <summary>
    /// １つ前のレベルに戻る
    /// </summary>
    public void FadeToLoadPrevLevel()
    {
        // Uses the static previous level, so this works across scene loads.
        ExecFadeOut(m_prevLevel);
    }

    /// <summary>
    /// Clears and saves the badge for the screen being entered. Only these five levels have a
    /// badge; all others are left alone.
    /// </summary>
    void BadgeOff(LEVEL_ID id_)
    {
        switch(id_)
		{
            case LEVEL_ID.SELRHTHM:
                Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.MUSICAL, false);
            break;
            case LEVEL_ID.STORY_MAIN:
                Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.STORY, false);
            break;
            case LEVEL_ID.FRIEND:
                Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.FRIEND, false);
            break;
            case LEVEL_ID.BACKSTAGE:
                Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.BACKSTAGE, false);
            break;
            case LEVEL_ID.CAST_TREE:
                Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.COLLECTION_TREE, false);
            break;
		}
    }

    /// <summary>
    /// フェードアウト終了時のコールバック
    /// </summary>
    public void OnFinishedFadeOut()
    {
        // Entering the rhythm level again from itself leaves m_prevLevel unchanged. For example,
        // MENU → SELRHTHM → RHTHM → RHTHM keeps m_prevLevel at SELRHTHM, so going back returns to
        // song selection.
        if ( m_nowLevel != LEVEL_ID.RHTHM )
        {   // リズムからリトライのときは前のシーンには戻らないのにここを通る
            m_prevLevel = m_nowLevel;
        }
        m_nowLevel = m_nextLevel;
        // The badge is cleared before the scene loads, so the next screen's FooterBadgeCheck
        // already sees it off.
        BadgeOff(m_nextLevel);
        // Every LEVEL_ID value currently has a case. A new value needs one here too, otherwise the
        // fade ends with m_nowLevel changed but no scene loaded.
        switch(m_nextLevel)
        {
            case LEVEL_ID.SAMPLE:
                ChangeLevelSample();
            break;
            case LEVEL_ID.SELRHTHM:
                ChangeLevelMusicSel();
            break;
            case LEVEL_ID.RHTHM:
                ChangeLevelMusicPlay();
            break;
            case LEVEL_ID.STORY_MAIN:
                ChangeLevelStoryMain();
            break;
            case LEVEL_ID.DECK_MENU:
                ChangeLevelDeckMenu();
            break;
            case LEVEL_ID.FRIEND:
                ChangeLevelFriend();
            break;
            case LEVEL_ID.MENU:
                ChangeLevelHome();
            break;
            case LEVEL_ID.ETC_MENU:
                ChangeLevelEtcMenu();
            break;
            case LEVEL_ID.ALBUM:
                ChangeLevelAlbum();
            break;
            case LEVEL_ID.TROPHY:
                ChangeLevelTrophy();
            break;
            case LEVEL_ID.GACHA:
                ChangeLevelGacha();
                break;
            case LEVEL_ID.GOODS_SHOP:
                ChangeLevelGoodsShop();
                break;
            case LEVEL_ID.CHARA_PROFILE:
                ChangeLevelCharaProfile();
                break;
            case LEVEL_ID.BACKSTAGE:
                ChangeLevelBackstage();
                break;
            case LEVEL_ID.ITEM_SELECT:
                ChangeLevelItemSelect();
                break;
            case LEVEL_ID.REWARD_QUEST:
                ChangeLevelRewardQuest();
                break;
            case LEVEL_ID.OPTION_MENU:
                ChangeLevelOptionMenu();
                break;
            case LEVEL_ID.EVENT_TOP_SCORE:
                ChangeLevelEventTopScore();
                break;
            case LEVEL_ID.EVENT_TOP_DRAMA:
                ChangeLevelEventTopDrama();
                break;
            case LEVEL_ID.EVENT_TOP_SNS:
                ChangeLevelEventTopSns();
                break;
            case LEVEL_ID.PRESENT_BOX:
                ChangeLevelPresentBox();
                break;
            case LEVEL_ID.EVENT_RANK_SCORE:
                ChangeLevelEventRankScore();
                break;
            case LEVEL_ID.EVENT_RANK_SCORE_FAVORITE:
                ChangeLevelEventRankScoreFavorite();
                break;
            case LEVEL_ID.EVENT_RANK_DRAMA:
                ChangeLevelEventRankDrama();
                break;
            case LEVEL_ID.EVENT_RANK_SNS:
                ChangeLevelEventRankSns();
                break;
            case LEVEL_ID.EVENT_REWARD:
                ChangeLevelEventReward();
                break;
            case LEVEL_ID.EVENT_STORY_VIEW:
                ChangeLevelEventStoryView();
                break;
			case LEVEL_ID.MENU_FRIEND:
				ChangeLevelHomeFriend();
				break;
            case LEVEL_ID.BINGO_CARD_MAIN:
                ChangeLevelBingoCardMain();
                break;
            case LEVEL_ID.CAST_TREE:
                ChangeLevelCastTree();
                break;
            case LEVEL_ID.EVENT_RANK_SCORE_VOTE:
                ChangeLevelEventRankScoreVote();
                break;
			case LEVEL_ID.TITLE_LOAD:
				ChangeLevelTitleLoad();
				break;
            case LEVEL_ID.SHOP_ALL_TOP:
                ChangeLevelShopAllTop();
                break;
            case LEVEL_ID.ITEM_SHOP:
                ChangeLevelItemShop();
                break;
        }
    }
}
