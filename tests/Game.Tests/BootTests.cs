using UnityEngine;
using Xunit;

[Collection("game")]
public class BootTests
{
	[Fact]
	public void BootCreatesAnAccountAndReachesTitle()
	{
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Title" && GameObject.Find("TitleController") != null
			&& user.sKey != null && !string.IsNullOrEmpty(user.sKey.sid) && user.playerBasic != null));
		Assert.Equal(user.lKey.uuid, PlayerPrefs.GetString("GaiaUserUUID"));
	}
}
