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

	// A tap as a user gives it with the player's `tap` command: once the object at that path is shown and the game takes taps again
	// (a game button runs its click after its press tween, and all buttons ignore taps until a moment after: UIButtonCustom,
	// AllBtnControllSystem); the tap must land.
	public static void Tap(string path)
	{
		Assert.True(RunUntil(() => Shown(path) && !AllBtnControllSystem.IsAllButtonClickCancel), "not shown or buttons locked: " + path);
		Assert.Equal("tapped " + path, Program.Tap(path));
	}

	// Shown as the player's `show` lists it: active and not scaled to nothing (a dialog scaled to nothing is closed).
	public static bool Shown(string path)
	{
		GameObject go = Program.Find(path);
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent) if (t.localScale == Vector3.zero) return false;
		return go != null && go.activeInHierarchy;
	}

	// A label's text; null when it is not shown.
	public static string Label(string path) { return Shown(path) ? Program.Find(path).GetComponent<UILabel>().text : null; }

	public static string PathOf(Component c) { Transform t = c.transform; return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	// Runs part of a job, which must log no exception: the engine logs what a frame's code throws (Debug writes to standard output).
	public static void NoException(Action job)
	{
		var log = new StringWriter();
		TextWriter was = Console.Out;
		Console.SetOut(log);
		try { job(); } finally { Console.SetOut(was); }
		Assert.DoesNotContain(log.ToString().Split('\n'), l => l.StartsWith("Exception: "));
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
