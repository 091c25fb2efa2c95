using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The etc. menu scene, reached after the player's data is loaded as the Title loads it.
static class EtcScene
{
	// The friend's theatre opened as the friend lists hand a chosen player on, once its menu shows the friend.
	public static FriendTheatreMenuMain VisitTheatre(PlayerData.Friend friend)
	{
		MenuController.SetFriendTheaterData(new MenuController.FriendTheaterData { friendData = friend });
		Application.LoadLevel("FriendTheatre");
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "FriendTheatre"));
		FriendTheatreController theatre = Object.FindObjectOfType<FriendTheatreController>();
		FriendTheatreMenuMain menu = null;
		Assert.True(GameFixture.RunUntil(() => Scene.Get<object>(theatre, "m_sceneMode").ToString() == "MAIN"
			&& (menu = Scene.Get<FriendTheatreMenuMain>(theatre, "m_friendTheaterMenu")) != null && Scene.Get<object>(menu, "m_dispHeader") != null));
		return menu;
	}

	// The player's data, requested as TitleController does before it leaves for the menus.
	public static void LoadPlayer()
	{
		Scene.Booted();
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		r.RequestPlayerState(true, true, true, true);
		r.RequestCharacterDataList(true, true, true);
		r.RequestTheatreAvatar(true, true, true);
		r.RequestCardList(true, true, true);
		r.RequestGetDeckList(true, true, true);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting() && Singleton<UserStatus>.GetInstance().playerState != null));
	}

	// A new player who has a name and the tutorial's starter unit (so a leader card), as others find them; gives the public ID.
	public static string NewPlayerWithDeck(string name)
	{
		Scene.Booted();
		PlayerPrefs.DeleteKey("GaiaUserUUID");
		Scene.Reboot();
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		r.RequestOrderEntryPlayerName(name, true, true, true);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting()));
		r.RequestOrderCreateCardDeck(1, true, true, true);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting()));
		return Singleton<UserStatus>.GetInstance().playerBasic.publicId;
	}

	public static void Open(EtcMenuMainController.MODE_TYPE mode, bool haveTab = true)
	{
		LoadPlayer();
		Singleton<EtcMenuData>.GetInstance().currentModeType = mode;
		if (haveTab) Singleton<EtcMenuData>.GetInstance().currentModeByFriend = FriendMainController.INFO_MODE.HAVE;
		Program.Open("EtcMenu");
	}

	// A scene button named `name` pressed: the button sets UIButtonCustom.current / UIButton.current while its onClick runs.
	public static void Press(string name, System.Action handler)
	{
		var b = new GameObject(name);
		UIButtonCustom.current = b.AddComponent<UIButtonCustom>();
		UIButton.current = b.AddComponent<UIButton>();
		try { handler(); } finally { UIButtonCustom.current = null; UIButton.current = null; Object.Destroy(b); }
	}

	// The current player's friend request to the player with that public ID, as the search screen sends it.
	public static void RequestFriend(string publicId)
	{
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		r.RequestFindFriendByPublicId(publicId, true, true, true);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting() && Singleton<UserStatus>.GetInstance().findFriends != null));
		r.RequestOrderFriendReq(new List<ulong> { Singleton<UserStatus>.GetInstance().findFriends[0].id }, PlayerData.FRIEND_REQ_STAT.SEARCH, true, true, true);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting()));
	}

	// The player with that uuid logs in again and accepts the request from `name`, as the pending tab does.
	public static void AcceptAs(string uuid, string name)
	{
		PlayerPrefs.SetString("GaiaUserUUID", uuid);
		Scene.Reboot();
		LoadPlayer();
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		r.RequestPlayerAcceptFriends(true, true, true, true);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting()));
		r.RequestOrderFriendAccept(new List<ulong> { Singleton<UserStatus>.GetInstance().playerAcceptFriends.Find(f => f.name == name).id }, true, true, true);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting()));
	}

	public static bool Idle(object ctrl) { return Scene.Get<object>(ctrl, "m_connectStatus").ToString() == "NONE" && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(); }
}

[Collection("game")]
public class FriendTests
{
	[Fact]
	public void SearchByIdRequestAndAcceptAFriend()
	{
		string otherPublicId = EtcScene.NewPlayerWithDeck("フレンド候補");
		string otherUuid = PlayerPrefs.GetString("GaiaUserUUID");
		EtcScene.NewPlayerWithDeck("申請者");
		EtcScene.Open(EtcMenuMainController.MODE_TYPE.FRIEND);
		UserStatus user = Singleton<UserStatus>.GetInstance();
		FriendMainController friends = Object.FindObjectOfType<FriendMainController>();
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends) && Scene.Get<object>(friends, "m_infoMode").ToString() == "HAVE"));
		Transform panel = friends.transform;
		Assert.Equal("0 / " + user.playerState.friendMax, panel.Find("Header/HaveBaseSprite/NumLabel").GetComponent<UILabel>().text);

		EtcScene.Press("TabSearch", friends.OnClickTab);
		Assert.True(panel.Find("SearchPanel").gameObject.activeSelf);
		// An ID no one has: the ID search fails, the name search finds no one, and the result panel says so.
		Program.Type("UI Root (2D)/FriendMenuPanel/SearchPanel/BaseSprite/SearchInputPanel/TextInput/Input", "999999999");
		EtcScene.Press("InputSearchButton", friends.OnClickSearchButton);
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends) && user.findFriends != null));
		Assert.StartsWith("条件に合うユーザーがいませんでした。", panel.Find("ResultPanel/BaseSprite/ResultLabel").GetComponent<UILabel>().text);

		EtcScene.Press("CenterButton", friends.OnClickResultButton);
		Program.Type("UI Root (2D)/FriendMenuPanel/SearchPanel/BaseSprite/SearchInputPanel/TextInput/Input", otherPublicId);
		EtcScene.Press("InputSearchButton", friends.OnClickSearchButton);
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends) && user.findFriends != null && user.findFriends.Count == 1));
		Assert.True(panel.Find("InfoPanel").gameObject.activeSelf);
		ulong otherId = user.findFriends[0].id;

		ScrollListBuilderObject cell = Scene.Get<ScrollListBuilder>(friends, "m_scrollView").CellListFull[0];
		EtcScene.Press("RightBtn", () => friends.OnClickFriendButton(cell));
		Assert.Contains("フレンド候補[-] ", panel.Find("CmnWindowPanel/BaseSprite/DetailLabel").GetComponent<UILabel>().text);
		EtcScene.Press("RightBtn", friends.OnClickWindowButton);
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends) && user.orderFriendReq != null));
		Assert.Equal(OrderData.FRIEND_RESULT.SUCCESS, user.orderFriendReq[0]);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerRequestFriends(true, true, true);
		Assert.True(GameFixture.RunUntil(() => !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		Assert.Equal(otherId, Assert.Single(user.playerRequestFriends).id);
		ulong myId = (ulong)user.playerBasic.id;

		// The other player sees the request under the pending tab and accepts it: both are friends.
		PlayerPrefs.SetString("GaiaUserUUID", otherUuid);
		Scene.Reboot();
		Singleton<EtcMenuData>.GetInstance().currentModeByFriend = FriendMainController.INFO_MODE.PENDING;
		EtcScene.Open(EtcMenuMainController.MODE_TYPE.FRIEND, false);
		user = Singleton<UserStatus>.GetInstance();
		friends = Object.FindObjectOfType<FriendMainController>();
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends) && Scene.Get<object>(friends, "m_infoMode").ToString() == "PENDING"));
		Assert.Equal(myId, Assert.Single(user.playerAcceptFriends).id);
		Assert.Equal("1 / 50", friends.transform.Find("Header/PendingBaseSprite/NumLabel").GetComponent<UILabel>().text);
		cell = Scene.Get<ScrollListBuilder>(friends, "m_scrollView").CellListFull[1];
		EtcScene.Press("RightBtn", () => friends.OnClickFriendButton(cell));
		EtcScene.Press("RightBtn", friends.OnClickWindowButton);
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends) && user.orderFriendAdmit != null));
		Assert.Equal(OrderData.FRIEND_RESULT.SUCCESS, user.orderFriendAdmit[0]);
		Assert.Equal(myId, Assert.Single(user.playerFriends).id);
		Program.Open("Title");
	}

	// A friend and a pending request from another: the tabs switch between the built lists, the request is rejected, the friend
	// deleted, and the empty list's button runs the automatic search. An empty search field sends nothing.
	[Fact]
	public void TabsRejectDeleteAndAutomaticList()
	{
		string hostId = EtcScene.NewPlayerWithDeck("主");
		string hostUuid = PlayerPrefs.GetString("GaiaUserUUID");
		EtcScene.NewPlayerWithDeck("友達");
		EtcScene.RequestFriend(hostId);
		EtcScene.NewPlayerWithDeck("申請者2");
		EtcScene.RequestFriend(hostId);
		EtcScene.AcceptAs(hostUuid, "友達");

		EtcScene.Open(EtcMenuMainController.MODE_TYPE.FRIEND);
		UserStatus user = Singleton<UserStatus>.GetInstance();
		FriendMainController friends = Object.FindObjectOfType<FriendMainController>();
		ScrollListBuilder list = Scene.Get<ScrollListBuilder>(friends, "m_scrollView");
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends) && list.IsInit));
		Assert.Equal("友達", Label(list.CellListFull[0], "TitleLabel"));
		EtcScene.Press("TabPending", friends.OnClickTab);
		Assert.Equal("PENDING", Scene.Get<object>(friends, "m_infoMode").ToString());
		Assert.True(GameFixture.RunUntil(() => list.IsInit));
		Assert.Equal("申請者2", Label(list.CellListFull[1], "TitleLabel"));
		EtcScene.Press("LeftBtn", () => friends.OnClickFriendButton(list.CellListFull[1]));
		EtcScene.Press("RightBtn", friends.OnClickWindowButton);
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends)));
		Assert.Empty(user.playerAcceptFriends);
		Transform detail = friends.transform.Find("CmnWindowPanel/BaseSprite/DetailLabel");
		Assert.Contains("フレンド申請を拒否しました。", detail.GetComponent<UILabel>().text);

		EtcScene.Press("TabHave", friends.OnClickTab);
		Assert.True(GameFixture.RunUntil(() => list.IsInit));
		EtcScene.Press("RightBtn", () => friends.OnClickFriendButton(list.CellListFull[0]));
		EtcScene.Press("RightBtn", friends.OnClickWindowButton);
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends) && user.orderFriendDel != null));
		Assert.Contains("フレンドから解除しました。", detail.GetComponent<UILabel>().text);
		Assert.Equal("0 / " + user.playerState.friendMax, friends.transform.Find("Header/HaveBaseSprite/NumLabel").GetComponent<UILabel>().text);
		Assert.True(friends.transform.Find("ResultPanel").gameObject.activeSelf);

		EtcScene.Press("CenterButton", friends.OnClickResultButton);
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends) && Scene.Get<object>(friends, "m_infoMode").ToString() == "SEARCH" && list.IsInit));
		Assert.Contains(user.findFriends, f => f.name == "友達");
		Assert.DoesNotContain(user.findFriends, f => f.id == (ulong)user.playerBasic.id);

		EtcScene.Press("SubButton", () => friends.OnClickFriendButton(list.CellListFull[0]));
		Program.Type("UI Root (2D)/FriendMenuPanel/SearchPanel/BaseSprite/SearchInputPanel/TextInput/Input", "");
		EtcScene.Press("InputSearchButton", friends.OnClickSearchButton);
		Assert.False(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting());
		Assert.True(friends.transform.Find("SearchPanel").gameObject.activeSelf);
		Program.Open("Title");
	}

	// A friend visits the other's theatre, opens the cheer stamps, picks the second, taps the stage: once the placed stamp's
	// animation ends the cheer is sent, and its answer (the leader's words, the gacha points) is shown.
	[Fact]
	public void CheerStampIsSentInAFriendsTheatre()
	{
		string fanId = EtcScene.NewPlayerWithDeck("応援者");
		string fanUuid = PlayerPrefs.GetString("GaiaUserUUID");
		EtcScene.NewPlayerWithDeck("応援される主");
		EtcScene.RequestFriend(fanId);
		EtcScene.AcceptAs(fanUuid, "応援される主");
		UserStatus user = Singleton<UserStatus>.GetInstance();
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		r.RequestPlayerFriends(true, true, true, true);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting()));

		FriendTheatreMenuMain menu = EtcScene.VisitTheatre(Assert.Single(user.playerFriends));
		menu.OnClickedCheer();
		FriendTheatreStampSelectMain stamps = Scene.Get<FriendTheatreStampSelectMain>(menu, "m_stampSelectMain");
		Assert.True(stamps.IsOpen());
		Transform icon = stamps.transform.Find("LayoutPanel/2");
		UIButton.current = icon.gameObject.AddComponent<UIButton>();
		stamps.OnClickIcon();
		UIButton.current = null;
		Assert.True(icon.Find("SelectFrame").gameObject.activeSelf);
		stamps.OnClickTapArea();
		Assert.Equal(2, stamps.GetSetStampInfo().stampId);
		Assert.True(GameFixture.RunUntil(() => user.orderCheer != null && menu.transform.Find("CheerAnimation").gameObject.activeSelf));
		Assert.Equal(user.orderCheer.talkText, menu.transform.Find("CheerAnimation/Comment/Label").GetComponent<UILabel>().text);
		Assert.Equal("ガチャＰｔを10ＧＥＴ！", string.Concat(new[] { "LabelFront", "LabelNum", "LabelBack" }.Select(n => menu.transform.Find("CheerAnimation/InfoGet/" + n).GetComponent<UILabel>().text)));
		Program.Open("Title");
	}

	static string Label(ScrollListBuilderObject cell, string name) { return System.Array.Find(cell.GetComponentsInChildren<UILabel>(true), l => l.name == name).text; }
}
