using UnityEngine;
using Xunit;

[Collection("game")]
public class BootTests
{
	[Fact]
	public void BootCreatesAnAccountAndReachesTitle()
	{
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Title" && GameObject.Find("TitleController") != null));
		Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("GaiaUserUUID")));
		Assert.False(string.IsNullOrEmpty(Singleton<UserStatus>.GetInstance().sKey.sid));
	}
}
