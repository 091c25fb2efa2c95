/*
 * Builds the cast collection tree screen and runs the dialogs for spending medals to unlock a tree
 * cell's reward and then viewing it. Awake gathers panels and a snapshot of the player's rank,
 * affection ranks, drama counts and medal stock into USER_DATA, then has FolderTreeCtrl build the
 * tree; its completion starts a white fade-in, whose completion starts the title display and the
 * optional mini tutorial. Every footer and dialog handler acts on
 * m_folderTreeCtrl.footerDispCellState, the cell currently shown in the footer, and medal counts
 * live in m_userData.medalNum. An unlock runs confirm dialog → server request → local medal
 * deduction and tree refresh → close callback → queued task → result dialog. From the result
 * dialog, the reward type picks voice playback, a fading texture panel or a little-story dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 画面用クラス
/// UI制御を行う
/// </summary>
public class CastTreeBaseMain : SystemCtrlBase
{
	/// <summary>
	/// ユーザー情報
	/// </summary>
	public class USER_DATA
	{
		/// <summary>
		/// USER_DATA's per-character arrays are null until SetUserData allocates them, so
		/// DramaCastNum and DramaNewbieNum throw if read before that.
		/// </summary>
		public int level;							// プレイヤーの現在ランク
		public int[] loveLv;						// キャラ別現在の好感度ランク
		public int[] medalNum;						// メダル取得数
		public int[] dramaCharaLoveNum;				// キャラごとのドラマ気づいたら隣にあなたが取得数
		public int[] dramaCharaCastNum;				// キャラごとのドラマ私は絶対あなたに負けない取得数
		public int[] dramaCharaNewbieNum;			// キャラごとのドラマ私は絶対後輩ですから取得数
		public int dramaOtherCastNum;				// リーダーや、全員出てるドラマの私は絶対あなたに負けない取得数
		public int dramaOtherNewbieNum;				// リーダーや、全員出てるドラマの私は絶対後輩ですから取得数

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public USER_DATA()
		{
			// Ten slots: 0–6 hold the per-character medals (item ids 7001–7007) and 7–9 hold
			// bronze, silver and gold (7101–7103), as mapped in SetUserData.
			medalNum = new int[10];	// medal枚数
		}

		/// <summary>
		/// 私は絶対あなたに負けない取得数を取得
		/// </summary>
		public int DramaCastNum
		{
			get{
				int num = dramaOtherCastNum;
				// Adds the first seven character counts to the count for other dramas, e.g. other
				// 2 plus 1 for each character gives 9.
				for(int i=0;i<7;++i)num += dramaCharaCastNum[i];
				return num;
			}
		}

		/// <summary>
		/// 私は絶対後輩ですから取得数を取得
		/// </summary>
		public int DramaNewbieNum
		{
			get{
				int num = dramaOtherNewbieNum;
				// Same sum as DramaCastNum, over the newbie counts.
				for(int i=0;i<7;++i)num += dramaCharaNewbieNum[i];
				return num;
			}
		}

	}

	/// <summary>
	/// Index of the tree in the CollectionTreeData list; the group index below is the key into that
	/// tree's folderTreeCellStateGroupHash.
	/// </summary>
	const int MAIN_TREE_INDEX = 0;
	const int MAIN_TREE_GROUP_INDEX = 1;
	/// <summary>
	/// PlayerPrefs key whose value has the form "tree_group_cell", as written by MakePrefsValue.
	/// </summary>
	const string CAST_TREE_PREFS_KEY_GET_INDEX = "CastTreeGetIndex";

	/// <summary>
	/// Parameters for the confirm dialog: each RESULT is one lock key, with medalId indexing both
	/// medalNum and _medalName, org the count now held and result the count after spending,
	/// computed without clamping.
	/// </summary>
	private class DLGPRM_GET_CONTENTS
	{
		public class RESULT
		{
			public int medalId;
			public int org;
			public int result;
		}

		public List<RESULT> useList;

		public DLGPRM_GET_CONTENTS()
		{
			useList = new List<RESULT>();
		}
	}


	/// <summary>
	/// Parameters for the appreciation and result dialogs, copied from the footer cell's reward.
	/// </summary>
	private class DLGPRM_GET_CONTENTS_RESULT
	{
		public ColectionTreeAssetData asset;
		public string name;
		public string assetName;
	}

	private FolderTreeCtrl m_folderTreeCtrl;
	private CastTreeController m_controller;
	private MiniTutorialCtrl m_miniTutorial;
	private List<CollectionTreeData> m_colliectionTreeData;
	private SDCharaCtrl m_prevSDCharaCtrl;
	private UITexture m_snapTex;
	private UITexture m_jacketTex;
	/// <summary>
	/// Seconds left before a pending voice plays; while above zero, further decide taps on the
	/// voice result dialog are ignored.
	/// </summary>
	private float m_voiceDelayTime = 0.0f;
	/// <summary>
	/// Ordered to match medalNum slots, so medalId 8 names the silver medal.
	/// </summary>
	private string[] _medalName = new string[]
	{
		"響也メダル", "伊織メダル", "蒼星メダル", "陽向メダル", "カイトメダル", "仁メダル", "昴メダル",
		"銅メダル", "銀メダル", "金メダル"
	};


	/// <summary>
	/// Contents種別
	/// </summary>
	public enum CONTENTS_TYPE
	{
		NONE = 0,		// なし

		CAST,			// キャスト
		MUSICAL,		// ミュージカル
		GRAPH,			// グラフ
		VOICE,			// ボイス
		EXTRA			// 特典
	};


	// プレイヤー情報
	public USER_DATA m_userData;

	/// <summary>
	/// テストデータ管理クラス
	///テストデータ
	/// </summary>
	static public FolderTreeCellState[]	TestListP = new FolderTreeCellState[]{
			new FolderTreeCellState(1,FolderTreeCellState.TYPE.DATA, "PC0"     , null, null, null, FolderTreeCellState.DIRECTION.RIGHT, FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL, 3, FolderTreeCellState.DRAMA_LOCK_TYPE.NONE, 0, 0, null, new ColectionTreeAssetData()),
	};
	/// <summary>
	/// The test arrays form one chain: each name appends "C&lt;n&gt;" for the n-th child of the
	/// array named without that suffix, and CreateTestData links them through childList.
	/// </summary>
	static public FolderTreeCellState[]	TestListPC0 = new FolderTreeCellState[]{
			new FolderTreeCellState(2,FolderTreeCellState.TYPE.DATA, "PC0C0"   , null, null, null, FolderTreeCellState.DIRECTION.DOWN , FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL, 3, FolderTreeCellState.DRAMA_LOCK_TYPE.NONE, 0, 0, null, new ColectionTreeAssetData()),
	};
	static public FolderTreeCellState[]	TestListPC0C0 = new FolderTreeCellState[]{
			new FolderTreeCellState(3,FolderTreeCellState.TYPE.DATA, "PC0C0C0" , null, null, null, FolderTreeCellState.DIRECTION.RIGHT, FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL, 5, FolderTreeCellState.DRAMA_LOCK_TYPE.NONE, 0, 0, null, new ColectionTreeAssetData()),
			new FolderTreeCellState(4,FolderTreeCellState.TYPE.DATA, "PC0C0C1" , null, null, null, FolderTreeCellState.DIRECTION.DOWN , FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL, 3, FolderTreeCellState.DRAMA_LOCK_TYPE.NONE, 0, 0, null, new ColectionTreeAssetData()),
	};
	static public FolderTreeCellState[]	TestListPC0C0C0 = new FolderTreeCellState[]{
			new FolderTreeCellState(5,FolderTreeCellState.TYPE.DATA, "PC0C0C0C0" , null, null, null, FolderTreeCellState.DIRECTION.UP , FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL, 7, FolderTreeCellState.DRAMA_LOCK_TYPE.NONE, 0, 0, null, new ColectionTreeAssetData()),
			new FolderTreeCellState(6,FolderTreeCellState.TYPE.DATA, "PC0C0C0C1" , null, null, null, FolderTreeCellState.DIRECTION.DOWN , FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL, 7, FolderTreeCellState.DRAMA_LOCK_TYPE.NONE, 0, 0, null, new ColectionTreeAssetData()),
	};
	static public FolderTreeCellState[]	TestListPC0C0C0C1 = new FolderTreeCellState[]{
			new FolderTreeCellState(7,FolderTreeCellState.TYPE.CONNECT, "PC0C0C0C1C0", null, null, null, FolderTreeCellState.DIRECTION.RIGHT, FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL, 0, FolderTreeCellState.DRAMA_LOCK_TYPE.NONE, 0, 0, null, new ColectionTreeAssetData()),
	};
	static public FolderTreeCellState[]	TestListPC0C0C0C1C0 = new FolderTreeCellState[]{
			new FolderTreeCellState(8,FolderTreeCellState.TYPE.DATA, "PC0C0C0C1C0C0" , null, null, null, FolderTreeCellState.DIRECTION.RIGHT, FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL, 0, FolderTreeCellState.DRAMA_LOCK_TYPE.NONE, 0, 0, null, new ColectionTreeAssetData()),
	};
	static public FolderTreeCellState[]	TestListPC0C0C0C1C0C0 = new FolderTreeCellState[]{
			new FolderTreeCellState(9,FolderTreeCellState.TYPE.CONNECT, "PC0C0C0C1C0C0C0" , null, null, null, FolderTreeCellState.DIRECTION.UP , FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL, 0, FolderTreeCellState.DRAMA_LOCK_TYPE.NONE, 0, 0, null, new ColectionTreeAssetData()),
			new FolderTreeCellState(10,FolderTreeCellState.TYPE.CONNECT, "PC0C0C0C1C0C0C1", null, null, null, FolderTreeCellState.DIRECTION.DOWN , FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL, 0, FolderTreeCellState.DRAMA_LOCK_TYPE.NONE, 0, 0, null, new ColectionTreeAssetData()),
	};
	static public FolderTreeCellState[]	TestListPC0C0C0C1C0C0C0 = new FolderTreeCellState[]{
			new FolderTreeCellState(11,FolderTreeCellState.TYPE.DATA, "PC0C0C0C1C0C0C0C0" , null, null, null, FolderTreeCellState.DIRECTION.UP , FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL, 9, FolderTreeCellState.DRAMA_LOCK_TYPE.NONE, 0, 0, null, new ColectionTreeAssetData()),
	};
	static public FolderTreeCellState[]	TestListPC0C0C0C1C0C0C1 = new FolderTreeCellState[]{
			new FolderTreeCellState(12,FolderTreeCellState.TYPE.DATA, "PC0C0C0C1C0C0C1C0", null, null, null, FolderTreeCellState.DIRECTION.DOWN , FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL, 9, FolderTreeCellState.DRAMA_LOCK_TYPE.NONE, 0, 0, null, new ColectionTreeAssetData()),
	};


	/// <summary>
	/// 配列からList型に変換
	/// </summary>
	List<FolderTreeCellState> GetTestList( FolderTreeCellState[] stateArray_ )
	{
		// Copies the array's element references into a new list; a null array throws on Length.
		List<FolderTreeCellState>	resultList = new List<FolderTreeCellState>();

		for( int i = 0; i < stateArray_.Length; i++ )
		{
			resultList.Add( stateArray_[i] );
		}

		return resultList;
	}


	/// <summary>
	/// テストデータの生成
	/// </summary>
	private void CreateTestData()
	{
		// Links the deepest level first, so each level's children already carry their own
		// childList by the time the level above copies them in.
		TestListPC0C0C0C1C0C0[1].childList = GetTestList( TestListPC0C0C0C1C0C0C1 );
		TestListPC0C0C0C1C0C0[0].childList = GetTestList( TestListPC0C0C0C1C0C0C0 );
		TestListPC0C0C0C1C0[0].childList = GetTestList( TestListPC0C0C0C1C0C0 );
		TestListPC0C0C0C1[0].childList = GetTestList( TestListPC0C0C0C1C0 );
		TestListPC0C0C0[1].childList = GetTestList( TestListPC0C0C0C1 );
		TestListPC0C0[0].childList = GetTestList( TestListPC0C0C0 );
		TestListPC0[0].childList = GetTestList( TestListPC0C0 );
		TestListP[ 0 ].childList = GetTestList( TestListPC0 );

		// The test tree has a single root, TestListP[0].
		m_testList = new List<FolderTreeCellState>();
		m_testList.Add( TestListP[ 0 ] );
	}


	//
	//	ぐるーぷリスト
	//
	private List<FolderTreeCellState>	m_testList;


	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// References are all fetched before SetUserData and the tree build, which the later
		// callbacks rely on.
		m_controller = Controller<CastTreeController>();
		m_folderTreeCtrl = transform.SafeFind("CastTreePanel").GetSafeComponent<FolderTreeCtrl>();
		m_miniTutorial = transform.SafeFind("MiniTutorial").GetSafeComponent<MiniTutorialCtrl>();
		m_colliectionTreeData = CollectionTreeData.GetCollectionTreeDataList();
		m_prevSDCharaCtrl = null;
		m_snapTex = transform.SafeFind("RewardSnapshotPanel/SnapTexPanel/SnapTex").GetSafeComponent<UITexture>();
		m_jacketTex = transform.SafeFind("RewardJacketPanel/JacketTexPanel/JacketTex").GetSafeComponent<UITexture>();

		// Filled before the tree build starts, so m_userData is ready before the fade-in and any
		// footer tap read it.
		SetUserData();

		// If there is no list, no group hash or an empty group, the tree is not built, and since
		// the fade-in is only started from OnFinishedSettingAllList, the screen never fades in.
		if( m_colliectionTreeData != null && m_colliectionTreeData[ MAIN_TREE_INDEX ].folderTreeCellStateGroupHash != null && m_colliectionTreeData[ MAIN_TREE_INDEX ].folderTreeCellStateGroupHash[ MAIN_TREE_GROUP_INDEX ].Count > 0 )
		{
			m_folderTreeCtrl.SettingAll( m_colliectionTreeData[ MAIN_TREE_INDEX ].folderTreeCellStateGroupHash[ MAIN_TREE_GROUP_INDEX ], OnFinishedSettingAllList );
		}
	}

	/// <summary>
	/// 生成完了通知を受け取る
	/// </summary>
	void OnFinishedSettingAllList()
	{
		// Half-second white guard fade; OnFinishedFadeIn runs when it ends.
		BeginGuardFadeIn( 0.5f, Color.white, OnFinishedFadeIn );
	}


	/// <summary>
	/// ユーザーデータを設定
	/// </summary>
	private void SetUserData()
	{
		// num is reused as the counter for every drama category below.
		int num = 0;
		m_userData = new USER_DATA();
		m_userData.level = UserStatus.GetInstance().playerState.level;
		// Seven characters: characterList and MainCharaDrama use indices 0–6, while the master
		// lookups use the one-based id i + 1.
		m_userData.loveLv = new int[7];
		m_userData.dramaCharaCastNum = new int[7];
		m_userData.dramaCharaLoveNum = new int[7];
		m_userData.dramaCharaNewbieNum = new int[7];

		// 好感度Lvとドラマ個数
		DramaData drama = UserStatus.GetInstance().dramaList;
		for (int i = 0; i < 7; ++i)
		{
			CharacterData chara = UserStatus.GetInstance().characterList[i];
			m_userData.loveLv[i] = chara.lovelyLvNum;

			// ドラマデータ有る
			if (drama != null)
			{
				DramaData.CharaList charDrama = drama.MainCharaDrama[i];
			
				// 気づいたら隣にあなたがは全員狙ってもOK
				num = MasterStatus.GetInstance().GetStoryLovelyCharacterList(i + 1).Count; 
				num = 0;
				// Love count is simply the number of MainEpisode entries.
				foreach (var dramaData in charDrama.MainEpisode)
				{
					++num;
				}
				m_userData.dramaCharaLoveNum[i] = num;

				// 私は絶対あなたに負けない
				num = MasterStatus.GetInstance().GetStoryMemberCharacterList(i + 1).Count;
				num = 0;
				// Only sub episodes whose card rarity, cast to int, is at least 2 count: cards of
				// rarity 1, 2 and 3 give 2.
				foreach (var dramaData in charDrama.SubEpisode)
				{
					CardData card = (CardData)UserStatus.GetInstance().cardPictorialTable[dramaData.cardId];
					if ((int)card.rarity >= 2)
					{
						++num;
					}
				}
				m_userData.dramaCharaCastNum[i] = num;

				// 私は絶対後輩ですから
				num = MasterStatus.GetInstance().GetStoryMemberCharacterList(i + 1).Count;
				num = 0;
				// Newbie count is the number of ExtEpisode entries.
				foreach (var dramaData in charDrama.ExtEpisode)
				{
					++num;
				}
				m_userData.dramaCharaNewbieNum[i] = num;
			}
		}

		// その他　私は絶対あなたに負けない＆私は絶対後輩ですから
		num = 0;
		// Without drama data every drama count stays at its default of 0.
		if (drama != null)
		{
			DramaData.CharaList otherDrama = drama.OtherCharaDrama;
			foreach (var dramaData in otherDrama.SubEpisode)
			{
				CardData card = (CardData)UserStatus.GetInstance().cardPictorialTable[dramaData.cardId];
				if ((int)card.rarity >= 2)
				{
					++num;
				}
			}
			m_userData.dramaOtherCastNum = num;
			num = 0;
			foreach (var dramaData in otherDrama.ExtEpisode)
			{
				++num;
			}
			m_userData.dramaOtherNewbieNum = num;
		}

		Debug.Log("chara drama ext : other : " + num);

		// メダル数
		foreach (var item in UserStatus.GetInstance().itemStock)
		{
			// Only TREE_KEY items are medals; unknown medal ids are ignored, and if one id appears
			// twice the last stock's num wins, since slots are assigned, not added.
			if (item.type != ItemData.TYPE.TREE_KEY)
			{
				continue;
			}

			switch (item.mstId)
			{
				case 7001: m_userData.medalNum[0] = item.num; break;
				case 7002: m_userData.medalNum[1] = item.num; break;
				case 7003: m_userData.medalNum[2] = item.num; break;
				case 7004: m_userData.medalNum[3] = item.num; break;
				case 7005: m_userData.medalNum[4] = item.num; break;
				case 7006: m_userData.medalNum[5] = item.num; break;
				case 7007: m_userData.medalNum[6] = item.num; break;
				case 7101: m_userData.medalNum[7] = item.num; break;	// 銅
				case 7102: m_userData.medalNum[8] = item.num; break;	// 銀
				case 7103: m_userData.medalNum[9] = item.num; break;	// 金
			}
		}
	}


	/// <summary>
	/// フェードイン完了通知を受け取る
	/// </summary>
	void OnFinishedFadeIn()
	{
		// Called only after the fade-in, so the title display starts on a visible screen.
		m_controller.StartTitleDisp( true );

		if( MiniTutorialCtrl.IsDispTutorial( MiniTutorialCtrl.TYPE.CAST_TREE ) == true )
		{
			m_miniTutorial.gameObject.SetActive( true );
		}
	}

	/// <summary>
	/// メダル所持数表示ボタンタップ
	/// </summary>
	public void OnClickShowMedalNum()
	{
		// Only bronze, silver and gold (slots 7–9) are shown, in labels MedalLabel_0 to
		// MedalLabel_2.
		for (int i = 0; i < 3; ++i)
		{
			DialogBuilder().ChangeLabel("MedalLabel_" + i, "x " + m_userData.medalNum[7 + i]);
		}

		DialogBuilder()
		.PartsAllActive( false )
		.PartsActive<UISprite>("DialogBaseSpr", true)
		.ChangeSpriteSize("DialogBaseSpr", new Vector2(680.0f, 340.0f))
		.PartsActive<SystemSearchObject>("MedalBaseSearchObj", true)
		.PartsActive<UILabel>("TitleBaseLabel", true)
		.ChangeLabel("TitleBaseLabel", "メダル所持状況")
		.ChangePos<UILabel>("TitleBaseLabel", new Vector3(0.0f, 160.0f, 0.0f))
		.PartsActive<UIButtonCustom>("DecideBtnBase", true)
		.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0.0f, -120.0f, 0.0f))
		.Open()
		;
		// NGUI's EventDelegate.Set replaces the handlers left on the shared decide button by any
		// earlier dialog instead of adding to them.
		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, OnClickDlgBtnDecideShowMedalNum);
	}

	/// <summary>
	/// メダル数表示ダイアログ　決定ボタンタップ
	/// </summary>
	private void OnClickDlgBtnDecideShowMedalNum()
	{
		DialogBuilder().Close();
	}

	/// <summary>
	/// フッター決定ボタンをタップ
	/// </summary>
	public void OnClickFooterButton()
	{
		// The footer cell is reread by every later handler rather than passed along, so all steps
		// of one flow act on whichever cell the footer shows.
		FolderTreeCellState currState = m_folderTreeCtrl.footerDispCellState;

		// 獲得済みか
		if( currState.clientData.isRewardGet == false )
		{
			// ダイアログ表示
			DLGPRM_GET_CONTENTS useData = new DLGPRM_GET_CONTENTS();

			// 使うアイテムのアセット確認
			foreach (var key_asset in currState.lock_key_asset)
			{
				// One entry per lock key, so a cell needing two medal kinds lists two lines.
				var use = new DLGPRM_GET_CONTENTS.RESULT();

				// データのmedalIdを補正
				switch (key_asset.assetId)
				{
					// Maps the medal item id to its medalNum slot, e.g. 7102 to 8; an id not
					// listed leaves medalId at 0, the first character medal slot.
					case 7001: use.medalId = 0; break;
					case 7002: use.medalId = 1; break;
					case 7003: use.medalId = 2; break;
					case 7004: use.medalId = 3; break;
					case 7005: use.medalId = 4; break;
					case 7006: use.medalId = 5; break;
					case 7007: use.medalId = 6; break;
					case 7101: use.medalId = 7; break;
					case 7102: use.medalId = 8; break;
					case 7103: use.medalId = 9; break;
				}

				use.org = m_userData.medalNum[use.medalId];
				// Holding 5 with assetNum 3 gives org 5 and result 2, shown as "name:5→2".
				use.result = m_userData.medalNum[use.medalId] - key_asset.assetNum;
				useData.useList.Add(use);
			}

			// Nothing is spent here; local counts change only in
			// OnFinishedRequestCollectionTreeUnlock after the request completes.
			OpenDialogContentsGet( useData );
		}
		// 獲得済みならアセット閲覧用ダイアログ表示
		else
		{
			// An obtained reward opens the appreciation dialog, whose buttons use the same
			// handlers as the post-unlock result dialog.
			DLGPRM_GET_CONTENTS_RESULT param = new DLGPRM_GET_CONTENTS_RESULT();
			param.asset = currState.reward;
			param.name = currState.reward.title;
			param.assetName = currState.reward.asset_name;
			OpenDialogContentsAppreciation( param );
		}
	}

	/// <summary>
	/// ダイアログ表示
	/// </summary>
	void OpenDialogContentsAppreciation( DLGPRM_GET_CONTENTS_RESULT prm_ )
	{
		DialogBuilder().PartsAllActive( false );

		string titleLabel = string.Empty;
		string messageLabel = string.Empty;

		// Types 1–4 are voice, setting material, topics and poster; any other type leaves title
		// and message empty.
		switch( prm_.asset.type )
		{
		case 1:		// ボイス
			{
				titleLabel = "ボイス";
				messageLabel = "ボイスを再生しますか？";
				break;
			}
		case 2:		// 設定資料
			{
				titleLabel = "設定資料";
				messageLabel = "閲覧しますか？";
				break;
			}
		case 3:		// トピック
			{
				titleLabel = "トピックス";
				messageLabel = "閲覧しますか？";
				break;
			}
		case 4:		// ポスター
			{
				titleLabel = "ポスター";
				messageLabel = "閲覧しますか？";
				break;
			}
		}

		DialogBuilder().PartsActive<UISprite>("DispItemBaseSpr", true)
						.ChangeLabel("DispItemNameLabel", prm_.name)
						.ChangeTexture("DispItemIconTex", prm_.asset.IconAssetName)
						;
		DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true)
						.ChangeSpriteSize("DialogBaseSpr", new Vector2(680.0f, 482.0f))
						.PartsActive<UILabel>("TitleBaseLabel", true)
						.ChangeLabel("TitleBaseLabel", titleLabel)
						.ChangePos<UILabel>("TitleBaseLabel", new Vector3(0.0f, 232.0f, 0.0f))
						.PartsActive<UILabel>("MessageBaseLabel", true)
						.ChangeLabel("MessageBaseLabel", messageLabel)
						.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0.0f, -66.0f, 0.0f))
						.PartsActive<UIButtonCustom>("DecideBtnBase", true)
						.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(205.0f, -176.0f, 0.0f))
						.PartsActive<UIButtonCustom>("CancelBtnBase", true)
						.Open()
						;

		// Reusing the result handlers lets an owned reward replay or reopen exactly as it did
		// right after unlocking.
		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, OnClickDlgBtnDecideContentsGetResult);
		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtnBase").onClick, OnClickDlgBtnCancelContentsGetResult);
	}

	/// <summary>
	/// ダイアログ表示
	/// </summary>
	void OpenDialogContentsGet( DLGPRM_GET_CONTENTS prm_)
	{
		// Followed by one "name:before→after" line per spent medal.
		string messageLabel = "アイテムを消費して\nコンテンツを獲得しますか？\n\n";

		foreach (var result in prm_.useList)
		{
			messageLabel += _medalName[result.medalId]  + ":" + result.org + "→" + result.result + "\n";
		}

		// Hides every part first so parts enabled by a previous dialog layout do not remain
		// visible.
		DialogBuilder().PartsAllActive( false );
		DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true)
						.ChangeSpriteSize("DialogBaseSpr", new Vector2(680.0f, 482.0f))
						.PartsActive<UILabel>("TitleBaseLabel", true)
						.ChangeLabel("TitleBaseLabel", "コンテンツの獲得" )
						.ChangePos<UILabel>("TitleBaseLabel", new Vector3(0.0f, 232.0f, 0.0f))
						.PartsActive<UILabel>("MessageBaseLabel", true)
						.ChangeLabel("MessageBaseLabel", messageLabel )
						.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0.0f, 150.0f, 0.0f))
						.PartsActive<UIButtonCustom>("DecideBtnBase", true)
						.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(205.0f, -176.0f, 0.0f))
						.PartsActive<UIButtonCustom>("CancelBtnBase", true)
						.Open()
						;

		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, OnClickDlgBtnDecideContentsGet);
		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtnBase").onClick, OnClickDlgBtnCancelContentsGet);
	}


	/// <summary>
	/// ダイアログ　決定を押したぜ
	/// </summary>
	void OnClickDlgBtnDecideContentsGet()
	{
		// Request runs RequestCollectionTreeUnlock and calls OnFinishedRequestCollectionTreeUnlock
		// when it completes.
		Request( RequestCollectionTreeUnlock, OnFinishedRequestCollectionTreeUnlock );
	}

	private string MakePrefsValue( int treeIdx_, int treeGrpIdx_, int idx_ )
	{
		// Leading string.Empty makes the + string concatenation, e.g. tree 0, group 1, cell 12
		// gives "0_1_12".
		return string.Empty + treeIdx_ + "_" + treeGrpIdx_ + "_" + idx_;
	}

	/// <summary>
	/// コレクションツリーのRequest
	/// </summary>
	private void RequestCollectionTreeUnlock()
	{
		FolderTreeCellState currState = m_folderTreeCtrl.footerDispCellState;
		MonoSingleton<RequestManager>.GetInstance().RequestCollectionTreeUnlock( MAIN_TREE_INDEX, MAIN_TREE_GROUP_INDEX, currState.index, false, true, true );
		// Recorded as soon as the request is issued, so IsLastGetRewardCell reports this cell as
		// the most recent unlock.
		PlayerPrefs.SetString(CAST_TREE_PREFS_KEY_GET_INDEX, MakePrefsValue(MAIN_TREE_INDEX, MAIN_TREE_GROUP_INDEX, currState.index));
	}

	public bool IsLastGetRewardCell( int index_ )
	{
		// No saved key means no unlock has been recorded yet.
		if( PlayerPrefs.HasKey(CAST_TREE_PREFS_KEY_GET_INDEX) == false )
		{
			return false;
		}

		// Splits on the '_' character; a value with fewer than three parts or a non-number part
		// throws.
		string[]	idx_list = PlayerPrefs.GetString( CAST_TREE_PREFS_KEY_GET_INDEX ).Split( "_"[ 0 ] );
		int mainT = Int32.Parse(idx_list[0]);
		int mainTg = Int32.Parse(idx_list[1]);
		int fstInd = Int32.Parse(idx_list[2]);
		// Only the cell index is compared; tree and group are parsed but ignored, so "0_1_12"
		// matches index 12 in any tree.
		if( fstInd == index_ )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// コレクションツリーのリクエスト完了
	/// </summary>
	private void OnFinishedRequestCollectionTreeUnlock()
	{
		// Runs only after the request succeeds, so isRewardGet flips and medals drop only then.
		FolderTreeCellState currState = m_folderTreeCtrl.footerDispCellState;
		currState.clientData.isRewardGet = true;

		// アイテム消費
		foreach (var key_asset in currState.lock_key_asset)
		{
			switch (key_asset.assetId)
			{
				// Same id-to-slot mapping as in SetUserData; an unlisted id deducts nothing here,
				// unlike the confirm dialog, which showed it as slot 0.
				case 7001: m_userData.medalNum[0] -= key_asset.assetNum; break;
				case 7002: m_userData.medalNum[1] -= key_asset.assetNum; break;
				case 7003: m_userData.medalNum[2] -= key_asset.assetNum; break;
				case 7004: m_userData.medalNum[3] -= key_asset.assetNum; break;
				case 7005: m_userData.medalNum[4] -= key_asset.assetNum; break;
				case 7006: m_userData.medalNum[5] -= key_asset.assetNum; break;
				case 7007: m_userData.medalNum[6] -= key_asset.assetNum; break;
				case 7101: m_userData.medalNum[7] -= key_asset.assetNum; break;
				case 7102: m_userData.medalNum[8] -= key_asset.assetNum; break;
				case 7103: m_userData.medalNum[9] -= key_asset.assetNum; break;
			}
		}

		// リワード情報クリア
		currState.reward.user_data = new CollectionTreeAssetUserData();

		// 全てのセルの情報を更新
		m_folderTreeCtrl.RenewAllCellInfo();

		// ラベルなどの再描画
		m_folderTreeCtrl.SetFooterInfo( currState );

		// The callback is set before Close, so the result dialog opens only after the confirm
		// dialog has finished closing.
		DialogBuilder().SetCloseCallback( OnCloseDlgDecideContentsGet );
		DialogBuilder().Close();
	}

	/// <summary>
	/// コンテンツ取得ダイアログが閉じられた
	/// </summary>
	private void OnCloseDlgDecideContentsGet()
	{
		// Opening through a task defers the next dialog until after the close has completed.
		AddTask( UpdateOpenDialogContentsGetResult );
	}

	private bool UpdateOpenDialogContentsGetResult( object param_ )
	{
		// Rebuilds the parameters from the cell, which now holds the obtained reward.
		FolderTreeCellState currState = m_folderTreeCtrl.footerDispCellState;
		DLGPRM_GET_CONTENTS_RESULT param = new DLGPRM_GET_CONTENTS_RESULT();
		param.asset = currState.reward;
		param.name = currState.reward.title;
		param.assetName = currState.reward.asset_name;
		// Plays the "yt_37" effect from the common cue sheet along with the result dialog.
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_37", AdxSoundManager.CueSheetType.COMMON_SE );
		OpenDialogContentsGetResult( param );
		return true;
	}

	/// <summary>
	/// コンテンツ取得ダイアログ　キャンセルを押したぜ
	/// </summary>
	void OnClickDlgBtnCancelContentsGet()
	{
		DialogBuilder().Close();
	}


	/// <summary>
	/// ダイアログを開く
	/// </summary>
	void OpenDialogContentsGetResult( DLGPRM_GET_CONTENTS_RESULT prm_ )
	{
		string messageLabel = string.Empty;
		DialogBuilder().PartsAllActive( false );

		switch( prm_.asset.type )
		{
		case 1:		// ボイス
			{
				messageLabel = "ボイスを再生しますか？";
				// Cleared so the first decide tap on this dialog starts a new voice delay instead
				// of being ignored.
				m_voiceDelayTime = 0.0f;
				break;
			}
		case 2:		// 設定資料
			{
				messageLabel = "スチルを閲覧しますか？";
				break;
			}
		case 3:		// トピックス
			{
				messageLabel = "特典を閲覧しますか？";
				break;
			}
		case 4:		// ポスター
			{
				messageLabel = "スチルを閲覧しますか？";
				break;
			}
		}

		DialogBuilder().PartsActive<UISprite>("DispItemBaseSpr", true)
						.ChangeLabel("DispItemNameLabel", prm_.name)
						.ChangeTexture("DispItemIconTex", prm_.asset.IconAssetName)
						;
		DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true)
						.ChangeSpriteSize("DialogBaseSpr", new Vector2(680.0f, 482.0f))
						.PartsActive<UILabel>("TitleBaseLabel", true)
						.ChangeLabel("TitleBaseLabel", "獲得完了" )
						.ChangePos<UILabel>("TitleBaseLabel", new Vector3(0.0f, 232.0f, 0.0f))
						.PartsActive<UILabel>("MessageBaseLabel", true)
						.ChangeLabel("MessageBaseLabel", messageLabel )
						.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0.0f, -66.0f, 0.0f))
						.PartsActive<UIButtonCustom>("DecideBtnBase", true)
						.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(205.0f, -176.0f, 0.0f))
						.PartsActive<UIButtonCustom>("CancelBtnBase", true)
						.Open()
						;

		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, OnClickDlgBtnDecideContentsGetResult);
		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtnBase").onClick, OnClickDlgBtnCancelContentsGetResult);
	}

	/// <summary>
	/// ダイアログ　決定を押したぜ
	/// </summary>
	void OnClickDlgBtnDecideContentsGetResult()
	{
		// Reached from both the appreciation and the result dialog.
		FolderTreeCellState currState = m_folderTreeCtrl.footerDispCellState;

		// ボイスは再生されるまで閉じない
		if( currState.reward.type == 1 )
		{
			// A countdown in progress means playback is already pending, so the tap is dropped and
			// the dialog stays open.
			if( m_voiceDelayTime > 0.0f )
			{
				return ;
			}
			else
			{
				// Voice rewards keep the dialog open and play after 0.4 s; all other types close
				// the dialog and continue in OnCloseDlgDecideContentsGetResult.
				m_voiceDelayTime = 0.4f;
				AddTask( UpdatePlayVoiceDelay );
			}
		}
		else
		{
			DialogBuilder().SetCloseCallback( OnCloseDlgDecideContentsGetResult );
			DialogBuilder().Close();
		}
	}

	/// <summary>
	/// ボイス再生の遅延更新
	/// </summary>
	private bool UpdatePlayVoiceDelay( object value_ )
	{
		if( m_voiceDelayTime > 0.0f )
		{
			// Returning false keeps the task running; at 60 frames per second 0.4 s lasts about 24
			// frames.
			m_voiceDelayTime -= Time.deltaTime;
			return false;
		}

		m_voiceDelayTime = 0.0f;
		FolderTreeCellState currState = m_folderTreeCtrl.footerDispCellState;
		// asset_name is split at '_' and its first two parts parsed as ints, e.g. "3_105" gives
		// PlayVoice(3, 105); fewer than two parts throw.
		string[] voiceIdArray = currState.reward.asset_name.Split( "_"[ 0 ] );
		Singleton<DORVELIOCmnLib>.GetInstance().PlayVoice( int.Parse( voiceIdArray[ 0 ] ), int.Parse( voiceIdArray[ 1 ] ) );
		return true;
	}

	/// <summary>
	/// ダイアログ　キャンセルを押したぜ
	/// </summary>
	void OnClickDlgBtnCancelContentsGetResult()
	{
		DialogBuilder().Close();
	}


	/// <summary>
	/// コンテンツ取得ダイアログが閉じられた
	/// </summary>
	void OnCloseDlgDecideContentsGetResult()
	{
		FolderTreeCellState currState = m_folderTreeCtrl.footerDispCellState;

		// Voice needs nothing more, having already played before the dialog closed.
		switch( currState.reward.type )
		{
		case 1:		// ボイス
			{
				break;
			}
		case 2:		// 設定資料
			{
				// The loaded texture goes into m_snapTex, and OnFinishedLoadSnapshotAsset then
				// fades its panel in.
				new TextureAssetCallBack( ref m_snapTex, currState.reward.asset_name, OnFinishedLoadSnapshotAsset );
				break;
			}
		case 3:		// トピックス
			{
				// The little-story dialog opens through a task, after this close has completed.
				AddTask( UpdateOpenDialogContentsShowResultLittleStory );
				break;
			}
		case 4:		// ポスター
			{
				// Posters use the jacket panel instead of the snapshot panel.
				new TextureAssetCallBack( ref m_jacketTex, currState.reward.asset_name, OnFinishedLoadJacketAsset );
				break;
			}
		}
	}

	/// <summary>
	/// テクスチャの読み込みが完了通知を受け取る
	/// </summary>
	void OnFinishedLoadSnapshotAsset( UITexture tex_ )
	{
		// parent.parent is the panel root that carries the TweenAlpha; it is activated, then faded
		// from 0 to 1.
		m_snapTex.parent.parent.gameObject.SetActive( true );
		TweenAlpha tweenAlpha = m_snapTex.parent.parent.gameObject.GetSafeComponent<TweenAlpha>();

		tweenAlpha.ResetToBeginning();
		tweenAlpha.from = 0.0f;
		tweenAlpha.to = 1.0f;
		// Clears the deactivate handler a previous close left on onFinished; without this the
		// panel would hide itself as soon as the fade-in ends.
		tweenAlpha.onFinished.Clear();
		tweenAlpha.PlayForward();
	}

	/// <summary>
	/// テクスチャの読み込みが完了通知を受け取る
	/// </summary>
	void OnFinishedLoadJacketAsset( UITexture tex_ )
	{
		m_jacketTex.parent.parent.gameObject.SetActive( true );
		TweenAlpha tweenAlpha = m_jacketTex.parent.parent.gameObject.GetSafeComponent<TweenAlpha>();

		tweenAlpha.ResetToBeginning();
		tweenAlpha.from = 0.0f;
		tweenAlpha.to = 1.0f;
		tweenAlpha.onFinished.Clear();
		tweenAlpha.PlayForward();
	}

	/// <summary>
	/// 設定資料パネルの閉じるボタンを押された
	/// </summary>
	public void OnClickSnapshotPanelClose()
	{
		// Fades from 1 to 0 and only then deactivates the panel, through
		// OnFinishedSnapshotPanelClose.
		TweenAlpha tweenAlpha = m_snapTex.parent.parent.gameObject.GetSafeComponent<TweenAlpha>();
		tweenAlpha.ResetToBeginning();
		tweenAlpha.from = 1.0f;
		tweenAlpha.to = 0.0f;
		EventDelegate.Set( tweenAlpha.onFinished, OnFinishedSnapshotPanelClose );
		tweenAlpha.PlayForward();
	}

	/// <summary>
	/// ジャケットパネルの閉じるボタンを押された
	/// </summary>
	public void OnClickJacketPanelClose()
	{
		// Same fade-out as the snapshot panel, on the jacket panel root.
		TweenAlpha tweenAlpha = m_jacketTex.parent.parent.gameObject.GetSafeComponent<TweenAlpha>();
		tweenAlpha.ResetToBeginning();
		tweenAlpha.from = 1.0f;
		tweenAlpha.to = 0.0f;
		EventDelegate.Set( tweenAlpha.onFinished, OnFinishedJacketPanelClose );
		tweenAlpha.PlayForward();
	}

	/// <summary>
	/// 設定資料のフェードアウトが完了した通知を受け取る
	/// </summary>
	void OnFinishedSnapshotPanelClose()
	{
		// Deactivating after the fade keeps the panel from vanishing abruptly.
		m_snapTex.parent.parent.gameObject.SetActive( false );
	}

	/// <summary>
	/// ジャケットのフェードアウトが完了した通知を受け取る
	/// </summary>
	void OnFinishedJacketPanelClose()
	{
		// Runs when the jacket fade-out ends.
		m_jacketTex.parent.parent.gameObject.SetActive( false );
	}

	/// <summary>
	/// リトルストーリー
	/// </summary>
	private bool UpdateOpenDialogContentsShowResultLittleStory( object param_ )
	{
		FolderTreeCellState currState = m_folderTreeCtrl.footerDispCellState;
		// Shows the reward's title, its two content texts and a character model.
		OpenDialogShowResultLittleStory( currState.reward );
		return true;
	}

	/// <summary>
	/// コンテンツを獲得したダイアログを開く
	/// </summary>
	void OpenDialogShowResultLittleStory( ColectionTreeAssetData asset_ )
	{
		DialogBuilder().PartsAllActive( false );

		// Destroys the clone from the last showing so only one character model exists.
		if( m_prevSDCharaCtrl != null )
		{
			GameObject.Destroy( m_prevSDCharaCtrl.gameObject );
			m_prevSDCharaCtrl = null;
		}

		GameObject duplicateSample = DialogBuilder().AccessComponent<SystemSearchObject>("LittleStoeyCharaBase").gameObject;
		// The template is hidden before cloning, since Instantiate copies the active state, so the
		// clone stays inactive while its model is changed and the template never appears.
		duplicateSample.SetActive(false);
		GameObject duplicateObj = (GameObject)GameObject.Instantiate(duplicateSample);
		// The clone shares the template's parent, sits at local (415, -50) and has its scale reset
		// to one.
		duplicateObj.transform.parent = duplicateSample.transform.parent;
		duplicateObj.transform.localPosition = new Vector3(415.0f, -50.0f, 0.0f);
		duplicateObj.transform.localScale = Vector3.one;
		m_prevSDCharaCtrl = duplicateObj.transform.GetSafeComponent<SDCharaCtrl>();

		// idから指定されたキャスト音楽科モデルに切り替え
		switch (asset_.asset_name) {
			// Names "chara1" to "chara7" select models 1–7; any other name keeps the clone's
			// default model.
			case "chara1": m_prevSDCharaCtrl.ChangeIdolModel(1, false); break;
			case "chara2": m_prevSDCharaCtrl.ChangeIdolModel(2, false); break;
			case "chara3": m_prevSDCharaCtrl.ChangeIdolModel(3, false); break;
			case "chara4": m_prevSDCharaCtrl.ChangeIdolModel(4, false); break;
			case "chara5": m_prevSDCharaCtrl.ChangeIdolModel(5, false); break;
			case "chara6": m_prevSDCharaCtrl.ChangeIdolModel(6, false); break;
			case "chara7": m_prevSDCharaCtrl.ChangeIdolModel(7, false); break;
		}

		// Activated only after the model switch so the template's model is never shown.
		duplicateObj.SetActive(true);

		// Wider than the other dialogs (950 instead of 680) to make room for the character model.
		DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true)
						.ChangeSpriteSize("DialogBaseSpr", new Vector2(950.0f, 482.0f))
						.PartsActive<UILabel>("TitleBaseLabel", true)
						.ChangeLabel("TitleBaseLabel", asset_.title)
						.ChangePos<UILabel>("TitleBaseLabel", new Vector3(0.0f, 232.0f, 0.0f))
						.PartsActive<UIButtonCustom>("DecideBtnBase", true)
						.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0.0f, -176.0f, 0.0f))
						.PartsActive<SystemSearchObject>("LittleStoryBase", true)
						.ChangeLabel("LittleStory0Label", asset_.contents1)
						.ChangeLabel("LittleStory1Label", asset_.contents2)
						.Open()
						;

		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, OnClickDlgBtnDecideShowResultLittleStory);
	}

	/// <summary>
	/// ダイアログ　決定を押したぜ
	/// </summary>
	void OnClickDlgBtnDecideShowResultLittleStory()
	{
		// The clone is not destroyed here; it is removed the next time the little story opens.
		DialogBuilder().Close();
	}
}
