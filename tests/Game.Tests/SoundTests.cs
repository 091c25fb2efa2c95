using UnityEngine;
using Xunit;

[Collection("game")]
public class SoundTests
{
	[Fact]
	public void SoundTestButtonsSwitchTheBgm()
	{
		// The player's musicals loaded, as in a running game: with none the scene makes dummy ones over the CPK versions.
		Scene.Booted();
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		r.RequestMusicalList(true, true, true);
		Assert.True(GameFixture.RunUntil(() => !r.GetIsRequesting() && Singleton<UserStatus>.GetInstance().musicalGameDataList.Count > 0));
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
