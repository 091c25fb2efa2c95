/*
 * Runs the main menu dialog. OnEnable finds the scale tween, the shared MenuCommonDisp and nearby
 * layers by hierarchy path, and indexes the menu buttons by object name. When the player cannot
 * invite, it hides the invite and campaign buttons and closes the gap, then plays the tween
 * forward to open the dialog. Button handlers either set EtcMenuData mode and ask MenuCommonDisp
 * to load a level, open a nearby layer, or open a web page. Closing plays the tween in reverse,
 * and OnFinishedScale deactivates the object only once its scale is zero. Badges are looked up
 * lazily on the first DispBadge call.
 */
using UnityEngine;
using System.Collections;

public class MenuDialogBaseCtrl : MonoBehaviour {
	/// <summary>
	/// Scales the dialog open with PlayForward and closed with PlayReverse; its zero end scale is
	/// what OnFinishedScale tests.
	/// </summary>
	private TweenScale					 m_scale = null;
	private MenuCommonDisp				 m_menuCommonDisp = null;
	private ShopDialogCtrl				 m_shopDialogCtrl = null;
	private ProfileCtrl					 m_profileCtrl = null;
	private HelpLayerCtrl				 m_helpCtrl = null;
	private InviteDialogCtrl			 m_inviteDialogCtrl = null;
	/// <summary>
	/// Indexed by MENU_ID and built on first DispBadge; only FRIEND and CAST_TREE slots are filled.
	/// </summary>
	private Transform[] m_badgeList = null;
	/// <summary>
	/// Maps a button's GameObject name to its UIButtonCustom; Hashtable.Add throws if two buttons
	/// share a name.
	/// </summary>
	private Hashtable					 m_buttonHash = null;
	/// <summary>
	/// Set after the first relayout so it runs once; rerunning would read already moved positions
	/// and put CastTreeBtn on top of HelpBtn.
	/// </summary>
	private bool						 m_isButtonPosSet = false;
	/// <summary>
	/// Starts true and is refreshed from UserStatus on every enable.
	/// </summary>
	private bool						 m_isInvite = true;

	/// <summary>
	/// Values double as indexes into m_badgeList, and MAX is that array's length.
	/// </summary>
	public enum MENU_ID{
		FRIEND = 0,		//	フレンド
		PROFILE,		//	プロフィール
		ITEM,			//	アイテム
		SHOP,			//	ショップ
		RECORD,			//	成績
		ALBUM,			//	アルバム
		TROPHY,			//	トロフィー
		CREDIT,			//	クレジット
		INVITE,			//	友達招待
		CAMPAIGN,		//	キャンペーン
		HELP,			//	ヘルプ
		INQUIRY,		//	お問合せ
		OPTION,			//	オプション
		CAST_TREE,		//  開花ツリー
		MAX
	}


	//===========================================================
	//  初期化
	//===========================================================
	private void OnEnable(){

		// Each reference is looked up only while null, so re-enabling the dialog does not search
		// the hierarchy again.
		if( m_scale == null ){
			m_scale = transform.GetSafeComponent<TweenScale>();
		}
		if( m_menuCommonDisp == null ){
			m_menuCommonDisp = GameObject.Find( "MenuCommonDisp" ).GetSafeComponent<MenuCommonDisp>();
		}
		if( m_shopDialogCtrl == null ) {
			// ShopDialog, ProfileLayer and HelpLayer are looked up under the grandparent, but
			// InviteDialogBase is under the direct parent.
			m_shopDialogCtrl = transform.parent.parent.SafeFind( "ShopDialog" ).GetSafeComponent<ShopDialogCtrl>();
		}
		if( m_profileCtrl == null ) {
			m_profileCtrl = transform.parent.parent.SafeFind( "ProfileLayer" ).GetSafeComponent<ProfileCtrl>();
		}
		if( m_helpCtrl == null ) {
			m_helpCtrl = transform.parent.parent.SafeFind( "HelpLayer" ).GetSafeComponent<HelpLayerCtrl>();
		}
		if( m_inviteDialogCtrl == null ) {
			m_inviteDialogCtrl = transform.parent.SafeFind( "InviteDialogBase" ).GetSafeComponent<InviteDialogCtrl>();
		}
		if( m_buttonHash == null ) {
			// Only buttons below MenuList/ScrollViewPanel are indexed, and SettingDispButton reads
			// them by name.
			UIButtonCustom[] buttons = transform.SafeFind( "MenuList/ScrollViewPanel" ).GetComponentsInChildren<UIButtonCustom>();
			m_buttonHash = new Hashtable();
			foreach( UIButtonCustom button in buttons ) {
				m_buttonHash.Add( button.transform.name, button );
			}
		}
		// A missing playerBasic counts as invite disabled.
		m_isInvite = UserStatus.GetInstance().playerBasic != null && UserStatus.GetInstance().playerBasic.inviteFlg;
		// Must run after m_buttonHash is built, because it reads buttons from it.
		SettingDispButton();
		m_scale.PlayForward();
	}

	//招待不可時のボタン表示・配置設定
	private void SettingDispButton() {
		// Runs only when inviting is off and the layout has not been changed yet; the layout is
		// never restored on later enables.
		if( !m_isInvite && !m_isButtonPosSet ) {
			UIButtonCustom inviteBtn = (UIButtonCustom)m_buttonHash["InviteBtn"];
			UIButtonCustom campaignBtn = (UIButtonCustom)m_buttonHash["CampaignBtn"];
			UIButtonCustom helpBtn = (UIButtonCustom)m_buttonHash["HelpBtn"];
			inviteBtn.transform.gameObject.SetActive( m_isInvite );
			campaignBtn.transform.gameObject.SetActive( m_isInvite );
			// All three positions are read before anything moves. HelpBtn takes InviteBtn's slot,
			// InquiryBtn takes CampaignBtn's, and CastTreeBtn takes HelpBtn's old slot, closing
			// the two hidden gaps.
			Vector3 invitePos = inviteBtn.transform.localPosition;
			Vector3 campaignPos = campaignBtn.transform.localPosition;
			Vector3 helpPos = helpBtn.transform.localPosition;
			helpBtn.transform.localPosition = invitePos;
			((UIButtonCustom)m_buttonHash["InquiryBtn"]).transform.localPosition = campaignPos;
			((UIButtonCustom)m_buttonHash["CastTreeBtn"]).transform.localPosition = helpPos;
			m_isButtonPosSet = true;
		}
	}

    //通知バッジ情報を取得
    private void SettingBadgeList() {
        // Badge paths exist for two buttons only, so DispBadge must be given FRIEND or CAST_TREE.
        m_badgeList = new Transform[(int)MENU_ID.MAX];
        m_badgeList[(int)MENU_ID.FRIEND] = transform.SafeFind( "MenuList/ScrollViewPanel/FriendBtn/ButtonImage/Badge" );
        m_badgeList[(int)MENU_ID.CAST_TREE] = transform.SafeFind( "MenuList/ScrollViewPanel/CastTreeBtn/ButtonImage/Badge" );
    }
	//開花ツリー用通知バッジON/OFF
	public void DispBadge( MENU_ID id_, bool flag_ ){
		// Lazy setup lets badges be set even before the dialog has been enabled.
		if( m_badgeList == null ){
			SettingBadgeList();
		}
		m_badgeList[(int)id_].gameObject.SetActive( flag_ );
	}


    #region セレクトボード周り

	//===========================================================
	//  終了
	//===========================================================
	private void dlgTerm(){
	}

	//===========================================================
	//  スケール系の処理終わった後
	//===========================================================
	public void OnFinishedScale() {
		// Acts only at the end of the reverse tween; the same callback after opening leaves the
		// dialog active.
		if( m_scale.transform.localScale == Vector3.zero ) {
			this.dlgTerm();
			m_scale.enabled = false;
			this.transform.gameObject.SetActive( false );
		}
	}

	//===========================================================
	//  戻るボタン押した時の処理
	//===========================================================
	#region Button Event
	public void OnClickBtnCancel() {
		// Starts closing; OnFinishedScale deactivates the object when the scale reaches zero.
		m_scale.PlayReverse();
	}

	#endregion
	#endregion

	//===========================================================
	//  フレンドボタン押した時の処理
	//===========================================================
	public void OnClickBtnFriend() {
		// The mode is written to the shared EtcMenuData before the level load is requested.
		EtcMenuData.GetInstance().currentModeType = EtcMenuMainController.MODE_TYPE.FRIEND;
		EtcMenuData.GetInstance().currentModeByFriend = FriendMainController.INFO_MODE.HAVE;
		m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.FRIEND );
	}
	#region そのほか

	//===========================================================
	//  ショップボタン押した時の処理
	//===========================================================
	public void OnClickBtnShop() {
		m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.SHOP_ALL_TOP );
	}

	public void OpenJewelShop() {

		// Repeats the OnEnable lookup because this can be called before OnEnable has run.
		if( m_shopDialogCtrl == null ) {
			m_shopDialogCtrl = transform.parent.parent.SafeFind( "ShopDialog" ).GetSafeComponent<ShopDialogCtrl>();
		}
		m_shopDialogCtrl.gameObject.SetActive( true );
	}

	//===========================================================
	//  ヘルプボタン押した時の処理
	//===========================================================
	public void OnClickBtnHelp() {
		// Opens the help layer while this dialog shrinks away behind it.
		m_helpCtrl.Open();
		m_scale.PlayReverse();
	}

	//===========================================================
	//  オプションボタン押した時の処理
	//===========================================================
	public void OnClickBtnOption() {
		EtcMenuData.GetInstance().currentModeType = EtcMenuMainController.MODE_TYPE.OPTION;
		m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.OPTION_MENU );
	}
	
	//===========================================================
	//  アルバムボタン押した時の処理
	//===========================================================
	public void OnClickBtnAlbum() {
		m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.ALBUM );
	}
	#endregion

	#region フレンド紹介

	//===========================================================
	//  フレンド招待ボタン押した時の処理
	//===========================================================
	public void OnClickBtnInvite() {
		m_inviteDialogCtrl.Open();
	}
	#endregion
	
	#region Footer

	//===========================================================
	//  ガチャ履歴ボタン押した時の処理
	//===========================================================
	public void OnClickBtnBuyHistory() {
	}

	//===========================================================
	//  開花ツリーボタン押した時の処理
	//===========================================================
	public void OnClickBtnCastTree() {
		m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.CAST_TREE );
	}

	//===========================================================
	//  CS（お問合せ）ボタン押した時の処理
	//===========================================================
	public void OnClickBtnInquiry() {
		string url = "http://inquiry.example/?site_domain=yumeirocast";
		// Hands a fixed inquiry address to Application.OpenURL, which opens it outside the game.
		Application.OpenURL(url);
	}

	//===========================================================
	//  プロフィールボタン押した時の処理
	//===========================================================
	public void OnClickBtnProfile() {
		// Stays in this scene and lets ProfileCtrl set itself up over the dialog.
		m_profileCtrl.Setting();
	}

	//===========================================================
	//  トロフィーボタン押した時の処理
	//===========================================================
	public void OnClickBtnTrophy() {
		m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.TROPHY );
	}

	//===========================================================
	//  キャンペーンボタン押した時の処理
	//===========================================================
	public void OnClickBtnCampaign() {
		string url = "https://campaign.example/page/index?cid=ycast_cp_test&lang=ja";
		Application.OpenURL(url);
	}

	//===========================================================
	//  成績ボタン押した時の処理
	//===========================================================
	public void OnClickBtnRecord() {
		// The record button loads the CHARA_PROFILE level.
		m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.CHARA_PROFILE );
	}
	#endregion
	public void OnClickBtnItem()
	{
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.ITEM_SELECT);
	}
}
