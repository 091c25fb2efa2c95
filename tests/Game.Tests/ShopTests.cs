using UnityEngine;
using Xunit;

[Collection("game")]
public class ShopTests
{
	static T Live<T>() where T : Object { return Object.FindObjectOfType<T>(); }

	[Fact]
	public void JewelPurchaseAsksAndStoresTheAgeAndStaysUnpaid()
	{
		ShopAllTopController top = Jobs12.Open<ShopAllTopController>("ShopAllTop", c => HasChild(c.sceneMain, "MainPanel") && Jobs12.Idle());
		UserStatus user = Singleton<UserStatus>.GetInstance();
		int jewel = user.playerState.jewel;
		top.OnClickOpenJewelShop();
		JewelDialogCtrl jewelDlg = null;
		Assert.True(GameFixture.RunUntil(() => (jewelDlg = Live<JewelDialogCtrl>()) != null
			&& jewelDlg.transform.Find("HaveJewelBase/NumLabel").GetComponent<UILabel>().text == jewel.ToString() && Jobs12.Idle()));
		ShopDialogCtrl shop = Live<ShopDialogCtrl>();
		AgeCheckDialog2Ctrl age = shop.transform.Find("AgeCheckDialog2Base").GetComponent<AgeCheckDialog2Ctrl>();
		AgeCheckInfoDialogCtrl info = shop.transform.Find("AgeCheckInfoDialogBase").GetComponent<AgeCheckInfoDialogCtrl>();
		age.gameObject.SetActive(false);
		info.gameObject.SetActive(false);

		// Buy the first product: its button's click tween names the row; no age yet, so the age dialog comes.
		Buy(jewelDlg);
		Assert.True(GameFixture.RunUntil(() => age.gameObject.activeSelf));

		// 1980/1 (the dialog's start) decided, then confirmed: the server keeps it.
		age.OnClickBtnDecide();
		Assert.True(GameFixture.RunUntil(() => !age.gameObject.activeSelf));
		age.transform.localScale = Vector3.zero;
		shop.OnFinishedAgeCheck();
		Assert.Equal("1980年　1月", info.transform.Find("MsgBg/InfoBack/InfoLabel").GetComponent<UILabel>().text);
		info.OnClickDecide();
		Assert.True(GameFixture.RunUntil(() => !info.gameObject.activeSelf));
		info.transform.localScale = Vector3.zero;
		shop.OnFinishedAgeCheckInfo();
		var stored = typeof(Purchase).GetField("mAgeLimitInputYear", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		Assert.True(GameFixture.RunUntil(() => "1980".Equals(stored.GetValue(null)) && Jobs12.Idle()));

		// With the age stored the list comes again; the billing answers unpaid: the failure dialog, no jewels.
		Assert.True(GameFixture.RunUntil(() => jewelDlg.gameObject.activeSelf && jewelDlg.result == JewelDialogCtrl.RESULT.NONE));
		Buy(jewelDlg);
		ShopInfoPanelCtrl done = shop.transform.Find("ShopInfoPanel/ShopInfoDialogBase").GetComponent<ShopInfoPanelCtrl>();
		Assert.True(GameFixture.RunUntil(() => done.gameObject.activeInHierarchy && Jobs12.Idle()));
		Assert.Equal("夢石購入に失敗", done.transform.Find("TitleLabel").GetComponent<UILabel>().text);
		Assert.Equal(jewel, user.playerState.jewel);
	}

	[Fact]
	public void ItemShopBuysAnItemForJewels()
	{
		ItemShopMainBaseMain shop = Jobs12.Open<ItemShopMainBaseMain>("ItemShop", m => m.isActiveAndEnabled && Jobs12.Idle());
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Transform list = shop.transform.Find("ListBase/BaseFrame/ClipPanel");
		Transform row = null;
		for (int i = 0; i < list.childCount; i++) if (list.GetChild(i).name.StartsWith("0_")) row = list.GetChild(i);
		Assert.Equal("スタミナドリンク", row.Find("ItemLabel").GetComponent<UILabel>().text);
		int jewel = user.playerState.jewel, price = int.Parse(row.Find("ChangeIcon/ChangeBase/ChangeLabel").GetComponent<UILabel>().text);

		// Its buy button (the click tween names the row), then the confirm dialog's decide button.
		Click(row.Find("BuyBtn"), shop.OnClickChangeItem);
		Transform check = shop.transform.parent.Find("ChangeCheckDialog");
		Assert.True(check.gameObject.activeSelf);
		Assert.Equal("[575757]" + jewel + "→[009cff]" + (jewel - price) + "[-]",
			check.Find("DialogPanel/InfoDialogBase/ResultLabel").GetComponent<UILabel>().text);
		Click(check.Find("DecideBtn"), check.GetComponent<CommonDialogCtrl>().Close);
		Transform done = shop.transform.parent.Find("ChangeDecideDialog");
		Assert.True(GameFixture.RunUntil(() => done.gameObject.activeSelf && Jobs12.Idle()));
		Assert.Equal(jewel - price, user.playerState.jewel);
	}

	// A button's click: its tween (under the button) finishing calls the handler the scene wires to it.
	static void Click(Transform button, System.Action handler)
	{
		GameObject tween = new GameObject("Tween");
		tween.transform.parent = button;
		UITweener.current = tween.AddComponent<TweenPosition>();
		handler();
		UITweener.current = null;
	}

	// The scene's main panel is shown once the shop's requests and its sale check are done.
	static bool HasChild(Transform t, string name)
	{
		for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).name == name) return true;
		return false;
	}

	static void Buy(JewelDialogCtrl dlg) { Click(dlg.transform.Find("ItemList/ScrollViewPanel/0/BuyBtn"), dlg.OnClickBuy); }
}
