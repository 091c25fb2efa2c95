using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// Issue 13's scenes: the logged-in player they need.
public static class Jobs13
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
		object player = server.GetType("GameServer.Store").GetMethod("BySid").Invoke(null, new object[] { Singleton<UserStatus>.GetInstance().sKey.sid });
		MethodInfo add = server.GetType("GameServer.Api").GetMethod("NewCard", BindingFlags.Static | BindingFlags.NonPublic);
		var ids = new List<ulong>();
		foreach (int m in mstIds) { object c = add.Invoke(null, new[] { player, m }); ids.Add((ulong)c.GetType().GetField("dataId").GetValue(c)); }
		MonoSingleton<RequestManager>.GetInstance().RequestCardList(true);
		Assert.True(GameFixture.RunUntil(() => !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		return ids;
	}

	// A tap on the shown dialog's button N (its handler as the dialog's prefab wires it), then its close.
	public static void Press(SimpleDialogCtrl dialog, int n)
	{
		Transform box = dialog.transform.Find("ContainerBtn");
		UIButtonCustom b = Enumerable.Range(0, box.childCount).Select(box.GetChild).First(t => t.name == n.ToString() && t.gameObject.activeSelf).GetComponent<UIButtonCustom>();
		if (!b.onClick.Exists(e => e.methodName == "OnClickButton")) EventDelegate.Add(b.onClick, new EventDelegate(dialog, "OnClickButton"));
		Assert.True(GameFixture.RunUntil(() => !AllBtnControllSystem.IsAllButtonClickCancel));
		Assert.StartsWith("tapped", Program.Tap("UI Root (2D)/DialogPanelSimple/Dialog/ContainerBtn/" + n));
		Assert.True(GameFixture.RunUntil(() => !dialog.gameObject.activeSelf, 300));
	}

	public static string Step(Object ctrl) { return ctrl.GetType().GetField("m_step", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ctrl).ToString(); }
}

[Collection("game")]
public class CardTests
{
	[Fact]
	public void CardMenuOpensTheCastListOfOwnedCards()
	{
		Jobs13.Ready();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Program.Open("CardMain");
		var ctrl = Object.FindObjectOfType<CardMainController>();
		Assert.True(GameFixture.RunUntil(() => Jobs13.Step(ctrl) == "MAIN"));
		Assert.NotEmpty(user.cardStock);
		Assert.Equal(7, user.playerDecks.Count);

		// Lesson with the base kept from an earlier pick and no partner: the decide button says a partner is missing.
		user.castingMergBaseCardDataId = user.cardStock[0].dataId;
		ctrl.cardMainClass.PressOpenMergShow();
		MergMainTopBase top = null;
		Assert.True(GameFixture.RunUntil(() => Jobs13.Step(ctrl) == "MERG_MAIN" && (top = Object.FindObjectOfType<MergMainTopBase>()) != null, 600));
		Assert.Equal(user.cardStock[0].levelNum.ToString(), top.LabelList[0].text);
		top.OnClickDecide();
		var dialog = (SimpleDialogCtrl)typeof(MergMainTopBase).GetField("mDialogCtrl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(top);
		Assert.Equal("レッスン相手を選択してください。", dialog.transform.Find("LabelMsg").GetComponent<UILabel>().text);

		ctrl.SetReturn();
		Assert.True(GameFixture.RunUntil(() => Jobs13.Step(ctrl) == "MAIN", 600));
		ctrl.cardMainClass.PressOpenTableShow();
		Assert.True(GameFixture.RunUntil(() => Jobs13.Step(ctrl) == "TABLE_SHOW" && ctrl.cardMainClass.CardTableBase.activeInHierarchy, 600));
		Transform header = ctrl.cardMainClass.CardTableBase.transform.Find("HeaderFrame");
		Assert.Equal("キャスト一覧", header.Find("TitleLabelFrame/Label").GetComponent<UILabel>().text);
		Assert.Equal("パフォーマンス", header.Find("SortPanel/ButtonContainer/MainButton/ButtonImage/ButtonLabel").GetComponent<UILabel>().text);
	}

	static CardMainController Open()
	{
		Program.Open("CardMain");
		var ctrl = Object.FindObjectOfType<CardMainController>();
		Assert.True(GameFixture.RunUntil(() => Jobs13.Step(ctrl) == "MAIN"));
		return ctrl;
	}

	static bool Shows(CardMainController ctrl, string step, GameObject screen) { return Jobs13.Step(ctrl) == step && screen.activeInHierarchy && !ctrl.cardMainClass.GuardMask.activeSelf; }

	// A tap on the card's thumbnail in the list (its button's handler).
	static void Pick(CardMainController ctrl, ulong id)
	{
		ctrl.cardMainClass.CardTableBase.GetComponentsInChildren<CardThumbnail>().First(t => t.ThumbnailCardData != null && t.ThumbnailCardData.dataId == id).PressSelectThumbnail();
	}

	[Fact]
	public void ProtectedCardIsNotSoldAndAnUnprotectedOneIs()
	{
		var rm = Jobs13.Ready();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		var ids = Jobs13.Give(10001, 40001);
		ulong spare = ids[0];
		var ctrl = Open();
		ctrl.cardMainClass.PressOpenTableShow();
		Assert.True(GameFixture.RunUntil(() => Shows(ctrl, "TABLE_SHOW", ctrl.cardMainClass.CardTableBase), 600));
		var dialog = Scene.Get<SimpleDialogCtrl>(ctrl, "m_simpleDialogCtrl");
		UILabel msg = dialog.transform.Find("LabelMsg").GetComponent<UILabel>();

		// An awakened card is set to play in its look from before the awakening: asked first, then kept by the server.
		Pick(ctrl, ids[1]);
		var detail = Object.FindObjectOfType<CardDetailDisp>();
		detail.OnPressSpecial();
		Jobs13.Press(dialog, 1);
		Assert.True(GameFixture.RunUntil(() => ctrl.Mode == CardMainController.MODE.TABLE_SHOW && !rm.GetIsRequesting() && user.GetCardData(ids[1]).showType == 1, 600));
		detail.OnPressDecide();
		Assert.True(GameFixture.RunUntil(() => detail == null));

		Pick(ctrl, spare);
		detail = Object.FindObjectOfType<CardDetailDisp>();

		// Protect it: the server keeps the flag; then the sale is refused with the code's message.
		detail.OnPressLock();
		Assert.True(GameFixture.RunUntil(() => ctrl.Mode == CardMainController.MODE.TABLE_SHOW && !rm.GetIsRequesting() && user.GetCardData(spare).isLock == 1, 600));
		detail.OnPressBuy();
		Assert.Equal("お気に入りのキャストは退団できません", msg.text);
		Jobs13.Press(dialog, 0);
		Assert.NotNull(user.GetCardData(spare));

		// Unprotected, the sale asks first; OK sells it for its price in gacha points.
		int points = user.playerState.gacha + user.GetCardData(spare).price;
		detail.OnPressLock();
		Assert.True(GameFixture.RunUntil(() => ctrl.Mode == CardMainController.MODE.TABLE_SHOW && !rm.GetIsRequesting() && user.GetCardData(spare).isLock == 0, 600));
		detail.OnPressBuy();
		Assert.Equal("退団確認", dialog.transform.Find("LabelTitle").GetComponent<UILabel>().text);
		Jobs13.Press(dialog, 1);
		Assert.True(GameFixture.RunUntil(() => user.GetCardData(spare) == null && !rm.GetIsRequesting() && detail == null, 600));
		Assert.Equal(points, user.playerState.gacha);

		// A card in a team is refused too.
		Pick(ctrl, user.playerDecks[0].cardList[1].cardDataId);
		Object.FindObjectOfType<CardDetailDisp>().OnPressBuy();
		Assert.Equal("チームに入れているキャストは退団できません", msg.text);
		Jobs13.Press(dialog, 0);
	}

	[Fact]
	public void LessonRaisesTheBaseAsTheLessonScreenForetold()
	{
		Jobs13.Ready();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		var mats = Jobs13.Give(10002, 10003);
		user.castingMergBaseCardDataId = 0;
		var ctrl = Open();
		CardMain main = ctrl.cardMainClass;
		main.PressOpenMergShow();
		Assert.True(GameFixture.RunUntil(() => Shows(ctrl, "MERG_BASE_TOP", main.CardTableBase), 600));
		ulong baseId = user.playerDecks[0].cardList[0].cardDataId;
		CardData before = user.GetCardData(baseId);
		Pick(ctrl, baseId);
		main.CardListCtrl.PressCardDecide();
		var top = main.MergMainTopBase.GetComponent<MergMainTopBase>();
		Assert.True(GameFixture.RunUntil(() => Shows(ctrl, "MERG_MAIN", main.MergMainTopBase), 600));
		// An empty partner slot opens the partner list; two partners, then back to the lesson screen.
		top.onPressCardThumbnail(0, null);
		Assert.True(GameFixture.RunUntil(() => Shows(ctrl, "MERG_MATERIAL_SELECT", main.CardTableBase), 600));
		// A card in a team is no partner: its tap is ignored.
		foreach (ulong m in mats.Append(user.playerDecks[0].cardList[1].cardDataId)) Pick(ctrl, m);
		main.CardListCtrl.PressCardDecide();
		Assert.True(GameFixture.RunUntil(() => Shows(ctrl, "MERG_MAIN", main.MergMainTopBase), 600));
		Assert.Equal(mats, top.SelectMaterialDataIds);
		string foretold = top.LvUpNumber[0].spriteName;

		// The animation's white fade ends in the result (its prefab wires the fade's finish).
		var anim = main.MergMainAnimBase.GetComponent<MergMainAnimBase>();
		EventDelegate.Add(anim.whiteFillter.onFinished, anim.OnFinishedFadeToResult);
		top.OnClickDecide();
		Assert.True(GameFixture.RunUntil(() => Shows(ctrl, "MERG_RESULT", main.ResultBase), 900));
		CardData after = user.GetCardData(baseId);
		Assert.Equal("cast_num_" + (after.levelNum - before.levelNum), foretold);
		Assert.Equal(user.orderMerg.afterCard.expNum, after.expNum);
		Assert.All(mats, m => Assert.Null(user.GetCardData(m)));
	}

	// The team screen on team i (its scroll bar's change handler), then the controller back on the team top.
	static void Page(DeckMainListBase list, int i) { list.ScrollBar.value = i / 6f; list.onValueChangeDeckScrollBar(); }
	static void Close(CardDialogCtrl dialog, System.Action button) { button(); Assert.True(GameFixture.RunUntil(() => !dialog.gameObject.activeSelf, 300)); }
	static bool Top(CardMainController ctrl) { return ctrl.Mode == CardMainController.MODE.DECK_MAIN && Shows(ctrl, "DECK_MAIN", ctrl.cardMainClass.DeckMainListBase) && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(); }

	[Fact]
	public void TeamsAreRenamedFilledMadeMainResetAndCast()
	{
		Jobs13.Ready();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		var ctrl = Open();
		CardMain main = ctrl.cardMainClass;
		main.PressOpenDeckMain();
		Assert.True(GameFixture.RunUntil(() => Top(ctrl), 600));
		var list = main.DeckMainListBase.GetComponent<DeckMainListBase>();
		CardDialogCtrl dialog = ctrl.dialogCtrl;
		var first = list.cardDeckFrameList[0].GetComponent<CardDeckFrame>();
		var starters = user.playerDecks[0].cardList.Select(d => d.cardDataId).ToList();

		// Rename the main team: the typed name is kept and shown.
		first.PressOpenDeckRename();
		dialog.GetInputTextUI().value = "チームA";
		Close(dialog, dialog.OnClickBtnDecide);
		Assert.True(GameFixture.RunUntil(() => Top(ctrl) && user.playerDecks[0].name == "チームA", 600));
		Assert.Equal("チームA", first.NameLabelFrame.transform.Find("LabelName").GetComponent<UILabel>().text);
		// The main team can't be reset.
		list.onPressResetCasting();
		Assert.Equal("\nメインチームのため、リセットできません。", dialog.transform.Find("LabelMsg").GetComponent<UILabel>().text);
		Close(dialog, dialog.OnClickBtnDecide);

		// Team 2: recommended cast by music, then made the main team.
		Page(list, 1);
		list.onPressAutoCasting();
		Close(dialog, dialog.OnClickMusic);
		Assert.True(GameFixture.RunUntil(() => Top(ctrl) && user.playerDecks[1].isEnableDeckByRhythm, 600));
		list.onPressSelectMainCasting();
		Close(dialog, dialog.OnClickBtnDecide);
		Assert.True(GameFixture.RunUntil(() => Top(ctrl) && user.playerDecks[1].mainFlg == DeckData.TYPE.MAIN && user.playerDecks[0].mainFlg != DeckData.TYPE.MAIN, 600));

		// Team 1, no longer main: reset, then cast again card by card (an empty team opens the multiple pick), and made main again.
		Page(list, 0);
		list.onPressResetCasting();
		Close(dialog, dialog.OnClickBtnDecide);
		Assert.True(GameFixture.RunUntil(() => Top(ctrl) && user.playerDecks[0].cardList.All(d => d.cardDataId == 0), 600));
		list.onPressCardThumbnail(0, null);
		Assert.True(GameFixture.RunUntil(() => Shows(ctrl, "DECK_CASTING_MULTIPLE", main.CardTableBase), 600));
		foreach (ulong id in starters) Pick(ctrl, id);
		main.CardListCtrl.PressCardDecide();
		Assert.True(GameFixture.RunUntil(() => Top(ctrl) && user.playerDecks[0].isEnableDeckByRhythm, 600));
		Assert.Equal(starters, user.playerDecks[0].cardList.Select(d => d.cardDataId));
		list.onPressSelectMainCasting();
		Close(dialog, dialog.OnClickBtnDecide);
		Assert.True(GameFixture.RunUntil(() => Top(ctrl) && user.playerDecks[0].mainFlg == DeckData.TYPE.MAIN, 600));
	}

	[Fact]
	public void TwoCopiesAwakenIntoTheAwakenedCard()
	{
		Jobs13.Ready();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		var ids = Jobs13.Give(30001, 30001);
		var ctrl = Open();
		CardMain main = ctrl.cardMainClass;
		main.PressOpenAwakeShow();
		Assert.True(GameFixture.RunUntil(() => Shows(ctrl, "AWAKE_BASE_TOP", main.CardTableBase), 600));
		Pick(ctrl, ids[0]);
		main.CardListCtrl.PressCardDecide();
		// The lesson screen takes the other copy as the partner.
		var top = main.AwakeMainTopBase.GetComponent<AwakeMainTopBase>();
		Assert.True(GameFixture.RunUntil(() => Shows(ctrl, "AWAKE_MAIN", main.AwakeMainTopBase), 600));
		Assert.Equal(ids[1], top.SelectMaterialDataId);

		var anim = main.AwakeMainAnimBase.GetComponent<AwakeMainAnimBase>();
		EventDelegate.Add(anim.whiteFillter.onFinished, anim.OnFinishedFadeToResult);
		top.OnClickDecide();
		Assert.True(GameFixture.RunUntil(() => Shows(ctrl, "AWAKE_RESULT", main.ResultBase), 900));
		Assert.Equal("メイクアップ結果", main.ResultBase.transform.Find("HeaderFrame/TitleFrame/NameLabel").GetComponent<UILabel>().text);
		Assert.Equal(40001, user.GetCardData(user.orderAwake.afterCard.dataId).mstId);
		Assert.All(ids, id => Assert.Null(user.GetCardData(id)));
	}
}
