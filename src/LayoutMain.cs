/*
 * Runs the theater layout editor, where the user browses stage, wall, floor, chair and interior
 * items by tab and filter, previews a placement, and confirms any purchases. Setting caches scene
 * objects and fills a LayoutCtrlPrm helper, Start builds the first row of thumbnails, and OnEnable
 * reloads the user status. Three layouts are kept: theatreDeck is the committed one,
 * m_userLayoutClone is the working one, and m_userLayoutTmp is the preview of one selection.
 * OnClickBtnNext promotes the preview to the working layout, and RenewBuyPrice compares the
 * working layout with the committed one to get costs. Each thumbnail's name carries the index of
 * its item in the unfiltered list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Setting must run before the object is enabled or started, because OnEnable, Start and Update
/// read fields that only Setting fills: m_menuController, m_userStatus, the labels and the tween.
/// </summary>
public class LayoutMain : MonoBehaviour {

	//----------------------------------------------
	// 定数
	//----------------------------------------------
	//表示する配置アバターの数
	private const int PAGE_ICON_NUM = 7;
	/// <summary>
	/// Horizontal spacing between thumbnails in panel-local units. SetAvatorList puts frame i at x
	/// = -390 + 144*i, so the fourth frame (i = 3) sits at x = 42. PAGE_ICON_NUM (7) is how many
	/// frames count as one page for the arrows and for the page scroll.
	/// </summary>
	public const float FRAME_W = 144;


	//----------------------------------------------
	// 配置ディスプレイ管理データ
	//----------------------------------------------
	public class AvatorObject {
		/// <summary>
		/// Cached component references for one thumbnail frame. CreateAvatorFrame fills them, and
		/// m_avatorObjectList indexes them by the frame's on-screen position, not by the item's
		/// list index.
		/// </summary>
		public UITexture					avatorTex;			//アバターテクスチャ
		/// <summary>
		/// Loader for the "icon_" + assetName texture. ChangeAvatorFrame replaces it whenever a
		/// reused frame shows a different item.
		/// </summary>
		public TextureAssetCallBack			avatorTexCb;		//アバターアセットコールバック
		public UILabel						priceLabel;			//価格ミルテキスト
		public UILabel						numLabel;			//所持数ミルテキスト
		public Transform					epIcon;				//所持数アイコン
		/// <summary>
		/// SetAvatorFrameStatusIcons switches this sprite between layout_icon_ep and
		/// layout_icon_jewel by the sign of the price, and resizes it to the atlas sprite's native
		/// size each time.
		/// </summary>
		public UISprite						epIconSpr;			//所持数アイコン(スプライト)
		public Transform					newIcon;			//NEWアイコン
		public Transform					saleIcon;			//SALEアイコン
		public Transform					sklIcon;			//スキルアイコン
		/// <summary>
		/// SetAvatorFrameEquipFrame turns this on when the frame's item is placed in the working
		/// layout.
		/// </summary>
		public Transform					equipFrame;			//装備枠アイコン
		/// <summary>
		/// Shown only for items that are not yet unlocked (isOpen false).
		/// </summary>
		public Transform					hideFrame;			//非表示枠アイコン
	}


	//----------------------------------------------
	// 変数
	//----------------------------------------------
	[HideInInspector]	public	LayoutLocalUserStatus				m_userStatus;					//ユーザーステータス
						/// <summary>
						/// Runs in parallel with m_avatorList: entry i holds the references for
						/// GameObject m_avatorList[i]. Its length equals the number of items that
						/// passed the filter for the current tab.
						/// </summary>
						private LayoutMain.AvatorObject[]			m_avatorObjectList = null;		//配置アバターリストのディスプレイ管理データリスト
						/// <summary>
						/// Null until RenewBuyPrice builds it. While it is null, OnClickBtnDecide
						/// skips the purchase check and returns to MAIN.
						/// </summary>
						private LayoutMain.BuyAvator				m_buyAvator;					//購入するレイアウト
						/// <summary>
						/// On the priced path it holds DialogCtrl.ItemFrameInfo entries for the
						/// purchase dialog. On the no-cost path it holds plain int markers, counted
						/// only to detect whether anything changed.
						/// </summary>
						private ArrayList							m_buyItemList;					//購入するアイテムフレーム情報配列

						private MenuController						m_menuController;				//メニュー管理
						private TheaterMain							m_theaterMain;					//劇場管理
						/// <summary>
						/// Chair-seat sprites collected in Setting, ten per active visitor line. It
						/// is passed by ref to VisitorAtlasAssetCallback when the chair asset
						/// changes.
						/// </summary>
						private ArrayList							m_visitorPool;					//劇場客プール
						private Transform							m_floor;						//劇場の床
						private GameObject							m_layoutPanel;					//アバターリスト格納パネル
						private UILabel								m_filterName;					//フィルターネームラベル
						private UIScrollView						m_scrollView;					//スクロールビュー
						private GameObject							m_avatorFrame;					//配置アバターフレーム（プレハブ）
						/// <summary>
						/// Thumbnail frame GameObjects in display order. Each name has the form
						/// avatorFrame_&lt;position&gt;_&lt;listIndex&gt;.
						/// </summary>
						private ArrayList							m_avatorList;					//配置アバターリスト
						private UILabel								m_buyPriceEpLabel;				//購入ミルミル総額ラベル
						private UILabel								m_buyPriceStoneLabel;			//購入ミル総額ラベル
						private bool								m_isInit;						//初期化フラグ
						private TweenPosition						m_layoutAnim;					//ステータスUIアニメ

						//表示アニメ
						private MenuDispCtrl						m_dispAvatorSelect;				//アバター選択ＵＩ表示アニメ
						private MenuDispCtrl						m_dispInteriorInfo;				//アバター詳細ＵＩ表示アニメ

						//配置エフェクトプレハブ
						private GameObject							m_effectFloor;					//床プレハブ格納場所
						private GameObject							m_effectWall;					//壁プレハブ格納場所
						private GameObject							m_effectStage;					//ステージプレハブ格納場所
						private GameObject							m_effectChair;					//椅子プレハブ格納場所
						
						private UnityEngine.GameObject				m_buyStatusFrame;				//ミル購買ステータス
						private UnityEngine.GameObject				m_buyStatusFrameStone;			//夢石購買ステータス
						
						//タブスイッチアクション
						private TabSwitchAction[]					m_tabSwitchAction;				//タブのAction格納用配列
						/// <summary>
						/// Index equals (int)LayoutCtrlPrm.TAB_ID, in the same order as
						/// m_tabSwitchAction: 0 stage, 1 wall, 2 floor, 3 chair, 4 interior.
						/// </summary>
						private UILabel[]							m_tabBadgeLabelList;			//タブのバッジ格納用配列
						
						private TweenPositionDisp					m_dispHeader;					//ヘッダー
						private SkillInfoBarMain					m_skillInfoBarMain;				//スキル情報バー収納場所
						/// <summary>
						/// Interior placement buttons. Index 0 is used for wall interiors, and
						/// indexes 1 and 2 for floor interiors (see SetDispSelectPlaceBtn).
						/// </summary>
						private Transform[]							m_selectPlaceBtnList;			//壁・床配置時のボタンリスト
						
						private UIScrollBar							m_scrollBar;					//ページスクロールバー
						/// <summary>
						/// While this tween is enabled, Update copies its x value into
						/// m_scrollBar.value, which animates the page scroll.
						/// </summary>
						private TweenParam							m_scrollTween;					//ページスクロールトゥイーン
						private UILabel								m_noSortLabel;					//該当するアバターがいないラベル
						/// <summary>
						/// Both arrows are shown only when the current list holds more than
						/// PAGE_ICON_NUM frames.
						/// </summary>
						private AllowDispCtrl						m_allow_0;						//上矢印
						private AllowDispCtrl						m_allow_1;						//下矢印

						//クローンステータス
						private LayoutTheatreDeckData				m_userLayoutClone;				//ステータス
						/// <summary>
						/// Preview layout for the item being placed. OnDecideAvator resets it from
						/// the working layout on each tap, and OnClickBtnNext promotes it.
						/// </summary>
						private LayoutTheatreDeckData				m_userLayoutTmp;				//インテリア配置時用プレビュー用のバックアップ

						//アバターUIコントロールクラス
						private LayoutCtrlPrm						m_layoutCtrlParam;				//各配置アバターの表示・コールバック・価格算出等の管理

						/// <summary>
						/// Seventeen placement captions indexed by placement position. The entry at
						/// index 12 is left empty.
						/// </summary>
						private static string[] placeMessage = {
							"配置：置物・壁左前",				//無（表示なし）
							"配置：置物・壁左奥",				//無（表示なし）
							"配置：置物・壁右奥",				//無（表示なし）
							"配置：置物・壁右前",				//無（表示なし）
							"配置：置物・壁床左前",
							"配置：置物・壁床左奥",
							"配置：置物・壁床右奥",
							"配置：置物・壁床右前",
							"配置：置物・床左奥",
							"配置：置物・床左前",
							"配置：置物・床右前",
							"配置：置物・床右奥",
							string.Empty,						//START（実行処理で判定しているのでここでの処理は不要）
							"配置：ステージ",
							"配置：壁",
							"配置：床",
							"配置：イス",
						};
		private static		string[]	skillMessageBase = new string[] { string.Empty, "フィーバー観客の出現率", "楽屋での＊＊＊の出現率" };
		/// <summary>
		/// Indexed by (int)FILTER_ID in OnClickFilterButton, so its six entries must stay in the
		/// same order as ALL through SALE.
		/// </summary>
		private static string[]	filterName = { "すべて", "効果付", "ＮＥＷ", "配置中", "ロック", "セール" };
						/// <summary>
						/// Starts at the enum default, ALL (0). OnClickFilterButton cycles it.
						/// </summary>
						private FILTER_ID							m_filterId;					//フィルターID

		//----------------------------------------------
		// 初期化処理
		//----------------------------------------------
		//ここから↓は、劇場からLayoutTabを選択した際の処理
		public void Setting(bool isFriend_ = false){
			//ユーザーステータス取得
			m_userStatus = new LayoutLocalUserStatus();
			// Loads either the user's or a friend's status. theatreDeck and the five item lists
			// read throughout the class come from this object.
			m_userStatus.Load(isFriend_);

			//クローンステータスの取得
			m_userLayoutClone = m_userStatus.theatreDeck.Clone();
			// The working copy and the preview start equal. OnDecideAvator derives the preview
			// again from the working copy on every selection.
			m_userLayoutTmp = m_userLayoutClone.Clone();

			//管理クラスの生成
			m_layoutCtrlParam = new LayoutCtrlPrm();
			// The helper gets this instance first. The lines below then fill its UI fields:
			// dummyFrame, the theater textures, the chair sprites, the interior textures and the
			// info labels.
			m_layoutCtrlParam.Setting( this );

			//インスタンスの取得
			m_menuController = Singleton<TheaterComponent>.GetInstance().menuCtrl;
			// Both controllers come from the TheaterComponent singleton, so it must already exist
			// when Setting runs.
			m_theaterMain    = Singleton<TheaterComponent>.GetInstance().theaterMainCtrl;

			//床の取得
			m_floor = m_menuController.GetFloorObjectsParent();

			//配置選択ボタン格納リストに格納
			m_selectPlaceBtnList = new Transform[3];
			// The placement buttons sit under the floor object. HideSelectPlaceBtn and
			// SetDispSelectPlaceBtn later switch them by index.
			Transform selectPlaceBtnParent = m_floor.SafeFind("SelectPlaceBtn");		//親の取得
			m_selectPlaceBtnList[0] = selectPlaceBtnParent.SafeFind("PlaceA");			//置いた部屋の手前から順に名前付けされている(子ボタンの向き・位置は手動調整している為変更する場合は注意する事)
			m_selectPlaceBtnList[1] = selectPlaceBtnParent.SafeFind("PlaceB");
			m_selectPlaceBtnList[2] = selectPlaceBtnParent.SafeFind("PlaceC");

			//エフェクトプレハブの取得
			m_effectFloor = m_menuController.GetBackgroundParent().SafeFind( "EffectChgFloor" ).gameObject;
			// The floor effect template is found under the background parent, and the wall, stage
			// and chair templates under this object. CreateEffect clones them under their own
			// parents.
			m_effectWall  = base.transform.SafeFind( "EffectChgWall" ).gameObject;
			m_effectStage = base.transform.SafeFind( "EffectChgStage" ).gameObject;
			m_effectChair = base.transform.SafeFind( "EffectChgChair" ).gameObject;

			//表示要素の取得
			Transform avatorSelect = base.transform.SafeFind( "AvatorSelect" );
			m_layoutPanel    = avatorSelect.SafeFind( "LayoutPanel" ).gameObject;
			m_filterName     = (avatorSelect.SafeFind( "CoverPanel/FilterBtn/ButtonImage/NameBase/FilterName" )).GetSafeComponent<UILabel>();
			m_scrollBar      = (avatorSelect.SafeFind( "ScrollBar" )).GetSafeComponent<UIScrollBar>();
			m_scrollTween	  = m_layoutPanel.transform.GetSafeComponent<TweenParam>();
			m_allow_0		  = (avatorSelect.SafeFind( "CoverPanel/ArrowBtn_0" )).GetSafeComponent<AllowDispCtrl>();
			m_allow_1		  = (avatorSelect.SafeFind( "CoverPanel/ArrowBtn_1" )).GetSafeComponent<AllowDispCtrl>();
			m_scrollView     = m_layoutPanel.GetSafeComponent<UIScrollView>();
			m_avatorFrame    = m_layoutPanel.transform.SafeFind( "LayoutFrame" ).gameObject;
			// SetAvatorList moves this dummy frame to just past the last thumbnail.
			m_layoutCtrlParam.dummyFrame = m_layoutPanel.transform.SafeFind( "DummyFrame" ).gameObject;
			m_layoutAnim     = this.transform.GetSafeComponent<TweenPosition>();
			m_dispHeader = base.transform.SafeFind( "Header" ).GetSafeComponent<TweenPositionDisp>();
			m_skillInfoBarMain = (m_dispHeader.transform.SafeFind("SkillInfoBar")).GetSafeComponent<SkillInfoBarMain>();
			m_buyStatusFrame      = m_dispHeader.transform.SafeFind( "BuyStatusBase/BuyStatusFrame" ).gameObject;
			m_buyStatusFrameStone = m_dispHeader.transform.SafeFind( "BuyStatusBase/BuyStatusFrameStone" ).gameObject;
			m_buyPriceEpLabel     = m_dispHeader.transform.SafeFind( "BuyStatusBase/EpBase/LabelEp" ).GetSafeComponent<UILabel>();
			// Both header totals show "0" until RenewBuyPrice writes real sums.
			m_buyPriceEpLabel.text = "0";
			m_buyPriceStoneLabel  = m_buyStatusFrameStone.transform.SafeFind( "StoneBase/LabelStone" ).GetSafeComponent<UILabel>();
			m_buyPriceStoneLabel.text = "0";
			m_dispAvatorSelect   = base.transform.SafeFind( "AvatorSelect" ).GetSafeComponent<MenuDispCtrl>();
			m_dispInteriorInfo   = base.transform.SafeFind( "InteriorInfo" ).GetSafeComponent<MenuDispCtrl>();
			// Five tabs. Each object name ends in its TAB_ID number, which OnClickTab parses:
			// "TabWall_1" gives 1, which is WALL.
			m_tabSwitchAction  = new TabSwitchAction[5];
			m_tabBadgeLabelList = new UILabel[5];
			m_tabSwitchAction[0]  = m_dispAvatorSelect.transform.SafeFind( "TabStage_0" ).GetComponent<TabSwitchAction>();
			m_tabBadgeLabelList[0] = m_tabSwitchAction[0].transform.SafeFind( "Badge/Label" ).GetSafeComponent<UILabel>();
			m_tabSwitchAction[1]  = m_dispAvatorSelect.transform.SafeFind( "TabWall_1" ).GetComponent<TabSwitchAction>();
			m_tabBadgeLabelList[1] = m_tabSwitchAction[1].transform.SafeFind( "Badge/Label" ).GetSafeComponent<UILabel>();
			m_tabSwitchAction[2]  = m_dispAvatorSelect.transform.SafeFind( "TabFloor_2" ).GetComponent<TabSwitchAction>();
			m_tabBadgeLabelList[2] = m_tabSwitchAction[2].transform.SafeFind( "Badge/Label" ).GetSafeComponent<UILabel>();
			m_tabSwitchAction[3]  = m_dispAvatorSelect.transform.SafeFind( "TabChair_3" ).GetComponent<TabSwitchAction>();
			m_tabBadgeLabelList[3] = m_tabSwitchAction[3].transform.SafeFind( "Badge/Label" ).GetSafeComponent<UILabel>();
			m_tabSwitchAction[4]  = m_dispAvatorSelect.transform.SafeFind( "TabInterior_4" ).GetComponent<TabSwitchAction>();
			m_tabBadgeLabelList[4] = m_tabSwitchAction[4].transform.SafeFind( "Badge/Label" ).GetSafeComponent<UILabel>();
			m_noSortLabel = m_dispAvatorSelect.transform.SafeFind( "CoverPanel/NoSortLabel" ).GetSafeComponent<UILabel>();

			//ステージ配置に必要な要素の取得
			Transform bgParent = m_menuController.GetBackgroundParent();							//劇場の背景構成要素親を取得
			m_layoutCtrlParam.stageTex = bgParent.SafeFind( "Theater/Stage" ).GetSafeComponent<UITexture>();
			m_layoutCtrlParam.wallTexL = bgParent.SafeFind( "Theater/WallL" ).GetSafeComponent<UITexture>();
			m_layoutCtrlParam.wallTexR = bgParent.SafeFind( "Theater/WallR" ).GetSafeComponent<UITexture>();
			m_layoutCtrlParam.floorTex = bgParent.SafeFind( "Theater/Floor" ).GetSafeComponent<UITexture>();


			//イス配置時に必要な要素の取得
			Transform dammyChair = m_floor.SafeFind( "LayoutChairDammy" );			//イスのダミーを検索
			// The dummy chair is activated for a moment because GetComponentsInChildren without
			// includeInactive returns only components on active objects. It is deactivated again
			// once the sprites are copied.
			dammyChair.gameObject.SetActive(true);
			UISprite[] spr      = dammyChair.GetComponentsInChildren<UISprite>( );
			// The array is sized at half the sprites found, matching one BlobShadow per seat
			// sprite: 20 sprites give 10 seat slots. The loop skips sprites named BlobShadow and
			// packs the rest in order.
			UISprite[] origSprs = new UISprite[spr.Length / 2];						//座席アトラス配列を作成
			int j = 0;

			for( int i = 0; i < spr.Length; i++ ) {
				if( spr[i].name == "BlobShadow"){
					continue;
				}
				origSprs[j] = spr[i];			//シートアトラス
				j += 1;
			}
			// The packed seat sprites are copied into a new array on the helper, which uses them
			// when the chair is changed.
			m_layoutCtrlParam.chairSprite = new UISprite[origSprs.Length];
			for(int i=0; i<origSprs.Length; i++) {
				m_layoutCtrlParam.chairSprite[i] = origSprs[i];
			}
			dammyChair.gameObject.SetActive(false);

			//アバター要素の取得
			Transform	avatorParent     = m_theaterMain.transform.SafeFind( "Avator" );
			UITexture[]	avatorTexPrefabs = avatorParent.GetComponentsInChildren<UITexture>( );
			// Takes the first 12 UITextures under Avator. Each is stored at the interiorTex index
			// parsed from the part after its first underscore, so a texture named x_5 goes to slot
			// 5. Each name must contain an integer there, and there must be at least 12 textures.
			for( int i = 0; i < 12; i++ ){
				// "_"[0] is the char '_', which is the separator Split is given.
				m_layoutCtrlParam.interiorTex[int.Parse( avatorTexPrefabs[i].name.Split( "_"[0] )[1] )] = avatorTexPrefabs[i];
			}

			//インテリア配置時の要素取得
			Transform dispInteriorInfo       = base.transform.SafeFind( "InteriorInfo" );
			Transform layoutFrame            = dispInteriorInfo.SafeFind( "LayoutFrame" );
			m_layoutCtrlParam.avatorTex = layoutFrame.SafeFind( "AvatorTex" ).GetSafeComponent<UITexture>();
			Transform infomationBase         = dispInteriorInfo.SafeFind( "InfomationBase" );
			m_layoutCtrlParam.priceLabel   = infomationBase.SafeFind( "PriceLabel" ).GetSafeComponent<UILabel>();
			m_layoutCtrlParam.priceIcon    = infomationBase.SafeFind( "EpIcon"    ).GetSafeComponent<UISprite>();
			m_layoutCtrlParam.numLabel     = infomationBase.SafeFind( "NumLabel"  ).GetSafeComponent<UILabel>();
			m_layoutCtrlParam.nameLabel    = infomationBase.SafeFind( "NameLabel" ).GetComponent<UILabel>();
			m_layoutCtrlParam.setEffectLabel = infomationBase.SafeFind( "SetEffectLabel" ).GetComponent<UILabel>();
			m_layoutCtrlParam.seriesNameLabel = infomationBase.SafeFind( "SeriesNameLabel" ).GetComponent<UILabel>();
			m_layoutCtrlParam.seriesEffectLabel = infomationBase.SafeFind( "SeriesEffectLabel" ).GetComponent<UILabel>();

			//劇場の客プールの作成（座席に限る）
			GameObject[] lines = m_theaterMain.GetVisitorLines();
			// Builds the seat pool from active visitor lines only. chairIdx advances only on
			// active lines, so the first active line supplies chair_0..chair_9, the next active
			// line chair_10..chair_19, and so on.
			m_visitorPool = new ArrayList();
			int chairIdx = 0;
			for( int i = 0; i < lines.Length; i++) {
				if( !(lines[i].activeSelf) ) {
					continue;
				}
				for( int k = 0; k < 10; k++){
					m_visitorPool.Add(lines[i].transform.SafeFind("chair_" + (chairIdx+k) ).GetSafeComponent<UISprite>() );
				}
				chairIdx = chairIdx + 10;
			}

			//管理用パラメータの初期化
			m_layoutCtrlParam.tab  = LayoutCtrlPrm.TAB_ID.STAGE;								//初期のタブを設定（一番左のステージタブ）
			m_layoutCtrlParam.id   = 0;															//数字はプレハブ名から
		}

		/**
		 * @brief	ロード状態を判別してアバター配置を処理する
		 * @param	データ
		 * @param	ロード完了時にコールバック
		 * @note	自分・友人ロード時
		 */
		public void SettingLoadDisp( TheatreDeckData data_, EventDelegate.Callback cb_ )
		{
			// If Setting has not run, the method logs and returns without invoking cb_, so the
			// caller's completion callback does not fire.
			if( m_layoutCtrlParam == null )		{
				Singleton<LogCatcher>.GetInstance().LogError( "LayoutMain: SettinLoad > layoutCtrl is null" );
				return;
			}

			// The second argument to Setting is true only in friend-theater mode. The built layout
			// is handed to the helper for display.
			LayoutTheatreDeckData layout = new LayoutTheatreDeckData();
			//友達劇場か否かの判定
			if( m_menuController.TheaterMode != MenuController.THEATER_MODE.FRIEND_TEATER )	{
				layout.Setting( data_, false );		//自分の劇場
			}
			else				{
				layout.Setting( data_, true );		//友達の劇場
			}


			// The helper draws the whole layout and invokes cb_ when loading completes.
			m_layoutCtrlParam.SetTheaterAvatorDispAll( layout, cb_ );
		}


		/**
		 * スキル情報バー更新
		 */
		private void RenewSkillInfoBar()
		{
			string	skillMessage = null;
			float	skillRate = 0;

			// The text comes from the working layout, so the bar reflects unconfirmed edits after
			// OnClickBtnNext.
			skillMessage = m_userLayoutClone.GetSkillBonusText();
			
			m_skillInfoBarMain.SetMessage( skillMessage );
		}

		//----------------------------------------------
		/// Raises the start event.
		//----------------------------------------------
		//Startにてプレハブの生成などの重い処理を行い、軽減させる
		private void Start() {
			//UI作成は0サイクル目で行うと重いのでここで
			Singleton<LogCatcher>.GetInstance().Log( "LayoutMain Setting Start" );
			//アバターリストを生成
			CreateAvatorList( );
			//アバターリストを格納
			SetAvatorList( );
		}


		//----------------------------------------------
		/// ディスプレイタブのバッジを更新する
		//----------------------------------------------
		private void RenewTabBadge( ) {
			// For each tab in turn, the badge (the label's parent) is hidden, the isNew items in
			// that tab's list are counted, and the count is shown only when above zero. Three new
			// walls show "3" on badge 1.
			int num = 0;
			m_tabBadgeLabelList[0].transform.parent.gameObject.SetActive(false);
			foreach( AvatarData data in m_userStatus.stageList ) {
				if( data.isNew ) {
					num += 1;
				}
			}
			if( num > 0 ) {
				m_tabBadgeLabelList[0].text = num.ToString();
				m_tabBadgeLabelList[0].transform.parent.gameObject.SetActive(true);
			}

			num = 0;
			m_tabBadgeLabelList[1].transform.parent.gameObject.SetActive(false);
			foreach( AvatarData data in m_userStatus.wallList ) {
				if( data.isNew ) {
					num += 1;
				}
			}
			if( num > 0 ) {
				m_tabBadgeLabelList[1].text = num.ToString();
				m_tabBadgeLabelList[1].transform.parent.gameObject.SetActive(true);
			}

			num = 0;
			m_tabBadgeLabelList[2].transform.parent.gameObject.SetActive(false);
			foreach( AvatarData data in m_userStatus.floorList ) {
				if( data.isNew ) {
					num += 1;
				}
			}
			if( num > 0 ) {
				m_tabBadgeLabelList[2].text = num.ToString();
				m_tabBadgeLabelList[2].transform.parent.gameObject.SetActive(true);
			}

			num = 0;
			m_tabBadgeLabelList[3].transform.parent.gameObject.SetActive(false);
			foreach( AvatarData data in m_userStatus.chairList ) {
				if( data.isNew ) {
					num += 1;
				}
			}
			if( num > 0 ) {
				m_tabBadgeLabelList[3].text = num.ToString();
				m_tabBadgeLabelList[3].transform.parent.gameObject.SetActive(true);
			}

			num = 0;
			m_tabBadgeLabelList[4].transform.parent.gameObject.SetActive(false);
			foreach( AvatarData data in m_userStatus.interiorList ) {
				if( data.isNew ) {
					num += 1;
				}
			}
			if( num > 0 ) {
				m_tabBadgeLabelList[4].text = num.ToString();
				m_tabBadgeLabelList[4].transform.parent.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Only hides the badge. The items keep isNew, so the next RenewTabBadge in OnEnable can
		/// show the badge again.
		/// </summary>
		private void DeleteTabBadge( LayoutCtrlPrm.TAB_ID id_ ) {
			switch( id_ ) {
			case LayoutCtrlPrm.TAB_ID.STAGE:
				m_tabBadgeLabelList[0].transform.parent.gameObject.SetActive(false);
				break;
			case LayoutCtrlPrm.TAB_ID.WALL:
				m_tabBadgeLabelList[1].transform.parent.gameObject.SetActive(false);
				break;
			case LayoutCtrlPrm.TAB_ID.FLOOR:
				m_tabBadgeLabelList[2].transform.parent.gameObject.SetActive(false);
				break;
			case LayoutCtrlPrm.TAB_ID.CHAIR:
				m_tabBadgeLabelList[3].transform.parent.gameObject.SetActive(false);
				break;
			case LayoutCtrlPrm.TAB_ID.INTERIOR:
				m_tabBadgeLabelList[4].transform.parent.gameObject.SetActive(false);
				break;
			}
		}

		//----------------------------------------------
		// 配置情報を更新する
		//----------------------------------------------
		private void OnEnable() {
			//ユーザーステータス取得
			if( m_menuController.TheaterMode != MenuController.THEATER_MODE.FRIEND_TEATER )	{
				// The status is reloaded on every enable, which discards the previous working
				// layout and any pending purchase state.
				m_userStatus.Load( false );
			}
			else				{
				m_userStatus.Load( true );
			}

			//クローンステータスの取得
			m_userLayoutClone = m_userStatus.theatreDeck.Clone();
			// Together with the reload above, this drops edits left over from an earlier visit.
			// m_buyAvator is cleared below, so Decide treats the layout as having nothing to buy.
			m_userLayoutTmp = m_userLayoutClone.Clone();
			m_buyAvator = null;			//購入リストを初期化する

			// Only the total label colours are reset here. Their text keeps whatever was last
			// written.
			m_buyPriceEpLabel.color    = Singleton<DorviTra>.GetInstance().Color(255,255,255,255);
			m_buyPriceStoneLabel.color = Singleton<DorviTra>.GetInstance().Color(255,255,255,255);

			//スキルバーを再生成
			RenewSkillInfoBar();

			//バッジの更新
			RenewTabBadge();
			
			//アバターのバッジを更新する
			if( m_avatorList != null ) {
				// Frames that already exist are refreshed in place. GetCurrentTabList must match
				// the tab the frames were built for, which holds because m_layoutCtrlParam.tab is
				// not changed between builds.
				for( int i=0; i<m_avatorList.Count; i++){
					// Badge refresh reads the current tab's list by the list index carried in each
					// frame name.
					int id = int.Parse( ((GameObject)m_avatorList[i]).name.Split( "_"[0] )[2] );
					SetAvatorFrameStatusIcons( i, GetCurrentTabList()[id] );
				}
				SetAvatorFrameEquipFrame();
			}
		}

		/// <summary>
		/// Maps the current tab to its item list. It returns null for a tab value outside the five
		/// cases.
		/// </summary>
		private List<AvatarData> GetCurrentTabList() {
			switch( m_layoutCtrlParam.tab ) {
				case LayoutCtrlPrm.TAB_ID.STAGE:	return m_userStatus.stageList;
				case LayoutCtrlPrm.TAB_ID.WALL:		return m_userStatus.wallList;
				case LayoutCtrlPrm.TAB_ID.FLOOR:	return m_userStatus.floorList;
				case LayoutCtrlPrm.TAB_ID.CHAIR:	return m_userStatus.chairList;
				case LayoutCtrlPrm.TAB_ID.INTERIOR:	return m_userStatus.interiorList;
			}
			return null;
		}

		//----------------------------------------------
		// 配置のリトライ
		//----------------------------------------------
		public void ResetSetting() {
			// Reverts the working and preview layouts to the committed one, and clears the
			// purchase state, the totals and the labels.
			m_userLayoutClone = m_userStatus.theatreDeck.Clone();
			m_userLayoutTmp = m_userLayoutClone.Clone();
			m_buyAvator = null;			//購入リストを初期化する
			m_layoutCtrlParam.buyPriceEp    = 0;
			m_layoutCtrlParam.buyPriceStone = 0;
			if( m_buyPriceEpLabel != null ) {
				m_buyPriceEpLabel.text     = "0";							//ミルラベルの初期化
			}
			if( m_buyPriceStoneLabel != null ) {
				m_buyPriceStoneLabel.text  = "0";							//夢石ラベルの初期化
			}
			if( m_layoutCtrlParam.tab != LayoutCtrlPrm.TAB_ID.STAGE ) {	//ステージからはじめた場合は、切り替えないのでリロードをしない
				m_layoutCtrlParam.Init();										//タブをステージに変更
				ChangeAvatorList();											//アバターリスト表示の更新
			}
		}

		//----------------------------------------------
		// 上画面のステータス表示などの切り替え
		//----------------------------------------------
		public void SetDispHeader( bool flag_ ) {
			// Shows or hides the header, which holds the skill bar and the purchase totals.
			m_dispHeader.Disp( flag_ );
		}

		//----------------------------------------------
		// 指定したアバターフレームに必要な要素を全部表示
		//	←	数量と価格を表示する。
		//		開放されていないアバターの場合は、ステータスOFFの状態で表示
		//----------------------------------------------
		private void SetAvatorFrameStatusIcons( int idx_, AvatarData data_ ) {
			//一旦アイコン類を全て止める。
			m_avatorObjectList[idx_].priceLabel.text = "ーーーー";
			// Frames are reused across tabs and filters, so every icon and text is first reset to
			// a neutral state. The placeholder count text is overwritten for unlocked items and
			// hidden for locked ones.
			m_avatorObjectList[idx_].numLabel.gameObject.SetActive(true);
			m_avatorObjectList[idx_].numLabel.text = "x ９９９";
			m_avatorObjectList[idx_].epIcon.gameObject.SetActive(true);
			// The sprite is reassigned and resized only when it differs, taking the width and
			// height from the atlas sprite's native size.
			if( m_avatorObjectList[idx_].epIconSpr.spriteName != "layout_icon_ep" ) {
				m_avatorObjectList[idx_].epIconSpr.spriteName = "layout_icon_ep";
				UISpriteData spr = m_avatorObjectList[idx_].epIconSpr.GetAtlasSprite();
				m_avatorObjectList[idx_].epIconSpr.width = spr.width;
				m_avatorObjectList[idx_].epIconSpr.height = spr.height;
			}

			m_avatorObjectList[idx_].newIcon.gameObject.SetActive(false);
			m_avatorObjectList[idx_].saleIcon.gameObject.SetActive(false);
			m_avatorObjectList[idx_].sklIcon.gameObject.SetActive(false);
			m_avatorObjectList[idx_].hideFrame.gameObject.SetActive(false);
			m_avatorObjectList[idx_].equipFrame.gameObject.SetActive(false);
			m_avatorObjectList[idx_].priceLabel.color = Color.white;

			//開放されている場合
			if( data_.isOpen ) {
				//ミルの設定
				if( !data_.isBuy ) {
					//非売品なら非売品を表示して終了
					m_avatorObjectList[idx_].priceLabel.text = "非売品";
				}else if ( data_.price >= 0 ) {		//ミルが設定されている場合
					//ミル表示
					m_avatorObjectList[idx_].priceLabel.text = data_.price.ToString();
				}
				else {
					//夢石アイコンに差し替え
					m_avatorObjectList[idx_].epIconSpr.spriteName = "layout_icon_jewel";
					// A negative price marks a stone price. The jewel icon replaces the Ep icon
					// and the label shows the magnitude, so a price of -50 shows "50". A price of
					// zero or more shows as Ep, and isBuy false shows the not-for-sale text
					// instead.
					UISpriteData spr = m_avatorObjectList[idx_].epIconSpr.GetAtlasSprite();
					m_avatorObjectList[idx_].epIconSpr.width = spr.width;
					m_avatorObjectList[idx_].epIconSpr.height = spr.height;
					m_avatorObjectList[idx_].priceLabel.text = (data_.price * -1).ToString();
				}

				//所持数の設定
				int num = data_.num;
				// The owned count is shown as "x " + num, so 3 shows "x 3".
				m_avatorObjectList[idx_].numLabel.text = "x " + num.ToString();

				//NEWアイコンの有無の検出
				if( data_.isNew ){
					m_avatorObjectList[idx_].newIcon.gameObject.SetActive(true);
				}
				//SALEアイコンの有無の検出
				if( data_.isSale ){
					m_avatorObjectList[idx_].saleIcon.gameObject.SetActive(true);
				}
				//スキルアイコンの有無の検出
				if( data_.skillName != null ){
					// The skill icon is shown when either skillName or seriesName is non-null.
					m_avatorObjectList[idx_].sklIcon.gameObject.SetActive(true);
				}
				//シリーズアイコンの有無の検出
				if( data_.seriesName != null ){
					m_avatorObjectList[idx_].sklIcon.gameObject.SetActive(true);
				}
			}
			else {	//開放されていない場合
				// For a locked item, the count is hidden, the unlock text is shown in yellow, the
				// lock frame is shown, and the equip frame is hidden.
				m_avatorObjectList[idx_].numLabel.gameObject.SetActive(false);						//開放されていない場合は数量を隠し、
				m_avatorObjectList[idx_].priceLabel.text = "開放条件";									//開放条件を記載する
				m_avatorObjectList[idx_].priceLabel.color = Color.yellow;
				m_avatorObjectList[idx_].hideFrame.gameObject.SetActive(true);					//開放されていない場合の枠を表示
				m_avatorObjectList[idx_].equipFrame.gameObject.SetActive(false);					//装備枠が表示されている場合、非表示にする。
			}
		}

		//----------------------------------------------
		// 配置されているアイテムの装備枠を有効化するプレハブが最初から表示されているので、
		// 使用されているか否かをTrue Falseにする
		//----------------------------------------------
		private void SetAvatorFrameEquipFrame() {
			// For each frame, the list index is parsed from the frame name. The equip frame is
			// shown when that index matches the working layout's slot for the current tab. The
			// price turns red when the running Ep total plus this item's price exceeds the
			// player's emotional balance: with a total of 300 and a price of 500 against a balance
			// of 700, the label turns red.
			switch( m_layoutCtrlParam.tab ) {
				case LayoutCtrlPrm.TAB_ID.STAGE:
					for( int i=0; i < m_avatorList.Count; i++ ) {
						int id = int.Parse( ((GameObject)m_avatorList[i]).name.Split( "_"[0] )[2] );		//名称から所有リストに紐ずいたIDを検出する。
						m_avatorObjectList[i].equipFrame.gameObject.SetActive(false);
						if( id == m_userLayoutClone.stageId ) {													//各プレハブ名から検出したIDが、配置しているステージIDと等しい場合
							m_avatorObjectList[i].equipFrame.gameObject.SetActive(true);						//装備枠を表示
						}
						m_avatorObjectList[i].priceLabel.color = Color.white;										//代入前に初期化時に色を代入する
						// stageList is indexed by the parsed id, the frame's index into the
						// unfiltered list.
						if( m_layoutCtrlParam.buyPriceEp + m_userStatus.stageList[id].price > Singleton<UserStatus>.GetInstance().playerState.emotional ) {	//現在の金額と合算した際に所持金を超える場合
							m_avatorObjectList[i].priceLabel.color = Color.red;
						}
					}
					break;
				case LayoutCtrlPrm.TAB_ID.WALL:
					for( int i=0; i < m_avatorList.Count; i++ ) {
						int id = int.Parse( ((GameObject)m_avatorList[i]).name.Split( "_"[0] )[2] );
						m_avatorObjectList[i].equipFrame.gameObject.SetActive(false);
						if( id == m_userLayoutClone.wallId ) {
							m_avatorObjectList[i].equipFrame.gameObject.SetActive(true);
						}
						m_avatorObjectList[i].priceLabel.color = Color.white;										//代入前に初期化時に色を代入する
						if( m_layoutCtrlParam.buyPriceEp + m_userStatus.wallList[id].price > Singleton<UserStatus>.GetInstance().playerState.emotional ) {
							m_avatorObjectList[i].priceLabel.color = Color.red;
						}
					}
					break;
				case LayoutCtrlPrm.TAB_ID.FLOOR:
					for( int i=0; i < m_avatorList.Count; i++ ) {
						int id = int.Parse( ((GameObject)m_avatorList[i]).name.Split( "_"[0] )[2] );
						m_avatorObjectList[i].equipFrame.gameObject.SetActive(false);
						if( id == m_userLayoutClone.floorId ) {
							m_avatorObjectList[i].equipFrame.gameObject.SetActive(true);
						}
						m_avatorObjectList[i].priceLabel.color = Color.white;										//代入前に初期化時に色を代入する
						if( m_layoutCtrlParam.buyPriceEp + m_userStatus.floorList[id].price > Singleton<UserStatus>.GetInstance().playerState.emotional ) {
							m_avatorObjectList[i].priceLabel.color = Color.red;
						}

					}
					break;
				case LayoutCtrlPrm.TAB_ID.CHAIR:
					for( int i=0; i < m_avatorList.Count; i++ ) {
						int id = int.Parse( ((GameObject)m_avatorList[i]).name.Split( "_"[0] )[2] );
						m_avatorObjectList[i].equipFrame.gameObject.SetActive(false);
						if( id == m_userLayoutClone.chairId ) {
							m_avatorObjectList[i].equipFrame.gameObject.SetActive(true);
						}
						m_avatorObjectList[i].priceLabel.color = Color.white;										//代入前に初期化時に色を代入する
						if( m_layoutCtrlParam.buyPriceEp + m_userStatus.chairList[id].price > Singleton<UserStatus>.GetInstance().playerState.emotional ) {
							m_avatorObjectList[i].priceLabel.color = Color.red;
						}
					}
					break;
				case LayoutCtrlPrm.TAB_ID.INTERIOR:
					for( int i = 0; i < m_avatorList.Count; i++ ) {
						int id = int.Parse( ((GameObject)m_avatorList[i]).name.Split( "_"[0] )[2] );
						m_avatorObjectList[i].equipFrame.gameObject.SetActive(false);

						// Interior items can fill several slots, so the frame counts as equipped
						// if any slot in interiorId holds this index.
						for( int j= 0; j < m_userLayoutClone.interiorId.Length; j++ ) {
							if( id == m_userLayoutClone.interiorId[j] ) {
								m_avatorObjectList[i].equipFrame.gameObject.SetActive(true);
							}
						}
						m_avatorObjectList[i].priceLabel.color = Color.white;										//代入前に初期化時に色を代入する
						// Red/white colouring uses the same rule as the other tabs, applied to the
						// interior list.
						if( m_layoutCtrlParam.buyPriceEp + m_userStatus.interiorList[id].price > Singleton<UserStatus>.GetInstance().playerState.emotional ) {
							m_avatorObjectList[i].priceLabel.color = Color.red;
						}

					}
					break;
			}
		}

		/// <summary>
		/// Answers whether the item at unfiltered index idx_ is placed in the working layout for
		/// tab_. The EQUIP filter uses it with the loop index of the unfiltered list.
		/// </summary>
		private bool CheckAvatorFrameEquipFrame( LayoutCtrlPrm.TAB_ID tab_ , int idx_ )
		{
			switch( tab_ ) {
				case LayoutCtrlPrm.TAB_ID.STAGE:
					if( idx_ == m_userLayoutClone.stageId ) {					//各プレハブ名から検出したIDが、配置しているステージIDと等しい場合
						return true;
					}
					break;
				case LayoutCtrlPrm.TAB_ID.WALL:
					if( idx_ == m_userLayoutClone.wallId ) {
						return true;
					}
					break;
				case LayoutCtrlPrm.TAB_ID.FLOOR:
					if( idx_ == m_userLayoutClone.floorId ) {
						return true;
					}
					break;
				case LayoutCtrlPrm.TAB_ID.CHAIR:
					if( idx_ == m_userLayoutClone.chairId ) {
						return true;
					}
					break;
				case LayoutCtrlPrm.TAB_ID.INTERIOR:
					for( int i= 0; i < m_userLayoutClone.interiorId.Length; i++ ) {
						if( idx_ == m_userLayoutClone.interiorId[i] ) {
							return true;
						}
					}
					break;
			}

			return false;
		}

		//----------------------------------------------
		// アバターフレームを生成する
		//----------------------------------------------
		private GameObject CreateAvatorFrame( int idx_, AvatarData data_ ) 
		{
			// Setting transform.parent keeps the world scale, so localScale is reset to one
			// afterwards to match the panel's scale.
			GameObject avatorFrame = (GameObject)Instantiate( m_avatorFrame );							//アバターフレーム根
			avatorFrame.transform.parent = m_layoutPanel.transform;
			avatorFrame.transform.localScale = Vector3.one;
			// The name encodes position and list index. "avatorFrame_2_7" is the third frame and
			// shows list item 7. OnDecideAvator, OnEnable and SetAvatorFrameEquipFrame parse parts
			// [1] and [2] back out.
			avatorFrame.name = "avatorFrame_" + idx_.ToString( ) + "_" + data_.idx.ToString( );
			
			m_avatorObjectList[idx_] = new AvatorObject();

			//名前のスライス
			m_avatorObjectList[idx_].avatorTex = avatorFrame.transform.SafeFind( "AvatorTex" ).GetSafeComponent<UITexture>();
			// The frame's collider stays disabled until OnFinishedLoadTex re-enables it, so a
			// frame cannot be tapped while its icon is still loading.
			m_avatorObjectList[idx_].avatorTex.transform.parent.GetComponent<BoxCollider>( ).enabled = false;

			string assetStrName = "icon_" + data_.assetName;
			// The texture reference is passed by ref together with OnFinishedLoadTex as the
			// completion callback.
			m_avatorObjectList[idx_].avatorTexCb = new TextureAssetCallBack(ref m_avatorObjectList[idx_].avatorTex, assetStrName , OnFinishedLoadTex );

			//ミルテキストのスライス
			m_avatorObjectList[idx_].priceLabel      = avatorFrame.transform.SafeFind( "PriceLabel" ).GetSafeComponent<UILabel>();
			//所持数テキストのスライス
			m_avatorObjectList[idx_].numLabel        = avatorFrame.transform.SafeFind( "NumLabel" ).GetSafeComponent<UILabel>();
			//NEWアイコン
			m_avatorObjectList[idx_].newIcon         = avatorFrame.transform.SafeFind( "NewIcon" );
			//SALEアイコン
			m_avatorObjectList[idx_].saleIcon        = avatorFrame.transform.SafeFind( "SaleIcon" );
			//スキルアイコン
			m_avatorObjectList[idx_].sklIcon         = avatorFrame.transform.SafeFind( "SklIcon" );
			//ミルアイコン
			m_avatorObjectList[idx_].epIcon          = avatorFrame.transform.SafeFind( "EpIcon" );
			//ミルアイコン(スプライト)
			m_avatorObjectList[idx_].epIconSpr       = m_avatorObjectList[idx_].epIcon.GetSafeComponent<UISprite>();
			//鍵枠
			m_avatorObjectList[idx_].hideFrame       = avatorFrame.transform.SafeFind( "LockFrame" );
			//装備枠
			m_avatorObjectList[idx_].equipFrame      = avatorFrame.transform.SafeFind( "EquipFrame" );

			// Status icons are applied last, after every reference for this position has been
			// cached.
			SetAvatorFrameStatusIcons( idx_, data_ );

			return avatorFrame;
		}


		//----------------------------------------------
		// アバターフレームを切り替える
		//----------------------------------------------
		private void ChangeAvatorFrame( int idx_, AvatarData data_ ) {
			//テクスチャ
			string assetStrName = "icon_" + data_.assetName;
			// A reused frame goes back to the loading state: the collider is disabled and the
			// loading icon shown, as for a new frame.
			m_avatorObjectList[idx_].avatorTex.transform.parent.GetComponent<BoxCollider>( ).enabled = false;
			m_avatorObjectList[idx_].avatorTex.transform.SafeFind( "LoadingIcon" ).gameObject.SetActive( true );
			m_avatorObjectList[idx_].avatorTexCb = new TextureAssetCallBack(ref m_avatorObjectList[idx_].avatorTex, assetStrName , OnFinishedLoadTex );

			//名称
			GameObject avatorFrame = m_avatorObjectList[idx_].avatorTex.transform.parent.gameObject;
			// The frame is renamed so that later name parsing yields the new item's list index.
			avatorFrame.name = "avatorFrame_" + idx_.ToString( ) + "_" + data_.idx.ToString( );

			//各アイコン類
			SetAvatorFrameStatusIcons( idx_, data_ );
		}

		//----------------------------------------------
		// テクスチャ読み込み後のコールバック
		//----------------------------------------------
		private void OnFinishedLoadTex( UITexture tex_ ) {
			// Ends the loading state set by CreateAvatorFrame or ChangeAvatorFrame by hiding the
			// spinner and making the frame tappable.
			tex_.transform.SafeFind( "LoadingIcon" ).gameObject.SetActive( false );
			tex_.transform.parent.GetComponent<BoxCollider>().enabled = true;
		}

		//----------------------------------------------
		// アバターリストを生成
		//----------------------------------------------
		private void CreateAvatorList( ) {
			GameObject avatorFrame = null;																				//アバターフレーム
			List<AvatarData> avatorList = null;
			// Chooses the item list for the current tab. Only the five TAB_ID cases assign it.
			switch( m_layoutCtrlParam.tab ) {
				case LayoutCtrlPrm.TAB_ID.STAGE:
					avatorList = m_userStatus.stageList;														//所持アイテム
					break;
				case LayoutCtrlPrm.TAB_ID.WALL:
					avatorList = m_userStatus.wallList;
					break;
				case LayoutCtrlPrm.TAB_ID.FLOOR:
					avatorList = m_userStatus.floorList;
					break;
				case LayoutCtrlPrm.TAB_ID.CHAIR:
					avatorList = m_userStatus.chairList;
					break;
				case LayoutCtrlPrm.TAB_ID.INTERIOR:
					avatorList = m_userStatus.interiorList;
					break;
			}

			//所持リストの有効な数のみをリスト化する。
			ArrayList	tmpAvatorList = new ArrayList();
			for( int i=0; i<avatorList.Count; i++ ){
				//所持状態がなく、所持数が0なら処理しない
				if( !avatorList[i].isBuy && avatorList[i].num == 0 ){
					continue;
				}

				
				//フィルター選別
				switch( m_filterId ) {
				case FILTER_ID.ALL:
					break;		//すべての場合はそのままリスト化
				case FILTER_ID.SKILL:
					if( avatorList[i].skillName == null && avatorList[i].seriesName == null ){
						continue;
					}
					if( avatorList[i].isOpen == false ){
						continue;
					}
					break;
				case FILTER_ID.NEW:
					if( avatorList[i].isNew == false ){
						continue;
					}
					if( avatorList[i].isOpen == false ){
						continue;
					}
					break;
				case FILTER_ID.EQUIP:
					// EQUIP keeps items placed in the working layout, checked by unfiltered index
					// i. SKILL, NEW and SALE also require the item to be unlocked, while LOCK
					// keeps only locked items.
					if( CheckAvatorFrameEquipFrame(m_layoutCtrlParam.tab, i) == false ){
						continue;
					}
					break;
				case FILTER_ID.LOCK:
					//ロック中かどうか
					if( avatorList[i].isOpen == true ){
						continue;
					}
					break;
				case FILTER_ID.SALE:
					//SALEかどうか
					if( avatorList[i].isSale == false ){
						continue;
					}
					if( avatorList[i].isOpen == false ){
						continue;
					}
					break;
				}

				//表示アイテムリストをリストに格納
				avatorList[i].idx = i;	//元の配列中のINDEX番号を格納
				tmpAvatorList.Add( avatorList[i] );
			}

			//ArrayList型の要素をList<AvatarData>型に格納しなおし
			avatorList = new List<AvatarData>();
			// The filtered items are copied from the ArrayList into a typed list for indexed
			// access below.
			for( int i=0; i<tmpAvatorList.Count; i++ ){
				avatorList.Add( (AvatarData)tmpAvatorList[i] );
			}

			//並べるアバター数を算出
			int avatorNum = avatorList.Count;
			//配置アバターリストの初期化
			m_avatorList = new ArrayList();
			//配置アバターオブジェクトリストの初期化
			m_avatorObjectList = new LayoutMain.AvatorObject[avatorNum];

			// Frames are only created and stored here. Start calls SetAvatorList afterwards to
			// position and activate them.
			for( int i=0; i<avatorNum; i++ ){
				avatorFrame = CreateAvatorFrame( i, avatorList[i] );					//アバターフレーム根
				m_avatorList.Add( avatorFrame );										//アバターフレームを格納
				}

			SetAvatorFrameEquipFrame();

			// The page arrows appear only when there are more frames than fit one page (7).
			if( m_avatorList.Count <= PAGE_ICON_NUM ) {
				m_allow_0.gameObject.SetActive(false);
				m_allow_1.gameObject.SetActive(false);
			}
			else{
				m_allow_0.gameObject.SetActive(true);
				m_allow_1.gameObject.SetActive(true);
			}


		}


		//----------------------------------------------
		// アバターリストを格納
		//----------------------------------------------
		private void SetAvatorList(){
			for( int i=0; i < m_avatorList.Count; i++ ) {
				GameObject frm = (GameObject)m_avatorList[i];												//アバターサムネイル
				// Frames sit in one row at y 27, FRAME_W apart. The dummy frame goes one step past
				// the last frame: with 5 frames it lands at -390 + 144*5 = 330.
				frm.transform.localPosition = new Vector3( -390 + FRAME_W*i, 27, 0 );
				frm.SetActive( true );
			}
			//ダミーフレームの位置を決める
			m_layoutCtrlParam.dummyFrame.transform.localPosition = new Vector3( -390 + FRAME_W * m_avatorList.Count, 27, 0 );
		}

		//----------------------------------------------
		// アバターリストを更新する
		//----------------------------------------------
		private void ChangeAvatorList( ) {
			List<AvatarData> avatorList = null;
			// Applies the same tab and filter selection as CreateAvatorList, but reuses the
			// existing frames instead of building a new row.
			switch( m_layoutCtrlParam.tab ) {
				case LayoutCtrlPrm.TAB_ID.STAGE:
					avatorList = m_userStatus.stageList;														//所持アイテム
					break;
				case LayoutCtrlPrm.TAB_ID.WALL:
					avatorList = m_userStatus.wallList;
					break;
				case LayoutCtrlPrm.TAB_ID.FLOOR:
					avatorList = m_userStatus.floorList;
					break;
				case LayoutCtrlPrm.TAB_ID.CHAIR:
					avatorList = m_userStatus.chairList;
					break;
				case LayoutCtrlPrm.TAB_ID.INTERIOR:
					avatorList = m_userStatus.interiorList;
					break;
			}

			//所持リストの有効な数のみをリスト化する。
			ArrayList	tmpAvatorList = new ArrayList();
			// The filter rules match CreateAvatorList, including writing each item's unfiltered
			// index into idx.
			for( int i=0; i<avatorList.Count; i++ ){
				//所持状態がなく、所持数が0なら処理しない
				if( !avatorList[i].isBuy && avatorList[i].num == 0 ){
					continue;
				}

				
				//フィルター選別
				switch( m_filterId ) {
				case FILTER_ID.ALL:
					break;		//すべての場合はそのままリスト化
				case FILTER_ID.SKILL:
					if( avatorList[i].skillName == null && avatorList[i].seriesName == null ){
						continue;
					}
					if( avatorList[i].isOpen == false ){
						continue;
					}
					break;
				case FILTER_ID.NEW:
					//NEWかどうか
					if( avatorList[i].isNew == false ){
						continue;
					}
					if( avatorList[i].isOpen == false ){
						continue;
					}
					break;
				case FILTER_ID.EQUIP:
					if( CheckAvatorFrameEquipFrame(m_layoutCtrlParam.tab, i) == false ){
						continue;
					}
					break;
				case FILTER_ID.LOCK:
					//ロック中かどうか
					if( avatorList[i].isOpen == true ){
						continue;
					}
					break;
				case FILTER_ID.SALE:
					//SALEかどうか
					if( avatorList[i].isSale == false ){
						continue;
					}
					if( avatorList[i].isOpen == false ){
						continue;
					}
					break;
				}

				//表示アイテムリストをリストに格納
				avatorList[i].idx = i;	//元の配列中のINDEX番号を格納
				tmpAvatorList.Add( avatorList[i] );
			}

			//ArrayList型の要素をList<AvatarData>型に格納しなおし
			avatorList = new List<AvatarData>();
			for( int i=0; i<tmpAvatorList.Count; i++ ){
				avatorList.Add( (AvatarData)tmpAvatorList[i] );
			}

			//配置アバターオブジェクトリストを更新
			int beforeAvNum = avatorList.Count;
			// The new references array is sized to the new count. Entries for positions that
			// already existed are carried over, and the rest stay null until CreateAvatorFrame
			// fills them.
			LayoutMain.AvatorObject[] tmpAvatorObjectList = new LayoutMain.AvatorObject[beforeAvNum];
			for( int i=0; i < tmpAvatorObjectList.Length; i++ ) {
				if( i < m_avatorObjectList.Length ) {
					tmpAvatorObjectList[i] = m_avatorObjectList[i];
				}
				else {
					break;
				}
			}

			//配置アバターオブジェクトリストの更新
			m_avatorObjectList = tmpAvatorObjectList;

			//配置アバターリストの更新
			ArrayList	tmpAvatorFrameList = new ArrayList();

			//並べるアバター数を算出
			int avatorNum = avatorList.Count;
			GameObject avatorFrame;
			// Existing frames are reused up to the old count, and new ones are created beyond it.
			// Going from 4 frames to 6 reuses 0–3 and creates 4–5; going from 10 to 6 reuses 0–5.
			for( int i=0; i < avatorNum; i++ ) {
				if( i < m_avatorList.Count ) {
					ChangeAvatorFrame( i, avatorList[i] );
					avatorFrame = (GameObject)m_avatorList[i];
				}
				else {
					avatorFrame = CreateAvatorFrame( i, avatorList[i] );					//アバターフレーム根
				}
				tmpAvatorFrameList.Add(avatorFrame);
			}

			//余る要素を消す
			for(int i=tmpAvatorFrameList.Count; i< m_avatorList.Count; i++ ){
				Destroy( (GameObject)m_avatorList[i] );
			}

			//配置アバターフレームリストの更新
			m_avatorList = tmpAvatorFrameList;

			SetAvatorFrameEquipFrame();

			SetAvatorList();

			//該当なしの場合の処理（アバターリストが表示されていないならば該当なしを出す）
			if( m_avatorObjectList.Length == 0 ){
				m_noSortLabel.gameObject.SetActive(true);
			} else {
				m_noSortLabel.gameObject.SetActive(false);
			}

			if( m_avatorList.Count <= PAGE_ICON_NUM ) {
				m_allow_0.gameObject.SetActive(false);
				m_allow_1.gameObject.SetActive(false);
			}
			else{
				m_allow_0.gameObject.SetActive(true);
				m_allow_1.gameObject.SetActive(true);
			}
		}

		//----------------------------------------------
		// アバター表示関連の更新処理
		//----------------------------------------------
		public void SettingAvatorInfo(){
			//劇場の更新
			m_layoutCtrlParam.RenewTheaterAvatorDisp();

			//インテリア情報の生成
			m_layoutCtrlParam.RenewAvatorInfoDisp();
		}

		//--------------------------------------------------------------------------------------
		// アバター情報を返す
		//--------------------------------------------------------------------------------------
		public AvatarData GetSelectAvatorData(){
			// Null after a tap on a locked item, because OnDecideAvator clears it in that case.
			return m_layoutCtrlParam.tgtData;
		}

		//--------------------------------------------------------------------------------------
		// 床カーソルを表示
		//--------------------------------------------------------------------------------------
		public void DispFloorCursor( bool isActive_ ){
			m_theaterMain.DispFloorCursor( isActive_ );
		}

		//--------------------------------------------------------------------------------------
		// 床カーソルの位置を変更
		//--------------------------------------------------------------------------------------
		public void SetFloorCursorCellPos( Vector2 idx_ ){
			m_theaterMain.SetFloorCursorCellPos(idx_);
		}

		//--------------------------------------------------------------------------------------
		// 床を取得
		//--------------------------------------------------------------------------------------
		public Transform GetFloor(){
			return m_floor;
		}


		//--------------------------------------------------------------------------------------
		// アバターセレクトディスプレイを取得
		//--------------------------------------------------------------------------------------
		public MenuDispCtrl GetDispAvatorSelect() {
			return m_dispAvatorSelect;
		}


		//--------------------------------------------------------------------------------------
		// インテリアディスプレイを取得
		//--------------------------------------------------------------------------------------
		public MenuDispCtrl GetDispInteriorInfo() {
			return m_dispInteriorInfo;
		}

		//--------------------------------------------------------------------------------------
		// 劇場を見ているボタンのラベルを変更
		//
		//--------------------------------------------------------------------------------------
		public void SetBtnLookLabelText( string text_ ) {
		}


		#region UI動作
		//--------------------------------------------------------------------------------------
		// スクロール終了時の処理
		//--------------------------------------------------------------------------------------
		public void OnFinishedAvatorSelectMove() {
			// Snaps the scroll view back into its valid bounds once the selection panel's move
			// finishes.
			m_scrollView.ResetPosition();
		}

		/// <summary>
		/// Order must match filterName. MAX only marks the end of the cycle and is never kept as a
		/// filter.
		/// </summary>
		public enum FILTER_ID {
			ALL,
			SKILL,
			NEW,
			EQUIP,
			LOCK,
			SALE,
			MAX
		}

		public void OnClickFilterButton() {
			// Cycles ALL → SKILL → NEW → EQUIP → LOCK → SALE → ALL, wrapping when MAX is reached.
			m_filterId = m_filterId + 1;
			if( m_filterId == FILTER_ID.MAX ) {
				m_filterId = FILTER_ID.ALL;
			}

			m_filterName.text = filterName[(int)m_filterId];
			ChangeAvatorList();
			// After the list is rebuilt, the scroll bar returns to its start.
			m_scrollBar.value = 0;

		}

		//--------------------------------------------------------------------------------------
		// エフェクトの生成
		//--------------------------------------------------------------------------------------
		private GameObject CreateEffect( Transform parent_, GameObject prefab_ ) {
			// The clone goes under parent_ at the template's local position with unit scale. It is
			// activated whatever the template's own active state is.
			GameObject effect = (GameObject)Instantiate( prefab_ );
			effect.transform.parent = parent_;
			effect.transform.localPosition = prefab_.transform.localPosition;
			effect.transform.localScale = Vector3.one;
			effect.SetActive(true);
			return effect;
		}

		//--------------------------------------------------------------------------------------
		// 配置ボタンの表示
		//--------------------------------------------------------------------------------------
		public void SetDispSelectPlaceBtn(bool flag_) {
			// tgtData must be set. A wall interior toggles button 0 and a floor interior toggles
			// buttons 1 and 2. Any other place leaves the buttons as they are.
			if( m_layoutCtrlParam.tgtData.interiorPlace == AvatarData.INTERIOR_PLACE.INTERIOR_WALL ) {
				m_selectPlaceBtnList[0].gameObject.SetActive(flag_);
			}
			else if( m_layoutCtrlParam.tgtData.interiorPlace == AvatarData.INTERIOR_PLACE.INTERIOR_FLOOR ) {
				m_selectPlaceBtnList[1].gameObject.SetActive(flag_);
				m_selectPlaceBtnList[2].gameObject.SetActive(flag_);
			}
		}

		/// <summary>
		/// Hides all three placement buttons whatever the selected item is.
		/// </summary>
		public void HideSelectPlaceBtn() {
			m_selectPlaceBtnList[0].gameObject.SetActive(false);
			m_selectPlaceBtnList[1].gameObject.SetActive(false);
			m_selectPlaceBtnList[2].gameObject.SetActive(false);

		}


		//--------------------------------------------------------------------------------------
		// 未開放のアバター枠をタップした時の処理
		//--------------------------------------------------------------------------------------
		private void LockAvatorWork( AvatarData data_ ) {
			// Shows the item's unlock text and enters LAYOUT_CHECK. OnClickLockDlgClose restores
			// the previous mode when the dialog closes.
			m_menuController.GetDialogCtrl().OpenMessageTall( "開放条件", data_.unlockText );
			m_menuController.GetDialogCtrl().SetCloseCallback( OnClickLockDlgClose );
			m_menuController.TheaterMode = MenuController.THEATER_MODE.LAYOUT_CHECK;
		}

		//----------------------------------------------
		// 開放条件ダイアログを閉じた際に、表示を戻す処理
		//----------------------------------------------
		public void OnClickLockDlgClose () {
			m_menuController.TheaterModeBack();
		}

		public void OnDecideAvator(){
			MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.CMN_TAP );

			//管理パラメータに格納
			Transform self = UIButton.current.transform;
			// Position and list index come from the tapped frame's name. "avatorFrame_2_7" gives
			// idx 2 (frame position) and id 7 (index into the tab's list).
			m_layoutCtrlParam.idx = int.Parse( self.name.Split( "_"[0] )[1] );
			m_layoutCtrlParam.id  = int.Parse( self.name.Split( "_"[0] )[2] );

			Debug.Log("click: idx=" + m_layoutCtrlParam.idx + ": id=" + m_layoutCtrlParam.id );

			// The preview restarts from the working layout on every tap, so trying several
			// candidates does not stack their changes.
			m_userLayoutTmp = m_userLayoutClone.Clone();
			//エフェクトの生成
			switch( m_layoutCtrlParam.tab ) {
				case LayoutCtrlPrm.TAB_ID.STAGE:
					m_layoutCtrlParam.tgtData = m_userStatus.stageList[m_layoutCtrlParam.id];
					if( !m_layoutCtrlParam.tgtData.isOpen ) {
						LockAvatorWork( m_layoutCtrlParam.tgtData );
						// For a locked item, tgtData is cleared and the method returns before the
						// mode changes, leaving only the unlock dialog.
						m_layoutCtrlParam.tgtData = null;
						return;
					}
					//配置アイテム情報から、IDを格納(初期設定後のエフェクトと重複したくないので、ＩＤ正常化後に格納する)
					m_userLayoutTmp.stageId = m_layoutCtrlParam.id;

					//エフェクトの生成
					CreateEffect( m_effectStage.transform.parent, m_effectStage );

					MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.SET_AVATOR );

					break;
				case LayoutCtrlPrm.TAB_ID.WALL:
					m_layoutCtrlParam.tgtData = m_userStatus.wallList[m_layoutCtrlParam.id];
					if( !m_layoutCtrlParam.tgtData.isOpen ) {
						LockAvatorWork( m_layoutCtrlParam.tgtData );
						m_layoutCtrlParam.tgtData = null;
						return;
					}
					//配置アイテム情報から、IDを格納(初期設定後のエフェクトと重複したくないので、ＩＤ正常化後に格納する)
					m_userLayoutTmp.wallId = m_layoutCtrlParam.id;

					//エフェクトの生成
					CreateEffect( m_effectWall.transform.parent, m_effectWall );

					MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.SET_AVATOR );

					break;
				case LayoutCtrlPrm.TAB_ID.FLOOR:
					m_layoutCtrlParam.tgtData = m_userStatus.floorList[m_layoutCtrlParam.id];
					if( !m_layoutCtrlParam.tgtData.isOpen ) {
						LockAvatorWork( m_layoutCtrlParam.tgtData );
						m_layoutCtrlParam.tgtData = null;
						return;
					}
					//配置アイテム情報から、IDを格納(初期設定後のエフェクトと重複したくないので、ＩＤ正常化後に格納する)
					m_userLayoutTmp.floorId = m_layoutCtrlParam.id;

					//エフェクトの生成
					CreateEffect( m_effectFloor.transform.parent, m_effectFloor );

					MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.SET_AVATOR );

					break;
				case LayoutCtrlPrm.TAB_ID.CHAIR:
					m_layoutCtrlParam.tgtData = m_userStatus.chairList[m_layoutCtrlParam.id];
					if( !m_layoutCtrlParam.tgtData.isOpen ) {
						LockAvatorWork( m_layoutCtrlParam.tgtData );
						m_layoutCtrlParam.tgtData = null;
						return;
					}
					//配置アイテム情報から、IDを格納(初期設定後のエフェクトと重複したくないので、ＩＤ正常化後に格納する)
					m_userLayoutTmp.chairId = m_layoutCtrlParam.id;

					//エフェクトの生成
					CreateEffect( m_effectChair.transform.parent, m_effectChair );

					MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.SET_AVATOR );

					break;
				// Interior items set no slot here. They are placed per slot through
				// OnClickedSelectPlaceBtn, using the id stored above.
				case LayoutCtrlPrm.TAB_ID.INTERIOR:
					m_layoutCtrlParam.tgtData = m_userStatus.interiorList[m_layoutCtrlParam.id];
					if( !m_layoutCtrlParam.tgtData.isOpen ) {
						LockAvatorWork( m_layoutCtrlParam.tgtData );
						m_layoutCtrlParam.tgtData = null;
						return;
					}
					break;
			}

			//新規フラグ情報の更新
			if( m_layoutCtrlParam.tgtData.isNew ) {
				// isNew is cleared on the shared data, and the NEW icon is hidden on the frame at
				// position idx.
				m_layoutCtrlParam.tgtData.isNew = false;
				m_avatorObjectList[m_layoutCtrlParam.idx].newIcon.gameObject.SetActive(false);
			}

			//価格
			//基本帯の表示を変更
			if( m_layoutCtrlParam.buyPriceStone > 0 ){	//ストーンを表示する場合
				// The header shows the stone frame when the last RenewBuyPrice found any stone
				// cost, and the Ep frame otherwise.
				m_buyStatusFrameStone.SetActive(true);
				m_buyStatusFrame.SetActive(false);
			}else{
				m_buyStatusFrameStone.SetActive(false);
				m_buyStatusFrame.SetActive(true);
			}

			// Entering LAYOUT_INTERIOR hands control to the placement preview. Next or Cancel
			// leaves it.
			m_menuController.TheaterMode = MenuController.THEATER_MODE.LAYOUT_INTERIOR;
		}

		/// <summary>
		/// 劇場を見る。決定ボタンのクリックハンドラ
		/// </summary>
		public void OnClickBtnLook() {
			// Toggles between the look mode and the previous mode. Entering it also switches the
			// current tab's control.
			if( m_menuController.TheaterMode != MenuController.THEATER_MODE.LAYOUT_LOOK ) {
				//現在のタブのスイッチを切り替える
				int curTab = (int)m_layoutCtrlParam.tab;
				m_tabSwitchAction[curTab].Switch();

				m_menuController.TheaterMode = MenuController.THEATER_MODE.LAYOUT_LOOK;
			}else {
				//戻す処理を追加
				m_menuController.TheaterModeBack();
			}
		}

		private void SetItemFrameInfoFromAvatorData( AvatarData.INTERIOR_PLACE place_, int id_, int num_=1 )
		{
			AvatarData avator = null;
			// Places 0–4 map to the stage, wall, floor, chair and interior lists. Any other place
			// returns without adding an entry.
			switch (place_) {
				case AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_0:
					avator = m_userStatus.stageList[id_];
					break;
				case AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_1:
					avator = m_userStatus.wallList[id_];
					break;
				case AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_2:
					avator = m_userStatus.floorList[id_];
					break;
				case AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_3:
					avator = m_userStatus.chairList[id_];
					break;
				case AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_4:
					avator = m_userStatus.interiorList[id_];
					break;
				default:
					return;
			}

			DialogCtrl.ItemFrameInfo info = new DialogCtrl.ItemFrameInfo();
			info.iconAssetName = avator.assetName;
			// The message shows the name and the absolute count, for example "name x 2".
			info.msg = avator.name + " x " + Mathf.Abs( num_ );
			// A positive price fills the Ep field with price × count. Otherwise the stone field
			// gets |price| × count, so price -30 with count 2 shows "60".
			if( avator.price > 0 ){
				info.dispEp = (avator.price*num_).ToString();
			} else {
				info.dispStone = (Mathf.Abs(avator.price) * num_).ToString();
			}
			m_buyItemList.Add( info );
		}

		/// <summary>
		/// 決定ボタンのクリックハンドラ
		/// </summary>
		public void OnClickBtnDecide() {
			//決定ボタンを押した場合
			if( m_buyAvator == null ) {
				// No purchase state exists, because RenewBuyPrice has not run since the last
				// reset, so the editor closes without any dialog.
				m_menuController.TheaterMode = MenuController.THEATER_MODE.MAIN;
				return;
			}

			//購入リストの作成＆ミルと夢石の計算
			LayoutTheatreDeckData layout = m_userStatus.theatreDeck;
			m_buyItemList = new ArrayList();

			// -1 marks a slot with nothing to buy.
			if( m_buyAvator.stageId != -1 ){
				SetItemFrameInfoFromAvatorData( AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_0, m_buyAvator.stageId, 1 );
			}
			if( m_buyAvator.wallId != -1 ) {
				SetItemFrameInfoFromAvatorData( AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_1, m_buyAvator.wallId, 1 );
			}
			if( m_buyAvator.floorId != -1 ) {
				SetItemFrameInfoFromAvatorData( AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_2, m_buyAvator.floorId, 1 );
			}
			if( m_buyAvator.chairId != -1 ) {
				SetItemFrameInfoFromAvatorData( AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_3, m_buyAvator.chairId, 1 );
			}
			for( int i=0; i<m_buyAvator.interiorId.Length; i++ ){
				if( m_buyAvator.interiorId[i] != -1 ) {
					// For interiors, the array index is the interior list index and the stored
					// value is how many units to buy. That value is passed as the count.
					SetItemFrameInfoFromAvatorData( AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_4, i, m_buyAvator.interiorId[i] );
				}
			}

			//確認表示はどちらかの価格が必要なら購入を促すレイアウト確認ダイアログ
			if( m_buyItemList.Count > 0 ) {
				//価格が一個でもあった場合(プレビュー時に算出・格納しているです。)
				if( m_layoutCtrlParam.buyPriceEp > 0 || m_layoutCtrlParam.buyPriceStone > 0 ) {
					//ミルと夢石を確認して、所持金額などダイアログで表示し処理進める）
					int epAlert = Singleton<UserStatus>.GetInstance().playerState.emotional - m_layoutCtrlParam.buyPriceEp;
					int stAlert = Singleton<UserStatus>.GetInstance().playerState.jewel - m_layoutCtrlParam.buyPriceStone;
					//確認処理
					if( epAlert >= 0 && stAlert >= 0 ) {			//どちらも足りている場合
						// The ArrayList entries are copied into the typed array the dialog
						// expects.
						DialogCtrl.ItemFrameInfo[] frameInfos = new DialogCtrl.ItemFrameInfo[m_buyItemList.Count];
						for( int i=0; i<frameInfos.Length; i++ ){
							frameInfos[i] = (DialogCtrl.ItemFrameInfo)m_buyItemList[i];
						}
						m_menuController.GetDialogCtrl().OpenItemList( "購入インテリア確認", "現在の内容でレイアウトを変更します。\n下記のアイテムを購入します。", 
						                                               Singleton<UserStatus>.GetInstance().playerState.emotional, m_layoutCtrlParam.buyPriceEp , epAlert,
						                                               Singleton<UserStatus>.GetInstance().playerState.jewel, m_layoutCtrlParam.buyPriceStone, stAlert,
						                                               frameInfos);
						m_menuController.GetDialogCtrl().SetPositiveCallback( OnLayoutCompleteCallback );
						m_menuController.GetDialogCtrl().SetNegativeCallback( OnLayoutCancelCallback );
						m_menuController.GetDialogCtrl().SetCloseCallback( OnLayoutCancelCallback );
						m_menuController.GetDialogCtrl().SetBuyStoneCallback( OnLayoutBuyStoneCallback );
					}
					//片方が足りない場合
					else{
						// At least one currency is short, so the shortage dialog opens instead of
						// the purchase list.
						OnLayoutBuyErrorCallback();
					}
					m_menuController.TheaterMode = MenuController.THEATER_MODE.LAYOUT_CHECK;
					return;
				}
			}

			//不足がない、お金のかからない場合（支払い不要な場合）
			m_buyItemList = new ArrayList();
			// No cost, so committed and working layouts are compared slot by slot. Each difference
			// adds a marker, and any marker leads to a plain confirmation dialog.
			if( layout.stageId != m_userLayoutClone.stageId ){
				m_buyItemList.Add( 1 );
			}
			if( layout.wallId != m_userLayoutClone.wallId ){
				m_buyItemList.Add( 1 );
			}
			if( layout.floorId != m_userLayoutClone.floorId ){
				m_buyItemList.Add( 1 );
			}
			if( layout.chairId != m_userLayoutClone.chairId ){
				m_buyItemList.Add( 1 );
			}
			for( int i=0; i<layout.interiorId.Length; i++ ){
				// The committed and working layouts are compared index by index over interiorId.
				if( layout.interiorId[i] != m_userLayoutClone.interiorId[i] ){
					m_buyItemList.Add( 1 );
				}
			}
			
			//変更が1個以上あリ、購入の必要がないレイアウトの場合
			if( m_buyItemList.Count > 0 ) {
				m_menuController.GetDialogCtrl().OpenMessage2Button( "レイアウト変更", "レイアウトを変更します。\nよろしいですか？" );
				m_menuController.GetDialogCtrl().SetPositiveCallback( OnLayoutCompleteCallback );
				m_menuController.GetDialogCtrl().SetNegativeCallback( OnLayoutCancelCallback );
				m_menuController.GetDialogCtrl().SetCloseCallback( OnLayoutCancelCallback );
				m_menuController.TheaterMode = MenuController.THEATER_MODE.LAYOUT_CHECK;
			}else {
				// No changes, so the editor closes without a dialog.
				m_menuController.TheaterMode = MenuController.THEATER_MODE.MAIN;
			}
		}

		//--------------------------------------------------------------------------------------
		// 動いて見える椅子（Visitor）アトラスの変更
		//--------------------------------------------------------------------------------------
		public void ChangeVisitorAtlas()
		{
					// Loads the chair asset chosen in the working layout onto every pooled seat
					// sprite.
					VisitorAtlasAssetCallback visitor = new VisitorAtlasAssetCallback(ref m_visitorPool, m_userStatus.chairList[m_userLayoutClone.chairId].assetName, null );
		}

		/// <summary>
		/// キャンセルボタンのクリックハンドラ
		/// </summary>
		public void OnClickBtnCancel() {

			//現在調べている状態によって処理を変更
			if( m_menuController.TheaterMode == MenuController.THEATER_MODE.LAYOUT ) {
				//レイアウト時は、ダイアログを表示する
				m_menuController.GetDialogCtrl().OpenMessage2Button( "変更キャンセル", "レイアウト変更を中止してホーム画面に戻ります。\nよろしいですか？" );
				// In plain layout mode, Cancel asks for confirmation. Yes runs
				// OnLayoutReturnCallback, which drops the edits; No or close returns to LAYOUT.
				m_menuController.GetDialogCtrl().SetPositiveCallback( OnLayoutReturnCallback );
				m_menuController.GetDialogCtrl().SetNegativeCallback( OnLayoutCancelCallback );
				m_menuController.GetDialogCtrl().SetCloseCallback( OnLayoutCancelCallback );
				m_menuController.TheaterMode = MenuController.THEATER_MODE.LAYOUT_CHECK;
			}
			else if( m_menuController.TheaterMode == MenuController.THEATER_MODE.LAYOUT_INTERIOR ) {
				//保険で
				SetAvatorFrameEquipFrame();
				//配置アナウンスが出ている場合は、元のままにする
				m_layoutCtrlParam.ResetTheaterAvatorDisp( m_userLayoutClone );

				// In interior placement, Cancel redraws the theater from the working layout,
				// dropping only the preview, and returns to LAYOUT.
				m_menuController.TheaterMode = MenuController.THEATER_MODE.LAYOUT;
			}
			else {
				//戻す処理を追加
				m_menuController.TheaterModeBack();
			}
		}

		/// <summary>
		/// 次へボタンのクリックハンドラ
		/// </summary>
		public void OnClickBtnNext() {
			//クローンステータスのアイテムIDを更新する。
			if( m_menuController.TheaterMode == MenuController.THEATER_MODE.LAYOUT_INTERIOR ) {
				// Runs only during interior placement. The preview becomes the working layout, and
				// then costs, frames and the skill bar are recomputed from it.
				m_userLayoutClone = m_userLayoutTmp.Clone();
				RenewBuyPrice();
				SetAvatorFrameEquipFrame();
				//スキル情報バーの更新
				RenewSkillInfoBar();
				m_menuController.TheaterMode = MenuController.THEATER_MODE.LAYOUT;
			}
		}

		//--------------------------------------------------------------------------------------
		// ミルと夢石を計算
		//--------------------------------------------------------------------------------------

		private void AddPrice( AvatarData data_, int num_=1 ){
			// A positive price goes to the Ep total. Zero or negative goes to the stone total with
			// the sign flipped, so price -20 with count 3 adds 60 stones.
			int price = data_.price;		//価格を取得
			if( price > 0 ){				//ミルならミルに加算
				m_layoutCtrlParam.buyPriceEp += price * num_;
			}else{							//夢石なら夢石に加算
				m_layoutCtrlParam.buyPriceStone += price * -1 * num_;		//計算上、単価はマイナス数字で登録されているので-1をかける
			}
		}

		public void RenewBuyPrice()
		{
			// Totals and purchase state are rebuilt from scratch on every call.
			LayoutTheatreDeckData layout = m_userStatus.theatreDeck;
			m_layoutCtrlParam.buyPriceEp    = 0;
			m_layoutCtrlParam.buyPriceStone = 0;
			// Sized to the interior list so each interior list index can record a count to buy.
			// Every entry starts at -1.
			m_buyAvator = new BuyAvator( m_userStatus.interiorList.Count );			//購入インテリアIDリストの初期化

			if( m_userLayoutClone.stageId != layout.stageId ){
				//該当アバタの価格を取得して、ミルと夢石に格納
				if( m_userStatus.stageList[m_userLayoutClone.stageId].num == 0 ){
					// A stage, wall, floor or chair slot is charged only when the working choice
					// differs from the committed one and the user owns none of it (num 0).
					AddPrice( m_userStatus.stageList[m_userLayoutClone.stageId], 1 );
					m_buyAvator.stageId = m_userLayoutClone.stageId;
				}
			}

			if( m_userLayoutClone.wallId != layout.wallId ){
				//該当アバタの価格を取得して、ミルと夢石に格納
				if( m_userStatus.wallList[m_userLayoutClone.wallId].num == 0 ){
					AddPrice( m_userStatus.wallList[m_userLayoutClone.wallId], 1 );
					m_buyAvator.wallId = m_userLayoutClone.wallId;
				}
			}

			if( m_userLayoutClone.floorId != layout.floorId ){
				//該当アバタの価格を取得して、ミルと夢石に格納
				if( m_userStatus.floorList[m_userLayoutClone.floorId].num == 0 ){
					AddPrice( m_userStatus.floorList[m_userLayoutClone.floorId], 1 );
					m_buyAvator.floorId = m_userLayoutClone.floorId;
				}
			}

			if( m_userLayoutClone.chairId != layout.chairId ){
				//該当アバタの価格を取得して、ミルと夢石に格納
				if( m_userStatus.chairList[m_userLayoutClone.chairId].num == 0 ){
					AddPrice( m_userStatus.chairList[m_userLayoutClone.chairId], 1 );
					m_buyAvator.chairId = m_userLayoutClone.chairId;
				}
			}

			//家具に関しては、配置した個数が異なると、購入すべき家具の数が異なるので数字比較を行う
			int[] interiorNumLists = new int[m_userStatus.interiorList.Count];			//所持リスト
			for(int k=0; k<interiorNumLists.Length; k++ ) {
				interiorNumLists[k] = 0;
			}

			// Counts how many slots of the working layout hold each interior list index. Empty
			// slots (-1) are skipped.
			for( int l=0; l < m_userLayoutClone.interiorId.Length; l++ ) {
				if( m_userLayoutClone.interiorId[l] != -1 ) {
					interiorNumLists[m_userLayoutClone.interiorId[l]]++;
				}
			}

			for( int m=0; m < interiorNumLists.Length; m++ ) {
				if( interiorNumLists[m] == 0 ) {
					continue;
				}
				// Only the shortfall is bought. With 1 owned and 3 placed, diffNum is -2, so 2
				// units are priced and recorded.
				int diffNum = m_userStatus.interiorList[m].num - interiorNumLists[m];
				if( diffNum < 0 ) {
					AddPrice( m_userStatus.interiorList[m], diffNum * -1 );
					m_buyAvator.interiorId[m] = diffNum * -1;
				}
			}

			//Ep表示設定
			m_buyPriceEpLabel.text = m_layoutCtrlParam.buyPriceEp.ToString();
			// A label turns red when its total exceeds the matching balance: Ep against emotional,
			// stone against jewel.
			if( m_layoutCtrlParam.buyPriceEp > Singleton<UserStatus>.GetInstance().playerState.emotional ){
				m_buyPriceEpLabel.color = Singleton<DorviTra>.GetInstance().Color(255,0,0,255);		//不足な場合は赤色で文字を表示
			}else{
				m_buyPriceEpLabel.color = Singleton<DorviTra>.GetInstance().Color(255,255,255,255);
			}
			m_buyPriceStoneLabel.text = m_layoutCtrlParam.buyPriceStone.ToString();
			if( m_layoutCtrlParam.buyPriceStone > Singleton<UserStatus>.GetInstance().playerState.jewel ){
				m_buyPriceStoneLabel.color = Singleton<DorviTra>.GetInstance().Color(255,0,0,255);		//不足な場合は赤色で文字を表示
			}else{
				m_buyPriceStoneLabel.color = Singleton<DorviTra>.GetInstance().Color(255,255,255,255);
			}
		}
		
		//--------------------------------------------------------------------------------------
		// 選択しているタブに応じてスイッチを切り替える
		//
		//--------------------------------------------------------------------------------------
		//スイッチを切り替える
		public void ExecSwitchTab( LayoutCtrlPrm.TAB_ID id_ ) {
			// Toggles the switch for the given tab. Tab ids map directly to array indexes.
			m_tabSwitchAction[(int)id_].Switch();
		}
	
		//スイッチを切り替える
		public void ExecSwitchTab() {
			m_tabSwitchAction[(int)m_layoutCtrlParam.tab].Switch();
		}

		//スイッチを切り替える
		public void ExecSwitchTabOffAll() {
			// Turns off the switches of all five tabs.
			for( int i=0; i<m_tabSwitchAction.Length; i++ ){
				m_tabSwitchAction[i].SwitchOff();
			}
		}
		
		//スイッチを切り替える
		private void ExecSwitchTabAll() {
			// Toggles the selected tab's switch. Any other tab whose switch is still on is toggled
			// again, which turns it back off.
			for( int i=0; i<m_tabSwitchAction.Length; i++ ){
				if( i == (int)m_layoutCtrlParam.tab ){	//選択中のタブ
					m_tabSwitchAction[i].Switch();
				}else{
					//切り替わっている場合はもう一回押す
					if( m_tabSwitchAction[i].SwitchFlag ) {
						ExecSwitchTab( (LayoutCtrlPrm.TAB_ID)i );
					}
				}
			}
		}


		private void TabChange( LayoutCtrlPrm.TAB_ID id_ ){
			// Choosing the current tab does nothing. Otherwise the tab is updated before
			// ChangeAvatorList, because the rebuild reads it.
			if( m_layoutCtrlParam.tab == id_ ){ return; }

			//現在編集を行っているタブと押したタブが異なれば、コントロールクラスのタブの値を更新する
			m_layoutCtrlParam.tab = id_;
			//閉じる動作をさせる
			ExecSwitchTabAll();
			//配置できるインテリアを更新し生成する
			ChangeAvatorList( );
			//スクロールビューのポジションを最初に戻す
			m_scrollView.ResetPosition();

			//バッジを消す
			DeleteTabBadge( m_layoutCtrlParam.tab );

		}
		//タブをクリックした時の動作（外部から参照されているので修正注意）
		public void OnClickTab(){
			MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.CMN_TAP );
			//クリックしたタブオブジェクトを取得
			string objName = UIButton.current.gameObject.name;
			// The tab id comes from the tapped object's name: "TabFloor_2" gives FLOOR.
			LayoutCtrlPrm.TAB_ID newTab = (LayoutCtrlPrm.TAB_ID)int.Parse(objName.Split( "_"[0] )[1]);
			TabChange( newTab );
		}


		public void OnClickedSelectPlaceBtn(){
			// The button name's second underscore-separated part is the interiorId slot index.
			int btnIdx = int.Parse( UIButton.current.name.Split( "_"[0] )[1] );		//ボタン名から配置場所のINDEXを取得する
			// m_layoutCtrlParam.id is the interior list index chosen in OnDecideAvator.
			AvatarData data = m_userStatus.interiorList[m_layoutCtrlParam.id];
			
			//既に置かれている場所をクリックした場合は、クリアする
			if( m_userLayoutTmp.interiorId[btnIdx] == m_layoutCtrlParam.id ){
				// Tapping a slot that already holds this item clears it to -1. Either way, the
				// slot's texture is then refreshed from the preview value.
				m_userLayoutTmp.interiorId[btnIdx] = -1;
			}else{
				// Items that cannot be bought are limited to the owned count: with num 2 and two
				// slots already used, a third placement is refused with a dialog. Buyable items
				// have no limit here, and extra copies are priced later by RenewBuyPrice.
				if( data.isBuy == false ){
					//配置個数を判定し数以上の物は配置できないようにする
					int cnt = 0;
					for( int i=0; i < m_userLayoutTmp.interiorId.Length; i++ ) {
						if( m_userLayoutTmp.interiorId[i] == m_layoutCtrlParam.id ) {
							cnt++;
						}
					}
					if( cnt >= data.num ) {
						//「このインテリアは非売品です\n非売品のインテリアは所持数以上配置できません」
						m_menuController.GetDialogCtrl().OpenMessage( "このインテリアは非売品です", "非売品のインテリアは所持数以上配置できません。" );
						m_menuController.GetDialogCtrl().SetCloseCallback( OnClickNotSaleInteriorDlgClose );
						m_menuController.TheaterMode = MenuController.THEATER_MODE.LAYOUT_CHECK;
						return;
					}
				}

				// The preview slot takes the item. It becomes part of the working layout only when
				// Next is pressed.
				m_userLayoutTmp.interiorId[btnIdx] = m_layoutCtrlParam.id;

				MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.SET_AVATOR_INTERIOR );
			}

			//押したボタンの場所のテクスチャを更新
			m_layoutCtrlParam.ChangeInteriorTexture( btnIdx, m_userLayoutTmp.interiorId[btnIdx] );
		}

		/**
		 * @brief	非売品のインテリアを所持数以上に配置しようとしたためにアラートを出し、テーマモードを戻す
		 */
		private void OnClickNotSaleInteriorDlgClose(  ) {
			//メインに戻す
			m_menuController.TheaterModeBack();
		}

		//----------------------------------------------
		// レイアウト確定時に読み込むパラメータを作成
		//----------------------------------------------
		private void MakeRequestParamAvatorData()
		{
			// Reads the committed deck. OnLayoutCompleteCallback copies the working layout into it
			// before calling this method, so the request carries the new layout.
			LayoutTheatreDeckData layout = m_userStatus.theatreDeck;
			
			int id;		//MSTID格納用変数
			MenuController.RequestParamTheaterAvatar data = new MenuController.RequestParamTheaterAvatar();
			
			// List indexes are turned into the items' ids for the request.
			id = m_userStatus.stageList[layout.stageId].id;			//ステージ用
			data.stage = id;										//IDをここで格納
			// Needs m_buyAvator. OnClickBtnDecide returns early while it is null, before opening
			// the dialogs that lead here.
			if( m_buyAvator.stageId != -1 ) {
				data.buyList.Add( id );								//購入対象なら購入リストに格納する
			}

			id = m_userStatus.wallList[layout.wallId].id;			//壁用
			data.wall = id;											//IDをここで格納
			if( m_buyAvator.wallId != -1 ) {
				data.buyList.Add( id );								//購入対象なら購入リストに格納する
			}

			id = m_userStatus.floorList[layout.floorId].id;			//床用
			data.floor = id;										//IDをここで格納
			if( m_buyAvator.floorId != -1 ) {
				data.buyList.Add( id );								//購入対象なら購入リストに格納する
			}

			id = m_userStatus.chairList[layout.chairId].id;			//座席用
			data.chair = id;										//IDをここで格納
			if( m_buyAvator.chairId != -1 ) {
				data.buyList.Add( id );								//購入対象なら購入リストに格納する
			}

			for( int i=0; i < layout.interiorId.Length; i++ ) {
				if( layout.interiorId[i] == -1 ) {
					// An empty interior slot is sent as 0, which keeps the request's slot
					// positions aligned with interiorId.
					data.interiors.Add( 0 );
					continue;
				}
				id = m_userStatus.interiorList[layout.interiorId[i]].id;				//置き物用
				data.interiors.Add( id );								//IDをここで格納
			}

			for( int i=0; i < m_buyAvator.interiorId.Length; i++ ) {
				// Entries of -1 (nothing to buy) are skipped, and so is 0.
				if( m_buyAvator.interiorId[i] <= 0 ) {
					continue;
				}
				id = m_userStatus.interiorList[i].id;				//置き物用
				Debug.Log( "add mstId = " + id );
				// The id is added once per unit bought, so a count of 2 adds the id twice.
				for( int j=0; j < m_buyAvator.interiorId[i]; j++ ) {
					data.buyList.Add( id );								//購入する個数分、購入リストに格納する
					}
			}

			m_menuController.SetRequestParamTheaterAvatar( data );
		}

		//----------------------------------------------
		// アバター配置時のコールバック
		//----------------------------------------------
		public void OnLayoutCompleteCallback() {
			//確認処理
			if( m_layoutCtrlParam.buyPriceEp > 0 || m_layoutCtrlParam.buyPriceStone > 0 ) {			//購入がある場合
				// The buy sound plays when any currency is spent, and the decide sound otherwise.
				MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.BUY_AVATOR );
			}
			else {
				MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.CMN_DECIDE );
			}

			//椅子変更時、劇場の椅子表示の切り替え
			LayoutTheatreDeckData layout = m_userStatus.theatreDeck;
			// The chair comparison must come before layout.Copy, because after the copy the two
			// layouts are equal and the seat atlas would not be changed.
			if( layout.chairId != m_userLayoutClone.chairId ){
				ChangeVisitorAtlas();
			}

			//アバター状態の改定
			m_layoutCtrlParam.RenewStatus( m_buyAvator );
			//管理データクラスを更新
			layout.Copy( m_userLayoutClone );

			//必要なユニークIDのデータを格納して送信
			MakeRequestParamAvatorData();

			//メインに戻す
			m_menuController.TheaterMode = MenuController.THEATER_MODE.MAIN;
		}
		//キャンセルボタンのコールバック
		public void OnLayoutCancelCallback() {
			// Returns to layout editing with the working layout and totals unchanged.
			m_menuController.TheaterMode = MenuController.THEATER_MODE.LAYOUT;
		}

		//夢石購入画面を表示するボタンのコールバック処理
		public void OnLayoutBuyStoneCallback() {
			// Returns to layout editing so the user can try again after buying stones.
			m_menuController.TheaterMode = MenuController.THEATER_MODE.LAYOUT;
		}


		//購入処理に失敗したときのコールバック
		public void OnLayoutBuyErrorCallback() {
			//確認処理
			int epAlert = Singleton<UserStatus>.GetInstance().playerState.emotional - m_layoutCtrlParam.buyPriceEp;
			// Ep is checked first, so when both currencies are short only the Ep dialog appears.
			int stAlert = Singleton<UserStatus>.GetInstance().playerState.jewel - m_layoutCtrlParam.buyPriceStone;
			if( epAlert < 0 ) {						//ミルが足りない
				epAlert = Singleton<UserStatus>.GetInstance().playerState.emotional - m_layoutCtrlParam.buyPriceEp;
				stAlert = Singleton<UserStatus>.GetInstance().playerState.jewel - m_layoutCtrlParam.buyPriceStone;

				// The shortfall is shown as a positive number: a balance of 200 against a cost of
				// 350 shows 150.
				m_menuController.GetDialogCtrl().OpenMessageNegative( "☆が足りません！", "所持☆が足りないため、購入できません。\n不足☆： " + (epAlert *-1) );
				m_menuController.GetDialogCtrl().SetNegativeCallback( OnLayoutCancelCallback );
				m_menuController.GetDialogCtrl().SetCloseCallback( OnLayoutCancelCallback );
			}else if ( stAlert < 0 ) {		//夢石が足りない
				epAlert = Singleton<UserStatus>.GetInstance().playerState.emotional - m_layoutCtrlParam.buyPriceEp;
				stAlert = Singleton<UserStatus>.GetInstance().playerState.jewel - m_layoutCtrlParam.buyPriceStone;

				m_menuController.GetDialogCtrl().OpenMessageBuyStone( "夢石が足りません！", "所持夢石が足りないため、購入できません。\n夢石：不足分 " + (stAlert *-1) );
				m_menuController.GetDialogCtrl().SetNegativeCallback( OnLayoutCancelCallback );
				m_menuController.GetDialogCtrl().SetCloseCallback( OnLayoutCancelCallback );
				m_menuController.GetDialogCtrl().SetBuyStoneCallback( OnLayoutBuyStoneCallback );
			}
		}

		//レイアウトキャンセル時のコールバック
		public void OnLayoutReturnCallback() {
			// The working layout goes to the helper's full reset before the working copy is
			// replaced by the committed layout. Frames are then refreshed to match.
			m_layoutCtrlParam.ResetAllTheaterAvatorDisp( m_userLayoutClone );
			m_userLayoutClone = m_userStatus.theatreDeck.Clone();
			//配置中のオブジェクト表示更新
			SetAvatorFrameEquipFrame();
			//メインモードに移行する
			m_menuController.TheaterMode = MenuController.THEATER_MODE.MAIN;
		}

		public void OnClickPageScroll() {

			// Without the tween component, page scrolling is ignored.
			if( m_scrollTween == null ){
				return;
			}

			// A list that fits on one page plays the cancel sound and does not move.
			if( m_avatorList.Count <= PAGE_ICON_NUM ) {
				MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.CMN_CANCEL );
				return;
			}

			//ボタンのタグを取得
			MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.CMN_TAP );
			// The button name's suffix picks the direction: 0 scrolls back and any other value
			// scrolls forward.
			int btnType = int.Parse( UIButton.current.name.Split( "_"[0] )[1] );
			// One page as a fraction of the scroll range: with 14 frames, 1/14 × 7 = 0.5 per
			// press.
			float rate = (float)1 / m_avatorList.Count * PAGE_ICON_NUM;		//まずはページ一つ切り替えるためのズレを設定
			if( btnType == 0 ) {		//左側のボタンならマイナスに転じる
				rate *= -1;
			}

			//現在値から移動先までトゥイーンさせる
			m_scrollTween.ResetToBeginning();
			m_scrollTween.from = new Vector3(m_scrollBar.value, 0, 0);
			// The target is clamped to the scroll bar's 0–1 range. The tween animates from the
			// current value, and Update copies it into the bar.
			m_scrollTween.to = new Vector3( Mathf.Clamp(m_scrollBar.value + rate, 0, 1), 0, 0 );
			m_scrollTween.PlayForward();

		}

		//スクロールトゥイーン終了
		public void OnFinishedScrollTween() {

		}

		public void OnValueChangeScrollBar() {
		}

		private void Update() {
			// While the page tween runs, the scroll bar follows the tween's x value every frame.
			if( m_scrollTween.enabled ){
				m_scrollBar.value = m_scrollTween.value.x;
			}
		}
		#endregion

		//----------------------------------------------
		// データクラス
		//----------------------------------------------
		//購入対象になるアバターIDを格納するパラメータ
		public class BuyAvator{
			/// <summary>
			/// For stage, wall, floor and chair, each field holds the list index to buy, or -1 when
			/// there is nothing to buy.
			/// </summary>
			public int stageId;
			public int wallId;
			public int floorId;
			public int chairId;
			/// <summary>
			/// Indexed by interior list index. Each entry holds the number of units to buy, or -1
			/// for none.
			/// </summary>
			public int[] interiorId;

			/// <summary>
			/// Every slot starts at -1, meaning nothing to buy, until RenewBuyPrice records a
			/// purchase.
			/// </summary>
			public BuyAvator( int interiorListNum_ ) {
				stageId  = -1;
				wallId   = -1;
				floorId  = -1;
				chairId  = -1;
				interiorId = new int[interiorListNum_];
				for( int i=0; i < interiorId.Length; i++ ) {
					interiorId[i] = -1;
				}
			}
		}
}
