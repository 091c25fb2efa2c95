using UnityEngine;
using Xunit;

[Collection("game")]
public class DevSceneTests
{
	[Fact]
	public void SampleSceneShowsItsMainScreenThenSwitchesToTheSubScreen()
	{
		EtcScene.LoadPlayer();
		Program.Open("Sample");
		SampleController sample = Object.FindObjectOfType<SampleController>();
		SampleMain main = Scene.Get<SampleMain>(sample, "m_sampleMain");
		SampleSub sub = Scene.Get<SampleSub>(sample, "m_sampleSub");
		Assert.True(GameFixture.RunUntil(() => main.gameObject.activeSelf));
		Assert.False(sub.gameObject.activeSelf);

		GameFixture.Tap("SamplePanel/SampleMain/BtnChangeSub");
		Assert.True(GameFixture.RunUntil(() => sub.gameObject.activeSelf && !main.gameObject.activeSelf));
		Assert.Equal(SampleController.MODE.SAMPLE_SUB, sample.Mode);
		Jobs.Leave();
	}

	internal static void PressGUI(string text) { EngineHost.PressGUI(text); Program.Frames(1); }

	// The texture test scene: a URL typed into its field and LOAD TEXTURE download the asset bundle and show its texture at its size;
	// Shader Change moves to the next shader, shown in its label.
	[Fact]
	public void AssetbundleTestLoadsTheTextureFromTheTypedUrl()
	{
		Scene.Booted();
		Program.Open("AssetbundleTest");
		UITexture tex = Object.FindObjectOfType<AssetbundleTest>().dispTexture;
		Program.Frames(1);
		Program.GuiType("\"\"", Boot.assetbundle_url + "Android/theatre_bs_bg.unity3d");	// (the empty URL field)
		Program.Frames(1);
		PressGUI("LOAD TEXTURE");
		Assert.True(GameFixture.RunUntil(() => tex.mainTexture != null && tex.mainTexture.name == "theatre_bs_bg"));
		Assert.Equal(4, tex.width);
		PressGUI("Shader Change");
		Program.Frames(1);
		Assert.Contains("shader:Unlit/ChromaPack Opaque", EngineHost.GUITexts);
		Program.Open("Title");
	}

	// The developer overlay: the asset panel's Clean empties the download cache and turns to Done, and the heap/frame-rate button shows.
	[Fact]
	public void DeveloperOverlayButtonsAct()
	{
		Scene.Booted();
		Program.Open("DevGUI");
		Program.Frames(2);
		Assert.Contains(EngineHost.GUITexts, t => t.EndsWith("MB max"));
		PressGUI("Clean");
		Program.Frames(1);
		Assert.Contains("Done", EngineHost.GUITexts);
		Program.Open("Title");
	}

	// The log viewer lists the app log; a tapped entry opens alone, a tap on it goes back, CLEAR empties the log.
	[Fact]
	public void AppLogViewerShowsAndClearsTheLog()
	{
		Scene.Booted();
		Singleton<AppLog>.GetInstance().Log("ログ確認", AppLog.TYPE.WARNING);
		Program.Open("AppLogGUI");
		Program.Frames(1);
		Assert.Contains("ログ確認", EngineHost.GUITexts);
		PressGUI("ログ確認");
		Program.Frames(1);
		Assert.Equal(new[] { "ログ確認", "Send Mail" }, EngineHost.GUITexts);
		PressGUI("ログ確認");
		PressGUI("CLEAR");
		Assert.Empty(Singleton<AppLog>.GetInstance().LogList);
		Program.Open("Title");
	}

	// The adventure screen: its script is the lang_adv_jp table the server holds, a line typed out with its speaker; a tap on the
	// screen goes to the next line, the skip button ends it and hides the message window.
	[Fact]
	public void AdvScreenPlaysTheServersScriptAndSkips()
	{
		Scene.Booted();
		Program.Open("Adv");
		const string mes = "AdvController/MesWindow/";
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(mes + "Cursor") != null));
		Assert.Equal("ようこそ、夢色劇場へ。", GameObject.Find(mes + "MessageStr").GetComponent<UILabel>().text);
		Assert.Equal("支配人", GameObject.Find(mes + "NameFrame/NameStr").GetComponent<UILabel>().text);
		GameFixture.Tap("AdvController");
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(mes + "MessageStr").GetComponent<UILabel>().text == "さあ、幕を上げよう。"));
		GameFixture.Tap("AdvController/BtnSkip");
		Assert.True(GameFixture.RunUntil(() => Object.FindObjectOfType<AdvController>().isEnd && GameObject.Find("AdvController/BtnSkip") == null
			&& GameObject.Find(mes.TrimEnd('/')).transform.localScale == Vector3.zero));
		Program.Open("Title");
	}

	// The gacha effect test: a rarity picked from its popup's list, the draw button plays the effect; the player's swipe peels the
	// sheet and the effect runs to its end, which shows the menu again.
	[Fact]
	public void GachaEffectTestPlaysTheChosenDraw()
	{
		Scene.Booted();
		Program.Open("GachaTest");
		const string menu = "GachaTestController/Menu/";
		GameFixture.Tap(menu + "Rarity");
		GameFixture.Tap(menu + "Rarity/Drop-down List/SR");
		Assert.Equal("SR", GameObject.Find(menu + "Rarity").GetComponent<UIPopupList>().value);
		GameFixture.Tap(menu + "BtnGacha");
		Assert.True(GameFixture.RunUntil(() => GameObject.Find("GachaTestController/Menu") == null));
		GachaGrindAnimeController grind = Object.FindObjectOfType<GachaGrindAnimeController>();
		Assert.True(GameFixture.RunUntil(() => Scene.Get<int>(grind, "m_step") == 2));
		Program.Swipe(new Vector2(100, 100), new Vector2(400, 100), "GachaTestController/m_animeCtrl/m_gachaAnimeCtrl");
		Assert.True(GameFixture.RunUntil(() => GameObject.Find("GachaTestController/Menu") != null));
		Program.Open("Title");
	}

	// Screens of their own that load what they show: each shows its main once its requests end; the common menu's return button of
	// the UI base screen goes to the menu scene.
	[Fact]
	public void ScreensOfTheirOwnShowTheirMainOnceLoaded()
	{
		EtcScene.LoadPlayer();
		foreach (var (scene, main) in new[] { ("Test", "TestController/sceneMain"), ("NewSceneBase", "NewSceneBaseController/m_sceneBase"),
			("ScrollListBuilder", "ScrollListBuilderController/sceneMain") }) {
			Program.Open(scene);
			Assert.True(GameFixture.RunUntil(() => GameObject.Find(main) != null && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()), scene);
		}
		Program.Open("UIBase");
		const string back = "MenuCommonDisp/LeftAnchor/BtnReturnBase/ButtonReturn";
		Assert.True(GameFixture.RunUntil(() => GameObject.Find(back) != null && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		GameFixture.Tap(back);
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Menu"));
		Jobs.Leave();
	}

	// A developer parameter read from the server's configdev table.
	[Fact]
	public void DevParamIsReadFromTheServer()
	{
		Scene.Booted();
		bool? ok = null; float value = 0;
		DeveloperTool.getDevParam(2, (s, v) => { ok = s; value = v; });
		Assert.True(GameFixture.RunUntil(() => ok != null));
		Assert.True(ok);
		Assert.Equal(0.5f, value);
	}

	// The network test scene: the server's address typed over "localhost", START IP_Server logs the saved account in through the
	// dev front controller and shows the request buttons; PlayerBasic fetches the player's basic data again.
	[Fact]
	public void NetworkTestLogsInAndSendsARequest()
	{
		Scene.Booted();
		string baseUrl = Dorbetor.Http.base_url;
		UserStatus user = Singleton<UserStatus>.GetInstance();
		var id = user.playerBasic.id;
		Program.Open("NetworkTest");
		Program.Frames(1);
		EngineHost.TypeGUI("localhost", "127.0.0.1");
		Program.Frames(1);
		PressGUI("START IP_Server");
		Assert.True(GameFixture.RunUntil(() => EngineHost.GUITexts.Contains("PlayerBasic")));
		user.playerBasic = null;
		PressGUI("PlayerBasic");
		Assert.True(GameFixture.RunUntil(() => user.playerBasic != null));
		Assert.Equal(id, user.playerBasic.id);
		Dorbetor.Http.base_url = baseUrl;
		Program.Open("Title");
	}
}
