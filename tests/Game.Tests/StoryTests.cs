using System.IO;
using UnityEngine;
using Xunit;

[Collection("game")]
public class StoryTests
{
	// The mini drama test scene reads its editor script file and plays it line by line, a tap a line,
	// then hides itself when the list is done.
	[Fact]
	public void MiniDramaTestScenePlaysItsScriptToTheEnd()
	{
		string dir = Path.Combine(Application.dataPath, "User/VelnovanS/Script/MiniDrama/Test");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "TestMiniDramaScript.txt"), "[fadeIn][commonMsgOpen]ようこそ！[waitTap]\n[red]ミニドラマ[white]のテストです。[waitTap]\n[commonMsgClose][fadeOut]\n");
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => user.sKey != null && user.playerBasic != null
			&& Singleton<MasterStatus>.GetInstance().GetEventMasterInternalList().ContainsKey("EVENT_MANAGER")));
		Program.Open("MiniDramaTest");
		const string msg = "MiniDramaTestController/sceneMain/MiniDramaBase/CommonPanel/CommonMsgBase/";
		// A line is done when it waits for a tap (its cursor shows).
		System.Func<string, bool> waiting = text => GameObject.Find(msg + "CursorBase") != null && GameObject.Find(msg + "CommonMsgLabel").GetComponent<UILabel>().text == text;
		Assert.True(GameFixture.RunUntil(() => waiting("ようこそ！")));
		EngineHost.TouchScreen(Vector2.zero);
		Assert.True(GameFixture.RunUntil(() => waiting("[FA5064]ミニドラマ[FFFFFF]のテストです。")));
		EngineHost.TouchScreen(Vector2.zero);
		var main = Object.FindObjectOfType<MiniDramaTestController>().sceneMain;
		Assert.True(GameFixture.RunUntil(() => !main.gameObject.activeSelf));
	}

	// An event story (as the event top's drama cell starts it): its script comes from the drama CPK that the
	// title binds, it plays scene by scene a tap a scene, and its end reports the story read to the server.
	[Fact]
	public void EventStoryPlaysItsScriptAndIsReportedRead()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => user.sKey != null && user.playerBasic != null
			&& Singleton<MasterStatus>.GetInstance().GetEventMasterInternalList().ContainsKey("EVENT_MANAGER")));
		AdxFileManager files = AdxFileManager.GetInstance();
		if (!files.IsExsitCpkFile("drama")) {
			files.UpdateStageTable();
			files.StartDownLoadCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
			Assert.True(GameFixture.RunUntil(() => files.IsFinishInstallCpkFileAll()));
			files.BindCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
			Assert.True(GameFixture.RunUntil(() => files.IsBindCpkFileAll() && files.IsExsitCpkFile("drama")));
		}
		EventStoryViewController.StoryType = DramaData.STORY_TYPE.EVENT;
		EventStoryViewController.StoryID = 901;
		Program.Open("EventStoryView");
		const string story = "EventStoryViewController/m_sceneBase/StoryScenePrefab";
		const string text = story + "/m_StorySceneView/TextAreaAnim";
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(text) != null && GameObject.Find(text).GetComponent<UILabel>().text == "[ffffff]イベント前編"));
		var main = GameObject.Find(story).GetComponent<StorySceneMain>();
		var view = GameObject.Find(story + "/m_StorySceneView").GetComponent<StorySceneView>();
		Assert.Single(view.TextLogDataList);
		main.TapTextArea();
		Assert.True(GameFixture.RunUntil(() => view.TextLogDataList.Count == 2 && !view.isTextActive()));
		main.TapTextArea();
		// The first read's reward window (its reward as the start request answered it), closed by its button.
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(story + "/RewardFrame") != null));
		Assert.Equal("夢石×10", GameObject.Find(story + "/RewardFrame/ItemFrame/Name").GetComponent<UILabel>().text);
		var before = user.orderDramaFinish;
		main.CloseRewardWindow();
		Assert.True(GameFixture.RunUntil(() => user.orderDramaFinish != before && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)));
		Assert.Equal(1, user.orderDramaFinish.readNum);
	}

	// The drama screen requests the story lists and then shows its list screen: main chapters and the
	// running event's stories as the server holds them.
	[Fact]
	public void StoryScreenLoadsTheStoryLists()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => user.sKey != null && user.playerBasic != null
			&& Singleton<MasterStatus>.GetInstance().GetEventMasterInternalList().ContainsKey("EVENT_MANAGER")));
		Program.Open("StoryMain");
		var ctrl = Object.FindObjectOfType<StoryMainController>();
		Assert.True(GameFixture.RunUntil(() => ctrl.m_storyMain.gameObject.activeSelf && user.dramaList != null));
		Assert.Equal(StoryMainController.MODE.story_MAIN, ctrl.Mode);
		Assert.Equal("第1章", user.dramaList.MainDrama[0].text);
		Assert.Equal("第1話", user.dramaList.MainDrama[0].Episode[0].title);
		Assert.Equal(new[] { 901, 902 }, user.dramaList.EventDrama[0].Episode.ConvertAll(e => e.id));
	}
}
