using UnityEngine;
using Xunit;

[Collection("game")]
public class ItemTests
{
	[Fact]
	public void UsingAStaminaDrinkAtFullApIsRefusedWithItsMessage()
	{
		// A stamina drink bought in the item shop (the shop's own requests).
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => user.sKey != null && user.playerBasic != null && Jobs12.Idle()));
		RequestManager rm = MonoSingleton<RequestManager>.GetInstance();
		rm.RequestPlayerState();
		rm.RequestGetItemShopList(true);
		Assert.True(GameFixture.RunUntil(Jobs12.Idle));
		rm.RequestOrderBuyItemShopItem(1);
		Assert.True(GameFixture.RunUntil(Jobs12.Idle));
		user.itemStock = null;

		ItemSelectMain main = Jobs12.Open<ItemSelectMain>("ItemSelect", m => m.isActiveAndEnabled && Jobs12.Idle());
		Transform row = main.transform.Find("SelectBase/ItemListBase/ListPanel/1");
		Assert.Equal("スタミナドリンク", row.Find("NameLabel").GetComponent<UILabel>().text);
		Assert.NotEqual("0", row.Find("NumBase/NumLabel").GetComponent<UILabel>().text);

		// Select it (its frame's button), then use it: AP is full, so the result dialog says why not.
		UIButton.current = row.Find("Button").gameObject.AddComponent<UIButton>();
		main.OnClickItemFrame();
		UIButton.current = null;
		main.OnClickUse();
		Transform dlg = main.m_resultDlgCtrl.transform.Find("DialogPanel/InfoDialogBase");
		Assert.Equal("アイテムを使用できません。", dlg.Find("TitleLabel").GetComponent<UILabel>().text);
		Assert.Equal("[343434]ＡＰが最大のため\nこのアイテムは使用できません。", dlg.Find("NumLabel").GetComponent<UILabel>().text);
	}
}
