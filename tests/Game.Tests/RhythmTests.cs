using System.Collections.Generic;
using System.Linq;
using Rhythm;
using UnityEngine;
using Xunit;

[Collection("game")]
public class RhythmTests
{
	const string Bar = "UI Root (2D)/SelRhythmMusical/ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/";
	const string Friend = "UI Root (2D)/SelRhythmFriend/";
	const string Mini = "SelMusicalManager/m_miniTutorialCtrl";
	// The lanes' points on the screen, where the Rhythm scene's hit areas are (the player's scene list).
	static readonly Vector2[] Lanes = { new Vector2(80, 200), new Vector2(240, 200), new Vector2(400, 200), new Vector2(560, 200),
		new Vector2(80, 400), new Vector2(240, 400), new Vector2(400, 400), new Vector2(560, 400) };

	static int LoadStep(SelMusicalManager m) { return Scene.Get<int>(m, "m_loadStep"); }

	// Music select from Home's footer; a mini tutorial it shows once is read to its last page and closed.
	internal static SelMusicalManager OpenMusicSelect()
	{
		HomeTests.OpenHome();
		GameFixture.Tap("UI Root (2D)/Camera/MenuController/m_menuPanel/MenuCommonDisp/Footer/FunctionFrame/BtnMusic");
		SelMusicalManager manager = ListShown();
		Assert.Equal("my_footer_music_on", Program.Find("MenuCommonDisp/Footer/FunctionFrame/BtnMusic").GetComponent<UISprite>().spriteName);
		return manager;
	}

	static SelMusicalManager ListShown()
	{
		SelMusicalManager manager = null;
		Assert.True(GameFixture.RunUntil(() => { MiniTutorialRead(); return (manager = Object.FindObjectOfType<SelMusicalManager>()) != null && LoadStep(manager) == 999
			&& Scene.Get<SelRhythmMusicalController>(manager, "m_selRhythmMusical").isStartEffectFinish; }));
		Assert.True(GameFixture.RunUntil(() => !Scene.Get<SelRhythmMusicalController>(manager, "m_selRhythmMusical").isMovingScrollView));
		return manager;
	}

	// The mini tutorial's pages are turned with its arrow, and its last page's decide button closes it.
	static void MiniTutorialRead()
	{
		// (A musical opened or a goal reached, shown as the list opens, is closed with its button.)
		foreach (string dialog in new[] { "UI Root (2D)/SelRhythmMusical/OpenMusicalDialog/Dialog/DecideBtn", "UI Root (2D)/MainQuestClearDialog/Dialog/BtnDecide" })
			if (GameFixture.Shown(dialog) && !AllBtnControllSystem.IsAllButtonClickCancel) GameFixture.Tap(dialog);
		if (!GameFixture.Shown(Mini) || Scene.Get<bool>(GameObject.Find(Mini).GetComponent<MiniTutorialCtrl>(), "m_isLock") || AllBtnControllSystem.IsAllButtonClickCancel) return;
		if (GameFixture.Shown(Mini + "/AllowBtnR")) GameFixture.Tap(Mini + "/AllowBtnR");
		else if (GameFixture.Shown(Mini + "/DialogScrollPanel/DialogBase(Clone)/DecideBtn")) GameFixture.Tap(Mini + "/DialogScrollPanel/DialogBase(Clone)/DecideBtn");
	}

	// The current musical's data, downloaded as a player does when it is not on the device yet (the screen comes back).
	internal static SelMusicalManager Downloaded(SelMusicalManager manager)
	{
		var list = Scene.Get<SelRhythmMusicalController>(manager, "m_selRhythmMusical");
		if (!list.currentMusicalData.m_isNeedDownload) return manager;
		int id = list.currentMusicalData.UnionData.mm_mstID;
		GameFixture.Tap(Bar + "ButtonDownLoad");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label("UI Root (2D)/SelRhythmMusical/m_cmnDialog/LabelMsg") == "楽曲データをダウンロードします。\nよろしいですか？"));
		GameFixture.Tap("UI Root (2D)/SelRhythmMusical/m_cmnDialog/ContainerBtn/1");
		const string decide = "DownloadDisp/m_loadStartWindow/DialogPanel/InfoDialogBase/DecideBtn";
		GameFixture.Tap(decide);
		Assert.True(GameFixture.RunUntil(() => Object.FindObjectOfType<SelMusicalManager>() != manager));
		manager = ListShown();
		Assert.Equal(id, RhythmRamData.GetInstance().playMusicalId);
		Assert.False(Scene.Get<SelRhythmMusicalController>(manager, "m_selRhythmMusical").currentMusicalData.m_isNeedDownload);
		return manager;
	}

	static readonly MusicalData.Segment[] Parts = { MusicalData.Segment.PART_A, MusicalData.Segment.PART_B, MusicalData.Segment.PART_C, MusicalData.Segment.FULL };

	// The part's panel, the first friend actor and the team's decide button, to the play.
	internal static MusicalGameData StartPart(SelMusicalManager manager, int part)
	{
		var list = Scene.Get<SelRhythmMusicalController>(manager, "m_selRhythmMusical");
		MusicalGameData chosen = list.currentMusicalData.m_mgdBySegment[(int)Parts[part]];
		GameFixture.Tap(Bar + "SpritePartPanel" + part);
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Friend + "SpriteMusicalTitle/_SpriteBase/LabelPart") == MusicalGameUtill.Segment2Name(chosen.mm_segment)));
		Assert.Equal(chosen.mm_title, GameFixture.Label(Friend + "SpriteMusicalTitle/LabelMusicTitle"));
		string panel = Friend + "SelFriendList/Scroll View/m_FriendPanel(Clone)/ButtonFriend";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(panel + "/SpriteBasePanel/LabelFriendName") != null));
		PlayerData.Friend actor = Singleton<UserStatus>.GetInstance().musicalFriendActorList[0];
		Assert.Equal(actor.name, GameFixture.Label(panel + "/SpriteBasePanel/LabelFriendName"));
		GameFixture.Tap(panel);
		GameFixture.Tap("UI Root (2D)/SelRhythmCasting/PanelButton/TriangleDecideBtn");
		Assert.True(GameFixture.RunUntil(() => RhythmRamData.GetInstance().playMusicalId == chosen.mm_mstID));
		Assert.Equal(actor.id, RhythmRamData.GetInstance().selectFriendId);
		Assert.True(GameFixture.RunUntil(() => { MiniTutorialRead(); return Application.loadedLevelName == "Rhythm"; }));
		return chosen;
	}

	internal static RhythmController Playing()
	{
		RhythmController rhythm = null;
		Assert.True(GameFixture.RunUntil(() => (rhythm = Object.FindObjectOfType<RhythmController>()) != null && Scene.Get<object>(rhythm, "_m_step").ToString() == "PLAYING"));
		return rhythm;
	}

	// Each note's lane touched as its time comes (the chart's times read from the game's state), as a player plays.
	internal static void TouchTheNotes(RhythmController rhythm)
	{
		var sound = GameObject.Find("SoundCtrl").GetComponent<RhythmSoundController>();
		foreach (RhythmChipData chip in Scene.Get<List<RhythmChipData>>(rhythm, "m_chipDataList").OrderBy(c => c.m_hitTime).ToList()) {
			Assert.True(GameFixture.RunUntil(() => sound.getPlayTime() >= chip.m_hitTime - 16));
			Program.Touch(Lanes[chip.m_panelIndex], 1);
		}
	}

	// The result screen once it has counted up to the play's values and waits for a touch.
	internal static RhythmGuiGameResultController Result()
	{
		RhythmGuiGameResultController result = null;
		Assert.True(GameFixture.RunUntil(() => (result = Object.FindObjectOfType<RhythmGuiGameResultController>()) != null && result.effectStep == 18, 6000));
		return result;
	}

	// Touches carry the result screens on back to the music select; a window that waits for its button (a rank up, a play count's
	// reward, an event reward or goal, a love level, the friend request, here declined) gets it.
	static readonly string[] ResultDialogs = { "Dialogs/RewardDialog/Dialog/DecideBtn", "Dialogs/MainQuestClearDialog/Dialog/BtnDecide",
		"Dialogs/OpenInteriorDialog/Dialog/DecideBtn", "UI Root/CloseToYouGui/m_dialog/ContainerBtn/0", "UI Root/RewardGui/m_dialog/ContainerBtn/0" };

	internal static void BackToMusicSelect()
	{
		Assert.True(GameFixture.RunUntil(() => {
			if (Application.loadedLevelName == "SelRhythm") return true;
			if (AllBtnControllSystem.IsAllButtonClickCancel) return false;
			string dialog = ResultDialogs.FirstOrDefault(GameFixture.Shown);
			var friend = Object.FindObjectOfType<RhythmGuiRequestFriendController>();
			if (Object.FindObjectOfType<RhythmGuiGameResultController>()?.effectStep == 1601) GameFixture.Tap("UI Root/ResultGui/WindowRankUp/ButtonOk");
			else if (Object.FindObjectOfType<RhythmGuiRewardController>()?.effectStep == 701) GameFixture.Tap("UI Root/RewardGui/WindowSpRewardLR/SpriteBase/ButtonOk");
			else if (dialog != null) GameFixture.Tap(dialog);
			else if (friend != null && Scene.Get<int>(friend, "effectStep") == 4) GameFixture.Tap("UI Root/RequestFriendGui/_SpriteBase/ButtonExit");
			else Program.Touch(new Vector2(320, 568), 1);
			return false; }));
	}

	// The list comes from the server's musical list; a musical whose data is not on the device is downloaded first (the
	// screen comes back), then a part is chosen, a friend actor from the server's list, and a team: the start keeps them.
	[Fact]
	public void MusicSelectListsDownloadsAndStartsTheChosenPart()
	{
		SelMusicalManager manager = OpenMusicSelect();
		Assert.DoesNotContain("TutorialGui/SpriteEmphasis", Program.Show());	// the tutorial's pointers, outside the tutorial
		var list = Scene.Get<SelRhythmMusicalController>(manager, "m_selRhythmMusical");
		MusicalGameData current = list.currentMusicalData.UnionData;
		Assert.Contains(Singleton<UserStatus>.GetInstance().musicalGameDataList, m => m.mm_mstID == current.mm_mstID && m.mm_title == current.mm_title);
		Assert.Equal(current.mm_title, GameFixture.Label(Bar + "LabelCurrentTitle"));
		Assert.Equal("EASY", GameFixture.Label(Bar + "LabelDifficultyRank"));
		manager = Downloaded(manager);
		var casting = Scene.Get<SelRhythmCastingController>(manager, "m_selRhythmCasting");
		StartPart(manager, 0);
		Assert.Equal(casting.CurrentDeckIndex, RhythmRamData.GetInstance().selectDeckIndex);
	}

	// Part B played by touching each note's lane in time: every note is judged into the combo and the score, the result goes to the
	// server (the musical's high score), the result screen counts up to them, and touches lead back to the music select, whose
	// ranking (the details button) lists this player's plate with that score.
	[Fact]
	public void TouchesOnTheLanesAreJudgedAndTheScoreIsRanked()
	{
		StoryTests.DramaBound(); // the help's tips the play's end shows
		StartPart(Downloaded(OpenMusicSelect()), 1);
		RhythmController rhythm = Playing();
		Assert.False(GameFixture.Shown("TipsGui/PanelTips"));	// the tips of the play's end
		Assert.False(GameFixture.Shown("TutorialGui/CharacterMessageWindow"));	// the tutorial's messages
		Assert.True(GameFixture.RunUntil(() => Program.Show().Contains("\nsound: hca/"), 60));	// the musical's music starts, and show lists it
		RhythmGameData data = rhythm.GetRhythmData();
		TouchTheNotes(rhythm);
		Result();
		int posts = SocialConnector.shared.Count;
		GameFixture.Tap("UI Root/SNSButton");	// the share: the result's snapshot posted through the share plug-in
		Assert.True(GameFixture.RunUntil(() => SocialConnector.shared.Count == posts + 1 && SocialConnector.shared[posts].imagePath == Application.persistentDataPath + "/snap.png"));
		Assert.True(data.m_maxChipNum > 0);
		Assert.Equal(data.m_maxChipNum, data.m_maxCombo);
		Assert.True(data.m_score > 0);
		const string Score = "UI Root/ResultGui/SpritePanelScore/";
		Assert.Equal(data.m_score.ToString(), GameFixture.Label(Score + "LabelScore"));
		Assert.Equal(data.m_maxChipNum + "/" + data.m_maxChipNum, GameFixture.Label(Score + "LabelCombo"));
		Assert.Equal(new[] { "rank_d", "rank_c", "rank_b", "rank_a", "rank_s" }[(int)data.scoreClearType], GameObject.Find(Score + "SpriteRank/SpriteRank").GetComponent<UISprite>().spriteName);
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.Equal(data.m_score, user.GetMusicalGameData(RhythmRamData.GetInstance().playMusicalId).md_highScore);

		BackToMusicSelect();
		ListShown();
		GameFixture.Tap(Bar + "ButtonReward_5");
		SelRhythmRankingController ranking = null;
		Assert.True(GameFixture.RunUntil(() => (ranking = Object.FindObjectOfType<SelRhythmRankingController>()) != null && ranking.gameObject.activeInHierarchy
			&& Scene.Get<int>(ranking, "rankinglistNum") > 0));
		int mine = user.musicalRankingDataList.FindIndex(r => r.m_user_id == user.playerBasic.id);
		Assert.Equal(data.m_score, user.musicalRankingDataList[mine].m_score);
		Transform plate = ranking.m_scrollView.transform.Find("RankingPlate" + (mine + 1) + "/ButtonRanking/SpriteBasePanel");
		Assert.Equal(data.m_score.ToString(), plate.Find("LabelUserScore").GetComponent<UILabel>().text);
		Assert.Equal(user.playerBasic.name, plate.Find("LabelUserName/Label" + System.Math.Min(mine + 1, 4)).GetComponent<UILabel>().text);
		Assert.True(plate.Find("OwnFrameSpr").gameObject.activeSelf);
	}

	// A touch while the result screen counts the score up skips the count: the score shows at once.
	[Fact]
	public void ATouchSkipsTheResultsScoreCount()
	{
		StartPart(Downloaded(OpenMusicSelect()), 1);
		RhythmController rhythm = Playing();
		RhythmGameData data = rhythm.GetRhythmData();
		TouchTheNotes(rhythm);
		RhythmGuiGameResultController result = null;
		Assert.True(GameFixture.RunUntil(() => (result = Object.FindObjectOfType<RhythmGuiGameResultController>()) != null && result.effectStep == 4, 6000));
		Program.Touch(new Vector2(320, 568), 1);
		Program.Frames(3);
		Assert.Equal(data.m_score.ToString(), GameFixture.Label("UI Root/ResultGui/SpritePanelScore/LabelScore"));
		BackToMusicSelect();
	}

	// The rhythm's developer buttons, over the play and the music select: Auto Play plays Part B's notes with no touches, and Musical
	// Debug Disp shows the music select's QA panel once the footer's music button opens it again; its toggles and simulation popups set
	// the rhythm's test data.
	[Fact]
	public void DeveloperButtonsAutoPlayAndOpenTheQaPanel()
	{
		StartPart(Downloaded(OpenMusicSelect()), 1);
		RhythmGameData data = Playing().GetRhythmData();
		DevSceneTests.PressGUI("Auto Play");
		Result();
		Assert.True(data.m_maxCombo > 0);
		Assert.Equal(data.m_maxCombo + "/" + data.m_maxChipNum, GameFixture.Label("UI Root/ResultGui/SpritePanelScore/LabelCombo"));
		BackToMusicSelect();
		SelMusicalManager manager = ListShown();
		const string qa = "UI Root (2D)/SelRhythmMusical/DebugPanel";
		Assert.False(GameFixture.Shown(qa));
		DevSceneTests.PressGUI("Musical Debug Disp");
		GameFixture.Tap("MenuCommonDisp/Footer/FunctionFrame/BtnMusic");
		Assert.True(GameFixture.RunUntil(() => Object.FindObjectOfType<SelMusicalManager>() != manager));
		ListShown();
		foreach (string tap in new[] { "ToggleAuto", "ToggleQuick", "ToggleInfo", "ContainerSimulate/PopupType", "ContainerSimulate/PopupType/Drop-down List/GROUP",
			"ContainerSimulate/PopupNum", "ContainerSimulate/PopupNum/Drop-down List/50" }) GameFixture.Tap(qa + "/" + tap);
		Assert.True(GameObject.Find(qa + "/ToggleAuto").GetComponent<UIToggle>().value);
		RhythmTestData test = Singleton<RhythmTestData>.GetInstance();
		Assert.Equal((true, true, true, SelMusicalManager.SimulateType.GROUP, 50), (test.autoPlay, test.quickPlay, test.dispInfo, test.simulatePlayType, test.simulatePlayNum));
		Singleton<RhythmTestData>.Destroy();	// (the other tests play without them)
	}

	// Not enough AP for the part is refused with the heal offer: with AP drinks in stock, one used from the item use dialog heals a
	// tenth of the maximum; using jewels heals it all (the server's heal), and the code's result dialog shows the AP and jewels before and after.
	[Fact]
	public void NotEnoughApOffersTheHealAndHeals()
	{
		Scene.Booted();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Jobs.Record("Sp", sp => 0);
		ItemTests.Stock(2001, 2);
		SelMusicalManager manager = Downloaded(OpenMusicSelect());
		var list = Scene.Get<SelRhythmMusicalController>(manager, "m_selRhythmMusical");
		const string Ask = "UI Root (2D)/SelRhythmMusical/m_cmnDialog2/", Use = "UI Root (2D)/SelRhythmMusical/m_itemUseDialog/DialogPanel/";
		GameFixture.Tap(Bar + "SpritePartPanel0");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Ask + "LabelTitle") == "ＡＰが不足しています"));
		GameFixture.Tap(Ask + "ContainerBtn/1");
		GameFixture.Tap(Use + "InfoDialogBase/ScrollPanel/ItemContentsBase(Clone)/UseBtn_0");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Use + "ResultDialogBase/TitleLabel") == "ＡＰの回復完了" && user.playerState.localSp == (user.playerState.SpMax + 9) / 10));
		GameFixture.Tap(Use + "ResultDialogBase/DecideBtn");

		// AP spent again (as a play spends it): this time the jewels.
		Jobs.Record("Sp", sp => 0);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true);
		Assert.True(GameFixture.RunUntil(() => user.playerState.localSp == 0 && Jobs.Idle()));
		int jewel = user.playerState.jewel;
		GameFixture.Tap(Bar + "SpritePartPanel0");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Ask + "LabelTitle") == "ＡＰが不足しています"));
		GameFixture.Tap(Ask + "ContainerBtn/0");
		const string Dialog = "UI Root (2D)/SelRhythmMusical/m_cmnDialog/";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Dialog + "LabelTitle") == "ＡＰが不足しています"));
		Assert.Equal(0, user.playerState.localSp);
		GameFixture.Tap(Dialog + "ContainerBtn/1");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Dialog + "LabelTitle") == "ＡＰの回復完了"));
		Assert.Equal(jewel - list.m_apRecoveryJewelNum, user.playerState.jewel);
		Assert.Equal(user.playerState.SpMax, user.playerState.localSp);
		Assert.Contains("ＡＰ：0→" + Utility.ColorParameterUpStr + user.playerState.SpMax, GameFixture.Label(Dialog + "LabelMsg"));
	}

	// The full part without touches: the misses wear the team's toughness down to the continue offer; using jewels (the server's
	// retry) refills it and the play goes on.
	[Fact]
	public void FailedPlayContinuesForJewels()
	{
		StartPart(Downloaded(OpenMusicSelect()), 3);
		RhythmController rhythm = Playing();
		RhythmGameData data = rhythm.GetRhythmData();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		int jewel = user.playerState.jewel;
		const string Dialog = "UI Root/DialogPanelSimple/Dialog/";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Dialog + "LabelTitle") == "コンティニュー", 6000));
		Assert.Equal(0, data.m_life);
		int cost = Scene.Get<int>(Scene.Get<RhythmGuiController>(rhythm, "m_guiCtrl").m_continueWindow, "m_continueJewelNum");
		GameFixture.Tap(Dialog + "ContainerBtn/1");
		Assert.True(GameFixture.RunUntil(() => Scene.Get<object>(rhythm, "_m_step").ToString() == "PLAYING"));
		Assert.Equal(jewel - cost, user.playerState.jewel);
		Assert.Equal(1, data.m_retryNum);
		Assert.Equal(data.m_totalToughness, data.m_life);
	}

	// The developer's rhythm test screen: its popups name the chart (m_100111.json) and its bar a start time; the start downloads and
	// binds the musical's data from the developer host (this machine) and plays the chart from that time in the test mode.
	[Fact]
	public void RhythmTestScenePlaysTheChosenChart()
	{
		Program.LoadPlayer(); // as --scene opens it: the player's state, cards, teams and musicals loaded, a musical chosen to report to
		Program.Open("RhythmTest");
		try {
			Assert.True(GameFixture.RunUntil(() => GameFixture.Label("RhythmTestController/ButtonPlay/LabelFileName") == "m_100111.json"));
			Assert.Equal("swiped RhythmTestController/ScrollBarStartTime/mBG", Program.Swipe(Vector2.zero, new Vector2(20, 0), "RhythmTestController/ScrollBarStartTime/mBG"));
			Assert.Equal("60", GameFixture.Label("RhythmTestController/ScrollBarStartTime/LabelNum"));
			GameFixture.Tap("RhythmTestController/ButtonPlay");
			RhythmController rhythm = Playing();
			RhythmGameData data = rhythm.GetRhythmData();
			TouchTheNotes(rhythm);
			Result();
			Assert.True(data.m_maxChipNum > 0);
			Assert.True(Scene.Get<List<RhythmChipData>>(rhythm, "m_chipDataList").TrueForAll(c => c.m_hitTime >= 60000));
			Assert.Equal(data.m_maxChipNum, data.m_maxCombo);
			// The test mode's record of every judged note.
			Assert.Equal(data.m_maxChipNum, System.IO.File.ReadAllLines(Application.persistentDataPath + "/result.txt").Length);
		} finally { Singleton<RhythmTestData>.GetInstance().isEnable = false; }
	}
}
