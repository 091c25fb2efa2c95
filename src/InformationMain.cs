/*
 * Drives an information screen with two tabbed lists, management notices and friend notices, shown
 * through one recycled scroll view. Awake gathers child UI references, asks the shared theater
 * data to load notices, and builds the friend list from pending friend requests while setting the
 * friend tab badge. OnEnable returns to the management list and registers OnInitCellInfo and
 * OnRenewCellInfo as the scroll view's fill callbacks. The tab handler swaps lists and then either
 * re-registers those callbacks or clears them. m_infoMode is the shared state that every callback
 * and click handler reads to pick a list, and returning destroys tracked frames and gives control
 * back to the theater menu.
 */
using UnityEngine;
using System.Collections;

public class InformationMain : MonoBehaviour
{
	// 枠の大元
	private Transform m_infoPanel;

	// 元になる情報枠
	private GameObject m_infoFrame;
	// フレームリスト
	private ArrayList m_infoFrameList;

	// モード
	private INFO_MODE m_infoMode;

	// タブ
	private TabSwitchAction m_manageTab;		// 運営情報タブ
	/// <summary>
	/// Both tabs are switched together on every real change of mode, so their states move as a
	/// pair.
	/// </summary>
	private TabSwitchAction m_friendTab;		// お友達情報タブ
	// バッジ
	private UILabel m_manageBadgeLabel;		// 運営情報タブ
	/// <summary>
	/// Only the friend badge is set in Awake; the management badge label is fetched but not written
	/// in this class.
	/// </summary>
	private UILabel m_friendBadgeLabel;		// お友達情報タブ

	// ロードスクロール
	private LoadScrollView m_scrollView;

	// 運営情報リスト
	private ArrayList m_managementInfoList;
	// お友達情報リスト
	private ArrayList m_friendMessageInfoList;

	// お知らせ未参照
	private Hashtable m_friendMessageTable;

	// 詳細情報パネル
	private DetailPanelMain m_detailPanelMain;

	// 情報ないよ
	private UILabel m_manageNoneLabel;	// 運営情報
	/// <summary>
	/// Each empty label is shown only while its own tab is active and its list has no entries.
	/// </summary>
	private UILabel m_friendNoneLabel;	// お友達情報

	/// <summary>
	/// The header title and return-button slide tweens are restarted from their first frame on
	/// every OnEnable.
	/// </summary>
	private TweenPosition m_titleTween;
	private TweenPosition m_returnTween;

	/// <summary>
	/// Unity runs Awake before OnEnable, so the lists OnEnable reads are already filled by the time
	/// it runs.
	/// </summary>
	private void Awake()
	{
		// タグ取得
		this.m_infoPanel = this.transform.SafeFind("InfoPanel");

		// スクロールビュー
		this.m_scrollView = this.m_infoPanel.GetSafeComponent<LoadScrollView>();

		// 情報フレーム取得
		this.m_infoFrame = this.m_infoPanel.SafeFind("InfoFrame").gameObject;

		// 情報フレームリスト設定
		this.m_infoFrameList = new ArrayList();

		// 運営情報タブ
		this.m_manageTab = this.transform.SafeFind("ManageInfoTab").GetSafeComponent<TabSwitchAction>();
		// バッジ情報
		this.m_manageBadgeLabel = this.m_manageTab.transform.SafeFind("Badge/Label").GetSafeComponent<UILabel>();

		// お友達情報タブ
		this.m_friendTab = this.transform.SafeFind("FriendInfoTab").GetSafeComponent<TabSwitchAction>();
		// バッジ情報
		this.m_friendBadgeLabel = this.m_friendTab.transform.SafeFind("Badge/Label").GetSafeComponent<UILabel>();

		// 詳細パネル
		this.m_detailPanelMain = this.transform.SafeFind("DetailPanel").GetSafeComponent<DetailPanelMain>();

		// 情報ないよラベル
		this.m_manageNoneLabel = this.transform.SafeFind("ManageNoneLabel").GetSafeComponent<UILabel>();
		this.m_friendNoneLabel = this.transform.SafeFind("FriendNoneLabel").GetSafeComponent<UILabel>();

		// ヘッダー演出
		this.m_titleTween = this.transform.SafeFind("Header/Title").GetSafeComponent<TweenPosition>();
		this.m_returnTween = this.transform.SafeFind("Header/ReturnBtn").GetSafeComponent<TweenPosition>();

		// 運営情報取得
		Singleton<TestTheaterData>.GetInstance().LoadManagementInfo();
		Singleton<TestTheaterData>.GetInstance().LoadFriendMessageInfo();
		this.m_managementInfoList = Singleton<TestTheaterData>.GetInstance().GetManagementInfo();

		// 情報取得
		ArrayList tmpFriendMessageInfoList = Singleton<TestTheaterData>.GetInstance().GetFriendMessageInfo();

		// インスタンス設定
		this.m_friendMessageInfoList = new ArrayList();

		// バッジ設定
		int badgeNum = 0;

		// 友達申請の通知を先頭に表示
		if( Singleton<UserStatus>.GetInstance().playerAcceptFriends != null )
		{
			// Each pending friend request becomes one friend notice naming the requester, and
			// these are the only entries added to the friend list here.
			foreach( PlayerData.Friend friend in Singleton<UserStatus>.GetInstance().playerAcceptFriends )
			{
				TestTheaterData.FriendMessageInfo info = new TestTheaterData.FriendMessageInfo();
				info.message = "『" + friend.name + " 』さんから友達申請が届いています。";

				this.m_friendMessageInfoList.Add( info );

				badgeNum++;

				// The list starts empty and grows by one each pass, so badgeNum always equals its
				// count and stops at 100; with 130 requests the badge reads 100.
				if( 100 <= this.m_friendMessageInfoList.Count )
				{
					break;
				}
			}
		}

		// バッジに反映
		// 友達情報が有る場合はある程度の数も設定
		if( 0 < badgeNum )
		{
			this.m_friendBadgeLabel.text = badgeNum.ToString();
			// The badge's parent object is shown only for at least one request, so a count of zero
			// is never displayed.
			this.m_friendBadgeLabel.parent.gameObject.SetActive( true );
		}
		// 情報が無い場合はバッチを非表示に
		else
		{
			this.m_friendBadgeLabel.parent.gameObject.SetActive( false );
		}
	}

	// 初期化
	public void OnInitCellInfo()
	{
		// Fills cells from the top of the active list, so cell n shows entry n. With 3 notices and
		// 5 cells, cells 0 to 2 get text and cells 3 and 4 are hidden.
		ArrayList cellList = this.m_scrollView.GetCellList();

		bool isOpen = false;

		// ラベル数
		int labelNum = 0;

		if( this.m_infoMode == INFO_MODE.MANAGEMENT )
		{
			labelNum = this.m_managementInfoList.Count;
		}
		else if( this.m_infoMode == INFO_MODE.FRIEND )
		{
			labelNum = this.m_friendMessageInfoList.Count;
		}

		// セルの回数分行う
		for( int cellCnt = 0; cellCnt < cellList.Count; cellCnt++ )
		{
			// セル読み込み
			LoadScrollView.CellInfo cellInfo = (LoadScrollView.CellInfo)cellList[cellCnt];

			// ラベルの数が超えたら終了
			if( cellCnt >= labelNum )
			{
				// Every surplus cell is hidden so none keeps stale content.
				cellInfo.obj.SetActive( false );
				continue;
			}

			// インフォの内容
			// 運営情報
			if( this.m_infoMode == INFO_MODE.MANAGEMENT )
			{
				// Management cells show only the title; the message body appears in the detail
				// panel when the cell is tapped.
				cellInfo.label[0].text = ( this.m_managementInfoList[cellCnt] as TestTheaterData.ManagementInfo ).title;
				isOpen = ( this.m_managementInfoList[cellCnt] as TestTheaterData.ManagementInfo ).isOpen;
			}
			// お友達情報
			else if( this.m_infoMode == INFO_MODE.FRIEND )
			{
				cellInfo.label[0].text = ( this.m_friendMessageInfoList[cellCnt] as TestTheaterData.FriendMessageInfo ).message;
				isOpen = ( this.m_friendMessageInfoList[cellCnt] as TestTheaterData.FriendMessageInfo ).isOpen;
			}

			// New化
			if( isOpen == false )
			{
				// iconNew is turned on or off for every filled cell, so a reused cell never keeps
				// the icon from an earlier entry.
				cellInfo.obj.transform.SafeFind( "iconNew" ).gameObject.SetActive( true );
			}
			// 未New化設定
			else
			{
				cellInfo.obj.transform.SafeFind( "iconNew" ).gameObject.SetActive( false );
			}
		}
	}

	// 更新
	public void OnRenewCellInfo()
	{
		// 一番上のインデックス取得
		int topIdx = this.m_scrollView.GetTopIdx();

		// セルリスト取得
		ArrayList cellList = this.m_scrollView.GetCellList();

		// Refills cells after a scroll: cell n shows entry topIdx + n, with topIdx read from the
		// scroll view.
		bool isOpen = false;

		// ラベル数
		int labelNum = 0;

		if( this.m_infoMode == INFO_MODE.MANAGEMENT )
		{
			labelNum = this.m_managementInfoList.Count;
		}
		else if( this.m_infoMode == INFO_MODE.FRIEND )
		{
			labelNum = this.m_friendMessageInfoList.Count;
		}

		// セルの回数分行う
		for( int cellCnt = 0; cellCnt < cellList.Count; cellCnt++ )
		{
			// セル読み込み
			LoadScrollView.CellInfo cellInfo = (LoadScrollView.CellInfo)cellList[cellCnt];

			// ラベルの数が超えたら終了
			if( ( topIdx + cellCnt ) >= labelNum )
			{
				cellInfo.obj.SetActive( false );
				// The first cell past the end of the list is hidden and the loop stops there,
				// leaving later cells untouched. With 3 entries and topIdx 2, cell 0 shows entry 2
				// and cell 1 is hidden.
				break;
			}

			// ラベル表示(今までインスタンスを生成しているかもしれないので)
			cellInfo.obj.SetActive( true );

			// 名前振り
			cellInfo.obj.name = ( topIdx + cellCnt ).ToString();

			// インフォの内容
			// 運営情報
			if( this.m_infoMode == INFO_MODE.MANAGEMENT )
			{
				// Entries are read at topIdx + cellCnt, the same index written into the cell's
				// name, which OnClickCell parses back.
				cellInfo.label[0].text = ( this.m_managementInfoList[topIdx + cellCnt] as TestTheaterData.ManagementInfo ).title;
				isOpen = ( this.m_managementInfoList[topIdx + cellCnt] as TestTheaterData.ManagementInfo ).isOpen;
			}
			// お友達情報
			else if( this.m_infoMode == INFO_MODE.FRIEND )
			{
				cellInfo.label[0].text = ( this.m_friendMessageInfoList[topIdx + cellCnt] as TestTheaterData.FriendMessageInfo ).message;
				isOpen = ( this.m_friendMessageInfoList[topIdx + cellCnt] as TestTheaterData.FriendMessageInfo ).isOpen;
			}

			// New化
			if( isOpen == false )
			{
				cellInfo.obj.transform.SafeFind( "iconNew" ).gameObject.SetActive( true );
			}
			// 未New化設定
			else
			{
				cellInfo.obj.transform.SafeFind( "iconNew" ).gameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Each time the screen is shown it goes back to management mode; with no management notices it
	/// only shows the empty label and leaves the scroll view as it was.
	/// </summary>
	private void OnEnable()
	{
		// モードを初期化
		this.m_infoMode = INFO_MODE.MANAGEMENT;

		// The friend empty label is hidden here because management mode is the one being shown.
		this.m_friendNoneLabel.gameObject.SetActive( false );

		// 運営情報のみの場合
		if( 0 < this.m_managementInfoList.Count )
		{
			// 情報ないよラベルをきす
			this.m_manageNoneLabel.gameObject.SetActive( false );

			// 運営情報表示
			this.m_scrollView.SetInitCallback( this.OnInitCellInfo );
			// Both callbacks are registered before Setting is given the entry count.
			this.m_scrollView.SetRenewCallback( this.OnRenewCellInfo );
			
			// セッティング
			this.m_scrollView.Setting( this.m_managementInfoList.Count );
		}
		// 情報載っていない場合
		else
		{
			this.m_manageNoneLabel.gameObject.SetActive( true );
		}

		// リセット
		this.m_titleTween.ResetToBeginning();
		this.m_titleTween.PlayForward();
		this.m_returnTween.ResetToBeginning();
		this.m_returnTween.PlayForward();

		// ボタンイベント無効
		Singleton<TheaterComponent>.GetInstance().menuCtrl.GetTheaterMenuMain().SetColliderEnable( false );
	}

	/// <summary>
	/// Calls Switch on the management tab once, after the first OnEnable has already set management
	/// mode.
	/// </summary>
	private void Start()
	{
		// 運営情報に初期化
		this.m_manageTab.Switch();

	}

	/// <summary>
	/// 戻るボタンコールバック
	/// </summary>
	public void OnClickReturn()
	{
		// お友達情報は運営情報にスイッチ(ボタン位置など調整)
		if( this.m_infoMode == INFO_MODE.FRIEND )
		{
			// 切り替え
			this.m_manageTab.Switch();
			// Tabs are switched back only when leaving friend mode, so the next OnEnable, which
			// assumes management mode without switching tabs, starts with matching tabs.
			this.m_friendTab.Switch();

			// 運営情報に初期化
			this.m_infoMode = INFO_MODE.MANAGEMENT;
		}

		// 作成したフレームの削除
		for( int frameCnt = 0; frameCnt < this.m_infoFrameList.Count; frameCnt++ )
		{
			Destroy( this.m_infoFrameList[frameCnt] as GameObject );
		}

		// リストをクリア
		this.m_infoFrameList.Clear();

		// バンドルの削除
		AssetbundleLoader.UnloadUnusedAssets();

		// ボタンイベント復帰
		Singleton<TheaterComponent>.GetInstance().menuCtrl.GetTheaterMenuMain().SetColliderEnable( true );

		// モード遷移
		Singleton<TheaterComponent>.GetInstance().menuCtrl.TheaterMode = MenuController.THEATER_MODE.RETURN_INFORMATION;
	}

	/// <summary>
	/// タブボタンコールバック
	/// </summary>
	public void OnClickTab()
	{
		// The tap sound plays even when the tap then does nothing because that tab is already
		// active.
		MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.CMN_TAP, false, false );

		// 名前で分岐
		string btnName = UIButton.current.name;

		// 運営情報切り替え
		if( btnName == "ManageInfoTab" )
		{
			if( this.m_infoMode == INFO_MODE.MANAGEMENT )
			{
				// Returning early keeps Switch from being called on the tabs unless the mode
				// actually changes.
				return;
			}

			// 切り替え
			this.m_manageTab.Switch();
			this.m_friendTab.Switch();

			// 運営情報に初期化
			this.m_infoMode = INFO_MODE.MANAGEMENT;

			// 情報が存在する
			if( 0 < this.m_managementInfoList.Count )
			{
				// 情報ないよラベル非表示
				this.m_manageNoneLabel.gameObject.SetActive( false );
				this.m_friendNoneLabel.gameObject.SetActive( false );

				// レイアウト再設定
				this.m_scrollView.GetScrollBar().gameObject.SetActive( true );

				this.m_scrollView.SetInitCallback( this.OnInitCellInfo );
				// The view is re-set with the management count because the friend tab may have
				// left its own count or cleared the callbacks.
				this.m_scrollView.SetRenewCallback( this.OnRenewCellInfo );
				
				// 再セッティング
				this.m_scrollView.Setting( this.m_managementInfoList.Count );
			}
			// 情報が存在しない
			else
			{
				// 情報ないよラベル表示
				this.m_manageNoneLabel.gameObject.SetActive( true );
				this.m_friendNoneLabel.gameObject.SetActive( false );

				// スクロールバー消す
				this.m_scrollView.GetScrollBar().gameObject.SetActive( false );

				// スクロール解除
				this.m_scrollView.SetInitCallback( null );
				this.m_scrollView.SetRenewCallback( null );
				// With no entries the scroll bar is hidden, both callbacks are set to null and
				// ClearList is called, while this tab's empty label is shown.
				this.m_scrollView.ClearList();
			}
		}
		// お友達情報切り替え
		else if( btnName == "FriendInfoTab" )
		{
			if( this.m_infoMode == INFO_MODE.FRIEND )
			{
				return;
			}

			// 切り替え
			this.m_manageTab.Switch();
			this.m_friendTab.Switch();

			// お友達情報に切り替え
			this.m_infoMode = INFO_MODE.FRIEND;

			// 情報が存在する
			if( 0 < this.m_friendMessageInfoList.Count )
			{
				// 情報ないよラベル非表示
				this.m_manageNoneLabel.gameObject.SetActive( false );
				this.m_friendNoneLabel.gameObject.SetActive( false );

				// レイアウト再設定
				this.m_scrollView.GetScrollBar().gameObject.SetActive( true );

				this.m_scrollView.SetInitCallback( this.OnInitCellInfo );
				// Mirrors the management branch, but sizes the view by the friend list count.
				this.m_scrollView.SetRenewCallback( this.OnRenewCellInfo );
				
				// 再セッティング
				this.m_scrollView.Setting( this.m_friendMessageInfoList.Count );
			}
			// 情報が存在しない
			else
			{
				// 情報ないよラベル表示
				this.m_manageNoneLabel.gameObject.SetActive( false );
				// In this branch the friend empty label is the one shown and the management label
				// is hidden.
				this.m_friendNoneLabel.gameObject.SetActive( true );

				// スクロールバー消す
				this.m_scrollView.GetScrollBar().gameObject.SetActive( false );

				// スクロール解除
				this.m_scrollView.SetInitCallback( null );
				this.m_scrollView.SetRenewCallback( null );
				this.m_scrollView.ClearList();
			}
		}
	}

	/// <summary>
	/// スロットボタンコールバック
	/// </summary>
	public void OnClickCell()
	{
		// 情報取得
		int id = int.Parse( UIButton.current.name );

		// 運営情報
		if( this.m_infoMode == INFO_MODE.MANAGEMENT )
		{
			// 現在のお知らせ取得
			TestTheaterData.ManagementInfo currentManageInfo = (TestTheaterData.ManagementInfo)this.m_managementInfoList[id];
			
			// パネル表示
			this.m_detailPanelMain.Open( currentManageInfo.title, currentManageInfo.message );
		}
		// お友達情報
		else if( this.m_infoMode == INFO_MODE.FRIEND )
		{
			// 対戦情報へ
			Singleton<EtcMenuData>.GetInstance().currentModeType				= EtcMenuMainController.MODE_TYPE.FRIEND;
			// Friend notices don't open the detail panel; they point the shared menu data at the
			// friend screen's pending view and fade to that level, so the parsed index is only
			// used in management mode.
			Singleton<EtcMenuData>.GetInstance().currentModeByFriend			= FriendMainController.INFO_MODE.PENDING;

			// フェードイン
			Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.FRIEND );
		}
	}

	// 情報ページ
	private enum INFO_MODE
	{
		/// <summary>
		/// MANAGEMENT is the first member and so the field default, which means m_infoMode is
		/// MANAGEMENT even before OnEnable runs.
		/// </summary>
		MANAGEMENT,			// 運営情報
		FRIEND,				// お友達情報
	}
}
