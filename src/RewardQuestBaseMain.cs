/*
 * Drives the reward-quest screen: Awake builds a sorted quest list from the user status, fills up
 * to eight row objects and caches the four dialogs that the controller supplies. The row button
 * callbacks recover the row index from the tapped button's grandparent name and store it in
 * m_currentIdx. They then fill either the detail dialog, which can jump to another level, or the
 * reward dialog. Claiming a reward switches the controller to a request mode and raises a guard
 * mask; when the reward dialog then closes, the row is marked received and a stamp tween plays.
 * Once every row is received, the completion and next-quest dialogs follow in turn, and the last
 * OK loads either the reward quest level again or the menu.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 報酬クエスト ベースMainクラス
/// </summary>
public class RewardQuestBaseMain : MonoBehaviour
{
	/// <summary>
	/// Number of QuestBase_n row objects that Awake looks up (QuestBase_0 to QuestBase_7); rows
	/// past the quest count are hidden, and quests past the eighth get no row.
	/// </summary>
	private const int REWARD_QUEST_MAX = 8;

	/// <summary>詳細ダイアログ用のclass</summary>
	private class DETAIL_DIALOG
	{
		/// <summary>
		/// Awake fills each dialog holder once, from paths under DialogPanel/InfoDialogBase of the
		/// control object that the controller returns.
		/// </summary>
		public CommonDialogCtrl ctrl			= null;
		public UILabel			title			= null;
		public UILabel			rewardTarget	= null;
		public UITexture		rewardTex		= null;
		public UILabel			rewardMessage	= null;
		public UILabel			nextBtnName		= null;
	}

	/// <summary>報酬ダイアログ用のclass</summary>
	private class REWARD_DIALOG
	{
		public CommonDialogCtrl ctrl			= null;
		public UILabel			title			= null;
		public UILabel			rewardTarget	= null;
		public UITexture		rewardTex		= null;
		public UILabel			rewardMessage	= null;
		/// <summary>
		/// Cleared each time the dialog opens; the first OK or close press sets it, so only one of
		/// the two takes effect per opening.
		/// </summary>
		public bool				isBtnClick		= false;
	}

	/// <summary>全ての報酬クエスト完了時報酬ダイアログ用のclass</summary>
	private class COMPLETE_REWARD_DIALOG
	{
		public CommonDialogCtrl ctrl		= null;
		public UILabel			message		= null;
		public UITexture		rewardTex	= null;
		public UILabel			rewardName	= null;
	}

	/// <summary>次の報酬クエスト解放時のダイアログ用のclass</summary>
	private class NEXT_REWARD_QUEST_DIALOG
	{
		public CommonDialogCtrl ctrl	= null;
		public UILabel			title	= null;
		public UILabel			message = null;
	}

	/// <summary>報酬クエスト1個単位の情報</summary>
	public class REWARD_QUEST_INFO
	{
		/// <summary>
		/// Copied from the quest-wide manager id, so every row has the same value; it is sent
		/// together with mstId when a reward is claimed.
		/// </summary>
		public int						mngrMstId			= 0;
		public int						mstId				= 0;
		public string					title				= string.Empty;
		public string					targetMessage		= string.Empty;
		/// <summary>
		/// Chooses both the label of the detail dialog's jump button (as an index into
		/// nextSceneBtnName) and the level loaded by OnClickDetailPositive.
		/// </summary>
		public RewardQuestData.SCENE_ID sceneId				= RewardQuestData.SCENE_ID.INVALID;
		public bool						isClear				= false;
		public bool						isGet				= false;
		public AssetData.Asset			assetData			= null;

		public REWARD_QUEST_INFO()
		{
		}

		// ↓ダミーデータ用コンストラクタ
		public REWARD_QUEST_INFO(string title_, string targetMessage_, RewardQuestData.SCENE_ID sceneId_, bool isClear_, bool isGet_, AssetData.Asset assetData_)
		{
			title			= title_;
			targetMessage	= targetMessage_;
			sceneId			= sceneId_;
			isClear			= isClear_;
			isGet			= isGet_;
			assetData		= assetData_;
		}
	}

	/// <summary>報酬クエスト全体情報</summary>
	public class REWARD_QUEST_BASE_INFO
	{
		public string					questTitle			= string.Empty;
		public string					questSubTitle		= string.Empty;
		public string					questInfo			= string.Empty;
		public AssetData.Asset			clearAssetData		= null;
		public bool						isNextQuest			= false;
		public string					nextRewardQuestName	= string.Empty;
		public string					nextRewardQuestInfo	= string.Empty;

		public List<REWARD_QUEST_INFO>	questInfoList		= null;

		public REWARD_QUEST_BASE_INFO()
		{
		}

		// ↓ダミーデータ用コンストラクタ
		public REWARD_QUEST_BASE_INFO(string questTitle_, string questSubTitle_, string questInfo_, AssetData.Asset clearAssetData_, string nextRewardQuestName_, string nextRewardQuestInfo_, REWARD_QUEST_INFO[] infoList_)
		{
			questTitle			= questTitle_;
			questSubTitle		= questSubTitle_;
			questInfo			= questInfo_;
			clearAssetData		= clearAssetData_;
			// Always false from this constructor; SettiingData sets it from server data but never
			// sets nextRewardQuestName.
			isNextQuest			= false;
			nextRewardQuestName	= nextRewardQuestName_;
			nextRewardQuestInfo	= nextRewardQuestInfo_;

			questInfoList = new List<REWARD_QUEST_INFO>();
			// The array is copied into a new list that holds the same entry objects; a null array
			// throws here.
			for (int cnt = 0; cnt < infoList_.Length; ++cnt)
			{
				questInfoList.Add(infoList_[cnt]);
			}
		}
	}


	/// <summary>
	/// Supplies the dialog controls and the scene mode, and performs level loads and reward request
	/// setup.
	/// </summary>
	public RewardQuestController	m_controller		= null;
	private DETAIL_DIALOG			m_detailDialog		= null;
	private REWARD_DIALOG			m_rewardDialog		= null;
	private COMPLETE_REWARD_DIALOG	m_completeRewardDialog	= null;
	private NEXT_REWARD_QUEST_DIALOG	m_nextRewardQuestDialog	= null;

	// ラベル類をまとめて管理するクラス
	private UILabel					m_questTitleLabel			= null;
	private UILabel					m_questInfoLabel			= null;
	/// <summary>
	/// Built by SettiingData; the row index m_currentIdx points into its questInfoList.
	/// </summary>
	private REWARD_QUEST_BASE_INFO	m_questInfoBase				= null;
	// 詳細ボタンで指定先に飛んだときに済アイテムを受け取るリストに戻ってくるのに使用
	// Transformを配列で管理している(解放数8固定のため)
	private Transform[]				m_questBaseList				= null;
	// コントローラが操作しているnGUI部品情報のIndex
	// nGUI部品系は数値管理しか現状出来ないため格納する変数
	// 現状はこちらで保持
	private int						m_currentIdx				= 0;
	/// <summary>
	/// Eight jump-button labels, indexed by the integer value of a row's sceneId.
	/// </summary>
	private string[]				nextSceneBtnName = new string[]{"不明なデータ", "劇場へ", "楽屋へ", "ミュージカルへ", "ドラマへ", "キャストへ", "ガチャへ", "ショップへ"};

	// 通信中のユーザー操作無効用ガードマスク
	private GameObject				m_guardMask					= null;

	/// <summary>Dummyデータ用</summary>
	private REWARD_QUEST_BASE_INFO dummyQuestBase = new REWARD_QUEST_BASE_INFO
	(
		"初心者クエスト", "初級編", "８つのクエストをクリアして報酬をゲットしよう！",
		new AssetData.Asset(1, AssetData.TYPE.AVATAR, 4008, 1, "a_4008"),
		"上級編が解放されました。", "全部クリアしてアバターを揃えよう！", dummyQuestList
	);
	/// <summary>
	/// Being static, this array is initialized before the instance field dummyQuestBase that reads
	/// it.
	/// </summary>
	private static REWARD_QUEST_INFO[] dummyQuestList =
	{
		new REWARD_QUEST_INFO("フレンドガチャを回そう",     "ガチャ購入画面でフレンドガチャを引こう！", RewardQuestData.SCENE_ID.GACHA,      false, false, new AssetData.Asset(1, AssetData.TYPE.BACKSTAGE, 1031,  1,   "p_1031")),
		new REWARD_QUEST_INFO("プレゼントをあげよう",       "楽屋でメインキャラにプレゼントを渡そう！", RewardQuestData.SCENE_ID.BACKSTAGE,  false, false, new AssetData.Asset(1, AssetData.TYPE.GACHA,     0,  500,   "item_gachapt")),
		new REWARD_QUEST_INFO("リズムパート(E)をプレイしよう", "好きな楽曲のイージーをプレイしよう！", RewardQuestData.SCENE_ID.MUSICAL,    false, false, new AssetData.Asset(1, AssetData.TYPE.GACHA,     0,  100,   "item_gachapt")),
		new REWARD_QUEST_INFO("アバターを変更しよう",       "どのアバターでもいいので変更しよう！",     RewardQuestData.SCENE_ID.THEATRE,   false, false, new AssetData.Asset(1, AssetData.TYPE.CARD,      19001, 1,   "card_s_19001")),
		new REWARD_QUEST_INFO("メインチームを編成しよう",   "メインチームにセットされてるカードを変更しよう！", RewardQuestData.SCENE_ID.CAST, false, false, new AssetData.Asset(1, AssetData.TYPE.ITEM, 101, 1, "i_101")),
		new REWARD_QUEST_INFO("あいさつを変更しよう",       "プロフィール画面であいさつを変更しよう！", RewardQuestData.SCENE_ID.THEATRE,  false, false, new AssetData.Asset(1, AssetData.TYPE.CARD,      19001, 1,   "card_s_19001")),
		new REWARD_QUEST_INFO("フレンド申請しよう",         "楽曲をプレイ後にフレンド申請をしよう！",   RewardQuestData.SCENE_ID.THEATRE,   false, false, new AssetData.Asset(1, AssetData.TYPE.GACHA,     0,  100,   "item_gachapt")),
		new REWARD_QUEST_INFO("観客を収穫しよう",           "劇場にいる観客を収穫しよう！",             RewardQuestData.SCENE_ID.THEATRE,   false, false, new AssetData.Asset(1, AssetData.TYPE.ITEM,      101,   1,   "i_101")),
	};

	/// <summary>内部データを作成する</summary>
	private void SettiingData()
	{
		// The quest data has to be in the user status before Awake runs.
		RewardQuestData questData = Singleton<UserStatus>.GetInstance().rewardQuestData;

		m_questInfoBase = new REWARD_QUEST_BASE_INFO();
		m_questInfoBase.questTitle			= questData.name;
		m_questInfoBase.questSubTitle		= questData.sub_name;
		m_questInfoBase.clearAssetData		= questData.complete_reward;
		// The asset object is shared with the quest data, so overwriting assetName with the small
		// icon file name changes that data too; each row's reward is changed the same way below.
		m_questInfoBase.clearAssetData.assetName = m_questInfoBase.clearAssetData.fileIconS;
		m_questInfoBase.questInfo			= questData.flavor_text;
		m_questInfoBase.isNextQuest			= questData.is_next_quest;
		m_questInfoBase.nextRewardQuestInfo	= questData.next_flavor_text;

		m_questInfoBase.questInfoList = new List<REWARD_QUEST_INFO>();
		for (int cnt = 0; cnt < questData.status_list.Count; ++cnt)
		{
			RewardQuestData.RewardQuestStatus data = questData.status_list[cnt];

			REWARD_QUEST_INFO info = new REWARD_QUEST_INFO();
			info.mngrMstId			= questData.manager_mst_id;
			info.mstId				= data.mst_id;
			info.title				= data.title;
			info.targetMessage		= data.target;
			info.sceneId			= data.SceneId;
			info.isClear			= data.is_clear;
			info.isGet				= data.is_get;
			info.assetData			= data.reward;
			info.assetData.assetName = info.assetData.fileIconS;

			m_questInfoBase.questInfoList.Add(info);
		}

		// Ascending by mstId, so list position equals row number: ids 12, 3, 7 end up in rows 0,
		// 1, 2 as 3, 7, 12.
		m_questInfoBase.questInfoList.Sort((a, b) => { return a.mstId - b.mstId; });
	}


	private void Awake()
	{
		// The data is rebuilt on every Awake, while the UI lookups below run only while the title
		// label is still unresolved.
		this.SettiingData();

		if (null == m_questTitleLabel)
		{// 一度も回避出来た場合以外、入ってはいけません

			// 入力防止用ガードマスク
			m_guardMask = this.transform.SafeFind("GuardMaskPanel").gameObject;

			// ラベル類のnGUI.ParameterをUIデータから取得し、インスタンス化を済ませておく
			m_questTitleLabel	=  this.transform.SafeFind("Header/TitleBase/BaseImage/TitleLabel").GetSafeComponent<UILabel>();
			m_questInfoLabel	=  this.transform.SafeFind("Header/InfoLabel").GetSafeComponent<UILabel>();
			m_questTitleLabel.text	= m_questInfoBase.questTitle;
			// Subtitle and description are joined by a full-width colon, e.g. "A" and "B" give
			// "A：B".
			m_questInfoLabel.text	= m_questInfoBase.questSubTitle + "：" + m_questInfoBase.questInfo;

			Transform mainBase	= this.transform.SafeFind("RewardQuestMainBase");
			UITexture tex		= mainBase.SafeFind("BannerBase/BannerTex").GetSafeComponent<UITexture>();
			// The banner texture name is "questbanner_" plus the local-master name of the
			// completion reward's type and id; no callback waits for it.
			new TextureAssetCallBack(ref tex, "questbanner_" + Singleton<DORVELIOCmnLib>.GetInstance().GetAssetNameFromLocalMaster(m_questInfoBase.clearAssetData.AssetType, m_questInfoBase.clearAssetData.assetId), null);

			// Slots for hidden rows stay null; later code indexes only rows that have quest data.
			m_questBaseList = new Transform[REWARD_QUEST_MAX];
			// 毎回これ回して、ラベルに文章差し込んだり、数値反映でボタン表示させたり、テクスチャ変更させたり行う
			for (int cnt = 0; cnt < m_questBaseList.Length; ++cnt)
			{
				// Row objects are found by name, and the click handlers read the number after the
				// underscore back out of that name.
				Transform target = mainBase.SafeFind("QuestBase_" + cnt.ToString());

				// 最終解放数より大きい場合は、非表示で処理する
				if (cnt >= m_questInfoBase.questInfoList.Count)
				{
					target.gameObject.SetActive(false);
					continue;
				}

				// 毎度配列を呼び出さなくて済むよう変数に格納
				m_questBaseList[cnt] = target;

				// クエスト情報を一個ずつ呼び出して代入していく
				// Indexの呼び出しはList側に登録されてる配列番号で呼び出す事
				REWARD_QUEST_INFO questInfo = m_questInfoBase.questInfoList[cnt];

				// Messages carry a literal backslash-n pair; here it becomes a line break, while
				// the dialogs strip it instead.
				target.SafeFind("InfoBase/InfoLabel").GetSafeComponent<UILabel>().text
					= questInfo.targetMessage.Replace("\\n","\n");

				// 各条件の判定を行い、ボタンのオン・オフを行う
				this.SetBtn(cnt);

				// Rows already claimed show their cover and stamp immediately, with no tween.
				if (true == questInfo.isGet)
				{
					target.SafeFind("InfoBase/ClearCoverBase").gameObject .SetActive(true);
					target.SafeFind("InfoBase/ClearCoverBase/StampSpr").gameObject.SetActive(true);
				}
			}


			// 詳細ダイアログパネルに使用する用のラベル類のインスタンス化
			m_detailDialog = new DETAIL_DIALOG();
			m_detailDialog.ctrl			= m_controller.GetDetailDialogCtrl();
			Transform dialogBase		= m_detailDialog.ctrl.transform.SafeFind("DialogPanel/InfoDialogBase");
			m_detailDialog.title		= dialogBase.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
			m_detailDialog.rewardTarget	= dialogBase.SafeFind("MsgLabel").GetSafeComponent<UILabel>();
			m_detailDialog.rewardTex	= dialogBase.SafeFind("RewardTex").GetSafeComponent<UITexture>();
			m_detailDialog.rewardMessage= dialogBase.SafeFind("RewardMsgLabel").GetSafeComponent<UILabel>();
			m_detailDialog.nextBtnName  = dialogBase.SafeFind("DecideBtn/ButtonImage/ButtonLabel").GetSafeComponent<UILabel>();

			// 報酬ダイアログに使用する用のラベル類のインスタンス化
			m_rewardDialog = new REWARD_DIALOG();
			m_rewardDialog.ctrl				= m_controller.GetRewardDialogCtrl();
			dialogBase						= m_rewardDialog.ctrl.transform.SafeFind("DialogPanel/InfoDialogBase");
			m_rewardDialog.title			= dialogBase.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
			m_rewardDialog.rewardTarget		= dialogBase.SafeFind("MsgLabel").GetSafeComponent<UILabel>();
			m_rewardDialog.rewardTex		= dialogBase.SafeFind("RewardTex").GetSafeComponent<UITexture>();
			m_rewardDialog.rewardMessage	= dialogBase.SafeFind("RewardMsgLabel").GetSafeComponent<UILabel>();

			// 全ての報酬クエストクリア時の報酬ダイアログに使用する用のラベル類のインスタンス化
			m_completeRewardDialog = new COMPLETE_REWARD_DIALOG();
			m_completeRewardDialog.ctrl			= m_controller.GetCompleteRewardDialogCtrl();
			dialogBase							= m_completeRewardDialog.ctrl.transform.SafeFind("DialogPanel/InfoDialogBase");
			m_completeRewardDialog.message		= dialogBase.SafeFind("MsgLabel").GetSafeComponent<UILabel>();
			m_completeRewardDialog.rewardTex	= dialogBase.SafeFind("RewardTexBase/RewardTex").GetSafeComponent<UITexture>();
			m_completeRewardDialog.rewardName	= dialogBase.SafeFind("RewardTexBase/NameLabel").GetSafeComponent<UILabel>();

			// 次の報酬クエストのダイアログに使用する用のラベル類のインスタンス化
			m_nextRewardQuestDialog = new NEXT_REWARD_QUEST_DIALOG();
			m_nextRewardQuestDialog.ctrl	= m_controller.GetNextRewardQuestDialogCtrl();
			dialogBase						= m_nextRewardQuestDialog.ctrl.transform.SafeFind("DialogPanel/InfoDialogBase");
			m_nextRewardQuestDialog.title	= dialogBase.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
			m_nextRewardQuestDialog.message	= dialogBase.SafeFind("MsgLabel").GetSafeComponent<UILabel>();
		}
	}

	/// <summary>ボタンの表示を譲許する関数</summary>
	private void SetBtn(int idx_)
	{
		REWARD_QUEST_INFO info = m_questInfoBase.questInfoList[idx_];

		// Three states decide which of the three row parts is shown: not cleared gives the detail
		// button, cleared but unclaimed gives the Get button, and everything else, including
		// claimed but not cleared, gives the cleared plate.
		if (false == info.isClear && false == info.isGet)
		{// クエストクリア未成立
			m_questBaseList[idx_].SafeFind("GetBtn")	 .gameObject.SetActive(false);// 各フレームにあるボタンを非表示
			m_questBaseList[idx_].SafeFind("DetailBtn")  .gameObject.SetActive(true);// 各フレームにあるボタンを表示
			m_questBaseList[idx_].SafeFind("ClearPlate") .gameObject.SetActive(false);// 達成済みステータスを非表示
		}
		else if (true == info.isClear && false == info.isGet)
		{// クエストクリア成立かつ、報酬未受取
			m_questBaseList[idx_].SafeFind("GetBtn")	 .gameObject.SetActive(true);
			m_questBaseList[idx_].SafeFind("DetailBtn")  .gameObject.SetActive(false);
			m_questBaseList[idx_].SafeFind("ClearPlate") .gameObject.SetActive(false);
		}
		else// クエストクリア成立かつ、報酬受取済み
		{
			m_questBaseList[idx_].SafeFind("GetBtn")	 .gameObject.SetActive(false);
			m_questBaseList[idx_].SafeFind("DetailBtn")  .gameObject.SetActive(false);
			m_questBaseList[idx_].SafeFind("ClearPlate") .gameObject.SetActive(true);
		}
	}

	/// <summary>詳細ボタンを押下時の呼出をする関数(nGUI)</summary>
	public void OnClickDetailBtn()
	{
		// Taps are ignored unless the controller is in MAIN, so an open dialog or a pending claim
		// blocks them.
		if (RewardQuestController.SCENE_MODE.MAIN != m_controller.SceneMode)
		{// ダイアログ表示中は処理しない
			return;
		}

		// 親オブジェクトの名前から、Indexの取得を行う
		m_currentIdx = int.Parse(UITweener.current.transform.parent.parent.name.Split("_"[0])[1]);

		// 目標条件の部品情報を格納
		REWARD_QUEST_INFO questInfo = m_questInfoBase.questInfoList[m_currentIdx];

		m_detailDialog.title.text			= questInfo.title;
		m_detailDialog.rewardTarget.text	= questInfo.targetMessage.Replace("\\n", string.Empty);
		// The detail dialog opens only in OnFinishedLoadTexDetail, after the reward icon has
		// loaded.
		new TextureAssetCallBack(ref m_detailDialog.rewardTex, questInfo.assetData.fileIconS, OnFinishedLoadTexDetail);

		string assetName = "アイテム名";// assetNameで飛ばさないのは、SelectdCard側のデータが 名前とは別の何かを飛ばしてるため
		// Cards show their rarity instead of a name; e.g. a non-card reward of 500 gives "報酬：" +
		// name + "×500" + unit string.
		if (AssetData.TYPE.CARD != (AssetData.TYPE)questInfo.assetData.assetType)
		{
			assetName = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)questInfo.assetData.assetType, questInfo.assetData.assetId, false);
		}
		else
		{
			assetName = "キャスト（" + Singleton<DORVELIOCmnLib>.GetInstance().GetCardRarityString(questInfo.assetData) + "）";
		}
		m_detailDialog.rewardMessage.text = "報酬：" + assetName + "×" + questInfo.assetData.assetNum.ToString() + questInfo.assetData.unitString;

		// The jump-button label comes from nextSceneBtnName; the sceneId's integer value must lie
		// in 0 to 7.
		m_detailDialog.nextBtnName.text = this.nextSceneBtnName[(int)questInfo.sceneId];
	}

	public void OnFinishedLoadTexDetail(UITexture tex_)
	{
		m_detailDialog.ctrl.Open(null);
	}

	/// <summary>ダイアログの指定先がOKの場合の呼出し関数</summary>
	public void OnClickDetailPositive()
	{
		// Uses the index stored by the last OnClickDetailBtn.
		REWARD_QUEST_INFO questInfo = m_questInfoBase.questInfoList[m_currentIdx];

		// 各MainToMain間での移動前処理をセットし、移動する
		switch(questInfo.sceneId)
		{
			// Each scene id maps to one level; any id not listed (the default case) loads nothing.
			case RewardQuestData.SCENE_ID.THEATRE :	  m_controller.FadeToLoadLebel(MenuCommonDisp.LEVEL_ID.MENU);			break;
			case RewardQuestData.SCENE_ID.BACKSTAGE:  m_controller.FadeToLoadLebel(MenuCommonDisp.LEVEL_ID.BACKSTAGE);		break;
			case RewardQuestData.SCENE_ID.MUSICAL:	  m_controller.FadeToLoadLebel(MenuCommonDisp.LEVEL_ID.SELRHTHM);		break;
			case RewardQuestData.SCENE_ID.STORY:	  m_controller.FadeToLoadLebel(MenuCommonDisp.LEVEL_ID.STORY_MAIN);		break;
			case RewardQuestData.SCENE_ID.CAST:		  m_controller.FadeToLoadLebel(MenuCommonDisp.LEVEL_ID.DECK_MENU);		break;
			case RewardQuestData.SCENE_ID.GACHA:	  m_controller.FadeToLoadLebel(MenuCommonDisp.LEVEL_ID.GACHA);			break;
			case RewardQuestData.SCENE_ID.SHOP:		  m_controller.FadeToLoadLebel(MenuCommonDisp.LEVEL_ID.SHOP_ALL_TOP);	break;
			default: break;
		}
	}

	/// <summary>報酬GETボタン(OK)押下時の呼出を行う関数</summary>
	public void OnClickGetBtn()
	{
		// The same MAIN-only check and name-based index parsing as the detail button.
		if (RewardQuestController.SCENE_MODE.MAIN != m_controller.SceneMode)
		{// ダイアログ表示中は処理しない
			return;
		}

		// 親オブジェクトの名前から、Indexの取得を行う
		m_currentIdx = int.Parse(UITweener.current.transform.parent.parent.name.Split("_"[0])[1]);

		// 目標条件の部品情報を格納
		REWARD_QUEST_INFO questInfo = m_questInfoBase.questInfoList[m_currentIdx];

		// ダイアログのタイトルのみ変更する
		m_rewardDialog.title.text = "【達成済】" + questInfo.title;
		// アイテム情報
		m_rewardDialog.rewardTarget.text	= questInfo.targetMessage.Replace("\\n", string.Empty);
		// The reward dialog opens in OnFinishedLoadTex once the icon has loaded, so the labels set
		// here are visible when it appears.
		new TextureAssetCallBack(ref m_rewardDialog.rewardTex, questInfo.assetData.fileIconS, OnFinishedLoadTex);

		string assetName = "アイテム名";// assetNameで飛ばさないのは、SelectdCard側のデータが 名前とは別の何かを飛ばしてるため
		if (AssetData.TYPE.CARD != (AssetData.TYPE)questInfo.assetData.assetType)
		{
			assetName = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)questInfo.assetData.assetType, questInfo.assetData.assetId, false);
		}
		else
		{
			assetName = "キャスト（" + Singleton<DORVELIOCmnLib>.GetInstance().GetCardRarityString(questInfo.assetData) + "）";
		}
		m_rewardDialog.rewardMessage.text = "報酬：" + assetName + "×" + questInfo.assetData.assetNum.ToString() + questInfo.assetData.unitString;
	}

	public void OnFinishedLoadTex(UITexture tex_)
	{
		// Reset on each opening so that one OK or close press is accepted again.
		m_rewardDialog.isBtnClick = false;
		// OnClosedRewardDialog runs on every close, and decides from the scene mode whether the
		// claim goes ahead.
		m_rewardDialog.ctrl.Open(OnClosedRewardDialog);
	}

	/// <summary>ダイアログの指定先がOKの場合の呼出し関数</summary>
	public void OnClickGetReward()
	{
		// The dialog may call this twice while its OK button has focus; only the first call
		// continues.
		if (m_rewardDialog.isBtnClick)
		{// 2度押し対策
			return;
		}

		// 注意(ダイアログを開いてる状態でOKボタンにフォーカスを合わせてるとたまに2回呼ばれる)
		REWARD_QUEST_INFO info = m_questInfoBase.questInfoList[m_currentIdx];

		// 報酬受取のリクエストを行う
		// 通信前の値設定
		m_controller.SetOrderRewardGetRequestInfo(info.mngrMstId, info.mstId);
		// With this mode set, taps on row buttons are ignored and the coming close of the dialog
		// triggers ExecGetReward.
		m_controller.SceneMode = RewardQuestController.SCENE_MODE.REQUEST_REWARD_GET;

		// ダイアログ閉じる前に操作防止用ガードマスクを特効
		m_guardMask.SetActive(true);
		// The guard mask stays on until OnFinishedStamp or OnClosedCompleteRewardDialog turns it
		// off.
		m_rewardDialog.isBtnClick = true;// 状態フラグ変更
	}

	/// <summary>
	/// Closes without claiming; the scene mode stays MAIN, so OnClosedRewardDialog does nothing.
	/// </summary>
	public void OnClickClose()
	{
		if (m_rewardDialog.isBtnClick)
		{// 2度押し対策
			return;
		}

		m_rewardDialog.ctrl.Close();
		m_rewardDialog.isBtnClick = true;// 状態フラグ変更
	}

	/// <summary>報酬ダイアログが閉じられた時に通過する関数</summary>
	public void OnClosedRewardDialog()
	{
		// The scene mode is REQUEST_REWARD_GET only after OnClickGetReward, so a plain close skips
		// the claim.
		if (RewardQuestController.SCENE_MODE.REQUEST_REWARD_GET == m_controller.SceneMode)
		{// 報酬受取リクエスト時のみ処理する
			this.ExecGetReward();
		}
	}

	/// <summary>ダイアログ閉じる検知時の呼び出し処理</summary>
	private void ExecGetReward()
	{
		// 処理落ち防止用
		m_questInfoBase.questInfoList[m_currentIdx].isGet = true;

		// ボタン部分の修正
		this.SetBtn(m_currentIdx);// isClear = bool値で決まるので遅延処理は特にしてない

		// パネルに済みスタンプおく
		m_questBaseList[m_currentIdx].SafeFind("InfoBase/ClearCoverBase").gameObject .SetActive(true);
		// The local entry is marked claimed before the row's buttons are redrawn; the stamp is
		// then shown and, when the scale tween of its parts1 child finishes, OnFinishedStamp runs.
		Transform stamp = m_questBaseList[m_currentIdx].SafeFind("InfoBase/ClearCoverBase/stamp");
		stamp.gameObject.SetActive(true);
		// 舞台済みスタンプを捺印するための、演出を開始する
		EventDelegate.Set(stamp.SafeFind("parts1").GetSafeComponent<TweenScale>().onFinished, OnFinishedStamp);
	}

	/// <summary>済みスタンプをトゥイーンした際に呼び出される処理</summary>
	public void OnFinishedStamp()
	{
		// The sound plays once for every stamp.
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_36", AdxSoundManager.CueSheetType.COMMON_SE, false);

		// クエストクリアならば、ここから先はクエストクリアタイミング
		for (int cnt = 0; cnt < REWARD_QUEST_MAX && cnt < m_questInfoBase.questInfoList.Count; ++cnt)
		{
			// Bounded by both the row count and 8; if 7 of 8 rows were already claimed and this
			// claim sets the last, no row fails the check and the completion path runs.
			if (false == m_questInfoBase.questInfoList[cnt].isGet)
			{// まだ未受取がある場合はメイン状態へ移る
				// With rows still unclaimed, input is released and the screen returns to MAIN.
				m_guardMask.SetActive(false);
				m_controller.SceneMode = RewardQuestController.SCENE_MODE.MAIN;
				return;// 未受取りデータが1つでも終了する
			}
		}

		// ダイアログ情報を変更する
		m_completeRewardDialog.message.text = m_questInfoBase.questTitle + " " + m_questInfoBase.questSubTitle + " クリアの報酬です。";
		// アイテム情報
		new TextureAssetCallBack(ref m_completeRewardDialog.rewardTex, m_questInfoBase.clearAssetData.fileIconS, null);

		// For a non-card completion reward only the count is shown, e.g. "x 1"; cards show their
		// rarity.
		string assetName = "アイテム名";// assetNameで飛ばさないのは、SelectdCard側のデータが 名前とは別の何かを飛ばしてるため
		if (AssetData.TYPE.CARD != (AssetData.TYPE)m_questInfoBase.clearAssetData.assetType)
		{
			assetName = "x " + m_questInfoBase.clearAssetData.assetNum.ToString();

		}
		else
		{
			assetName = "キャスト（" + Singleton<DORVELIOCmnLib>.GetInstance().GetCardRarityString(m_questInfoBase.clearAssetData) + "）";
		}
		m_completeRewardDialog.rewardName.text = assetName;

		// クエスト完了ダイアログを開く
		m_completeRewardDialog.ctrl.Open(OnClosedCompleteRewardDialog);

		// The sound plays a second time as the completion dialog opens; player state is then
		// requested again so that other screens see the new rewards.
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_36", AdxSoundManager.CueSheetType.COMMON_SE, false);

		// ステータス変更に連動するため、各情報を更新する
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
	}

	/// <summary>完了ダイアログが閉じられた時に呼出をする関数</summary>
	public void OnClosedCompleteRewardDialog()
	{
		// ダイアログ情報を変更する
		m_nextRewardQuestDialog.title.text = m_questInfoBase.questSubTitle + "クリアおめでとう！";
		// Literal backslash-n pairs in the next-quest text become line breaks.
		m_nextRewardQuestDialog.message.text = m_questInfoBase.nextRewardQuestInfo.Replace("\\n", "\n");

		// 次回クエストダイアログを開く
		m_nextRewardQuestDialog.ctrl.Open(null);
		// The guard mask stays on through the completion dialog and drops only here.
		m_guardMask.SetActive(false);
	}

	/// <summary>次の報酬クエスト解放ダイアログのOK呼出を行った時の関数</summary>
	public void OnClickNextRewardQuestPositive()
	{
		// The flag comes from the server data; loading the reward quest level again shows the next
		// set, otherwise the menu is loaded.
		if (m_questInfoBase.isNextQuest)
		{// 続きがあるなら、次回クエストへ返す
			m_controller.FadeToLoadLebel(MenuCommonDisp.LEVEL_ID.REWARD_QUEST);
		}
		else
		{// ない場合はメニューへ戻る
			m_controller.FadeToLoadLebel(MenuCommonDisp.LEVEL_ID.MENU);
		}
	}

}
