/*
 * Shows the event ranking screen with two tabs: a favorite-character ranking and a user score
 * ranking, both drawn through one shared ScrollListBuilder. Awake fills the favorite list and
 * builds it; OnClickTab switches tabs and rebuilds the list from the matching data. In the score
 * tab, OnClickSortModeBtn cycles a sort mode and sends a request. OnFinishedGetRankingRequest then
 * rebuilds the score list from UserStatus, and scrolls to the player's own row when one is
 * present. Choosing a favorite row fades out, sends a request, and then opens CharaPtRankingPanel
 * for that character.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// 人気ランキング
public class FavoritePtRankingMain : SystemTreeCtrlBase
{
	#region enum

	/// <summary>
	/// Which tab is on screen; a new instance starts at FAVORITE because it is the enum's first
	/// value, so Awake hides SortModeBtn.
	/// </summary>
	private enum LIST_MODE
	{
		FAVORITE,
		SCORE,
	}

	#endregion

	#region メンバ変数

	/// <summary>
	/// Supplies the score rows in CreateScoreDataList, so SetScorePtRankingMain must have been
	/// called before the score tab or a score request is used.
	/// </summary>
	ScorePtRankingMain m_scorePtRankingMain;

	LIST_MODE m_listMode;

	ScrollListBuilder m_scrollList;

	List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA> m_favoriteDataList;

	List<EventAllRankingBase.SCORE_PT_RANKING_DATA> m_scoreDataList;

	/// <summary>
	/// Used only while the score tab is active; it picks both the request sent and the message
	/// shown when the list is empty.
	/// </summary>
	EventAllRankingBase.SORT_MODE m_sortMode;

	// 順位ソートラベル
	private UILabel m_sortModeLabel;

	// リストのトップ位置
	int m_listTop;

	// 情景移動先キャラクターID.
	CharacterData.ID m_detailTgtCharaId;

	/// <summary> 順位リスト </summary>
	List<int> m_rewardLineList;
	/// <summary>
	/// Position in m_rewardLineList while the sort mode is REWARD; reset to 0 when the list is
	/// rebuilt and when the cycle wraps.
	/// </summary>
	int m_rewardSortIdx;

	/// <summary>
	/// Row index of the player's own score entry in the current score list, or -1 when the player
	/// is not among the cells set up.
	/// </summary>
	int m_listOwnNo = -1;

	#endregion

	#region パブリックメソッド

	public void SetScorePtRankingMain(ScorePtRankingMain scoreMain_)
	{
		m_scorePtRankingMain = scoreMain_;
	}

	/// <summary>
	/// Activating this node starts a 0.3 second fade from white; deactivation does nothing here.
	/// </summary>
	public override void ActiveNodeSetting(bool isActive_, object value_)
	{
		if (isActive_ == true)
		{
			this.BeginGuardFadeIn(0.3f, Color.white, null);
		}
	}

	#endregion

	#region プライベートメソッド
	// 初期開始時～
	void Awake()
	{
		// ベースオブジェクト取得
		this.SearchBasicComponent(false);
		// Components are appended before AccessComponent looks them up below.
		this.AppendComponent<UIButtonCustom>();
		this.AppendComponent<ScrollListBuilder>();
		this.AppendComponent<TabSwitchAction>();

		//スクロールリスト取得
		m_scrollList = this.AccessComponent<ScrollListBuilder>("ScrollListBuilder");

		// データ作成
		CreateFavoriteDataList();
		CreateRewardRankLineList();

		// ランキングデータがある時
		if (m_favoriteDataList.Count > 0)
		{
			// Only a non-empty favorite list gets a build; otherwise the whole scroll list object
			// is hidden instead.
			m_scrollList.Build(m_favoriteDataList.Count).SetCellSettingInitDelegate(OnInitScrollList);
		}
		else
		{
			m_scrollList.gameObject.SetActive(false);
		}

		// ソート切り替え
		m_sortModeLabel = this.AccessComponent<UILabel>("_Label");
		m_sortMode = EventAllRankingBase.SORT_MODE.RANK;

		// 初期トップ位置
		m_listTop = 0;

		// タブの挙動
		if(m_listMode == LIST_MODE.FAVORITE)
		{
			// Sorting applies only to the score tab, so the button is shown only in SCORE mode.
			this.SetActiveObject<UIButtonCustom>("SortModeBtn", false);
		}
		else
		{
			this.SetActiveObject<UIButtonCustom>("SortModeBtn", true);
		}
	}

	// スコアランキングの順位列を作る
	void CreateRewardRankLineList()
	{
		m_rewardLineList = new List<int>();

		// 順位一覧取得
		List<EventDataAccessor.RankingReward> rewardDatas = EventDataAccessor.Common.GetRankingRewardList();

		// 上から順に
		foreach (EventDataAccessor.RankingReward rew in rewardDatas)
		{
			// Each reward entry except the last adds its high_range, and the last is found by
			// comparing with the final element, so N entries give N-1 lines. For example, entries
			// with high_range 1, 11 and 101 give [1, 11], and a single entry gives an empty list,
			// which makes OnClickSortModeBtn skip REWARD mode.
			Debug.Log("rank line = " + rew.high_range);
			// 最大値最小値が同じものは除く
			if (rew == rewardDatas[rewardDatas.Count - 1])
			{
				// 最大値最小値が同じなので最後のタブを追加しなくてよい
				break;
			}

			// １位から始まり１位~で次の所をramge位とする(それが次のタブの最大値となる）
			int num = rew.high_range;
			m_rewardLineList.Add(num);
		}

		// 初期化
		m_rewardSortIdx = 0;
	}

	/// <summary>
	/// Runs after Awake and switches the favorite tab button on once, so the screen opens on the
	/// favorite list.
	/// </summary>
	void Start()
	{
		// お気に入りリストから表示する。
		this.AccessComponent<TabSwitchAction>("FavoriteTabSwitch").Switch();

	}

	// お気に入り以下の全キャラランキングリスト作成
	void CreateFavoriteDataList()
	{
		// Rebuilt from scratch on every call, copying UserStatus rows in their stored order;
		// InfoLabel is shown only when there is nothing to copy.
		m_favoriteDataList = new List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA>();

		// データがある時
		if ((Singleton<UserStatus>.GetInstance().eventRankingCharCharList != null) 
		    && (Singleton<UserStatus>.GetInstance().eventRankingCharCharList.Count != 0))
		{
			this.SetActiveObject<UILabel>("InfoLabel", false);

			// リスト作成
			foreach (EventAllRankingBase.FAVORITE_PT_RANKING_DATA data in Singleton<UserStatus>.GetInstance().eventRankingCharCharList)
			{
				m_favoriteDataList.Add(data);
			}
		}
		else
		{
			this.SetActiveObject<UILabel>("InfoLabel", true);
		}
	}

	void CreateScoreDataList(bool isCreate_ = true)
	{
		// The rows always come from the score ranking object first, and are replaced by an empty
		// list below when UserStatus has no user rows or the caller passes false.
		m_scoreDataList = m_scorePtRankingMain.GetScoreRankingDataList();

		if ((Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null) 
		    && (Singleton<UserStatus>.GetInstance().eventRankingUserUserList.Count != 0)
		    && isCreate_ == true)
		{
			this.SetActiveObject<UILabel>("InfoLabel", false);
		}
		else
		{
			// リストの作り直し
			m_scoreDataList = new List<EventAllRankingBase.SCORE_PT_RANKING_DATA>();

			this.SetActiveObject<UILabel>("InfoLabel", true);

			// The empty-list message depends on the sort mode that produced the empty result.
			switch (m_sortMode)
			{
			case EventAllRankingBase.SORT_MODE.RANK:
				ChangeLabel("InfoLabel", "ランキング集計中です");
				break;

			case EventAllRankingBase.SORT_MODE.OWN:
				ChangeLabel("InfoLabel", "このイベントには参加していません");
				break;

			case EventAllRankingBase.SORT_MODE.REWARD:
				ChangeLabel("InfoLabel", "該当するユーザーがいません");
				break;
			}
		}
	}

	// ランキングスクロールリスト更新
	public bool OnInitScrollList(List<ScrollListBuilderObject> cellList_)
	{
		// Gives rows with equal evPt the same rank index, namely the index of the first row with
		// that value. For example, evPt 500, 500, 300, 300, 200 give indices 0, 0, 2, 2, 4, shown
		// as 1st, 1st, "3位", "3位", "5位". Only adjacent rows are compared, so the list order
		// decides the result. The code reads index[0] and m_favoriteDataList[i] for every cell, so
		// it relies on at least one cell and no more cells than data rows.
		int[] index = new int[cellList_.Count];
		index[0] = 0;
		int basePt = m_favoriteDataList[0].evPt;
		int baseIdx = 0;
		for(int i = 1; i < cellList_.Count; i++)
		{
			EventAllRankingBase.FAVORITE_PT_RANKING_DATA data = m_favoriteDataList[i];
			if(basePt == data.evPt)
			{
				index[i] = baseIdx;
			}
			else
			{
				baseIdx = i;
				basePt = data.evPt;
				index[i] = baseIdx;
			}
		}

		foreach (ScrollListBuilderObject obj in cellList_)
		{
			// ボタン取得
			obj.Contents.AppendComponent<UIButtonCustom>();

			// スコアリスト非表示
			obj.Contents.SetActiveObject<UISprite>("UserCell", false);

			// お気に入りデータリスト
			EventAllRankingBase.FAVORITE_PT_RANKING_DATA data = m_favoriteDataList[obj.ContentsNo];

			// Indices 0 to 2 get medal sprites and colored names; any other index shows the number
			// label, which is i + 1.
			int i = index[obj.ContentsNo];
			switch (i)
			{

			case 0:
				obj.Contents.ChangeSprite("FavoriteBgSpr", "event_ranking_base_1st");
				obj.Contents.SetActiveObject<UILabel>("FavoriteRankingLabel", false);
				obj.Contents.ChangeSprite("FavoriteRankingSpr", "event_ranking_1st", true);
				obj.Contents.ChangeLabel("FavoriteNameLabel",Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(data.charaId).name, Singleton<DorviTra>.GetInstance().Color(255, 215, 1, 255));
				break;
			case 1:
				obj.Contents.ChangeSprite("FavoriteBgSpr", "event_ranking_base_2nd");
				obj.Contents.SetActiveObject<UILabel>("FavoriteRankingLabel", false);
				obj.Contents.ChangeSprite("FavoriteRankingSpr", "event_ranking_2nd", true);
				obj.Contents.ChangeLabel("FavoriteNameLabel", Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(data.charaId).name, Singleton<DorviTra>.GetInstance().Color(209, 220, 229, 255));
				break;
			case 2:
				obj.Contents.ChangeSprite("FavoriteBgSpr", "event_ranking_base_3rd");
				obj.Contents.SetActiveObject<UILabel>("FavoriteRankingLabel", false);
				obj.Contents.ChangeSprite("FavoriteRankingSpr", "event_ranking_3rd", true);
				obj.Contents.ChangeLabel("FavoriteNameLabel", Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(data.charaId).name, Singleton<DorviTra>.GetInstance().Color(231, 160, 120, 255));
				break;
			default:
				obj.Contents.SetActiveObject<UISprite>("FavoriteRankingSpr", false);
				obj.Contents.ChangeLabel("FavoriteRankingLabel", (i + 1).ToString() + "位");
				obj.Contents.ChangeLabel("FavoriteNameLabel", Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(data.charaId).name, Singleton<DorviTra>.GetInstance().Color(235, 84, 155, 255));
				break;
			}

			// The character sprite name uses charaId minus one as its suffix.
			obj.Contents.ChangeSprite("FavoriteCharaSpr", "event_ranking_chara_" + ((int)data.charaId - 1).ToString());
			obj.Contents.ChangeLabel( "FavoriteEvPtNumLabel", data.evPt.ToString(), Singleton<DorviTra>.GetInstance().Color(19,177,66,255));

			// The cell is passed back to OnClickFavoriteDetail, which reads its ContentsNo to find
			// the row.
			obj.AttachOnClickDelegate(obj.Contents.AccessComponent<UIButtonCustom>("FavoriteDetailBtn").onClick, OnClickFavoriteDetail);
		}
		
		return true;
	}

	// お気に入りリストの詳細ボタンを押した時の動作
	public void OnClickFavoriteDetail(ScrollListBuilderObject obj_)
	{
		// Order matters: the ID is saved before the fade, the fade's callback sends the request,
		// and the request's callback opens the panel with this saved ID.
		EventAllRankingBase.FAVORITE_PT_RANKING_DATA data = m_favoriteDataList[obj_.ContentsNo];

		// 情景移動先キャラクターID
		m_detailTgtCharaId = data.charaId;

		// アニメ
		BeginGuardFadeOut(0.5f, Color.white, OnFinishedGuardFadeOut);
	}

	// フェードアウト終了時～
	void OnFinishedGuardFadeOut()
	{
		// イベント集計ランキングの情報取得
		Request(RequestGetCharRankingForTop, OnFinishedRequestGetCharRankingForTop);
	}

	void RequestGetCharRankingForTop()
	{
		// Asks for the selected character's ranking; when the request finishes,
		// OnFinishedRequestGetCharRankingForTop opens CharaPtRankingPanel with the same ID.
		MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(
			EventDataAccessor.Common.eventMstID,
			m_detailTgtCharaId,
			0,
			0,
			100, 
			false, 
			true,
			true);
	}

	// 通信終了時～
	void OnFinishedRequestGetCharRankingForTop()
	{
		// 終了時に切り替える情景呼び出し
		this.OrderActiveNode(
			key_ :	"CharaPtRankingPanel",
			isActive_ :		true,
			value_ :		m_detailTgtCharaId
			);
	}

	// ランキングスクロールリスト更新
	public bool OnInitScoreScrollList(List<ScrollListBuilderObject> cellList_)
	{
		// 自分がスコアリストの上下にいるか調べる
		m_listOwnNo = -1;

		// Unlike the favorite list, each rank comes straight from data.ranking, so ties are
		// whatever the server data says.
		foreach (ScrollListBuilderObject obj in cellList_)
		{
			// お気に入りリスト非表示
			obj.Contents.SetActiveObject<UISprite>("FavoriteCell", false);

			// スコアデータリスト
			EventAllRankingBase.SCORE_PT_RANKING_DATA data = m_scoreDataList[obj.ContentsNo];

			//ランキング表示画像切り替え
			int i = data.ranking - 1;
			switch (i)
			{
			case 0:
				obj.Contents.ChangeSprite("BgSpr", "event_ranking_base_1st");
				obj.Contents.SetActiveObject<UILabel>("RankingLabel", false);
				obj.Contents.ChangeSprite("RankingSpr", "event_ranking_1st",true);
				obj.Contents.ChangeLabel("NameLabel", data.name, Singleton<DorviTra>.GetInstance().Color(255, 215, 1, 255));
				break;
			case 1:
				obj.Contents.ChangeSprite("BgSpr", "event_ranking_base_2nd");
				obj.Contents.SetActiveObject<UILabel>("RankingLabel", false);
				obj.Contents.ChangeSprite("RankingSpr", "event_ranking_2nd", true);
				obj.Contents.ChangeLabel("NameLabel", data.name, Singleton<DorviTra>.GetInstance().Color(209, 220, 229, 255));
				break;
			case 2:
				obj.Contents.ChangeSprite("BgSpr", "event_ranking_base_3rd");
				obj.Contents.SetActiveObject<UILabel>("RankingLabel", false);
				obj.Contents.ChangeSprite("RankingSpr", "event_ranking_3rd", true);
				obj.Contents.ChangeLabel("NameLabel", data.name, Singleton<DorviTra>.GetInstance().Color(231, 160, 120, 255));
				break;
			default:
				obj.Contents.SetActiveObject<UISprite>("RankingSpr", false);
				obj.Contents.ChangeLabel("RankingLabel", (i + 1).ToString() + "位");
				obj.Contents.ChangeLabel("NameLabel", data.name, Singleton<DorviTra>.GetInstance().Color(235, 84, 155, 255));
				break;
			}

			//名前・ランクイベントＰｔ
			obj.Contents.ChangeLabel( "RankNumLabel", data.rank.ToString());
			// RankNumLabel shows the user's rank value, which is separate from the ranking
			// position used for the medal above.
			obj.Contents.ChangeLabel( "EvPtNumLabel", data.evPt.ToString(), Singleton<DorviTra>.GetInstance().Color(19,177,66,255));

			// アイコン差し替え
			obj.Contents.ChangeTexture("IconTex",
			                           data.leaderCard.fileIconS,
			                           OnFinishedLoadTex);

			// 自分を指定	
			if (data.mstId != Singleton<UserStatus>.GetInstance().playerBasic.id)
			{
				// 自分を指定していないならフレーム画像は非表示
				obj.Contents.SetActiveObject<UISprite>("OwnFrameSpr", false);

			}
			else
			{
				// 自分を指定しているならそのスコアの場所を記録しておく
				m_listOwnNo = obj.ContentsNo;
			}
		}
		
		return true;
	}

	// テクスチャがロード終わった時にローディングテクスチャを非表示にする
	private void OnFinishedLoadTex(UITexture tex_)
	{
		// Called once the icon texture has loaded, and hides the LoadingIcon child under that
		// texture.
		Transform loadingTrans = tex_.transform.SafeFind("LoadingIcon");

		// ロードアイコン非表示
		loadingTrans.gameObject.SetActive(false);
	}

	// ソートボタン
	public void OnClickSortModeBtn()
	{
		// The button does nothing in the favorite tab. In the score tab, outside REWARD it steps
		// to the next of three sort modes using integer arithmetic modulo 3, and skips REWARD when
		// there are no reward lines. Inside REWARD each press moves to the next line, and only
		// after the last line does the index go back to 0 and the mode advance. For example, with
		// lines [1, 11]: REWARD at index 0, one press gives index 1, the next press gives index 2,
		// which wraps to 0 and advances the mode.
		if(m_listMode == LIST_MODE.SCORE)
		{
			if(m_sortMode != EventAllRankingBase.SORT_MODE.REWARD)
			{
				// 3段階切り替え
				m_sortMode = (EventAllRankingBase.SORT_MODE)((int)(m_sortMode + 1) % 3);
				if (m_sortMode == EventAllRankingBase.SORT_MODE.REWARD && m_rewardLineList.Count == 0)
				{
					m_sortMode = EventAllRankingBase.SORT_MODE.RANK;
				}
			}
			else
			{
				// 順位設定ごとに3つのタブを設定する

				// 順位設定のタブを切り替える
				m_rewardSortIdx++;

				// タブがループするかどうか
				if (m_rewardSortIdx >= m_rewardLineList.Count)
				{
					// タブがループする

					// 初期化
					m_rewardSortIdx = 0;

					// ランキング切り替え
					m_sortMode = (EventAllRankingBase.SORT_MODE)((int)(m_sortMode + 1) % 3);
				}
			}

			switch (m_sortMode)
			{
			case EventAllRankingBase.SORT_MODE.RANK:
				m_sortModeLabel.text = "1位";
				// 通信
				Request(RequestEventPointUserRankingForTop, OnFinishedGetRankingRequest);
				break;
				
			// No request is needed when the player's row is already among the cells; the list just
			// scrolls to it.
			case EventAllRankingBase.SORT_MODE.OWN:
				m_sortModeLabel.text = "自分";
				// 自分がいるかどうか調べる
				if (m_listOwnNo == -1)
				{
					// 自分がいないので通信で調べる
					// 通信
					Request(RequestEventPointUserRankingForTop, OnFinishedGetRankingRequest);
				}
				else
				{
					// 対象のスコアへ
					m_scrollList.ToIndexScroll(m_listOwnNo);
				}
				break;
				
			case EventAllRankingBase.SORT_MODE.REWARD:
				// An empty reward line list is skipped above, so REWARD is reached only with one.
				m_sortModeLabel.text = m_rewardLineList[m_rewardSortIdx].ToString() + "位";
				// 通信
				Request(RequestEventPointUserRankingForTop, OnFinishedGetRankingRequest);
				break;
			}
		}
	}

	void RequestEventPointUserRankingForTop()
	{
		// Sends the request for the current sort mode, and OnFinishedGetRankingRequest rebuilds
		// the list when it completes.
		switch (m_sortMode)
		{
		case EventAllRankingBase.SORT_MODE.RANK:
			// スコアランキング1位～取得
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(
				EventDataAccessor.Common.eventMstID,
				EventDataAccessor.Common.EventRankingShowIndex,
				0,
				100, 
				false, 
				true,
				true);
			break;
		case EventAllRankingBase.SORT_MODE.OWN:
			// スコアランキングの自分の位置から表示
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForUser(
				EventDataAccessor.Common.eventMstID,
				EventDataAccessor.Common.EventRankingShowIndex,
				100,
				false, 
				true,
				true);
			break;
		case EventAllRankingBase.SORT_MODE.REWARD:
			// スコアランキングの報酬ラインから表示
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(
				EventDataAccessor.Common.eventMstID,
				EventDataAccessor.Common.EventRankingShowIndex,
				m_rewardLineList[m_rewardSortIdx] - 1,
				100, 
				false, 
				true,
				true);
			break;
		}
	}

	// データを取って来てからスクロールリストを更新する
	void OnFinishedGetRankingRequest()
	{
		// 自分がスコアランキング上にいるかどうか
		bool isScoreListOwn = false;

		// In OWN mode the list is built only if the returned rows contain the player's ID.
		// Otherwise CreateScoreDataList gets false, which empties the list and shows the
		// not-participating message.
		if (m_sortMode == EventAllRankingBase.SORT_MODE.OWN)
		{
			// スコアリストに自分がいるかどうか
			if (Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null)
			{
				// スコアランキングにいるかどうか
				foreach (EventAllRankingBase.SCORE_PT_RANKING_DATA data in Singleton<UserStatus>.GetInstance().eventRankingUserUserList)
				{
					// ユーザーIDあっているかどうか
					if (data.mstId == Singleton<UserStatus>.GetInstance().playerBasic.id)
					{
						// リストに自身データあり
						isScoreListOwn = true;
						break;
					}
				}
			}
		}
		else
		{
			// 1位~表示と報酬ラインからの表示は常にリストを作る
			isScoreListOwn = true;
		}

		// データ作成
		CreateScoreDataList(isScoreListOwn);

		// 自分表示でランキングリストに自分がいる時は自分の場所へ移動で終了
		if (m_sortMode == EventAllRankingBase.SORT_MODE.OWN && isScoreListOwn == true)
		{
			// The term delegate scrolls to m_listOwnNo, which OnInitScoreScrollList sets while the
			// cells are being set up.
			m_scrollList.Build(m_scoreDataList.Count).SetCellSettingInitDelegate(OnInitScoreScrollList).SetCellSettingTermDelegate(OnFinishedCellSettingToIndexScroll);
		}
		else
		{
			m_scrollList.Build(m_scoreDataList.Count).SetCellSettingInitDelegate(OnInitScoreScrollList);
		}
	}

	// 自分探して目標に合わせた時の終了処理
	bool OnFinishedCellSettingToIndexScroll(List<ScrollListBuilderObject> cellList_)
	{
		// 対象のスコアへ
		m_scrollList.ToIndexScroll(m_listOwnNo);

		return false;
	}

	// お気に入りボタン押した時の挙動
	public void OnClickTab()
	{
		// 初期化終わっていなかったら動作させない
		if (m_scrollList.IsInit == false)
		{
			return;
		}

		// 効果音鳴らす
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE);

		// ボタン名取得
		string name = UIButton.current.name;

		// UIButton.current tells which tab was pressed; pressing the tab already active returns
		// early. Otherwise both tab switches are toggled together, so one stays on and one stays
		// off.
		if (name == "FavoriteTabSwitch")
		{
			// タブに変更が無い時は戻る
			if (m_listMode == LIST_MODE.FAVORITE)
			{
				return;
			}

			// ボタン切り替え
			this.AccessComponent<TabSwitchAction>("FavoriteTabSwitch").Switch();
			this.AccessComponent<TabSwitchAction>("ScoreTabSwitch").Switch();

			// モードチェンジ
			this.m_listMode = LIST_MODE.FAVORITE;

			// 更新
			CreateFavoriteDataList();
			// The favorite data is read again from UserStatus each time this tab is chosen.
			m_scrollList.Build(m_favoriteDataList.Count).SetCellSettingInitDelegate(OnInitScrollList);
		}
		else if (name == "ScoreTabSwitch")
		{
			// タブに変更が無い時は戻る
			if (m_listMode == LIST_MODE.SCORE)
			{
				return;
			}

			// ボタン切り替え
			this.AccessComponent<TabSwitchAction>("FavoriteTabSwitch").Switch();
			this.AccessComponent<TabSwitchAction>("ScoreTabSwitch").Switch();

			// モードチェンジ
			this.m_listMode = LIST_MODE.SCORE;

			// 更新
			CreateScoreDataList();
			// Uses the default argument, so the list is kept whenever UserStatus holds user rows,
			// whatever the sort mode.
			m_scrollList.Build(m_scoreDataList.Count).SetCellSettingInitDelegate(OnInitScoreScrollList);
		}

		// タブの挙動
		if(m_listMode == LIST_MODE.FAVORITE)
		{
			// Runs after either branch, so the sort button matches the mode even when the pressed
			// name matched neither tab.
			this.SetActiveObject<UIButtonCustom>("SortModeBtn", false);
		}
		else
		{
			this.SetActiveObject<UIButtonCustom>("SortModeBtn", true);
		}
	}

	#endregion
}
