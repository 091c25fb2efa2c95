using System;
using UnityEngine;
using Xunit;

// Issue 12's scenes: opening one as the player does, once the player is logged in.
public static class Jobs12
{
	// Waits for the logged-in player and no request in flight, opens the scene, then runs until it is ready.
	public static T Open<T>(string scene, Func<T, bool> ready, Action before = null) where T : UnityEngine.Object
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName != "Boot" && user.sKey != null && user.playerBasic != null));
		Program.Frames(60);
		Assert.True(GameFixture.RunUntil(Idle));
		if (before != null) {
			before();
			Assert.True(GameFixture.RunUntil(Idle));
		}
		Program.Open(scene);
		T found = null;
		Assert.True(GameFixture.RunUntil(() => (found = UnityEngine.Object.FindObjectOfType<T>()) != null && ready(found)));
		return found;
	}

	public static bool Idle() { return !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false); }
}

[Collection("game")]
public class GachaTests
{
	[Fact]
	public void DrawAddsTheCardAndTooFewJewelsGivesItsDialog()
	{
		GachaMainController ctrl = Jobs12.Open<GachaMainController>("OldGachaMain", c => c.Mode == GachaMainController.MODE.MAIN,
			() => {
				// The starter cards the tutorial gives (kept if the player has cards) and the menu's card list.
				MonoSingleton<RequestManager>.GetInstance().RequestOrderCreateCardDeck(1);
				Assert.True(GameFixture.RunUntil(Jobs12.Idle));
				MonoSingleton<RequestManager>.GetInstance().RequestCardList(true);
			});
		UserStatus user = Singleton<UserStatus>.GetInstance();
		GachaMainTopBase top = ctrl.gachaMainClass.GachaMainTopBase.GetComponent<GachaMainTopBase>();
		// The top shows the player's gacha points once the list has come (LabelList[0]: FREE_POINT_TOP).
		Assert.True(GameFixture.RunUntil(() => top.LabelList[0].text == user.playerState.gacha.ToString() && Jobs12.Idle()));
		Assert.NotEmpty(user.gachaDataList);
		SimpleDialogCtrl dialog = ctrl.dialogCtrl;

		// Ten draws cost more jewels than a new player holds: refused with the shortage dialog.
		top.PressJewelTimesGacha();
		Assert.True(dialog.gameObject.activeSelf);
		Assert.Equal("夢石不足", dialog.transform.Find("LabelTitle").GetComponent<UILabel>().text);
		dialog.gameObject.SetActive(false);

		// One draw for gacha points: the dialog's OK starts it; the drawn card is the player's.
		int cards = user.cardStock == null ? 0 : user.cardStock.Count;
		top.PressFreeOnceGacha();
		Assert.Contains("1回", dialog.transform.Find("LabelTitle").GetComponent<UILabel>().text);
		ctrl.gachaMainClass.PressGachaPlay(1);
		Assert.True(GameFixture.RunUntil(() => user.orderGachaResult != null && Jobs12.Idle()));
		Assert.Single(user.orderGachaResult.getBox);
		Assert.Equal(cards + 1, user.cardStock.Count);
		Assert.Equal(GachaMainController.MODE.ANIME, ctrl.Mode);
	}
}
