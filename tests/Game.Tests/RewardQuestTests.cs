using UnityEngine;
using Xunit;

[Collection("game")]
public class RewardQuestTests
{
	[Fact]
	public void AClearedQuestsRewardIsClaimed()
	{
		// "Read one story" is cleared by finishing the first main story (the story scene's own request).
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => user.sKey != null && user.playerBasic != null && Jobs12.Idle()));
		MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishStory(DramaData.STORY_TYPE.MAIN, 101, true);
		Assert.True(GameFixture.RunUntil(Jobs12.Idle));
		user.rewardQuestData = null;

		RewardQuestBaseMain main = Jobs12.Open<RewardQuestBaseMain>("RewardQuest", m => m.isActiveAndEnabled && Jobs12.Idle());
		Assert.Equal("はじめてのミッション", main.transform.Find("Header/TitleBase/BaseImage/TitleLabel").GetComponent<UILabel>().text);
		RewardQuestData.RewardQuestStatus story = user.rewardQuestData.status_list.Find(s => s.mst_id == 2);
		Assert.True(story.is_clear);
		Transform row = main.transform.Find("RewardQuestMainBase/QuestBase_1");
		Assert.True(row.Find("GetBtn").gameObject.activeSelf);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true);
		Assert.True(GameFixture.RunUntil(Jobs12.Idle));
		int jewel = user.playerState.jewel;

		// Its get button opens the reward dialog; OK claims the reward (the scene closes the dialog on the answer).
		GameObject tween = new GameObject("Tween");
		tween.transform.parent = row.Find("GetBtn");
		UITweener.current = tween.AddComponent<TweenPosition>();
		main.OnClickGetBtn();
		UITweener.current = null;
		CommonDialogCtrl dialog = Object.FindObjectOfType<RewardQuestController>().GetRewardDialogCtrl();
		Assert.True(GameFixture.RunUntil(() => dialog.gameObject.activeSelf));
		main.OnClickGetReward();
		Assert.True(GameFixture.RunUntil(() => !dialog.gameObject.activeSelf && row.Find("ClearPlate").gameObject.activeSelf && Jobs12.Idle()));
		// The reward (jewels) reached the player's record: the next state fetch shows it.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true);
		Assert.True(GameFixture.RunUntil(Jobs12.Idle));
		Assert.Equal(jewel + story.reward.assetNum, user.playerState.jewel);
	}
}
