using System.Reflection;
using UnityEngine;
using Xunit;

// What the unwritten scenes wire up, done the way the scenes do it: a dialog button's tween closes its dialog (the button is the
// tween's parent) and a system dialog's own tween calls OnFinishedTween.
static class Scene
{
	public static void Press(Component dialog, string button)
	{
		if (dialog is SystemDialogBase sd && !sd.m_tweenScale.onFinished.Exists(e => e.methodName == "OnFinishedTween"))
			EventDelegate.Add(sd.m_tweenScale.onFinished, sd.OnFinishedTween);
		Button(dialog, button, () => dialog.GetType().GetMethod("Close").Invoke(dialog, null));
	}

	// A button named `button` under `under` whose tween's finish runs `click` (the handler reads the button from UITweener.current).
	public static void Button(Component under, string button, System.Action click)
	{
		var b = new GameObject(button);
		b.transform.parent = under.transform;
		var tween = new GameObject("Tween");
		tween.transform.parent = b.transform;
		UITweener.current = tween.AddComponent<TweenScale>();
		click();
		UITweener.current = null;
	}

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
	[Fact]
	public void TapOnTitleLoadsThePlayerAndStartsTheTutorial()
	{
		Scene.Booted();
		PlayerPrefs.DeleteKey("GaiaUserUUID");
		TitleController title = Scene.TitleReady();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(title.m_goMainNewuserTop.activeSelf);
		Assert.NotNull(Singleton<MasterStatus>.GetInstance().versionMasterList);

		title.SetSkipMain();
		DownloadDispMain download = title.m_downloadDisp;
		download.OnStartDownload = new EventDelegate(title, "EventOnStartDownload");
		download.OnFinishDownload = new EventDelegate(title, "EventOnFinishDownload");
		Assert.True(GameFixture.RunUntil(() => download.gameObject.activeSelf && download.m_loadStartWindow.gameObject.activeSelf));
		Scene.Press(download.m_loadStartWindow, "DecideBtn");

		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "TutorialNameEntry"
			&& !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		Assert.NotNull(user.playerState);
		Assert.Null(user.cardStock);
		Assert.NotNull(user.playerDecks);
		Assert.Equal(PlayerData.TutorialMainID.MAIN001, user.GetNowTutorialMain());
		Program.Open("Title");
	}

	[Fact]
	public void TakeOverIdIsIssuedAndAWrongPasswordIsRefused()
	{
		TitleController title = Scene.TitleReady();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		PlayerPrefs.DeleteKey("TAKEOVER_DATA_TIME");
		title.OnClickTakeover();
		Scene.Press(title.m_TakeoverSelect, "IssueBtn");
		Transform info = title.m_TakeoverIssue.transform.Find("InfoDialogBase");
		Assert.True(GameFixture.RunUntil(() => title.m_TakeoverIssue.gameObject.activeSelf && user.playerTakeOver != null
			&& info.Find("IDTextBase/Label").GetComponent<UILabel>().text != ""));
		string id = user.playerBasic.publicId.ToString();
		Assert.Equal(id, info.Find("IDTextBase/Label").GetComponent<UILabel>().text);
		Assert.Equal(user.playerTakeOver.password, info.Find("PassTextBase/Label").GetComponent<UILabel>().text);
		Assert.StartsWith("[000000]有効期限 [ff0000]", info.Find("MsgLabel").GetComponent<UILabel>().text);
		Scene.Press(title.m_TakeoverIssue, "CloseBtn");
		Assert.True(GameFixture.RunUntil(() => !title.m_TitleDialogBase.activeSelf));

		title.OnClickTakeoverInput();
		Scene.Press(title.m_TakeoverInput, "DecideBtn");
		Assert.True(GameFixture.RunUntil(() => Scene.Get<bool>(title.m_TakeoverInput, "m_isOpen")));
		Program.Type("TitleController/m_TakeoverInput/InfoDialogBase/IDInput", id);
		Program.Type("TitleController/m_TakeoverInput/InfoDialogBase/PassInput", user.playerTakeOver.password + "9");
		Scene.Press(title.m_TakeoverInput, "DecideBtn");
		SystemDialogController dialog = SystemDialogController.GetInstance();
		Assert.True(GameFixture.RunUntil(() => dialog.IsActiveDialog()));
		Assert.Equal("IDまたはパスワードが違います。", dialog.m_DialogMsgLabel.text);
		Scene.Press(dialog.m_DialogCtrl, "Decide1Btn");
		Assert.True(GameFixture.RunUntil(() => !dialog.IsActiveDialog() && Scene.Get<bool>(title.m_TakeoverInput, "m_isOpen")));
		Scene.Press(title.m_TakeoverInput, "CloseBtn");
		Assert.True(GameFixture.RunUntil(() => !title.m_TitleDialogBase.activeSelf));
	}

	[Fact]
	public void MaintenanceSwitchesTheTitleToItsMaintenancePage()
	{
		Scene.TitleReady();
		GameServer.Server.SetMaintenance(true);
		try {
			Program.Open("Title");
			TitleController title = Object.FindObjectOfType<TitleController>();
			Assert.True(GameFixture.RunUntil(() => title.IsOpenMentenanceWeb()));
			Assert.Equal("contents/web/maintenance.html", Scene.Get<string>(title.m_webview, "open_url"));
		} finally {
			GameServer.Server.SetMaintenance(false);
		}
		Scene.Reboot(Object.FindObjectOfType<TitleController>(), "CloseMentenanceWeb");
	}
}
