using UnityEngine;
using Xunit;

[Collection("game")]
public class SoundTests
{
	[Fact]
	public void SoundTestButtonsSwitchTheBgm()
	{
		// Opened as --scene opens it: the player's data and musicals loaded (with a session the scene loads none itself).
		Scene.Booted();
		Program.LoadPlayer();
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		Program.Open("SoundTest");
		AdxSoundManager adx = AdxSoundManager.GetInstance();
		Assert.True(GameFixture.RunUntil(() => adx.IsReady && !r.GetIsRequesting()));

		GameFixture.Tap("SoundTestController/BtnTest1");
		Assert.True(GameFixture.RunUntil(() => adx.GetCurrentBgmName() == "bgm_drama_basic01"));
		GameFixture.Tap("SoundTestController/BtnTest1");
		Assert.True(GameFixture.RunUntil(() => adx.GetCurrentBgmName() == "bgm_home01"));
		Program.Open("Title");
	}

	// The second sound test: the BGM sheet the app ships lists its cues, the right cursor pages to the next and plays it; the system
	// voice sheet is downloaded from the server with its cues, which join the list (the left cursor wraps round to them).
	[Fact]
	public void SoundTest2ListsTheSheetsCuesAndPlaysThePickedOne()
	{
		Scene.Booted();
		Program.Open("SoundTest2");
		const string c = "SoundTest2Controller/";
		SoundTest2Controller test = Object.FindObjectOfType<SoundTest2Controller>();
		foreach (string file in new[] { "1", "4" }) {
			GameFixture.Tap(c + "BtnFileList");
			GameFixture.Tap(c + "m_FileSelectList/Grid/" + file);
			GameFixture.Tap(c + "BtnSetting");
			Assert.True(GameFixture.RunUntil(() => !test.m_maskObj.activeSelf));
		}
		GameFixture.Tap(c + "BtnCursorR");
		Assert.Equal("BGM-bgm_home01", test.m_currentSeLabel.text);
		GameFixture.Tap(c + "BtnPlay");
		Assert.True(GameFixture.RunUntil(() => test.m_CriAtomSource.status == CriAtomSource.Status.Playing));
		GameFixture.Tap(c + "BtnCursorL");
		GameFixture.Tap(c + "BtnCursorL");	// (from the first cue back to the last: the server's sheet's)
		Assert.StartsWith("SystemVoice000-sv_", test.m_currentSeLabel.text);
		Program.Open("Title");
	}
}
