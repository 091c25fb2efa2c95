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
