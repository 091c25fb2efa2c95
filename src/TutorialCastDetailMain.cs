/*
 * Runs a seven-page looping character profile view. Init resolves the UI, starts the card texture
 * loads, fills each page's profile labels from user status or with placeholder text when
 * characterList is null, and moves to the first page. Pages change either at once through
 * ChangePage or by scrolling, which Update detects once the scroll panel stops. Both paths update
 * the page dots, the shown card through CardFlipCtrl and the two arrow icons with the wrapped
 * neighbour pages. Update also plays a scroll sound once per movement.
 */
using UnityEngine;

public class TutorialCastDetailMain : MonoBehaviour {

  /// <summary>
  /// Must match the seven entries in both name arrays and the Card_ and ContaintsBase children,
  /// since the loops index them all up to this count.
  /// </summary>
  const  int	MAIN_CHARA_MAX	=	7;

  PagePositionFrameCtrl	m_pagePositionCtrl;
  ScrollViewLoopCtrl		m_scrollPanel;

  UISprite[]	m_scrollBtnCharaIcon; 

  int				m_nowPage;
  bool			m_prevSpotLightActive;

  string[]	scrollBtnCharaSpriteNameList	=	new string[]{
    "charaprof_next_kyo",
		"charaprof_next_iori",
		"charaprof_next_sousei",
		"charaprof_next_hinata",
		"charaprof_next_takuto",
		"charaprof_next_amane",
		"charaprof_next_subaru",};

  string[] cardTextureList	=	new string[]{
        "card_l_20001",
			  "card_l_20019",
			  "card_l_20037",
			  "card_l_20055",
			  "card_l_20073",
			  "card_l_20091",
			  "card_l_20109",
  };


  CardFlipCtrl	m_cardFlipCtrl;

  bool	m_isSePlay;

  //------------------------------------ 
  //	Public
  //------------------------------------ 
  /// <summary>
  /// 初期化
  /// </summary>
  public void Init( int page_ )
  {
    // A second Init only changes the page; the one-time setup below is skipped.
    if( m_scrollPanel != null )
    {
      ChangePage( page_ );
      return;
    }


    m_scrollPanel		=	transform.SafeFind("ScrollPanel").GetSafeComponent<ScrollViewLoopCtrl>();

    // Index 0 is the left arrow and 1 the right; ChangePage and CheckPageChange put the previous
    // page's icon on 0 and the next page's on 1.
    m_scrollBtnCharaIcon	=	new UISprite[ 2 ];
    m_scrollBtnCharaIcon[0]	=	transform.SafeFind("GUIPanel/AllowBtnCharaL/Image/CharaIcon").GetSafeComponent<UISprite>();
    m_scrollBtnCharaIcon[1]	=	transform.SafeFind("GUIPanel/AllowBtnCharaR/Image/CharaIcon").GetSafeComponent<UISprite>();

    m_cardFlipCtrl				=	transform.SafeFind("GUIPanel/CardBase").GetSafeComponent<CardFlipCtrl>();
    m_pagePositionCtrl		=	transform.SafeFind("GUIPanel/PagePositionCharaFrame").GetSafeComponent<PagePositionFrameCtrl>();

    for( int i=0; i<MAIN_CHARA_MAX; i++ )
    {
      UITexture _cmp;
      _cmp	=	transform.SafeFind("GUIPanel/CardBase/Card_"+i).GetSafeComponent<UITexture>();
      new TextureAssetCallBack( ref _cmp, cardTextureList[i] );
    }

    // プロフィール
    if( Singleton<UserStatus>.GetInstance().characterList != null )
    {
      for( int i=0; i<MAIN_CHARA_MAX; i++ )
      {
        // characterList is read at index i while the profile id is i + 1, so entry i is paired
        // with profile id i + 1 and the list must have at least seven entries.
        CharacterData	_characterData	=	Singleton<UserStatus>.GetInstance().characterList[ i ];
        CharacterDataProfileTable.CharacterDataMainProfile _profile	=	Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile( (CharacterData.ID)( i + 1 ) );
        Transform _nowBase	=	transform.SafeFind(	@"ScrollPanel/ContaintsBase"+(i)+@"/Containts"+(i) ); 
        Transform _profileInfoBase	=	_nowBase.transform.SafeFind(@"ProfileInfoBase");
        	
        // Produces the name, the furigana in full-width brackets, then a full-width slash and CV.
        // followed by the cv field, all in one label.
        _profileInfoBase.SafeFind(@"NameBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text				=	_characterData.name+"（"+_profile.furigana+"）／CV."+_profile.cv;
        _profileInfoBase.SafeFind(@"BirthBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text				=	_profile.birthday;
        _profileInfoBase.SafeFind(@"ConstellationBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text	=	_profile.constellation;
        _profileInfoBase.SafeFind(@"BloodGroupBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text			=	_profile.BloodTypeString;
        _profileInfoBase.SafeFind(@"HomeGroupBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text			=	_profile.hometown;
        _profileInfoBase.SafeFind(@"HeightBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text					=	_profile.HeightString;
        _profileInfoBase.SafeFind(@"WeightBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text					=	_profile.WeightString;
        _profileInfoBase.SafeFind(@"FavoriteBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text				=	_profile.favorite;
        _profileInfoBase.SafeFind(@"HateBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text							=	_profile.hate;
      }
    }
    else
    {
      // サーバサイド接続Testコード
      for( int i=0; i<MAIN_CHARA_MAX; i++ )
      {
        Transform _nowBase	=	transform.SafeFind(	@"ScrollPanel/ContaintsBase"+(i)+@"/Containts"+(i) ); 
        Transform _profileInfoBase	=	_nowBase.transform.SafeFind(@"ProfileInfoBase");
        	
        _profileInfoBase.SafeFind(@"NameBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text				=	"ローカルテスト";
        _profileInfoBase.SafeFind(@"BirthBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text				=	"ローカルテスト";
        _profileInfoBase.SafeFind(@"ConstellationBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text	=	"ローカルテスト";
        _profileInfoBase.SafeFind(@"BloodGroupBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text			=	"ローカルテスト";
        _profileInfoBase.SafeFind(@"HomeGroupBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text			=	"ローカルテスト";
        _profileInfoBase.SafeFind(@"HeightBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text					=	"ローカルテスト";
        _profileInfoBase.SafeFind(@"WeightBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text					=	"ローカルテスト";
        _profileInfoBase.SafeFind(@"FavoriteBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text				=	"ローカルテスト";
        _profileInfoBase.SafeFind(@"HateBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text							=	"ローカルテスト";
        
      }
    }

    // The scroll panel is initialized before ChangePage below, which reads its page number.
    m_scrollPanel.Init(page_);

    // m_nowPage starts at -1, so ChangePage always updates for the first page, including page 0.
    m_nowPage = -1;
    m_pagePositionCtrl.Setting( MAIN_CHARA_MAX);

    // With -1 no dot matches, so all of them shrink to 0.7 until ChangePage marks the real page.
    SetActivePagePoint( m_nowPage );
    m_prevSpotLightActive = false;

    ChangePage(page_);


    m_isSePlay	=	true;
  }

  /// <summary>
  /// 現在いるページ。
  /// </summary>
  /// <returns></returns>
  public int GetNowPage()	{	return m_nowPage;	}

  /// <summary>
  /// ページの移動
  /// </summary>
  /// <param name="page_"></param>
  public void ChangePage( int page_ )
  {
    // The page actually used is what the scroll panel reports after SetPageNo, not page_ itself;
    // if that equals the current page nothing else runs.
    m_scrollPanel.SetPageNo(page_);
    if( m_nowPage == m_scrollPanel.GetPageNo() ) { return; }
    m_nowPage	=	m_scrollPanel.GetPageNo();
    SetActivePagePoint( m_nowPage );

    // ChangeNoEffect swaps the card at once, while scrolling goes through CheckPageChange and the
    // flip animation.
    m_cardFlipCtrl.ChangeNoEffect( m_nowPage );

    int _prevPage;
    int _nextPage;

    // Neighbours wrap around: page 0 gives previous 6 and next 1, and page 6 gives previous 5 and
    // next 0.
    _prevPage	=	(m_nowPage-1>=0)			?	m_nowPage-1	:	MAIN_CHARA_MAX-1;
    _nextPage	=	(m_nowPage+1<MAIN_CHARA_MAX)?	m_nowPage+1	:	0;

    Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI( m_scrollBtnCharaIcon[0], scrollBtnCharaSpriteNameList[ _prevPage ] );
    Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI( m_scrollBtnCharaIcon[1], scrollBtnCharaSpriteNameList[ _nextPage ] );
  }

  //------------------------------------ 
  //	Private
  //------------------------------------ 

  /// <summary>
  /// アクティブなページの表示
  /// </summary>
  /// <param name="idx_"></param>
  private void SetActivePagePoint( int idx_ )
  {
    UISprite[] _pointList	=	m_pagePositionCtrl.GetSpriteList();
    for( int i=0; i<_pointList.Length; i++ )
    {
      // The current page's dot is full size and all others 0.7, so an index outside the list
      // shrinks every dot.
      if( i == idx_  )
      {
        _pointList[i].transform.localScale	=	new Vector3(1f, 1f, 1f );
      }
      else
      {
        _pointList[i].transform.localScale	=	new Vector3(0.7f, 0.7f, 0.7f );
      }
    }
  }

  //スクロールの当たり判定が終わったかどうか
  private void CheckPageChange()
  {
    // Reset on every idle frame so the next scroll movement plays the sound again.
    m_isSePlay	=	true;

    // Called on every frame the panel is idle, so this early return keeps it cheap when the page
    // has not changed.
    if( m_nowPage == m_scrollPanel.GetPageNo() ) { return; }
    m_nowPage	=	m_scrollPanel.GetPageNo();
    SetActivePagePoint( m_nowPage );
    // Unlike ChangePage this uses Change, so the card plays its close and open tweens.
    m_cardFlipCtrl.Change( m_nowPage );


    int _prevPage;
    int _nextPage;

    _prevPage	=	(m_nowPage-1>=0)			?	m_nowPage-1	:	MAIN_CHARA_MAX-1;
    _nextPage	=	(m_nowPage+1<MAIN_CHARA_MAX)?	m_nowPage+1	:	0;

    Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI( m_scrollBtnCharaIcon[0], scrollBtnCharaSpriteNameList[ _prevPage ] );
    Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI( m_scrollBtnCharaIcon[1], scrollBtnCharaSpriteNameList[ _nextPage ] );
    
  }

  void Update()
  {
    // This runs every frame, even before Init, while m_scrollPanel is still null; it waits until Init.
    if( m_scrollPanel == null ) { return; }
    if( m_scrollPanel.IsWorking() == false )
    {
      CheckPageChange();
    }
    else
    {
      // 移動中のSE
      if( m_isSePlay )
      {
        // Plays once per movement: the flag is cleared right after and set again only when the
        // panel goes idle.
        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_08" , AdxSoundManager.CueSheetType.COMMON_SE , false);
        m_isSePlay	=	false;
      }
    }
  }
}
