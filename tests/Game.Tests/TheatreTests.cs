using UnityEngine;
using Xunit;

[Collection("game")]
public class TheatreTests
{
	const string M = "UI Root (2D)/Camera/MenuController/m_menuPanel/", Menu = M + "TheaterMenuMain/LeftAnchor/MenuBase",
		Friend = "FriendTheatreController/sceneMain/MenuPanel/TheaterMenuFriendMain/";

	// Two friends: one opens the home theatre's menu, its friends' theatres, and visits the other's theatre. The visit is recorded; a
	// cheer stamp picked and placed on the stage is sent once the stamp's animation ends, and its answer (the leader's words, the gacha
	// points) is shown.
	[Fact]
	public void FriendsTheatreIsVisitedAndACheerStampSent()
	{
		string fanId = EtcScene.NewPlayerWithDeck("応援者");
		string fanUuid = PlayerPrefs.GetString("GaiaUserUUID");
		string hostId = EtcScene.NewPlayerWithDeck("応援される主");
		EtcScene.RequestFriend(fanId);
		EtcScene.AcceptAs(fanUuid, "応援される主");
		MenuController menu = TheatreMain();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		GameFixture.Tap(Menu);
		GameFixture.Tap(Menu + "/Menu01Base");
		string cell = M + "FriendGoListDialog/ListFriend/ScrollListBuilderBase/BuildScrollList/0/Cell_0/";
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(cell + "VisitBtn") != null && GameFixture.Label(cell + "LabelName") == "応援される主"));
		GameFixture.Tap(cell + "VisitBtn");
		FriendTheatreController theatre = null;
		Assert.True(GameFixture.RunUntil(() => (theatre = Object.FindObjectOfType<FriendTheatreController>()) != null
			&& Scene.Get<object>(theatre, "m_sceneMode").ToString() == "MAIN" && GameObject.Find(Friend + "Footer/FunctionFriend/BtnCheer") != null));
		Assert.Equal("応援される主", GameFixture.Label(Friend + "Header/Title/Name"));
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		user.findFriends = null;
		r.RequestFindFriendByPublicId(hostId, true, true, true);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting() && user.findFriends != null));
		Assert.True(Assert.Single(user.findFriends).visit);

		GameFixture.Tap(Friend + "Footer/FunctionFriend/BtnCheer");
		GameFixture.Tap(Friend + "StampSelect/LayoutPanel/2");
		Assert.True(GameObject.Find(Friend + "StampSelect/LayoutPanel/2/SelectFrame").activeSelf);
		GameFixture.Tap(Friend + "StampSelect/TapArea");
		Assert.Equal(2, Object.FindObjectOfType<FriendTheatreStampSelectMain>().GetSetStampInfo().stampId);
		Assert.True(GameFixture.RunUntil(() => user.orderCheer != null && GameObject.Find(Friend + "CheerAnimation") != null));
		Assert.Equal(user.orderCheer.talkText, GameFixture.Label(Friend + "CheerAnimation/Comment/Label"));
		Assert.Equal("ガチャＰｔを10ＧＥＴ！", GameFixture.Label(Friend + "CheerAnimation/InfoGet/LabelFront") + GameFixture.Label(Friend + "CheerAnimation/InfoGet/LabelNum")
			+ GameFixture.Label(Friend + "CheerAnimation/InfoGet/LabelBack"));
		Program.Open("Title");
	}

	// A new player in the home theatre: the first visitor's drop is due at once and grows above the visitor; a touch on it (DragHitFruit
	// reads the touch) harvests it into the player's EP, and the theatre goes back to MAIN.
	[Fact]
	public void DueVisitorDropIsHarvestedByATouch()
	{
		EtcScene.NewPlayerWithDeck("収穫の主");
		MenuController menu = TheatreMain();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		VisitorMain visitor = (VisitorMain)Singleton<TheaterComponent>.GetInstance().activeVisitorList[0];
		Assert.True(GameFixture.RunUntil(() => visitor.IsFruit()));
		int ep = user.playerState.emotional, gain = visitor.GetVisitorData().assetNum;
		Vector3 at = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>().WorldToScreenPoint(visitor.transform.Find("Fruit").position);
		Program.Touch(new Vector2(at.x, at.y), 1);
		Assert.True(GameFixture.RunUntil(() => user.playerState.emotional == ep + gain && menu.TheaterMode == MenuController.THEATER_MODE.MAIN
			&& !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		Program.Open("Title");
	}

	// The current player, who took today's login bonus, in the home theatre's MAIN.
	static MenuController TheatreMain()
	{
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		r.RequestPlayerLoginBonus(true, true, false);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting()));
		MenuController menu = HomeTests.OpenHome();
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.MAIN));
		return menu;
	}

	// The layout from the theatre menu: the plant (owned once, not on sale) is moved from wall place 0 to 2. Placing a second one first is
	// refused with its message; the move is confirmed in the common dialog and, on leaving LAYOUT_DISPOFF, the deck is sent and the
	// server keeps it.
	[Fact]
	public void LayoutChangeIsConfirmedAndSaved()
	{
		EtcScene.NewPlayerWithDeck("配置の主");
		MenuController menu = TheatreMain();
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		GameFixture.Tap(Menu);
		string layout = M + "TheaterLayoutMain/", places = M + "TheaterMain/FloorObjects/SelectPlaceBtn/PlaceA/PlaceA_", dialog = M + "CmnDialogPanel/CmnDialog/";
		GameFixture.NoException(() => {	// (the layout's first entry: its skill bar)
			GameFixture.Tap(Menu + "/Menu00Base");
			Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.LAYOUT && !r.GetIsRequesting()
				&& Scene.Get<object>(Object.FindObjectOfType<LayoutMain>(), "m_avatorObjectList") != null));	// (its list, made on its start)
		});
		GameFixture.Tap(layout + "AvatorSelect/TabInterior_4");
		GameFixture.Tap(layout + "AvatorSelect/LayoutPanel/avatorFrame_0_0");
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.LAYOUT_INTERIOR));
		GameFixture.Tap(places + "2");
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.LAYOUT_CHECK));
		Assert.Equal("このインテリアは非売品です", GameFixture.Label(dialog + "LabelTitle"));
		GameFixture.Tap(dialog + "BtnClose");
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.LAYOUT_INTERIOR));
		GameFixture.Tap(places + "0");
		GameFixture.Tap(places + "2");
		GameFixture.Tap(layout + "InteriorInfo/BtnNext");
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.LAYOUT));
		GameFixture.Tap(layout + "Header/BtnDecide");
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.LAYOUT_CHECK));
		Assert.Equal("レイアウト変更", GameFixture.Label(dialog + "LabelTitle"));
		GameFixture.Tap(dialog + "BtnDecide");
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.MAIN && !r.GetIsRequesting()));

		UserStatus user = Singleton<UserStatus>.GetInstance();
		user.theatreDeck = null;
		r.RequestTheatreAvatarDeckData(0, false, true, true);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting() && user.theatreDeck != null));
		Assert.Equal(new[] { 0, 0, user.interiorList[0].id, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, user.theatreDeck.interiorId);
		Program.Open("Title");
	}

	// A player past the guided visit with no visits left goes backstage by the home's footer: closed, its heal button uses a staff pass
	// from the item use dialog, and the visit it gives opens the doors. The first tap on a door knocks, the knock's end opens it with the
	// character's greeting, and a second tap on it takes the player to the gift scene for that character.
	[Fact]
	public void BackstageDoorKnocksOpenThenLeadsToTheGift()
	{
		EtcScene.NewPlayerWithDeck("楽屋の主");
		TheatreMain();
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Jobs.Record("giftSendNum", n => 0);
		ItemTests.Stock(5001, 2);
		r.RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN008, false, true, false);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting() && user.IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN008)));
		r.RequestPlayerState(true);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting() && user.playerState.giftSendNum == 0));
		GameFixture.Tap(M + "MenuCommonDisp/Footer/FunctionFrame/BtnBackstage");
		MenuController menu = null;
		Assert.True(GameFixture.RunUntil(() => (menu = Object.FindObjectOfType<MenuController>()) != null
			&& menu.TheaterMode == MenuController.THEATER_MODE.BACKSTAGE && Object.FindObjectOfType<BackstageMain>() != null
			&& !Scene.Get<bool>(menu.GetFadeCtrl(), "m_isDisp") && !r.GetIsRequesting()));
		Assert.False(GameFixture.Shown(M + "TheaterBackstageMain/TensionMaxDialog"));
		Assert.False(GameFixture.Shown("ScrollListBuilderStandAloneController/dialogBuilder"));
		GameFixture.Tap(M + "TheaterBackstageMenuMain/RightAnchor/HealButton");
		GameFixture.Tap(M + "ItemUseDialog/DialogPanel/InfoDialogBase/ScrollPanel/ItemContentsBase(Clone)/UseBtn_0");
		GameFixture.Tap(M + "ItemUseDialog/DialogPanel/ResultDialogBase/DecideBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(M + "TheaterBackstageMenuMain/InfoBar") && !GameFixture.Shown(M + "TheaterBackstageMenuMain/RightAnchor/HealButton")
			&& user.playerState.giftSendNum == 1 && !r.GetIsRequesting()));
		GameFixture.Tap(M + "TheaterBackstageMain/Door_1");
		string comment = M + "TheaterBackstageMenuMain/Comment/NameLabel";
		Assert.True(GameFixture.RunUntil(() => !string.IsNullOrEmpty(GameFixture.Label(comment))));
		GiftData.GiftChar chara = user.giftCharList[1];
		Assert.Equal(user.characterList.Find(c => c.characterId == chara.characterId).name, GameFixture.Label(comment));
		Assert.Equal(chara.message, GameFixture.Label(comment + "/TextLabel"));
		GameFixture.Tap(M + "TheaterBackstageMain/Door_1");
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "GiftMain"));
		var charaId = typeof(GiftMainController).GetField("m_GiftCharaID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		Assert.Equal(chara.characterId, charaId.GetValue(null));
		Program.Open("Title");
	}
}
