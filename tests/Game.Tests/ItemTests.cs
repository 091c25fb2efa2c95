using UnityEngine;
using Xunit;

[Collection("game")]
public class ItemTests
{
	const string Main = "ItemSelectController/m_sceneBase/ItemSelectMain/";
	const string Check = Main + "m_useCheckDlgCtrl/DialogPanel/InfoDialogBase/", Result = Main + "m_resultDlgCtrl/DialogPanel/InfoDialogBase/";

	// The player's record on the server holds num of the item (as the shop or a reward leaves it).
	internal static void Stock(int mstId, int num)
	{
		object player = Jobs.Player();
		((System.Collections.Generic.Dictionary<int, int>)player.GetType().GetField("items").GetValue(player))[mstId] = num;
	}

	[Fact]
	public void AStaminaDrinkHealsApAndAtFullApIsRefusedWithItsMessage()
	{
		// AP one below its maximum (play would have spent it); two stamina drinks bought in the item shop.
		int max = Jobs.Record("SpMax", m => m);
		Jobs.Record("SpTime", t => (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
		Jobs.Record("Sp", sp => max - 1);
		Jobs.FromMenu("ShopBtn");
		GameFixture.Tap("ShopAllTopController/sceneMain/MainPanel/ItemShopBtn");
		const string shop = "ItemShopController/m_itemBase/";
		for (int i = 0; i < 2; i++) {
			GameFixture.Tap(shop + "ItemShopMainBase/ListBase/BaseFrame/ClipPanel/0_ItemFrameBase(Clone)/BuyBtn");
			GameFixture.Tap(shop + "ChangeCheckDialog/DialogPanel/InfoDialogBase/DecideBtn");
			GameFixture.Tap(shop + "ChangeDecideDialog/DialogPanel/InfoDialogBase/DecideBtn");
			Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown(shop + "ChangeDecideDialog/DialogPanel/InfoDialogBase/DecideBtn")));
		}

		// The items through the menu dialog (closed until the footer opens it, as the web view is until a page opens); the drink selected by its frame's button.
		Assert.False(GameFixture.Shown(shop + "MenuCommonDisp/MenuDialog") || GameFixture.Shown(shop + "MiniTutorial") || GameFixture.Shown(shop + "MenuCommonDisp/WebViewWindow"));
		GameFixture.Tap(shop + "MenuCommonDisp/Footer/FunctionFrame/BtnMenu");
		GameFixture.Tap(shop + "MenuCommonDisp/MenuDialog/MenuDialogBase/MenuList/ScrollViewPanel/ItemBtn");
		const string row = Main + "SelectBase/ItemListBase/ListPanel/1/";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(row + "Button") && Jobs.Idle()));
		Assert.Equal("スタミナドリンク", GameFixture.Label(row + "NameLabel"));
		int have = int.Parse(GameFixture.Label(row + "NumBase/NumLabel"));
		Assert.True(have >= 2);
		GameFixture.Tap(row + "Button");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Main + "InfoBase/NameBase/NameLabel") == "スタミナドリンク"));

		// Used: confirmed, then the server's AP (a tenth of the maximum more, rounded up) and one drink fewer.
		UserStatus user = Singleton<UserStatus>.GetInstance();
		GameFixture.Tap(Main + "InfoBase/UseBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Check + "DecideBtn")));
		Assert.Equal("[343434]所持数：" + have + "→[47A8EA]" + (have - 1), GameFixture.Label(Check + "NumLabel"));
		GameFixture.Tap(Check + "DecideBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Result + "DecideBtn") && Jobs.Idle()));
		Assert.Equal("アイテムを使用しました。", GameFixture.Label(Result + "TitleLabel"));
		Assert.Equal(max - 1 + (max + 9) / 10, user.playerState.Sp);
		Assert.Equal((have - 1).ToString(), GameFixture.Label(row + "NumBase/NumLabel"));
		GameFixture.Tap(Result + "DecideBtn");

		// AP is now at least its maximum: the next one is refused, and the result dialog says why.
		Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown(Result + "DecideBtn")));
		GameFixture.Tap(Main + "InfoBase/UseBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Result + "DecideBtn")));
		Assert.Equal("アイテムを使用できません。", GameFixture.Label(Result + "TitleLabel"));
		Assert.Equal("[343434]ＡＰが最大のため\nこのアイテムは使用できません。", GameFixture.Label(Result + "NumLabel"));
		Assert.True(GameFixture.Shown("ItemSelectController/m_sceneBase/MenuCommonDisp/Header") && GameFixture.Shown("ItemSelectController/m_sceneBase/MenuCommonDisp/Footer/FunctionFrame/BtnHome"));
		Jobs.Leave();
	}
}
