using System.Linq;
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
		}
		// (Bound again if a restart's stage table update has unbound it.)
		files.BindCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
		Assert.True(GameFixture.RunUntil(() => files.IsBindCpkFileAll() && files.IsExsitCpkFile("drama")));
		return user;
	}

	// The mini drama test scene reads its editor script file (the one the project ships) and plays it line by line, a tap a line,
	// then hides itself when the list is done.
	[Fact]
	public void MiniDramaTestScenePlaysItsScriptToTheEnd()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => user.sKey != null && user.playerBasic != null
			&& Singleton<MasterStatus>.GetInstance().GetEventMasterInternalList().ContainsKey("EVENT_MANAGER")));
		Program.Open("MiniDramaTest");
		const string msg = "MiniDramaTestController/sceneMain/MiniDramaBase/CommonPanel/CommonMsgBase/";
		// A line is done when it waits for a tap (its cursor shows).
		System.Func<string, bool> waiting = text => GameObject.Find(msg + "CursorBase") != null && GameObject.Find(msg + "CommonMsgLabel").GetComponent<UILabel>().text == text;
		Assert.True(GameFixture.RunUntil(() => waiting("ようこそ！")));
		Program.Touch(Vector2.zero, 1);
		Assert.True(GameFixture.RunUntil(() => waiting("ミニドラマのテストです。")));
		Program.Touch(Vector2.zero, 1);
		var main = Object.FindObjectOfType<MiniDramaTestController>().sceneMain;
		Assert.True(GameFixture.RunUntil(() => !main.gameObject.activeSelf));
	}

	const string List = "StoryMainController/m_storyMain/";

	// The drama screen from a footer (Home's, or the drama screen's own), its main drama list opened.
	static StoryMainController OpenMainList(string footer)
	{
		GameFixture.Tap(footer + "/Footer/FunctionFrame/BtnStory");
		StoryMainController ctrl = null;
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(List + "Top/Main") && (ctrl = Object.FindObjectOfType<StoryMainController>()) != null));
		Assert.Equal("my_footer_story_on", Program.Find("StoryMainPanel/MenuCommonDisp/Footer/FunctionFrame/BtnStory").GetComponent<UISprite>().spriteName);
		GameFixture.Tap(List + "Top/Main");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(List + "EpList") && ctrl.Mode == StoryMainController.MODE.story_MAIN));
		return ctrl;
	}

	// From Home's footer the drama screen lists the main chapters' episodes as the server holds them, an unread one marked NEW. One
	// chosen is started on the server and plays, a tap or auto turning its pages; its first read's reward window closes with its button, the end reports
	// the read, and the list comes back; opened again, it lists the episode read.
	[Fact]
	public void StoryChosenInTheListPlaysAndReturnsToTheList()
	{
		UserStatus user = DramaBound();
		HomeTests.OpenHome();
		StoryMainController ctrl = OpenMainList("UI Root (2D)/Camera/MenuController/m_menuPanel/MenuCommonDisp");
		Assert.Equal("メインドラマ", GameObject.Find("StoryMainPanel/MenuCommonDisp/LeftAnchor/TitleFrameBase/TitleFrame/TitleLabel").GetComponent<UILabel>().text);
		DramaData.EpisodeData ep = user.dramaList.MainDrama.SelectMany(c => c.Episode).First(e => e.id != 0 && !e.alRead);
		string path = List + "EpList/" + DramaData.GetScriptFileName(DramaData.STORY_TYPE.MAIN, ep.id);
		Assert.Equal(ep.title, GameObject.Find(path).GetComponent<UILabel>().text);
		Assert.True(GameFixture.Shown(path + "/New"));
		GameFixture.Tap(path);
		const string scene = "StoryMainController/m_storyScene/";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(scene + "m_StorySceneView/TextAreaBase/TextAreaAnim") && GameObject.Find(scene + "m_StorySceneView/TextAreaBase/TextAreaAnim").GetComponent<UILabel>().text == "[ffffff]" + ep.title));
		var view = ctrl.m_storyScene.m_StorySceneView;
		var before = user.orderDramaFinish;
		// A tap on the text, once the page is typed, turns it; auto turns the next ones by itself, up to the reward window.
		Assert.True(GameFixture.RunUntil(() => !view.isTextActive()));
		GameFixture.Tap(scene + "m_StorySceneView/TextAreaBase");
		Assert.True(GameFixture.RunUntil(() => view.TextLogDataList.Count == 2));
		// The menu's log lists the lines read so far and closes, its settings window opens and closes, and its hiding of the
		// text lasts until a tap on the story.
		GameFixture.Tap(scene + "MenuBtn");
		GameFixture.Tap(scene + "SubMenuListBase/TextLogBtn");
		Assert.Equal("[000000]" + view.TextLogDataList[1].text, GameFixture.Label(scene + "TextLogListBase/TextLogList/TextLogFrame1/LabelText"));
		GameFixture.Tap(scene + "TextLogListBase/CloseBtn");
		Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown(scene + "TextLogListBase")));
		GameFixture.Tap(scene + "SubMenuListBase/VolumeSettingBtn");
		GameFixture.Tap(scene + "VolumeSettingBase/CloseBtn");
		Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown(scene + "VolumeSettingBase")));
		GameFixture.Tap(scene + "SubMenuListBase/DispOffBtn");
		Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown(scene + "m_StorySceneView/TextAreaBase/TextAreaAnim") && !GameFixture.Shown(scene + "SubMenuListBase")));
		GameFixture.Tap(scene + "m_StorySceneView");
		Assert.True(GameFixture.Shown(scene + "m_StorySceneView/TextAreaBase/TextAreaAnim"));
		GameFixture.Tap(scene + "AutoBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(scene + "RewardFrame/DecideBtn")));
		Assert.Equal("夢石×10", GameObject.Find(scene + "RewardFrame/ItemFrame/Name").GetComponent<UILabel>().text);
		GameFixture.Tap(scene + "RewardFrame/DecideBtn");
		Assert.True(GameFixture.RunUntil(() => ctrl.m_storyMain.gameObject.activeSelf && user.orderDramaFinish != before));
		Assert.Equal(user.orderDramaStart.readNum + 1, user.orderDramaFinish.readNum);
		Assert.True(GameFixture.Shown(path));
		OpenMainList("StoryMainPanel/MenuCommonDisp");
		Assert.True(GameFixture.Shown(path));
		Assert.False(GameFixture.Shown(path + "/New"));
	}

	// A character's story from the drama screen's character list shows its character's Live2D model (a "charaL2D" row), loaded and
	// initialized, and plays to its end, a tap a page, with no exception.
	[Fact]
	public void CharacterStoryLoadsItsModelAndPlaysToTheEnd()
	{
		CardJobs.Ready();	// (the starter unit: its characters' stories are held)
		DramaBound();
		HomeTests.OpenHome();
		GameFixture.NoException(() => {
			GameFixture.Tap("UI Root (2D)/Camera/MenuController/m_menuPanel/MenuCommonDisp/Footer/FunctionFrame/BtnStory");
			GameFixture.Tap(List + "Top/Chara");
			StoryMainController ctrl = Object.FindObjectOfType<StoryMainController>();
			Assert.True(GameFixture.RunUntil(() => ctrl.Mode == StoryMainController.MODE.story_MAIN));
			GameFixture.Tap(List + "EpList/gd_00202");
			StorySceneView view = ctrl.m_storyScene.m_StorySceneView;
			Assert.True(GameFixture.RunUntil(() => view.TextLogDataList.Count == 1));
			Transform canvas = view.L2DPanel.transform.Find("L2DCanvas_" + StorySceneView.GetCharaNameID(2));
			Assert.True(GameFixture.RunUntil(() => canvas.GetComponent<LAppModelTheatreBase>().isInitialized()));
			const string scene = "StoryMainController/m_storyScene/";
			for (int i = 0; i < 10 && !GameFixture.Shown(scene + "RewardFrame/DecideBtn"); i++) {
				GameFixture.Tap(scene + "m_StorySceneView/TextAreaBase");
				GameFixture.RunUntil(() => GameFixture.Shown(scene + "RewardFrame/DecideBtn"), 120);
			}
			GameFixture.Tap(scene + "RewardFrame/DecideBtn");
			Assert.True(GameFixture.RunUntil(() => ctrl.m_storyMain.gameObject.activeSelf));
		});
	}

	// Playback with characters: "chara" rows place them left, centre and right, a "vo" row plays its cue on the speaker; the skip
	// button runs to the end at speed.
	[Fact]
	public void PlaybackPlacesCharactersAndSkipRunsToTheEnd()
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

		GameFixture.Tap("SampleController/StoryPlay/SkipBtn");
		Assert.True(GameFixture.RunUntil(() => ended, 300));
		Assert.Equal(4, view.TextLogDataList.Count);
		Assert.Equal(1f, Time.timeScale);
		Program.Open("Title");
	}
}
