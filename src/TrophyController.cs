/*
 * Drives the trophy screen: Awake collects UI references and loads shared resources, then Update,
 * once a session key exists, walks a step machine from NO through CONNECT to TROPHY_MAIN. Entering
 * NO or CONNECT sends player requests, and each of these steps advances only when RequestManager
 * reports no request in flight. Entering TROPHY_MAIN shows the common menu, status and footer.
 * Every frame also works through the queue of requested trophy modes and shows the connection
 * indicator while a request is pending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class TrophyController: MonoBehaviour
{
  //モード
  public enum MODE
  {
    NO = 0,
    TROPHY,
    MAX
  }
  
  private enum STEP
  {
    NO = 0,
    CONNECT,
    TROPHY_MAIN,
    EXIT,
    MAX
  }
  
  public enum TROPHY_MODE
  {
    MAIN,
  }
  private enum TROPHY_MODE_WORK_STEP
  {
    TERM,
    CONNECT,
    INIT,
  }
  //公開パラメータ
  public TrophyBaseCtrl m_trophyBase;
  //内部パラメータ
  private MODE m_mode;
  private STEP m_step;
  /// <summary>
  /// Starting at MAX rather than NO makes the first Update see a change and run the entry actions
  /// for STEP.NO.
  /// </summary>
  private STEP m_stepHis = STEP.MAX;
  //コンポーネント参照
  private MenuCommonDisp m_menuCommonDisp;
  private Transform m_header;
  private Transform m_statusDisp;
  private Transform m_footer;
  private GameObject m_guardMask;
  private TweenPositionDisp m_dispHeader;
  private DispTweenCtrl m_dispTensionBase;
  private DispTweenCtrl m_dispEpBase;
  private TweenPositionDisp m_dispFooter;
  private GameObject m_goConnect;
  private CheckTouch m_checkTouch;
  private FadeCtrl m_fadeFillter;
  private TROPHY_MODE m_trophyMode;
  private TROPHY_MODE m_prevTrophyMode;
  /// <summary>
  /// Pending mode changes in order: SetTrophyMode appends, and UpdateTrophyMode works on the head
  /// and removes it once applied.
  /// </summary>
  private List<TROPHY_MODE> m_OrderTrophyModeList;
  private EventDelegate m_OrderTrophyModeDelegate;
  private TROPHY_MODE_WORK_STEP m_trophyModeStep;
  private int m_baseCount;


  //プロパティ
  public TROPHY_MODE TrophyMode {
    get {
      return m_trophyMode;
    } set {
      // Setting does not switch at once; it queues the mode, and the getter keeps returning the
      // old mode until UpdateTrophyMode applies it.
      SetTrophyMode(value);
    }
  }

  public TROPHY_MODE PrevTrophyMode {
    get {
      return m_prevTrophyMode;
    }
  }

  public MODE Mode {
    get {
      return m_mode;
    }
  }

  //開始
  private void Awake() {
    //起動時短DEBUG
    Boot.DebugInit(false);

    //コンポーネント取得
    m_checkTouch = transform.GetSafeComponent<CheckTouch>();
    m_fadeFillter = GameObject.Find("FadeFillter").GetSafeComponent<FadeCtrl>();
    m_guardMask = GameObject.Find("GuardMask").gameObject;

    //共通UI
    m_menuCommonDisp = m_trophyBase.transform.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
    m_menuCommonDisp.SetBgAsset("cast_bg_common_yellow");
    // The handler is passed by method name as a string, so the string must keep matching the name
    // of SetReturn.
    m_menuCommonDisp.SetReturnDelegate(this, "SetReturn");
    //ヘッダー
    m_header = m_menuCommonDisp.transform.FindChild("Header");
    m_statusDisp = m_header.transform.SafeFind("StatusBase");
    //フッター
    m_footer = m_menuCommonDisp.transform.FindChild("Footer");
    m_dispHeader = m_header.GetSafeComponent<TweenPositionDisp>();
    m_dispEpBase = m_header.SafeFind("EpBase").GetSafeComponent<DispTweenCtrl>();
    m_dispTensionBase = m_header.SafeFind("TensionGageBase").GetSafeComponent<DispTweenCtrl>();
    m_dispFooter = m_footer.GetSafeComponent<TweenPositionDisp>();
    //インジケーター
    Transform rootUITransform = GameObject.Find("UI Root (2D)").transform;
    Transform indicatorTransform = Utility.FindChild(rootUITransform, "Indicator");
    m_goConnect = indicatorTransform.SafeFind("IndConnect").gameObject;
    m_goConnect.SetActive(false);

    //コモンウィンドウのロード
    MonoSingleton<CommonWindow>.GetInstance().Load();

    Singleton<TextResourceManager>.GetInstance().Load();

    //演出モードのオーダーリスト
    m_OrderTrophyModeList = new List<TROPHY_MODE>();
    m_trophyMode = TROPHY_MODE.MAIN;
    m_trophyModeStep = TROPHY_MODE_WORK_STEP.TERM;
  }

  //開始
  private void Start() {
    m_step = STEP.NO;
  }

  #region function
  /// <summary>
  /// オーダーモードがあるかどうか
  /// </summary>
  /// <returns>オーダーモードがあるかどうか</returns>
  public bool IsOrderTheaterMode() {
    // Gives the same answer as IsTrophyModeOrder.
    if (m_OrderTrophyModeList.Count > 0) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// CheckTouchの参照を返す
  /// </summary>
  /// <returns>CheckTouchの参照</returns>
  public CheckTouch GetCheckTouchCtrl() {
    return m_checkTouch;
  }

  /// <summary>
  /// FadeCtrlの参照を返す
  /// </summary>
  /// <returns>FadeCtrlの参照</returns>
  public FadeCtrl GetFadeCtrl() {
    return m_fadeFillter;
  }

  /// <summary>
  /// 戻るボタンが有効時の処理
  /// </summary>
  public void SetReturn() {
    STEP step = m_step;

    m_menuCommonDisp.FadeToLoadPrevLevel();
  }

  //通信のインジケータ
  private void SetDispConnect() {
    // Toggles the indicator only when its state differs, so steady frames make no SetActive calls.
    if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
      //通信インジケータ
      if (!m_goConnect.activeSelf) {
        m_goConnect.SetActive(true);
      }
    } else {
      if (m_goConnect.activeSelf) {
        m_goConnect.SetActive(false);
      }
    }
  }

  //リクエスト
  private void SetRequest() {
    //リクエスト
    switch (m_mode) {
    // MODE.NO asks for basic player data and MODE.TROPHY for home data; in either case player
    // state is requested afterwards.
    case MODE.NO:
      MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
      break;
    case MODE.TROPHY:
      MonoSingleton<RequestManager>.GetInstance().RequestPlayerHome(false, true, true);
      switch(TrophyMode)
      {
      case TROPHY_MODE.MAIN:
        break;

      default:
        Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: "+ TrophyMode.ToString());
        break;
      }
      break;
    }
    MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
  }

  //更新
  void Update() {
    // Until the session key is set nothing below runs, so no request is sent and the step machine
    // stays where it is.
    if( Singleton<UserStatus>.GetInstance().sKey == null )
    {
      return;
    }
    
    Singleton<DorviTra>.GetInstance().Update();

    //画面の切り替わり判定
    if (m_step != m_stepHis) {
      // Entry actions run once per step change, on the first frame after the step is switched.
      m_stepHis = m_step;
      switch (m_step) {
      case STEP.NO:
        SetRequest();
        break;

      case STEP.CONNECT:
        SetRequest();
        break;

      case STEP.TROPHY_MAIN:
        //モードが切り替わる前の処理
        Debug.Log("in");
        m_trophyBase.gameObject.SetActive(true);
        m_menuCommonDisp.gameObject.SetActive(true);
        m_menuCommonDisp.Init(true, false, false, true);
        m_menuCommonDisp.InitPlayerStateDisp();
        switch(TrophyMode)
        {
        case TROPHY_MODE.MAIN:
          m_guardMask.SetActive(false);
          m_statusDisp.gameObject.SetActive(true);
          m_dispFooter.Show();
          m_fadeFillter.In(null, 0f);
          break;

        default:
          Singleton<LogCatcher>.GetInstance().LogError("unknown start trophy mode: "+ TrophyMode.ToString());
          break;
        }
        break;

      }
    }

    //各状態の処理
    switch (m_step) {
    // Trace: frame one enters NO and sends basic and state requests; once they finish, mode
    // becomes TROPHY and step CONNECT; the next frame sends home and state requests; when those
    // finish the step becomes TROPHY_MAIN, whose entry shows the screen one frame later.
    case STEP.NO:
      if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
        m_mode = MODE.TROPHY;
        m_step = STEP.CONNECT;
      }
      break;

    case STEP.CONNECT:
      if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
        switch (m_mode) {
        case MODE.TROPHY:
        {
          m_step = STEP.TROPHY_MAIN;
        }
          break;
        }

      }
      break;

    case STEP.TROPHY_MAIN:
      break;
    }


    //演出モードのオーダーチェック
    UpdateTrophyMode();

    //コネクト
    SetDispConnect();
  }
  #endregion

  #region mode work
  //コネクト中をコールバックで受ける
  private void SetTrophyModeConnectCallback(EventDelegate.Callback cb_) {
    // Wraps the callback by casting its target to MonoBehaviour and keeping its method name; the
    // guard mask stays up until UpdateTrophyMode sees no request pending, runs the callback and
    // moves to INIT.
    if (cb_ != null) {
      m_OrderTrophyModeDelegate = new EventDelegate();
      m_OrderTrophyModeDelegate.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
    }
    m_trophyModeStep = TROPHY_MODE_WORK_STEP.CONNECT;

    //リストファストチェックはしない

    Singleton<LogCatcher>.GetInstance().Log("AlbumMode[Connecting]");
    m_guardMask.SetActive(true);
  }

  //トロフィーモードのオーダー処理
  private void UpdateTrophyMode() {
    // Applying a queued mode takes at least two frames: a TERM frame that runs exit handling for
    // the current mode and moves to INIT, then an INIT frame that shows header and footer, swaps
    // the mode and pops the head. A head equal to the current mode is dropped without any steps.
    TROPHY_MODE mode;
    //オーダーがあるかどうか
    if (m_OrderTrophyModeList.Count <= 0) {
      return;
    }
    mode = m_OrderTrophyModeList[0];
    if (mode == m_trophyMode) {
      m_OrderTrophyModeList.RemoveAt(0);
      return;
    }
    switch (m_trophyModeStep) {
    case TROPHY_MODE_WORK_STEP.TERM:
      switch (m_trophyMode) {
      case TROPHY_MODE.MAIN:
        //特に無し
        break;
      }

      // Exit handling may have switched to CONNECT through SetTrophyModeConnectCallback; only
      // otherwise does the work go straight to INIT.
      if (m_trophyModeStep != TROPHY_MODE_WORK_STEP.CONNECT) {
        m_trophyModeStep = TROPHY_MODE_WORK_STEP.INIT;
      }

      break;

    case TROPHY_MODE_WORK_STEP.CONNECT:
      if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
        //コネクト中

        return;
      }
      //コールバック呼び出し
      if (m_OrderTrophyModeDelegate != null) {
        m_OrderTrophyModeDelegate.Execute();
      }
      m_OrderTrophyModeDelegate = null;

      m_trophyModeStep = TROPHY_MODE_WORK_STEP.INIT;

      m_guardMask.SetActive(false);
      break;
    case TROPHY_MODE_WORK_STEP.INIT:
      switch (mode) {
      case TROPHY_MODE.MAIN:
        m_dispHeader.Show();
        m_dispFooter.Show();
        break;
      }

      // The head stays queued through TERM and CONNECT so each frame keeps targeting it, and it is
      // removed only after this swap.
      m_prevTrophyMode = m_trophyMode;
      m_trophyMode = mode;

      Singleton<LogCatcher>.GetInstance().Log("TrophyMode: " + m_prevTrophyMode + " -> " + m_trophyMode);
      //実行部だけ削る
      m_OrderTrophyModeList.RemoveAt(0);

      m_trophyModeStep = TROPHY_MODE_WORK_STEP.TERM;
      break;
    }
  }

  /// <summary>
  /// トロフィーモードの切り替え
  /// </summary>
  /// <param name="mode_">チェンジするモード</param>
  private void SetTrophyMode(TROPHY_MODE mode_) {
    //現在と同じモードかどうか？
    if (m_trophyMode == mode_) {
      return;
    }
    //オーダーリストの最後尾と同じものならはじく
    if (m_OrderTrophyModeList.Count >= 1 && m_OrderTrophyModeList[m_OrderTrophyModeList.Count - 1] == mode_) {
      return;
    }

    // Only the last queued entry was compared, so with queue [A, B] a request for A is still
    // appended, giving [A, B, A], while a request for B is dropped.
    m_OrderTrophyModeList.Add(mode_);
    Singleton<LogCatcher>.GetInstance().Log("TrophyMode[Change Order]:" + m_trophyMode + " -> " + mode_);
  }

  /// <summary>
  /// トロフィーモードの切り替え中かどうか
  /// </summary>
  /// <returns>切り替え中のがどうか</returns>
  public bool IsTrophyModeOrder() {
    return (m_OrderTrophyModeList.Count > 0) ? true : false;
  }
  #endregion mode
}
