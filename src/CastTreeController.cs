/*
 * Drives a collection-tree menu scene through the base class's boot and scene-entry hooks. At boot
 * it requests player basic and state data plus thirteen master tables; on scene entry it starts
 * the BGM, registers itself and caches the shared menu display. It then requests character, item,
 * story, card and unlock data. Once that data has arrived it loads the background texture, and
 * only that load's callback sets up the menu header and calls StartSceneMain. m_menuCommonDisp is
 * assigned in OnInitScene and used by the callback, StartTitleDisp and OnClickReturn, so those
 * need OnInitScene to have run first.
 */
using UnityEngine;

public class CastTreeController : SceneCtrlBase
{
	// MenuCommonDisp
	private MenuCommonDisp m_menuCommonDisp;

	//-----------------------------
	// 起動時処理開始
	protected override void OnInitBoot(){}

	/// <summary>
	/// Asks for the player's basic and state data, then the thirteen master tables this screen
	/// reads, all before the scene itself is entered.
	/// </summary>
	protected override void OnRequestBoot()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);

		// マスターをダウンロードしていないかチェック
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_MST, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false, null);
	}
	protected override void OnFinishedRequestBoot(){}
	// 起動時処理終了
	//-----------------------------

	//-----------------------------
	// 画面進入時処理開始
	protected override void OnInitScene()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong("bgm_dressroom01");
		SetController(this);

		// Adds a UIButtonCustom through the dialog builder, then passes false to PartsAllActive so
		// its parts start inactive.
		this.DialogBuilder().AppendComponent<UIButtonCustom> ();
		this.DialogBuilder ().PartsAllActive (false);

		// Cached here because the background callback, StartTitleDisp and OnClickReturn all reach
		// the menu display through this field.
		m_menuCommonDisp = sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();

		// Passes white as the guard fade-out colour.
		SetGuardFadeOut (Color.white);
	}
	protected override void OnRequestScene()
	{
		// Character, item, story and card pictorial requests; the unlock list and story read list
		// follow below.
		MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(false, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestItemList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(false, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true, true, true);
		// アンロック状態のリクエスト
		MonoSingleton<RequestManager>.GetInstance().RequestCollectionTreeUnlockList(true, true, true);
		// ストーリーの既読リストのリクエスト
		MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(true, true, true);
	}
	// ここから読み込んだデータの反映
	protected override void OnFinishedRequestScene()
	{
		// 背景セット
		UITexture bg = sceneMain.SafeFind("BgPanel/BgTex").GetSafeComponent<UITexture>();
		// The helper object is not kept. The scene goes on only through OnFinishedAssetLoadBg, so
		// StartSceneMain waits until this texture has finished loading.
		new TextureAssetCallBack (ref bg, "collectiontree_bg_1", OnFinishedAssetLoadBg);
	}
	/// <summary>
	/// tex_ is not read. The menu header and title are set before StartSceneMain, so they are ready
	/// when the scene main begins.
	/// </summary>
	private void OnFinishedAssetLoadBg(UITexture tex_)
	{
		m_menuCommonDisp.Init (true, false, false, true);
		m_menuCommonDisp.InitTitle (true, "DCTコレクション", true);
		StartSceneMain ();
	}
	// 画面進入時処理終了
	//-----------------------------

	//-----------------------------
	// 画面更新
	protected override bool OnUpdateScene()
	{
		// Steps the DorviTra singleton once per scene update and returns false every time.
		Singleton<DorviTra>.GetInstance ().Update ();
		return false;
	}

	public void StartTitleDisp(bool isDisp_)
	{
		// Shows or hides only the "LeftAnchor" child of the menu display; the rest of the display
		// keeps its state.
		m_menuCommonDisp.transform.SafeFind ("LeftAnchor").gameObject.SetActive (isDisp_);
	}

	//-----------------------------
	// イベント受け取り
	public void OnClickReturn()
	{
		// The back button hands the return to the menu display's fade-to-previous-level call.
		m_menuCommonDisp.FadeToLoadPrevLevel ();
	}
}
