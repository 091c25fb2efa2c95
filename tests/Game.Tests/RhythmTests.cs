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
		Assert.True(GameFixture.RunUntil(() => (manager = Object.FindObjectOfType<SelMusicalManager>()) != null && LoadStep(manager) is not (0 or 100 or 101 or 1)
			&& Scene.Get<SelRhythmMusicalController>(manager, "m_selRhythmMusical").isStartEffectFinish));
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
		Tap("UI Root (2D)/SelRhythmMusical/m_cmnDialog/ContainerBtn/1", Scene.Get<SimpleDialogCtrl>(list, "m_cmnDialog"), "OnClickButton");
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
	public void MusicSelectListsDownloadsAndStartsTheChosenPart()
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

		MusicalGameData partA = list.currentMusicalData.m_mgdBySegment[(int)MusicalData.Segment.PART_A];
		Tap(Bar + "SpritePartPanel0", list, "ButtonDecideMusical");
		Assert.True(GameFixture.RunUntil(() => Label(Friend + "SpriteMusicalTitle/_SpriteBase/LabelPart") == "Part A"));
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
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Rhythm"));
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
}
