using UnityEngine;
using Xunit;

[Collection("game")]
public class BingoTests
{
	const string Cells = "BingoCardMainController/bingoCardMain/bingoCardTop/list/01/bingoCard/bingoButtonTable/";

	// From Home's bingo button, the active card's squares are built from the server's card; an open square only shows its mission,
	// a cleared one ("login") gets its reward once, and tapped again it only shows it was got.
	[Fact]
	public void ClearedSquareRewardIsGotOnceAndOpenSquareShowsItsMission()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		HomeTests.OpenHome();
		GameFixture.Tap("UI Root (2D)/Camera/MenuController/m_menuPanel/MenuHomeMain/RightAnchor/BoxBtnBase/BtnBingo");
		BingoCardMainController ctrl = null;
		Assert.True(GameFixture.RunUntil(() => (ctrl = Object.FindObjectOfType<BingoCardMainController>()) != null));
		Assert.True(GameFixture.RunUntil(() => ctrl.Step == BingoCardMainController.MODE.MAIN && GameFixture.Shown(Cells + "button0303")));
		Assert.Single(user.bingoCardDataList);
		Assert.True(GameFixture.Shown(Cells + "button0303/Bg/Btn/ClearEffect"));
		Assert.False(GameFixture.Shown("BingoCardMainController/m_detailInfo"));

		// A square still open (its mission not cleared yet: the plays of this session may have cleared some).
		var open = user.bingoCardDataList[0].content_list.Find(c => c.is_open == 1 && c.is_clear == 0 && c.category != -1);
		GameFixture.Tap(Cells + "button" + open.index_line.ToString("00") + open.index_column.ToString("00") + "/Bg/Btn");
		Assert.True(GameFixture.RunUntil(() => !AllBtnControllSystem.IsAllButtonClickCancel));
		Assert.Equal(BingoCardMainController.MODE.MAIN, ctrl.Step);
		Assert.Equal(open.target, ctrl.m_detailInfo.missionText.text);
		Assert.Equal(open.progress_str, ctrl.m_detailInfo.progressLabel.text);
		Assert.Matches("^[0-9]+/[1-9][0-9]*$", ctrl.m_detailInfo.progressLabel.text);
		GameFixture.Tap("BingoCardMainController/m_detailInfo/cancelBtn");
		Assert.True(GameFixture.RunUntil(() => !ctrl.m_detailInfo.gameObject.activeSelf));

		GameFixture.Tap(Cells + "button0303/Bg/Btn");
		Assert.True(GameFixture.RunUntil(() => ctrl.Step == BingoCardMainController.MODE.MAIN
			&& user.bingoCardDataList[0].content_list.Find(c => c.index_line == 3 && c.index_column == 3).is_get == 1));
		Assert.True(GameFixture.Shown(Cells + "button0303/Bg/Btn/ButtonImage/ClearCoverBase"));

		GameFixture.Tap(Cells + "button0303/Bg/Btn");
		Assert.True(GameFixture.RunUntil(() => !AllBtnControllSystem.IsAllButtonClickCancel));
		Assert.Equal(BingoCardMainController.MODE.MAIN, ctrl.Step);
		Assert.Equal("ログインする", ctrl.m_detailInfo.missionText.text);
		Assert.Equal("達成！", ctrl.m_detailInfo.progressLabel.text);
	}
}
