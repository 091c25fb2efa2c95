using UnityEngine;
using Xunit;

[Collection("game")]
public class PresentTests
{
	[Fact]
	public void ReceivingAPresentTakesItOutOfTheBoxToThePlayer()
	{
		// The menu's login bonus puts a present in a new player's box.
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => user.sKey != null && user.playerBasic != null && Jobs12.Idle()));
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerLoginBonus(true);
		user.presentBoxList = null;
		PresentBoxListMain list = Jobs12.Open<PresentBoxListMain>("PresentBox", l => l.isActiveAndEnabled && user.presentBoxList != null && Jobs12.Idle());
		Assert.NotEmpty(user.presentBoxList);
		int count = user.presentBoxList.Count;
		PresentBoxData first = user.presentBoxList[0];
		string cell = "PresentBoxSceneController/sceneMain/PresentBoxListPanel/ScrollListBuilderBase/BuildScrollList/0/Cell_0/";
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(cell + "TitleLabel") != null && GameObject.Find(cell + "TitleLabel").GetComponent<UILabel>().text != ""));
		Assert.StartsWith(Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster(first.asset.AssetType, first.asset.assetId),
			GameObject.Find(cell + "TitleLabel").GetComponent<UILabel>().text);

		// Its receive button: the box loses it and the done dialog names it.
		Assert.StartsWith("tapped", Program.Tap(cell + "ReceiveBtn"));
		Assert.True(GameFixture.RunUntil(() => user.presentBoxList.Count == count - 1 && Jobs12.Idle()));
		GameObject title = null;
		Assert.True(GameFixture.RunUntil(() => (title = GameObject.Find("PresentBoxSceneController/dialogBuilder/TitleBaseLabel")) != null));
		Assert.Equal("受け取り完了", title.GetComponent<UILabel>().text);
		Assert.DoesNotContain(user.presentBoxList, p => p.id == first.id);
	}
}
