using UnityEngine;
using Xunit;

[Collection("game")]
public class CastTreeTests
{
	[Fact]
	public void CastTreeShowsItsLocksAndTheFirstCellIsClaimed()
	{
		CardJobs.OpenFromMenu("CastTreeBtn", "CastTree");
		var rm = MonoSingleton<RequestManager>.GetInstance();
		Transform main = Object.FindObjectOfType<CastTreeController>().sceneMain;
		Transform title = null;
		Assert.True(GameFixture.RunUntil(() => main.gameObject.activeInHierarchy && !rm.GetIsRequesting()
			&& (title = main.Find("MenuCommonDispPanel/MenuCommonDisp/LeftAnchor/TitleFrameBase/TitleFrame/TitleLabel")) != null
			&& title.GetComponent<UILabel>().text == "DCTコレクション"));
		Assert.NotNull(main.Find("BgPanel/BgTex").GetComponent<UITexture>().mainTexture);
		foreach (string p in new[] { "RewardSnapshotPanel", "RewardJacketPanel" }) Assert.False(GameFixture.Shown("CastTreeController/sceneMain/" + p));
		// The main tree (tree 0, group 1) is laid out cell by cell along its links, the first cell's reward in the footer.
		Transform tree = main.Find("CastTreePanel");
		const string Tree = "CastTreeController/sceneMain/CastTreePanel/", Cells = "OffsetBase/BackLayer/0_No.1/1_No.2/2_No.3/3_No.4";
		Assert.True(GameFixture.RunUntil(() => tree.Find(Cells) != null));
		Assert.Equal("No.3", tree.Find("OffsetBase/BackLayer/0_No.1/1_No.2/2_No.3/CellBtnBase/CellBgSpr/CellLabel").GetComponent<UILabel>().text);
		UILabel footer = tree.Find("footerBase/CellTitleLabel").GetComponent<UILabel>();
		Assert.Equal("思い出 1", footer.text);
		// Locks: No.3 wants player level 2, No.4 a drama; No.2 (a key item) waits for No.1.
		Assert.Equal("2", tree.Find("OffsetBase/BackLayer/0_No.1/1_No.2/2_No.3/CellBtnBase/CellBgSpr/RankTgtSpr/RankTgtLabel").GetComponent<UILabel>().text);
		Assert.True(tree.Find(Cells + "/CellBtnBase/CellBgSpr/DramaTgtSpr").gameObject.activeSelf);
		Transform lock2 = tree.Find("OffsetBase/BackLayer/0_No.1/1_No.2/CellBtnBase/CellBgSpr/LockIconSpr");
		Assert.True(lock2.gameObject.activeSelf);
		// A tap on No.3 shows it in the footer, its claim button off (the rank isn't reached).
		GameFixture.Tap(Tree + "OffsetBase/BackLayer/0_No.1/1_No.2/2_No.3/CellBtnBase");
		Assert.True(GameFixture.RunUntil(() => footer.text == "思い出 3"));
		Assert.False(tree.Find("DecideBtn").GetComponent<BoxCollider>().enabled);

		// No.1 again: the footer's button asks, its OK claims No.1 from the server: the result dialog, and No.2 opens.
		GameFixture.Tap(Tree + "OffsetBase/BackLayer/0_No.1/CellBtnBase");
		Assert.True(GameFixture.RunUntil(() => footer.text == "思い出 1"));
		GameFixture.Tap(Tree + "DecideBtn");
		GameFixture.Tap("CastTreeController/dialogBuilder/DecideBtnBase");
		UILabel result = GameObject.Find("CastTreeController/dialogBuilder/TitleBaseLabel").GetComponent<UILabel>();
		Assert.True(GameFixture.RunUntil(() => result.text == "獲得完了" && !rm.GetIsRequesting()));
		Assert.False(lock2.gameObject.activeSelf);
		Assert.NotNull(Singleton<UserStatus>.GetInstance().GetCollectionTreeAssetUserDataList());
	}
}
