using UnityEngine;
using Xunit;

[Collection("game")]
public class BingoTests
{
	const string Cells = "BingoCardMainController/bingoCardMain/bingoCardTop/list/01/bingoCard/bingoButtonTable/";

	static bool Shown(string path) { GameObject go = GameObject.Find(path); return go != null && go.activeInHierarchy; }

	// The active card's squares are built from the server's card; an open square only shows its mission,
	// a cleared one ("login") gets its reward once, and tapped again it only shows it was got.
	[Fact]
	public void ClearedSquareRewardIsGotOnceAndOpenSquareShowsItsMission()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => user.sKey != null && user.playerBasic != null
			&& Singleton<MasterStatus>.GetInstance().GetEventMasterInternalList().ContainsKey("EVENT_MANAGER")));
		Program.Open("BingoCardMain");
		var ctrl = Object.FindObjectOfType<BingoCardMainController>();
		Assert.True(GameFixture.RunUntil(() => ctrl.Step == BingoCardMainController.MODE.MAIN && Shown(Cells + "button0303")));
		Assert.Single(user.bingoCardDataList);
		Assert.True(Shown(Cells + "button0303/Bg/Btn/ClearEffect"));

		Program.Tap(Cells + "button0101/Bg/Btn");
		Assert.True(GameFixture.RunUntil(() => !AllBtnControllSystem.IsAllButtonClickCancel));
		Assert.Equal(BingoCardMainController.MODE.MAIN, ctrl.Step);
		Assert.Equal("公演を1回クリア", ctrl.m_detailInfo.missionText.text);
		Assert.Equal("0/1", ctrl.m_detailInfo.progressLabel.text);

		Program.Tap(Cells + "button0303/Bg/Btn");
		Assert.True(GameFixture.RunUntil(() => ctrl.Step == BingoCardMainController.MODE.MAIN
			&& user.bingoCardDataList[0].content_list.Find(c => c.index_line == 3 && c.index_column == 3).is_get == 1));
		Assert.True(Shown(Cells + "button0303/Bg/Btn/ButtonImage/ClearCoverBase"));

		Assert.True(GameFixture.RunUntil(() => !AllBtnControllSystem.IsAllButtonClickCancel));
		Program.Tap(Cells + "button0303/Bg/Btn");
		Assert.True(GameFixture.RunUntil(() => !AllBtnControllSystem.IsAllButtonClickCancel));
		Assert.Equal(BingoCardMainController.MODE.MAIN, ctrl.Step);
		Assert.Equal("ログインする", ctrl.m_detailInfo.missionText.text);
		Assert.Equal("達成！", ctrl.m_detailInfo.progressLabel.text);
	}
}
