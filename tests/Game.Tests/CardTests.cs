using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// Issue 13's scenes: scene and prefab content their code reaches (the lead may move these into the player's scene list).
public static class Jobs13
{
	static bool registered;

	public static void Register()
	{
		if (registered) return;
		registered = true;
		var sort = new List<string>();
		for (int i = 0; i < 12; i++) sort.Add("CmnWindowPanel/BaseSprite/SortContainer/SortBtn" + i + "=UIButtonCustom");
		EngineHost.RegisterContent("SortPanelController", sort.ToArray());
		EngineHost.RegisterContent("CardMain", "CardTableBase/HeaderFrame/SortPanel=SortPanelController",
			"MergMainTopBase=MergMainTopBase;LabelList=#6;ThumbList=#10;GaugeExpList=#2;LvUpNumber=#2");
		EngineHost.RegisterContent("CharaProfileMainBaseMain", "CharaFrame/CharaTex=TweenPosition", "CharaFrame/CharaTex=TweenPosition;tweenGroup=1",
			"CharaFrame/NamePlate=TweenPosition", "CharaFrame/NamePlate=TweenPosition;tweenGroup=1");
		Scene("Album", "AlbumController/m_albumBase=AlbumBaseMain", "AlbumController/m_albumBase/ThumbnailBase=ThumbnailBaseMain", "-m_albumBase");
		Scene("CastTree", "CastTreeController/sceneMain/CastTreeBase=CastTreeBaseMain", "-sceneMain");
		Scene("CharaProfile", "CharaProfileController/m_sceneBase/CharaProfileMain=CharaProfileMainBaseMain", "-m_sceneBase", "-m_castView");
	}

	static void Scene(string name, params string[] content)
	{
		var roots = new List<string> { "AdxSoundManager=AdxSoundManager", "SystemDialogController=SystemDialogController" };
		foreach (string[] s in Program.Scenes)
			if (s[0] == name) for (int i = 1; i < s.Length; i++) roots.Add(s[i]);
		roots.AddRange(content);
		EngineHost.RegisterScene(name, roots.ToArray());
	}

	// The logged-in player with the card master and the starter unit, no request in flight.
	public static RequestManager Ready()
	{
		Register();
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
