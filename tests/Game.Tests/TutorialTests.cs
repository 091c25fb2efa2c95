using UnityEngine;
using Xunit;

[Collection("game")]
public class TutorialTests
{
	[Fact]
	public void NameEntryStoresTheNameAndRefusesAnNgWord()
	{
		Scene.Booted();
		Program.Open("TutorialNameEntry");
		UserStatus user = Singleton<UserStatus>.GetInstance();
		TutorialNameEntryMain main = Object.FindObjectOfType<TutorialNameEntryMain>();
		TutorialNameEntryController controller = Object.FindObjectOfType<TutorialNameEntryController>();
		Assert.True(GameFixture.RunUntil(() => Scene.Get<object>(controller, "m_stepHis").ToString() == "MAIN", 600));
		main.OnFinishedFirstDrama();   // the first story's end (its script is not served)
		NameEntryBase entry = Scene.Get<NameEntryBase>(main, "m_nameEntryBase");
		Assert.True(GameFixture.RunUntil(() => entry.gameObject.activeSelf && Scene.Get<object>(main, "m_step").ToString() == "MSG_WAIT"));

		Program.Type("TutorialNameEntryMain/NameEntryBase/nameInput", "あほな人");
		Transform confirm = controller.GetDialogCtrl().transform.Find("DialogPanel/InfoDialogBase/MsgLabel");
		Assert.Equal("あほな人　さん\nでよろしいですか？", confirm.GetComponent<UILabel>().text);
		Scene.Press(controller.GetDialogCtrl(), "DecideBtn");
		Assert.True(GameFixture.RunUntil(() => controller.GetErrorCtrl().gameObject.activeSelf));
		Assert.Equal("[000000][ff0000]あほ[-]な人　さん",
			controller.GetErrorCtrl().transform.Find("DialogPanel/InfoDialogBase/MsgLabel").GetComponent<UILabel>().text);
		Assert.NotEqual("あほな人", user.playerBasic.name);

		Program.Type("TutorialNameEntryMain/NameEntryBase/nameInput", "響也の友");
		Scene.Press(controller.GetDialogCtrl(), "DecideBtn");
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Rhythm"));
		Assert.Equal("響也の友", user.playerBasic.name);
		Assert.Equal("響也の友", user.playerBasic.nameReal);
		Program.Open("Title");
	}

	[Fact]
	public void CastSelectSetsTheChosenLeaderAndGoesToTheCastGacha()
	{
		Scene.Booted();
		Program.Open("TutorialCastSelectOnly");
		TutorialCastSelectController controller = Object.FindObjectOfType<TutorialCastSelectController>();
		TutorialCastSelectBaseMain main = Object.FindObjectOfType<TutorialCastSelectBaseMain>();
		Assert.True(GameFixture.RunUntil(() => controller.GetFadeCtrl() != null && !Scene.Get<bool>(controller.GetFadeCtrl(), "m_isDisp")));
		main.OnClickCastDecide();
		Scene.Press(controller.GetDialogCtrl(), "DecideBtn");
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "TutorialCastGachaOnly"));
		Assert.Equal(1, TutorialCastSelectController.decideMainCastId);
		Assert.Equal(1, Singleton<UserStatus>.GetInstance().playerState.leaderCharacter);
		Program.Open("Title");
	}

	[Fact]
	public void CastGachaShowsTheDecksCardsAndGoesToTheDeck()
	{
		Scene.Booted();
		Program.Open("TutorialCastGachaOnly");
		// The player peels the sheet; the starter set's result shows the team's seven cards, then a tap past its message goes on.
		Jobs12.Peel();
		GachaShowResultAll all = null;
		Assert.True(GameFixture.RunUntil(() => (all = Object.FindObjectOfType<GachaShowResultAll>()) != null && all.animateMngr[0].gameObject.activeSelf));
		Assert.Equal(7, System.Array.FindAll(all.animateMngr, a => a.gameObject.activeSelf).Length);
		for (int i = 0; i < 10 && Application.loadedLevelName == "TutorialCastGachaOnly"; i++) { EngineHost.TouchScreen(new Vector2(100, 100)); Program.Frames(120); }
		Assert.Equal("TutorialCastDeckOnly", Application.loadedLevelName);
		Program.Open("Title");
	}

	[Fact]
	public void Story2PlaysItsScriptAndGoesToTheCastSelect()
	{
		Scene.Booted();
		AdxFileManager files = AdxFileManager.GetInstance();
		// The drama CPK as the Title's start downloads and binds it (the bind is asked again until the download has landed).
		if (!files.IsExsitCpkFile("drama")) {
			files.UpdateStageTable();
			files.StartDownLoadCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
			Assert.True(GameFixture.RunUntil(() => {
				if (files.IsFinishInstallCpkFileAll() && files.IsBindCpkFileAll() && !files.IsExsitCpkFile("drama"))
					files.BindCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
				return files.IsBindCpkFileAll() && files.IsExsitCpkFile("drama");
			}, 6000));
		}
		Program.Open("TutorialStory2");
		// Story 2's script (md_0102 from the drama CPK) shows its first line; taps play it to its end, which hands on to the cast select.
		const string text = "TutorialStory2Main/StoryScenePrefab/m_StorySceneView/TextAreaAnim";
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(text) != null && GameObject.Find(text).GetComponent<UILabel>().text == "[ffffff]第2話"));
		StorySceneMain main = Object.FindObjectOfType<StorySceneMain>();
		for (int i = 0; i < 10 && Application.loadedLevelName == "TutorialStory2"; i++) { main.TapTextArea(); Program.Frames(120); }
		Assert.Equal("TutorialCastSelectOnly", Application.loadedLevelName);
		Assert.True(GameFixture.RunUntil(Jobs12.Idle));
		Assert.True(Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN004));
		Program.Open("Title");
	}

	[Fact]
	public void TutorialMenuAdvancesOnTapsAndItsSkipEndsTheTutorial()
	{
		Scene.Booted();
		Program.Open("TutorialMenu");
		TutorialMenuBaseMain main = Object.FindObjectOfType<TutorialMenuBaseMain>();
		Assert.True(GameFixture.RunUntil(() => Scene.Get<int>(main, "m_messageCount") == 1, 600));
		for (int i = 0; i < 6 && Scene.Get<int>(main, "m_messageCount") == 1; i++) { EngineHost.TouchScreen(new Vector2(100, 100)); Program.Frames(60); }
		Assert.Equal(2, Scene.Get<int>(main, "m_messageCount"));

		main.OnClickSkip();
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Title"));
		Assert.True(Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007));
	}

	[Fact]
	public void TutorialSkipCreatesThePlayerInOneGo()
	{
		Scene.Booted();
		Program.Open("TutorialSkip");
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Title"));
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		Assert.True(user.IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007));
		Assert.Equal("UID:" + user.playerBasic.id, user.playerBasic.name);
		Assert.Equal(1, user.playerState.leaderCharacter);
	}
}
