/*
 * Hosts the gacha screens (top, lineup, detail list, draw animation and result) as child panels.
 * GachaMainController holds the current mode and calls back through the interface handed to it in
 * Start. onRequestAdvanced raises GuardMask. onRequestFinished initialises the target panel, fades
 * out the active one, updates the header and footer through MenuCommonDisp, fades in the new panel
 * and drops the mask. OnPressGachaSelect validates a draw and opens a dialog whose button
 * callbacks start the draw or move to other menus.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaMain : MenuBase, GachaMainInterface, GachaMainControllerInterface
{
	public UITweener[] ActiveTweeners;
	public GameObject GuardMask;
	public GameObject GachaMainTopBase;
	public GameObject GachaLinenapBase;
	public GameObject GachaDetailListBase;
	public GameObject GachaAnimeBase;
	public GameObject GachaResultBase;
  public GachaMainController m_Controller;

  private TweenAlpha                m_AlphaAnim;
  private MenuCommonDisp            m_menuDisp;
  private SimpleDialogCtrl          m_dialogCtrl;
  private CardDetailDisp            m_cardDetailDisp;
  private GachaMainTopBase          m_gachaMainTop;
  private GachaLinenapBase          m_gachaLinenap;
  private GachaDetailListBase       m_gachaDetailList;
  private GachaAnimeBase            m_gachaAnime;
  private GachaResultBase           m_gachaResult;

  /// <summary>
  /// Static, so the value is shared by every GachaMain and kept while this object is disabled; the
  /// property wraps it.
  /// </summary>
  private static int    m_playGachaId   = 0;
  public  int   playGachaId
  {
    get { return m_playGachaId; }
    set
    {
      m_playGachaId = value;
    }
  }

	private GachaData	mGachaData;
	public GachaData	SelectGachaData
	{
		get { return mGachaData; }
	}

	/// <summary>
	/// Holds 1 until OnPressGachaSelect passes its check.
	/// </summary>
	private int kGachaDrawCount = 1;
  public	int	SelectGachaDrawCount
	{
		get { return kGachaDrawCount; }
	}
	private GachaMain.Callback	mCallback;

  /// <summary>
  /// Setting m_isDecide makes PressChangeSubMode ignore presses during the fade-out;
  /// EventSetActiveFalse clears it again.
  /// </summary>
  public	void	SetEnd()
  {
    this.m_isDecide = true;
    this.SetEndAnim();
  }

  /// <summary>
  /// A null target means this object. The target is activated before its alpha fades from 0 to 1
  /// over 0.2 s.
  /// </summary>
  private void  SetBeginAnim(GameObject toGameObj = null)
  {
    if(toGameObj == null)
    {
      toGameObj = this.gameObject;
    }
    toGameObj.SetActive(true);
    SetTweenAlpha(toGameObj,ref m_AlphaAnim,0.0f,1.0f,0.2f,UITweener.Method.EaseIn);
  }
  /// <summary>
  /// Fades alpha from 1 to 0 over 0.2 s; both fades share m_AlphaAnim. The listener is added as
  /// one-shot, so it fires once. The default listener hides this whole object rather than
  /// fromGameObj.
  /// </summary>
  private void    SetEndAnim(GameObject fromGameObj = null, EventDelegate.Callback _callback = null)
  {
    if(fromGameObj == null)
    {
      fromGameObj = this.gameObject;
    }
    SetTweenAlpha(fromGameObj,ref m_AlphaAnim,1.0f,0.0f,0.2f,UITweener.Method.EaseIn);
    if(_callback == null)
    {
      EventDelegate del = new EventDelegate();
      del.Set(this, "EventSetActiveFalse");
      EventDelegate.Add(m_AlphaAnim.onFinished, del, true);
    }
    else
    {
      EventDelegate.Add(m_AlphaAnim.onFinished, _callback, true);
    }
  }

  public  void  EventSetActiveFalse()
  {
    m_isDecide = false;
    gameObject.SetActive(false);
  }

  /// <summary>
  /// Running Start here links the controller and the panels before the first OnEnable. Unity still
  /// calls Start later, which repeats the setup and passes the panels any m_dialogCtrl set in
  /// between.
  /// </summary>
  private void Awake()
  {
    m_isDecide = false;
    this.Start();
  }

  /// <summary>
  /// Turns on the concurrent-sound limit while the gacha is visible; OnDisable restores the
  /// default.
  /// </summary>
  void OnEnable()
  {
    SetBeginAnim();

    var instance = AdxSoundManager.GetInstance(true);
    instance.limitConcurrentEnable = true;
  }
  void OnDisable()
  {
    // 實体がない場合はinstanceのnewを防止
    if (AdxSoundManager.GetInstance(false) != null)
    {
      var instance = AdxSoundManager.GetInstance(true);
      instance.limitConcurrentEnable = AdxSoundManager.limitConcurrentEnableDefault;
    }
  }

  public  void  SetMenuDisp(MenuCommonDisp _menuDisp)
  {
    m_menuDisp  = _menuDisp;
  }
  public  void  SetDialogCtrl(SimpleDialogCtrl _dialog)
  {
    m_dialogCtrl    = _dialog;
  }
  public  void  SetDetailDisp(CardDetailDisp _detail)
  {
    m_cardDetailDisp    = _detail;
  }

  private void  Start()
  {
    m_Controller.SetInterface(this);
    // Hides every child first, so that only the top panel is visible.
    for (int j = 0; j < transform.childCount; ++j)
    {
      transform.GetChild(j).gameObject.SetActive(false);
    }
    GachaMainTopBase.SetActive(true);
    m_gachaMainTop    = GachaMainTopBase.GetComponent<GachaMainTopBase>();
    m_gachaMainTop.SetDialogCtrl(m_dialogCtrl);
    m_gachaMainTop.SetGachaMainInterface(this);
    m_gachaLinenap    = GachaLinenapBase.GetComponent<GachaLinenapBase>();
    m_gachaLinenap.SetDialogCtrl(m_dialogCtrl);
    m_gachaLinenap.SetGachaMainInterface(this);
    m_gachaDetailList = GachaDetailListBase.GetComponent<GachaDetailListBase>();
    m_gachaDetailList.SetDialogCtrl(m_dialogCtrl);
    m_gachaDetailList.SetGachaMainInterface(this);
    m_gachaAnime      = GachaAnimeBase.GetComponent<GachaAnimeBase>();
    m_gachaAnime.SetDialogCtrl(m_dialogCtrl);
    m_gachaAnime.SetGachaMainInterface(this);
    m_gachaResult     = GachaResultBase.GetComponent<GachaResultBase>();
    m_gachaResult.SetDialogCtrl(m_dialogCtrl);
    m_gachaResult.SetGachaMainInterface(this);
  }

	// Update is called once per frame
	void Update ()
	{
	}

  public  void PressChangeSubMode ()
  {
    if(m_isDecide)
      return;
    m_Controller.Mode   = GachaMainController.MODE.MAIN;
  }

  public bool GetIsReturn()
  {
    return (m_isDecide && false);
  }

  /// <summary>
  /// GuardMask blocks input from the start of a mode change until onRequestFinished hides it. Only
  /// preMode LINENAP copies the top panel's selection into mGachaData, which the lineup, detail
  /// list and result inits read.
  /// </summary>
  public void onRequestAdvanced(GachaMainController.MODE preMode, GachaMainController.MODE mode)
  {
		GuardMask.SetActive(true);
    switch(preMode)
    {
    case  GachaMainController.MODE.MAIN         :
    {
      break;
    }
    case  GachaMainController.MODE.LINENAP        :
    {
      mGachaData          = m_gachaMainTop.GachaSelected;
      break;
    }
    case  GachaMainController.MODE.DETAIL_LIST  :
    {
      break;
    }
    case  GachaMainController.MODE.ANIME        :
    {
      break;
    }
    case  GachaMainController.MODE.RESULT        :
    {
      break;
    }
    }
  }

  public void onRequestCompleted(GachaMainController.MODE mode)
  {
    switch(mode)
    {
    case  GachaMainController.MODE.MAIN         :
    {
      break;
    }
    case  GachaMainController.MODE.LINENAP        :
    {
      break;
    }
    case  GachaMainController.MODE.DETAIL_LIST  :
    {
      break;
    }
    case  GachaMainController.MODE.ANIME        :
    {
      break;
    }
    case  GachaMainController.MODE.RESULT        :
    {
      break;
    }
    }
  }

  public void onRequestFinished(GachaMainController.MODE mode)
  {
    GameObject activeObj = null;
    GameObject showObj = null;
    string menuTitleStr = null;
    bool menuReturnFlg = false;
    bool menuHeaderFlg = false;
    bool menuFooterFlg = false;

    mCallback = null;

    // The first active panel, in this fixed order, is the one that fades out.
    if(GachaMainTopBase.activeSelf)
    {
      activeObj = GachaMainTopBase;
    }
    else if(GachaLinenapBase.activeSelf)
    {
      activeObj = GachaLinenapBase;
    }
    else if(GachaDetailListBase.activeSelf)
    {
      activeObj = GachaDetailListBase;
    }
    else if(GachaAnimeBase.activeSelf)
    {
      activeObj = GachaAnimeBase;
    }
    else if(GachaResultBase.activeSelf)
    {
      activeObj = GachaResultBase;
    }
    // Each mode initialises its panel before any fade. ANIME leaves the title null and all three
    // flags false.
    switch(mode)
    {
    case  GachaMainController.MODE.MAIN         :
    {
      // ヘッダー表示
      menuTitleStr = "選抜会場";
      menuHeaderFlg = true;
      menuFooterFlg = true;
      m_gachaMainTop.Init();
      showObj = GachaMainTopBase;
      break;
    }
    case  GachaMainController.MODE.LINENAP        :
    {
      // ヘッダー表示
      menuTitleStr = "新ラインナップ";
      menuHeaderFlg = true;
      menuFooterFlg = true;
      menuReturnFlg = true;
      m_gachaLinenap.Init(mGachaData);
      showObj = GachaLinenapBase;
      break;
    }
    case  GachaMainController.MODE.DETAIL_LIST  :
    {
      // ヘッダー表示
      menuTitleStr = "全ラインナップ";
      menuReturnFlg = true;
      m_gachaDetailList.Init(Singleton<UserStatus>.GetInstance().gachaDataList, SelectGachaData);
      showObj = GachaDetailListBase;
      break;
    }
    case  GachaMainController.MODE.ANIME        :
    {
      // 演出再生
      m_gachaAnime.Init(Singleton<UserStatus>.GetInstance().orderGachaResult);
      showObj = GachaAnimeBase;
      break;
    }
    case  GachaMainController.MODE.RESULT        :
    {
      // ヘッダー表示
      menuTitleStr = "選抜結果";
      menuFooterFlg = true;
      menuReturnFlg = true;
      m_gachaResult.Init(Singleton<UserStatus>.GetInstance().orderGachaResult, mGachaData);
      showObj = GachaResultBase;
      break;
    }
    }
    // If the mode is not listed or its panel is already visible, there is no transition and only
    // the mask is dropped; the panel's Init has still run.
    if(showObj == null || showObj.activeSelf)
    {
      GuardMask.SetActive(false);
      return;
    }
    // Runs after the fade-out. The header and footer are set, the mask is dropped, the old panel
    // is hidden and the new one fades in.
    SetEndAnim(activeObj, () =>
    {
      m_menuDisp.Init(menuReturnFlg, menuHeaderFlg, menuFooterFlg, true);
      m_menuDisp.InitTitle(menuTitleStr != null, menuTitleStr, true);
      if (mCallback != null)
      {
        mCallback();
      }
      GuardMask.SetActive(false);
      activeObj.SetActive(false);
      SetBeginAnim(showObj);
    });
  }

  public delegate  void	Callback();

  /// <summary>
  /// idx is the index of the pressed button in the dialog's button list; index 0 is the purchase
  /// button.
  /// </summary>
  public  void  PressJewelShop(int idx)
  {
    if(idx == 0)
    {
      m_menuDisp.transform.FindChild("ShopDialog").gameObject.SetActive(true);
    }
  }
  public  void  PressGotoTheater(int idx)
  {
    if(idx == 0)
    {
      m_menuDisp.SetChangeHome(true);
    }
  }
  /// <summary>
  /// 0 and 1 are the two MOVE_SCENE buttons, in the order the LIMIT_CARD case adds them. Each
  /// resets a different UserStatus list before switching to the deck menu.
  /// </summary>
  public  void  PressGotoCasting(int idx)
  {
    if(idx == 0)
    {
      Singleton<UserStatus>.GetInstance().gachaResultBuyList  = new List<ulong>();
      m_menuDisp.SetChangeDeckMenu(true);
    }
    else if(idx == 1)
    {
      Singleton<UserStatus>.GetInstance().gachaResultMergList = new List<ulong>();
      m_menuDisp.SetChangeDeckMenu(true);
    }
  }
  /// <summary>
  /// Index 1 is the POSITIVE button, because NEGATIVE is added first; index 0 does nothing.
  /// </summary>
  public  void  PressGachaPlay(int idx)
  {
    if(idx == 1)
    {
      m_Controller.Mode   = GachaMainController.MODE.ANIME;
    }
  }

  /// <summary>
  /// ResetSettingId runs before the condition type and the check. The draw count, data and ticket
  /// flag are stored only when the check passes, so a rejected attempt keeps the previous
  /// selection. An errType not listed in the switch opens no dialog.
  /// </summary>
  public  void  OnPressGachaSelect(GachaData.TYPE _type, GachaData _gachaData, int _drawCount, bool _isTicketGacha = false)
  {
    _gachaData.ResetSettingId(_drawCount);
    GachaData.CheckResultData result  = new GachaData.CheckResultData();
    GachaData.CONDITIONTYPE   type    = _gachaData.GetConditionType(_drawCount, _isTicketGacha);
    bool  isOK  = _gachaData.CheckGachaExec(_drawCount,type,ref result);
    List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttons   = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
    if(isOK)
    {
      {
        buttons.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE,"キャンセル"));
        buttons.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE,"ＯＫ"));
        _gachaData.used_rare_ticket = _isTicketGacha;
        kGachaDrawCount     = _drawCount;
        mGachaData          = _gachaData;
        m_dialogCtrl.Open(result.dialogTitle,result.dialogMsg,buttons,false,PressGachaPlay,(Color32)Color.white);
      }
    }
    else
    {
      switch(result.errType)
      {
      // A jewel shortage offers a purchase button; PressJewelShop then opens ShopDialog under the
      // menu display.
      case GachaData.ERROR_TYPE.SHORTAGE_JEWEL      :
      case GachaData.ERROR_TYPE.SHORTAGE_TOLL_JEWEL :
        {
          buttons.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "夢石購入"));
          m_dialogCtrl.Open(result.dialogTitle, result.dialogMsg, buttons, true, PressJewelShop, null, new Vector2(680.0f, 300.0f));
          break;
        }
      // These errors show an OK button with no callback.
      case GachaData.ERROR_TYPE.SHORTAGE_POINT      :
      case GachaData.ERROR_TYPE.SHORTAGE_TICKET     :
      case GachaData.ERROR_TYPE.LIMIT_NUMBER        :
      case GachaData.ERROR_TYPE.LIMIT_TIME          :
        {
          buttons.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE,"ＯＫ"));
          m_dialogCtrl.Open(result.dialogTitle,result.dialogMsg,buttons,false,null,null,new Vector2(680.0f,300.0f));
          break;
        }
      case GachaData.ERROR_TYPE.LIMIT_CARD          : 
        {
          buttons.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE,"退団する"));
          buttons.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE,"強化レッスン"));
          m_dialogCtrl.Open(result.dialogTitle,result.dialogMsg,buttons,true,PressGotoCasting);
          break;
        }
      case GachaData.ERROR_TYPE.LIMIT_BOX           :
        {
          buttons.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE,"劇場"));
          m_dialogCtrl.Open(result.dialogTitle,result.dialogMsg,buttons,true,PressGotoTheater);
          break;
        }
      }
    }
  }

  /// <summary>
  /// Forwards to the panels assigned in Start; the null checks cover calls made before Start has
  /// run.
  /// </summary>
  public void OnFinishedShopDialog()
  {
    if(m_gachaMainTop != null)
    {
      m_gachaMainTop.OnFinishedShopDialog();
    }
    if (m_gachaResult != null)
    {
      m_gachaResult.OnFinishedShopDialog();
    }
  }
}
