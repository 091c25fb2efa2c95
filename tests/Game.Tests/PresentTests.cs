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
		Jobs12.Record("loginBonusDay", d => d - 1);
		HomeTests.OpenHome();
		GameFixture.Tap(Jobs12.Home + "MenuHomeMain/RightAnchor/BoxBtnBase/BtnPresent");
		PresentBoxListMain list = null;
		Assert.True(GameFixture.RunUntil(() => (list = Object.FindObjectOfType<PresentBoxListMain>()) != null && list.isActiveAndEnabled
			&& GameFixture.Shown(List + "HistoryTab") && Scene.Get<ScrollListBuilder>(list, "m_scrollView").IsInit && Jobs12.Idle()));
		Assert.Empty(Object.FindObjectsOfType<MenuDialogCtrl>());	// the menu dialog stays closed
		return list;
	}

	[Fact]
	public void ReceivingAPresentTakesItOutOfTheBoxToThePlayerAndItsHistory()
	{
		BoxOfANewDay();
		Assert.False(GameFixture.Shown(List + "cardNewbieScenePrefab"));
		UserStatus user = Singleton<UserStatus>.GetInstance();
		int count = user.presentBoxList.Count;
		PresentBoxData first = user.presentBoxList[0];
		string name = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster(first.asset.AssetType, first.asset.assetId);
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Cell + "ReceiveBtn") && GameFixture.Label(Cell + "TitleLabel").StartsWith(name + " x")));
		Assert.Contains("ログインボーナス", GameFixture.Label(Cell + "DetailLabel"));

		// Its receive button: the box loses it and the done dialog names it; its OK closes it.
		GameFixture.Tap(Cell + "ReceiveBtn");
		Assert.True(GameFixture.RunUntil(() => user.presentBoxList.Count == count - 1 && GameFixture.Shown("PresentBoxSceneController/dialogBuilder/BtnBase") && Jobs12.Idle()));
		Assert.Equal("受け取り完了", GameFixture.Label("PresentBoxSceneController/dialogBuilder/TitleBaseLabel"));
		Assert.DoesNotContain(user.presentBoxList, p => p.id == first.id);
		GameFixture.Tap("PresentBoxSceneController/dialogBuilder/BtnBase");

		// At once, the history tab lists it.
		Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown("PresentBoxSceneController/dialogBuilder/BtnBase") && Jobs12.Idle()));
		GameFixture.Tap(List + "HistoryTab");
		Assert.True(GameFixture.RunUntil(() => user.presentBoxLog.Exists(p => p.id == first.id) && GameFixture.Shown(Cell + "TitleLabel")
			&& GameFixture.Label(Cell + "TitleLabel").StartsWith(name + " x")));
		Jobs12.Leave();
	}
}
