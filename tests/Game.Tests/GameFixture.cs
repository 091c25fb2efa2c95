using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One game for all tests, started as the player starts it: the server stand-in, the scene list, Boot.
public class GameFixture
{
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	public GameFixture()
	{
		Program.Setup(DataPath);
		Program.Open("Boot");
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
