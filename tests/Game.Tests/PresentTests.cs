using UnityEngine;
using Xunit;

[Collection("game")]
public class PresentTests
{
	const string List = "PresentBoxSceneController/sceneMain/PresentBoxListPanel/";
	const string Cell = List + "ScrollListBuilderBase/BuildScrollList/0/Cell_0/";

	// Another day: Home's login bonus puts a present in the box (and fetches the box and its history anew); its button opens it.
	static PresentBoxListMain BoxOfANewDay()
	{
		Jobs.Record("loginBonusDay", d => d - 1);
		HomeTests.OpenHome();
		GameFixture.Tap(Jobs.Home + "MenuHomeMain/RightAnchor/BoxBtnBase/BtnPresent");
		PresentBoxListMain list = null;
		Assert.True(GameFixture.RunUntil(() => (list = Object.FindObjectOfType<PresentBoxListMain>()) != null && list.isActiveAndEnabled
			&& GameFixture.Shown(List + "HistoryTab") && Scene.Get<ScrollListBuilder>(list, "m_scrollView").IsInit && Jobs.Idle()));
		Assert.Empty(Object.FindObjectsOfType<MenuDialogCtrl>());	// the menu dialog stays closed
		return list;
	}

	// A card the player never had is put in the box before the day's present (so it is next in the box after it); received, it shows
	// the card's first scene, whose skip leads back to the box.
	[Fact]
	public void ReceivingAPresentTakesItOutOfTheBoxToThePlayerAndItsHistory()
	{
		Scene.Booted();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true);
		Assert.True(GameFixture.RunUntil(() => Jobs.Idle() && user.cardPictorialTable != null));
		CardData card = System.Linq.Enumerable.First(System.Linq.Enumerable.Cast<CardData>(user.cardPictorialTable.Values), c => c.totalNum == 0 && c.storyNewbieMstId != 0);
		typeof(GameServer.Server).Assembly.GetType("GameServer.Api").GetMethod("Gift", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
			.Invoke(null, new object[] { Jobs.Player(), 2, card.mstId, 1, "" });
		PresentBoxListMain box = BoxOfANewDay();
		Assert.False(GameFixture.Shown("PresentBoxSceneController/sceneMain/CardNewbiePanel/cardNewbieScenePrefab"));
		int count = user.presentBoxList.Count;
		PresentBoxData first = user.presentBoxList[0];
		string name = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster(first.asset.AssetType, first.asset.assetId);
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Cell + "ReceiveBtn") && GameFixture.Label(Cell + "TitleLabel").StartsWith(name + " x")));
		Assert.Contains("ログインボーナス", GameFixture.Label(Cell + "DetailLabel"));

		// Its receive button: the box loses it and the done dialog names it; its OK closes it.
		GameFixture.Tap(Cell + "ReceiveBtn");
		Assert.True(GameFixture.RunUntil(() => user.presentBoxList.Count == count - 1 && GameFixture.Shown("PresentBoxSceneController/dialogBuilder/BtnBase") && Jobs.Idle()));
		Assert.Equal("受け取り完了", GameFixture.Label("PresentBoxSceneController/dialogBuilder/TitleBaseLabel"));
		Assert.DoesNotContain(user.presentBoxList, p => p.id == first.id);
		GameFixture.Tap("PresentBoxSceneController/dialogBuilder/BtnBase");

		// At once, the history tab lists it.
		Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown("PresentBoxSceneController/dialogBuilder/BtnBase") && Jobs.Idle()));
		GameFixture.Tap(List + "HistoryTab");
		Assert.True(GameFixture.RunUntil(() => user.presentBoxLog.Exists(p => p.id == first.id) && GameFixture.Shown(Cell + "TitleLabel")
			&& GameFixture.Label(Cell + "TitleLabel").StartsWith(name + " x")));

		Assert.True(GameFixture.RunUntil(() => Scene.Get<ScrollListBuilder>(box, "m_scrollView").IsInit));
		GameFixture.Tap(List + "PresentTab");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Cell + "TitleLabel") == Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster(AssetData.TYPE.CARD, card.mstId) + " x1"));
		GameFixture.Tap(Cell + "ReceiveBtn");
		GameFixture.Tap("PresentBoxSceneController/sceneMain/CardNewbiePanel/CardNewbieScene/SkipButton");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown("PresentBoxSceneController/dialogBuilder/BtnBase") && GameFixture.Shown(List + "PresentTab")));
		Jobs.Leave();
	}
}
