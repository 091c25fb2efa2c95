using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One game for all tests, started as the player starts it: the server stand-in, the scene list, Boot, run to the Title
// with the new account's keys saved and the player's record loaded.
public class GameFixture
{
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	public readonly bool ReachedTitle;
	public readonly string SavedUuid, LoginUuid;

	public GameFixture()
	{
		Program.Setup(DataPath);
		Program.Open("Boot");
		UserStatus user = Singleton<UserStatus>.GetInstance();
		ReachedTitle = RunUntil(() => Application.loadedLevelName == "Title" && UnityEngine.Object.FindObjectOfType<TitleController>() != null
			&& user.sKey != null && !string.IsNullOrEmpty(user.sKey.sid) && user.playerBasic != null);
		SavedUuid = PlayerPrefs.GetString("GaiaUserUUID");
		LoginUuid = user.lKey != null ? user.lKey.uuid : null;
	}

	// A tap as the player's `tap` command gives it; the object must be there and active.
	public static void Tap(string path)
	{
		Assert.Equal("tapped " + path, Program.Tap(path));
	}

	// Runs frames until the condition holds; false when it never did.
	public static bool RunUntil(Func<bool> done, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames; i++) {
			if (done()) return true;
			Program.Frames(1);
		}
		return done();
	}
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture> { }
