using UnityEngine;
using Xunit;

// The etc. menu scene, reached after the player's data is loaded as the Title loads it.
static class EtcScene
{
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
}
