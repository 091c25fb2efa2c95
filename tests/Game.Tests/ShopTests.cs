/*
 * Drives the shop screens as a player would: each test opens the shop through Jobs.FromMenu, taps
 * objects by their scene paths, waits with GameFixture.RunUntil for the next dialog and for
 * Jobs.Idle so that server requests have finished, checks labels against UserStatus, and ends with
 * Jobs.Leave. Paths are built by joining the constants, so Jewels is Main, then the menu's
 * ShopDialog, then JewelDialogBase. The jewel test goes through the age check before the billing,
 * and the other tests check balances after spending jewels or tickets.
 */
using UnityEngine;
using Xunit;

[Collection("game")]
public class ShopTests
{
	const string Main = "ShopAllTopController/sceneMain/";
	const string Shop = Main + "MenuCommonDispPanel/MenuCommonDisp/ShopDialog/";
	const string Jewels = Shop + "JewelDialogBase/";

	[Fact]
	public void JewelPurchaseAsksAndStoresTheAgeAndStaysUnpaid()
	{
		Jobs.FromMenu("ShopBtn");
		UserStatus user = Singleton<UserStatus>.GetInstance();
		GameFixture.Tap(Main + "MainPanel/JewelShopBtn");
		int jewel = user.playerState.jewel;
		// Waiting for both the first buy button and a balance label equal to the player's jewels
		// means the list has loaded with the current count, not a stale one.
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Jewels + "ItemList/ScrollViewPanel/0/BuyBtn") && GameFixture.Label(Jewels + "HaveJewelBase/NumLabel") == jewel.ToString()));
		Assert.Empty(Object.FindObjectsOfType<MenuDialogCtrl>());	// the menu dialog stays closed
		// Its legal notice button opens the notice's page in the web view; the page's close button closes it.
		GameFixture.Tap(Jewels + "AgreementBtn");
		// Every web view is searched, because another web view may still exist alongside the one
		// this button opens.
		Assert.True(GameFixture.RunUntil(() => System.Array.Exists(Object.FindObjectsOfType<WebViewObject>(), v => v.url == "http://portal.example/sp/transaction/")));
		GameFixture.Tap(Main + "MenuCommonDispPanel/MenuCommonDisp/WebViewWindow/WebViewFrame/CloseBtn");
		Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown(Main + "MenuCommonDispPanel/MenuCommonDisp/WebViewWindow")));

		// Buy the first product: no age yet, so the age dialog comes; its wheels (from 1980/1) dragged up five years and three months,
		// decided, then confirmed: the server keeps it.
		GameFixture.Tap(Jewels + "ItemList/ScrollViewPanel/0/BuyBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Shop + "AgeCheckDialog2Base/DecideBtn")));
		// Swipe returns text starting with "swiped" only when the drag hit the named wheel. The
		// year drag (215 pixels) and the month drag (129 pixels) move 1980/1 by five years and
		// three months, which gives 1985 and 4 for the check below.
		Assert.StartsWith("swiped", Program.Swipe(new Vector2(200, 400), new Vector2(200, 615), Shop + "AgeCheckDialog2Base/BirthDayBase/YearPanel/1980"));
		Assert.StartsWith("swiped", Program.Swipe(new Vector2(400, 400), new Vector2(400, 529), Shop + "AgeCheckDialog2Base/BirthDayBase/MonthPanel/1"));
		// The wheels get time to come to rest before their values are decided.
		Program.Frames(60);
		GameFixture.Tap(Shop + "AgeCheckDialog2Base/DecideBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Shop + "AgeCheckInfoDialogBase/DecideBtn")));
		Assert.Equal("1985年　4月", GameFixture.Label(Shop + "AgeCheckInfoDialogBase/MsgBg/InfoBack/InfoLabel"));
		GameFixture.Tap(Shop + "AgeCheckInfoDialogBase/DecideBtn");
		// The stored year is a private static field on Purchase, so it is read through reflection
		// with a null target. "1985".Equals gives false rather than throwing while the field is
		// null or not yet set.
		var stored = typeof(Purchase).GetField("mAgeLimitInputYear", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		Assert.True(GameFixture.RunUntil(() => "1985".Equals(stored.GetValue(null)) && Jobs.Idle()));

		// With the age stored the list comes again; the billing answers unpaid: the failure dialog, no jewels; its OK closes the shop.
		JewelDialogCtrl list = Object.FindObjectOfType<JewelDialogCtrl>();
		// RESULT.NONE shows the list came back fresh, with no earlier buy result held, before the
		// second tap.
		Assert.True(GameFixture.RunUntil(() => list.gameObject.activeSelf && list.result == JewelDialogCtrl.RESULT.NONE));
		GameFixture.Tap(Jewels + "ItemList/ScrollViewPanel/0/BuyBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Shop + "ShopInfoPanel/ShopInfoDialogBase/DecideBtn") && Jobs.Idle()));
		Assert.Equal("夢石購入に失敗", GameFixture.Label(Shop + "ShopInfoPanel/ShopInfoDialogBase/TitleLabel"));
		// An unpaid answer must leave the jewel balance as it was before the purchase.
		Assert.Equal(jewel, user.playerState.jewel);
		GameFixture.Tap(Shop + "ShopInfoPanel/ShopInfoDialogBase/DecideBtn");
		// The dialog's own object path has no trailing slash, so one is trimmed to test whether
		// the whole shop dialog is gone.
		Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown(Shop.TrimEnd('/'))));
		Jobs.Leave();
	}

	[Fact]
	public void ItemShopBuysAnItemForJewels()
	{
		Jobs.FromMenu("ShopBtn");
		UserStatus user = Singleton<UserStatus>.GetInstance();
		GameFixture.Tap(Main + "MainPanel/ItemShopBtn");
		const string shop = "ItemShopController/m_itemBase/", row = shop + "ItemShopMainBase/ListBase/BaseFrame/ClipPanel/0_ItemFrameBase(Clone)/";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(row + "BuyBtn") && Jobs.Idle()));
		Assert.False(GameFixture.Shown("UI Root (2D)/Camera/CardDetailDisp"));
		Assert.Equal("スタミナドリンク", GameFixture.Label(row + "ItemLabel"));
		// The price is parsed from the row's label, so int.Parse throws and fails the test if that
		// label is not a plain number.
		int jewel = user.playerState.jewel, price = int.Parse(GameFixture.Label(row + "ChangeIcon/ChangeBase/ChangeLabel"));

		// Its buy button, then the confirm dialog's decide button.
		GameFixture.Tap(row + "BuyBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(shop + "ChangeCheckDialog/DialogPanel/InfoDialogBase/DecideBtn")));
		// The confirm dialog shows the old and new balances with colour tags, for example 100
		// jewels and a price of 30 give "[575757]100→[009cff]70[-]".
		Assert.Equal("[575757]" + jewel + "→[009cff]" + (jewel - price) + "[-]", GameFixture.Label(shop + "ChangeCheckDialog/DialogPanel/InfoDialogBase/ResultLabel"));
		GameFixture.Tap(shop + "ChangeCheckDialog/DialogPanel/InfoDialogBase/DecideBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(shop + "ChangeDecideDialog/DialogPanel/InfoDialogBase/DecideBtn") && Jobs.Idle()));
		Assert.Equal(jewel - price, user.playerState.jewel);
		Assert.Equal((jewel - price).ToString(), GameFixture.Label(shop + "ItemShopMainBase/ListBase/BaseFrame/JewelNumBase/NumLabel"));
		Jobs.Leave();
	}

	// Cast slots bought with jewels: the item shop then shows the free jewels the server has left (free ones are spent first).
	[Fact]
	public void CastSlotsAreBoughtWithFreeJewelsFirst()
	{
		Jobs.FromMenu("ShopBtn");
		GameFixture.Tap(Main + "MainPanel/AppendCardBoxBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown("ShopAllTopController/dialogBuilder/DecideBtnBase")));
		GameFixture.Tap("ShopAllTopController/dialogBuilder/DecideBtnBase");
		// Concatenating with "" turns a null label into an empty string, so Contains can be called
		// before the message exists.
		Assert.True(GameFixture.RunUntil(() => ("" + GameFixture.Label("ShopAllTopController/dialogBuilder/MessageBaseLabel")).Contains("拡張しました") && Jobs.Idle()));
		GameFixture.Tap("ShopAllTopController/dialogBuilder/DecideBtnBase");
		GameFixture.Tap(Main + "MainPanel/ItemShopBtn");
		const string shop = "ItemShopController/m_itemBase/";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(shop + "ItemShopMainBase/ListBase/BaseFrame/ClipPanel/0_ItemFrameBase(Clone)/BuyBtn") && Jobs.Idle()));
		// The shown balance must match the free jewels that Jobs.Record returns after the slot
		// purchase.
		Assert.Equal(Jobs.Record("jewelFree", j => j).ToString(), GameFixture.Label(shop + "ItemShopMainBase/ListBase/BaseFrame/JewelNumBase/NumLabel"));
		Jobs.Leave();
	}

	[Fact]
	public void GoodsAreExchangedForTickets()
	{
		// The tickets selling cards would have brought (the card screens' job).
		int tickets = Jobs.Record("ticket", t => 5);
		Jobs.FromMenu("ShopBtn");
		GameFixture.Tap(Main + "MainPanel/GoodsShopBtn");
		const string shop = "GoodsShopController/m_goodsBase/", row = shop + "GoodsShopMainBase/ListBase/BaseFrame/ClipPanel/0_ItemFrameBase(Clone)/";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(row + "ChangeBtn") && Jobs.Idle()));
		Assert.Equal("スタミナドリンク", GameFixture.Label(row + "ItemLabel"));
		int price = int.Parse(GameFixture.Label(row + "ChangeLabel"));
		// The tickets' mini tutorial, once, over the shop.
		const string mini = shop + "MiniTutorial/DialogScrollPanel/DialogBase(Clone)/";
		// The once-only tutorial covers the shop, so it is closed before the change button is
		// tapped.
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(mini + "DecideBtn")));
		Assert.Equal("引換券について", GameFixture.Label(mini + "TitleLabel"));
		GameFixture.Tap(mini + "DecideBtn");

		GameFixture.Tap(row + "ChangeBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(shop + "ChangeCheckDialog/DialogPanel/InfoDialogBase/DecideBtn")));
		// With 5 tickets and, say, a price of 2, the label reads "[575757]5→[009cff]3[-]".
		Assert.Equal("[575757]" + tickets + "→[009cff]" + (tickets - price) + "[-]", GameFixture.Label(shop + "ChangeCheckDialog/DialogPanel/InfoDialogBase/ResultLabel"));
		GameFixture.Tap(shop + "ChangeCheckDialog/DialogPanel/InfoDialogBase/DecideBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(shop + "ChangeDecideDialog/DialogPanel/InfoDialogBase/DecideBtn") && Jobs.Idle()));
		Assert.Equal((tickets - price).ToString(), GameFixture.Label(shop + "GoodsShopMainBase/ListBase/BaseFrame/TicketNumBase/NumLabel"));
		// The recorded ticket count must show the same deduction as the label.
		Assert.Equal(tickets - price, Jobs.Record("ticket", t => t));
		Assert.True(GameFixture.Shown(shop + "MenuCommonDisp/Footer/FunctionFrame/BtnHome"));
		Jobs.Leave();
	}
}
