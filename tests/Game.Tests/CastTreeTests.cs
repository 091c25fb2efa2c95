using UnityEngine;
using Xunit;

[Collection("game")]
public class CastTreeTests
{
	[Fact]
	public void CastTreeStartsWithItsBackgroundAndTheUnlockList()
	{
		var rm = Jobs13.Ready();
		Program.Open("CastTree");
		Transform main = Object.FindObjectOfType<CastTreeController>().sceneMain;
		Transform title = null;
		Assert.True(GameFixture.RunUntil(() => main.gameObject.activeInHierarchy && !rm.GetIsRequesting()
			&& (title = main.Find("MenuCommonDispPanel/MenuCommonDisp/LeftAnchor/TitleFrameBase/TitleFrame/TitleLabel")) != null
			&& title.GetComponent<UILabel>().text == "DCTコレクション"));
		Assert.NotNull(main.Find("BgPanel/BgTex").GetComponent<UITexture>().mainTexture);
		// The main tree (tree 0, group 1) is laid out cell by cell along its links, the first cell's reward in the footer.
		Transform tree = main.Find("CastTreeBase/CastTreePanel");
		Assert.True(GameFixture.RunUntil(() => tree.Find("OffsetBase/BackLayer/0_No.1/1_No.2/2_No.3") != null));
		Assert.Equal("No.3", tree.Find("OffsetBase/BackLayer/0_No.1/1_No.2/2_No.3/CellBtnBase/CellBgSpr/CellLabel").GetComponent<UILabel>().text);
		Assert.Equal("思い出 1", tree.Find("footerBase/CellTitleLabel").GetComponent<UILabel>().text);
		Assert.NotNull(Singleton<UserStatus>.GetInstance().GetCollectionTreeAssetUserDataList());
	}
}
