using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The jobs' scenes: opening one as the player does, once the player is logged in; and the swipes, menu and paths the jobs
// reached from Home use.
public static class Jobs
{
	public const string Home = "UI Root (2D)/Camera/MenuController/m_menuPanel/";
	public const string Dialog = "UI Root (2D)/Camera/DialogPanelSimple/Dialog/";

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

	// The player's swipe over the draw's sheet (GachaGrindAnimeController), once it waits for one: 300 units to the right.
	public static void Peel()
	{
		GachaGrindAnimeController grind = null;
		Assert.True(GameFixture.RunUntil(() => (grind = Object.FindObjectOfType<GachaGrindAnimeController>()) != null && Scene.Get<int>(grind, "m_step") == 2));
		Assert.StartsWith("swiped", Program.Swipe(new Vector2(100, 100), new Vector2(400, 100), GameFixture.PathOf(grind)));
	}

	// Peels the sheet, skips each new card's first-meeting scene with its button, and gives the data ids of the cards the result shows.
	public static System.Collections.Generic.List<ulong> PeelToResult(GachaMainController ctrl)
	{
		Peel();
		GachaResultBase result = ctrl.gachaMainClass.GachaResultBase.GetComponent<GachaResultBase>();
		Assert.True(GameFixture.RunUntil(() => {
			CardNewbieScene newbie = Object.FindObjectOfType<CardNewbieScene>();
			if (newbie != null && newbie.SkipButton.activeInHierarchy && Idle() && !AllBtnControllSystem.IsAllButtonClickCancel) GameFixture.Tap(GameFixture.PathOf(newbie.SkipButton.transform));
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

	// Back to the Title once the last tap's button lock has lifted (a restart while it holds would keep it for good).
	public static void Leave()
	{
		Assert.True(GameFixture.RunUntil(() => !AllBtnControllSystem.IsAllButtonClickCancel));
		Program.Open("Title");
	}

	// From Home (after `atHome`) through the footer's menu button to a button of the menu dialog.
	public static void FromMenu(string button, Action atHome = null)
	{
		HomeTests.OpenHome();
		atHome?.Invoke();
		GameFixture.Tap(Home + "MenuCommonDisp/Footer/FunctionFrame/BtnMenu");
		GameFixture.Tap(Home + "MenuCommonDisp/MenuDialog/MenuDialogBase/MenuList/ScrollViewPanel/" + button);
	}

	// A new player as EtcScene makes one, whose day's login bonus (and the news and bonus dialogs Home opens with it) is taken.
	public static void NewPlayer(string name)
	{
		EtcScene.NewPlayerWithDeck(name);
		Record("loginBonusDay", d => (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400));
	}

	// A number field of the player's record on the server stand-in changed (what a purchase, another day or play elsewhere
	// would have changed); gives the new value.
	public static int Record(string field, Func<int, int> change)
	{
		object player = Player();
		var f = player.GetType().GetField(field);
		f.SetValue(player, change((int)f.GetValue(player)));
		return (int)f.GetValue(player);
	}

	// The signed-in player's record on the server stand-in.
	public static object Player()
	{
		return typeof(GameServer.Server).Assembly.GetType("GameServer.Store").GetMethod("BySid").Invoke(null, new object[] { Singleton<UserStatus>.GetInstance().sKey.sid });
	}
}

[Collection("game")]
public class GachaTests
{
	const string Top = "GachaMainPanel/GachaMain/GachaMainTopBase/";

	// Home's footer to the gacha's list, once its top shows the player's gacha points.
	static GachaMainController OpenGacha()
	{
		HomeTests.OpenHome();
		GameFixture.Tap(Jobs.Home + "MenuCommonDisp/Footer/FunctionFrame/BtnGacha");
		GachaMainController ctrl = null;
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => (ctrl = Object.FindObjectOfType<GachaMainController>()) != null && ctrl.Mode == GachaMainController.MODE.MAIN
			&& GameFixture.Label(Top + "LabelList0") == user.playerState.gacha.ToString() && Jobs.Idle()));
		Assert.Equal("my_footer_gacha_on", Program.Find("GachaMainPanel/MenuCommonDisp/Footer/FunctionFrame/BtnGacha").GetComponent<UISprite>().spriteName);
		Assert.False(GameFixture.Shown("GachaMainPanel/MenuCommonDisp/MenuDialog"));
		return ctrl;
	}

	[Fact]
	public void DrawAddsTheCardAndTooFewJewelsGivesItsDialog()
	{
		// A new player: the jewels and gacha points the game starts one with.
		Jobs.NewPlayer("選抜の主");
		GachaMainController ctrl = OpenGacha();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.NotEmpty(user.gachaDataList);

		// Ten draws cost more jewels than the player holds: refused with the shortage dialog, closed with its × button.
		GameFixture.Tap(Top + "BtnGachaTimes");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Jobs.Dialog + "LabelTitle")));
		Assert.Equal("夢石不足", GameFixture.Label(Jobs.Dialog + "LabelTitle"));
		GameFixture.Tap(Jobs.Dialog + "CloseBtn");
		Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown(Jobs.Dialog + "LabelTitle")));

		// One draw for gacha points: the confirm dialog's OK starts it; the drawn card is the player's.
		int cards = user.cardStock == null ? 0 : user.cardStock.Count;
		OrderData.GachaResultData before = user.orderGachaResult;
		GameFixture.Tap(Top + "BtnFreeOnce");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Jobs.Dialog + "ContainerBtn/1")));
		Assert.Contains("1回", GameFixture.Label(Jobs.Dialog + "LabelTitle"));
		GameFixture.Tap(Jobs.Dialog + "ContainerBtn/1");
		Assert.True(GameFixture.RunUntil(() => user.orderGachaResult != before && user.orderGachaResult != null && Jobs.Idle()));
		Assert.Single(user.orderGachaResult.getBox);
		Assert.Equal(cards + 1, user.cardStock.Count);
		Assert.Equal(GachaMainController.MODE.ANIME, ctrl.Mode);

		// The player peels the sheet; the result screen shows the drawn card.
		Assert.Equal(new[] { user.orderGachaResult.getBox[0].card.dataId }, Jobs.PeelToResult(ctrl));
		Jobs.Leave();
	}

	// The draw's special ticket (its setting also names a jewel cost): a draw the ticket paid offers another on the result screen,
	// whose button opens the confirm dialog, not a ticket shortage, and the draw spends the ticket.
	[Fact]
	public void ASpecialTicketPaysForTheNextDraw()
	{
		Jobs.NewPlayer("券の主");
		var items = (System.Collections.Generic.Dictionary<int, int>)Jobs.Player().GetType().GetField("items").GetValue(Jobs.Player());
		items[3001] = 2;
		GachaMainController ctrl = OpenGacha();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		OrderData.GachaResultData before = user.orderGachaResult;
		GameFixture.Tap(Top + "BtnGachaOnce");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Jobs.Dialog + "ContainerBtn/1")));
		GameFixture.Tap(Jobs.Dialog + "ContainerBtn/1");
		Assert.True(GameFixture.RunUntil(() => user.orderGachaResult != before && user.orderGachaResult != null && Jobs.Idle()));
		Jobs.PeelToResult(ctrl);
		Assert.Equal(1, items[3001]);

		before = user.orderGachaResult;
		GameFixture.Tap("GachaMainPanel/GachaMain/GachaResultBase/FrameTicketGacha/btnBuy");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Jobs.Dialog + "LabelTitle")));
		Assert.Equal("選抜ガチャ 1回", GameFixture.Label(Jobs.Dialog + "LabelTitle"));
		GameFixture.Tap(Jobs.Dialog + "ContainerBtn/1");
		Assert.True(GameFixture.RunUntil(() => user.orderGachaResult != before && user.orderGachaResult != null && Jobs.Idle()));
		Assert.Equal(0, items[3001]);
		Jobs.Leave();
	}

	[Fact]
	public void TenDrawsShowTheTenDrawnCards()
	{
		// The jewels a purchase would have added (the billing stand-in stays unpaid); Home fetches the player's state anew.
		Jobs.Record("jewelFree", j => j + 2500);
		GachaMainController ctrl = OpenGacha();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		int jewels = user.playerState.jewel;

		OrderData.GachaResultData before = user.orderGachaResult;
		GameFixture.Tap(Top + "BtnGachaTimes");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Jobs.Dialog + "ContainerBtn/1")));
		Assert.Contains("10回", GameFixture.Label(Jobs.Dialog + "LabelTitle"));
		GameFixture.Tap(Jobs.Dialog + "ContainerBtn/1");
		Assert.True(GameFixture.RunUntil(() => ctrl.Mode == GachaMainController.MODE.ANIME && user.orderGachaResult != before && user.orderGachaResult != null && Jobs.Idle()));
		Assert.Equal(user.orderGachaResult.getBox.ConvertAll(b => b.card.dataId), Jobs.PeelToResult(ctrl));
		// The result screen's jewels: the draw's cost taken off as the server reports it spent.
		Assert.Equal((jewels - 2500).ToString(), GameFixture.Label("GachaMainPanel/GachaMain/GachaResultBase/LabelList6"));

		// Back at the top (the scene anew): the banner's detail button opens the draw's lineup (the master has its GachaCommercial rows),
		// the banner itself the detail list.
		const string Banner = Top + "BannerListFrame/01", Title = "GachaMainPanel/MenuCommonDisp/LeftAnchor/TitleFrameBase/TitleFrame/TitleLabel";
		GameFixture.Tap("GachaMainPanel/GachaMain/GachaResultBase/BtnGachaTop");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Title) == "選抜会場" && GameFixture.Shown(Banner) && Jobs.Idle()));
		GameFixture.Tap(Banner + "/detailButtonRoot");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Title) == "新ラインナップ"));
		GameFixture.Tap("GachaMainPanel/MenuCommonDisp/LeftAnchor/BtnReturnBase/ButtonReturn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Title) == "選抜会場" && GameFixture.Shown(Banner) && Jobs.Idle()));
		GameFixture.Tap(Banner);
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Title) == "全ラインナップ"));
		Jobs.Leave();
	}

	// A ten-draw setting changed to five draws at the plain price (five draws' jewels) keeps the button's "10回" and 2500: the draw the
	// button asks for, as its confirm dialog names it, is the ten its label shows (the dialog's cancel closes it).
	[Fact]
	public void ATimesSettingAtThePlainPriceAsksTheCountItsButtonShows()
	{
		object row = typeof(GameServer.Server).Assembly.GetType("GameServer.Master").GetMethod("Find").Invoke(null, new object[] { "gachas", "gachaID", 2 });
		JsonNode times = ((JsonObject)row.GetType().GetField("O").GetValue(row))["settings"][1];
		Jobs.Record("jewelFree", j => j + 2500);
		times["drawCounts"] = 5;
		times["costCP"] = 1250;
		try {
			OpenGacha();
			Assert.Equal("10回", GameFixture.Label(Top + "LabelList13"));
			Assert.Equal("2500", GameFixture.Label(Top + "LabelList14"));
			GameFixture.Tap(Top + "BtnGachaTimes");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Jobs.Dialog + "ContainerBtn/0")));
			Assert.Equal("選抜ガチャ 10回", GameFixture.Label(Jobs.Dialog + "LabelTitle"));
			GameFixture.Tap(Jobs.Dialog + "ContainerBtn/0");
			Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown(Jobs.Dialog + "LabelTitle")));
		} finally {
			times["drawCounts"] = 10;
			times["costCP"] = 2500;
		}
		Jobs.Leave();
	}
}
