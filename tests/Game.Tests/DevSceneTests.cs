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
}
