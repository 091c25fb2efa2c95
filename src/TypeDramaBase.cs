/*
 * Drives the event drama screen, which has a top panel with points, ranking and next reward and a
 * select panel with one scrollable cell per drama. Awake reads event data through CreateData into
 * an EVENT_DRAMA_TOP_INFO, fills labels, builds the cells, and may open straight in select mode
 * when the static flag is set. Panel switching and arrow scrolling each run as a task of init,
 * update and term methods sharing m_tweenBase: init restarts the tween, update maps its factor
 * onto alpha or scroll offset until it stops, and term releases the input guard raised by the
 * click handler.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// イベドラマベースクラス.
/// </summary>
public class TypeDramaBase : SystemCtrlBase
{
	// データ
	private EVENT_DRAMA_TOP_INFO m_evDramaTopInfo;

	//アニメーションコンポーネント
	private TweenBase m_tweenBase;

	// タイトル用（名前が長いからなんとかしてほしい）
	private TweenPosition m_titleTweenPosition;

	//----------------------------------------
	// 表示モード
	//----------------------------------------
	private enum MODE
	{
		TOP,
		SELECT,

		MAX
	}
	/// <summary>
	/// Which panel is current; InitChangeDisp flips it before each cross-fade, so during a switch
	/// it already names the panel being shown.
	/// </summary>
	private MODE m_dispMode;

	/// <summary>
	/// 選択モードかどうか.
	/// </summary>
	static private bool m_bStartSelectMode = false;

	//----------------------------------------
	// スクロールモード
	//----------------------------------------
	private enum SCROLL_MODE
	{
		LEFT,
		RIGHT,

		MAX
	}
	private SCROLL_MODE m_scrollMode;

	//--------------------------
	// スクロール情報
	//--------------------------
	float	m_scrollSize;		// スクロールサイズ
	/// <summary>
	/// Clip offset x when an arrow was clicked; each scroll frame adds the scaled step to this, not
	/// to the current offset.
	/// </summary>
	float	m_scrollStartPos;	// スクロール開始位置

	/// <summary>
	/// Scroll limits for the clip offset; Awake sets them from the cell count.
	/// </summary>
	float m_minX;	// 表示X座標最小
	float m_maxX;	// 表示X座標最大

	/// <summary>
	/// Number of dramas flagged cleared, counted in CreateData.
	/// </summary>
	int m_clearNum;

	/// <summary>
	/// イベント用ドラマボタン情報.
	/// </summary>
	public class EVENT_DRAMA_CELL_INFO
	{
		public string			m_name;				// 名称
		public string			m_flavorText;		// フレーバーテキスト
		/// <summary>
		/// Set from the inverse of the user's new flag.
		/// </summary>
		public bool				m_isRead;			// 既読かどうか
		public bool				m_isClear;			// クリアしてるかどうか
		public int				m_id;				// id
	};

	/// <summary>
	/// イベントのドラマ情報.
	/// </summary>
	public class EVENT_DRAMA_TOP_INFO
	{
		//----------------
		// 左側
		//----------------

		// now
		public int					m_totalEvPt;			// 累計ポイント

		// ranking
		public int					m_rankingNow;           // ランキング

		// target
		public int					m_targetEvPt;			// 次の獲得目標ポイント
		/// <summary>
		/// Null when GetNextPointReward returns none; Awake then shows the all-achieved text
		/// instead of a reward.
		/// </summary>
		public AssetData.Asset		m_rewardAsset;			// 報酬

		//----------------
		// 右側
		//----------------

		// 選択のドラマ情報
		public List<EVENT_DRAMA_CELL_INFO>	m_evDramaList;

		// 現在の収録幕
		public int							m_currentNo;

		// 次の解禁ポイント
		public int					m_openEvPt;

		/// <summary>
		/// ダミーデータ設定.
		/// </summary>
		public void SetDummyData()
		{
			// now
			m_totalEvPt = 0;	// 累計ポイント

			// ranking
			m_rankingNow = 0;	// ランキング

			// target
			m_targetEvPt = 100;		// 次の獲得目標ポイント
			m_rewardAsset = new AssetData.Asset( 1, 1001, 1 );		// 報酬

			// 選択のドラマ情報
			m_evDramaList = new List<EVENT_DRAMA_CELL_INFO>();
			for( int i = 0; i < 8; i++ )
			{
				EVENT_DRAMA_CELL_INFO cellInfo = new EVENT_DRAMA_CELL_INFO();
				cellInfo.m_name	= "第1章"+(i + 1).ToString() + "幕";		// 名称

				m_evDramaList.Add( cellInfo );
			}

			// 現在の収録幕
			m_currentNo = 0;

			// 次の解禁ポイント
			m_openEvPt = 500;
		}
	};

	//==============================
	// 処理
	//==============================

	/// <summary>
	/// アウェイク.
	/// </summary>
    private void Awake()
    {
        SearchBasicComponent();
        // 共通で利用するコンポーネントの取得

		AppendComponent<UIButtonCustom>();
		
		// テスト時は、すぐ戻る
		if( Controller<EventAllTopController>().startTopMode == EventAllTopController.EVENT_TOP_MODE.DRAMA_TEST )
		{
			// In DRAMA_TEST mode Awake stops after the shared component setup: no data, labels or
			// cells are created.
			return;
		}

		// コンポーネント設定
		m_tweenBase = transform.GetSafeComponent<TweenBase>();
		// The title tween sits under the parent's Header/TitleBase, outside this object.
		m_titleTweenPosition = base.transform.parent.SafeFind( "Header/TitleBase" ).GetSafeComponent<TweenPosition>();

		// データ作成
		CreateData();

#region 仮

		// 左画面
		ChangeLabel( "NumTotalEvPtLabel", m_evDramaTopInfo.m_totalEvPt.ToString() );		// EVPT
		ChangeLabel( "NumRankingLabel", m_evDramaTopInfo.m_rankingNow.ToString() );		// ランキング

		// Chooses between the next goal display and the completion text; CompleteBaseSpr is hidden
		// only while a next reward exists.
		if( m_evDramaTopInfo.m_rewardAsset != null )
		{
			ChangeTexture( "RewardTex", m_evDramaTopInfo.m_rewardAsset.fileIconS );
			ChangeLabel( "RewardNameLabel", Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster( m_evDramaTopInfo.m_rewardAsset.AssetType, m_evDramaTopInfo.m_rewardAsset.assetId, false ) );
			ChangeLabel( "RewardNumLabel", m_evDramaTopInfo.m_rewardAsset.assetNum.ToString() + m_evDramaTopInfo.m_rewardAsset.unitString );

			ChangeLabel( "NumTargetEvPtLabel", m_evDramaTopInfo.m_targetEvPt.ToString() );		// 次のポイント
			SetActiveObject<UISprite>( "CompleteBaseSpr", false );
		}
		else
		{
			ChangeLabel( "RewardNameLabel", "全て達成しました！" );
			ChangeLabel( "RewardNumLabel", string.Empty );
			ChangeLabel( "NumTargetEvPtLabel", "---" );		// 次のポイント
		}

		// The banner texture name is built from the event master id.
		ChangeTexture( "RewardInfoTex", "event_top_copy_" + EventDataAccessor.Common.eventMstID.ToString() );	// 報酬画像

		// 右画面
		if( EventDataAccessor.Common.isEventEnable && m_evDramaTopInfo.m_currentNo < m_evDramaTopInfo.m_evDramaList.Count - 1 )
		{
			// The next drama is the one after m_currentNo; with 8 dramas and m_currentNo 7 there
			// is none and both labels show dashes. The check also keeps index + 1 inside the list.
			ChangeLabel( "NameNextDramaLabel", m_evDramaTopInfo.m_evDramaList[ m_evDramaTopInfo.m_currentNo + 1 ].m_name );		// 名称
			ChangeLabel( "NumNextDramaEvPtLabel", m_evDramaTopInfo.m_openEvPt.ToString() );		// 解禁ポイント
		}
		else
		{
			ChangeLabel( "NameNextDramaLabel", "---" );		// 名称
			ChangeLabel( "NumNextDramaEvPtLabel", "---" );		// 解禁ポイント

		}

		// 全クリの時は、お金マーク表示
		if( EventDataAccessor.Common.isEventEnable && m_evDramaTopInfo.m_evDramaList.Count > 0 && !m_evDramaTopInfo.m_evDramaList[ m_evDramaTopInfo.m_evDramaList.Count - 1 ].m_isClear )
		{
			// ClearBaseSpr stays visible only when the event is closed, the list is empty, or the
			// last drama is cleared.
			SetActiveObject<UISprite>( "ClearBaseSpr", false );
		}
		
		//--------------------------------------------------
		// セレクト設定
		//--------------------------------------------------
		if( EventDataAccessor.Common.isEventEnable )
		{
			Transform selectCellRoot = transform.SafeFind( "SelectPanel/ScrollPanel/CellBase" );		// 親
			int number = 0;																// 番号
			// Counts cells that are both cleared and read; cleared but unread cells still count as
			// remaining.
			int clearNum = 0;                                                            // クリア数
			foreach( EVENT_DRAMA_CELL_INFO cellInfo in m_evDramaTopInfo.m_evDramaList )
			{
				// The cell number is passed on and also sets the x position.
				SystemCtrlObject newObject = InstantiateSystemCtrlObject( selectCellRoot.gameObject, AccessComponent<UIPanel>("ScrollPanel").transform, true, null, number );
				// Cells sit 236 units apart from -350: cell 0 at -350, cell 3 at 358, cell 7 at
				// 1302.
				newObject.transform.localPosition = new Vector3( -350 + number * 236, 0, 0 );

				// The cell info is stored on the object so OnClickOpenDrama can read it back from
				// the clicked button.
				newObject.SetValue( cellInfo );

				if( number >= m_evDramaTopInfo.m_evDramaList.Count - 1 )
				{
					// Only the final cell drops its connecting line.
					newObject.SetActiveObject<UISprite>( "LineSpr", false );
				}

				// 解禁済み
				if( cellInfo.m_isClear )
				{
					// A cleared cell hides the unknown and name parts and shows its open button.
					newObject.SetActiveObject<UISprite>( "UnknownBaseSpr", false );
					newObject.AccessComponent<UILabel>("DramaNameLabel").transform.parent.gameObject.SetActive( false );

					// 未読
					if( !cellInfo.m_isRead )
					{
						newObject.ChangeSprite( "OpenDramaBtnSpr", "event_top_btn_unread" );

						// Unread cells use the unread button sprite, white text and a red second
						// color.
						newObject.ChangeLabel( "OpenDramaBtnLabel", cellInfo.m_name, Singleton<DorviTra>.GetInstance().Color( 255, 255, 255, 255 ), Singleton<DorviTra>.GetInstance().Color( 178, 25, 0, 255 ) );		// 名称
						newObject.ChangeLabel( "OpenDramaBtnTitleLabel", cellInfo.m_flavorText, Singleton<DorviTra>.GetInstance().Color( 255, 255, 255, 255 ), Singleton<DorviTra>.GetInstance().Color( 178, 25, 0, 255 ) );		// フレーバー

						newObject.AccessComponent<UISprite>( "OpenDramaBtnSepalatorSpr" ).color = Singleton<DorviTra>.GetInstance().Color( 255, 255, 255, 255 );
					}
					// 既読
					else
					{
						newObject.ChangeLabel( "OpenDramaBtnLabel", cellInfo.m_name );		// 名称
						newObject.ChangeLabel( "OpenDramaBtnTitleLabel", cellInfo.m_flavorText );		// フレーバー
						newObject.SetActiveObject<UISprite>( "NewIconSpr", false );
						clearNum++;
					}

				}
				// 未解禁
				else
				{
					// A locked cell hides the open button; only the immediately next drama reveals
					// its name, flavor text and required points.
					newObject.AccessComponent<UISprite>( "OpenDramaBtnSpr" ).transform.parent.gameObject.SetActive( false );

					// 次の幕
					if( number == m_evDramaTopInfo.m_currentNo + 1 )
					{
						newObject.ChangeLabel( "UnknownInfoLabel", cellInfo.m_name );		// 名称
						newObject.ChangeLabel( "UnknownTitleLabel", cellInfo.m_flavorText );		// フレーバー

						EventDataAccessor.StoryContents sconts = EventDataAccessor.Drama.GetNextStoryContents();
						// NGUI color tags make the point value green and the rest white.
						string title = "[00FF4B]"+ sconts.point_range + "[FFFFFF]pt到達";
							
						newObject.ChangeLabel( "TitleDramaNameLabel", title );		// タイトル
					}
					else
					{
						// Dramas further ahead show question marks and hide the lock icon.
						newObject.ChangeLabel( "UnknownInfoLabel", "？？？" );
						newObject.SetActiveObject<UISprite>( "LockIconSpr", false );
						newObject.ChangeLabel( "TitleDramaNameLabel", "？？？" );       // タイトル
					}
				}

				number++;
			}
			// Remaining count: 8 dramas with 3 cleared and read shows 5.
			ChangeLabel( "NumAllClearLabel", (m_evDramaTopInfo.m_evDramaList.Count - clearNum).ToString() );		// 残りドラマ
			// A finished drag refreshes the arrow buttons the same way a finished arrow scroll
			// does.
			AccessComponent<UIScrollView>( "ScrollPanel" ).onStoppedMoving = OnScrollPanelStoppedMoving;		// スクロール停止設定
			AccessComponent<UIScrollView>( "ScrollPanel" ).onDragStarted = OnScrollPanelDragStarted;			// スクロールドラッグ時

			m_minX = 0.0f;
			// The upper limit spans all but four cell widths: 8 dramas give 236 × 4 = 944.
			m_maxX = 236 * ( m_evDramaTopInfo.m_evDramaList.Count - 4 );

			CheckAllowDisp();
		}

		// ランキング
		if( !EventDataAccessor.Common.isEnableRanking )
		{
			SetActiveObject<UIButtonCustom>( "RankingBtn", false );		// ボタン
			SetActiveObject<UISprite>( "RankingBaseSpr", false );		// スプライト
		}

#endregion

		// 選択モードからくるならば変更する
		if( m_bStartSelectMode )
		{
			// Entering select mode here skips the cross-fade: panels switch at once and only the
			// title tween plays.
			m_dispMode = MODE.SELECT;

			SetActiveObject<UIPanel>( "TopPanel", false );
			SetActiveObject<UIPanel>( "SelectPanel", true );

			AccessComponent<UIPanel>( "SelectPanel" ).alpha = 1.0f;

			// パネル切り替えを合わせる
			m_titleTweenPosition.transform.SafeFind( "BaseImage/TitleLabel" ).GetSafeComponent<UILabel>().text = "ドラマ攻略状況";

			m_titleTweenPosition.ResetToBeginning();
			m_titleTweenPosition.PlayForward();

			// フラグをOFFにする
			m_bStartSelectMode = false;
		}

		// 募チェック時の戻るはOFF
		SetActiveObject<UIButtonCustom>( "MenuCheckRewardBtn", false );

		// 開催していないの場合
		if( !EventDataAccessor.Common.isEventEnable )
		{
			// When the event is closed the start and target sections and the banner are hidden and
			// the reward check return button is shown instead.
			SetActiveObject<SystemSearchObject>( "StartDramaBase", false );
				SetActiveObject<SystemSearchObject>( "TargetEvPtBase", false );
				SetActiveObject<UIButtonCustom>( "MenuCheckRewardBtn", true );
				SetActiveObject<UITexture>( "RewardInfoTex", false );
		}
	}

	/// <summary>
	/// データ作成.
	/// </summary>
	private void CreateData()
	{
		// A fresh info object per call; every field is read from EventDataAccessor and UserStatus.
		m_evDramaTopInfo = new EVENT_DRAMA_TOP_INFO();

		// now
		m_evDramaTopInfo.m_totalEvPt = EventDataAccessor.Common.UserEventPoint;

		// ranking
		m_evDramaTopInfo.m_rankingNow = Singleton<UserStatus>.GetInstance().playerState.eventRankingRank;

		// target
		EventDataAccessor.PointReward pointReward = EventDataAccessor.Common.GetNextPointReward();
		if( pointReward != null )
		{
			// Stores points still needed, not the threshold: a 1500 threshold with 1200 points
			// gives 300. Only the first reward in the list is kept.
			m_evDramaTopInfo.m_targetEvPt = pointReward.point_range - EventDataAccessor.Common.UserEventPoint;		// 次の獲得目標ポイント
			m_evDramaTopInfo.m_rewardAsset = pointReward.rewardList[0];		// 報酬
		}
		else
		{
			m_evDramaTopInfo.m_rewardAsset = null;		// 報酬
		}

		//--------------------------------------------------
		// セレクト用データ
		//--------------------------------------------------
		if( EventDataAccessor.Common.isEventEnable )
		{
			// ドラマのパースリスト
			List<EventDataAccessor.StoryContents> dramaList = EventDataAccessor.Drama.GetStoryContentsList();

			// Select data exists only while the event is running; otherwise m_evDramaList stays
			// null and Awake skips every path that reads it.
			m_evDramaTopInfo.m_evDramaList = new List<EVENT_DRAMA_CELL_INFO>();

			// 現在の収録幕
			m_evDramaTopInfo.m_currentNo = EventDataAccessor.Drama.UserReleaseStoryContentsLastIndex;

			// ユーザー情報
			List<DramaData.EventStory.Contents> contentsList = Singleton<UserStatus>.GetInstance().eventStoryContents.contents;

			// Story contents and the user's progress entries are paired by position, so the user
			// list needs at least as many entries as the story list.
			int number = 0;
			m_clearNum = 0;
			foreach( EventDataAccessor.StoryContents contents in dramaList )
			{
				EVENT_DRAMA_CELL_INFO cell = new EVENT_DRAMA_CELL_INFO();

				cell.m_name = contents.story_event.title;
				cell.m_flavorText = contents.story_event.flavor_text;
				cell.m_isRead = !contentsList[ number ].newFlg;
				cell.m_isClear = contentsList[ number ].clearFlg;
				cell.m_id = contentsList[ number ].contentsId;

				m_evDramaTopInfo.m_evDramaList.Add( cell );

				// クリアした数を数える
				if( contentsList[ number ].clearFlg )
				{
					m_clearNum++;
				}

				number++;
			}
		}

		// m_openEvPt is the gap to the next drama's point threshold, or 0 when there is no next
		// drama.
		EventDataAccessor.StoryContents nextContents = EventDataAccessor.Drama.GetNextStoryContents();
		if( nextContents != null )
		{
			m_evDramaTopInfo.m_openEvPt = nextContents.point_range - EventDataAccessor.Common.UserEventPoint;
		}
		else
		{
			m_evDramaTopInfo.m_openEvPt = 0;
		}
	}
	/// <summary>
	/// ドラマの開始(画面移動).
	/// </summary>
	public void OnClickStartDrama()
	{
		// 入力禁止
		DispGuardMaskLayer( true, 0.01f, null );

		// The guard mask blocks input until TermChangeDisp lifts it.
		AddTask( UpdateChangeDisp, InitChangeDisp, TermChangeDisp );
	}

	/// <summary>
	/// 切り替え初期化.
	/// </summary>
	private bool InitChangeDisp( object value_ )
	{
		// Toggling the mode lets the same task serve both the start and return buttons.
		if( m_dispMode == MODE.TOP )
		{
			m_dispMode = MODE.SELECT;
		}
		else
		{
			m_dispMode = MODE.TOP;
		}

		// Both panels stay active during the fade so the outgoing and incoming ones can blend.
		SetActiveObject<UIPanel>( "TopPanel", true );
		SetActiveObject<UIPanel>( "SelectPanel", true );

		m_tweenBase.ResetToBeginning();
		m_tweenBase.PlayForward();

		return true;
	}

	/// <summary>
	/// 切り替え更新.
	/// </summary>
	/// <returns>trueで完了.</returns>
	/// <param name="value_">Value.</param>
	private bool UpdateChangeDisp( object value_ )
	{
		// 上
		if( m_dispMode == MODE.TOP )
		{
			// tweenFactor runs from 0 to 1 as the tween plays; the incoming panel's alpha follows
			// it and the outgoing one gets the rest, so factor 0.25 gives 0.25 and 0.75.
			AccessComponent<UIPanel>( "TopPanel" ).alpha = m_tweenBase.tweenFactor;
			AccessComponent<UIPanel>( "SelectPanel" ).alpha = 1.0f - m_tweenBase.tweenFactor;
		}
		// 下
		else
		{
			AccessComponent<UIPanel>( "TopPanel" ).alpha = 1.0f - m_tweenBase.tweenFactor;
			AccessComponent<UIPanel>( "SelectPanel" ).alpha = m_tweenBase.tweenFactor;
		}

		// まだ切り替え中
		if( m_tweenBase.enabled )
		{
			// The task keeps updating while the tween component is still enabled.
			return false;
		}

		return true;
	}

	/// <summary>
	/// 切り替え終了.
	/// </summary>
	/// <param name="value_">Value.</param>
	private bool TermChangeDisp( object value_ )
	{
		// 上
		if( m_dispMode == MODE.TOP )
		{
			// Only the chosen panel is left active; the title text is set and the title tween
			// plays backward for the top and forward for select.
			SetActiveObject<UIPanel>( "TopPanel", true );
			SetActiveObject<UIPanel>( "SelectPanel", false );

			m_titleTweenPosition.transform.SafeFind( "BaseImage/TitleLabel" ).GetSafeComponent<UILabel>().text = "イベントＴＯＰ";
			m_titleTweenPosition.PlayReverse();
		}
		// 下
		else
		{
			SetActiveObject<UIPanel>( "TopPanel", false );
			SetActiveObject<UIPanel>( "SelectPanel", true );

			m_titleTweenPosition.transform.SafeFind( "BaseImage/TitleLabel" ).GetSafeComponent<UILabel>().text = "ドラマ攻略状況";
			m_titleTweenPosition.PlayForward();
		}

		// Lifts the input guard raised by OnClickStartDrama or OnClickReturn.
		DispGuardMaskLayer( false, 0.5f, null );

		return true;
	}

	/// <summary>
	/// ドラマを選んだとき.
	/// </summary>
	public void OnClickOpenDrama()
	{
		// The clicked button's parent carries the cell object whose value Awake stored with
		// SetValue.
		EVENT_DRAMA_CELL_INFO cellInfo = (EVENT_DRAMA_CELL_INFO)UIButtonCustom.current.transform.parent.GetSafeComponent<SystemCtrlObject>().GetValue();

		m_bStartSelectMode	= false;

		EventStoryViewController.EventEnableCheck	= true;//story => 非活動時通知されるので詳細は飛ばないように
		EventStoryViewController.StoryType	= DramaData.STORY_TYPE.EVENT;
		List<EventDataAccessor.StoryContents> dramaList = EventDataAccessor.Drama.GetStoryContentsList();
		foreach( EventDataAccessor.StoryContents contents in dramaList )
		{
			// If several entries match, the last one's id wins; with no match StoryID keeps its
			// earlier value.
			if( contents.eventStoryContentsMstID == cellInfo.m_id )
			{
				EventStoryViewController.StoryID	= contents.story_event_mst_id;
			}
		}

		transform.parent.SafeFind( "MenuCommonDisp" ).GetSafeComponent<MenuCommonDisp>().FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_STORY_VIEW );
	}

	/// <summary>
	/// 戻る.
	/// </summary>
	public void OnClickReturn()
	{
		// いまにもガクガクしそうなとき
		if( m_tweenBase.enabled )
		{
			// Clicks are ignored while the shared tween is still playing, so a new task never
			// starts mid-transition.
			return;
		}

		// 入力禁止
		DispGuardMaskLayer( true, 0.01f, null );

		AddTask( UpdateChangeDisp, InitChangeDisp, TermChangeDisp );
	}

	//----------------------------------------
	// 以外ここスクロール使用
	//----------------------------------------
	/// <summary>
	/// 左スクロール.
	/// </summary>
	public void OnClickScrollLeft()
	{
		// いまにもガクガクしそうなとき
		if( m_tweenBase.enabled )
		{
			return;
		}

		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false );

		// 入力禁止
		DispGuardMaskLayer( true, 0.01f, null );

		m_scrollMode 		= SCROLL_MODE.LEFT;		
		// One click moves two cell widths (2 × 236 = 472), negative to the left.
		m_scrollSize 		= -472.0f;
		m_scrollStartPos 	= AccessComponent<UIPanel>( "ScrollPanel" ).clipOffset.x;
		
		AddTask( UpdateScroll, InitScroll, TermScroll );
	}

	/// <summary>
	/// 右スクロール.
	/// </summary>
	public void OnClickScrollRight()
	{
		// いまにもガクガクしそうなとき
		if( m_tweenBase.enabled )
		{
			return;
		}

		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false );

		// 入力禁止
		DispGuardMaskLayer( true, 0.01f, null );

		m_scrollMode 		= SCROLL_MODE.RIGHT;		
		m_scrollSize 		= 472.0f;
		m_scrollStartPos 	= AccessComponent<UIPanel>( "ScrollPanel" ).clipOffset.x;
		
		AddTask( UpdateScroll, InitScroll, TermScroll );
	}

	/// <summary>
	/// スクロール更新初期化.
	/// </summary>
	/// <param name="value_">Value.</param>
	private bool InitScroll( object value_ )
	{
		// Scrolling reuses m_tweenBase, so its factor drives the scroll distance.
		m_tweenBase.ResetToBeginning();
		m_tweenBase.PlayForward();

		return true;
	}

	/// <summary>
	/// スクロール更新処理.
	/// </summary>
	/// <returns>リターンがtrueで完了.</returns>
	/// <param name="value_">Value.</param>
	private bool UpdateScroll( object value_ )
	{
		// Start plus the tween-scaled step, clamped to the limits: from 0 moving right at factor
		// 0.5 gives 236; from 944 moving right stays at 944.
		float xPos = Mathf.Clamp( m_scrollStartPos + m_scrollSize * m_tweenBase.tweenFactor, m_minX, m_maxX );
		AccessComponent<UIPanel>( "ScrollPanel" ).clipOffset = new Vector2( xPos, AccessComponent<UIPanel>( "ScrollPanel" ).clipOffset.y );
		// Shifting the panel by -xPos while the clip offset moves by +xPos keeps the visible
		// window fixed on screen as the content slides.
		AccessComponent<UIPanel>( "ScrollPanel").transform.localPosition = new Vector3( -xPos, AccessComponent<UIPanel>( "ScrollPanel" ).transform.localPosition.y, 0.0f );

		// まだ途中
		if( m_tweenBase.enabled )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// スクロールパネルがドラッグ開始.
	/// </summary>
	private void OnScrollPanelDragStarted()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false );
	}

	/// <summary>
	/// スクロールパネルの移動終了通知.
	/// </summary>
	private void OnScrollPanelStoppedMoving()
	{
		CheckAllowDisp();
	}

	/// <summary>
	/// スクロール更新処理終了.
	/// </summary>
	/// <param name="value_">Value.</param>
	private bool TermScroll( object value_ )
	{
		// Releases input and refreshes the arrows for the final offset.
		DispGuardMaskLayer( false, 0.5f, null );

		CheckAllowDisp();

		return true;
	}

	/// <summary>
	/// 許可表示.
	/// </summary>
	private void CheckAllowDisp()
	{
		Vector2 offset = AccessComponent<UIPanel>( "ScrollPanel" ).clipOffset;

		SetActiveObject<UIPanel>( "AllowBtnL", true );
		SetActiveObject<UIPanel>( "AllowBtnR", true );

		// Each arrow hides at its limit, so an offset of 0 hides the left arrow.
		if( offset.x <= m_minX )
		{
			SetActiveObject<UIPanel>( "AllowBtnL", false );
		}
		if( offset.x >= m_maxX )
		{
			SetActiveObject<UIPanel>( "AllowBtnR", false );
		}
	}
}
