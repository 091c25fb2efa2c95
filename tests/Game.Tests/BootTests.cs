/*
 * Checks that boot reached the title and saved a non-empty uuid matching the one used to log in.
 */
using Xunit;

[Collection("game")]
public class BootTests
{
	readonly GameFixture game;

	public BootTests(GameFixture game) { this.game = game; }

	[Fact]
	public void BootCreatesAnAccountAndReachesTitle()
	{
		Assert.True(game.ReachedTitle);
		Assert.False(string.IsNullOrEmpty(game.SavedUuid));
		Assert.Equal(game.LoginUuid, game.SavedUuid);
	}
}
