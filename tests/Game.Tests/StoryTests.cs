using System.IO;
using UnityEngine;
using Xunit;

[Collection("game")]
public class StoryTests
{
	// The masters synced and the drama CPK (the story scripts) downloaded and bound, as the Title's start leaves them.
	internal static UserStatus DramaBound()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => user.sKey != null && user.playerBasic != null
			&& Singleton<MasterStatus>.GetInstance().GetEventMasterInternalList().ContainsKey("EVENT_MANAGER")
			&& Singleton<MasterStatus>.GetInstance().GetCpkFileVersionByStage(1, 0) != null));
		AdxFileManager files = AdxFileManager.GetInstance();
		if (!files.IsExsitCpkFile("drama")) {
			files.UpdateStageTable();
			files.StartDownLoadCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
			Assert.True(GameFixture.RunUntil(() => files.IsFinishInstallCpkFileAll()));
			files.BindCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
			Assert.True(GameFixture.RunUntil(() => files.IsBindCpkFileAll() && files.IsExsitCpkFile("drama")));
		}
		return user;
	}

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
		UserStatus user = DramaBound();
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

	// A story chosen in the drama list: the kind sets the list mode, the episode is started on the server and its script
	// plays in the list screen's story scene; its end reports the read and hands back to the list.
	[Fact]
	public void StoryChosenInTheListPlaysAndReturnsToTheList()
	{
		UserStatus user = DramaBound();
		Program.Open("StoryMain");
		var ctrl = Object.FindObjectOfType<StoryMainController>();
		const string list = "StoryMainController/m_storyMain/";
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(list + "Top/Main") != null));
		Program.Tap(list + "Top/Main");
		UILabel title = GameObject.Find("StoryMainPanel/MenuCommonDisp/LeftAnchor/TitleFrameBase/TitleFrame/TitleLabel").GetComponent<UILabel>();
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(list + "EpList/md_0101") != null && title.text == "メインドラマ"
			&& ctrl.Mode == StoryMainController.MODE.story_MAIN));
		Assert.Equal("第1話", GameObject.Find(list + "EpList/md_0101").GetComponent<UILabel>().text);
		var before = user.orderDramaFinish;
		Program.Tap(list + "EpList/md_0101");
		const string text = "StoryMainController/m_storyScene/m_StorySceneView/TextAreaAnim";
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(text) != null && GameObject.Find(text).GetComponent<UILabel>().text == "[ffffff]第1話"));
		Assert.False(ctrl.m_storyMain.gameObject.activeSelf);
		for (int i = 0; i < 4 && ctrl.m_storyScene.gameObject.activeSelf; i++) { ctrl.m_storyScene.TapTextArea(); Program.Frames(120); ctrl.m_storyScene.CloseRewardWindow(); }
		Assert.True(GameFixture.RunUntil(() => ctrl.m_storyMain.gameObject.activeSelf && user.orderDramaFinish != before));
		Assert.Equal(user.orderDramaStart.readNum + 1, user.orderDramaFinish.readNum);
		Assert.Equal(StoryMainController.MODE.story_MAIN, ctrl.Mode);
		Assert.NotNull(GameObject.Find(list + "EpList/md_0101"));
	}

	// Playback with characters: "chara" rows place them left, centre and right, a "vo" row plays its cue on the speaker;
	// auto play turns the page by itself once text and voice are done, and skip runs to the end at speed.
	[Fact]
	public void PlaybackPlacesCharactersAndAutoAndSkipRunToTheEnd()
	{
		Scene.Booted();
		Program.Open("Sample");
		StorySceneMain main = Object.FindObjectOfType<SampleController>().transform.SafeFind("StoryPlay").GetSafeComponent<StorySceneMain>();
		StorySceneView view = main.m_StorySceneView;
		bool ended = false;
		main.SetSceneEndCallback(() => ended = true);
		view.Init();
		main.SetLoadAsset("0\r\nchara\tkyo\tL\r\nchara\tiori\tC\r\nchara\tsosei\tR\r\ntext\tkyo\t響也\t一行目\r\nvo\tkyo\tvoice_kyo\tkyo_001\r\n"
			+ "1\r\ntext\tiori\t伊織\t二行目\r\nvo\tiori\ttext\t0.5\r\n2\r\ntext\tsosei\t蒼星\t三行目\r\n3\r\ntext\tkyo\t響也\t四行目\r\n");
		Assert.True(GameFixture.RunUntil(() => view.TextLogDataList.Count == 1, 600));
		Assert.True(view.isVoiceActive());
		Assert.Equal(new[] { "kyo_001" }, view.TextLogDataList[0].voices);
		string[] names = { "kyo", "iori", "sosei" };
		for (int i = 0; i < 3; i++)
			Assert.Equal(new Vector3(289 * (i - 1), 0, 0), view.L2DPanel.transform.Find("L2DCanvas_" + names[i]).localPosition);

		main.PressAutoMode();
		Assert.True(GameFixture.RunUntil(() => view.TextLogDataList.Count == 2, 1200));
		main.PressSkipMode();
		Assert.True(GameFixture.RunUntil(() => ended, 300));
		Assert.Equal(4, view.TextLogDataList.Count);
		Assert.Equal(1f, Time.timeScale);
		Program.Open("Title");
	}
}
