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
		SoundTestController test = Object.FindObjectOfType<SoundTestController>();
		AdxSoundManager adx = AdxSoundManager.GetInstance();
		Assert.True(GameFixture.RunUntil(() => adx.IsReady && !r.GetIsRequesting()));

		test.OnClickTest();
		Program.Frames(2);
		Assert.Equal("bgm_drama_basic01", adx.GetCurrentBgmName());
		test.OnClickTest();
		Program.Frames(2);
		Assert.Equal("bgm_home01", adx.GetCurrentBgmName());
		Program.Open("Title");
	}
}
