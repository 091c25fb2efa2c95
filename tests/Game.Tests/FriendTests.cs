using System.Collections.Generic;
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

	// The friend screen, reached from the home as the player does: the footer's menu button, then the menu's friend button.
	public static FriendMainController OpenFriends()
	{
		Jobs.FromMenu("FriendBtn");
		FriendMainController friends = null;
		Assert.True(GameFixture.RunUntil(() => (friends = Object.FindObjectOfType<FriendMainController>()) != null && Idle(friends)
			&& Scene.Get<object>(friends, "m_infoMode").ToString() != "NONE"));
		return friends;
	}
}

[Collection("game")]
public class FriendTests
{
	const string F = "UI Root (2D)/FriendMenuPanel/", Cells = F + "InfoPanel/ScrollListBuilder/ScrollListBuilderBase/BuildScrollList/", Window = F + "CmnWindowPanel/BaseSprite/";

	[Fact]
	public void SearchByIdRequestAndAcceptAFriend()
	{
		string otherPublicId = EtcScene.NewPlayerWithDeck("フレンド候補");
		string otherUuid = PlayerPrefs.GetString("GaiaUserUUID");
		EtcScene.NewPlayerWithDeck("申請者");
		FriendMainController friends = EtcScene.OpenFriends();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.Equal("0 / " + user.playerState.friendMax, GameFixture.Label(F + "Header/HaveBaseSprite/NumLabel"));
		Assert.False(GameFixture.Shown("ScrollListBuilderStandAloneController/dialogBuilder"));

		GameFixture.Tap(F + "TabSearch");
		Assert.True(friends.transform.Find("SearchPanel").gameObject.activeSelf);
		// An ID no one has: the ID search fails, the name search finds no one, and the result panel says so.
		Assert.StartsWith("typed", Program.Type(F + "SearchPanel/BaseSprite/SearchInputPanel/TextInput/Input", "999999999"));
		GameFixture.Tap(F + "SearchPanel/BaseSprite/SearchInputPanel/InputSearchButton");
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends) && user.findFriends != null && friends.transform.Find("ResultPanel").gameObject.activeSelf));
		Assert.StartsWith("条件に合うユーザーがいませんでした。", GameFixture.Label(F + "ResultPanel/BaseSprite/ResultLabel"));

		GameFixture.Tap(F + "ResultPanel/CenterButton");
		Assert.True(GameFixture.RunUntil(() => friends.transform.Find("SearchPanel").gameObject.activeSelf));
		Program.Type(F + "SearchPanel/BaseSprite/SearchInputPanel/TextInput/Input", otherPublicId);
		GameFixture.Tap(F + "SearchPanel/BaseSprite/SearchInputPanel/InputSearchButton");
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends) && user.findFriends != null && user.findFriends.Count == 1 && friends.transform.Find("InfoPanel").gameObject.activeSelf
			&& Scene.Get<ScrollListBuilder>(friends, "m_scrollView").IsInit));
		ulong otherId = user.findFriends[0].id;
		Assert.Equal("フレンド候補", GameFixture.Label(Cells + "0/Cell_0/InfoFrameMain/TitleLabel"));

		GameFixture.Tap(Cells + "0/Cell_0/InfoFrameMain/RightBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Window + "DetailLabel")?.Contains("フレンド候補[-] ") == true));
		GameFixture.Tap(Window + "RightBtn");
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends) && user.orderFriendReq != null));
		Assert.Equal(OrderData.FRIEND_RESULT.SUCCESS, user.orderFriendReq[0]);
		Assert.Contains("フレンド申請を送りました。", GameFixture.Label(Window + "DetailLabel"));
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerRequestFriends(true, true, true);
		Assert.True(GameFixture.RunUntil(() => !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		Assert.Equal(otherId, Assert.Single(user.playerRequestFriends).id);
		ulong myId = (ulong)user.playerBasic.id;

		// The other player sees the request under the pending tab and accepts it: both are friends.
		PlayerPrefs.SetString("GaiaUserUUID", otherUuid);
		Scene.Reboot();
		friends = EtcScene.OpenFriends();
		user = Singleton<UserStatus>.GetInstance();
		GameFixture.Tap(F + "TabPending");
		Assert.True(GameFixture.RunUntil(() => Scene.Get<ScrollListBuilder>(friends, "m_scrollView").IsInit));
		Assert.Equal(myId, Assert.Single(user.playerAcceptFriends).id);
		Assert.Equal("1 / 50", GameFixture.Label(F + "Header/PendingBaseSprite/NumLabel"));
		string requester = user.playerAcceptFriends[0].name;	// (the way home, TutorialSkip, named the requester anew)
		Assert.Equal(requester, GameFixture.Label(Cells + "1/Cell_1/InfoFrameMain/TitleLabel"));
		GameFixture.Tap(Cells + "1/Cell_1/InfoFrameMain/RightBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Window + "DetailLabel")?.Contains(requester + "[-] ") == true));
		GameFixture.Tap(Window + "RightBtn");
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

		FriendMainController friends = EtcScene.OpenFriends();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		ScrollListBuilder list = Scene.Get<ScrollListBuilder>(friends, "m_scrollView");
		Assert.True(GameFixture.RunUntil(() => list.IsInit));
		Assert.Equal("友達", GameFixture.Label(Cells + "0/Cell_0/InfoFrameMain/TitleLabel"));
		GameFixture.Tap(F + "TabPending");
		Assert.Equal("PENDING", Scene.Get<object>(friends, "m_infoMode").ToString());
		Assert.True(GameFixture.RunUntil(() => list.IsInit));
		Assert.Equal("申請者2", GameFixture.Label(Cells + "1/Cell_1/InfoFrameMain/TitleLabel"));
		// The list's empty first row has no buttons; the row past the end holds only the reject-all one.
		Assert.False(GameFixture.Shown(Cells + "0/Cell_0/InfoFrameMain/RightBtn") || GameFixture.Shown(Cells + "2/Cell_2/InfoFrameMain/LeftBtn"));
		Assert.Equal("すべて拒否", GameFixture.Label(Cells + "2/Cell_2/InfoFrameSub/SubButton/SubButtonLabel"));
		GameFixture.Tap(Cells + "1/Cell_1/InfoFrameMain/LeftBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Window + "DetailLabel")?.Contains("拒否しますか？") == true));
		GameFixture.Tap(Window + "RightBtn");
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends) && GameFixture.Label(Window + "DetailLabel")?.Contains("フレンド申請を拒否しました。") == true));
		Assert.Empty(user.playerAcceptFriends);

		GameFixture.Tap(Window + "CenterBtn");
		GameFixture.Tap(F + "TabHave");
		Assert.True(GameFixture.RunUntil(() => list.IsInit && EtcScene.Idle(friends)));
		GameFixture.Tap(Cells + "0/Cell_0/InfoFrameMain/RightBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Window + "DetailLabel")?.Contains("解除しますか？") == true));
		GameFixture.Tap(Window + "RightBtn");
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends) && user.orderFriendDel != null));
		Assert.Contains("フレンドから解除しました。", GameFixture.Label(Window + "DetailLabel"));
		Assert.Equal("0 / " + user.playerState.friendMax, GameFixture.Label(F + "Header/HaveBaseSprite/NumLabel"));
		Assert.True(friends.transform.Find("ResultPanel").gameObject.activeSelf);

		GameFixture.Tap(Window + "CenterBtn");
		GameFixture.Tap(F + "ResultPanel/CenterButton");
		Assert.True(GameFixture.RunUntil(() => EtcScene.Idle(friends) && Scene.Get<object>(friends, "m_infoMode").ToString() == "SEARCH" && list.IsInit));
		Assert.Contains(user.findFriends, f => f.name == "友達");
		Assert.DoesNotContain(user.findFriends, f => f.id == (ulong)user.playerBasic.id);

		int last = user.findFriends.Count;
		GameFixture.Tap(Cells + last + "/Cell_" + last + "/InfoFrameSub/SubButton");
		Assert.True(GameFixture.RunUntil(() => friends.transform.Find("SearchPanel").gameObject.activeSelf));
		Program.Type(F + "SearchPanel/BaseSprite/SearchInputPanel/TextInput/Input", "");
		GameFixture.Tap(F + "SearchPanel/BaseSprite/SearchInputPanel/InputSearchButton");
		Assert.True(GameFixture.RunUntil(() => !AllBtnControllSystem.IsAllButtonClickCancel));
		Assert.False(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting());
		Assert.True(friends.transform.Find("SearchPanel").gameObject.activeSelf);
		Program.Open("Title");
	}
}
