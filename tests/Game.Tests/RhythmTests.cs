using Rhythm;
using UnityEngine;
using Xunit;

[Collection("game")]
public class RhythmTests
{
	const string Bar = "UI Root (2D)/SelRhythmMusical/ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/";
	const string Friend = "UI Root (2D)/SelRhythmFriend/";

	static string Label(string path) { GameObject go = GameObject.Find(path); return go != null && go.activeInHierarchy ? go.GetComponent<UILabel>().text : null; }

	// A tap on a button the scene wires to a handler of the screen it belongs to.
	static void Tap(string path, MonoBehaviour screen, string handler)
	{
		UIButtonCustom button = GameObject.Find(path).GetComponent<UIButtonCustom>();
		if (!button.onClick.Exists(e => e.methodName == handler)) EventDelegate.Add(button.onClick, new EventDelegate(screen, handler));
		Assert.True(GameFixture.RunUntil(() => !AllBtnControllSystem.IsAllButtonClickCancel));
		Assert.StartsWith("tapped", Program.Tap(path));
	}

	static int LoadStep(SelMusicalManager m) { return Scene.Get<int>(m, "m_loadStep"); }

	// Music select, as a player past the tutorial opens it: its screens sit under the UI root (the list reads its parent),
	// and the menu frame is the scene's own.
	static SelMusicalManager OpenMusicSelect()
	{
		Scene.Booted();
		if (!Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007)) {
			Program.Open("TutorialSkip");
			Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Title"));
			Scene.Booted();
		}
		Program.Open("SelRhythm");
		return ListShown();
	}

	static SelMusicalManager ListShown()
	{
		SelMusicalManager manager = null;
		// (A mini tutorial the list shows once is closed as a player would.)
		Assert.True(GameFixture.RunUntil(() => { MiniTutorialSeen(manager = Object.FindObjectOfType<SelMusicalManager>()); return manager != null && LoadStep(manager) == 999
			&& Scene.Get<SelRhythmMusicalController>(manager, "m_selRhythmMusical").isStartEffectFinish; }));
		Program.Frames(10); // the drum settles on its current musical
		return manager;
	}

	// The current musical's data, downloaded as a player does when it is not on the device yet (the screen comes back).
	static SelMusicalManager Downloaded(SelMusicalManager manager)
	{
		var list = Scene.Get<SelRhythmMusicalController>(manager, "m_selRhythmMusical");
		if (!list.currentMusicalData.m_isNeedDownload) return manager;
		int id = list.currentMusicalData.UnionData.mm_mstID;
		Tap(Bar + "ButtonDownLoad", list, "OnClickDownloadButton");
		Assert.True(GameFixture.RunUntil(() => Label("UI Root (2D)/SelRhythmMusical/m_cmnDialog/LabelMsg") == "楽曲データをダウンロードします。\nよろしいですか？"));
		Tap("UI Root (2D)/SelRhythmMusical/m_cmnDialog/ContainerBtn/1", list.m_cmnDialog, "OnClickButton");
		DownloadDispMain download = Scene.Get<DownloadDispMain>(manager, "m_downloadDispMain");
		download.OnStartDownload = new EventDelegate(manager, "StartDownload");
		download.OnFinishDownload = new EventDelegate(manager, "FinishDownload");
		Assert.True(GameFixture.RunUntil(() => download.gameObject.activeSelf && download.m_loadStartWindow.gameObject.activeSelf));
		Scene.Press(download.m_loadStartWindow, "DecideBtn");
		Assert.True(GameFixture.RunUntil(() => Object.FindObjectOfType<SelMusicalManager>() != manager));
		manager = ListShown();
		list = Scene.Get<SelRhythmMusicalController>(manager, "m_selRhythmMusical");
		Assert.Equal(id, RhythmRamData.GetInstance().playMusicalId);
		Assert.False(list.currentMusicalData.m_isNeedDownload);
		return manager;
	}

	// The list comes from the server's musical list; a musical whose data is not on the device is downloaded first (the
	// screen comes back), then a part is chosen, a friend actor from the server's list, and a team: the start keeps them.
	[Fact]
	public void MusicSelectListsDownloadsAndStartsTheChosenPart() { StartPart(0); }

	static readonly MusicalData.Segment[] Parts = { MusicalData.Segment.PART_A, MusicalData.Segment.PART_B, MusicalData.Segment.PART_C, MusicalData.Segment.FULL };

	static void StartPart(int part)
	{
		SelMusicalManager manager = OpenMusicSelect();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		var list = Scene.Get<SelRhythmMusicalController>(manager, "m_selRhythmMusical");
		MusicalGameData current = list.currentMusicalData.UnionData;
		Assert.Contains(user.musicalGameDataList, m => m.mm_mstID == current.mm_mstID && m.mm_title == current.mm_title);
		Assert.Equal(current.mm_title, Label(Bar + "LabelCurrentTitle"));
		Assert.Equal("EASY", Label(Bar + "LabelDifficultyRank"));
		Assert.Equal("0回", Label(Bar + "LabelPlayNum"));

		manager = Downloaded(manager);
		list = Scene.Get<SelRhythmMusicalController>(manager, "m_selRhythmMusical");

		MusicalGameData partA = list.currentMusicalData.m_mgdBySegment[(int)Parts[part]];
		Tap(Bar + "SpritePartPanel" + part, list, "ButtonDecideMusical");
		Assert.True(GameFixture.RunUntil(() => Label(Friend + "SpriteMusicalTitle/_SpriteBase/LabelPart") == MusicalGameUtill.Segment2Name(partA.mm_segment)));
		Assert.Equal(partA.mm_title, Label(Friend + "SpriteMusicalTitle/LabelMusicTitle"));
		string panel = Friend + "SelFriendList/Scroll View/m_FriendPanel(Clone)/ButtonFriend";
		Assert.True(GameFixture.RunUntil(() => Label(panel + "/SpriteBasePanel/LabelFriendName") != null));
		PlayerData.Friend actor = user.musicalFriendActorList[0];
		Assert.Equal(actor.name, Label(panel + "/SpriteBasePanel/LabelFriendName"));

		Tap(panel, Object.FindObjectOfType<SelRhythmFriendContoroller>(), "ButtonDecideFriend");
		SelRhythmCastingController casting = Scene.Get<SelRhythmCastingController>(manager, "m_selRhythmCasting");
		Assert.True(GameFixture.RunUntil(() => casting.gameObject.activeInHierarchy));
		casting.ButtonDecideCasting();
		Assert.True(GameFixture.RunUntil(() => RhythmRamData.GetInstance().playMusicalId == partA.mm_mstID));
		Assert.Equal(actor.id, RhythmRamData.GetInstance().selectFriendId);
		Assert.Equal(casting.CurrentDeckIndex, RhythmRamData.GetInstance().selectDeckIndex);
		Assert.True(GameFixture.RunUntil(() => { MiniTutorialSeen(manager); return Application.loadedLevelName == "Rhythm"; }));
	}

	// A mini tutorial the start shows once (a full part, a harder rank) is closed with its decide button; the page's tween closes
	// it to scale 0 and reports to the dialog, as its prefab wires it.
	static void MiniTutorialSeen(SelMusicalManager manager)
	{
		MiniTutorialCtrl mini = manager == null ? null : manager.m_miniTutorialCtrl;
		if (mini == null || !mini.gameObject.activeSelf || Scene.Get<bool>(mini, "m_isLock")) return;
		GameObject page = Scene.Get<System.Collections.Generic.List<GameObject>>(mini, "m_objList")[0];
		TweenScale close = page.GetComponent<TweenScale>() ?? page.AddComponent<TweenScale>();
		close.from = Vector3.zero;
		EventDelegate.Add(close.onFinished, mini.OnFinishedClose);
		mini.OnClickDecide();
	}

	// The chosen part plays with the code's own auto play: every note of the chart is judged into the combo and the score, the
	// result goes to the server (the musical's high score), and the result screen counts up to the score, combo and rank.
	[Fact]
	public void RhythmAutoPlayJudgesTheChartAndShowsTheResult()
	{
		MusicSelectListsDownloadsAndStartsTheChosenPart();
		RhythmController rhythm = null;
		Assert.True(GameFixture.RunUntil(() => (rhythm = Object.FindObjectOfType<RhythmController>()) != null && Scene.Get<object>(rhythm, "_m_step").ToString() == "PLAYING"));
		RhythmController.change_auto_play = true;
		RhythmGameData data = rhythm.GetRhythmData();
		RhythmGuiGameResultController result = null;
		Assert.True(GameFixture.RunUntil(() => (result = Object.FindObjectOfType<RhythmGuiGameResultController>()) != null && result.effectStep == 18, 6000));
		Assert.True(data.m_maxChipNum > 0);
		Assert.Equal(data.m_maxChipNum, data.m_maxCombo);
		Assert.Equal(data.m_maxChipNum, data.m_perfectNum);
		Assert.True(data.m_score > 0);
		const string Score = "UI Root/ResultGui/SpritePanelScore/";
		Assert.Equal(data.m_score.ToString(), Label(Score + "LabelScore"));
		Assert.Equal(data.m_maxChipNum + "/" + data.m_maxChipNum, Label(Score + "LabelCombo"));
		Assert.Equal(new[] { "rank_d", "rank_c", "rank_b", "rank_a", "rank_s" }[(int)data.scoreClearType], GameObject.Find(Score + "SpriteRank/SpriteRank").GetComponent<UISprite>().spriteName);
		Assert.Equal(data.m_score, Singleton<UserStatus>.GetInstance().GetMusicalGameData(RhythmRamData.GetInstance().playMusicalId).md_highScore);
	}

	// Not enough AP for the part is refused with the heal offer; using jewels heals it (the server's heal), and the code's result
	// dialog shows the AP and jewels before and after.
	[Fact]
	public void NotEnoughApOffersTheHealAndHeals()
	{
		Scene.Booted();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		object player = typeof(GameServer.Server).Assembly.GetType("GameServer.Store").GetMethod("BySid").Invoke(null, new object[] { user.sKey.sid });
		player.GetType().GetField("Sp").SetValue(player, 0);
		SelMusicalManager manager = Downloaded(OpenMusicSelect());
		var list = Scene.Get<SelRhythmMusicalController>(manager, "m_selRhythmMusical");
		int jewel = user.playerState.jewel;
		Tap(Bar + "SpritePartPanel0", list, "ButtonDecideMusical");
		if (user.GetItemStockNumByType(ItemData.TYPE.HEAL) != 0) {
			// With an AP drink in stock the code first asks how to heal: jewels.
			Assert.True(GameFixture.RunUntil(() => Label("UI Root (2D)/SelRhythmMusical/m_cmnDialog2/LabelTitle") == "ＡＰが不足しています"));
			Tap("UI Root (2D)/SelRhythmMusical/m_cmnDialog2/ContainerBtn/0", list.m_cmnDialog2, "OnClickButton");
		}
		const string Dialog = "UI Root (2D)/SelRhythmMusical/m_cmnDialog/";
		Assert.True(GameFixture.RunUntil(() => Label(Dialog + "LabelTitle") == "ＡＰが不足しています"));
		Assert.Equal(0, user.playerState.localSp);
		Tap(Dialog + "ContainerBtn/1", list.m_cmnDialog, "OnClickButton");
		Assert.True(GameFixture.RunUntil(() => Label(Dialog + "LabelTitle") == "ＡＰの回復完了"));
		Assert.Equal(jewel - list.m_apRecoveryJewelNum, user.playerState.jewel);
		Assert.Equal(user.playerState.SpMax, user.playerState.localSp);
		Assert.Contains("ＡＰ：0→" + Utility.ColorParameterUpStr + user.playerState.SpMax, Label(Dialog + "LabelMsg"));
	}

	// The full part without taps: the misses wear the team's toughness down to the continue offer; using jewels (the server's retry)
	// refills it and the play goes on.
	[Fact]
	public void FailedPlayContinuesForJewels()
	{
		StartPart(3);
		RhythmController rhythm = null;
		Assert.True(GameFixture.RunUntil(() => (rhythm = Object.FindObjectOfType<RhythmController>()) != null && Scene.Get<object>(rhythm, "_m_step").ToString() == "PLAYING"));
		RhythmGameData data = rhythm.GetRhythmData();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		int jewel = user.playerState.jewel;
		const string Dialog = "UI Root/DialogPanelSimple/Dialog/";
		Assert.True(GameFixture.RunUntil(() => Label(Dialog + "LabelTitle") == "コンティニュー", 6000));
		Assert.Equal(0, data.m_life);
		int cost = Scene.Get<int>(Scene.Get<RhythmGuiController>(rhythm, "m_guiCtrl").m_continueWindow, "m_continueJewelNum");
		Tap(Dialog + "ContainerBtn/1", GameObject.Find(Dialog.TrimEnd('/')).GetComponent<SimpleDialogCtrl>(), "OnClickButton");
		Assert.True(GameFixture.RunUntil(() => Scene.Get<object>(rhythm, "_m_step").ToString() == "PLAYING"));
		Assert.Equal(jewel - cost, user.playerState.jewel);
		Assert.Equal(1, data.m_retryNum);
		Assert.Equal(data.m_totalToughness, data.m_life);
	}

	// After a play of part B, the musical's details ask the server for its ranking and list the players by high score: this player's
	// plate shows its name and score, framed as its own.
	[Fact]
	public void RankingListsThePlayersHighScores()
	{
		StartPart(1);
		RhythmController rhythm = null;
		Assert.True(GameFixture.RunUntil(() => (rhythm = Object.FindObjectOfType<RhythmController>()) != null && Scene.Get<object>(rhythm, "_m_step").ToString() == "PLAYING"));
		RhythmController.change_auto_play = true;
		Assert.True(GameFixture.RunUntil(() => Object.FindObjectOfType<RhythmGuiGameResultController>()?.effectStep == 18, 6000));
		int score = rhythm.GetRhythmData().m_score;
		Tap(Bar + "ButtonReward_5", Scene.Get<SelRhythmMusicalController>(OpenMusicSelect(), "m_selRhythmMusical"), "ButtonOpenRewardWindow");
		SelRhythmRankingController ranking = null;
		Assert.True(GameFixture.RunUntil(() => (ranking = Object.FindObjectOfType<SelRhythmRankingController>()) != null && ranking.gameObject.activeInHierarchy
			&& Scene.Get<int>(ranking, "rankinglistNum") > 0));
		UserStatus user = Singleton<UserStatus>.GetInstance();
		int mine = user.musicalRankingDataList.FindIndex(r => r.m_user_id == user.playerBasic.id);
		Assert.Equal(score, user.musicalRankingDataList[mine].m_score);
		Transform plate = ranking.m_scrollView.transform.Find("RankingPlate" + (mine + 1) + "/ButtonRanking/SpriteBasePanel");
		Assert.Equal(score.ToString(), plate.Find("LabelUserScore").GetComponent<UILabel>().text);
		Assert.Equal(user.playerBasic.name, plate.Find("LabelUserName/Label" + System.Math.Min(mine + 1, 4)).GetComponent<UILabel>().text);
		Assert.True(plate.Find("OwnFrameSpr").gameObject.activeSelf);
	}

	// The developer's rhythm test screen: its popups name the chart (m_100111.json) and its bar a start time; the start downloads and
	// binds the musical's data from the developer host (this machine) and plays the chart from that time in the test mode.
	[Fact]
	public void RhythmTestScenePlaysTheChosenChart()
	{
		OpenMusicSelect(); // a player with its state, cards and teams loaded, as the screen is reached in a running game
		RhythmRamData.GetInstance().playMusicalId = 100111; // the musical the test play reports to, as music select leaves it
		Program.Open("RhythmTest");
		try {
			RhythmTestController test = Object.FindObjectOfType<RhythmTestController>();
			Program.Frames(60);
			Assert.Equal("m_100111.json", Label("RhythmTestController/ButtonPlay/LabelFileName"));
			UIScrollBar start = test.transform.Find("ScrollBarStartTime").GetComponent<UIScrollBar>();
			EventDelegate.Add(start.onChange, test.OnValueChangeScroll);
			start.value = 0.2f;
			Assert.Equal("60", Label("RhythmTestController/ScrollBarStartTime/LabelNum"));
			test.OnClickStartTest();
			RhythmController rhythm = null;
			Assert.True(GameFixture.RunUntil(() => (rhythm = Object.FindObjectOfType<RhythmController>()) != null && Scene.Get<object>(rhythm, "_m_step").ToString() == "PLAYING"));
			RhythmController.change_auto_play = true;
			RhythmGameData data = rhythm.GetRhythmData();
			Assert.True(GameFixture.RunUntil(() => Object.FindObjectOfType<RhythmGuiGameResultController>()?.effectStep == 18, 9000));
			Assert.True(data.m_maxChipNum > 0);
			Assert.True(Scene.Get<System.Collections.Generic.List<RhythmChipData>>(rhythm, "m_chipDataList").TrueForAll(c => c.m_hitTime >= 60000));
			Assert.Equal(data.m_maxChipNum, data.m_perfectNum);
			// The test mode's record of every judged note.
			Assert.Equal(data.m_maxChipNum, System.IO.File.ReadAllLines(Application.persistentDataPath + "/result.txt").Length);
		} finally { Singleton<RhythmTestData>.GetInstance().isEnable = false; }
	}
}
