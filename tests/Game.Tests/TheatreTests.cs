using UnityEngine;
using Xunit;

[Collection("game")]
public class TheatreTests
{
	[Fact]
	public void VisitingAFriendsTheatreLoadsItAndRecordsTheVisit()
	{
		string hostId = EtcScene.NewPlayerWithDeck("劇場の主");
		EtcScene.NewPlayerWithDeck("訪問者");
		EtcScene.LoadPlayer();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		r.RequestFindFriendByPublicId(hostId, true, true, true);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting() && user.findFriends != null));

		// The visitors' list hands the chosen player on as FriendGoListCtrl does without the home's controller.
		MenuController.SetFriendTheaterData(new MenuController.FriendTheaterData { friendData = Assert.Single(user.findFriends) });
		Application.LoadLevel("FriendTheatre");
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "FriendTheatre"));
		FriendTheatreController theatre = Object.FindObjectOfType<FriendTheatreController>();
		FriendTheatreMenuMain menu = null;
		Assert.True(GameFixture.RunUntil(() => Scene.Get<object>(theatre, "m_sceneMode").ToString() == "MAIN"
			&& (menu = Scene.Get<FriendTheatreMenuMain>(theatre, "m_friendTheaterMenu")) != null && Scene.Get<object>(menu, "m_dispHeader") != null));
		Assert.Equal("劇場の主", menu.transform.Find("Header/Title/Name").GetComponent<UILabel>().text);

		user.findFriends = null;
		r.RequestFindFriendByPublicId(hostId, true, true, true);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting() && user.findFriends != null));
		Assert.True(Assert.Single(user.findFriends).visit);
		Program.Open("Title");
	}

	// A new player who took today's login bonus opens the home theatre: it goes straight to MAIN, the first visitor's drop is due
	// at once, grows as fruit, and a swipe over it (as DragHitFruit hands it on) harvests it into the player's EP.
	[Fact]
	public void DueVisitorDropIsHarvested()
	{
		EtcScene.NewPlayerWithDeck("収穫の主");
		UserStatus user = Singleton<UserStatus>.GetInstance();
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		r.RequestPlayerLoginBonus(true, true, false);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting()));
		MenuController menu = HomeTests.OpenHome();
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.MAIN));
		VisitorMain visitor = (VisitorMain)Singleton<TheaterComponent>.GetInstance().activeVisitorList[0];
		Assert.True(GameFixture.RunUntil(() => visitor.IsFruit()));
		int ep = user.playerState.emotional, gain = visitor.GetVisitorData().assetNum;
		menu.TheaterMode = MenuController.THEATER_MODE.GET_FRUIT;
		menu.OrderFruitGetIndexList(visitor.GetVisitorData().index);
		menu.TheaterMode = MenuController.THEATER_MODE.GET_EFFECT;
		Assert.True(GameFixture.RunUntil(() => user.playerState.emotional == ep + gain && !r.GetIsRequesting()));
		Program.Open("Title");
	}
}
