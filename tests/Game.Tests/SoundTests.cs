using UnityEngine;
using Xunit;

[Collection("game")]
public class SoundTests
{
	[Fact]
	public void SoundTestButtonsSwitchTheBgm()
	{
		Scene.Booted();
		Program.Open("SoundTest");
		SoundTestController test = Object.FindObjectOfType<SoundTestController>();
		AdxSoundManager adx = AdxSoundManager.GetInstance();
		Assert.True(GameFixture.RunUntil(() => adx.IsReady && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));

		test.OnClickTest();
		Program.Frames(2);
		Assert.Equal("bgm_drama_basic01", adx.GetCurrentBgmName());
		test.OnClickTest();
		Program.Frames(2);
		Assert.Equal("bgm_home01", adx.GetCurrentBgmName());
		Program.Open("Title");
	}
}
