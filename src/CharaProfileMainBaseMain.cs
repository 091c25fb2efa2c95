/*
 * Drives a character profile screen for seven main characters shown as pages in a looping scroll
 * view. Awake caches the UI nodes, fills each page's profile and record labels from user and
 * master data, and then sets the starting state. Each frame, Update reads the scroll panel's page
 * number, moves the page dots and arrow icons, and plays the portrait and name plate tweens in two
 * groups. It also swaps the Live2D model once scrolling has stopped. Tab clicks fade the profile
 * and record panels, and other handlers set the mini cast through a request or fade out to the
 * cast view.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharaProfileMainBaseMain : MonoBehaviour
{
    /// <summary>
    /// Scene references set in the inspector; controller supplies the fade used for the cast view,
    /// l2dBase shows the Live2D model, and CastViewBase is the object activated in place of this
    /// screen.
    /// </summary>
    [SerializeField]
    public CharaProfileController controller;
    [SerializeField]
    public LAppModelTheatreBase l2dBase;
    [SerializeField]
    public GameObject CastViewBase;

    // 各画面のオブジェクト
    private TabSwitchAction m_profileTab;
    /// <summary>
    /// Together with m_profileTab, this tab is toggled by Switch() on every tab change.
    /// </summary>
    private TabSwitchAction m_recordTab;
    /// <summary>
    /// One alpha tween per page for the profile panel, indexed by page 0 to 6.
    /// </summary>
    private TweenAlpha[] m_dispProfileInfo;
    /// <summary>
    /// One alpha tween per page for the record panel, indexed the same way as the profile tweens.
    /// </summary>
    private TweenAlpha[] m_dispRecordInfo;
    /// <summary>
    /// Supplies the page dots that SetActivePagePoint rescales.
    /// </summary>
    private PagePositionFrameCtrl m_pagePositionCtrl;

    // スクロール関連
    private const int MAIN_CHARA_MAX = 7;
    /// <summary>
    /// Page index from 0, where the character ID is always this value plus 1.
    /// </summary>
    private int m_nowPage = 0;
    /// <summary>
    /// Source of the page number and of the working, momentum and fitting states that gate page
    /// changes and model swaps.
    /// </summary>
    private ScrollViewLoopCtrl m_scrollPanel;
    /// <summary>
    /// Index 0 is the left arrow's icon and index 1 the right arrow's icon.
    /// </summary>
    private UISprite[] m_scrollBtnCharaIcon;
    /// <summary>
    /// The portrait's TweenPosition sorted by tweenGroup: index 0 is played when the page changes,
    /// and index 1 once the new model is ready.
    /// </summary>
    private TweenPosition[] m_charaTexTween;
    /// <summary>
    /// The name plate's tweens, sorted the same way and always played together with the portrait
    /// tweens.
    /// </summary>
    private TweenPosition[] m_namePlateTween;
    private UITexture m_charaTex;
    private UISprite m_namePlate;
    private UISprite m_charaName;
    /// <summary>
    /// While true, CheckCharaTexIn may update the name plate and start the group 1 tweens.
    /// OnFinishedTweenIn clears it.
    /// </summary>
    private bool m_isChangePageWork = false;
    /// <summary>
    /// Shown only while the scroll panel reports that it is fitting.
    /// </summary>
    private Transform m_guardMask;
    private RequestCtrl m_requestCtrl;
    /// <summary>
    /// Dialog reused for both mini cast messages, with its title and message labels rewritten
    /// before each Open.
    /// </summary>
    private CommonDialogCtrl m_dialogCtrl;

    /// <summary>
    /// The mini cast button's back plate, coloured with the current page's name plate colour.
    /// </summary>
    private UISprite m_miniCastBtnBackSpr;
    /// <summary>
    /// Shows "chibicast_btn_&lt;page&gt;_b" when that page's character is the leader and "_a"
    /// otherwise.
    /// </summary>
    private UISprite m_miniCastBtnSpr;

    /// <summary>
    /// Asset names for the record panel portraits, indexed by page. These four lists each need
    /// MAIN_CHARA_MAX entries.
    /// </summary>
    private string[] charaTexAssetNameList = new string[]{
        "card_c_20001",
        "card_c_20019",
        "card_c_20037",
        "card_c_20055",
        "card_c_20073",
        "card_c_20091",
        "card_c_20109",
    };

    /// <summary>
    /// Arrow icon sprite names, indexed by page.
    /// </summary>
    private string[] scrollBtnCharaSpriteNameList = new string[]{
        "charaprof_next_kyo",
        "charaprof_next_iori",
        "charaprof_next_sousei",
        "charaprof_next_hinata",
        "charaprof_next_takuto",
        "charaprof_next_amane",
        "charaprof_next_subaru",
    };

    /// <summary>
    /// Name plate colours, indexed by page.
    /// </summary>
    private Color[] namePlateColorList = new Color[]{
        DorviTra.GetInstance().Color( 229, 40, 75, 255 ),
        DorviTra.GetInstance().Color( 50, 127, 232, 255 ),
        DorviTra.GetInstance().Color( 63, 219, 225, 255 ),
        DorviTra.GetInstance().Color( 235, 224, 48, 255 ),
        DorviTra.GetInstance().Color( 250, 170, 30, 255 ),
        DorviTra.GetInstance().Color( 198, 80, 227, 255 ),
        DorviTra.GetInstance().Color( 79, 197, 42, 255 ),
    };

    /// <summary>
    /// Name sprite names, indexed by page.
    /// </summary>
    private string[] nameSpriteNameList = new string[]{
        "charaprof_name_kyo",
        "charaprof_name_iori",
        "charaprof_name_sousei",
        "charaprof_name_hinata",
        "charaprof_name_takuto",
        "charaprof_name_amane",
        "charaprof_name_subaru"
    };

    /// <summary>
    /// Finds the UI nodes, fills all seven pages, and then resets the tabs, page and tweens to the
    /// first page.
    /// </summary>
    void Awake()
    {
        if( m_profileTab == null )
        {
            m_guardMask = transform.SafeFind( "GuardMaskPanel" );
            m_requestCtrl = transform.SafeFind( "RequestCtrl" )
                                     .GetSafeComponent<RequestCtrl>();
            m_dialogCtrl = transform.SafeFind( "CommonDialogBase" )
                                    .GetSafeComponent<CommonDialogCtrl>();
            m_miniCastBtnBackSpr = transform.SafeFind( "CharaFrame/NamePlate/MiniCastBtn/BackPlate" )
                                            .GetSafeComponent<UISprite>();
            m_miniCastBtnSpr = m_miniCastBtnBackSpr.transform.SafeFind( "ButtonImage" )
                                                    .GetSafeComponent<UISprite>();

            // At start only leader ID 1 is checked, which gives the page 0 "_b" sprite. Any other
            // leader leaves the button's sprite as it is in the scene.
            if( Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter == 1 ) // 今はキョーをデフォルトに
            {
                DorviTra.GetInstance().ChangeSpriteNGUI( m_miniCastBtnSpr,  "chibicast_btn_0_b" );
            }
            // The back plate starts with page 0's colour, because the screen opens on page 0.
            m_miniCastBtnBackSpr.color = namePlateColorList[0]; // 今はキョーをデフォルトに

            Transform all = transform.SafeFind( "ProfileInfoFrame" );
            // Tab切り替え
            m_profileTab = all.SafeFind( "TabFrame/ProfileTab" )
                              .GetSafeComponent<TabSwitchAction>();
            m_recordTab = all.SafeFind( "TabFrame/RecordTab" )
                             .GetSafeComponent<TabSwitchAction>();

            // スクロールの管理
            m_dispProfileInfo = new TweenAlpha[7];
            m_dispRecordInfo = new TweenAlpha[7];
            for( int i = 0; i < MAIN_CHARA_MAX; ++i )
            {
                // For example, i = 2 gives
                // "ScrollPanel/ContainsBase_2/CharaProfileStatusFrame_2/ProfileInfoBase".
                m_dispProfileInfo[i] = all.SafeFind( string.Concat( "ScrollPanel/ContainsBase_", i.ToString(), "/CharaProfileStatusFrame_", i.ToString(), "/ProfileInfoBase" ) )
                                           .GetSafeComponent<TweenAlpha>();
                m_dispRecordInfo[i] = all.SafeFind( string.Concat( "ScrollPanel/ContainsBase_", i.ToString(), "/CharaProfileStatusFrame_", i.ToString(), "/RecordInfoBase" ) )
                                         .GetSafeComponent<TweenAlpha>();
                
            }
            m_pagePositionCtrl = all.SafeFind( "PagePositionFrame" )
                                    .GetSafeComponent<PagePositionFrameCtrl>();
            m_scrollPanel = all.SafeFind( "ScrollPanel" )
                               .GetSafeComponent<ScrollViewLoopCtrl>();
            // Only two icons are kept, since only the neighbours of the current page are shown.
            m_scrollBtnCharaIcon = new UISprite[2];
            m_scrollBtnCharaIcon[0] = all.SafeFind( "AllowBtnL/Image/CharaIcon" )
                                      .GetSafeComponent<UISprite>();
            m_scrollBtnCharaIcon[1] = all.SafeFind( "AllowBtnR/Image/CharaIcon" )
                                      .GetSafeComponent<UISprite>();

            m_charaTex = transform.SafeFind( "CharaFrame/CharaTex")
                                  .GetSafeComponent<UITexture>();
            m_charaTexTween = new TweenPosition[2];
            // Tweens in any group other than 0 or 1 are ignored, and a missing group leaves its
            // slot null.
            TweenPosition[] tex_pos = m_charaTex.gameObject.transform.GetComponents<TweenPosition>();
            for( int i = 0; i < tex_pos.Length; ++i )
            {
                if( tex_pos[i].tweenGroup == 0 )
                {
                    m_charaTexTween[0] = tex_pos[i];
                }
                else if( tex_pos[i].tweenGroup == 1 )
                {
                    m_charaTexTween[1] = tex_pos[i];
                }
            }

            m_namePlate = transform.SafeFind( "CharaFrame/NamePlate" )
                                   .GetSafeComponent<UISprite>();
            m_charaName = m_namePlate.gameObject.transform.SafeFind("NameSpr")
                                     .GetSafeComponent<UISprite>();
            m_namePlateTween = new TweenPosition[2];
            // Same grouping for the name plate's tweens.
            TweenPosition[] namePlate_pos = m_namePlate.gameObject.transform.GetComponents<TweenPosition>();
            for( int i = 0; i < namePlate_pos.Length; ++i )
            {
                if( namePlate_pos[i].tweenGroup == 0 )
                {
                    m_namePlateTween[0] = namePlate_pos[i];
                }
                else if( namePlate_pos[i].tweenGroup == 1 )
                {
                    m_namePlateTween[1] = namePlate_pos[i];
                }
            }

            // 起動時インフォの情報反映
            DramaData dramaData = Singleton<UserStatus>.GetInstance().dramaList;
            // A null list skips the cast counts.
            List<CardData> charaPictorialData = Singleton<UserStatus>.GetInstance().cardPictorialList;
            for( int i = 0; i < MAIN_CHARA_MAX; ++i )
            {
                // characterList entry i is read together with profile ID i+1, so both lists follow
                // page order.
                CharacterData charaD = Singleton<UserStatus>.GetInstance().characterList[i];
                CharacterDataProfileTable.CharacterDataMainProfile charaProfile = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile( (CharacterData.ID)(i+1) );

                Transform profile = all.SafeFind( string.Concat( "ScrollPanel/ContainsBase_", i.ToString(), "/CharaProfileStatusFrame_", i.ToString() ) );
                Transform profileInfo = profile.SafeFind( "ProfileInfoBase" );
                // Builds "name（furigana）／CV.cv" from the profile row.
                profileInfo.SafeFind( "NameBase/TitleSpr/TextLabel" )
                           .GetSafeComponent<UILabel>().text = string.Concat( charaD.name, "（", charaProfile.furigana, "）／CV.", charaProfile.cv );
                profileInfo.SafeFind( "BirthBase/TitleSpr/TextLabel" )
                           .GetSafeComponent<UILabel>().text = charaProfile.birthday;
                profileInfo.SafeFind( "ConstellationBase/TitleSpr/TextLabel" )
                           .GetSafeComponent<UILabel>().text = charaProfile.constellation;
                profileInfo.SafeFind( "BloodGroupBase/TitleSpr/TextLabel" )
                           .GetSafeComponent<UILabel>().text = charaProfile.BloodTypeString;
                profileInfo.SafeFind( "HomeGroupBase/TitleSpr/TextLabel" )
                           .GetSafeComponent<UILabel>().text = charaProfile.hometown;
                profileInfo.SafeFind( "HeightBase/TitleSpr/TextLabel" )
                           .GetSafeComponent<UILabel>().text = charaProfile.HeightString;
                profileInfo.SafeFind( "WeightBase/TitleSpr/TextLabel" )
                           .GetSafeComponent<UILabel>().text = charaProfile.WeightString;
                profileInfo.SafeFind( "FavoriteBase/TitleSpr/TextLabel" )
                           .GetSafeComponent<UILabel>().text = charaProfile.favorite;
                profileInfo.SafeFind( "HateBase/TitleSpr/TextLabel" )
                           .GetSafeComponent<UILabel>().text = charaProfile.hate;
                profileInfo.SafeFind( "HistoryBase/TitleSpr/TextLabel" )
                           .GetSafeComponent<UILabel>().text = charaProfile.history;

                Transform recordBg = profile.SafeFind( "RecordInfoBase/BgBase" );
                UITexture tex = recordBg.SafeFind( "CharaMaskPanel/CharaTex" )
                                        .GetSafeComponent<UITexture>();
                // Hands this page's record texture and asset name to a TextureAssetCallBack. The
                // created object is not kept.
                new TextureAssetCallBack( ref tex, charaTexAssetNameList[i] );

                Transform record = profile.SafeFind( "RecordInfoBase/InfoBase" );
                // Shown as "level／max".
                record.SafeFind( "LoveLvBase/TitleSpr/TextLabel" )
                           .GetSafeComponent<UILabel>().text = string.Concat( charaD.lovelyLvNum.ToString(), "／", charaD.lovelyLvMax.ToString() );

                int nowClearLovePoint = charaD.lovelyExp;
                int nowMaxPoint = charaD.lovelyExpMax;

                // Shown as "current exp／exp max".
                record.SafeFind( "LovePtBase/TitleSpr/TextLabel" )
                           .GetSafeComponent<UILabel>().text = string.Concat( nowClearLovePoint.ToString(), "／", nowMaxPoint.ToString() );
                
                // ドラマ再生ドラマ入手は、依存テーブルがあるため、main_CharaList をもとに計算する
                if( dramaData != null )
                {
                    // The drama counts run only when dramaList is not null, and they read entry i
                    // of MainCharaDrama.
                    DramaData.CharaList cData = dramaData.MainCharaDrama[i];

                    // The denominator is the master list count for ID i+1, and the numerator
                    // counts the entries of MainEpisode. Three episodes out of a list of ten show
                    // "3／10".
                    int dramaMax = Singleton<MasterStatus>.GetInstance().GetStoryLovelyCharacterList(i+1).Count;
                    int dramaNum = 0;
                    foreach( DramaData.EpisodeData eData in cData.MainEpisode )
                    {
                        dramaNum++;
                    }
                    record.SafeFind( "DramaPlayBase/TitleSpr/TextLabel" )
                       .GetSafeComponent<UILabel>().text = string.Concat( dramaNum.ToString(), "／", dramaMax.ToString() );
                    
                    // Same pattern for SubEpisode against the member story list.
                    dramaMax = Singleton<MasterStatus>.GetInstance().GetStoryMemberCharacterList(i+1).Count;
                    dramaNum = 0;
                    foreach( DramaData.EpisodeData eData in cData.SubEpisode )
                    {
                        dramaNum++;
                    }
                    record.SafeFind("DramaGetBase/TitleSpr/TextLabel")
                       .GetSafeComponent<UILabel>().text = string.Concat(dramaNum.ToString(), "／", dramaMax.ToString());
                }


                // Present count followed by "回".
                record.SafeFind( "PresentBase/TitleSpr/TextLabel" )
                      .GetSafeComponent<UILabel>().text = string.Concat( charaD.presentNum.ToString(), "回" );

                if( charaPictorialData != null )
                {
                    int castGet = 0;
                    int castAll = 0;
                    int castMaxStatus = 0;
                    // Over cards with this character's ID: castAll counts all of them, castGet
                    // counts those with totalNum above 0, and castMaxStatus counts owned cards
                    // with levelMaxNum above 0. Five cards, three owned and one of those maxed
                    // show "3／5" and "1人".
                    foreach( CardData cardD in charaPictorialData )
                    {
                        if( cardD.characterId == i+1 )
                        {
                            ++castAll;
                            if( cardD.totalNum > 0 )
                            {
                                ++castGet;
                                
                                if( cardD.levelMaxNum > 0 )
                                {
                                    ++castMaxStatus;
                                }
                            }
                        }
                    }

                    record.SafeFind( "CastGetBase/TitleSpr/TextLabel" )
                          .GetSafeComponent<UILabel>().text = string.Concat( castGet.ToString(), "／", castAll.ToString() );
                    record.SafeFind( "CastStatBase/TitleSpr/TextLabel" )
                          .GetSafeComponent<UILabel>().text = string.Concat( castMaxStatus.ToString(), "人" );
                }
            }
        }

        // Startup state: profile mode, page 0 with its dot enlarged, and the group 1 tweens
        // rewound and disabled with the flag set, so CheckCharaTexIn plays them once the model is
        // ready.
        m_infoMode = INFO_MODE.PROFILE;
        m_profileTab.Switch();
        m_nowPage = 0;
        m_pagePositionCtrl.Setting( MAIN_CHARA_MAX );
        SetActivePagePoint( m_nowPage );
        m_isChangePageWork = true;
        m_charaTexTween[1].ResetToBeginning();
        m_namePlateTween[1].ResetToBeginning();
        m_charaTexTween[1].enabled = false;
        m_namePlateTween[1].enabled = false;
    }

    private enum INFO_MODE
    {
        PROFILE,
        RECORD,
    }
    private INFO_MODE m_infoMode;

    /// <summary>
    /// Plays the tab sound on every click, then switches by the clicked button's name. A click on
    /// the tab already active stops after the sound, and an unknown name changes nothing.
    /// </summary>
    public void OnClickTab()
    {
        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
        string btnName = UIButton.current.name;

        if( btnName == "ProfileTab" )
        {
            if( m_infoMode == INFO_MODE.PROFILE )
            {
                return;
            }

            // Both tabs are toggled, so each change moves both visual states.
            m_profileTab.Switch();
            m_recordTab.Switch();
            m_infoMode = INFO_MODE.PROFILE;

            for( int i = 0; i < MAIN_CHARA_MAX; ++i )
            {
                // どちらのアニメーションを先に（もしくは逆にやっても、触られている方しか反応しない）
                m_dispProfileInfo[i].gameObject.SetActive(true);
                // The panel being shown is activated before its tween runs. Both tweens of each
                // page run in reverse for the profile view and forward for the record view.
                m_dispProfileInfo[i].PlayReverse();
                m_dispRecordInfo[i].PlayReverse();
            }
        }
        else if( btnName == "RecordTab" )
        {
            if( m_infoMode == INFO_MODE.RECORD )
            {
                return;
            }

            m_profileTab.Switch();
            m_recordTab.Switch();
            m_infoMode = INFO_MODE.RECORD;

            for( int i = 0; i < MAIN_CHARA_MAX; ++i )
            {
                // どちらのアニメーションを先に（もしくは逆にやっても、触られている方しか反応しない）
                m_dispProfileInfo[i].PlayForward();
                m_dispRecordInfo[i].gameObject.SetActive(true);
                m_dispRecordInfo[i].PlayForward();
            }
        }
    }

    // ScrollBtnUI update
    private void SetActivePagePoint( int idx_ )
    {
        // Scales the dot at idx_ to 1 and every other dot to 0.7, so on page 2 dot 2 is full size
        // and the other six are smaller.
        UISprite[] sprList = m_pagePositionCtrl.GetSpriteList();
        for( int i = 0; i < sprList.Length; i++ )
        {
            if( i == idx_ )
            {
                sprList[i].transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
            }
            else
            {
                sprList[i].transform.localScale = new Vector3( 0.7f, 0.7f, 0.7f );
            }
        }
    }


    /// <summary>
    /// Acts only when the scroll panel's page number differs from m_nowPage.
    /// </summary>
    private void CheckPageChange()
    {
        if( m_nowPage == m_scrollPanel.GetPageNo() ) { return; }
        m_nowPage = m_scrollPanel.GetPageNo();

        // 丸ボタン
        SetActivePagePoint( m_nowPage );

        // 次のキャラ画像の変更
        {
            // Neighbours wrap around the seven pages: page 0 gives left 6 and right 1, and page 6
            // gives left 5 and right 0.
            int pageL = ((m_nowPage - 1) <  0) ? (MAIN_CHARA_MAX - 1) : (m_nowPage - 1);
            int pageR = ((m_nowPage + 1) >= MAIN_CHARA_MAX) ? (0) : (m_nowPage + 1);
            DorviTra.GetInstance().ChangeSpriteNGUI( m_scrollBtnCharaIcon[0], scrollBtnCharaSpriteNameList[pageL] );
            DorviTra.GetInstance().ChangeSpriteNGUI( m_scrollBtnCharaIcon[1], scrollBtnCharaSpriteNameList[pageR] );
        }

        // The out-tweens restart only when the portrait sits exactly at the group 0 tween's start
        // x. The in-tweens are disabled first so they cannot run at the same time.
        if( m_charaTex.transform.localPosition.x == m_charaTexTween[0].from.x )
        {
            m_charaTexTween[1].enabled = false;
            m_namePlateTween[1].enabled = false;

            m_charaTexTween[0].ResetToBeginning();
            m_charaTexTween[0].PlayForward();
            m_namePlateTween[0].ResetToBeginning();
            m_namePlateTween[0].PlayForward();
        }
    }

    public void OnFinishedTweenOut()
    {
        
        // Setting the flag lets CheckCharaTexIn start the in-tweens.
        m_isChangePageWork = true;
    }

    public void OnFinishedTweenIn()
    {
        m_isChangePageWork = false;
        // Clears the flag so the in-tweens are not restarted, then asks the loader to unload
        // unused assets.
        AssetbundleLoader.UnloadUnusedAssets();
    }

    /// <summary>
    /// ID of the character last passed to SetModel, where 0 means none yet.
    /// </summary>
    private int m_charaID = 0;
    /// <summary>
    /// Swaps the model only when scrolling has fully stopped. The nameplate update and in-tweens
    /// then wait for the flag, an initialized model, an idle group 1 tween and a still scroll
    /// panel.
    /// </summary>
    private void CheckCharaTexIn()
    {
        // ChangeModelをやればスクロール動かしていても入るが、逐一CPUが持ってかれるので
        // Schakeの終了後、キャラ数ページめならモデルを変更する
        if( m_charaID != m_nowPage + 1 
            && !m_scrollPanel.IsWorking()
            && !m_scrollPanel.IsMomentum() )
        {
            l2dBase.SetModel( StorySceneView.GetCharaNameID(m_nowPage+1) );
            m_charaID = m_nowPage+1;
        }

        if( m_isChangePageWork && l2dBase.isInitialized()
            && m_charaTexTween[1].enabled == false
            && !m_scrollPanel.IsWorking()
            && !m_scrollPanel.IsMomentum() )
        {
            // The name plate, name sprite and mini cast button are changed just before the
            // in-tweens play, so the new character's details appear with them.
            m_namePlate.color = namePlateColorList[m_nowPage];
            DorviTra.GetInstance().ChangeSpriteNGUI( m_charaName, nameSpriteNameList[m_nowPage] );
            if( Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter == m_nowPage+1 ) // 今はキョーをデフォルトに
            {
                // For example, page 3 gives "chibicast_btn_3_b" when the page's character is the
                // leader.
                DorviTra.GetInstance().ChangeSpriteNGUI( m_miniCastBtnSpr, "chibicast_btn_"+m_nowPage.ToString()+"_b" );
            }
            else
            {
                DorviTra.GetInstance().ChangeSpriteNGUI( m_miniCastBtnSpr, "chibicast_btn_"+m_nowPage.ToString()+"_a" );
            }
            m_miniCastBtnBackSpr.color = namePlateColorList[m_nowPage];

            m_charaTexTween[0].enabled = false;
            m_namePlateTween[0].enabled = false;

            // The enabled check above keeps these from restarting while they run.
            m_charaTexTween[1].ResetToBeginning();
            m_charaTexTween[1].PlayForward();
            m_namePlateTween[1].ResetToBeginning();
            m_namePlateTween[1].PlayForward();
        }
    }

    public void OnClickDecideMiniCast()
    {
        // The current page's character ID is compared with leaderCharacter.
        int pageIdx = m_nowPage+1;

        if( pageIdx == Singleton<UserStatus>.GetInstance().playerState.leaderCharacter )
        {// ちびキャス設定済み
            m_dialogCtrl.transform.SafeFind( "DialogPanel/InfoDialogBase/TitleLabel" )
                        .GetSafeComponent<UILabel>().text = "劇場ちびキャス設定不可";
            m_dialogCtrl.transform.SafeFind( "DialogPanel/InfoDialogBase/MsgLabel" )
                        .GetSafeComponent<UILabel>().text = "現在このキャストが劇場のちびキャスです";
            m_dialogCtrl.Open();

            return;
        }

        // The request is sent only when this character is not already the leader.
        m_requestCtrl.OrderRequest( OnRequestOrderSetLeaderChar, OnFinishedRequestOrderSetLeaderChar );
    }
    private void OnRequestOrderSetLeaderChar()
    {
        int pageIdx = m_nowPage+1;
        // Sends the character ID of m_nowPage as it is when this runs.
        MonoSingleton<RequestManager>.GetInstance().RequestOrderSetLeaderChar( pageIdx, false, true, true );
    }

    private void OnFinishedRequestOrderSetLeaderChar()
    {
        // Marks the current page's button as the leader's "_b" sprite and then reports the change
        // in the dialog.
        DorviTra.GetInstance().ChangeSpriteNGUI( m_miniCastBtnSpr, "chibicast_btn_"+m_nowPage.ToString()+"_b" );
        m_dialogCtrl.transform.SafeFind( "DialogPanel/InfoDialogBase/TitleLabel" )
                    .GetSafeComponent<UILabel>().text = "劇場ちびキャスに設定";
        m_dialogCtrl.transform.SafeFind( "DialogPanel/InfoDialogBase/MsgLabel" )
                    .GetSafeComponent<UILabel>().text = "このキャストを劇場のちびキャスに設定しました";
        m_dialogCtrl.Open();
    }

    // キャストビューへ
    public void OnClickCastView()
    {
        // The view switch happens only in OnFinishedFadeOutCastView, after the fade-out finishes.
        controller.GetFadeCtrl().Out( OnFinishedFadeOutCastView , 0.0f );
    }

    private void OnFinishedFadeOutCastView()
    {
        // Hides this screen and gives the cast view the current page's character before activating
        // it.
        this.gameObject.SetActive(false);

        CharaProfileCastView castView = CastViewBase.GetSafeComponent<CharaProfileCastView>();
        castView.ViewCast = StorySceneView.GetCharaNameID(m_nowPage+1);

        CastViewBase.SetActive(true);
    }

    /// <summary>
    /// Repeats the end of Awake, so returning from the cast view plays the in-tweens again once the
    /// model is ready.
    /// </summary>
    public void OnFinishedFadeInCastView()
    {
        m_isChangePageWork = true;
        m_charaTexTween[1].ResetToBeginning();
        m_namePlateTween[1].ResetToBeginning();
        m_charaTexTween[1].enabled = false;
        m_namePlateTween[1].enabled = false;
    }

    void Update()
    {
        if( m_scrollPanel.IsFitting() )
        {
            // The guard mask is shown while the scroll panel is fitting and hidden otherwise.
            m_guardMask.gameObject.SetActive(true);
        }
        else
        {
            m_guardMask.gameObject.SetActive(false);
        }

        if( !m_scrollPanel.IsWorking() )
        {
            // Page changes are checked only while the scroll panel is not working, while
            // CheckCharaTexIn runs every frame.
            CheckPageChange();
        }

        CheckCharaTexIn();
    }
}
