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

		FriendTheatreMenuMain menu = EtcScene.VisitTheatre(Assert.Single(user.findFriends));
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

	// A new player who took today's login bonus, in the home theatre's MAIN.
	static MenuController TheatreMain(string name)
	{
		EtcScene.NewPlayerWithDeck(name);
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		r.RequestPlayerLoginBonus(true, true, false);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting()));
		MenuController menu = HomeTests.OpenHome();
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.MAIN));
		return menu;
	}

	// The layout from the theatre menu: a second plant (one owned, not on sale) is refused with its message; the plant moved from
	// interior place 0 to 5 is confirmed in the common dialog (its closing tween runs the close callback, back to LAYOUT, then the
	// positive one, to MAIN), and on leaving LAYOUT_DISPOFF the deck is sent and the server keeps it.
	[Fact]
	public void LayoutChangeIsConfirmedAndSaved()
	{
		MenuController menu = TheatreMain("配置の主");
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		menu.GetTheaterMenuMain().OnClickMenuChangeMode();
		menu.OnClickLayout();
		LayoutMain layout = null;
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.LAYOUT
			&& (layout = Object.FindObjectOfType<LayoutMain>()) != null && Scene.Get<object>(layout, "m_avatorObjectList") != null));
		EtcScene.Press("TabInterior_4", layout.OnClickTab);
		EtcScene.Press("avatorFrame_0_0", layout.OnDecideAvator);
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.LAYOUT_INTERIOR));
		DialogCtrl dialog = menu.GetDialogCtrl();
		EtcScene.Press("PlaceB_5", layout.OnClickedSelectPlaceBtn);
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.LAYOUT_CHECK));
		Assert.Equal("このインテリアは非売品です", dialog.transform.Find("LabelTitle").GetComponent<UILabel>().text);
		dialog.OnClickBtnDecide();
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.LAYOUT_INTERIOR));
		EtcScene.Press("PlaceA_0", layout.OnClickedSelectPlaceBtn);
		EtcScene.Press("PlaceB_5", layout.OnClickedSelectPlaceBtn);
		layout.OnClickBtnNext();
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.LAYOUT));
		layout.OnClickBtnDecide();
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.LAYOUT_CHECK));
		Assert.Equal("レイアウト変更", dialog.transform.Find("LabelTitle").GetComponent<UILabel>().text);
		dialog.OnClickBtnDecide();
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.MAIN && !r.GetIsRequesting()));

		UserStatus user = Singleton<UserStatus>.GetInstance();
		user.theatreDeck = null;
		r.RequestTheatreAvatarDeckData(0, false, true, true);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting() && user.theatreDeck != null));
		Assert.Equal(new[] { 0, 0, 0, 0, 0, user.interiorList[0].id, 0, 0, 0, 0, 0, 0 }, user.theatreDeck.interiorId);
		Program.Open("Title");
	}

	// A player past the guided visit goes backstage from the home: once it has faded in, the first tap on a door knocks, the knock's
	// end opens it with the character's greeting, and a second tap on it takes the player to the gift scene for that character.
	[Fact]
	public void BackstageDoorKnocksOpenThenLeadsToTheGift()
	{
		MenuController menu = TheatreMain("楽屋の主");
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		r.RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN008, false, true, false);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting() && user.IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN008)));
		menu.OnClickBackstage();
		BackstageMain backstage = null;
		Assert.True(GameFixture.RunUntil(() => (menu = Object.FindObjectOfType<MenuController>()) != null
			&& menu.TheaterMode == MenuController.THEATER_MODE.BACKSTAGE && (backstage = Object.FindObjectOfType<BackstageMain>()) != null
			&& !Scene.Get<bool>(menu.GetFadeCtrl(), "m_isDisp") && !r.GetIsRequesting()));
		UIButton.current = backstage.transform.Find("Door_1").GetComponent<UIButton>();
		backstage.OnClickDoor();
		Transform comment = Object.FindObjectOfType<BackstageMenuMain>().transform.Find("Comment/NameLabel");
		Assert.True(GameFixture.RunUntil(() => comment.GetComponent<UILabel>().text != ""));
		GiftData.GiftChar chara = user.giftCharList[1];
		Assert.Equal(user.characterList.Find(c => c.characterId == chara.characterId).name, comment.GetComponent<UILabel>().text);
		Assert.Equal(chara.message, comment.Find("TextLabel").GetComponent<UILabel>().text);
		backstage.OnClickDoor();
		UIButton.current = null;
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "GiftMain"));
		var charaId = typeof(GiftMainController).GetField("m_GiftCharaID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		Assert.Equal(chara.characterId, charaId.GetValue(null));
		Program.Open("Title");
	}
}
