using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The card jobs' scenes: the logged-in player they need.
public static class CardJobs
{
	// The logged-in player with the card master and the starter unit, no request in flight.
	public static RequestManager Ready()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		var rm = MonoSingleton<RequestManager>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName != "Boot" && user.sKey != null && user.playerBasic != null && !rm.GetIsRequesting()));
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);
		Assert.True(GameFixture.RunUntil(() => !rm.GetIsRequesting()));
		rm.RequestOrderCreateCardDeck(1);
		rm.RequestPlayerState(true);
		Assert.True(GameFixture.RunUntil(() => !rm.GetIsRequesting()));
		return rm;
	}

	// Cards of these masters added to the player's record on the server (as a draw would), then the card list read again.
	public static List<ulong> Give(params int[] mstIds)
	{
		var server = typeof(GameServer.Server).Assembly;
		object player = Jobs.Player();
		MethodInfo add = server.GetType("GameServer.Api").GetMethod("NewCard", BindingFlags.Static | BindingFlags.NonPublic);
		var ids = new List<ulong>();
		foreach (int m in mstIds) { object c = add.Invoke(null, new[] { player, m }); ids.Add((ulong)c.GetType().GetField("dataId").GetValue(c)); }
		MonoSingleton<RequestManager>.GetInstance().RequestCardList(true);
		Assert.True(GameFixture.RunUntil(() => !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		return ids;
	}

	// A tap on the shown dialog's button N (wired in the dialog's prefab), then its close.
	public static void Press(SimpleDialogCtrl dialog, int n)
	{
		Transform box = dialog.transform.Find("ContainerBtn");
		Transform b = Enumerable.Range(0, box.childCount).Select(box.GetChild).First(t => t.name == n.ToString() && t.gameObject.activeSelf);
		GameFixture.Tap(GameFixture.PathOf(b));
		Assert.True(GameFixture.RunUntil(() => !dialog.gameObject.activeSelf, 300));
	}

	public static string Step(Object ctrl) { return ctrl.GetType().GetField("m_step", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ctrl).ToString(); }

	// Home, then the footer's team button: the card menu once its data is in.
	public static CardMainController OpenCardMain()
	{
		HomeTests.OpenHome();
		GameFixture.Tap(Jobs.Home + "MenuCommonDisp/Footer/FunctionFrame/BtnDeck");
		CardMainController ctrl = null;
		Assert.True(GameFixture.RunUntil(() => (ctrl = Object.FindObjectOfType<CardMainController>()) != null && Step(ctrl) == "MAIN"
			&& ctrl.cardMainClass.CardMainListBase.activeInHierarchy && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		return ctrl;
	}

	// Home, then the footer's menu and the menu dialog's button (FriendBtn, RecordBtn, AlbumBtn, CastTreeBtn, ...): that scene.
	public static void OpenFromMenu(string button, string scene)
	{
		Jobs.FromMenu(button);
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == scene));
	}
}

[Collection("game")]
public class CardTests
{
	const string Menu = "CardMainPanel/CardMain/CardMainListBase/CardMainList/";
	const string Footer = "CardMainPanel/CardMain/CardTableBase/FooterFrame/";
	const string Detail = "UI Root (2D)/Camera/CardDetailDispPrefab(Clone)/";

	static bool Shows(CardMainController ctrl, string step, GameObject screen) { return CardJobs.Step(ctrl) == step && screen.activeInHierarchy && !ctrl.cardMainClass.GuardMask.activeSelf; }

	// The controller has settled on a step: its requests have ended (the connector gives up on one after 15 game seconds, well
	// inside RunUntil's frames) and the screen is shown.
	static bool Settled(CardMainController ctrl, string step, GameObject screen)
	{
		return ctrl.Mode.ToString() == step && Shows(ctrl, step, screen) && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting();
	}

	// A tap on the card's thumbnail in the list.
	static void Pick(CardMainController ctrl, ulong id)
	{
		GameFixture.Tap(GameFixture.PathOf(ctrl.cardMainClass.CardTableBase.GetComponentsInChildren<CardThumbnail>().First(t => t.ThumbnailCardData != null && t.ThumbnailCardData.dataId == id)));
	}

	[Fact]
	public void CardMenuFromHomeSortsTheCastListAndALessonWantsAPartner()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		user.castingMergBaseCardDataId = 0;   // no lesson base kept from an earlier visit
		var ctrl = CardJobs.OpenCardMain();
		CardMain main = ctrl.cardMainClass;
		Assert.NotEmpty(user.cardStock);
		Assert.Equal(7, user.playerDecks.Count);

		// Lesson: a base picked, then the decide button without a partner says a partner is missing.
		GameFixture.Tap(Menu + "CardOptFrame2");
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "MERG_BASE_TOP", main.CardTableBase)));
		CardData baseCard = user.GetCardData(user.playerDecks[0].cardList[0].cardDataId);
		Pick(ctrl, baseCard.dataId);
		GameFixture.Tap(Footer + "SettingMergChgBaseFrame/BtnDecide");
		var top = main.MergMainTopBase.GetComponent<MergMainTopBase>();
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "MERG_MAIN", main.MergMainTopBase)));
		Assert.Equal(baseCard.levelNum.ToString(), top.LabelList[0].text);
		GameFixture.Tap("CardMainPanel/CardMain/MergMainTopBase/TriangleDecideBtn/DisableButton");
		var dialog = (SimpleDialogCtrl)typeof(MergMainTopBase).GetField("mDialogCtrl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(top);
		Assert.True(GameFixture.RunUntil(() => dialog.gameObject.activeSelf));
		Assert.Equal("レッスン相手を選択してください。", dialog.transform.Find("LabelMsg").GetComponent<UILabel>().text);
		CardJobs.Press(dialog, 0);

		// Back to the menu, then the cast list: sorted by performance, then by the sort window's cast level, in rising order.
		GameFixture.Tap("CardMainPanel/MenuCommonDisp/LeftAnchor/BtnReturnBase/ButtonReturn");
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "MAIN", main.CardMainListBase)));
		GameFixture.Tap(Menu + "CardOptFrame4");
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "TABLE_SHOW", main.CardTableBase)));
		Transform header = main.CardTableBase.transform.Find("HeaderFrame");
		Assert.Equal("キャスト一覧", header.Find("TitleLabelFrame/Label").GetComponent<UILabel>().text);
		const string Sort = "CardMainPanel/CardMain/CardTableBase/HeaderFrame/SortPanel/";
		UILabel sortLabel = header.Find("SortPanel/ButtonContainer/MainButton/ButtonImage/ButtonLabel").GetComponent<UILabel>();
		Assert.Equal("パフォーマンス", sortLabel.text);
		GameFixture.Tap(Sort + "ButtonContainer/MainButton");
		GameFixture.Tap(Sort + "CmnWindowPanel/BaseSprite/SortContainer/SortBtn8");
		Assert.True(GameFixture.RunUntil(() => sortLabel.text == "キャストLv"));
		GameFixture.Tap("CardMainPanel/CardMain/CardTableBase/SortModeFrame/Container");
		Assert.True(GameFixture.RunUntil(() => main.CardTableBase.transform.Find("SortModeFrame/Container/_Label").GetComponent<UILabel>().text == "昇順"));
		List<int> levels = main.CardTableBase.GetComponentsInChildren<CardThumbnail>().OrderBy(t => int.Parse(t.name)).Select(t => t.ThumbnailCardData.levelNum).ToList();
		Assert.Equal(levels.OrderBy(l => l), levels);
	}

	[Fact]
	public void ProtectedCardIsNotSoldAndAnUnprotectedOneIs()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		var ctrl = CardJobs.OpenCardMain();
		var ids = CardJobs.Give(10001, 40001);
		ulong spare = ids[0];
		GameFixture.Tap(Menu + "CardOptFrame4");
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "TABLE_SHOW", ctrl.cardMainClass.CardTableBase)));
		var dialog = Scene.Get<SimpleDialogCtrl>(ctrl, "m_simpleDialogCtrl");
		UILabel msg = dialog.transform.Find("LabelMsg").GetComponent<UILabel>();
		CardDetailDisp detail = null;
		bool DetailOpen() { return (detail = GameObject.Find(Detail.TrimEnd('/'))?.GetComponent<CardDetailDisp>()) != null && detail.gameObject.activeInHierarchy; }

		// An awakened card is set to play in its look from before the awakening: asked first, then kept by the server.
		Pick(ctrl, ids[1]);
		Assert.True(GameFixture.RunUntil(DetailOpen));
		GameFixture.Tap(Detail + "CastOption/SpecialBtn");
		Assert.True(GameFixture.RunUntil(() => dialog.gameObject.activeSelf));
		CardJobs.Press(dialog, 1);
		Assert.True(GameFixture.RunUntil(() => user.GetCardData(ids[1]).showType == 1 && Settled(ctrl, "TABLE_SHOW", ctrl.cardMainClass.CardTableBase)));
		GameFixture.Tap(Detail + "BtnClose");
		Assert.True(GameFixture.RunUntil(() => detail == null));

		// Protect the spare: the server keeps the flag; then the sale is refused with the code's message.
		Pick(ctrl, spare);
		Assert.True(GameFixture.RunUntil(DetailOpen));
		GameFixture.Tap(Detail + "CastOption/LockBtn");
		Assert.True(GameFixture.RunUntil(() => user.GetCardData(spare).isLock == 1 && Settled(ctrl, "TABLE_SHOW", ctrl.cardMainClass.CardTableBase)));
		GameFixture.Tap(Detail + "CastOption/BuyBtn");
		Assert.True(GameFixture.RunUntil(() => dialog.gameObject.activeSelf));
		Assert.Equal("お気に入りのキャストは退団できません", msg.text);
		CardJobs.Press(dialog, 0);
		Assert.NotNull(user.GetCardData(spare));

		// Unprotected, the sale asks first; OK sells it for its price in gacha points.
		int points = user.playerState.gacha + user.GetCardData(spare).price;
		GameFixture.Tap(Detail + "CastOption/LockBtn");
		Assert.True(GameFixture.RunUntil(() => user.GetCardData(spare).isLock == 0 && Settled(ctrl, "TABLE_SHOW", ctrl.cardMainClass.CardTableBase)));
		GameFixture.Tap(Detail + "CastOption/BuyBtn");
		Assert.True(GameFixture.RunUntil(() => dialog.gameObject.activeSelf));
		Assert.Equal("退団確認", dialog.transform.Find("LabelTitle").GetComponent<UILabel>().text);
		Assert.Contains("キャスト 1枚", msg.text);
		CardJobs.Press(dialog, 1);
		Assert.True(GameFixture.RunUntil(() => detail == null && Settled(ctrl, "TABLE_SHOW", ctrl.cardMainClass.CardTableBase)));
		Assert.Null(user.GetCardData(spare));
		Assert.Equal(points, user.playerState.gacha);

		// A card in a team is refused too.
		Pick(ctrl, user.playerDecks[0].cardList[1].cardDataId);
		Assert.True(GameFixture.RunUntil(DetailOpen));
		GameFixture.Tap(Detail + "CastOption/BuyBtn");
		Assert.True(GameFixture.RunUntil(() => dialog.gameObject.activeSelf));
		Assert.Equal("チームに入れているキャストは退団できません", msg.text);
		CardJobs.Press(dialog, 0);
	}

	[Fact]
	public void LessonRaisesTheBaseAsTheLessonScreenForetold()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		user.castingMergBaseCardDataId = 0;
		var ctrl = CardJobs.OpenCardMain();
		var mats = CardJobs.Give(10002, 10003);
		CardMain main = ctrl.cardMainClass;
		GameFixture.Tap(Menu + "CardOptFrame2");
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "MERG_BASE_TOP", main.CardTableBase)));
		ulong baseId = user.playerDecks[0].cardList[0].cardDataId;
		CardData before = user.GetCardData(baseId);
		Pick(ctrl, baseId);
		GameFixture.Tap(Footer + "SettingMergChgBaseFrame/BtnDecide");
		var top = main.MergMainTopBase.GetComponent<MergMainTopBase>();
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "MERG_MAIN", main.MergMainTopBase)));
		// An empty partner slot opens the partner list; two partners, then back to the lesson screen.
		GameFixture.Tap("CardMainPanel/CardMain/MergMainTopBase/ThumbnailListBase/0");
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "MERG_MATERIAL_SELECT", main.CardTableBase)));
		// A card in a team is no partner: its tap is ignored.
		foreach (ulong m in mats.Append(user.playerDecks[0].cardList[1].cardDataId)) Pick(ctrl, m);
		GameFixture.Tap(Footer + "SettingMergChgTgtFrame/BtnDecide");
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "MERG_MAIN", main.MergMainTopBase)));
		Assert.Equal(mats, top.SelectMaterialDataIds);
		string foretold = top.LvUpNumber[0].spriteName;

		// The lesson's animation ends in a white fade, whose finish shows the result.
		GameFixture.Tap("CardMainPanel/CardMain/MergMainTopBase/TriangleDecideBtn/EnableButton");
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "MERG_RESULT", main.ResultBase)));
		CardData after = user.GetCardData(baseId);
		Assert.Equal("cast_num_" + (after.levelNum - before.levelNum), foretold);
		Assert.Equal(user.orderMerg.afterCard.expNum, after.expNum);
		Assert.All(mats, m => Assert.Null(user.GetCardData(m)));
		GameFixture.Tap("CardMainPanel/CardMain/ResultBase/HeaderFrame/ToMusicalBtn");	// the result's music button
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "SelRhythm"));
	}

	[Fact]
	public void TeamsAreRenamedFilledMadeMainResetAndCast()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		var ctrl = CardJobs.OpenCardMain();
		CardMain main = ctrl.cardMainClass;
		GameFixture.Tap(Menu + "CardOptFrame1");
		bool Top() { return Settled(ctrl, "DECK_MAIN", main.DeckMainListBase) && !ctrl.dialogCtrl.gameObject.activeSelf && !ctrl.dialogCtrl.m_guardMask.gameObject.activeSelf; }
		Assert.True(GameFixture.RunUntil(Top));
		var list = main.DeckMainListBase.GetComponent<DeckMainListBase>();
		CardDialogCtrl dialog = ctrl.dialogCtrl;
		UILabel msg = dialog.transform.Find("LabelMsg").GetComponent<UILabel>();
		const string Team = "CardMainPanel/DeckMainListBase/", Dialog = "UI Root (2D)/CardDialog/";
		var first = list.cardDeckFrameList[0].GetComponent<CardDeckFrame>();
		var starters = user.playerDecks[0].cardList.Select(d => d.cardDataId).ToList();
		void Page(string arrow, int to) { GameFixture.Tap(Team + arrow); Assert.True(GameFixture.RunUntil(() => list.DeckSelectIndex == to && !list.isMovingScrollView)); }
		void Open(string button) { GameFixture.Tap(button); Assert.True(GameFixture.RunUntil(() => dialog.gameObject.activeSelf)); }

		// Rename the main team: a name over eight letters is refused with the code's message, the typed name is kept and shown.
		Open(Team + "DeckMainList/0/NameLabelFrame");
		Assert.StartsWith("typed", Program.Type(Dialog + "InputText", "ながいなまえのチーム"));
		GameFixture.Tap(Dialog + "BtnDecide");
		Assert.True(GameFixture.RunUntil(() => msg.text == "\nチーム名は８文字以内で設定してください。" && dialog.gameObject.activeSelf));
		Assert.StartsWith("typed", Program.Type(Dialog + "InputText", "チームA"));
		GameFixture.Tap(Dialog + "BtnDecide");
		Assert.True(GameFixture.RunUntil(() => Top() && user.playerDecks[0].name == "チームA"));
		Assert.Equal("チームA", first.NameLabelFrame.transform.Find("LabelName").GetComponent<UILabel>().text);
		// The main team can't be reset.
		Open(Team + "ButtonListFrame/ResetLabelFrame");
		Assert.Equal("\nメインチームのため、リセットできません。", msg.text);
		GameFixture.Tap(Dialog + "BtnDecide");
		Assert.True(GameFixture.RunUntil(Top));

		// Team 2: recommended cast by music, then made the main team.
		Page("BtnArrowRight", 1);
		Open(Team + "ButtonListFrame/AutoLabelFrame");
		GameFixture.Tap(Dialog + "DeckAutoBtnFrame/BtnMusic");
		Assert.True(GameFixture.RunUntil(() => Top() && user.playerDecks[1].isEnableDeckByRhythm));
		Open(Team + "ButtonListFrame/SelectMainLabelFrame");
		GameFixture.Tap(Dialog + "BtnDecide");
		Assert.True(GameFixture.RunUntil(() => Top() && user.playerDecks[1].mainFlg == DeckData.TYPE.MAIN));
		Assert.NotEqual(DeckData.TYPE.MAIN, user.playerDecks[0].mainFlg);

		// Team 1, no longer main: reset, then cast again card by card (an empty team opens the multiple pick), and made main again.
		Page("BtnArrowLeft", 0);
		Open(Team + "ButtonListFrame/ResetLabelFrame");
		GameFixture.Tap(Dialog + "BtnDecide");
		Assert.True(GameFixture.RunUntil(() => Top() && user.playerDecks[0].cardList.All(d => d.cardDataId == 0)));
		GameFixture.Tap(Team + "DeckMainList/0/CastFrame/0");
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "DECK_CASTING_MULTIPLE", main.CardTableBase)));
		foreach (ulong id in starters) Pick(ctrl, id);
		GameFixture.Tap(Footer + "SettingDeckChgFrame/BtnDecide");
		Assert.True(GameFixture.RunUntil(() => Top() && user.playerDecks[0].isEnableDeckByRhythm));
		Assert.Equal(starters, user.playerDecks[0].cardList.Select(d => d.cardDataId));
		Open(Team + "ButtonListFrame/SelectMainLabelFrame");
		GameFixture.Tap(Dialog + "BtnDecide");
		Assert.True(GameFixture.RunUntil(() => Top() && user.playerDecks[0].mainFlg == DeckData.TYPE.MAIN));

		// Team 2's position change: the centre dragged onto the second slot swaps the two; Decide saves the order, and the team shows it.
		Page("BtnArrowRight", 1);
		var two = user.playerDecks[1].cardList.Select(d => d.cardDataId).ToList();
		GameFixture.Tap(Team + "ButtonListFrame/PositionLabelFrame");
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "DECK_POSITION_CHENGE", main.DeckExchangeBase)));
		const string Slot = "CardMainPanel/CardMain/DeckExchangeBase/cardDeckFrame/CastFrame/";
		Assert.Equal("swiped " + Slot + "0 onto " + Slot + "1", Program.Swipe(new Vector2(300, 300), new Vector2(400, 300), Slot + "0", Slot + "1"));
		ulong Card(string slot) { return GameObject.Find(slot).GetComponent<CardThumbnail>().ThumbnailCardData.dataId; }
		Assert.True(GameFixture.RunUntil(() => Card(Slot + "0") == two[1] && Card(Slot + "1") == two[0]));
		GameFixture.Tap("CardMainPanel/CardMain/DeckExchangeBase/BtnDecide");
		Assert.True(GameFixture.RunUntil(() => Top() && user.playerDecks[1].cardList[0].cardDataId == two[1]));
		Assert.Equal(two[0], user.playerDecks[1].cardList[1].cardDataId);
		Assert.Equal(two[1], Card(Team + "DeckMainList/1/CastFrame/0"));
	}

	// An empty team's multiple pick: a card taken out of the middle moves the later ones up, and their badges show the new numbers.
	[Fact]
	public void TakingACardOutOfAPickRenumbersTheLaterOnes()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		var ids = CardJobs.Give(10001, 10001, 10001);
		var ctrl = CardJobs.OpenCardMain();
		CardMain main = ctrl.cardMainClass;
		GameFixture.Tap(Menu + "CardOptFrame1");
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "DECK_MAIN", main.DeckMainListBase)));
		var list = main.DeckMainListBase.GetComponent<DeckMainListBase>();
		int team = user.playerDecks.FindIndex(d => d.cardList.All(x => x.cardDataId == 0));
		for (int i = 0; i < 7 && list.DeckSelectIndex != team; i++) {
			GameFixture.Tap("CardMainPanel/DeckMainListBase/BtnArrowRight");
			Assert.True(GameFixture.RunUntil(() => !list.isMovingScrollView));
		}
		GameFixture.Tap("CardMainPanel/DeckMainListBase/DeckMainList/" + team + "/CastFrame/0");
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "DECK_CASTING_MULTIPLE", main.CardTableBase)));
		foreach (ulong id in ids) Pick(ctrl, id);
		Pick(ctrl, ids[0]);
		Assert.True(GameFixture.RunUntil(() => !AllBtnControllSystem.IsAllButtonClickCancel));
		string Badge(ulong id) { return main.CardTableBase.GetComponentsInChildren<CardThumbnail>().First(t => t.ThumbnailCardData != null && t.ThumbnailCardData.dataId == id).NumberFrame.spriteName; }
		Assert.Equal("cast_number_mains", Badge(ids[1]));
		Assert.Equal("cast_number_2", Badge(ids[2]));
	}

	[Fact]
	public void TwoCopiesAwakenIntoTheAwakenedCard()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		var ctrl = CardJobs.OpenCardMain();
		var ids = CardJobs.Give(30001, 30001);
		CardMain main = ctrl.cardMainClass;
		GameFixture.Tap(Menu + "CardOptFrame3");
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "AWAKE_BASE_TOP", main.CardTableBase)));
		Pick(ctrl, ids[0]);
		GameFixture.Tap(Footer + "SettingAwakeChgBaseFrame/BtnDecide");
		// The lesson screen takes the other copy as the partner.
		var top = main.AwakeMainTopBase.GetComponent<AwakeMainTopBase>();
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "AWAKE_MAIN", main.AwakeMainTopBase)));
		Assert.Equal(ids[1], top.SelectMaterialDataId);

		GameFixture.Tap("CardMainPanel/CardMain/AwakeMainTopBase/TriangleDecideBtn/EnableButton");
		Assert.True(GameFixture.RunUntil(() => Settled(ctrl, "AWAKE_RESULT", main.ResultBase)));
		Assert.Equal("メイクアップ結果", main.ResultBase.transform.Find("HeaderFrame/TitleFrame/NameLabel").GetComponent<UILabel>().text);
		Assert.Equal(40001, user.GetCardData(user.orderAwake.afterCard.dataId).mstId);
		Assert.All(ids, id => Assert.Null(user.GetCardData(id)));
	}
}
