/*
 * Runs the shop top scene. Boot and scene requests load player state, the item shop list and
 * master records. A two-step task then opens a purchase service session and asks the store for its
 * product list. It waits for the callback before setting the sale badges, starting the scene and
 * fading in. The card slot expansion and AP heal buttons share one chain: check limits and jewel
 * balance, confirm, snapshot the current values once the dialog has closed, send the order, then
 * show a before and after result. The payment and age-limit callbacks do nothing.
 */
using System;
using UnityEngine;

public class ShopAllTopController : SceneCtrlBase, PaymentVerifyInterface, PurchaseInterface
{
	// =========================================
	// member

	private MenuCommonDisp m_menuCommonDisp;

	/// <summary>
	/// Handle returned by PurchaseService.init. MainCheckSaleJewel passes it to
	/// PurchaseService.dest once the sale check has finished.
	/// </summary>
	private int m_purchaseServiceId;
	private bool m_isJewelSale;
	/// <summary>
	/// Set by OnProductsListRequest on both success and failure. MainCheckSaleJewel polls it to
	/// learn that the asynchronous product list has answered.
	/// </summary>
	private bool m_isFinishJewelSaleCheck;
	
	/// <summary>
	/// Snapshots taken just before an order request, so the result dialog can show the old value
	/// next to the refreshed one.
	/// </summary>
	private int m_prevJewel;
	private int m_prevAp;
	/// <summary>
	/// Jewel cost of the AP heal. It defaults to 5 and is recomputed on every heal click.
	/// </summary>
	private int m_healUseJewel;
	
	/// <summary>
	/// Expansion settings for the current click: slots added, jewel cost and the ceiling on slots
	/// bought so far. Their defaults are 5, 5 and 100.
	/// </summary>
	private int m_appendCardBoxNum;
	private int m_prevCardBox;
	private int m_appendUseJewel;
	private int m_appendNumLimit;

	// =========================================
	// for shell

	protected override void OnInitBoot() 
	{
		return;
	}

	protected override void OnRequestBoot() 
	{
		// Loads player basics and the USER_DATA_SYSTEM master record at boot. The card and heal
		// dialogs later look up a UserDataSystem entry through MasterStatus.
		RequestManager requestManager = MonoSingleton<RequestManager>.GetInstance();
		requestManager.RequestPlayerBasic(false, true, true);
		MasterManager masterManager = MonoSingleton<MasterManager>.GetInstance();
		masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);
		return;
	}

	protected override void OnFinishedRequestBoot() 
	{
		return;
	}

	protected override void OnInitScene() 
	{
		DORVELIOCmnLib.GetInstance().PlayBGMStrong("bgm_home01");
		SetController(this);
		DialogBuilder().AppendComponent<UIButtonCustom>();
		// Every dialog part starts hidden. Each dialog below activates only the parts it uses.
		DialogBuilder().PartsAllActive(false);
		SetGuardFadeOut(Color.white);

		// The header object is found by a fixed hierarchy path. The click handlers use it for
		// navigation, the jewel shop dialog and the jewel count display.
		GameObject mcdp = sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").gameObject;
		m_menuCommonDisp = mcdp.GetSafeComponent<MenuCommonDisp>();

		return;
	}

	protected override void OnRequestScene() 
	{
		RequestManager requestManager = MonoSingleton<RequestManager>.GetInstance();
		// Player state and the item shop list are fetched for the scene. MainCheckSaleJewel scans
		// itemShopItemList, and the dialogs read playerState.
		requestManager.RequestPlayerState(true, true, true, true);
		requestManager.RequestGetItemShopList(true, true, true);
		MasterManager masterManager = MonoSingleton<MasterManager>.GetInstance();
		masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_LV, false, null);
		return;
	}

	protected override void OnFinishedRequestScene() 
	{
		// Registers the sale check as a task. InitCheckSaleJewel starts the product list request.
		// MainCheckSaleJewel returns false while the answer is pending, then finishes the scene
		// setup.
		AddTask(
			new UpdateSystemCtrl.TaskDelegate(this.MainCheckSaleJewel),
			new UpdateSystemCtrl.TaskDelegate(this.InitCheckSaleJewel),
			null
		);
		return;
	}

	private bool InitCheckSaleJewel(object value_)
	{
		// This object is passed for both listener arguments, since it implements both interfaces.
		// The returned id is kept so the session can be released later.
		m_purchaseServiceId = PurchaseService.init(this, this);

		// Both flags are reset before the request is sent, so the task waits for this request's
		// answer and not an earlier one.
		m_isJewelSale = false;
		m_isFinishJewelSaleCheck = false;
		PurchaseService.getProductsList();
		
		return true;
	}

	// Get the product list to check whether a jewel sale is running
	public void OnProductsListRequest(
		Purchase.PURCHASE_LIST_REQUEST status_, PurchaseItemTypeData[] data_, int neterr_code_)
	{
		// Callback carrying the store's product list. The log line appends the network error code
		// only when it is positive.
		Debug.Log("OnProductsListRequest: " + status_ + (neterr_code_ <= 0 ? "" : "  netstate: " + neterr_code_));

		// Any status other than COMPLETED still marks the check as finished, with m_isJewelSale
		// left false. The scene then proceeds without the jewel sale badge.
		if (status_ != Purchase.PURCHASE_LIST_REQUEST.COMPLETED)
		{
			m_isFinishJewelSaleCheck = true;
			return;
		}
		// The product name is divided by underscore, such as etc.jewel_01_2, etc.jewel_02_2
		// If there is no underscore split, it is a regular product, so exclude it
		foreach (PurchaseItemTypeData data in data_)
		{
			// "_"[0] is the underscore character. A name like a_b splits into two parts, while a
			// name without an underscore gives one part and is skipped. An empty array leaves the
			// sale flag false.
			string[] split = data.name.Split("_"[0]);
			if (split.Length == 1)
			{
				continue;
			}
			// Underscore divided name exists = jewel sale
			m_isJewelSale = true;
			// One matching name is enough, so the remaining products are not examined.
			break;
		}

		m_isFinishJewelSaleCheck = true;
	}

	private bool MainCheckSaleJewel(object value_)
	{
		if (!m_isFinishJewelSaleCheck)
		{
			// Returning false keeps the task waiting until OnProductsListRequest sets the finish
			// flag.
			return false;
		}

		// The purchase session is released only after the callback has fired: first the listener
		// id, then the service itself.
		PurchaseService.dest(m_purchaseServiceId);
		PurchaseService.destroy();

		// ShopItemInfoを調べて、大盤振る舞い、タイムセールの状態表示
		bool isSale = false;
		// Any shop item whose sale_type is not NONE lights the item shop badge. An empty list
		// leaves the badge off.
		for (int i = 0; i < Singleton<UserStatus>.GetInstance().itemShopItemList.Count; i++)
		{
			ItemShopData shopData = Singleton<UserStatus>.GetInstance().itemShopItemList[i];
			if (shopData.sale_type != (int)ItemShopData.SALE_TYPE.NONE)
			{
				isSale = true;
				break;
			}
		}

		// The jewel badge follows the store check, and the item badge follows the shop list scan.
		SceneMain.SafeFind("MainPanel/JewelShopBtn/ButtonImage/SaleSpr").gameObject.SetActive(m_isJewelSale);
		SceneMain.SafeFind("MainPanel/ItemShopBtn/ButtonImage/SaleSpr").gameObject.SetActive(isSale);

		m_menuCommonDisp.Init(true, true, true, true);
		m_menuCommonDisp.InitTitle(true, "ショップ", true);

		// Scene start and fade-in happen only here, after the sale check, so both badges are
		// already set when the screen fades in.
		StartSceneMain();
		BeginGuardFadeIn(0.5f, Color.white);
		if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.SHOP_TOP))
		{
			// The mini tutorial object is shown only when IsDispTutorial reports it for the shop
			// top.
			SceneMain.SafeFind("MiniTutorial").gameObject.SetActive(true);
		}
		return true;
	}

	protected override bool OnUpdateScene() 
	{
		DorviTra.GetInstance().Update();
		return false;
	}

	// =========================================
	// for ui

	public void OnClickReturn()
	{
		m_menuCommonDisp.FadeToLoadPrevLevel();
		return;
	}

	public void OnClickOpenJewelShop() 
	{
		m_menuCommonDisp.OpenJewelShopDialog();		
		return;
	}

	public void OnClickItemShop() 
	{
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.ITEM_SHOP);
		return;
	}

	public void OnClickGoodsShop() 
	{
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GOODS_SHOP);
		return;
	}

	public void OnClickAppendCardBox() 
	{
		// Looks up the system master entry valid at the time returned by now(), then the level
		// entry at its level_limit. The level entry is looked up only when a system entry exists,
		// and either may come back null.
		int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
		int userSystemMstId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
		MasterData.UserDataSystem userDataSystem = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(now, userSystemMstId);
		MasterData.UserDataLv userDataLv = userDataSystem != null ? Singleton<MasterStatus>.GetInstance().GetUserDataLv(userDataSystem.level_limit) : null;
		
		// These fallback values stay in effect unless both master entries were found.
		m_appendUseJewel = 5; // 現在発表されている拡張に必要な夢石
		m_appendCardBoxNum = 5; // 現在発表されている拡張する数
		m_appendNumLimit = 100; // 拡張可能上限

		if (userDataSystem != null && userDataLv != null)
		{
			m_appendUseJewel = userDataSystem.add_card_having_price; // 現在発表されている拡張に必要な夢石
			m_appendCardBoxNum = userDataSystem.add_card_having_num; // 現在発表されている拡張する数
			// The purchasable ceiling is the system card_limit minus the card_max at the level
			// cap. For example, 400 − 300 allows 100 extra slots in total.
			m_appendNumLimit = userDataSystem.card_limit - userDataLv.card_max; // 拡張可能上限
		}

		// ------------------------------

		if ((Singleton<UserStatus>.GetInstance().playerState.CardMax + m_appendCardBoxNum) > Singleton<UserStatus>.GetInstance().playerBasic.cardSlotLimit) 
		{
			// Reached when adding this purchase would push CardMax past cardSlotLimit. Against a
			// limit of 300, a CardMax of 295 plus 5 is allowed, but 296 plus 5 is not.
			DialogBuilder().PartsAllActive(false);
			string strMessage = 
				Utility.ColorDefaultTextStr +
				"キャスト所持枠が制限数を超えてしまう為\n拡張できません" +
				"\n\n現在キャスト所持枠数：" + Singleton<UserStatus>.GetInstance().playerState.CardMax + "枚" + 
				"\nキャスト所持枠最大数：" + Singleton<UserStatus>.GetInstance().playerBasic.cardSlotLimit + "枚";
			
			// Every dialog here follows one recipe: hide all parts, activate and position only the
			// parts used, then open.
			DialogBuilder()
				.PartsActive<UISprite>("DialogBaseSpr", true)
				.ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 320))
				.PartsActive<UILabel>("TitleBaseLabel", true)
				.ChangeLabel("TitleBaseLabel", "これ以上キャスト所持枠を拡張できません")
				.PartsActive<UILabel>("MessageBaseLabel", true)
				.ChangeLabel("MessageBaseLabel", strMessage)
				.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0, 100, 0))// override
				.PartsActive<UIButtonCustom>("DecideBtnBase", true)
				.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0, -100, 0))// override
				.PartsActive<UIButtonCustom>("CloseBtnBase", true)
				.Open();
			
			// Handlers are attached after Open with EventDelegate.Set. Set replaces whatever
			// callback an earlier dialog left on the same button.
			EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, this.OnClickDlgBtnToClose);
			EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, this.OnClickDlgBtnToClose);

			return;
		}
		
		if ((Singleton<UserStatus>.GetInstance().playerState.cardAdd + m_appendCardBoxNum) > m_appendNumLimit) 
		{
			// Reached when the slots bought so far plus this purchase exceed m_appendNumLimit.
			// With a limit of 100, 95 plus 5 passes but 96 plus 5 fails.
			DialogBuilder().PartsAllActive(false);
			string strMessage = 
				Utility.ColorDefaultTextStr +
				"キャスト所持枠拡張数が制限数を超えてしまう為\n拡張できません" +
				"\n\n現在キャスト所持枠拡張数：" + Singleton<UserStatus>.GetInstance().playerState.cardAdd + "枚" + 
				"\nキャスト所持枠拡張最大数：" + m_appendNumLimit + "枚";
			
			DialogBuilder()
				.PartsActive<UISprite>("DialogBaseSpr", true)
				.ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 320))
				.PartsActive<UILabel>("TitleBaseLabel", true)
				.ChangeLabel("TitleBaseLabel", "これ以上キャスト所持枠を拡張できません")
				.PartsActive<UILabel>("MessageBaseLabel", true)
				.ChangeLabel("MessageBaseLabel", strMessage)
				.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0, 100, 0))// override
				.PartsActive<UIButtonCustom>("DecideBtnBase", true)
				.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0, -100, 0))// override
				.PartsActive<UIButtonCustom>("CloseBtnBase", true)
				.Open();
			
			EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, this.OnClickDlgBtnToClose);
			EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, this.OnClickDlgBtnToClose);

			return;
		}
		
		// A balance equal to the cost passes; only a shortfall opens this dialog.
		if (m_appendUseJewel > Singleton<UserStatus>.GetInstance().playerState.jewel)
		{
			DialogBuilder().PartsAllActive(false);
			string strMessage = Utility.ColorDefaultTextStr + "キャスト所持枠の拡張には夢石が" + m_appendUseJewel + "個必要です";
			
			DialogBuilder()
				.PartsActive<UISprite>("DialogBaseSpr", true)
				.ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 320))
				.PartsActive<UILabel>("TitleBaseLabel", true)
				.ChangeLabel("TitleBaseLabel", "夢石が足りません")
				.PartsActive<UILabel>("MessageBaseLabel", true)
				.ChangeLabel("MessageBaseLabel", strMessage)
				.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0, 50, 0))// override
				.PartsActive<UIButtonCustom>("DecideBtnBase", true)
				.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0, -100, 0))// override
				.PartsActive<UIButtonCustom>("CloseBtnBase", true)
				.Open();
			
			EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, this.OnClickDlgBtnToClose);
			EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, this.OnClickDlgBtnToClose);

			return;
		}
		
		// ------------------------------

		DialogBuilder().PartsAllActive(false);
		// The preview values are computed locally from the current state and this click's
		// settings. The server's actual result is shown later in
		// OnFinishedRequestAddCardHavingShopItem.
		string mesNormal = 
			Utility.ColorDefaultTextStr +
			"夢石" + m_appendUseJewel + "個を使用してキャスト所持枠を拡張しますか?\n\n" + 
			"キャスト所持枠：" + Singleton<UserStatus>.GetInstance().playerState.CardMax + "枚→" + Utility.ColorParameterUpStr + (Singleton<UserStatus>.GetInstance().playerState.CardMax + m_appendCardBoxNum) + "枚\n" + 
			Utility.ColorDefaultTextStr +
			"夢石：" + Singleton<UserStatus>.GetInstance().playerState.jewel + "個→" + Utility.ColorParameterDownStr + (Singleton<UserStatus>.GetInstance().playerState.jewel - m_appendUseJewel) + "個";
		
		// The confirm dialog places Cancel at x −200 and Decide at x +200.
		DialogBuilder()
			.PartsActive<UISprite>("DialogBaseSpr", true)
			.ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 320))
			.PartsActive<UILabel>("TitleBaseLabel", true)
			.ChangeLabel("TitleBaseLabel", "キャスト所持枠を拡張")
			.PartsActive<UILabel>("MessageBaseLabel", true)
			.ChangeLabel("MessageBaseLabel", mesNormal)
			.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0, 100, 0))// override
			.PartsActive<UIButtonCustom>("DecideBtnBase", true)
			.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(200, -100, 0))// override
			.PartsActive<UIButtonCustom>("CancelBtnBase", true)
			.ChangePos<UIButtonCustom>("CancelBtnBase", new Vector3(-200, -100, 0))// override
			.PartsActive<UIButtonCustom>("CloseBtnBase", true)
			.Open();
		
		// Only Decide leads to the purchase; Cancel and Close just close the dialog.
		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, this.OnClickDlgBtnDecideAppendCardBox);
		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtnBase").onClick, this.OnClickDlgBtnToClose);
		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, this.OnClickDlgBtnToClose);

		return;
	}

	// -----------------------------------------

	private void OnClickDlgBtnDecideAppendCardBox() 
	{
		// The close callback is set before Close, so the order starts only after the confirm
		// dialog has closed.
		DialogBuilder().SetCloseCallback(this.OnCloseDlgDecideAppendCardBox);
		DialogBuilder().Close();
		return;
	}

	private void OnCloseDlgDecideAppendCardBox() 
	{
		// Values are captured before sending, so the result dialog can compare them with the
		// playerState values read after the request finishes.
		m_prevCardBox = Singleton<UserStatus>.GetInstance().playerState.CardMax;
		m_prevJewel = Singleton<UserStatus>.GetInstance().playerState.jewel;

		// The first delegate sends the order, and the second runs once the request has finished.
		Request(
			this.RequestAddCardHavingShopItem,
			this.OnFinishedRequestAddCardHavingShopItem
		);
		
		return;
	}

	// -----------------------------------------

	private void RequestAddCardHavingShopItem() 
	{
		RequestManager requestManager = MonoSingleton<RequestManager>.GetInstance();
		requestManager.RequestOrderAddCardHavingShopItem(false, true, true);
		return;
	}

	private void OnFinishedRequestAddCardHavingShopItem() 
	{
		// The header jewel count is refreshed first. The result dialog then shows the snapshots
		// against the current playerState values.
		m_menuCommonDisp.RenewDispStoneNum();

		// -----------------------------------------

		DialogBuilder().PartsAllActive(false);
		
		string strMessage = 
			Utility.ColorDefaultTextStr +
			"キャスト所持枠を拡張しました。\n\n" + 
			Utility.ColorDefaultTextStr + 
			"キャスト所持枠数：" + m_prevCardBox + "→" + Utility.ColorParameterUpStr + Singleton<UserStatus>.GetInstance().playerState.CardMax + "\n" + 
			Utility.ColorDefaultTextStr +
			"夢石：" + m_prevJewel + "個→" + Utility.ColorParameterDownStr + Singleton<UserStatus>.GetInstance().playerState.jewel + "個";
		
		DialogBuilder()
			.PartsActive<UISprite>("DialogBaseSpr", true)
			.ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 320))
			.PartsActive<UILabel>("TitleBaseLabel", true)
			.ChangeLabel("TitleBaseLabel", "キャスト所持枠を拡張")
			.PartsActive<UILabel>("MessageBaseLabel", true)
			.ChangeLabel("MessageBaseLabel", strMessage)
			.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0, 100, 0))// override
			.PartsActive<UIButtonCustom>("DecideBtnBase", true)
			.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0, -100, 0))// override
			.PartsActive<UIButtonCustom>("CloseBtnBase", true)
			.Open();
		
		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, this.OnClickDlgBtnToClose);
		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, this.OnClickDlgBtnToClose);

		return;
	}

	// -----------------------------------------

	public void OnClickHealAp() 
	{
		// A localSp at or above SpMax blocks the heal. The confirm text says a heal adds the
		// maximum and may exceed it.
		if (Singleton<UserStatus>.GetInstance().playerState.localSp >= Singleton<UserStatus>.GetInstance().playerState.SpMax)
		{
			DialogBuilder().PartsAllActive(false);
			string strMessage = Utility.ColorDefaultTextStr + "ＡＰが最大の為、回復できません";
			
			DialogBuilder()
				.PartsActive<UISprite>("DialogBaseSpr", true)
				.ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 320))
				.PartsActive<UILabel>("TitleBaseLabel", true)
				.ChangeLabel("TitleBaseLabel", "ＡＰが最大です")
				.PartsActive<UILabel>("MessageBaseLabel", true)
				.ChangeLabel("MessageBaseLabel", strMessage)
				.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0, 50, 0))// override
				.PartsActive<UIButtonCustom>("DecideBtnBase", true)
				.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0, -100, 0))// override
				.PartsActive<UIButtonCustom>("CloseBtnBase", true)
				.Open();
			
			EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, this.OnClickDlgBtnToClose);
			EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, this.OnClickDlgBtnToClose);

			return;
		}

		// The cost defaults to 5 and is replaced by stamina_heal_jewel_num when a system master
		// entry exists for the current time. Unlike the card path, no level entry is needed.
		m_healUseJewel = 5; // 現在発表されている全回復に必要な夢石
		
		int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
		int userSystemMstId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
		MasterData.UserDataSystem userDataSystem = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(now, userSystemMstId);
		if (userDataSystem != null)
		{
			m_healUseJewel = userDataSystem.stamina_heal_jewel_num; // 現在発表されている全回復に必要な夢石
		}

		// As with card expansion, a balance exactly equal to the cost is accepted.
		if (m_healUseJewel > Singleton<UserStatus>.GetInstance().playerState.jewel)
		{
			DialogBuilder().PartsAllActive(false);
			string strMessage = Utility.ColorDefaultTextStr + "APの回復には夢石が" + m_healUseJewel + "個必要です";
			
			DialogBuilder()
				.PartsActive<UISprite>("DialogBaseSpr", true)
				.ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 320))
				.PartsActive<UILabel>("TitleBaseLabel", true)
				.ChangeLabel("TitleBaseLabel", "夢石が足りません")
				.PartsActive<UILabel>("MessageBaseLabel", true)
				.ChangeLabel("MessageBaseLabel", strMessage)
				.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0, 50, 0))// override
				.PartsActive<UIButtonCustom>("DecideBtnBase", true)
				.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0, -100, 0))// override
				.PartsActive<UIButtonCustom>("CloseBtnBase", true)
				.Open();
			
			EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, this.OnClickDlgBtnToClose);
			EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, this.OnClickDlgBtnToClose);

			return;
		}
		
		// -----------------------------------------

		DialogBuilder().PartsAllActive(false);
		// Unlike the card dialog, this confirm text shows no computed before and after values.
		string mesNormal = 
			Utility.ColorDefaultTextStr +
			"夢石" + m_healUseJewel + "個を使用してAPを全回復しますか?\n\n" +
			"(APの最大値分が現在APに加算されます。\n最大値を超えた場合、限界突破します)";
		
		DialogBuilder()
			.PartsActive<UISprite>("DialogBaseSpr", true)
			.ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 320))
			.PartsActive<UILabel>("TitleBaseLabel", true)
			.ChangeLabel("TitleBaseLabel", "APを全回復")
			.PartsActive<UILabel>("MessageBaseLabel", true)
			.ChangeLabel("MessageBaseLabel", mesNormal)
			.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0, 100, 0))// override
			.PartsActive<UIButtonCustom>("DecideBtnBase", true)
			.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(200, -100, 0))// override
			.PartsActive<UIButtonCustom>("CancelBtnBase", true)
			.ChangePos<UIButtonCustom>("CancelBtnBase", new Vector3(-200, -100, 0))// override
			.PartsActive<UIButtonCustom>("CloseBtnBase", true)
			.Open();
		
		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, this.OnClickDlgBtnDecideHealAp);
		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtnBase").onClick, this.OnClickDlgBtnToClose);
		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, this.OnClickDlgBtnToClose);

		return;
	}
	
	// -----------------------------------------

	private void OnClickDlgBtnToClose() 
	{
		// Shared handler for informational buttons and Cancel. It only closes the current dialog.
		DialogBuilder().Close();
		return;
	}

	private void OnClickDlgBtnDecideHealAp() 
	{
		// The close callback is set before Close, so the heal order is sent only once the confirm
		// dialog is gone.
		DialogBuilder().SetCloseCallback(this.OnCloseDlgDecideHealAp);
		DialogBuilder().Close();
		return;
	}

	private void OnCloseDlgDecideHealAp() 
	{
		// AP and jewel snapshots that the heal result dialog compares with refreshed values.
		m_prevAp = Singleton<UserStatus>.GetInstance().playerState.localSp;
		m_prevJewel = Singleton<UserStatus>.GetInstance().playerState.jewel;

		Request(
			this.RequestHealStamina,
			this.OnFinishedRequestHealStamina
		);
		
		return;
	}
	
	// -----------------------------------------

	private void RequestHealStamina() 
	{
		RequestManager requestManager = MonoSingleton<RequestManager>.GetInstance();
		// The heal order is followed by a player basics request. The card expansion order does not
		// make this request.
		requestManager.RequestOrderHealStamina(false, true, true);
		requestManager.RequestPlayerBasic(true, true, true);
		return;
	}

	private void OnFinishedRequestHealStamina() 
	{
		// The header jewel count is refreshed before the AP and jewel result dialog is built.
		m_menuCommonDisp.RenewDispStoneNum();

		DialogBuilder().PartsAllActive(false);
		
		string strMessage = 
			Utility.ColorDefaultTextStr +
			"APを全回復しました。\n\n" +
			Utility.ColorDefaultTextStr +
			"ＡＰ：" + m_prevAp + "→" + Utility.ColorParameterUpStr + Singleton<UserStatus>.GetInstance().playerState.localSp + "\n" + 
			Utility.ColorDefaultTextStr +
			"夢石：" + m_prevJewel + "個→" + Utility.ColorParameterDownStr + Singleton<UserStatus>.GetInstance().playerState.jewel + "個";
		
		DialogBuilder()
			.PartsActive<UISprite>("DialogBaseSpr", true)
			.ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 320))
			.PartsActive<UILabel>("TitleBaseLabel", true)
			.ChangeLabel("TitleBaseLabel", "APを全回復")
			.PartsActive<UILabel>("MessageBaseLabel", true)
			.ChangeLabel("MessageBaseLabel", strMessage)
			.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0, 100, 0))// override
			.PartsActive<UIButtonCustom>("DecideBtnBase", true)
			.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0, -100, 0))// override
			.PartsActive<UIButtonCustom>("CloseBtnBase", true)
			.Open();
		
		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, this.OnClickDlgBtnToClose);
		EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, this.OnClickDlgBtnToClose);

		return;
	}

	// =========================================
	// for Payment

	public void OnPaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
	{
		// These interface callbacks have empty bodies. This scene only requests the product list,
		// so transaction, verification, age-limit and SCTL events are ignored.
		return;
	}

	public void OnPaymentVerify(PaymentVerify.STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon)
	{
		return;
	}

	public void OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE status, int neterr_code)
	{
		return;
	}

	public void OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code)
	{
		return;
	}

	public void OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code)
	{
		return;
	}

	public void OnGetSCTL(Purchase.SCTL_REQUEST status, string url, int neterr_code)
	{
		return;
	}
}
