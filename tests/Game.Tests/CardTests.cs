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
}
