// The start: does the Unity player's part. It starts the game server stand-in on 127.0.0.1:80, keeps the scene
// list (scene name -> root classes), opens Boot (or --scene NAME), runs frames and reads typed commands:
// tap PATH, type PATH TEXT, frames N, show, quit.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;

public static class Program
{
	// The player's scene list (gaps/scenes.txt): scene name, then the classes at its root. Every scene also holds the
	// sound manager and the system dialog, which keep the first and destroy the others (CheckInstance).
	public static readonly string[][] Scenes = {
		new[] { "Boot", "Boot" },
		new[] { "Title", "TitleController" },
		new[] { "Menu", "MenuController" },
		new[] { "SelRhythm", "Rhythm.SelRhythmMusicalController", "Rhythm.SelMusicalManager" },
		new[] { "Rhythm", "Rhythm.RhythmController" },
		new[] { "EventAllTop", "EventAllTopController" },
		new[] { "EventAllRanking", "EventAllRankingController" },
		new[] { "EventReward", "EventRewardController" },
		new[] { "EventStoryView", "EventStoryViewController" },
		new[] { "EtcMenu", "EtcMenuMainController" },
		new[] { "FriendTheatre", "FriendTheatreController" },
		new[] { "OldGachaMain", "GachaMainController" },
		new[] { "CardMain", "CardMainController" },
		new[] { "StoryMain", "StoryMainController" },
		new[] { "Album", "AlbumController" },
		new[] { "Trophy", "TrophyController" },
		new[] { "GoodsShop", "GoodsShopController" },
		new[] { "ShopAllTop", "ShopAllTopController" },
		new[] { "ItemShop", "ItemShopController" },
		new[] { "ItemSelect", "ItemSelectController" },
		new[] { "CharaProfile", "CharaProfileController" },
		new[] { "RewardQuest", "RewardQuestController" },
		new[] { "PresentBox", "PresentBoxSceneController" },
		new[] { "GiftMain", "GiftMainController" },
		new[] { "BingoCardMain", "BingoCardMainController" },
		new[] { "CastTree", "CastTreeController" },
		new[] { "TutorialNameEntry", "TutorialNameEntryController" },
		new[] { "TutorialCastSelectOnly", "TutorialCastSelectController" },
		new[] { "TutorialCastGachaOnly", "GachaMainController" },
		new[] { "TutorialStory2", "TutorialStory2Controller" },
		new[] { "TutorialMenu", "TutorialMenuController" },
		new[] { "TutorialSkip", "TutorialSkip" },
		new[] { "SoundTest", "SoundTestController" },
		new[] { "Sample", "SampleController" },
	};

	public const int Port = 80;
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static bool serverStarted;

	public static int Main(string[] args)
	{
		string scene = "Boot";
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--scene") scene = args[i + 1];
		}
		string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "game-player");
		Setup(dataPath, Path.Combine(dataPath, "server-record.json"));
		Open(scene);
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try {
				switch (words[0]) {
				case "tap": Console.WriteLine(Tap(words[1])); break;
				case "type": Console.WriteLine(Type(words[1], words.Length > 2 ? words[2] : "")); break;
				case "frames": Frames(int.Parse(words[1])); break;
				case "show": Console.Write(Show()); break;
				case "quit": Application.Quit(); GameServer.Server.Stop(); return 0;
				default: Console.WriteLine("commands: tap PATH | type PATH TEXT | frames N | show | quit"); break;
				}
			} catch (Exception e) {
				Console.WriteLine(e);
			}
		}
		Application.Quit();
		GameServer.Server.Stop();
		return 0;
	}

	// The server stand-in (its record kept in serverFile, if given), the scene list and where PlayerPrefs live.
	public static void Setup(string dataPath, string serverFile = null)
	{
		if (!serverStarted) {
			GameServer.Server.Start(Port, serverFile);
			serverStarted = true;
		}
		Directory.CreateDirectory(dataPath);
		EngineHost.PersistentDataPath = dataPath;
		foreach (string[] s in Scenes) {
			var types = new List<System.Type> { typeof(AdxSoundManager), typeof(SystemDialogController) };
			for (int i = 1; i < s.Length; i++) {
				System.Type t = typeof(Boot).Assembly.GetType(s[i]);
				if (t != null) types.Add(t);
			}
			EngineHost.RegisterScene(s[0], types.ToArray());
		}
	}

	// Opens a scene as its root; Boot is pointed at this machine.
	public static void Open(string scene)
	{
		EngineHost.LoadScene(scene);
		// The sound manager's prefab holds CRIWARE with its four sources: one-shot, loop, BGM, voice.
		Transform cri = AdxSoundManager.GetInstance().transform.Find("CRIWARE");
		if (cri.GetComponents<CriAtomSource>().Length == 0) {
			for (int i = 0; i < 4; i++) cri.gameObject.AddComponent<CriAtomSource>();
		}
		Boot boot = UnityEngine.Object.FindObjectOfType<Boot>();
		if (boot != null) boot.IPAddrType = Boot.IPADDR.Local;
	}

	// Runs frames; game time runs at most four times ahead of real time, so the code's own timeouts hold.
	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) {
			double ahead = Time.time / 4.0 - clock.Elapsed.TotalSeconds;
			if (ahead > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
			EngineHost.Frame();
		}
	}

	// A click on the object at PATH, as NGUI's UICamera sends it.
	public static string Tap(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null || !go.activeInHierarchy) return "no active object at " + path;
		UICamera.currentTouchID = -1;
		UICamera.currentTouch = new UICamera.MouseOrTouch();
		UICamera.currentTouch.current = go;
		UICamera.currentTouch.pressed = go;
		UICamera.hoveredObject = go;
		UICamera.Notify(go, "OnPress", true);
		UICamera.Notify(go, "OnPress", false);
		UICamera.Notify(go, "OnClick", null);
		UICamera.currentTouch = null;
		return "tapped " + path;
	}

	// A UIInput's value, then submit.
	public static string Type(string path, string text)
	{
		GameObject go = GameObject.Find(path);
		UIInput[] inputs = go != null ? go.GetComponents<UIInput>() : new UIInput[0];
		if (inputs.Length == 0) return "no input at " + path;
		UIInput input = inputs[0];
		input.value = text;
		input.Submit();
		return "typed into " + path;
	}

	// The active objects, with their labels' text and sprite names.
	public static string Show()
	{
		var sb = new StringBuilder();
		foreach (GameObject root in EngineHost.Roots) Show(root.transform, root.name, sb);
		return sb.ToString();
	}

	static void Show(Transform t, string path, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy) return;
		sb.Append(path);
		foreach (UILabel label in t.GetComponents<UILabel>()) sb.Append("  label: \"").Append(label.text).Append('"');
		foreach (UISprite sprite in t.GetComponents<UISprite>()) sb.Append("  sprite: ").Append(sprite.spriteName);
		sb.AppendLine();
		for (int i = 0; i < t.childCount; i++) {
			Transform c = t.GetChild(i);
			Show(c, path + "/" + c.name, sb);
		}
	}
}
