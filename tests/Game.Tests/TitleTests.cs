using System.Reflection;
using UnityEngine;
using Xunit;

// The game's start and restart as the tests wait for them, and a field read.
static class Scene
{
	public static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o); }

	// The game's own restart (RequestManager.SetSceneBoot, run inside a frame as a button would, from a settled Title), back to
	// the Title; the player gives the new Boot scene its address and the sound manager its sources.
	public static void Reboot(MonoBehaviour by = null, string handler = "SetSceneBoot")
	{
		if (by == null && Application.loadedLevelName != "Title") {
			Program.Open("Title");
			Program.Frames(60);
			Booted();
		}
		(by ?? Object.FindObjectOfType<RequestManager>()).Invoke(handler, 0f);
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Boot"));
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Title" && Singleton<UserStatus>.GetInstance().playerBasic != null));
	}

	// The fixture's start (Boot to Title: account, session, player) is done.
	public static void Booted()
	{
		Assert.True(GameFixture.RunUntil(() => Singleton<UserStatus>.GetInstance().sKey != null && Singleton<UserStatus>.GetInstance().playerBasic != null
			&& !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
	}

	// A Title as after a start: the game restarted.
	public static TitleController TitleReady()
	{
		Booted();
		Reboot();
		TitleController title = Object.FindObjectOfType<TitleController>();
		Assert.True(GameFixture.RunUntil(() => title.m_goMainBtns.activeSelf && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		return title;
	}
}

[Collection("game")]
public class TitleTests
{
	const string T = "TitleController/", Download = T + "m_downloadDisp/m_loadStartWindow/DialogPanel/InfoDialogBase/DecideBtn";

	// A new player's tap on the Title: the download dialog (the tutorial's data), then the player's record and the first tutorial scene.
	[Fact]
	public void TapOnTitleLoadsThePlayerAndStartsTheTutorial()
	{
		Scene.Booted();
		PlayerPrefs.DeleteKey("GaiaUserUUID");
		TitleController title = Scene.TitleReady();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(title.m_goMainNewuserTop.activeSelf);
		Assert.False(GameFixture.Shown(T + "m_goMainTop"));
		Assert.False(GameFixture.Shown(T + "m_downloadDisp"));	// the download dialog waits for the tap
		Assert.NotNull(Singleton<MasterStatus>.GetInstance().versionMasterList);

		GameFixture.Tap(T + "m_goMainNewuserTop");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Download) || Application.loadedLevelName != "Title"));
		Assert.False(GameFixture.Shown(T + "m_downloadDisp/m_loadErrorWindow"));
		if (GameFixture.Shown(Download)) GameFixture.Tap(Download);	// (the data is already on the device when another test fetched it)
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "TutorialNameEntry"
			&& !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		Assert.NotNull(user.playerState);
		Assert.Null(user.cardStock);
		Assert.NotNull(user.playerDecks);
		Assert.Equal(PlayerData.TutorialMainID.MAIN001, user.GetNowTutorialMain());
		Program.Open("Title");
	}

	// A CPK the server refuses once shows the download's error dialog: its cancel restarts the game, its retry downloads the file again.
	[Fact]
	public void ARefusedDownloadsErrorDialogCancelsOrRetries()
	{
		string drama = System.IO.Path.Combine(CriWare.installTargetPath, "drama.cpk");
		Scene.Booted();
		PlayerPrefs.DeleteKey("GaiaUserUUID");
		foreach (var (button, next) in new[] { ("CancelBtn", "Boot"), ("DecideBtn", "TutorialNameEntry") }) {
			Scene.TitleReady();
			System.IO.File.Delete(drama);	// the data not yet on the device
			GameServer.Server.RefuseOnce = "drama.cpk";
			GameFixture.Tap(T + "m_goMainNewuserTop");
			GameFixture.Tap(Download);
			GameFixture.Tap(T + "m_downloadDisp/m_loadErrorWindow/DialogPanel/InfoDialogBase/" + button);
			Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == next));
		}
		Assert.True(System.IO.File.Exists(drama));
		Program.Open("Title");
	}

	[Fact]
	public void TakeOverIdIsIssuedAndAWrongPasswordIsRefused()
	{
		TitleController title = Scene.TitleReady();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		PlayerPrefs.DeleteKey("TAKEOVER_DATA_TIME");
		const string issue = T + "m_TakeoverIssue/InfoDialogBase/", input = T + "m_TakeoverInput/InfoDialogBase/";
		GameFixture.Tap(T + "m_goMainBtns/TakeoverBtn");
		GameFixture.Tap(T + "m_TakeoverSelect/InfoDialogBase/IssueBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(issue + "CloseBtn") && user.playerTakeOver != null && !string.IsNullOrEmpty(GameFixture.Label(issue + "IDTextBase/Label"))));
		string id = user.playerBasic.publicId.ToString();
		Assert.Equal(id, GameFixture.Label(issue + "IDTextBase/Label"));
		Assert.Equal(user.playerTakeOver.password, GameFixture.Label(issue + "PassTextBase/Label"));
		Assert.StartsWith("[000000]有効期限 [ff0000]", GameFixture.Label(issue + "MsgLabel"));
		GameFixture.Tap(issue + "PassTextBase/CopyBtn");
		Assert.Equal(user.playerTakeOver.password, CopyClipBoardPlugin.ClipBoard);
		GameFixture.Tap(issue + "CloseBtn");
		Assert.True(GameFixture.RunUntil(() => !title.m_TitleDialogBase.activeSelf));

		GameFixture.Tap(T + "m_goMainBtns/TakeoverInputBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(input + "DecideBtn")));
		Assert.Equal("typed into " + input + "IDInput", Program.Type(input + "IDInput", id));
		Program.Type(input + "PassInput", user.playerTakeOver.password + "9");
		GameFixture.Tap(input + "DecideBtn");
		SystemDialogController dialog = SystemDialogController.GetInstance();
		Assert.True(GameFixture.RunUntil(() => dialog.IsActiveDialog()));
		Assert.Equal("IDまたはパスワードが違います。", dialog.m_DialogMsgLabel.text);
		GameFixture.Tap("SystemDialogController/m_DialogCtrl/InfoDialogBase/Decide1Btn");	// 再入力
		Assert.True(GameFixture.RunUntil(() => !dialog.IsActiveDialog() && Scene.Get<bool>(title.m_TakeoverInput, "m_isOpen")));
		GameFixture.Tap(input + "CloseBtn");
		Assert.True(GameFixture.RunUntil(() => !title.m_TitleDialogBase.activeSelf));
	}

	[Fact]
	public void TermsOpenInTheWebViewAndItsButtonClosesIt()
	{
		TitleController title = Scene.TitleReady();
		GameFixture.Tap(T + "m_goMainBtns/TermsBtn");
		Assert.True(GameFixture.RunUntil(() => Object.FindObjectOfType<WebViewObject>() != null));
		Assert.Equal("http://terms.example/sp/rule/", Object.FindObjectOfType<WebViewObject>().url);
		GameFixture.Tap(T + "m_webview/WebViewFrame/CloseBtn");
		Assert.True(GameFixture.RunUntil(() => !title.m_webview.gameObject.activeSelf && Object.FindObjectOfType<WebViewObject>() == null));
	}

	// The clean cache's decide drops the downloads and the masters, then its notice's button restarts the game.
	[Fact]
	public void CleanCacheDropsTheDataAndRestarts()
	{
		Scene.TitleReady();
		GameFixture.Tap(T + "m_goMainBtns/CleanCacheBtn");
		GameFixture.Tap(T + "m_CleanCache/InfoDialogBase/DecideBtn");
		SystemDialogController dialog = SystemDialogController.GetInstance();
		Assert.True(GameFixture.RunUntil(() => dialog.IsActiveDialog()));
		Assert.Equal("データ再構築のため、再起動します。", dialog.m_DialogMsgLabel.text);
		Assert.Null(Singleton<MasterStatus>.GetInstance().versionMasterList);
		Assert.Empty(System.IO.Directory.GetFiles(CriWare.installTargetPath, "*.cpk"));
		GameFixture.Tap("SystemDialogController/m_DialogCtrl/InfoDialogBase/DecideBtn");	// 再起動
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Boot"));
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Title" && Singleton<MasterStatus>.GetInstance().versionMasterList != null));
	}

	[Fact]
	public void MaintenanceSwitchesTheTitleToItsMaintenancePage()
	{
		Scene.TitleReady();
		GameServer.Server.SetMaintenance(true);
		TitleController title;
		try {
			Program.Open("Title");
			title = Object.FindObjectOfType<TitleController>();
			Assert.True(GameFixture.RunUntil(() => title.IsOpenMentenanceWeb() && Object.FindObjectOfType<WebViewObject>() != null));
			Assert.Equal("contents/web/maintenance.html", Scene.Get<string>(title.m_webview, "open_url"));
		} finally {
			GameServer.Server.SetMaintenance(false);
		}
		GameFixture.Tap(T + "m_webview/WebViewFrame/CloseBtn");	// closing the page restarts the game
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Boot"));
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Title" && Singleton<UserStatus>.GetInstance().playerBasic != null));
		Assert.Null(Object.FindObjectOfType<WebViewObject>());
	}
}
