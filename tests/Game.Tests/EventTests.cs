using UnityEngine;
using Xunit;

[Collection("game")]
public class EventTests
{
	// The drama event's top reads the running event and its story contents; its reward screen then lists
	// the point rewards (not reached yet) and the ending reward from the event masters.
	[Fact]
	public void DramaEventTopAndItsRewardList()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => user.sKey != null && user.playerBasic != null
			&& Singleton<MasterStatus>.GetInstance().GetEventMasterInternalList().ContainsKey("EVENT_MANAGER")));
		EventAllTopController.topMode = EventAllTopController.EVENT_TOP_MODE.DRAMA;
		Program.Open("EventAllTop");
		Assert.True(GameFixture.RunUntil(() => GameObject.Find("EventAllTopController/sceneMain/TypeDramaBase") != null));
		Assert.True(EventDataAccessor.Common.isEventEnable);
		Assert.Equal(EventDataAccessor.ConfigType.DRAMA, EventDataAccessor.Common.configType);
		Assert.NotNull(user.eventStoryContents);

		Program.Open("EventReward");
		const string window = "EventRewardController/PanelInfoFrame/ContainerWindow0";
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(window + "0/FramePrefab(Clone)") != null));
		string shown = Program.Show();
		Assert.Contains(window + "0/FramePrefab(Clone)/LabelTitle  label: \"獲得条件：100pt\"", shown);
		Assert.Contains(window + "0/FramePrefab(Clone)/SpriteClear  sprite: event_reward_noachieve", shown);
		Assert.Contains("LabelRewrd  label: \"夢石 ×50\"", shown);
		Assert.Contains(window + "1/FramePrefab(Clone)/LabelTitle  label: \"獲得条件：エンディングドラマを読破\"", shown);
	}

	// The drama event's ranking asks the server for the top of the ranking; with no player holding points
	// yet, its panel says the ranking is being counted.
	[Fact]
	public void DramaRankingWithNoRankedPlayersSaysSo()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => user.sKey != null && user.playerBasic != null
			&& Singleton<MasterStatus>.GetInstance().GetEventMasterInternalList().ContainsKey("EVENT_MANAGER")));
		user.eventRankingUserUserList = null;
		EventAllRankingController.SetRankMode(EventAllRankingController.RANK_MODE.DRAMA_PT);
		Program.Open("EventAllRanking");
		const string info = "EventAllRankingController/sceneMain/DramaPtRankingPanel/InfoLabel";
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(info) != null));
		Assert.NotNull(user.eventRankingUserUserList);
		Assert.Empty(user.eventRankingUserUserList);
		Assert.Equal("ランキング集計中です", GameObject.Find(info).GetComponent<UILabel>().text);
	}

	// The vote ranking lists each character's event total; a character's detail asks the server for that character's
	// ranking and opens it under the character's name.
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
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(cells + "2/Cell_2/FavoriteNameLabel") != null
			&& GameObject.Find(cells + "2/Cell_2/FavoriteNameLabel").GetComponent<UILabel>().text == "橘 蒼星"));
		Assert.Equal(7, user.eventRankingCharCharList.Count);
		Program.Tap(cells + "2/Cell_2/FavoriteDetailBtn");
		const string chara = "EventAllRankingController/sceneMain/CharaPtRankingPanel/";
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(chara + "TitleLabel") != null && GameObject.Find(chara + "TitleLabel").GetComponent<UILabel>().text == "橘 蒼星主演"));
		Assert.Empty(user.GetEventRankingCharUserList(CharacterData.ID.MAIN_2));
		Assert.Equal("ランキング集計中です", GameObject.Find(chara + "InfoLabel").GetComponent<UILabel>().text);
	}
}
