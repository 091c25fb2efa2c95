/*
 * Runs a profile screen with three panels: profile, comment and invite. Setting looks up its child
 * UI objects on the first call, then fills labels and textures from a profile record. It also
 * shows or hides the tab frame and edit buttons depending on whether the profile is a friend's.
 * Tab clicks and the return button fade panels in and out with alpha tweens, and the tweens'
 * finish callbacks deactivate panels that have faded out and swap the invite background. An edit
 * goes through the input dialog: OnFinishedEdit writes the result into the matching label and
 * queues one request kind, then Update sends it, shows a guard mask and polls RequestManager until
 * it is idle. The labels hold the values that are sent, so GetSettingText and AllRequest read them
 * back directly.
 */
using System.Collections.Generic;
using UnityEngine;

// --------------------------------------------------------------------------------
// 
//  プロフィール画面
// 
// --------------------------------------------------------------------------------
public class ProfilePlaneBaseMain : MonoBehaviour
{
    /// <summary>
    /// Plain holder for five label texts; GetSettingText creates a fresh instance on each call, and
    /// nothing else in this class keeps one.
    /// </summary>
    public class SETTING_TEXT
    {
        public string name;
        public string nameReal;
        public string myselfComment;
        public string thxComment;
        public string comment;
    }

    /// <summary>
    /// Which panel is in front. OnClickTab and OnClickReturn read it as the previous state to
    /// decide which other tab to toggle and which tween to run.
    /// </summary>
    private enum INFO_MODE
    {
        PROFILE,
        COMMENT,
        INVITE,
    }

    /// <summary>
    /// Public because it is passed to ProfileInputCtrl.Setting. It is kept in m_inputMode from
    /// OnClickEditBtn until the dialog calls back OnFinishedEdit.
    /// </summary>
    public enum INPUT_MODE
    {
        NAME,
        CHARA_NAME,
        COMMENT,
        GO,
        WELCOME,
    }
    
    /// <summary>
    /// One entry per INPUT_MODE value; each entry in m_requestOrder selects which RequestManager
    /// call Update makes.
    /// </summary>
    private enum REQUEST_ORDER
    {
        NAME,
        CHARA_NAME,
        COMMENT,
        GO,
        WELCOME,
    }

    /// <summary>
    /// State stepped by Update: EDIT is idle, REQUEST sends the queued requests once, and CONNECT
    /// waits for the request manager to go idle.
    /// </summary>
    private enum MODE
    {
        EDIT,
        REQUEST,
        CONNECT,
        NG_WORD,
    }

    private TabSwitchAction m_profileTab;
    private TabSwitchAction m_commentTab;
    private TabSwitchAction m_inviteTab;
    private TweenAlpha m_dispProfileInfo;
    private TweenAlpha m_dispCommentInfo;
    private TweenAlpha m_dispInvite;
    private UILabel m_dispProfileLabel;
    private UILabel m_dispCommentGoLabel;
    private UILabel m_dispCommentWelcomeLabel;
    private UILabel m_dispNameLabel;
    private UILabel m_dispNameCharaLabel;
    private UILabel m_dispRankLabel;
    private UITexture m_charaTex;
    private UITexture[] m_rankCharaTex;
    private UILabel[] m_rankNameLabel;
    private UILabel[] m_rankPointLabel;
    private UIButtonCustom m_nameChangeBtn;
    private ProfileInputCtrl m_inputDlgCtrl;
    private Transform m_tabFrame;
    /// <summary>
    /// The five edit buttons, shown or hidden together by the friend flag in Setting.
    /// </summary>
    private Transform[] m_btnList;
    private Transform m_connectGuardMask;
    private MenuCommonDisp m_menuCommonDisp;
    /// <summary>
    /// Indexed directly by a ranking entry's charaId in Setting, so only ids 0 to 7 resolve to an
    /// asset name.
    /// </summary>
    private string[] charaIconAssetName = { "", "pchara_s_01", "pchara_s_02", "pchara_s_03", "pchara_s_04", "pchara_s_05", "pchara_s_06", "pchara_s_07" };

    private UILabel m_dispInviteNameLabel;
    private UILabel m_dispInviteRankLabel;
    private UILabel m_dispInviteIDLabel;
    private UILabel m_dispInviteProfileLabel;
    private UITexture[] m_inviteRankCharaTex;
    private UILabel[] m_inviteRankNameLabel;
    private UILabel[] m_inviteRankPointLabel;
    private SDCharaCtrl m_inviteSDCharaCtrl;
    private Transform m_bgTr;
    private UITexture m_inviteBgTex;
    private UITexture[] m_inviteDeckCardTexList;
    /// <summary>
    /// Setting picks one of these two names at random for the invite background texture.
    /// </summary>
    private string[] bgTexAssetName = { "backstage_bg", "gacha_bg_common_base" };

    private INFO_MODE m_infoMode;
    private INPUT_MODE m_inputMode;

    /// <summary>
    /// Rebuilt with a single entry by each OnFinishedEdit and read once by Update in REQUEST mode.
    /// </summary>
    private List<REQUEST_ORDER> m_requestOrder;

    private MODE m_mode;

    /// <summary>
    /// Every lookup sits behind the m_inputDlgCtrl null check, so only the first call walks the
    /// hierarchy and later calls only refresh content. The parent must contain InputDialogBase and
    /// ConnectGuardMask, and the grandparent may hold MenuCommonDisp.
    /// </summary>
    public void Setting( ProfileCtrl.PROFILE_INFO info_, bool isFriend_ )
    {
        // オブジェクト格納
        if( m_inputDlgCtrl == null )
        {
            // Besides holding the dialog, this field serves as the flag that the lookup block has
            // already run.
            m_inputDlgCtrl = base.transform.parent.SafeFind("InputDialogBase").GetSafeComponent<ProfileInputCtrl>();

            // 自分のプロフィール
            m_charaTex = base.transform.SafeFind("LeaderCardTex").GetSafeComponent<UITexture>();
            m_profileTab = base.transform.SafeFind("InfoFrame/TabFrame/ProfileTab").GetSafeComponent<TabSwitchAction>();
            m_commentTab = base.transform.SafeFind("InfoFrame/TabFrame/CommentTab").GetSafeComponent<TabSwitchAction>();
            m_inviteTab = base.transform.SafeFind("InfoFrame/TabFrame/InviteTab").GetSafeComponent<TabSwitchAction>();

            m_dispProfileInfo = base.transform.SafeFind("InfoFrame/StatusFrame/ProfileInfoBase").GetSafeComponent<TweenAlpha>();
            m_dispNameLabel = m_dispProfileInfo.transform.SafeFind( "NameBase/NameLabel" ).GetSafeComponent<UILabel>();
            m_dispNameCharaLabel = m_dispProfileInfo.transform.SafeFind("NameBase/NameCharaLabel").GetSafeComponent<UILabel>();
            m_dispRankLabel = m_dispProfileInfo.transform.SafeFind("NameBase/RankLabel").GetSafeComponent<UILabel>();
            m_nameChangeBtn = m_dispProfileInfo.transform.SafeFind( "NameBase/NameChangeBtn" ).GetSafeComponent<UIButtonCustom>();

            m_dispProfileLabel = m_dispProfileInfo.transform.SafeFind("EditBase/CommentLabel").GetSafeComponent<UILabel>();
            m_rankCharaTex = new UITexture[3];
            m_rankNameLabel = new UILabel[3];
            m_rankPointLabel = new UILabel[3];
            // Three ranking slots. The path number is i + 1, so i = 0 builds
            // "RankBase/Rank_1/LeaderTex".
            for( int i = 0; i < 3; ++i )
            {
                string str = "RankBase/Rank_" + ( i + 1 ) + "/LeaderTex";
                m_rankCharaTex[ i ] = m_dispProfileInfo.transform.SafeFind( str ).GetSafeComponent<UITexture>();
                str = "RankBase/Rank_" + ( i + 1 ) + "/NameLabel";
                m_rankNameLabel[ i ] = m_dispProfileInfo.transform.SafeFind( str ).GetSafeComponent<UILabel>();
                str = "RankBase/Rank_" + ( i + 1 ) + "/LoveLabel";
                m_rankPointLabel[ i ] = m_dispProfileInfo.transform.SafeFind( str ).GetSafeComponent<UILabel>();
            }

            m_dispCommentInfo = base.transform.SafeFind("InfoFrame/StatusFrame/CommentInfoBase").GetSafeComponent<TweenAlpha>();
            m_dispCommentGoLabel = m_dispCommentInfo.transform.SafeFind("GoMessageEditBase/Board/Label").GetSafeComponent<UILabel>();
            m_dispCommentWelcomeLabel = m_dispCommentInfo.transform.SafeFind("WelcomeMessageEditBase/Board/Label").GetSafeComponent<UILabel>();
            
            // ボタン一覧
            m_tabFrame = base.transform.SafeFind( "InfoFrame/TabFrame" );
            // Indexes 0 to 4 only matter as a group, for the SetActive loops below.
            m_btnList = new Transform[ 5 ];
            m_btnList[ 0 ] = m_dispProfileInfo.transform.SafeFind( "NameBase/NameChangeBtn" );
            m_btnList[ 1 ] = m_dispProfileInfo.transform.SafeFind( "NameBase/NameCharaChangeBtn" );
            m_btnList[ 2 ] = m_dispProfileInfo.transform.SafeFind( "EditBase/CommentChangeBtn" );
            m_btnList[ 3 ] = m_dispCommentInfo.transform.SafeFind( "GoMessageEditBase/GoMsgChangeBtn" );
            m_btnList[ 4 ] = m_dispCommentInfo.transform.SafeFind( "WelcomeMessageEditBase/WelcomeMsgChangeBtn" );

            m_connectGuardMask = base.transform.parent.SafeFind( "ConnectGuardMask" );

            // 招待
            m_dispInvite = base.transform.SafeFind("InfoFrame/StatusFrame/InviteBase").GetSafeComponent<TweenAlpha>();
            m_dispInviteNameLabel = m_dispInvite.transform.SafeFind("NameBase/NameLabel").GetSafeComponent<UILabel>();
            m_dispInviteRankLabel = m_dispInvite.transform.SafeFind("NameBase/RankLabel").GetSafeComponent<UILabel>();
            m_dispInviteIDLabel = m_dispInvite.transform.SafeFind("NameBase/IDLabel").GetSafeComponent<UILabel>();
            m_dispInviteProfileLabel = m_dispInvite.transform.SafeFind("EditBase/CommentLabel").GetSafeComponent<UILabel>();
            m_inviteDeckCardTexList = new UITexture[7];
            // Deck slots are numbered from zero, CardTex_0 to CardTex_6, unlike the ranking slots.
            for( int i = 0; i < 7; ++i )
            {
                m_inviteDeckCardTexList[ i ] = m_dispInvite.transform.SafeFind( "DeckBase/CardBase/CardTex_" + i ).GetSafeComponent<UITexture>();
            }
            m_inviteSDCharaCtrl = m_dispInvite.transform.SafeFind( "CharaBase/SDChara" ).GetSafeComponent<SDCharaCtrl>();


            // Uses plain GetComponent, so the result can be null; Update checks for null before
            // calling SetName.
            m_menuCommonDisp = base.transform.parent.parent.GetComponent<MenuCommonDisp>();

        }

        // フレンドだったらタブボタンを切る
        if (isFriend_ == true)
        {
            // For a friend's profile the tabs and every edit button are hidden, which leaves only
            // the profile panel to view; the else branch turns them back on, because this object
            // is reused between calls.
            m_tabFrame.gameObject.SetActive(false);
            foreach (var btn in m_btnList)
            {
                btn.gameObject.SetActive(false);
            }
        }
        else
        {
            m_tabFrame.gameObject.SetActive(true);
            foreach (var btn in m_btnList)
            {
                btn.gameObject.SetActive(true);
            }
        }

        // アイコン出揃い
        if ( info_.leaderCardId != -1 )
        {
            // A leader card id of -1 means no card, and the previous texture stays. Otherwise, for
            // example, id 12 loads "card_c_12" with no finish callback.
            new TextureAssetCallBack( ref m_charaTex, "card_c_" + info_.leaderCardId, null );
        }

        // 自分のプロファイル
        m_dispNameLabel.text = info_.name;
        m_dispNameCharaLabel.text = info_.charaName;
        m_dispRankLabel.text = info_.rank.ToString();
        
        // An empty text leaves the label as it was, so on reuse the earlier text or the prefab's
        // default stays visible.
        if( info_.profileText != string.Empty )
        {
            m_dispProfileLabel.text = info_.profileText;
        }
        if( info_.goOutText != string.Empty )
        {
            m_dispCommentGoLabel.text = info_.goOutText;
        }
        if( info_.welcomeText != string.Empty)
        {
            m_dispCommentWelcomeLabel.text = info_.welcomeText;
        }
        if( info_.rankList != null )
        {
            for( int i = 0; i < 3; ++i )
            {
                // The first three entries of rankList are read, so a non-null list needs at least
                // three. OnFinishedLoadIcon hides each slot's loading indicator once its icon
                // arrives.
                new TextureAssetCallBack( ref m_rankCharaTex[ i ],  charaIconAssetName[ info_.rankList[ i ].charaId ], OnFinishedLoadIcon );
                m_rankNameLabel[ i ].text = info_.rankList[ i ].name;
                m_rankPointLabel[ i ].text = info_.rankList[ i ].lovePt.ToString();
            }
        }

        // 招待
        m_dispInviteNameLabel.text = info_.name;
        m_dispInviteRankLabel.text = info_.rank.ToString();
        // The ID always comes from the local user's status, not from info_, so the invite panel
        // shows the viewer's own ID.
        m_dispInviteIDLabel.text = "[000000]あなたのユーザーID：" + Utility.ColorMainPinkUpStr + Singleton<UserStatus>.GetInstance().playerBasic.publicId;
        if( info_.profileText != string.Empty )
        {
            m_dispInviteProfileLabel.text = info_.profileText;
        }
        // 招待のデッキ作る
        for( int i = 0; i < 7; ++i )
        {
            // mainDeckCardId needs at least seven entries; a slot holding -1 keeps whatever
            // texture it already had.
            if( info_.mainDeckCardId[ i ] != -1 )
            {
                new TextureAssetCallBack( ref m_inviteDeckCardTexList[ i ], "card_m_" + info_.mainDeckCardId[ i ], null );
            }
        }
        // 招待の背景作る
        m_inviteSDCharaCtrl.CreateReserveModel( Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter );
        // Unlike the fields cached above, these two are looked up again on every call.
        m_bgTr = base.transform.SafeFind( "Bg/BgIdle1" );
        m_inviteBgTex = base.transform.SafeFind( "Bg/InviteBgTex" ).GetSafeComponent<UITexture>();
        // The int overload of Random.Range excludes its upper bound, so rand is 0 or 1, one index
        // per name in bgTexAssetName.
        int rand = Random.Range( 0, 2 );
        new TextureAssetCallBack( ref m_inviteBgTex, bgTexAssetName[ rand ], null );

        // Each Setting starts on the profile panel. Only the profile tab is switched on here; the
        // other tabs are not touched.
        m_infoMode = INFO_MODE.PROFILE;
        m_profileTab.SwitchOn();

        // Leaves Update idle until an edit completes.
        m_mode = MODE.EDIT;
    }

    /// <summary>
    /// Finish callback from TextureAssetCallBack. It expects a child named LoadingIcon under the
    /// loaded texture.
    /// </summary>
    private void OnFinishedLoadIcon( UITexture tex_ )
    {
        tex_.transform.SafeFind( "LoadingIcon" ).gameObject.SetActive( false );
    }

    /// <summary>
    /// Snapshot of the current label texts. comment takes the go message label and thxComment the
    /// welcome label.
    /// </summary>
    public SETTING_TEXT GetSettingText()
    {
        // Reads the labels, so it already reflects edits applied by OnFinishedEdit, even before
        // the server request finishes.
        var ret = new SETTING_TEXT();
        ret.name = m_dispNameLabel.text;
        ret.nameReal = m_dispNameCharaLabel.text;
        ret.myselfComment = m_dispProfileLabel.text;
        ret.comment = m_dispCommentGoLabel.text;
        ret.thxComment = m_dispCommentWelcomeLabel.text;

        return ret;
    }

    /// <summary>
    /// 変更を反映
    /// </summary>
    public void AllRequest()
    {
        // Sends all five fields without checking which changed. Unlike the Update path, it neither
        // shows the guard mask nor enters CONNECT.
        MonoSingleton<RequestManager>.GetInstance()
            .RequestOrderEntryPlayerName( m_dispNameLabel.text, true, true, true );
        MonoSingleton<RequestManager>.GetInstance()
            .RequestOrderEntryPlayerNameReal( m_dispNameCharaLabel.text, true, true, true );
        MonoSingleton<RequestManager>.GetInstance()
            .RequestOrderEntryPlayerMyselfComment( m_dispProfileLabel.text, true, true, true );
        MonoSingleton<RequestManager>.GetInstance()
            .RequestOrderEntryPlayerComment( m_dispCommentGoLabel.text, true, true, true );
        MonoSingleton<RequestManager>.GetInstance()
            .RequestOrderEntryPlayerThxComment( m_dispCommentWelcomeLabel.text, true, true, true );
    }

    /// <summary>
    /// 情報タブ切り替えボタン押し
    /// </summary>
    public void OnClickTab()
    {
        // The sound plays before the early returns below, so clicking the tab that is already
        // active still plays it.
        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false );

        INFO_MODE prevMode = m_infoMode;

        // Dispatch is on the clicked button's GameObject name, so the tabs must be named exactly
        // ProfileTab, CommentTab and InviteTab.
        switch( UIButton.current.name )
        {
            // プロフィール
            case "ProfileTab":
                if( m_infoMode == INFO_MODE.PROFILE )
                {
                    return;
                }

                // The new tab and the previously active tab are each toggled once, which moves the
                // selected look from one to the other.
                m_profileTab.Switch();
                if( prevMode == INFO_MODE.COMMENT )
                {
                    m_commentTab.Switch();
                }
                else if( prevMode == INFO_MODE.INVITE )
                {
                    m_inviteTab.Switch();
                }
                
                m_infoMode = INFO_MODE.PROFILE;

                // The panel is activated before its tween plays, so a panel deactivated at alpha 0
                // can fade back in. The profile panel is shown with PlayReverse and hidden with
                // PlayForward, the opposite of the comment and invite panels; its forward
                // direction fades it out.
                m_dispProfileInfo.gameObject.SetActive( true );
                m_dispProfileInfo.PlayReverse();
                if( prevMode == INFO_MODE.COMMENT )
                {
                    m_dispCommentInfo.PlayReverse();
                }
                else if( prevMode == INFO_MODE.INVITE )
                {
                    // Leaving the invite panel restores the idle background at once, without
                    // waiting for the fade-out to finish.
                    m_bgTr.gameObject.SetActive( true );
                    m_inviteBgTex.gameObject.SetActive( false );
                    m_dispInvite.PlayReverse();
                }

                break;

            // コメント
            case "CommentTab":
                if( m_infoMode == INFO_MODE.COMMENT )
                {
                    return;
                }

                m_commentTab.Switch();
                if( prevMode == INFO_MODE.PROFILE )
                {
                    m_profileTab.Switch();
                }
                else if( prevMode == INFO_MODE.INVITE )
                {
                    m_inviteTab.Switch();
                }

                m_infoMode = INFO_MODE.COMMENT;
                m_dispCommentInfo.gameObject.SetActive( true );
                m_dispCommentInfo.PlayForward();
                if( prevMode == INFO_MODE.PROFILE )
                {
                    m_dispProfileInfo.PlayForward();
                }
                else if( prevMode == INFO_MODE.INVITE )
                {
                    m_bgTr.gameObject.SetActive( true );
                    m_inviteBgTex.gameObject.SetActive( false );
                    m_dispInvite.PlayReverse();
                }
                break;

            // 招待
            case "InviteTab":
                if( m_infoMode == INFO_MODE.INVITE )
                {
                    return;
                }

                // The invite panel takes the name and comment from UserStatus, not from the
                // labels, so label edits whose request has not finished do not show here.
                m_dispInviteNameLabel.text = Singleton<UserStatus>.GetInstance().playerBasic.name;
                m_dispInviteProfileLabel.text = Singleton<UserStatus>.GetInstance().playerBasic.myselfComment;

                // The leader model is built only if none exists yet, so reopening the tab reuses
                // it.
                if( !m_inviteSDCharaCtrl.IsCreateModel() )
                {
                    m_inviteSDCharaCtrl.ChangeIdolModel( Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter );
                }

                m_inviteTab.Switch();
                if( prevMode == INFO_MODE.PROFILE )
                {
                    m_profileTab.Switch();
                }
                else if( prevMode == INFO_MODE.COMMENT )
                {
                    m_commentTab.Switch();
                }

                m_infoMode = INFO_MODE.INVITE;
                m_dispInvite.gameObject.SetActive( true );
                m_dispInvite.PlayForward();
                if( prevMode == INFO_MODE.PROFILE )
                {
                    m_dispProfileInfo.PlayForward();
                }
                else if( prevMode == INFO_MODE.COMMENT )
                {
                    m_dispCommentInfo.PlayReverse();
                }

                break;
        }
    }

    /// <summary>
    /// Tween finish callback. Reaching alpha 1 does nothing; reaching exactly 0 deactivates the
    /// panel, and any other value leaves it alone.
    /// </summary>
    public void OnFinishedAlphaProfileInfo()
    {
        // 消えたら
        if( m_dispProfileInfo.value == 1.0f )
        {

        }
        else if( m_dispProfileInfo.value == 0.0f )
        {
            m_dispProfileInfo.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Same rule as the profile panel: the comment panel is deactivated only when its fade ends at
    /// exactly 0.
    /// </summary>
    public void OnFinishedAlphaCommentInfo()
    {
        // 消えたら
        if( m_dispCommentInfo.value == 1.0f )
        {
        }
        else if( m_dispCommentInfo.value == 0.0f )
        {
            m_dispCommentInfo.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// The idle background is swapped for the invite background only after the invite panel has
    /// fully faded in. Leaving the panel undoes the swap immediately.
    /// </summary>
    public void OnFinishedAlphaInvite()
    {
        // 出揃ったら
        if( m_dispInvite.value == 1.0f )
        {
            m_bgTr.gameObject.SetActive( false );
            m_inviteBgTex.gameObject.SetActive( true );
        }
        // 消えたら
        else if( m_dispInvite.value == 0.0f )
        {
            m_dispInvite.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Ignored outside EDIT, so the panels cannot change while a request is queued or in flight.
    /// From the profile panel it only calls SwitchOff on the profile tab.
    /// </summary>
    public void OnClickReturn()
    {
        if( m_mode != MODE.EDIT )
        {
            return;
        }

        // 戻るボタンでCommentから戻ってくるとき
        if( m_infoMode == INFO_MODE.COMMENT )
        {
            // Unlike OnClickTab, this turns off the leaving tab with SwitchOff and does not toggle
            // the profile tab back on.
            m_commentTab.SwitchOff();

            m_infoMode = INFO_MODE.PROFILE;

            // Same show and hide directions as OnClickTab: PlayReverse brings the profile panel in
            // and fades the comment panel out.
            m_dispProfileInfo.gameObject.SetActive( true );
            m_dispProfileInfo.PlayReverse();
            m_dispCommentInfo.PlayReverse();
        }
        // 戻るボタンでInviteから戻ってくるとき
        else if( m_infoMode == INFO_MODE.INVITE )
        {
            m_bgTr.gameObject.SetActive( true );
            m_inviteBgTex.gameObject.SetActive( false );

            m_inviteTab.SwitchOff();

            m_infoMode = INFO_MODE.PROFILE;

            m_dispProfileInfo.gameObject.SetActive( true );
            m_dispProfileInfo.PlayReverse();
            m_dispInvite.PlayReverse();
        }
        else
        {
            m_profileTab.SwitchOff();
        }
    }

    public void OnClickEditBtn()
    {
        // 押されたボタンから入力タイプ取得
        string btnName = UITweener.current.gameObject.transform.parent.name;
        string inputText = string.Empty;
        // The button name is taken from the parent of the tweener's GameObject, so the tween sits
        // on a child of the edit button. An unknown name keeps the previous m_inputMode and opens
        // the dialog with empty text.
        switch( btnName )
        {
            case "NameChangeBtn":
                m_inputMode = INPUT_MODE.NAME;
                inputText = m_dispNameLabel.text;
                break;

            case "NameCharaChangeBtn":
                m_inputMode = INPUT_MODE.CHARA_NAME;
                inputText = m_dispNameCharaLabel.text;
                break;

            case "CommentChangeBtn":
                m_inputMode = INPUT_MODE.COMMENT;
                inputText = m_dispProfileLabel.text;
                break;

            case "GoMsgChangeBtn":
                m_inputMode = INPUT_MODE.GO;
                inputText = m_dispCommentGoLabel.text;
                break;

            case "WelcomeMsgChangeBtn":
                m_inputMode = INPUT_MODE.WELCOME;
                inputText = m_dispCommentWelcomeLabel.text;
                break;
        }

        // 入力ダイアログ起動
        m_inputDlgCtrl.Setting( m_inputMode, inputText, OnFinishedEdit );
    }
    
    /// <summary>
    /// Callback handed to the input dialog. It relies on m_inputMode still holding the value set by
    /// OnClickEditBtn. The label is updated and a request queued even if the text did not change,
    /// and sending waits for the next Update because m_mode becomes REQUEST.
    /// </summary>
    public void OnFinishedEdit()
    {
        // 入力結果反映
        string inputResult = m_inputDlgCtrl.inputResult;

        // 送信対象のリスト作る
        m_requestOrder = new List<REQUEST_ORDER>();
        switch( m_inputMode )
        {
            case INPUT_MODE.NAME:
                m_dispNameLabel.text = inputResult;
                m_requestOrder.Add( REQUEST_ORDER.NAME );
                break;

            case INPUT_MODE.CHARA_NAME:
                m_dispNameCharaLabel.text = inputResult;
                m_requestOrder.Add( REQUEST_ORDER.CHARA_NAME );
                break;

            case INPUT_MODE.COMMENT:
                m_dispProfileLabel.text = inputResult;
                m_requestOrder.Add( REQUEST_ORDER.COMMENT );
                break;

            case INPUT_MODE.GO:
                m_dispCommentGoLabel.text = inputResult;
                m_requestOrder.Add( REQUEST_ORDER.GO );
                break;

            case INPUT_MODE.WELCOME:
                m_dispCommentWelcomeLabel.text = inputResult;
                m_requestOrder.Add( REQUEST_ORDER.WELCOME );
                break;
        }

        m_mode = MODE.REQUEST;
    }

    /// <summary>
    /// Runs the request cycle one step per frame.
    /// </summary>
    void Update()
    {
        switch( m_mode )
        {
            case MODE.EDIT:

                break;

            // Every queued request is issued in a single frame. The mode then moves to CONNECT, so
            // the next frame does not send them again.
            case MODE.REQUEST:
                // 送るよ
                foreach( var req in m_requestOrder )
                {
                    switch( req )
                    {
                        case REQUEST_ORDER.NAME:
                            // Each request reads the label at sending time, which is the text
                            // OnFinishedEdit just wrote.
                            MonoSingleton<RequestManager>.GetInstance()
                                .RequestOrderEntryPlayerName( m_dispNameLabel.text, true, true, true );

                            break;

                        case REQUEST_ORDER.CHARA_NAME:
                            MonoSingleton<RequestManager>.GetInstance()
                                .RequestOrderEntryPlayerNameReal( m_dispNameCharaLabel.text, true, true, true );
                            break;

                        case REQUEST_ORDER.COMMENT:
                            MonoSingleton<RequestManager>.GetInstance()
                                .RequestOrderEntryPlayerMyselfComment( m_dispProfileLabel.text, true, true, true );

                            break;
                        case REQUEST_ORDER.GO:
                            MonoSingleton<RequestManager>.GetInstance()
                                .RequestOrderEntryPlayerComment( m_dispCommentGoLabel.text, true, true, true );

                            break;

                        case REQUEST_ORDER.WELCOME:
                            MonoSingleton<RequestManager>.GetInstance()
                                .RequestOrderEntryPlayerThxComment( m_dispCommentWelcomeLabel.text, true, true, true );

                            break;
                    }
                }

                // The guard mask stays active, blocking input, until CONNECT sees the request
                // manager idle.
                m_connectGuardMask.gameObject.SetActive( true );
                m_mode = MODE.CONNECT;

                break;

            // Polls every frame and returns early while GetIsRequesting is true; there is no time
            // limit, so this state lasts as long as the request manager stays busy.
            case MODE.CONNECT:
                // 通信できた？
                if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true )
                {
                    return;
                }
                Debug.Log( "Profile Change Finished" );

                m_connectGuardMask.gameObject.SetActive( false );

                // プレイヤー名のみ反映
                if (m_menuCommonDisp != null)
                {
                    // Only the player name is pushed to the shared menu display; this is skipped
                    // if the grandparent has no MenuCommonDisp.
                    m_menuCommonDisp.SetName(m_dispNameLabel.text);
                }

                // Returning to EDIT re-enables OnClickReturn and lets the next edit queue a
                // request.
                m_mode = MODE.EDIT;

                break;
        }
    }
}
