using UnityEngine;
using Xunit;

[Collection("game")]
public class EventTests
{
	const string Top = "EventAllTopController/sceneMain/TypeDramaBase/";

	// The running drama event's top, from Home through the music select's event banner (named by its banner's index; Home's own fixed
	// banner opens it too once Home's first visit of the day is through): its points, next reward and dramas.
	static void OpenEventTop()
	{
		RhythmTests.OpenMusicSelect();
		Transform banner = GameObject.Find("UI Root (2D)/SelRhythmMusical/EventBannerFrame").transform.GetChild(0);
		GameFixture.Tap("UI Root (2D)/SelRhythmMusical/EventBannerFrame/" + banner.name);
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Top + "TopPanel") && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		Assert.Equal(EventAllTopController.EVENT_TOP_MODE.DRAMA, EventAllTopController.topMode);
		Assert.True(EventDataAccessor.Common.isEventEnable);
		Assert.Equal(EventDataAccessor.Common.UserEventPoint.ToString(), GameFixture.Label(Top + "TopPanel/NumTotalEvPtLabel"));
	}

	// The drama event's top reads the running event: the points to the next point reward and the next drama; its reward button lists the
	// point rewards (not reached yet) and the ending reward from the event masters.
	[Fact]
	public void DramaEventTopAndItsRewardList()
	{
		OpenEventTop();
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
		Assert.Contains(window + "1/FramePrefab(Clone)/LabelTitle  label: \"獲得条件：エンディングドラマを読破\"", shown);
	}

	// The drama event's ranking, from its top, asks the server for the top of the ranking; with no player holding points, its panel says
	// the ranking is being counted.
	[Fact]
	public void DramaRankingWithNoRankedPlayersSaysSo()
	{
		OpenEventTop();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		user.eventRankingUserUserList = null;
		GameFixture.Tap(Top + "TopPanel/RankingBtn");
		const string info = "EventAllRankingController/sceneMain/DramaPtRankingPanel/InfoLabel";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(info) && user.eventRankingUserUserList != null));
		if (user.eventRankingUserUserList.Count == 0) Assert.Equal("ランキング集計中です", GameFixture.Label(info)); // (a play of this session may have earned points)
	}

	// The vote ranking (a score event's top opens it, the server's event being a drama one) lists each character's event total; a
	// character's detail asks the server for that character's ranking and opens it under the character's name.
	[Fact]
	public void VoteRankingOpensACharactersRanking()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Scene.Booted();
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();
		Assert.True(GameFixture.RunUntil(() => user.playerState != null && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		EventAllRankingController.SetRankMode(EventAllRankingController.RANK_MODE.VOTE_PT);
		Program.Open("EventAllRanking");
		const string cells = "EventAllRankingController/sceneMain/VotePtRankingPanel/ScrollListBuilder/BuildScrollList/";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(cells + "2/Cell_2/FavoriteNameLabel") == "橘 蒼星"));
		Assert.Equal(7, user.eventRankingCharCharList.Count);
		GameFixture.Tap(cells + "2/Cell_2/FavoriteDetailBtn");
		const string chara = "EventAllRankingController/sceneMain/CharaPtRankingPanel/";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(chara + "TitleLabel") == "橘 蒼星主演"));
		Assert.Empty(user.GetEventRankingCharUserList(CharacterData.ID.MAIN_2));
		Assert.Equal("ランキング集計中です", GameFixture.Label(chara + "InfoLabel"));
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
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(story + "m_StorySceneView/TextAreaAnim") == "[ffffff]イベント前編"));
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
