/*
 * Drives the menu shown over a friend's theatre: header and footer panels, the cheer flow, the
 * friend request, and moving to the next friend. Setting must run first, because it finds every
 * component the other methods use and picks the friend or non-friend footer. Cheering goes
 * ExecCheer, then Update once the request ends, then SetCheerReword and the cheer animation. The
 * animation's end callback enables the touch check, and OnTouchFinishedAnimation restores the UI.
 * A friend request uses the base class Request and shows one result dialog. m_cheerGuardMask is
 * shown while either request is pending.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendTheatreMenuMain : SystemCtrlBase
{
    /// <summary>
    /// Indexed by the friendly level clamped to 1..3, minus one.
    /// </summary>
    private static string[] cheerBackSpriteNameList = new string[]
    {
        "Visit_Fukidasi_1",
        "Visit_Fukidasi_2",
        "Visit_Fukidasi_3"
    };

    private enum ORDER_FRIEND_RESULT
    {
        REQUEST,    // 申請した
        REQUESTED,  // すでに申請済みだった
        OVER_OWN,   // フレンド数オーバーしてた
        OVER_TGT,   // 相手がフレンド数オーバーしてた
    } 
    /// <summary>
    /// Update only acts on CHEER; any other non-NONE value is just reset to NONE once no request is
    /// in flight.
    /// </summary>
    private enum REQUEST_TYPE
    {
        NONE,
        CHEER,

        ORDER_FRIEND,   // フレンド申請
    }
    private enum REWORD_TYPE
    {
        GATYA_PT, AP, ITEM,
    }

    // コメント領域
    public TweenAlphaDisp m_dispComment = null;

    // 演出
    private AnimationFinishCallback m_cheerAnimation = null;

    // 更新する領域
    private TweenPositionDisp m_dispHeader = null;
    private TweenPositionDisp m_dispFooter = null;

    private TweenPositionDisp m_dispOtherBtn = null;    // 他の操作のボタン群

    private CheckTouch m_checkTouch = null;

    private BoxCollider m_cheerBtnCollider = null;
    private UISprite m_cheerBtn = null;
    private UISprite m_cheerCover = null;
    private Transform m_cheerBtnEffect = null;
    /// <summary>
    /// Starts true only if friendData.cheer is false, and is set false after a cheer animation is
    /// tapped away.
    /// </summary>
    private bool m_isEnableCheer = false;

    private string m_userName;

    private UITexture m_cardTexBg = null;
    private UITexture m_cardTexChara = null;
    private UITexture m_cardTexFrame = null;

    private UITexture m_itemIconTex = null;

    private MenuController m_menuCtrl = null;

    private Transform m_cheerGuardMask = null;

    private FriendTheatreStampSelectMain m_stampSelectMain = null;

    /// <summary>
    /// Set by ExecCheer and cleared by Update after the request has ended, so each cheer result is
    /// handled once.
    /// </summary>
    private REQUEST_TYPE m_requestType = REQUEST_TYPE.NONE;

    private string[] titlePlateSpriteName;
    private Color[] titlePlateShadowColor;

    /// <summary>
    /// Both arrays are indexed by event title rarity: 0 gives an empty sprite name and default
    /// colour, 1 to 3 give the copper, silver and gold plates with their shadow colours.
    /// </summary>
    public FriendTheatreMenuMain()
    {
        this.titlePlateSpriteName = new string[]
        {
            string.Empty,
            "common_plate_copper",
            "common_plate_silver",
            "common_plate_gold",
        };

        this.titlePlateShadowColor = new Color[]
        {
            default(Color),
            Singleton<DorviTra>.GetInstance().Color(243, 214, 196, 255),
            Singleton<DorviTra>.GetInstance().Color(250, 255, 255, 255),
            Singleton<DorviTra>.GetInstance().Color(255, 253, 145, 255)
        };
    }

    /// <summary>
    /// Called by FriendTheatreController after the start fade. It re-reads the friend data from
    /// MenuController each time instead of keeping a copy.
    /// </summary>
    public void Setting(bool isFriend_)
    {
        m_menuCtrl = TheaterComponent.GetInstance().menuCtrl;


        m_cheerAnimation = transform.SafeFind("CheerAnimation")
            .GetComponent<AnimationFinishCallback>();
        m_dispHeader = transform.SafeFind("Header")
            .GetSafeComponent<TweenPositionDisp>();
        m_dispFooter = transform.SafeFind("Footer")
            .GetSafeComponent<TweenPositionDisp>();

        m_dispOtherBtn = m_dispFooter.transform.SafeFind("FunctionFriend/BtnOtherBase")
            .GetSafeComponent<TweenPositionDisp>();

        m_cheerGuardMask = transform.SafeFind("CheerGuardMask");

        m_stampSelectMain = transform.SafeFind("StampSelect")
            .GetSafeComponent<FriendTheatreStampSelectMain>();
        // Only friends get the cheer button. Its collider, image and cover are found here, and the
        // leader card texture is loaded into the cheer animation's frame.
        if (isFriend_)
        {
            Transform functionTrans = m_dispFooter.transform.SafeFind("FunctionFriend");
            functionTrans.gameObject.SetActive(true);

            m_cheerBtnCollider = functionTrans.SafeFind("BtnCheer")
                .GetComponent<BoxCollider>();

            m_cheerBtn =
                functionTrans.SafeFind("BtnCheer/ButtonImage")
                .GetSafeComponent<UISprite>();
            m_cheerCover = m_cheerBtnCollider.transform.transform.SafeFind("Cover")
                .GetSafeComponent<UISprite>();
            m_cheerBtnEffect = m_cheerBtnCollider.transform.transform.SafeFind("Effect");

            {
                Transform leaderTrans = m_cheerAnimation.transform;
                // The friend's leader card icon path, later loaded into LeaderCardBase/TexFrame
                // under the cheer animation.
                string leaderCardPath = MenuController.GetFriendTheaterData().friendData.leaderCardData.fileIconL;

                Transform leaderCardBaseTrans = leaderTrans.SafeFind("LeaderCardBase");

                m_cardTexFrame = leaderCardBaseTrans.SafeFind("TexFrame")
                    .GetSafeComponent<UITexture>();

                new TextureAssetCallBack(ref m_cardTexFrame, leaderCardPath, null);
            }
        }
        else
        {
            // Non-friends get the other footer. The cheer references are null, so EnableCheerBtn
            // returns without doing anything for them.
            m_dispFooter.transform.SafeFind("FunctionOther").gameObject.SetActive(true);

            m_cheerBtnCollider = null;
            m_cheerCover = null;
        }

        // The animation end enables m_checkTouch; the touch delegate then calls
        // OnTouchFinishedAnimation, so a tap is accepted only after the animation has finished.
        m_cheerAnimation.SetCallback(new EventDelegate.Callback(OnFinishedAnimation));

        m_checkTouch = transform.GetSafeComponent<CheckTouch>();
        EventDelegate.Set(m_checkTouch.GetDelegate(), new EventDelegate.Callback(OnTouchFinishedAnimation));

        // For example, a friend with cheer true gets a disabled collider and a visible cover
        // straight away.
        m_isEnableCheer = !MenuController.GetFriendTheaterData().friendData.cheer;
        EnableCheerBtn(m_isEnableCheer);

        transform.SafeFind("Header/Title/Name")
            .GetSafeComponent<UILabel>().text
            = MenuController.GetFriendTheaterData().friendData.name;

        // Kept for the friend request result messages.
        m_userName = MenuController.GetFriendTheaterData().friendData.name;

        transform.SafeFind("Header/Title/Rank")
            .GetSafeComponent<UILabel>().text
            = MenuController.GetFriendTheaterData().friendData.level.ToString();

        // An agreeId of 0 means no event title, so EventTitleBase is left in whatever state it was
        // in.
        if (MenuController.GetFriendTheaterData().friendData.agreeId != 0)
        {
            DORVELIOCmnLib.EVENT_TITLE_INFO eventTitleInfo = Singleton<DORVELIOCmnLib>.GetInstance().GetEventTitleInfo(MenuController.GetFriendTheaterData().friendData.agreeId);

            transform.SafeFind("Footer/EventTitleBase").gameObject.SetActive(true);

            // Rarity is used directly as an index into the two title arrays, so it must be 0 to 3.
            Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(
                transform.SafeFind("Footer/EventTitleBase/TitleSpr")
                .GetSafeComponent<UISprite>(),
                this.titlePlateSpriteName[eventTitleInfo.rarity]
            );

            transform.SafeFind("Footer/EventTitleBase/TitleSpr/TitleLabel")
                .GetSafeComponent<UILabel>().text = eventTitleInfo.name;

            transform.SafeFind("Footer/EventTitleBase/TitleSpr/TitleLabel")
            .GetSafeComponent<UILabel>().effectColor = this.titlePlateShadowColor[eventTitleInfo.rarity];
        }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Fills the cheer animation from UserStatus.orderCheer: comment bubble sprite and text, one
    /// reward line and the voice. It returns at once if there is no cheer result.
    /// </summary>
    private void SetCheerReword()
    {
        if (Singleton<UserStatus>.GetInstance().orderCheer == null)
        {
            return;
        }

        Transform addCheerTrans = m_cheerAnimation.transform;

        // For example, friendlyLevel 0 becomes 1 and uses Visit_Fukidasi_1; a level of 5 becomes 3
        // and uses Visit_Fukidasi_3.
        int rank = Mathf.Clamp(Singleton<UserStatus>.GetInstance().orderCheer.friendlyLevel, 1, 3);
        Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(
            addCheerTrans.SafeFind("Comment").GetSafeComponent<UISprite>(),
            cheerBackSpriteNameList[rank - 1]);

        string text = Singleton<UserStatus>.GetInstance().orderCheer.talkText;
        // Fallback text shown when the master data has no talk text.
        if (text == null) { text = "マスタデータが未設定です。"; }

        addCheerTrans.SafeFind("Comment/Label").GetSafeComponent<UILabel>().text
            = text;

        int gatya = 0;
        int ap = 0;
        string itemAssetPath = null;
        string itemName = null;

        // Gacha and stamina amounts are summed over all assets. For items only the last item's
        // path and name are kept.
        foreach (AssetData.Asset asset in Singleton<UserStatus>.GetInstance().orderCheer.assets)
        {
            switch ((AssetData.TYPE)asset.assetType)
            {
                case AssetData.TYPE.GACHA:
                    gatya += asset.assetNum;
                    break;
                case AssetData.TYPE.STAMINA:
                    ap += asset.assetNum;
                    break;
                case AssetData.TYPE.ITEM:
                    itemAssetPath = Singleton<DORVELIOCmnLib>.GetInstance().GetAssetNameFromLocalMaster((AssetData.TYPE)asset.assetType, asset.assetId);
                    itemName = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)asset.assetType, asset.assetId);
                    break;
            }
        }

        // Priority: gacha points by default, AP if any stamina was given, item if any item was
        // given. For example, gacha 10 and ap 5 shows the AP line with 5.
        REWORD_TYPE rewordType = REWORD_TYPE.GATYA_PT;
        int rewordValue = gatya;

        if (ap > 0)
        {
            rewordValue = ap;
            rewordType = REWORD_TYPE.AP;
        }

        if (itemAssetPath != null)
        {
            rewordValue = ap;
            rewordType = REWORD_TYPE.ITEM;
        }

        UILabel infoFront = addCheerTrans.SafeFind("InfoGet/LabelFront").GetSafeComponent<UILabel>();
        UILabel infoNum = addCheerTrans.SafeFind("InfoGet/LabelNum").GetSafeComponent<UILabel>();
        UILabel infoBack = addCheerTrans.SafeFind("InfoGet/LabelBack").GetSafeComponent<UILabel>();

        // Gacha and AP rename InfoItem with a leading "!". Items rename InfoGet that way only when
        // the value is zero.
        switch (rewordType)
        {
            case REWORD_TYPE.GATYA_PT:
                addCheerTrans.SafeFind("InfoItem").name
                    = "!" + addCheerTrans.SafeFind("InfoItem").name;
                infoFront.text = "ガチャＰｔを";
                infoNum.text = rewordValue.ToString();
                infoBack.text = "ＧＥＴ！";
                break;
            // Only the number is set here; the front and back labels keep the text they already
            // have.
            case REWORD_TYPE.AP:
                addCheerTrans.SafeFind("InfoItem").name
                    = "!" + addCheerTrans.SafeFind("InfoItem").name;
                infoNum.text = rewordValue.ToString();
                break;
            case REWORD_TYPE.ITEM:
                if(rewordValue == 0)
                {
                    addCheerTrans.SafeFind("InfoGet").name
                   = "!" + addCheerTrans.SafeFind("InfoGet").name;
                }

                infoNum.text = rewordValue.ToString();
                addCheerTrans.SafeFind("InfoItem/LabelInfo")
                    .GetSafeComponent<UILabel>().text = "「" + itemName + "」をＧＥＴ！";

                m_itemIconTex
                    = addCheerTrans.SafeFind("InfoItem/IconItem")
                    .GetSafeComponent<UITexture>();

                // Loads the item icon asynchronously into InfoItem/IconItem, using the path looked
                // up from the local master.
                new TextureAssetCallBack(ref m_itemIconTex, itemAssetPath, null);

                break;
        }

        // 音再生
        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE(Singleton<UserStatus>.GetInstance().orderCheer.voice, AdxSoundManager.CueSheetType.VOICE);
    }
    /// <summary>
    /// Enabling turns the collider on and hides the cover; disabling does the reverse. It returns
    /// when the collider is null, which is the non-friend case.
    /// </summary>
    private void EnableCheerBtn(bool isEnable_)
    {
        if (m_cheerBtnCollider == null) { return; }

        if (isEnable_)
        {
            m_cheerBtnCollider.enabled = true;
            m_cheerCover.gameObject.SetActive(false);
        }
        else
        {
            m_cheerBtnCollider.enabled = false;
            m_cheerCover.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Changes the collider only and leaves the cover as it is.
    /// </summary>
    public void EnableCheerCollider(bool isEnable_) { m_cheerBtnCollider.enabled = isEnable_; }




    // 応援ボタン
    public void OnClickedCheer()
    {
        // Works as a toggle: opening the stamp select shows a cancel sprite and hides the header
        // and other buttons, and closing reverses each step.
        if (!m_stampSelectMain.IsOpen())
        {
            Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_cheerBtn, "Visit_Btn_Cancel");
            m_stampSelectMain.Open();

            HeaderClose();
            OtherBtnClose();
        }
        else
        {
            Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_cheerBtn, "Visit_Btn_Cheer");
            m_stampSelectMain.Close();

            OtherBtnOpen();
            HeaderOpen();

        }
    }

    // スタンプ決まってるのでこの処理始めますよー！的
    public void ExecCheer()
    {
        // Sends the cheer request with the chosen stamp id and position, then raises the guard
        // mask; Update handles the result once RequestManager stops requesting.
        MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.EFC_CHEER);

        FriendTheatreStampSelectMain.SET_STAMP_INFO stampInfo = m_stampSelectMain.GetSetStampInfo();

        // リクエスト送信
        MonoSingleton<RequestManager>.GetInstance()
            .RequestOrderCheerFriendTheatre((int)MenuController.GetFriendTheaterData().friendData.id, stampInfo.stampId, stampInfo.posX, stampInfo.posY);

        m_requestType = REQUEST_TYPE.CHEER;
        // The mask stays up until Update finds no cheer result or OnTouchFinishedAnimation runs.
        m_cheerGuardMask.gameObject.SetActive(true);
    }

    // 演出再生終わった
    public void OnFinishedAnimation()
    {
        m_checkTouch.enabled = true;
    }
    /// <summary>
    /// Ends the cheer: the button sprite goes back to cheer, the animation and mask are hidden, the
    /// header and buttons reopen, and the cheer button stays disabled for the rest of this visit.
    /// </summary>
    public void OnTouchFinishedAnimation()
    {
        // こっち戻す
        Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_cheerBtn, "Visit_Btn_Cheer");

        m_cheerAnimation.gameObject.SetActive(false);
        m_cheerGuardMask.gameObject.SetActive(false);

        m_isEnableCheer = false;
        EnableCheerBtn(m_isEnableCheer);

        OtherBtnOpen();
        HeaderOpen();
        Open();
    }

    // フッター開閉系
    public void Open() { m_dispFooter.Show(); }
    public void Close() { m_dispFooter.Hide(); }

    // ヘッダー開閉
    public void HeaderOpen() { m_dispHeader.Show(); }
    public void HeaderClose() { m_dispHeader.Hide(); }

    public void OtherBtnOpen()
    {
        m_dispOtherBtn.Show();
    }
    public void OtherBtnClose()
    {
        m_dispOtherBtn.Hide();
    }

    // ホーム帰る
    public void OnClickedReturn() { MenuController.SetStartTheaterMode(MenuController.START_THEATER_MODE.DEBUG); TheaterComponent.GetInstance().menuCommonDisp.SetChangeHome(false); }
    public void OnClickedProfile()
    {
        TheaterComponent.GetInstance().menuCommonDisp.OpenProfileFriend(MenuController.GetFriendTheaterData().friendData);
    }
    public void OnClickedNextFriend()
    {
        // Opens the friend list through the scene's FriendTheatreBaseMain.
        SceneMainComponent<FriendTheatreBaseMain>().OpenFriendList();
    }

    /// <summary>
    /// Moves to the friend after the current one in the list, going back to the first after the
    /// last. If the current player is not in the list, nothing is stored and the scene stays.
    /// </summary>
    public void OnClickedNextFriendAuto()
    {
        PlayerData.Friend friend = null;

        if (Singleton<UserStatus>.GetInstance().playerFriends != null)
        {
            // 現在フレンドから次のフレンドに移動
            for (int loop = 0; loop < Singleton<UserStatus>.GetInstance().playerFriends.Count; loop++)
            {
                PlayerData.Friend it = Singleton<UserStatus>.GetInstance().playerFriends[loop];

                if (it.id == MenuController.GetFriendTheaterData().friendData.id)
                {
                    // For example, with friends [A, B, C], current B moves to C and current C
                    // wraps to A.
                    if (loop + 1 < Singleton<UserStatus>.GetInstance().playerFriends.Count)
                    {
                        friend = Singleton<UserStatus>.GetInstance().playerFriends[loop + 1];
                    }
                    else
                    {
                        friend = Singleton<UserStatus>.GetInstance().playerFriends[0];
                    }

                    break;
                }
            }

            if (friend == null) { return; }

            MenuController.FriendTheaterData friendTheaterData = new MenuController.FriendTheaterData();
            friendTheaterData.friendData = friend;
            // The new friend data replaces the stored one, and SetChangeHomeFriend is asked to
            // change scenes with it.
            MenuController.SetFriendTheaterData(friendTheaterData);
            TheaterComponent.GetInstance().menuCommonDisp.SetChangeHomeFriend(false);
        }
    }

    // コメントテキスト押したー！
    public void OnClickedTheatreLook()
    {
        // Hides the header, footer and comment so the theatre can be viewed, then adds a task that
        // brings them back.
        m_dispHeader.Hide();
        m_dispFooter.Hide();

        m_dispComment.Hide();

        // CheckTapLookFinish is passed as the task and returns true only after it has restored the
        // panels.
        AddTask(CheckTapLookFinish, null, null);
    }

    // 劇場をみる終わった
    private bool CheckTapLookFinish(object value_)
    {
        // Waits while either tween component is still enabled, and only then checks for a tap.
        if (m_dispHeader.enabled || m_dispFooter.enabled)
        {
            return false;
        }

        if (!Singleton<DorviTra>.GetInstance().IsTapTrigger())
        {
            return false;
        }

        m_dispHeader.Show();
        m_dispFooter.Show();
        m_dispComment.Show();

        return true;
    }

    // フレンド申請
    public void OnClickedOrderFriend()
    {
        // Request runs RequestOrderFriendReq and then OnFinishedRequestOrderFriendReq; the mask
        // raised here is lowered in that callback.
        Request(RequestOrderFriendReq, OnFinishedRequestOrderFriendReq);
        
        m_cheerGuardMask.gameObject.SetActive(true);
    }
    private void RequestOrderFriendReq()
    {
        List<ulong> friendList_ = new List<ulong>();
        MenuController.FriendTheaterData data = MenuController.GetFriendTheaterData();

        friendList_.Add(data.friendData.id);

        // Sends one id with the SEARCH status.
        MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReq(friendList_, PlayerData.FRIEND_REQ_STAT.SEARCH);
    }
    private void OnFinishedRequestOrderFriendReq()
    {
        m_cheerGuardMask.gameObject.SetActive(false);

        // The dialog button is rebound to close the dialog before any result text is opened.
        EventDelegate.Set(
            DialogBuilder().AccessComponent<UIButtonCustom>("BtnBase").onClick,
            OnDecideFriendOrderResultDialog);

        // Only the first result is read, because exactly one id was sent. A result not listed here
        // opens no dialog.
        switch (Singleton<UserStatus>.GetInstance().orderFriendReq[0])
        {
            case OrderData.FRIEND_RESULT.NO:
                DialogBuilder().PartsAllActive(true).ChangeLabel(
                    "MessageBaseLabel", "フレンド申請が遅れませんでした。\n通信環境の良い場所で再度お試しください。")
                    .Open();
                break;
            case OrderData.FRIEND_RESULT.SUCCESS:
                DialogBuilder().PartsAllActive(true).ChangeLabel(
                    "MessageBaseLabel", m_userName + " さんに\nフレンド申請を送りました。")
                    .Open();
                break;
            case OrderData.FRIEND_RESULT.REQUESTED:
                DialogBuilder().PartsAllActive(true).ChangeLabel(
                    "MessageBaseLabel", "既にフレンド申請済みです。")
                    .Open();
                break;
            case OrderData.FRIEND_RESULT.OVER_BY_SELF:
                DialogBuilder().PartsAllActive(true).ChangeLabel(
                    "MessageBaseLabel", "フレンド数がMAXのため\n申請を送れません。")
                    .Open();
                break;
            case OrderData.FRIEND_RESULT.OVER_BY_FRIEND:
                DialogBuilder().PartsAllActive(true).ChangeLabel(
                    "MessageBaseLabel", m_userName + " さんのフレンド数が\nMAXのため申請を送れません。")
                    .Open();
                break;
            case OrderData.FRIEND_RESULT.ALREADY:
                DialogBuilder().PartsAllActive(true).ChangeLabel(
                    "MessageBaseLabel", "既にフレンドのユーザーです。")
                    .Open();
                break;

            case OrderData.FRIEND_RESULT.ERROR:
                DialogBuilder().PartsAllActive(true).ChangeLabel(
                    "MessageBaseLabel", "エラーが発生しました。\n通信環境の良い場所で再度お試しください。")
                    .Open();
                break;
        }
    }

    private void OnDecideFriendOrderResultDialog()
    {
        DialogBuilder().Close();
    }

    void Update()
    {
        if (m_requestType == REQUEST_TYPE.NONE) { return; }
        // Returns early each frame while a request is in flight, so the result is read only after
        // it has finished.
        if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()) { return; }

        switch (m_requestType)
        {
            case REQUEST_TYPE.CHEER:
                // A null cheer result disables the cheer button and lowers the mask without
                // playing the animation.
                if (Singleton<UserStatus>.GetInstance().orderCheer == null)
                {
                    EnableCheerBtn(false);
                    m_cheerGuardMask.gameObject.SetActive(false);
                }
                else
                {
                    // 演出用のセッティング
                    SetCheerReword();

                    // 応援演出再生
                    m_cheerAnimation.gameObject.SetActive(true);
                }
                break;
        }

        // Reset after handling, so the result is not processed again on the next frame.
        m_requestType = REQUEST_TYPE.NONE;
        return;
    }
}
