using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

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

	// The player's swipe over the draw's sheet (GachaGrindAnimeController): press on it, then drag 300 units right.
	public static void Peel()
	{
		GachaGrindAnimeController grind = null;
		Assert.True(GameFixture.RunUntil(() => (grind = Object.FindObjectOfType<GachaGrindAnimeController>()) != null && Scene.Get<int>(grind, "m_step") == 2));
		EngineHost.TouchScreen(new Vector2(100, 100));
		Program.Frames(1);
		UICamera.Notify(grind.gameObject, "OnPress", true);
		EngineHost.TouchScreen(new Vector2(400, 100));
		Program.Frames(2);
	}

	// Peels the sheet, runs the reveal to the result screen and gives the data ids of the cards it shows.
	public static System.Collections.Generic.List<ulong> PeelToResult(GachaMainController ctrl)
	{
		Peel();
		GachaResultBase result = ctrl.gachaMainClass.GachaResultBase.GetComponent<GachaResultBase>();
		// A new card's first-meeting scene comes first; the player skips it with its button.
		Assert.True(GameFixture.RunUntil(() => {
			CardNewbieScene newbie = Object.FindObjectOfType<CardNewbieScene>();
			if (newbie != null && newbie.SkipButton.activeSelf && Idle()) newbie.OnClickSkipButton();
			return result.gameObject.activeSelf && Idle();
		}));
		Transform shown = result.TransResultSingle.gameObject.activeSelf ? result.TransResultSingle : result.TransResultList;
		var ids = new System.Collections.Generic.List<ulong>();
		foreach (Transform t in shown) {
			CardThumbnail thumb = t.GetComponent<CardThumbnail>();
			if (thumb != null && thumb.ThumbnailCardData != null) ids.Add(thumb.ThumbnailCardData.dataId);
		}
		return ids;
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
		OrderData.GachaResultData before = user.orderGachaResult;
		top.PressFreeOnceGacha();
		Assert.Contains("1回", dialog.transform.Find("LabelTitle").GetComponent<UILabel>().text);
		ctrl.gachaMainClass.PressGachaPlay(1);
		Assert.True(GameFixture.RunUntil(() => user.orderGachaResult != before && Jobs12.Idle()));
		Assert.Single(user.orderGachaResult.getBox);
		Assert.Equal(cards + 1, user.cardStock.Count);
		Assert.Equal(GachaMainController.MODE.ANIME, ctrl.Mode);

		// The player peels the sheet; the result screen shows the drawn card.
		Assert.Equal(new[] { user.orderGachaResult.getBox[0].card.dataId }, Jobs12.PeelToResult(ctrl));
	}

	[Fact]
	public void TenDrawsShowTheTenDrawnCards()
	{
		GachaMainController ctrl = Jobs12.Open<GachaMainController>("OldGachaMain", c => c.Mode == GachaMainController.MODE.MAIN);
		UserStatus user = Singleton<UserStatus>.GetInstance();
		GachaMainTopBase top = ctrl.gachaMainClass.GachaMainTopBase.GetComponent<GachaMainTopBase>();
		Assert.True(GameFixture.RunUntil(() => top.LabelList[0].text == user.playerState.gacha.ToString() && Jobs12.Idle()));
		// The jewels a purchase would have added (the server's record of this player; the billing stand-in stays unpaid).
		object player = typeof(GameServer.Server).Assembly.GetType("GameServer.Store").GetMethod("BySid").Invoke(null, new object[] { user.sKey.sid });
		var jewelFree = player.GetType().GetField("jewelFree");
		jewelFree.SetValue(player, (int)jewelFree.GetValue(player) + 2500);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true);
		Assert.True(GameFixture.RunUntil(Jobs12.Idle));
		int jewels = user.playerState.jewel;

		OrderData.GachaResultData before = user.orderGachaResult;
		top.PressJewelTimesGacha();
		Assert.Contains("10回", ctrl.dialogCtrl.transform.Find("LabelTitle").GetComponent<UILabel>().text);
		ctrl.gachaMainClass.PressGachaPlay(1);
		Assert.True(GameFixture.RunUntil(() => ctrl.Mode == GachaMainController.MODE.ANIME && user.orderGachaResult != before && Jobs12.Idle()));
		Assert.Equal(user.orderGachaResult.getBox.ConvertAll(b => b.card.dataId), Jobs12.PeelToResult(ctrl));
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true);
		Assert.True(GameFixture.RunUntil(Jobs12.Idle));
		Assert.Equal(jewels - 2500, user.playerState.jewel);
	}
}
