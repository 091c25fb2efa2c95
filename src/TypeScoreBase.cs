/*
 * Shows the event score top screen: Awake gathers total event points, ticket icon and count,
 * ranking and the next point reward through CreateData into an EVENT_SCORE_TOP_INFO, then writes
 * them into labels and textures. When no next reward exists the completion text replaces the
 * reward details, ranking controls hide when ranking is off, and a closed event hides the start
 * and target sections and shows the reward check return button instead. In SCORE_TEST mode only
 * the shared component setup runs.
 */
using UnityEngine;
using static AdxSoundManager;

/// <summary>
/// イベスコアベースクラス.
/// </summary>
public class TypeScoreBase : SystemCtrlBase
{
	// データ
	private EVENT_SCORE_TOP_INFO m_evScoreTopInfo;

	//==============================
	// クラス群
	//==============================
	/// <summary>
	/// イベント用スコア情報.
	/// </summary>
	public class EVENT_SCORE_TOP_INFO
	{
		//----------------
		// 左側
		//----------------

		// now
		public int					m_totalEvPt;		// 累計ポイント
		/// <summary>
		/// Icon asset name of the event ticket, loaded into IconEvItemTex.
		/// </summary>
		public string				m_evItemAssetName;	//ScoreBookのチケット名
		public int					m_evItemNum;        // スコアブック

		// ranking
		public int					m_rankingNow;		// ランキング

		// target
		public int					m_targetEvPt;		// 次の獲得目標ポイント
		/// <summary>
		/// Null when no further point reward exists; Awake then shows the completion text.
		/// </summary>
		public AssetData.Asset		m_rewardAsset;		// 報酬

		//----------------
		// 右側
		//----------------

		// パフォーマンスの路編成名
		public string				m_performName;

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

			// パフォーマンスの路編成名
			m_performName	= "ダミーパフォーマンス";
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
		if( Controller<EventAllTopController>().startTopMode == EventAllTopController.EVENT_TOP_MODE.SCORE_TEST )
		{
			return;
		}

		// データ作成
		CreateData();

		#region 仮

		// 左画面
		ChangeLabel( "NumTotalEvPtLabel", m_evScoreTopInfo.m_totalEvPt.ToString() );		// EVPT
		ChangeTexture( "IconEvItemTex", m_evScoreTopInfo.m_evItemAssetName );			// 翡翠の卵画像
		ChangeLabel( "NumTotalEvItemLabel", m_evScoreTopInfo.m_evItemNum.ToString() );		//翡翠の卵数
		ChangeLabel( "NumRankingLabel", m_evScoreTopInfo.m_rankingNow.ToString() );		// ランキング

		// CompleteBaseSpr is hidden only while a next reward exists.
		if( m_evScoreTopInfo.m_rewardAsset != null )
		{
			ChangeTexture( "RewardTex", m_evScoreTopInfo.m_rewardAsset.fileIconS );
			ChangeLabel( "RewardNameLabel", Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster( m_evScoreTopInfo.m_rewardAsset.AssetType, m_evScoreTopInfo.m_rewardAsset.assetId, false ) );
			ChangeLabel( "RewardNumLabel", m_evScoreTopInfo.m_rewardAsset.assetNum.ToString() + m_evScoreTopInfo.m_rewardAsset.unitString );

			ChangeLabel( "NumTargetEvPtLabel", m_evScoreTopInfo.m_targetEvPt.ToString() );		// 次のポイント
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

		// ランキング
		if( !EventDataAccessor.Common.isEnableRanking )
		{
			SetActiveObject<UIButtonCustom>( "RankingBtn", false );		// ボタン
			SetActiveObject<UISprite>( "RankingBaseSpr", false );		// スプライト
		}

		#endregion

		// 募チェック時の戻るはOFF
		SetActiveObject<UIButtonCustom>( "MenuCheckRewardBtn", false );

		// 開催していないの場合
		if( !EventDataAccessor.Common.isEventEnable )
		{
			SetActiveObject<SystemSearchObject>( "StartMusicBase", false );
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
		// Built anew from EventDataAccessor and UserStatus on each call; m_performName is not set
		// here.
		m_evScoreTopInfo = new EVENT_SCORE_TOP_INFO();

		// now
		m_evScoreTopInfo.m_totalEvPt = EventDataAccessor.Common.UserEventPoint;	// 累計ポイント
		m_evScoreTopInfo.m_evItemAssetName = EventDataAccessor.Score.EventTicketNoFrameIconName;  // 翡翠の卵アセット名
		m_evScoreTopInfo.m_evItemNum = EventDataAccessor.Score.UserTicketNum;	// 翡翠の卵数

		// ranking
		m_evScoreTopInfo.m_rankingNow = Singleton<UserStatus>.GetInstance().playerState.eventRankingRank;	// ランキング

		// target
		EventDataAccessor.PointReward pointReward = EventDataAccessor.Common.GetNextPointReward();
		if( pointReward != null )
		{
			// Holds points still needed, not the threshold: 1500 with 1200 earned gives 300. Only
			// the first listed reward is kept.
			m_evScoreTopInfo.m_targetEvPt = pointReward.point_range - EventDataAccessor.Common.UserEventPoint;		// 次の獲得目標ポイント
			m_evScoreTopInfo.m_rewardAsset = pointReward.rewardList[0];		// 報酬
		}
		else
		{
			m_evScoreTopInfo.m_rewardAsset = null;		// 報酬
		}
	}

	/// <summary>
	/// パフォーマンスの開始.
	/// </summary>
	public void OnClickStartPerform()
	{
		
	}

}
