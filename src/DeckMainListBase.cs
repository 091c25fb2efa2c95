/*
 * Shows the player's decks as a horizontally scrolling row of frames and turns button presses on
 * the selected deck into mode changes on mController. Start builds one CardDeckFrame per deck from
 * UserStatus.playerDecks, places them side by side and offsets the scroll view so the deck at
 * startKIndex is visible. When the scroll bar value changes, the selected index kIndex is
 * recomputed from it, and the page dots, leader-skill labels, arrow buttons and main-team button
 * are refreshed. Each press handler checks the selected deck, stores requestIndex (plus a name or
 * auto type where needed) and only then sets mController.Mode, either directly or from a dialog
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeckMainListBase : MonoBehaviour, DeckMainListBaseInterface, CardThumbnailInterface {
    #region Member variables
    /// <summary>
    /// Count of deck frames built (indices 0 to 6) and of scroll-bar steps. It is also the minimum
    /// number of card ids a deck must return before position change or main-team setting is
    /// allowed.
    /// </summary>
    private const int DECK_HAVING_LENGTH = 7;
    /// <summary>
    /// Horizontal spacing between frames in panel units, so frame i sits at x = 1156 * i; for
    /// example, deck 3 is at 3468.
    /// </summary>
    private const int DECK_FRAME_SIZE_WIDTH = 1156;
    private const float DECK_FLICK_MOVE_TERMS_VALUE = 0.004f;
    private const float DECK_DONOT_MOVE_TERMS_VALUE = 0.002f;

    // カードデータ読み込み
    public CardMainController mController;

    // 詳細表示プレハブ
    public GameObject CardDetailDispPrefab;

    // デッキリスト
    public GameObject DeckMainList;

    // 差し込むデッキフレームPrefab
    public GameObject DeckFramePrefab;

    // 矢印ボタン
    public GameObject BtnArrowLeft;
    public GameObject BtnArrowRight;

    // フッター部分
    public GameObject FooterFrame;

    // インジケータ
    public Transform PagePositionParent;
    /// <summary>
    /// Page indicator sprites, collected once in Start from the children of PagePositionParent.
    /// They are indexed by deck index, so there must be one per deck.
    /// </summary>
    private UISprite[] mPagePositionList;

    // データを保持している変数
    List<GameObject> mCardDeckFrameList;
    /// <summary>
    /// Detail window, created on the first hold of a thumbnail and then reused.
    /// </summary>
    public GameObject mCardDetailDisp;
    private bool bFlickMove = false;
    private float preValueX;

    public List<GameObject> cardDeckFrameList{
        get{ return mCardDeckFrameList; }
    }

    // public 変数
    public CardDialogCtrl DialogCtrl;
    public UIScrollBar ScrollBar;

    /// <summary>
    /// Deck shown first. Start reads it for the initial scroll offset and for kIndex, so it has to
    /// be set before Start runs.
    /// </summary>
    int mstartKIndex;
    public int startKIndex{
        get{ return mstartKIndex; }
        set{ mstartKIndex = value; }
    }

    // リーダースキル
    public UISprite LeaderSkillSpr;
    public UILabel[] LeaderSkillLabel;
    private enum LABEL_LIST_ID
    {
        SKILL_NAME = 0,
        SKILL_DETAIL = 1,
    }

    /// <summary>
    /// Index of the deck currently centred. After Start it is changed only by
    /// onValueChangeDeckScrollBar, from the scroll bar value.
    /// </summary>
    int kIndex;
    public int DeckSelectIndex{
        get{ return kIndex; }
    }

    /// <summary>
    /// Target of an arrow press. The spring animation moves the list, and kIndex follows once the
    /// scroll bar reports the new value.
    /// </summary>
    int nextIndex;
    /// <summary>
    /// Deck index handed to the controller. Every handler sets it before it changes
    /// mController.Mode.
    /// </summary>
    int requestIndex;
    public int RequestIndex{
        get{ return requestIndex; }
    }

    // 選択 カード
    int kSelectCardIndex;
    public int CardSelectIndex{
        get{ return kSelectCardIndex; }
    }

    // 選択 デッキ自動
    DeckData.AUTO kSelectDeckAutoType;
    public DeckData.AUTO SelectDeckAutoType{
        get{ return kSelectDeckAutoType; }
    }

    /// <summary>
    /// Accepted team name, stored with its original spaces and exposed through ChangeDeckName.
    /// </summary>
    string mDeckName;
    public string ChangeDeckName{
        get{ return mDeckName; }
    }

    public GameObject ButtonListFrame;

    /// <summary>
    /// Both components are cached in Start. Before that they are null and isMovingScrollView
    /// reports false.
    /// </summary>
    private UIScrollView m_scrollView;
    private SpringPanel m_springPanel;
    /// <summary>
    /// スクロール中
    /// </summary>
    public bool isMovingScrollView
    {
        get
        {
            if (m_scrollView != null && m_scrollView.isDragging) { return true; }
            // An enabled spring counts as moving only while more than 20 units from its target.
            // For example, target -1156 and position -1170 gives 14, which is not moving, so taps
            // work while the spring settles.
            if (m_springPanel != null && m_springPanel.enabled) { return Mathf.Abs(m_springPanel.target.x - m_springPanel.transform.localPosition.x) > 20f; }
            return false;
        }
    }

    #endregion

    #region Unity callback method

    void Awake()
    {
        // These placeholders stay until onValueChangeDeckScrollBar sees the index change.
        LeaderSkillLabel[(int)LABEL_LIST_ID.SKILL_NAME].text = "なし";
        LeaderSkillLabel[(int)LABEL_LIST_ID.SKILL_DETAIL].text = "---";
    }

    // Use this for initialization
    void Start ()
    {
        // Without DeckMainList no frames are built and mCardDeckFrameList stays null.
        if (DeckMainList != null)
        {
            mCardDeckFrameList = new List<GameObject>();
            m_scrollView = DeckMainList.GetComponent<UIScrollView>();
            m_springPanel = DeckMainList.GetComponent<SpringPanel>();

            // Each frame is named by its index, linked back to this object and the controller, and
            // filled from playerDecks[i], so playerDecks needs at least DECK_HAVING_LENGTH
            // entries.
            for (int i = 0; i < DECK_HAVING_LENGTH; ++i)
            {
                GameObject instance = GameObject.Instantiate(DeckFramePrefab) as GameObject;
                instance.name = i.ToString();

                // スクロールビュー設定
                UIDragScrollView drag = instance.GetComponent<UIDragScrollView>();
                if(drag != null) drag.scrollView = m_scrollView;

                // 親スクリプト CardMainController 登録
                CardDeckFrame cdf = instance.GetComponent<CardDeckFrame>();
                if (cdf != null)
                {
                    cdf.SetCardMainController(mController);
                    cdf.SetDeckMainListBase(this);
                    cdf.SetCardThumbnailInterface(this);
                    cdf.SetDialogCtrl(mController.dialogCtrl);
                    cdf.Init(Singleton<UserStatus>.GetInstance().playerDecks[i], CardDeckFrame.TYPE.SELECT);
                }

                // 親GameObject設定
                instance.transform.parent = DeckMainList.transform;
                // リスト位置XYZ設定
                instance.transform.localPosition = new Vector3(DECK_FRAME_SIZE_WIDTH * i, 0, 0);
                // LocalScale XYZ設定
                instance.transform.localScale = new Vector3(1, 1, 1);

                // リストに追加
                mCardDeckFrameList.Add(instance);
            }
            // Shifts the view left and the panel clip right by the same amount, so the deck at
            // startKIndex lands in the clip area. For startKIndex 2, position.x drops by 2312 and
            // clipOffset.x grows by 2312.
            m_scrollView.transform.localPosition -= new Vector3(DECK_FRAME_SIZE_WIDTH * startKIndex, 0, 0);

            UIPanel panel = m_scrollView.transform.GetComponent<UIPanel>();
            panel.clipOffset += new Vector2(DECK_FRAME_SIZE_WIDTH * startKIndex, 0);
        }

        // The null check makes the indicator lookup happen only once.
        if (mPagePositionList==null)
        {
            mPagePositionList = PagePositionParent.GetComponentsInChildren<UISprite>();
        }
        kIndex = startKIndex;
        nextIndex = startKIndex;

        // Highlights the starting deck's dot and dims all the others.
        for (int i = 0; i < mPagePositionList.Length; i++)
        {
            ChangeSprite(mPagePositionList[i], (i != kIndex ? "musical_passive" : "musical_active"));
        }
        UpdateCursor (nextIndex);

        // メインチームボタンの表示
        UpdateMainEnableButton(nextIndex);
        preValueX = ScrollBar.value;
    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion

    #region Public methods

    // All Update
    public void UpdateDeckFrameAll()
    {
        // Rebuilds every frame from the current player deck data.
        for(int i = 0; i < mCardDeckFrameList.Count; i++)
        {
            UpdateDeckFrame(i);
        }
    }

    // データ更新
    public void UpdateDeckFrame( int _idx )
    {
        GameObject obj = mCardDeckFrameList[_idx];
        CardDeckFrame cdf = obj.GetComponent<CardDeckFrame>();
        // Reset comes before Init so the frame is rebuilt from scratch, not layered onto the old
        // content.
        cdf.Reset();
        cdf.Init(Singleton<UserStatus>.GetInstance().playerDecks[_idx], CardDeckFrame.TYPE.SELECT);
    }

    /// <summary>
    /// Refreshes only the status of one frame. The main-team button and the clip offset then follow
    /// the selected deck kIndex, not _idx.
    /// </summary>
    public void UpdateDeckStatus( int _idx )
    {
        GameObject obj = mCardDeckFrameList[_idx];
        CardDeckFrame cdf = obj.GetComponent<CardDeckFrame>();
        cdf.UpdateDeckStatus(Singleton<UserStatus>.GetInstance().playerDecks[_idx]);

        // メインチームボタンの表示
        UpdateMainEnableButton(kIndex);

        // Sets the clip offset absolutely so the selected deck stays in view; for kIndex 4 this is
        // 4624.
        DeckMainList.GetSafeComponent<UIPanel>().clipOffset = new Vector2(DECK_FRAME_SIZE_WIDTH * kIndex, 0);
    }

    /// <summary>
    /// デッキ切り替え
    /// </summary>
    public void PressOpenDeckChange()
    {
        Debug.Log("PressOpenDeckChange;" + kIndex );

        // The left arrow gives sign +1, so the target is kIndex - 1; the right arrow gives -1, so
        // the target is kIndex + 1.
        int sign_ = (UIButtonCustom.current.name == "BtnArrowLeft") ? +1 : -1;

        // Clamped to 0..6. Pressing left at index 0 gives -1, which clamps to 0, so nothing moves.
        nextIndex = Mathf.Clamp(kIndex - 1 * sign_, 0, DECK_HAVING_LENGTH - 1);
        if(kIndex != nextIndex)
        {
            SpringPanel panel = DeckMainList.GetComponent<SpringPanel>();

            // The list moves in the opposite direction to the index: nextIndex 2 gives target x =
            // -2312.
            float terms = nextIndex * DECK_FRAME_SIZE_WIDTH * -1;
            panel.target.x = terms;
            panel.enabled = true;

            // The target is counted from kIndex, so presses made before the scroll bar updates
            // kIndex aim at the same neighbour.
            UpdateCursor(nextIndex);

            // メインチームボタンの表示
            UpdateMainEnableButton(nextIndex);
        }
    }

    /// <summary>
    /// メインボタンの表示
    /// </summary>
    private void UpdateMainEnableButton(int _nowIndex)
    {
        if (ButtonListFrame != null)
        {
            // The main deck gets a black button with grey text, and any other deck gets a blue
            // button with white text.
            DeckData data = Singleton<UserStatus>.GetInstance().playerDecks[_nowIndex];
            GameObject label = ButtonListFrame.transform.SafeFind("SelectMainLabelFrame").gameObject;
            GameObject image = label.transform.SafeFind("ButtonImage").gameObject;
            GameObject button = image.transform.SafeFind("ButtonLabel").gameObject;
            if (data.mainFlg == DeckData.TYPE.MAIN)
            {
                image.GetComponent<UISprite>().spriteName = "layout_button_black";
                button.GetComponent<UILabel>().color = new Color(0.77f, 0.77f, 0.77f);
            }
            else
            {
                image.GetComponent<UISprite>().spriteName = "cmn_win_button_blue";
                button.GetComponent<UILabel>().color = Color.white;
            }
        }
    }


    /// <summary>
    /// カーソルの更新
    /// </summary>
    private void UpdateCursor( int _nowIndex )
    {
        // Both arrows are reset to zero, then the one pointing past either end is moved off screen
        // to x = 2000. Index 0 hides the left arrow and index 6 hides the right.
        BtnArrowLeft.transform.localPosition = Vector3.zero;
        BtnArrowRight.transform.localPosition = Vector3.zero;
        if (_nowIndex == 0)
        {
            BtnArrowLeft.transform.localPosition = new Vector3(2000, 0, 0);
        }
        else if (_nowIndex == DECK_HAVING_LENGTH - 1)
        {
            BtnArrowRight.transform.localPosition = new Vector3(2000, 0, 0);
        }
    }

    /// <summary>
    /// デッキ名決定
    /// </summary>
    public void onPressOpenDeckRename(CardDeckFrame cdf, string _name)
    {
        Debug.Log("onPressOpenDeckRename");

        string addstr;
        // Spaces are removed only to test whether the name is blank. A blank name is ignored
        // without a message.
        string subname = _name.Replace(" ", string.Empty).Replace("　", string.Empty); //半角・全角スペース除去
        if (subname == string.Empty)
        {
            return;
        }

        // The check runs on the space-stripped text, so a word split by spaces is still found. A
        // true result returns the offending word in addstr for the dialog.
        bool bcheck = Singleton<MasterStatus>.GetInstance().CheckNgWord(MasterData.NgWord.TYPE.NAME, subname, out addstr);
        if (bcheck)
        {
            if (this.DialogCtrl != null)
            {
                string strMessage = "\n" + "" + "『" + addstr + "』" + "\n" + "" + "には使用できないワードが含まれています。";
                this.DialogCtrl.OpenMessagePositive("チーム名変更", strMessage);
                this.DialogCtrl.SetPositiveCallback(() => { });
            }
            // The rename is rejected even when no dialog is available to explain it.
            return;
        }

        mDeckName  = _name;
        // The index comes from the frame that raised the rename, not from kIndex. FindIndex
        // returns -1 if that frame is not in the list.
        requestIndex = cardDeckFrameList.FindIndex(item => item == cdf.gameObject);
        // The mode changes last, so the name and index are already stored when the switch happens.
        mController.Mode = CardMainController.MODE.DECK_NAME_CHENGE;
    }

    /// <summary>
    /// デッキ変更 Press
    /// </summary>
    public void onPressPositionChange()
    {
        // // // // // // // // // // // //
        // キャストの人数
        // // // // // // // // // // // //   
        GameObject obj = mCardDeckFrameList[kIndex];
        CardDeckFrame cdf = obj.GetComponent<CardDeckFrame>();
        List<ulong> idlist = cdf.GetCardDataIdList();

        // A deck returning fewer than DECK_HAVING_LENGTH card ids gets a prompt to set casts, and
        // no mode change happens.
        if (idlist.Count < DECK_HAVING_LENGTH)
        {
            if (this.DialogCtrl != null)
            { 
                this.DialogCtrl.OpenMessagePositive("キャスト設定", "\n" + "キャストを設定してください。" + "\n");
                this.DialogCtrl.SetPositiveCallback(() => { });
            }
            return;
        }

        requestIndex = DeckSelectIndex;
        mController.Mode = CardMainController.MODE.DECK_POSITION_CHENGE;

    }

    /// <summary>
    /// デッキ自動 Press
    /// </summary>
    public void onPressAutoCasting()
    {
        Debug.Log("DeckMainListBase - PressAutoCasting");

        // With no DialogCtrl nothing happens, and requestIndex is left unchanged.
        if (this.DialogCtrl != null)
        {
            requestIndex = DeckSelectIndex;

            this.DialogCtrl.OpenDeckAutoButton("オススメ編成", "各項目でチームをオススメ編成します");
            // Each of the four choices stores its auto type before switching to DECK_AUTO_SELECT.
            // Cancelling goes back to DECK_MAIN, and closing does nothing.
            this.DialogCtrl.SetPositiveCallback(() => {
                kSelectDeckAutoType = DeckData.AUTO.MAXIMAM;
                mController.Mode = CardMainController.MODE.DECK_AUTO_SELECT;
            } );

            this.DialogCtrl.SetMusicCallback(() => {
                kSelectDeckAutoType = DeckData.AUTO.MUSIC;
                mController.Mode = CardMainController.MODE.DECK_AUTO_SELECT;
            } );

            this.DialogCtrl.SetDanceCallback(() => {
                kSelectDeckAutoType = DeckData.AUTO.DANCE;
                mController.Mode = CardMainController.MODE.DECK_AUTO_SELECT;
            } );

            this.DialogCtrl.SetStoryCallback(() => {
                kSelectDeckAutoType = DeckData.AUTO.STORY;
                mController.Mode = CardMainController.MODE.DECK_AUTO_SELECT;
            } );

            this.DialogCtrl.SetNegativeCallback(() => { mController.Mode = CardMainController.MODE.DECK_MAIN; });
            this.DialogCtrl.SetCloseCallback(() => { });
        }


    }

    /// <summary>
    /// デッキメイン変更 Press
    /// </summary>
    public void onPressSelectMainCasting()
    {
        Debug.Log("onPressSelectMainCasting");

        if (this.DialogCtrl != null)
        {
            // DeckSelectIndex and kIndex are the same value, so the deck data and the frame
            // checked below describe the same deck.
            DeckData data = Singleton<UserStatus>.GetInstance().playerDecks[DeckSelectIndex];

       
            // // // // // // // // // // // //
            // キャストの人数
            // // // // // // // // // // // //
            GameObject obj = mCardDeckFrameList[kIndex];
            CardDeckFrame cdf = obj.GetComponent<CardDeckFrame>();
            List<ulong> idlist = cdf.GetCardDataIdList();

            if (idlist.Count < DECK_HAVING_LENGTH)
            {
                if (this.DialogCtrl != null)
                {
                    this.DialogCtrl.OpenMessagePositive("キャスト設定", "\n" + "キャストを設定してください。" + "\n");
                    this.DialogCtrl.SetPositiveCallback(() => { });
                }
                return;
            }

            // The cast-count check runs before this one, so an incomplete main deck gets the cast
            // prompt.
            if (data.mainFlg == DeckData.TYPE.MAIN)
            {
                this.DialogCtrl.OpenMessagePositive("メインチーム設定不可", "\n" + "現在このチームがメインチームです。");
                return;
            }

            requestIndex = DeckSelectIndex;
            this.DialogCtrl.OpenMessage2Button("メインチーム設定", data.name + "\n" + "をメインチームに設定します。\nよろしいですか？");
            this.DialogCtrl.SetPositiveCallback(() => {
                // The flag is set on RhythmRamData before the mode switches to DECK_MASTER.
                Singleton<Rhythm.RhythmRamData>.GetInstance().isMainDeckSetting = true;
                mController.Mode = CardMainController.MODE.DECK_MASTER;
            } );
            this.DialogCtrl.SetNegativeCallback(() => { mController.Mode = CardMainController.MODE.DECK_MAIN; });
            this.DialogCtrl.SetCloseCallback(() => { });
        }
    }

    /// <summary>
    /// デッキリセット Press
    /// </summary>
    public void onPressResetCasting()
    {
        Debug.Log("onPressResetCasting");

        if (this.DialogCtrl != null)
        {
            DeckData data = Singleton<UserStatus>.GetInstance().playerDecks[DeckSelectIndex];

            // A deck is not reset when it is the main team or when isEnableDeckByRhythm is false.
            // Each case has its own message.
            if (data.mainFlg == DeckData.TYPE.MAIN)
            {
                this.DialogCtrl.OpenMessagePositive("リセット不可", "\n" + "メインチームのため、リセットできません。");
                return;
            }
            else if (data.isEnableDeckByRhythm == false)
            {
                this.DialogCtrl.OpenMessagePositive("リセット不可", "\n" + "キャストが設定されていないため、リセットできません。");
                return;
            }
            requestIndex = DeckSelectIndex;
            this.DialogCtrl.OpenMessage2Button("リセット", "このチームをリセットします。" + "\n" + "よろしいですか？");
            this.DialogCtrl.SetPositiveCallback(() => { mController.Mode = CardMainController.MODE.DECK_RESET; });
            this.DialogCtrl.SetNegativeCallback(() => { mController.Mode = CardMainController.MODE.DECK_MAIN; });
            this.DialogCtrl.SetCloseCallback(() => { });
        }
    }
    public void onPressAllChange()
    {
        Debug.Log("onPressAllChange");
        if (this.DialogCtrl != null)
        {
            requestIndex = DeckSelectIndex;
            DeckData data = Singleton<UserStatus>.GetInstance().playerDecks[DeckSelectIndex];
			// Switches mode at once with no confirmation, but only when DialogCtrl is assigned.
			mController.Mode = CardMainController.MODE.DECK_CASTING_MULTIPLE;
		}
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Resizes the sprite to the atlas entry's own size, so active and passive dots each keep their
    /// native dimensions.
    /// </summary>
    private void ChangeSprite(UISprite spr_, string name_)
    {
        spr_.spriteName = name_;
        UISpriteData data_ = spr_.GetAtlasSprite();
        spr_.width = data_.width;
        spr_.height = data_.height;
    }

    public void onValueChangeDeckScrollBar()
    {
        int prevIndex_ = kIndex;
        // With seven decks one step is 1/6 of the scroll bar. Adding half a step before truncating
        // rounds to the nearest deck: value 0.3 gives (0.3 + 0.0833) / 0.1667 = 2.3, which becomes
        // deck 2.
        float terms = 1.0f / (DECK_HAVING_LENGTH - 1);
        kIndex = (int)Mathf.Clamp((ScrollBar.value + (terms * 0.5f)) / (terms), 0, DECK_HAVING_LENGTH - 1);
        // All refreshes run only when the rounded index actually changes, not on every scroll-bar
        // tick.
        if(prevIndex_ != kIndex)
        {
            ChangeSprite(mPagePositionList[prevIndex_], "musical_passive");
            ChangeSprite(mPagePositionList[kIndex], "musical_active");

            GameObject deckFrame = mCardDeckFrameList[kIndex];
            CardDeckFrame cdf = deckFrame.GetComponent<CardDeckFrame>();

            // Only the leader card's first skill is shown. With no leader card or no skills, the
            // placeholders come back and the icon stays hidden.
            CardData leaderCard = cdf.GetLeaderCardData();
            LeaderSkillSpr.gameObject.SetActive(false);
            string strSkillName = "なし";
            string strSkillText = "---";
            if (leaderCard != null && leaderCard.leaderSkill != null && leaderCard.leaderSkill.Count > 0)
            {
                strSkillName = leaderCard.leaderSkill[0].name;
                strSkillText = leaderCard.leaderSkill[0].text;
                LeaderSkillSpr.gameObject.SetActive(true);
                LeaderSkillSpr.spriteName = MusicalGameUtill.LeaderSkillType2SprName(leaderCard.leaderSkill[0].type);
            }
            LeaderSkillLabel[(int)LABEL_LIST_ID.SKILL_NAME].text = strSkillName;
            LeaderSkillLabel[(int)LABEL_LIST_ID.SKILL_DETAIL].text = strSkillText;
            UpdateCursor(kIndex);
            UpdateMainEnableButton(kIndex);
            // Notifies the newly centred frame after every other indicator has been updated.
            cdf.OnCurrentMine();
        }
    }

    #endregion

    #region Interface: DeckMainListBaseInterface

    #region Member variables
    #endregion

    #region Unity callback method
    #endregion

    #region Public methods

    public void PressAutoCasting(){
    }


    #endregion

    #region Private methods
    #endregion

    #endregion

    #region Interface: CardThumbnailInterface

    #region Member variables
    #endregion

    #region Unity callback method
    #endregion

    #region Public methods

    /// <summary>
    /// Input Event Listener - カードサムネイル - 詳細画面へ
    /// </summary>
    public bool onPressCardThumbnail(int _idx, CardData _data){
        // Taps are ignored when the controller is a CardMainPanelByRhythm.
        if (mController is CardMainPanelByRhythm) {
            // リズムではスルー
            return false;
        }

        // A tap during a drag, or while the spring is more than 20 units from its target, is
        // refused so a flick does not open casting.
        if (this.isMovingScrollView) {
            // フリック中は詳細表示できない
            return false;
        }

        requestIndex = DeckSelectIndex;
        Debug.Log("onPressCardThumbnail: " + _idx );

        kSelectCardIndex = _idx;
        bool masterZero = true;
        DeckData deck = Singleton<UserStatus>.GetInstance().playerDecks[DeckSelectIndex];
        // masterZero stays true only when every slot has cardDataId 0, and an empty cardList also
        // leaves it true. That case opens multiple casting; any filled slot opens
        // DECK_CASTING_OTHER.
        for(int i = 0; masterZero && i < deck.cardList.Count; i++){
			if (deck.cardList[i].cardDataId != 0) {
				masterZero = false;
			}
        }

        if (masterZero) {
            mController.Mode = CardMainController.MODE.DECK_CASTING_MULTIPLE; // 多重キャスト
        } else {
            mController.Mode = CardMainController.MODE.DECK_CASTING_OTHER;
        }
        return true;
    }
    /// <summary>
    /// Input Event Listener - カードサムネイル - カード詳細情報を表示
    /// </summary>
    public bool onHoldCardThumbnail(int _idx, CardData _data) {
        Debug.Log("onHoldCardThumbnail: " + _idx );
        // The detail window is built only once. Every hold fills it with the held card's data.
        CardDetailDisp cdd;
        if (this.mCardDetailDisp == null) {
            mCardDetailDisp = GameObject.Instantiate(CardDetailDispPrefab) as GameObject;
            cdd = mCardDetailDisp.GetComponent<CardDetailDisp>();
            cdd.Init(CardDetailDisp.DetailType.DEFAULT);
        } else {
            cdd = mCardDetailDisp.GetComponent<CardDetailDisp>();
        }
        cdd.Setting(_data, null);
        mCardDetailDisp.SetActive(true);

        return true;
     }

    #endregion

    #region Private methods
    #endregion

    #endregion

    #region Interface: DIALOG ARROW

    public void OnFinishedAlphaTween()
    {

    }

    #endregion
}
