/*
 * Builds a row of cheer stamp icons from the user's stamp list and lets the player pick one,
 * remembering the choice in PlayerPrefs. A tap on the tap area is converted from screen pixels to
 * a centred 1136x640 layout position, and the chosen stamp prefab is loaded and placed there. The
 * stamp id and that position are kept for the caller to read. Open must run before the click
 * handlers, because Setting fills the hash, tween and tap area. When the stamp animation ends, the
 * menu's cheer runs and the tap area is destroyed, and Setting does not look it up again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// フレ劇用エモート選択メイン.
/// </summary>
public class FriendTheatreStampSelectMain : SystemCtrlBase {
  #region SerializeField
  public Transform stampPanel;
  public FriendTheatreMenuMain menuMain;
  #endregion

  #region define
  /// <summary>
  /// PlayerPrefs key for the last picked stamp id. Setting reads it and OnClickIcon writes it.
  /// </summary>
  private const string SAVE_USE_STAMP_KEY = "use_stamp_key";
  #endregion

  #region
  /// <summary>
  /// Placed stamp's master id and position, in the centred layout coordinates worked out by
  /// OnClickTapArea.
  /// </summary>
  public class SET_STAMP_INFO {
    public int stampId;
    public float posX;
    public float posY;

    public SET_STAMP_INFO () {
    }
  }
  #endregion

  #region private param
  private TweenPosition m_tweenDisp;
  private bool m_isSetting;
  /// <summary>
  /// Stamp params keyed by master id, rebuilt on every Setting call.
  /// </summary>
  private HashGeneric m_stampHash;
  private UIPanel m_layoutPanel;
  private GameObject m_layoutFrame;
  private TheatreStampParam m_currentStampParam;
  /// <summary>
  /// Icon clone whose SelectFrame is currently shown.
  /// </summary>
  private GameObject m_currentStampObject;
  /// <summary>
  /// Holds the tap position until the asynchronous prefab load finishes, because the stamp is
  /// placed in that callback.
  /// </summary>
  private Vector3 m_tmpStampPos;
  /// <summary>
  /// Placed stamp instance. IsSetStamp reports whether it is set, and the next finished load
  /// replaces it.
  /// </summary>
  private GameObject m_currentStamp;
  private Transform m_stampTips;
  private bool m_isOpen;
  private Transform m_tapArea;  // タップ可能エリア
  /// <summary>エモート設定パラメーター.</summary>
  private SET_STAMP_INFO m_setStampInfo;
  /// <summary>
  /// LayoutFrame clones made by Setting, kept so the next Setting can destroy them.
  /// </summary>
  private List<GameObject> m_iconObjects = new List<GameObject>();
  #endregion

  #region activity
  /// <summary>
  /// The panel lookups run only once, but the icon row is rebuilt on every Open, replacing the icons
  /// made by the previous Open under the LayoutFrame parent.
  /// </summary>
  private void Setting() {
    if (!m_isSetting) {
      m_tweenDisp = transform.GetSafeComponent<TweenPosition>();
      m_layoutPanel = transform.SafeFind("LayoutPanel").GetSafeComponent<UIPanel>();
      m_layoutFrame = m_layoutPanel.transform.SafeFind("LayoutFrame").gameObject;
      m_tapArea = transform.SafeFind("TapArea");
      m_currentStampObject = null;
      m_currentStampParam = null;
      m_currentStamp = null;
    }

    // 0 means nothing is saved, and the loop below then takes the first id it visits as the
    // default.
    int lastStampId = 0;
    if ( PlayerPrefs.HasKey( SAVE_USE_STAMP_KEY ) ) {
      lastStampId = PlayerPrefs.GetInt( SAVE_USE_STAMP_KEY );
    }

    foreach (GameObject icon in m_iconObjects) {
      Destroy(icon);
    }
    m_iconObjects.Clear();
    // Cleared so that exactly one icon in the new row can become the selection.
    m_currentStampObject = null;

    m_stampHash = TheatreStampParam.CreateHash(Singleton<UserStatus>.GetInstance().cheerStampAssetList);
    int stampViewCount = 0;

    foreach (int id in m_stampHash.Keys) {
      TheatreStampParam param = m_stampHash.Get<TheatreStampParam>(id);

      // LayoutFrame itself is only the template; clones are parented beside it and activated.
      GameObject go = (GameObject)Instantiate(m_layoutFrame);
      go.transform.parent = m_layoutFrame.transform.parent;
      // Icons are spaced 110 units apart, so four icons sit at x = 0, 110, 220 and 330.
      go.transform.localPosition = new Vector3( stampViewCount * 110f, 0f, 0f );
      go.transform.localScale = Vector3.one;
      // The clone is named with the stamp id so OnClickIcon can parse the id back from the pressed
      // button.
      go.name = id.ToString();
      go.SetActive(true);
      m_iconObjects.Add(go);

      UITexture tex = go.transform.SafeFind("AvatorTex").GetSafeComponent<UITexture>();
      new TextureAssetCallBack(ref tex, param.IconName, OnFinishedIconLoad);

      if ( lastStampId == 0 ) {
        lastStampId = id;
      }
      // Only the first match is selected. If the saved id is not in the list, no icon is
      // highlighted and m_currentStampParam keeps its earlier value.
      if ( lastStampId == id && m_currentStampObject == null ) {
        go.transform.SafeFind("SelectFrame").gameObject.SetActive( true );
        m_currentStampObject = go;
        m_currentStampParam = param;
      }
      stampViewCount ++;
    }

    // Centres the row. With four icons, halfWidth is 220, the parent moves to x = -220 and the
    // clip offset x becomes 190.
    float halfWidth = stampViewCount * 110f / 2f;
    m_layoutFrame.transform.parent.localPosition = new Vector3(-halfWidth, -226f, 0f);
    m_layoutFrame.transform.parent.GetSafeComponent<UIPanel>().clipOffset = new Vector2(-30f + halfWidth, 0f);

    m_isSetting = true;
    m_isOpen = false;
  }

  /// <summary>設定したエモート情報.</summary>
  public SET_STAMP_INFO GetSetStampInfo() {
    return m_setStampInfo;
  }

  private void OnFinishedIconLoad(UITexture tex_) {
    tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive( false );
  }

  public bool IsSetStamp() {
    return m_currentStamp != null ? true : false;
  }

  public bool IsOpen() {
    return m_isOpen;
  }

  public void Open() {
    Setting();

    m_isOpen = true;
    if ( m_tapArea != null ) {
      m_tapArea.gameObject.SetActive(true);
    }
    m_tweenDisp.PlayForward();
  }

  public void Close() {
    Destroy(m_currentStamp);

    m_isOpen = false;
    if ( m_tapArea != null ) {
      m_tapArea.gameObject.SetActive(false);
    }
    m_tweenDisp.PlayReverse();
  }

  public void OnClickIcon() {
    // The button name is the stamp id that Setting assigned.
    int stampId = int.Parse(UIButton.current.name);
    m_currentStampParam = m_stampHash.Get<TheatreStampParam>(stampId);

    // A previous selection may not exist if Setting found no matching stamp.
    if (m_currentStampObject != null) {
      m_currentStampObject.transform.SafeFind("SelectFrame").gameObject.SetActive( false );
    }
    m_currentStampObject = UIButton.current.gameObject;
    m_currentStampObject.transform.SafeFind( "SelectFrame" ).gameObject.SetActive( true );

    // Saved so the next Setting preselects this stamp.
    PlayerPrefs.SetInt( SAVE_USE_STAMP_KEY, stampId );
  }

  public void OnClickTapArea() {
    if (m_tapArea == null) return;

    m_tweenDisp.PlayReverse();
    menuMain.Close();
    m_tapArea.gameObject.SetActive(false);
    menuMain.EnableCheerCollider(false);

    // Tap position in screen pixels as reported by DorviTra.
    Vector3 tapPoint = Singleton<DorviTra>.GetInstance().GetTapPoint();

    // Example: on a 2272x1536 screen, rateW is 0.5, appScreenSizeReal is 2272x1280 and the
    // vertical offset is 128. A tap at (1136, 768) then maps to (0, 0), the layout centre.
    float rateW = 1136f / (float)Screen.width;  // 補正比率.
    float rateH = 640f / (float)Screen.height;  // 補正比率.

    Vector2 appScreenSizeReal = new Vector2(
        1136f / rateW,
        640f / rateW
        );
    float refAppScreenHeightRate = 640f / appScreenSizeReal.y;
    float debugScreenOffsetHeight = (Screen.height - appScreenSizeReal.y) * (0.5f);

    // アプリ本来のサイズに直す.
    tapPoint.x = (-1136f * (0.5f)) + (tapPoint.x * rateW);
    tapPoint.y = (-640f * (0.5f)) + ((tapPoint.y - debugScreenOffsetHeight) * refAppScreenHeightRate);

    m_tmpStampPos = tapPoint;

    CreateStamp();

    // Built right away from the current selection while the prefab is still loading, so
    // m_currentStampParam must be set.
    m_setStampInfo = new SET_STAMP_INFO();
    m_setStampInfo.stampId = m_currentStampParam.mstId;
    m_setStampInfo.posX = tapPoint.x;  // タップ座標を保存.
    m_setStampInfo.posY = tapPoint.y;  // タップ座標を保存.
  }

  /// <summary>
  /// Called by AnimationFinishCtrl when the placed stamp's animation ends.
  /// </summary>
  private void OnFinishedStampAnimation( GameObject tgt_ ) {
    menuMain.ExecCheer();
    tgt_.SetActive( false );

    // 柔軟性を考慮して破棄 ( 本当は破棄したくない )
    GameObject.Destroy( m_tapArea.gameObject );
    m_tapArea = null;
  }

  private void CreateStamp() {
    new AssetBundleLoadCallback(m_currentStampParam.PrefabName, OnFinishedAssetBundleLoad);
  }

  private void OnFinishedAssetBundleLoad(UnityEngine.Object obj_) {
    // Only one placed stamp exists at a time, so a previous one is removed first.
    if (m_currentStamp != null) {
      Destroy(m_currentStamp);
    }

    // スタンプ表示
    m_currentStamp = (GameObject)Instantiate(obj_);
    m_currentStamp.transform.parent = stampPanel;
    m_currentStamp.transform.localPosition = m_tmpStampPos;
    m_currentStamp.transform.localScale = Vector3.one;

    // Hooks the end of the animation to OnFinishedStampAnimation.
    AnimationFinishCtrl ctrl = m_currentStamp.AddComponent<AnimationFinishCtrl>();
    ctrl.SetCallback( OnFinishedStampAnimation );
    m_currentStamp.SetActive(true);
  }
  #endregion
}
