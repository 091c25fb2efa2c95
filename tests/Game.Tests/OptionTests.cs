using UnityEngine;
using Xunit;

[Collection("game")]
public class OptionTests
{
	const string Home = "UI Root (2D)/Camera/MenuController/m_menuPanel/MenuCommonDisp/", Options = "UI Root (2D)/OptionMenuPanel/";

	static void OpenOptions()
	{
		Jobs.FromMenu("OptionBtn");
		// Ready once its tabs have started: the first tab's window shows, with the effects' explanation.
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "EtcMenu" && GameObject.Find(Options + "m_labelEffectInfo")?.GetComponent<UILabel>().text.Length > 0));
	}

	static void LeaveForHome()
	{
		GameFixture.Tap("MenuCommonDisp/Footer/FunctionFrame/BtnHome");
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Menu"));
	}

	// A swipe left over the BGM bar (40 of its 100 units) and a tap on the SE mute switch reach the sound manager at once, and
	// leaving the options stores them.
	[Fact]
	public void VolumesAreAppliedAndSavedWhenTheOptionsAreLeft()
	{
		OpenOptions();
		Assert.False(GameFixture.Shown("ScrollListBuilderStandAloneController/dialogBuilder"));
		AdxSoundManager adx = AdxSoundManager.GetInstance();
		const string volume = Options + "m_optionWindow0/VolumeContainer/";
		float before = adx.m_volumeBGM;
		bool muted = adx.m_muteSE;
		Assert.Equal(before, GameObject.Find(volume + "ScrollBar0").GetComponent<UISlider>().value);

		Assert.Equal("swiped " + volume + "ScrollBar0", Program.Swipe(new Vector2(300, 200), new Vector2(260, 200), volume + "ScrollBar0"));
		GameFixture.Tap(volume + "ToggleSE");
		float want = Mathf.Clamp01(before - 0.4f);
		Assert.Equal(want, adx.m_volumeBGM, 3);
		Assert.Equal(want, CriAtom.GetCategoryVolume(AdxSoundManager.CategoryName[(int)AdxSoundManager.CueSheetType.BGM]), 3);
		Assert.Equal(!muted, adx.m_muteSE);

		LeaveForHome();
		Assert.Equal(want, PlayerPrefs.GetFloat("ADXSoundVolumeBGM"), 3);
		Assert.Equal(muted ? 0 : 1, PlayerPrefs.GetInt("ADXSoundMuteSE"));
		adx.SetVolumeByDefault();
		adx.SaveVolume();
		Jobs.Leave();
	}

	// The effects tab: a tap on the effects switch slides it off and shows its explanation (the musical's quality turns low); the
	// effects' reset asks first and turns it back on, and leaves the notices' AP recovery switch (turned off first) off; a switch
	// turned off is stored when the options are left.
	[Fact]
	public void RhythmEffectSwitchesTurnOffAndTheResetTurnsThemBackOn()
	{
		OptionMenuData data = Singleton<OptionMenuData>.GetInstance();
		data.SetByDefault(2);
		data.swPnoteByApRecover = true;
		data.SaveData();
		OpenOptions();
		ContainerSwitchCtrl ap = GameObject.Find(Options + "m_optionWindow0/SpriteSwitchBase1/Switch").GetComponent<ContainerSwitchCtrl>();
		Assert.True(GameFixture.RunUntil(() => ap.valueSw && ap.onChange.Count > 0));
		GameFixture.Tap(Options + "m_optionWindow0/SpriteSwitchBase1/Switch/mBG");
		Assert.True(GameFixture.RunUntil(() => !ap.IsTweenEnable && !ap.valueSw));
		Assert.False(data.swPnoteByApRecover);
		GameFixture.Tap(Options + "PanelTab/ContainerTabs/TabMusical");
		const string effects = Options + "m_optionWindow1/";
		ContainerSwitchCtrl sw = GameObject.Find(effects + "SpriteSwitchBase4/Switch").GetComponent<ContainerSwitchCtrl>();
		Assert.True(GameFixture.RunUntil(() => sw.valueSw && sw.onChange.Count > 0));
		GameFixture.Tap(effects + "SpriteSwitchBase4/Switch/mBG");
		Assert.True(GameFixture.RunUntil(() => !sw.IsTweenEnable));
		Assert.False(sw.valueSw);
		Assert.Equal(OptionMenuData.RhythmQuality.LOW, data.typeRhythmQuality);
		Assert.StartsWith("【エフェクト表示】をOFFにすると", GameObject.Find(Options + "m_labelEffectInfo").GetComponent<UILabel>().text);

		GameFixture.Tap(effects + "Dialog0/ResetBtn");
		Assert.True(GameFixture.RunUntil(() => GameObject.Find("DialogPanelSimple/Dialog/LabelTitle")?.GetComponent<UILabel>().text == "設定リセットの確認"));
		GameFixture.Tap("DialogPanelSimple/Dialog/ContainerBtn/1");
		Assert.True(GameFixture.RunUntil(() => sw.valueSw && GameObject.Find("DialogPanelSimple/Dialog") == null));
		Assert.Equal(OptionMenuData.RhythmQuality.HIGH, data.typeRhythmQuality);
		Assert.False(data.swPnoteByApRecover);
		Assert.False(ap.valueSw);

		ContainerSwitchCtrl skill = GameObject.Find(effects + "SpriteSwitchBase3/Switch").GetComponent<ContainerSwitchCtrl>();
		GameFixture.Tap(effects + "SpriteSwitchBase3/Switch/mBG");
		Assert.True(GameFixture.RunUntil(() => !skill.IsTweenEnable && !skill.valueSw));
		LeaveForHome();
		Assert.Equal(0, PlayerPrefs.GetInt("OptionRhythmEffect2"));
		Assert.Equal(1, PlayerPrefs.GetInt("OptionRhythmEffect3"));
		Assert.Equal(0, PlayerPrefs.GetInt("OptionPnoteByApRecover"));
		data.SetByDefault(2);
		data.swPnoteByApRecover = true;
		data.SaveData();
		Jobs.Leave();
	}

	// The effects tab's timing button opens the calibration: its step buttons and its bar change the offset's number; the return
	// during the auto adjust's run asks to stop ("調整中断"), whose OK leads back to the options.
	[Fact]
	public void TimingCalibrationChangesTheOffsetAndItsReturnStopsARun()
	{
		OpenOptions();
		GameFixture.Tap(Options + "PanelTab/ContainerTabs/TabMusical");
		GameFixture.Tap(Options + "m_optionWindow1/TimingBtn");
		const string dialog = "RhythmController/m_dialogCtrl/", bar = dialog + "ContainerCalibration/ScrollBar", num = dialog + "ContainerCalibration/NumLabel";
		int offset = Singleton<OptionMenuData>.GetInstance().numRhythmTimingOffset;
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(dialog + "LabelTitle") == "タイミング手動調整" && GameFixture.Label(num) == offset.ToString()));
		GameFixture.Tap(bar + "/ButtonR");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(num) == (offset + 1).ToString()));
		Program.Swipe(new Vector2(300, 500), new Vector2(280, 500), bar + "/mBG");	// a fifth of the bar: 20 down
		Assert.Equal((offset - 19).ToString(), GameFixture.Label(num));

		GameFixture.Tap(dialog + "ContainerBtn/0");	// 自動調整, then its start
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(dialog + "LabelTitle") == "タイミング調整"));
		GameFixture.Tap(dialog + "ContainerBtn/0");
		Assert.True(GameFixture.RunUntil(() => Program.Find("UI Root/CalibrationGui/ReturnBtn").GetComponent<BoxCollider>().enabled));
		GameFixture.Tap("UI Root/CalibrationGui/ReturnBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(dialog + "LabelTitle") == "調整中断"));
		GameFixture.Tap(dialog + "ContainerBtn/1");
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "EtcMenu"));
		Jobs.Leave();
	}

	// The menu's profile: the name's edit button, the typed name and the decide button rename the player (the header follows); a
	// name of spaces only keeps the old one.
	[Fact]
	public void ProfileNameIsEditedAndAnEmptyNameKeepsTheOldOne()
	{
		EtcScene.NewPlayerWithDeck("元の名前");	// a player with the starter unit, so a leader card (the profile shows it)
		Jobs.FromMenu("ProfileBtn");
		UserStatus user = Singleton<UserStatus>.GetInstance();
		UILabel name = null;
		Assert.True(GameFixture.RunUntil(() => (name = GameObject.Find(Profile + "ProfilePlaneBase/InfoFrame/StatusFrame/ProfileInfoBase/NameBase/NameLabel")?.GetComponent<UILabel>()) != null
			&& name.text == user.playerBasic.name));
		const string renamed = "新しい名前";

		EditName(renamed);
		Assert.Equal(renamed, name.text);
		Assert.Equal(renamed, user.playerBasic.name);
		Assert.Equal(renamed, GameObject.Find(Home + "Header/NameBase/LabelName").GetComponent<UILabel>().text);
		EditName("　 ");
		Assert.Equal(renamed, name.text);
		Assert.Equal(renamed, user.playerBasic.name);
		Jobs.Leave();
	}

	const string Profile = Home + "ProfileLayer/";

	// The edit button's press (its tween ends and names the field), the input dialog scaled in, the typed text, the decide button.
	static void EditName(string text)
	{
		GameFixture.Tap(Profile + "ProfilePlaneBase/InfoFrame/StatusFrame/ProfileInfoBase/NameBase/NameChangeBtn");
		TweenScale dialog = null;
		Assert.True(GameFixture.RunUntil(() => (dialog = GameObject.Find(Profile + "InputDialogBase/InputDialog")?.GetComponent<TweenScale>()) != null && !dialog.enabled));
		Assert.Equal("typed into " + Profile + "InputDialogBase/InputDialog/InputLabel", Program.Type(Profile + "InputDialogBase/InputDialog/InputLabel", text));
		GameFixture.Tap(Profile + "InputDialogBase/InputDialog/DecideBtn");
		ProfilePlaneBaseMain plane = GameObject.Find(Profile + "ProfilePlaneBase").GetComponent<ProfilePlaneBaseMain>();
		// Back in its edit mode once the name's request has ended.
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(Profile + "InputDialogBase") == null && Scene.Get<object>(plane, "m_mode").ToString() == "EDIT"));
	}

	// The menu's help button: the help window reads the help pages from the downloaded data and lists them; a page's tap opens it,
	// the licence page's button shows the licence file the app ships in the web view, whose close button returns to the help; the
	// help's close button lets taps through again.
	[Fact]
	public void HelpPagesAreListedAndOpen()
	{
		Jobs.FromMenu("HelpBtn", () => StoryTests.DramaBound());
		HelpMainController help = null;
		Assert.True(GameFixture.RunUntil(() => (help = Object.FindObjectOfType<HelpMainController>()) != null && Scene.Get<bool>(help, "m_isJsonLoad")));
		var frames = Scene.Get<System.Collections.IList>(help, "m_targetInfoList");
		Assert.Equal(4, frames.Count);
		Assert.Equal("遊び方", Scene.Get<UILabel>(frames[0], "infoTitle").text);
		Assert.Equal("ライセンス", Scene.Get<UILabel>(frames[3], "infoTitle").text);
		Assert.EndsWith("DotNetZip (Ionic.Zlib): Microsoft Public License (Ms-PL)", Scene.Get<UILabel>(frames[3], "infoLabel").text);

		const string list = Home + "HelpLayer/prefabObj(Clone)/Dialog/PanelInfoFrameList/";
		GameFixture.Tap(list + "FrameS(Clone)/InfoFrame #3");
		TweenParam open = help.GetComponent<TweenParam>();
		Assert.True(GameFixture.RunUntil(() => !open.enabled && Scene.Get<UISprite>(frames[3], "frameSprite").height > 54));
		GameFixture.Tap(list + "FrameS(Clone)/InfoFrame/InfoBtn");
		WebViewWindow web = null;
		Assert.True(GameFixture.RunUntil(() => (web = GameObject.Find(Home + "WebViewWindow")?.GetComponent<WebViewWindow>()) != null && Scene.Get<bool>(web, "isOpenWindow")));
		Assert.Equal("html/oss.txt", Scene.Get<string>(web, "open_url"));
		GameFixture.Tap(Home + "WebViewWindow/WebViewFrame/CloseBtn");
		Assert.True(GameFixture.RunUntil(() => !web.gameObject.activeSelf));
		GameFixture.Tap(Home + "HelpLayer/prefabObj(Clone)/Dialog/CloseBtn");
		Assert.True(GameFixture.RunUntil(() => !help.gameObject.activeSelf));
		Assert.False(Scene.Get<bool>(DorviTra.GetInstance(), "isTapInvalid"));
		Jobs.Leave();
	}
}
