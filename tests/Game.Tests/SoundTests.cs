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
}
