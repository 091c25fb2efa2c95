using UnityEngine;
using Xunit;

[Collection("game")]
public class OptionTests
{
	[Fact]
	public void VolumesAreAppliedAndSavedWhenTheOptionsAreLeft()
	{
		EtcScene.Open(EtcMenuMainController.MODE_TYPE.OPTION);
		MenuSoundSetting sound = Object.FindObjectOfType<MenuSoundSetting>();
		Assert.True(GameFixture.RunUntil(() => sound.gameObject.activeInHierarchy && sound.SliderBGM.onChange.Count > 0));
		AdxSoundManager adx = AdxSoundManager.GetInstance();
		Assert.Equal(adx.m_volumeBGM, sound.SliderBGM.value);
		Program.Frames(2);

		sound.SliderBGM.value = 0.3f;
		sound.ToggleSE.value = true;
		Assert.Equal(0.3f, adx.m_volumeBGM);
		Assert.Equal(0.3f, CriAtom.GetCategoryVolume(AdxSoundManager.CategoryName[(int)AdxSoundManager.CueSheetType.BGM]));
		Assert.True(adx.m_muteSE);
		Assert.Equal(0f, CriAtom.GetCategoryVolume(AdxSoundManager.CategoryName[(int)AdxSoundManager.CueSheetType.COMMON_SE]));

		Object.FindObjectOfType<EtcMenuMainController>().OnClickRetrunButton();
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Menu"));
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("ADXSoundVolumeBGM"));
		Assert.Equal(1, PlayerPrefs.GetInt("ADXSoundMuteSE"));

		adx.SetVolumeByDefault();
		adx.SaveVolume();
		Program.Open("Title");
	}

	[Fact]
	public void ProfileNameIsEditedAndAnEmptyNameKeepsTheOldOne()
	{
		EtcScene.NewPlayerWithDeck("元の名前");
		EtcScene.Open(EtcMenuMainController.MODE_TYPE.OPTION);
		UserStatus user = Singleton<UserStatus>.GetInstance();
		ProfileCtrl profile = Scene.Get<ProfileCtrl>(Object.FindObjectOfType<MenuCommonDisp>(), "m_profileCtrl");
		profile.Setting();
		Transform plane = profile.transform.Find("ProfilePlaneBase");
		UILabel name = plane.Find("InfoFrame/StatusFrame/ProfileInfoBase/NameBase/NameLabel").GetComponent<UILabel>();
		Assert.True(GameFixture.RunUntil(() => name.text == "元の名前" && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));

		Edit(plane, "新しい名前");
		Assert.Equal("新しい名前", name.text);
		Assert.Equal("新しい名前", user.playerBasic.name);
		Edit(plane, "　 ");
		Assert.Equal("新しい名前", user.playerBasic.name);
		Program.Open("Title");
	}

	// A tap on the effects switch slides it off and shows its explanation: the musical's quality turns low, and leaving the
	// options stores it.
	[Fact]
	public void RhythmEffectSwitchIsStored()
	{
		OptionMenuData data = Singleton<OptionMenuData>.GetInstance();
		data.SetByDefault(2);
		EtcScene.Open(EtcMenuMainController.MODE_TYPE.OPTION);
		OptionMenuController options = Object.FindObjectOfType<OptionMenuController>();
		ContainerSwitchCtrl sw = options.m_switchCtr[4];
		Assert.True(GameFixture.RunUntil(() => sw.valueSw && sw.onChange.Count > 0));
		Program.Tap("UI Root (2D)/OptionMenuPanel/SpriteSwitchBase4/Switch/mBG");
		Assert.True(GameFixture.RunUntil(() => !sw.IsTweenEnable));
		Assert.False(sw.valueSw);
		Assert.Equal(OptionMenuData.RhythmQuality.LOW, data.typeRhythmQuality);
		Assert.StartsWith("【エフェクト表示】をOFFにすると", options.m_labelEffectInfo.text);
		Object.FindObjectOfType<EtcMenuMainController>().OnClickRetrunButton();
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Menu"));
		Assert.Equal(0, PlayerPrefs.GetInt("OptionRhythmEffect3"));
		data.SetByDefault(2);
		data.SaveData();
		Program.Open("Title");
	}

	// The menu's help button: the help layer opens the help window, which reads the help pages from the downloaded data and
	// lists them, the licence page showing the licence text the app ships; closing it lets taps through again.
	[Fact]
	public void HelpPagesAreListed()
	{
		EtcScene.Open(EtcMenuMainController.MODE_TYPE.OPTION);
		StoryTests.DramaBound();
		MenuDialogCtrl menu = Scene.Get<MenuDialogCtrl>(Object.FindObjectOfType<MenuCommonDisp>(), "m_menuDialog");
		menu.gameObject.SetActive(true);
		menu.transform.Find("MenuDialogBase").GetComponent<MenuDialogBaseCtrl>().OnClickBtnHelp();
		HelpMainController help = null;
		Assert.True(GameFixture.RunUntil(() => (help = Object.FindObjectOfType<HelpMainController>()) != null && Scene.Get<bool>(help, "m_isJsonLoad")));
		var frames = Scene.Get<System.Collections.IList>(help, "m_targetInfoList");
		Assert.Equal(4, frames.Count);
		Assert.Equal("遊び方", Scene.Get<UILabel>(frames[0], "infoTitle").text);
		Assert.Equal("ライセンス", Scene.Get<UILabel>(frames[3], "infoTitle").text);
		Assert.EndsWith("DotNetZip (Ionic.Zlib): Microsoft Public License (Ms-PL)", Scene.Get<UILabel>(frames[3], "infoLabel").text);
		help.CloseWindow();
		Assert.True(GameFixture.RunUntil(() => !help.gameObject.activeSelf));
		Assert.False(Scene.Get<bool>(DorviTra.GetInstance(), "isTapInvalid"));
		Program.Open("Title");
	}

	// The name's edit button, typed text, the decide button; the dialog's tween (scale 0 to 1) calls back as the scene wires it.
	static void Edit(Transform plane, string text)
	{
		ProfilePlaneBaseMain main = plane.GetComponent<ProfilePlaneBaseMain>();
		UITweener.current = plane.Find("InfoFrame/StatusFrame/ProfileInfoBase/NameBase/NameChangeBtn/Tween").gameObject.AddComponent<TweenScale>();
		main.OnClickEditBtn();
		UITweener.current = null;
		ProfileInputCtrl input = Scene.Get<ProfileInputCtrl>(main, "m_inputDlgCtrl");
		TweenScale tween = Scene.Get<TweenScale>(input, "m_dialogTween");
		if (tween.onFinished.Count == 0) { tween.from = Vector3.zero; EventDelegate.Add(tween.onFinished, input.OnFinishedScale); }
		Assert.True(GameFixture.RunUntil(() => !tween.enabled));
		Program.Type(Path(input.transform) + "/InputDialog/InputLabel", text);
		input.OnClickDecide();
		Assert.True(GameFixture.RunUntil(() => !input.gameObject.activeSelf && Scene.Get<object>(main, "m_mode").ToString() == "EDIT"
			&& !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
	}

	static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
}
