using UnityEngine;
using Xunit;

[Collection("game")]
public class ItemTests
{
	const string Main = "ItemSelectController/m_sceneBase/ItemSelectMain/";
	const string Check = Main + "m_useCheckDlgCtrl/DialogPanel/InfoDialogBase/", Result = Main + "m_resultDlgCtrl/DialogPanel/InfoDialogBase/";

	[Fact]
	public void AStaminaDrinkHealsApAndAtFullApIsRefusedWithItsMessage()
	{
		// AP one below its maximum (play would have spent it); two stamina drinks bought in the item shop.
		int max = Jobs12.Record("SpMax", m => m);
		Jobs12.Record("SpTime", t => (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
		Jobs12.Record("Sp", sp => max - 1);
		Jobs12.FromMenu("ShopBtn");
		Jobs12.TapShown("ShopAllTopController/sceneMain/MainPanel/ItemShopBtn");
		const string shop = "ItemShopController/m_itemBase/";
		for (int i = 0; i < 2; i++) {
			Jobs12.TapShown(shop + "ItemShopMainBase/ListBase/BaseFrame/ClipPanel/0_ItemFrameBase(Clone)/BuyBtn");
			Jobs12.TapShown(shop + "ChangeCheckDialog/DialogPanel/InfoDialogBase/DecideBtn");
			Jobs12.TapShown(shop + "ChangeDecideDialog/DialogPanel/InfoDialogBase/DecideBtn");
			Assert.True(GameFixture.RunUntil(() => !Jobs12.Shown(shop + "ChangeDecideDialog/DialogPanel/InfoDialogBase/DecideBtn")));
		}

		// The items through the menu dialog; the drink selected by its frame's button.
		Jobs12.TapShown(shop + "MenuCommonDisp/Footer/FunctionFrame/BtnMenu");
		Jobs12.TapShown(shop + "MenuCommonDisp/MenuDialog/MenuDialogBase/MenuList/ScrollViewPanel/ItemBtn");
		const string row = Main + "SelectBase/ItemListBase/ListPanel/1/";
		Assert.True(GameFixture.RunUntil(() => Jobs12.Shown(row + "Button") && Jobs12.Idle()));
		Assert.Equal("スタミナドリンク", Jobs12.Label(row + "NameLabel"));
		int have = int.Parse(Jobs12.Label(row + "NumBase/NumLabel"));
		Assert.True(have >= 2);
		Jobs12.TapShown(row + "Button");
		Assert.True(GameFixture.RunUntil(() => Jobs12.Label(Main + "InfoBase/NameBase/NameLabel") == "スタミナドリンク"));

		// Used: confirmed, then the server's AP (a tenth of the maximum more, rounded up) and one drink fewer.
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Jobs12.TapShown(Main + "InfoBase/UseBtn");
		Assert.True(GameFixture.RunUntil(() => Jobs12.Shown(Check + "DecideBtn")));
		Assert.Equal("[343434]所持数：" + have + "→[47A8EA]" + (have - 1), Jobs12.Label(Check + "NumLabel"));
		Jobs12.TapShown(Check + "DecideBtn");
		Assert.True(GameFixture.RunUntil(() => Jobs12.Shown(Result + "DecideBtn") && Jobs12.Idle()));
		Assert.Equal("アイテムを使用しました。", Jobs12.Label(Result + "TitleLabel"));
		Assert.Equal(max - 1 + (max + 9) / 10, user.playerState.Sp);
		Assert.Equal((have - 1).ToString(), Jobs12.Label(row + "NumBase/NumLabel"));
		Jobs12.TapShown(Result + "DecideBtn");

		// AP is now at least its maximum: the next one is refused, and the result dialog says why.
		Assert.True(GameFixture.RunUntil(() => !Jobs12.Shown(Result + "DecideBtn")));
		Jobs12.TapShown(Main + "InfoBase/UseBtn");
		Assert.True(GameFixture.RunUntil(() => Jobs12.Shown(Result + "DecideBtn")));
		Assert.Equal("アイテムを使用できません。", Jobs12.Label(Result + "TitleLabel"));
		Assert.Equal("[343434]ＡＰが最大のため\nこのアイテムは使用できません。", Jobs12.Label(Result + "NumLabel"));
		Jobs12.Leave();
	}
}
