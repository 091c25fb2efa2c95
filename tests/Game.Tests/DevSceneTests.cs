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

		main.PressChangeSubMode();
		Assert.True(GameFixture.RunUntil(() => sub.gameObject.activeSelf && !main.gameObject.activeSelf));
		Assert.Equal(SampleController.MODE.SAMPLE_SUB, sample.Mode);
		Program.Open("Title");
	}

	static void PressGUI(string text) { EngineHost.PressGUI(text); Program.Frames(1); }

	// The texture test scene: a URL typed into its field and LOAD TEXTURE download the asset bundle and show its texture at its size;
	// Shader Change moves to the next shader, shown in its label.
	[Fact]
	public void AssetbundleTestLoadsTheTextureFromTheTypedUrl()
	{
		Scene.Booted();
		Program.Open("AssetbundleTest");
		UITexture tex = Object.FindObjectOfType<AssetbundleTest>().dispTexture;
		Program.Frames(1);
		EngineHost.TypeGUI("", Boot.assetbundle_url + "Android/theatre_bs_bg.unity3d");
		Program.Frames(1);
		PressGUI("LOAD TEXTURE");
		Assert.True(GameFixture.RunUntil(() => tex.mainTexture != null && tex.mainTexture.name == "theatre_bs_bg"));
		Assert.Equal(4, tex.width);
		PressGUI("Shader Change");
		Program.Frames(1);
		Assert.Contains("shader:Unlit/ChromaPack Opaque", EngineHost.GUITexts);
		Program.Open("Title");
	}

	// The developer overlay: the asset panel's Clean empties the download cache and turns to Done, the music panel's Auto Play sets the
	// rhythm's auto-play switch, and the heap/frame-rate button shows.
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
		Rhythm.RhythmController.change_auto_play = false;
		PressGUI("Auto Play");
		Assert.True(Rhythm.RhythmController.change_auto_play);
		Rhythm.RhythmController.change_auto_play = false;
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
