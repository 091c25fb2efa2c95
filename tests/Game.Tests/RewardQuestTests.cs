using UnityEngine;
using Xunit;

[Collection("game")]
public class RewardQuestTests
{
	[Fact]
	public void AClearedQuestsRewardIsClaimed()
	{
		// A new player: the tutorial's story clears "read one story"; Home's mission banner leads to the quests (the strip's first
		// tap opens it, the next goes). A banner's name is its index in the banner list.
		Jobs.NewPlayer("任務の主");
		HomeTests.OpenHome();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		string index = user.bannerList.FindIndex(b => b.scene_id == (int)PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST).ToString();
		LoopBannerBaseCtrl strip = Object.FindObjectOfType<LoopBannerBaseCtrl>();
		System.Func<string> banner = () => {
			foreach (Transform container in strip.transform)
				foreach (Transform frame in container)
					if (frame.name == index && frame.gameObject.activeInHierarchy && int.TryParse(container.name, out int _)) return GameFixture.PathOf(frame);
			return null;
		};
		MenuController menu = Object.FindObjectOfType<MenuController>();
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.MAIN && banner() != null));
		GameFixture.Tap(banner());
		Assert.True(GameFixture.RunUntil(() => Scene.Get<bool>(strip, "m_openFlag")));
		GameFixture.Tap(banner());

		const string main = "RewardQuestController/m_sceneBase/", dialog = "RewardDialogBase/DialogPanel/InfoDialogBase/";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(main + "RewardQuestMainBase/QuestBase_1/GetBtn") && Jobs.Idle()));
		Assert.Equal("はじめてのミッション", GameFixture.Label(main + "Header/TitleBase/BaseImage/TitleLabel"));
		Assert.Empty(Object.FindObjectsOfType<MenuDialogCtrl>());	// the menu dialog stays closed
		RewardQuestData.RewardQuestStatus story = user.rewardQuestData.status_list.Find(s => s.mst_id == 2);
		Assert.True(story.is_clear);
		int jewel = Jobs.Record("jewelFree", j => j);

		// Its get button opens the reward dialog; OK claims the reward (the scene closes the dialog on the answer) and stamps the row.
		GameFixture.Tap(main + "RewardQuestMainBase/QuestBase_1/GetBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(dialog + "DecideBtn")));
		Assert.Equal("【達成済】" + story.title, GameFixture.Label(dialog + "TitleLabel"));
		GameFixture.Tap(dialog + "DecideBtn");
		Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown(dialog + "DecideBtn") && GameFixture.Shown(main + "RewardQuestMainBase/QuestBase_1/ClearPlate") && Jobs.Idle()));
		Assert.False(GameFixture.Shown(main + "RewardQuestMainBase/QuestBase_1/GetBtn"));
		// The reward (jewels) reached the player's record.
		Assert.Equal(jewel + story.reward.assetNum, Jobs.Record("jewelFree", j => j));
		Jobs.Leave();
	}
}
