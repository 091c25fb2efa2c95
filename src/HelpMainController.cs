/*
 * Builds and runs a scrolling help dialog whose entries expand and collapse in place. Opening the
 * window loads the help entries once through HelpJsonData and instantiates one frame prefab per
 * entry, stacked in a list. A click on an entry tweens its clip height between the collapsed and
 * open sizes. Update applies each tween value and pushes every later entry down by the growth.
 * When the tween ends, positions become the new baseline, input is re-enabled and a terminator
 * sprite is kept below the content; closing plays the dialog's scale tween in reverse and then
 * deactivates the object.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class HelpMainController : MonoBehaviour
{
    /// <summary>
    /// Web view that the inner action buttons of entries use to open their pages.
    /// </summary>
    public WebViewWindow m_webview;
    public Object FrameObjectS;	// 通常用のフレームオブジェクト
	public Object FrameObjectL;	// 広い用のフレームオブジェクト

	/// <summary>
	/// Collapsed height of a frame in pixels; with FRAME_INTERVAL it gives FRAME_LENGTH = 47, the
	/// vertical step between stacked entries.
	/// </summary>
	static readonly int FRAME_HEIGHT = 44;
    /// <summary>
    /// Extra margin used in the open height, in the open-or-close test (a panel of 54 or less
    /// counts as closed) and twice below an open frame.
    /// </summary>
    static readonly int FRAME_OPEN_OFFSET = 10;
    static readonly int FRAME_INTERVAL = 3;
    static readonly int FRAME_LENGTH = (FRAME_HEIGHT + FRAME_INTERVAL);
    /// <summary>
    /// One entry per help item, in list order; an entry's index here matches its panelIndex and its
    /// place on screen, so the entries after the clicked one are the ones shifted when it expands.
    /// </summary>
    private List<FrameDataIF> m_targetInfoList = new List<FrameDataIF>();

    /// <summary>
    /// Common face of both frame kinds, so layout and input code can walk the list without knowing
    /// which prefab an entry came from.
    /// </summary>
    private interface FrameDataIF
    {
        int panelIndex { get; set; }
        Vector3 oldPos { get; set; }
        Vector3 newPos { get; set; }
        float openFrameHeight { get; }
        Vector3 openFrameBottomPos { get; }
        bool collider { set; }
        UIButton button { get; }
        UIButtonCustom informationButton { get; }
    }

    /// <summary>
    /// Expandable entry built from the small prefab: title, body text, up to three images and an
    /// optional action button.
    /// </summary>
    private class FrameDataS : FrameDataIF
    {
        public int index;
        public UIPanel basePanel;
        public UISprite frameSprite;
        public UILabel infoTitle;
        public UILabel infoLabel;
        private BoxCollider boxCollider;
        public UISprite cursorSprite;
        private Vector3 oldPosition;
        private UIButton buttonData;
        private List<string> textureNameList;
        private UITexture[] textureList;
        private UIButtonCustom infoButton;
        /// <summary>
        /// Action code read from "button_action"; OnClickInternalButton maps the values 1 to 4 to
        /// web view pages.
        /// </summary>
        public int buttonActionType;

        /// <summary>
        /// Looks up child widgets by fixed paths inside the prefab, so a renamed child makes
        /// FindChild return null and the constructor fail. oldPos is seeded from the panel position
        /// the caller has already set.
        /// </summary>
        public FrameDataS(int _index, Transform baseTr, Hashtable info)
        {
            textureNameList = new List<string>();
            textureList = new UITexture[3];

            index = _index;
            basePanel = baseTr.GetComponent<UIPanel>();
            frameSprite = baseTr.FindChild("InfoFrame").GetComponent<UISprite>();
            infoLabel = baseTr.FindChild("InfoFrame/InfoLabel").GetComponent<UILabel>();
            infoTitle = baseTr.FindChild("InfoFrame/TitleLabel").GetComponent<UILabel>();
            boxCollider = baseTr.FindChild("InfoFrame").GetComponent<BoxCollider>();
            cursorSprite = baseTr.FindChild("InfoFrame/Sprite").GetComponent<UISprite>();
            infoButton = baseTr.FindChild("InfoFrame/InfoBtn").GetComponent<UIButtonCustom>();
            buttonData = baseTr.FindChild("InfoFrame").GetComponent<UIButton>();
            oldPos = newPos;

            infoLabel.text = info["msg"].ToString();
            infoTitle.text = info["title"].ToString();

            // Checks the slots img0 to img2; textureNameList is read by slot number, which lines
            // up while the keys are present from img0 upward.
            for (int i = 0; i < textureList.Length; ++i)
            {
                textureList[i] = baseTr.FindChild("InfoFrame/ContainerTexture/Texture" + i.ToString()).GetComponent<UITexture>();
                if (info.ContainsKey("img" + i.ToString()))
                {
                    textureNameList.Add((string)info["img" + i.ToString()]);
                    // Names starting with "help_" get the 307 by 173 size; any other name gets the
                    // wide 956 by 359 size.
                    if (textureNameList[i].IndexOf("help_") == 0)
                    {
                        textureList[i].width = 307;
                        textureList[i].height = 173;
                    }
                    else
                    {
                        textureList[i].width = 956;
                        textureList[i].height = 359;
                    }
                }
            }

            // 特殊ボタン
            if(info.ContainsKey("button_action"))
            {
                buttonActionType = int.Parse(info["button_action"].ToString());

                infoButton.gameObject.SetActive(true);
                infoButton.transform.FindChild("ButtonImage/Label").GetComponent<UILabel>().text = info["button_label"].ToString();
            }

            // Places the body text under the first image with a 52 pixel gap, e.g. a "help_" image
            // gives y = -(173 + 52) = -225. Without images but with the action button it sits at
            // -118; otherwise it keeps its prefab position.
            if(textureNameList.Count > 0)
            {
                Vector3 pos = infoLabel.transform.localPosition;
                pos.y = -(textureList[0].height + 52);
                infoLabel.transform.localPosition = pos;
            }
            else if (infoButton.gameObject.activeSelf)
            {
                Vector3 pos = infoLabel.transform.localPosition;
				pos.y = -118;
				infoLabel.transform.localPosition = pos;
            }
        }

        public int panelIndex
        {
            get { return index; }
            set { index = value; }
        }
        public Vector3 oldPos
        {
            get { return oldPosition; }
            set { oldPosition = value; }
        }
        public Vector3 newPos
        {
            get { return basePanel.transform.localPosition; }
            set { basePanel.transform.localPosition = value; }
        }
        public UIButton button
        {
            get { return buttonData; }
        }
        public UIButtonCustom informationButton
        {
            get { return infoButton; }
        }
        public bool collider
        {
            set
            {
                boxCollider.enabled = value;
                infoButton.collider.enabled = value;
            }
        }
        /// <summary>
        /// Open height: the distance from the top down to the bottom of the body label, plus
        /// FRAME_OPEN_OFFSET. Example: a label at y -225 with height 60 gives 225 + 60 + 10 = 295.
        /// </summary>
        public float openFrameHeight
        {
            get
            {
                //ラベルのオープン時の高さを考慮して
                //上始点であるバナーの座標に合わせる
                Vector3 pos = infoLabel.transform.localPosition;
                pos.y = Mathf.Abs(pos.y) + infoLabel.height;
                pos.y += FRAME_OPEN_OFFSET;
                return pos.y;
            }
        }
        /// <summary>
        /// Bottom edge of the open frame in list space: panel y minus the open height and two more
        /// offsets, e.g. a panel at -124 with open height 295 gives -124 - 315 = -439.
        /// UpdateTerminator uses this value for the last entry.
        /// </summary>
        public Vector3 openFrameBottomPos
        {
            get
            {
                Vector3 pos = basePanel.transform.localPosition;
                pos.y = pos.y - (openFrameHeight + (FRAME_OPEN_OFFSET * 2f));
                return pos;
            }
        }

        /// <summary>
        /// Runs each time the frame opens. It activates one texture slot per stored name and hides
        /// the rest. Each TextureAssetCallBack gets FinishLoadTexture as its completion and is not
        /// kept here.
        /// </summary>
        public void LoadTexture()
        {
            for (int i = 0; i < textureList.Length; i++)
            {
                if (i < textureNameList.Count)
                {
                    textureList[i].gameObject.SetActive(true);
                    TextureAssetCallBack callback = new TextureAssetCallBack(ref textureList[i], textureNameList[i], FinishLoadTexture);
                }
                else
                {
                    textureList[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Re-enables the UIGrid on the textures' parent so it lays out the loaded images.
        /// </summary>
        public void FinishLoadTexture(UITexture _tex)
        {
			textureList[0].transform.parent.GetComponent<UIGrid>().enabled = true;
        }
    }

    /// <summary>
    /// Non-expanding entry built from the wide prefab, holding only a title; it reports height 0
    /// and bottom position zero, has no buttons and ignores collider changes.
    /// </summary>
    private class FrameDataL : FrameDataIF
    {
        public int index;
        public UIPanel basePanel;
        public UILabel infoTitle;
        private Vector3 oldPosition;
        

        public FrameDataL(int _index, Transform baseTr, Hashtable info)
        {
            index = _index;
            basePanel = baseTr.GetComponent<UIPanel>();
            infoTitle = baseTr.FindChild("TitleLabel").GetComponent<UILabel>();
            oldPos = newPos;

            infoTitle.text = (string)info["title"];
        }
        public int panelIndex
        {
            get { return index; }
            set { index = value; }
        }
        public Vector3 oldPos
        {
            get { return oldPosition; }
            set { oldPosition = value; }
        }
        public Vector3 newPos
        {
            get { return basePanel.transform.localPosition; }
            set { basePanel.transform.localPosition = value; }
        }
        public float openFrameHeight
        {
            get
            {
                return 0;
            }
        }
        public Vector3 openFrameBottomPos
        {
            get
            {
                return Vector3.zero;
            }
        }
        public bool collider
        {
            set { }
        }
        public UIButton button
        {
            get{return null;}
        }
        public UIButtonCustom informationButton
        {
            get{return null;}
        }
    }

    private Transform m_terminatorObj;
    private Transform m_containerPivot;
    private UIPanel m_baseInfoPanel;
    private UIScrollView m_baseInfoScrollView;

    private TweenParam m_tweenParam;
    private TweenScale m_tweenScale;
    /// <summary>
    /// Index of the entry being tweened; set on click and read by SetTweenParam every frame until
    /// the tween ends.
    /// </summary>
    private int m_currentIndex = 0;

    /// <summary>
    /// Set once loadJson has built the list; before that Update does nothing, and after it
    /// OpenWindowInternal does not reload.
    /// </summary>
    private bool m_isJsonLoad = false;

    public delegate void CloseFinishCallback();
    public CloseFinishCallback m_closeFinishCallback = null;

    // Use this for initialization
    void Awake()
    {
        // 各項目の親パネル
        m_baseInfoPanel = transform.FindChild("Dialog/PanelInfoFrameList").GetComponent<UIPanel>();
        m_baseInfoScrollView = transform.FindChild("Dialog/PanelInfoFrameList").GetComponent<UIScrollView>();
        // 一番下のコンテナ
        m_terminatorObj = transform.FindChild("Dialog/PanelInfoFrameList/SpriteTerminator");
        m_tweenParam = transform.GetSafeComponent<TweenParam>();
        m_tweenScale = transform.FindChild("Dialog").GetSafeComponent<TweenScale>();
        m_containerPivot = transform.FindChild("Dialog/ContainerPivot");
    }

    // ヘルプテキスト読み込み
    private IEnumerator loadJson()
    {
        // load json data
        Singleton<HelpJsonData>.GetInstance().LoadJsonData(this);
        // Polls once per frame until HelpJsonData reports completion.
        while (Singleton<HelpJsonData>.GetInstance().IsLoadCompleted == false)
        {
            yield return null;
        }

        for (int i = 0; i < Singleton<HelpJsonData>.GetInstance().m_helpHashList.Count; ++i)
        {
            Hashtable hash = Singleton<HelpJsonData>.GetInstance().m_helpHashList[i];

            // Entries of type "L" use the wide prefab; any other type value uses the small
            // expandable prefab.
            if (hash["type"].ToString() == "L")
            {
                GameObject showObject = (GameObject)Instantiate(this.FrameObjectL);
                showObject.transform.parent = m_baseInfoPanel.transform;
                showObject.transform.localScale = Vector3.one;
                // Initial stacking puts entry i at y = -30 - 47i, so entry 2 sits at -124. Its
                // panel is drawn one depth below the list panel.
                showObject.transform.localPosition = new Vector3(0, -30 + (i * -(FRAME_LENGTH)), 0);
                showObject.transform.GetComponent<UIPanel>().depth = m_baseInfoPanel.depth - 1;
                m_targetInfoList.Add(new FrameDataL(i, showObject.transform, hash));
            }
            else
            {
                GameObject showObject = (GameObject)Instantiate(this.FrameObjectS);
                showObject.transform.parent = m_baseInfoPanel.transform;
                showObject.transform.localScale = Vector3.one;
                showObject.transform.localPosition = new Vector3(0, -30 + (i * -FRAME_LENGTH), 0);
                showObject.transform.GetComponent<UIPanel>().depth = m_baseInfoPanel.depth - 1;
                m_targetInfoList.Add(new FrameDataS(i, showObject.transform, hash));
            }
        }

        // The terminator and scroll view are refreshed only after all frames exist, so the scroll
        // bounds include them.
        UpdateTerminator();
        m_baseInfoScrollView.ResetPosition();
        m_baseInfoScrollView.UpdateScrollbars();

        m_isJsonLoad = true;
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Toggles the clicked entry between collapsed and open. All colliders are disabled first, so
    /// no other entry can be clicked until OnFinishedTween re-enables them. The entry is found by
    /// matching its frame button against UIButton.current.
    /// </summary>
    public void OnClickHelpButton()
    {
        // tween中はスキップ
        if (m_tweenParam != null && m_tweenParam.enabled == true)
        {
            return;
        }

        // 操作対象を決める
        for (int i = 0; i < m_targetInfoList.Count; ++i)
        {
            m_targetInfoList[i].collider = false;
        }
        m_currentIndex = m_targetInfoList.FindIndex(item => item.button == UIButton.current);
        FrameDataS temp = m_targetInfoList[m_currentIndex] as FrameDataS;

        // 開閉方向を決める
        float oldSizeY = temp.openFrameHeight;
        // A panel no taller than 54 counts as closed and tweens from 44 up to its open height; a
        // taller one tweens back down to 44. Textures load only on the opening path.
        if (temp.basePanel.height <= (FRAME_HEIGHT + FRAME_OPEN_OFFSET))
        {
            m_tweenParam.to.y = oldSizeY;
            m_tweenParam.from.y = FRAME_HEIGHT;

            m_tweenParam.ResetToBeginning();
            m_tweenParam.PlayForward();

            temp.frameSprite.color = new Color32(255, 232, 242, 255);
            temp.infoTitle.color = new Color32(235, 84, 155, 255);
            temp.cursorSprite.color = new Color32(235, 84, 155, 255);
            temp.cursorSprite.transform.localRotation = Quaternion.Euler(0, 0, -90);

            temp.LoadTexture();
        }
        else
        {
            m_tweenParam.to.y = FRAME_HEIGHT;
            m_tweenParam.from.y = oldSizeY;
            
            m_tweenParam.ResetToBeginning();
            m_tweenParam.PlayForward();

            temp.frameSprite.color = Color.white;
            temp.infoTitle.color = Utility.ColorDefaultText;
            temp.cursorSprite.color = Utility.ColorDefaultText;
            temp.cursorSprite.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
    }

    /// <summary>
    /// Finds the entry whose action button is UIButtonCustom.current and opens the page for its
    /// buttonActionType; values other than 1 to 4 do nothing. As with OnClickHelpButton, it is
    /// ignored while a tween runs.
    /// </summary>
    public void OnClickInternalButton()
    {
        // tween中はスキップ
        if (m_tweenParam != null && m_tweenParam.enabled == true)
        {
            return;
        }

        // 操作対象を決める
        m_currentIndex = m_targetInfoList.FindIndex(item => item.informationButton == UIButtonCustom.current);
        FrameDataS temp = m_targetInfoList[m_currentIndex] as FrameDataS;

        int type = temp.buttonActionType;

        switch(type)
        {
            case 1: // oss license
                m_webview.OpenURL("html/oss.txt", false, true);
                break;
            case 2: // rule
                m_webview.OpenURL("http://portal.example/sp/rule/", true, false);
                break;
            case 3:// トランザクション
                m_webview.OpenURL("http://portal.example/sp/transaction/", true, false);
                break;
            case 4: //クレジット
                // Builds the full address from a relative path before opening it.
                string url = WebViewWindow.CreateAccessURL("symfony/web/app.php/simple_web/credit/", null);
                m_webview.OpenURL(url, false, false);
                break;
        }
    }
    void Update()
    {
        if (m_isJsonLoad == true && m_baseInfoPanel.gameObject.activeSelf == true)
        {
            if (m_tweenParam != null && m_tweenParam.enabled == true)
            {
                // While the height tween runs, pushes its current value into the open entry and
                // the entries below it.
                SetTweenParam(m_tweenParam.value.y);

                // なぜ1フレーム送らんとScrollBarが更新されない
                Vector2 off = m_baseInfoPanel.clipOffset;
                // Shifts the clip offset by one pixel and back in the same frame, so the net
                // offset is unchanged.
                off.x += 1;
                m_baseInfoPanel.clipOffset = off;
                off.x -= 1;
                m_baseInfoPanel.clipOffset = off;
            }
        }
    }

    /// <summary>
    /// Applies height val to the current entry. The clip region is val tall and offset by -val/2,
    /// so it grows downward from the top, and the frame sprite matches it. Each later entry moves
    /// down from its oldPos by val minus the tween's start, e.g. opening from 44 at val 100 moves
    /// them 56 down. When closing the difference is negative, so they move up.
    /// </summary>
    private void SetTweenParam(float val)
    {
        FrameDataS temp = m_targetInfoList[m_currentIndex] as FrameDataS;
        // clippingはPanelだから個別
        temp.basePanel.clipOffset = new Vector2(temp.basePanel.clipOffset.x, -(val / 2f));
        Vector4 region = temp.basePanel.baseClipRegion;
        region.w = val;
        temp.basePanel.baseClipRegion = region;
        temp.frameSprite.height = (int)val;

        for (int i = m_currentIndex + 1; i < m_targetInfoList.Count; ++i)
        {
            Vector3 pos = m_targetInfoList[i].oldPos;
            pos.y -= (val - m_tweenParam.from.y);
            m_targetInfoList[i].newPos = pos;
        }
    }

    public void OnFinishedTween()
    {
        // Snaps to the final value, then stores every current position as oldPos so the next tween
        // measures from here, and re-enables input.
        SetTweenParam(m_tweenParam.to.y);
        for (int i = 0; i < m_targetInfoList.Count; ++i)
        {
            m_targetInfoList[i].oldPos = m_targetInfoList[i].newPos;
            m_targetInfoList[i].collider = true;
        }

        // なぜ！！ScrollViewにResetするとなんかOffsetが変わるううう
        Vector3 localPos = m_baseInfoScrollView.transform.localPosition;
        Vector2 offPos = m_baseInfoPanel.clipOffset;
        m_baseInfoScrollView.ResetPosition();
        m_baseInfoScrollView.transform.localPosition = localPos;
        m_baseInfoPanel.clipOffset = offPos;

        // ターミネイター更新
        UpdateTerminator();
        m_baseInfoScrollView.UpdateScrollbars();
    }

    public void OnValueChangeScroll()
    {
        UpdateTerminator();
    }
    /// <summary>
    /// Moves the terminator to the pivot's world position, then clamps it so its local y never lies
    /// above the bottom of the last entry's open frame. When the last entry is a wide one, that
    /// bottom is zero.
    /// </summary>
    private void UpdateTerminator()
    {
        // スクロール時対応
        m_terminatorObj.position = m_containerPivot.position;
        // 最下部はそうもいかない
        if (m_targetInfoList.Count > 0)
        {
            Vector3 localPos = m_terminatorObj.localPosition;
            if (localPos.y > m_targetInfoList[m_targetInfoList.Count - 1].openFrameBottomPos.y)
                m_terminatorObj.localPosition = m_targetInfoList[m_targetInfoList.Count - 1].openFrameBottomPos;
        }
    }

    // block screenは出現・消滅時で位置を変えているから、出現時に呼ぶようにする
    public void OpenWindow()
    {
        gameObject.SetActive(true);
        // The coroutine is started after activation because Unity cannot start a coroutine on an
        // inactive object.
        StartCoroutine(OpenWindowInternal());
    }

    // コルーチンはSetACtive(true)で呼ばれないっぽい
    private IEnumerator OpenWindowInternal()
    {
        // The help list is built only on the first open; later opens just play the scale tween.
        if (m_isJsonLoad == false)
        {
            yield return StartCoroutine(loadJson());
        }

        m_tweenScale.PlayForward();
    }

    public void CloseWindow()
    {
        // SetActive(false)すると、TweenScaleがOnFinishが呼べないので
        gameObject.SetActive(true);
        // Closing reverses the scale tween; OnFinishedScale deactivates the object once it ends.
        m_tweenScale.PlayReverse();
    }

    public void OnFinishedScale()
    {
        // A Dialog scale other than one means the reverse tween has finished, so the window is
        // hidden and the close callback runs if one is set. After an opening tween the scale is
        // one and nothing happens.
        if (transform.FindChild("Dialog").localScale != Vector3.one)
        {
            gameObject.SetActive(false);

            if (m_closeFinishCallback != null)
            {
                m_closeFinishCallback();
            }
        }
    }
}
