using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[Collection("game")]
public class EventTests
{
	const string Top = "EventAllTopController/sceneMain/TypeDramaBase/", Score = "EventAllTopController/sceneMain/TypeScoreBase/";

	// The running event's top (its panel: the drama's or the score battle's), from Home through the music select's event banner (named by
	// its banner's index; Home's own fixed banner opens it too once Home's first visit of the day is through): its points.
	static void OpenEventTop(string panel = Top + "TopPanel/")
	{
		RhythmTests.OpenMusicSelect();
		Transform banner = GameObject.Find("UI Root (2D)/SelRhythmMusical/EventBannerFrame").transform.GetChild(0);
		GameFixture.Tap("UI Root (2D)/SelRhythmMusical/EventBannerFrame/" + banner.name);
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(panel + "RankingBtn") && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		Assert.Equal(panel == Score ? EventAllTopController.EVENT_TOP_MODE.SCORE : EventAllTopController.EVENT_TOP_MODE.DRAMA, EventAllTopController.topMode);
		Assert.True(EventDataAccessor.Common.isEventEnable);
		Assert.Equal(EventDataAccessor.Common.UserEventPoint.ToString(), GameFixture.Label(panel + "NumTotalEvPtLabel"));
	}

	// The drama event's top reads the running event: the points to the next point reward and the next drama; its reward button lists the
	// point rewards (not reached yet) and, on its second tab, the ending reward from the event masters; its return goes back to the top.
	[Fact]
	public void DramaEventTopAndItsRewardList()
	{
		OpenEventTop();
		Assert.False(GameFixture.Shown("EventAllTopController/cardNewbieMain"));	// (opened for an ending reward card)
		// The how-to button opens the event's how-to page in the web view; its close button closes it.
		GameFixture.Tap(Top + "TopPanel/ManualBtn");
		string howto = "/event_web/howto/a?sid=" + Singleton<UserStatus>.GetInstance().sKey.sid + "&event_mst_id=" + EventDataAccessor.Common.eventMstID;
		Assert.True(GameFixture.RunUntil(() => System.Array.Exists(Object.FindObjectsOfType<WebViewObject>(), v => v.url != null && v.url.EndsWith(howto))));
		GameFixture.Tap("EventAllTopController/sceneMain/MenuCommonDisp/WebViewWindow/WebViewFrame/CloseBtn");
		Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown("EventAllTopController/sceneMain/MenuCommonDisp/WebViewWindow")));
		Assert.Equal((EventDataAccessor.Common.GetNextPointReward().point_range - EventDataAccessor.Common.UserEventPoint).ToString(),
			GameFixture.Label(Top + "TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/NumTargetEvPtLabel"));
		Assert.Equal(EventDataAccessor.Drama.GetNextStoryContents().story_event.title, GameFixture.Label(Top + "TopPanel/StartDramaBase/NameNextDramaLabel"));
		GameFixture.Tap(Top + "TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/RewardBtn");
		const string window = "EventRewardController/PanelInfoFrame/ContainerWindow0";
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(window + "0/FramePrefab(Clone)") != null));
		string shown = Program.Show();
		Assert.Contains(window + "0/FramePrefab(Clone)/LabelTitle  label: \"獲得条件：100pt\"", shown);
		Assert.Contains(window + "0/FramePrefab(Clone)/SpriteClear  sprite: event_reward_noachieve", shown);
		Assert.Contains("LabelRewrd  label: \"夢石 ×50\"", shown);
		Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown(window + "1")));
		GameFixture.Tap("EventRewardController/PanelTab/ContainerTabs/Tab1");
		Assert.Equal("獲得条件：エンディングドラマを読破", GameFixture.Label(window + "1/FramePrefab(Clone)/LabelTitle"));
		Assert.False(GameFixture.Shown(window + "0"));
		GameFixture.Tap("MenuCommonDisp/LeftAnchor/BtnReturnBase/ButtonReturn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Top + "TopPanel/RankingBtn")));
	}

	// The drama event's ranking, from its top, asks the server for the top of the ranking; with no player holding points, its panel says
	// the ranking is being counted; its return leads back to the top.
	[Fact]
	public void DramaRankingWithNoRankedPlayersSaysSo()
	{
		OpenEventTop();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		user.eventRankingUserUserList = null;
		GameFixture.Tap(Top + "TopPanel/RankingBtn");
		const string info = "EventAllRankingController/sceneMain/DramaPtRankingPanel/InfoLabel";
		Assert.True(GameFixture.RunUntil(() => user.eventRankingUserUserList != null && (user.eventRankingUserUserList.Count > 0 || GameFixture.Shown(info))));
		if (user.eventRankingUserUserList.Count == 0) Assert.Equal("ランキング集計中です", GameFixture.Label(info)); // (a play of this session may have earned points)
		GameFixture.Tap("EventAllRankingController/sceneMain/DramaPtRankingPanel/ReturnBtn");
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "EventAllTop"));
	}

	// With the score battle running (the drama event's master row set inactive), a play of part B earns its tickets (the result's ticket
	// line), which the score top and its start's event musical select count (with those the record held, the musical's cost); the event
	// musical's play spends them and adds its points to the top's. The top's ranking button opens the vote ranking: each character's
	// event total; its score tab ranks the players by their plays' points, and a character's detail (the player's leader) opens that
	// character's ranking under its name, with the player's row; its return goes back to the vote.
	[Fact]
	public void ScoreBattleTicketsPlayItsMusicalAndRankingsOpenFromItsTop()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		var drama = ((JsonObject)typeof(GameServer.Server).Assembly.GetType("GameServer.Master").GetProperty("Tables").GetValue(null))["120000"]["rows"][0];
		int points = Jobs.Record("eventPoint", p => p);
		Jobs.Record("eventTicket", t => 3);
		drama["active_flg"] = false;
		try {
			StoryTests.DramaBound(); // the help's tips the play's end shows
			RhythmTests.StartPart(RhythmTests.Downloaded(RhythmTests.OpenMusicSelect()), 1);
			RhythmTests.TouchTheNotes(RhythmTests.Playing());
			RhythmTests.Result();
			Assert.Equal("イベチケ ×2", GameFixture.Label("UI Root/ResultGui/SpritePanelEvent/LabelReward"));
			RhythmTests.BackToMusicSelect();
			OpenEventTop(Score);
			Assert.Equal("5", GameFixture.Label(Score + "NumTotalEvItemLabel"));
			string before = GameFixture.Label(Score + "NumTotalEvPtLabel");
			GameFixture.Tap(Score + "StartMusicBase/StartPerformBtn");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Label("UI Root (2D)/SelRhythmMusical/PanelEventTicket/Sprite/LabelNum") == "5"));
			RhythmTests.Downloaded(Object.FindObjectOfType<Rhythm.SelMusicalManager>());
			GameFixture.Tap("UI Root (2D)/SelRhythmMusical/ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ButtonEventPlay3");
			GameFixture.Tap("UI Root (2D)/SelRhythmCasting/PanelButton/TriangleDecideBtn");
			Rhythm.RhythmController rhythm = RhythmTests.Playing();
			Assert.Equal(0, Jobs.Record("eventTicket", t => t));
			RhythmTests.TouchTheNotes(rhythm);
			RhythmTests.BackToMusicSelect();
			string played = Jobs.Record("eventPoint", p => p).ToString();
			OpenEventTop(Score);
			Assert.Equal(played, GameFixture.Label(Score + "NumTotalEvPtLabel"));
			Assert.True(int.Parse(played) > int.Parse(before));
			GameFixture.Tap(Score + "RankingBtn");
			const string vote = "EventAllRankingController/sceneMain/VotePtRankingPanel/", cells = vote + "ScrollListBuilder/BuildScrollList/";
			ScrollListBuilder list = null;	// (the tabs wait for the list's first build)
			Assert.True(GameFixture.RunUntil(() => GameFixture.Label(cells + "2/Cell_2/FavoriteNameLabel") == "橘 蒼星"
				&& (list = GameObject.Find(vote + "ScrollListBuilder").GetComponent<ScrollListBuilder>()).IsInit));
			Assert.Equal(7, user.eventRankingCharCharList.Count);
			GameFixture.Tap(vote + "ScoreTabSwitch");
			int mine = user.eventRankingUserUserList.FindIndex(r => r.mstId == user.playerBasic.id);
			Assert.True(GameFixture.RunUntil(() => GameFixture.Label(cells + mine + "/Cell_" + mine + "/EvPtNumLabel") == played && list.IsInit));
			Assert.Equal(user.playerBasic.name, GameFixture.Label(cells + mine + "/Cell_" + mine + "/NameLabel"));
			GameFixture.Tap(vote + "FavoriteTabSwitch");
			var lead = (CharacterData.ID)Jobs.Record("leaderCharacter", c => c);	// (its deck's leader card's character)
			string cell = cells + ((int)lead - 1) + "/Cell_" + ((int)lead - 1) + "/", name = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(lead).name;
			Assert.True(GameFixture.RunUntil(() => list.IsInit && GameFixture.Label(cell + "FavoriteNameLabel") == name));
			GameFixture.Tap(cell + "FavoriteDetailBtn");
			const string chara = "EventAllRankingController/sceneMain/CharaPtRankingPanel/";
			Assert.True(GameFixture.RunUntil(() => GameFixture.Label(chara + "TitleLabel") == name + "主演"));
			mine = user.GetEventRankingCharUserList(lead).FindIndex(r => r.mstId == user.playerBasic.id);
			Assert.True(GameFixture.RunUntil(() => GameFixture.Label(chara + "ScrollListBuilder/BuildScrollList/" + mine + "/Cell_" + mine + "/EvPtNumLabel") == played));
			GameFixture.Tap(chara + "ReturnBtn");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(cell + "FavoriteDetailBtn")));
		} finally {
			drama["active_flg"] = true;
			Jobs.Record("eventPoint", p => points);
		}
	}

	// An event drama chosen on the top's drama list: its script comes from the drama CPK, it plays a tap a page, its first read's reward
	// window closes with its button, and its end reports the story read to the server.
	[Fact]
	public void EventStoryPlaysItsScriptAndIsReportedRead()
	{
		UserStatus user = StoryTests.DramaBound();
		OpenEventTop();
		GameFixture.Tap(Top + "TopPanel/StartDramaBase/StartDramaBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Top + "SelectPanel/ScrollPanel/CellBase_0/OpenDramaBtn")));
		Assert.Equal("イベント前編", GameFixture.Label(Top + "SelectPanel/ScrollPanel/CellBase_0/OpenDramaBtn/OpenDramaBtnLabel"));
		GameFixture.Tap(Top + "SelectPanel/ScrollPanel/CellBase_0/OpenDramaBtn");
		const string story = "EventStoryViewController/m_sceneBase/StoryScenePrefab/";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(story + "m_StorySceneView/TextAreaBase/TextAreaAnim") == "[ffffff]イベント前編"));
		Assert.Equal(901, EventStoryViewController.StoryID);
		var view = GameObject.Find(story + "m_StorySceneView").GetComponent<StorySceneView>();
		Assert.Single(view.TextLogDataList);
		GameFixture.Tap(story + "m_StorySceneView/TextAreaBase");
		Assert.True(GameFixture.RunUntil(() => view.TextLogDataList.Count == 2 && !view.isTextActive()));
		GameFixture.Tap(story + "m_StorySceneView/TextAreaBase");
		// The first read's reward window (its reward as the start request answered it), closed by its button.
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(story + "RewardFrame/DecideBtn")));
		Assert.Equal("夢石×10", GameFixture.Label(story + "RewardFrame/ItemFrame/Name"));
		var before = user.orderDramaFinish;
		GameFixture.Tap(story + "RewardFrame/DecideBtn");
		Assert.True(GameFixture.RunUntil(() => user.orderDramaFinish != before && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)));
		Assert.Equal(1, user.orderDramaFinish.readNum);
	}
}
