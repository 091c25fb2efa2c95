using System;
using Rhythm;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("game")]
public class TutorialTests
{
	const string Name = "TutorialNameEntryMain/NameEntryBase/nameInput", NameDecide = "TutorialNameEntryController/m_dialogCtrl/DialogPanel/InfoDialogBase/DecideBtn",
		Text = "TutorialGui/CharacterMessageWindow", Bar = "UI Root (2D)/SelRhythmMusical/ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/";
	static readonly Vector2 Screen = new Vector2(100, 100);

	// A new player's first start on the Title (to the name entry), then, for a later step, a come-back with the server at that
	// step as for a player who left there (past the cast choice: with the team and leader it makes): the Title's start opens the
	// step's scene through the game's own navigation, after the download dialog when the tutorial's data is not on the device.
	static UserStatus StartAt(PlayerData.TutorialMainID step, string scene)
	{
		Scene.Booted();
		PlayerPrefs.DeleteKey("GaiaUserUUID");
		TitleStart();
		if (step != PlayerData.TutorialMainID.MAIN001) {
			Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "TutorialNameEntry" && Jobs.Idle()));
			RequestManager r = MonoSingleton<RequestManager>.GetInstance();
			if (step >= PlayerData.TutorialMainID.MAIN005) {
				r.RequestOrderCreateCardDeck(1, true, true, false);
				r.RequestOrderSetLeaderChar(1, true, true, false);
			}
			r.RequestOrderUpdateTutorialMain(step, false, true, false);
			TitleStart();
		}
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == scene && Jobs.Idle()));
		return Singleton<UserStatus>.GetInstance();
	}

	static void TitleStart()
	{
		TitleController title = Scene.TitleReady();
		const string download = "TitleController/m_downloadDisp/m_loadStartWindow/DialogPanel/InfoDialogBase/DecideBtn";
		GameFixture.Tap(title.m_goMainTop.activeSelf ? "TitleController/m_goMainTop" : "TitleController/m_goMainNewuserTop");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(download) || Application.loadedLevelName != "Title"));
		if (GameFixture.Shown(download)) GameFixture.Tap(download);
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName != "Title"));
	}

	// A player going on at a user's pace until `done`: each of `taps` that shows is tapped, if none (or with `touch`) the screen is
	// touched.
	static void GoOn(Func<bool> done, params string[] taps) { GoOn(done, false, taps); }

	static void GoOn(Func<bool> done, bool touch, params string[] taps)
	{
		for (int i = 0; i < 300 && !done(); i++) {
			string[] shown = Array.FindAll(taps, GameFixture.Shown);
			foreach (string tap in shown) GameFixture.Tap(tap);
			if (shown.Length == 0 || touch) Program.Touch(Screen, 1);
			Program.Frames(90);
		}
		Assert.True(done());
	}

	// The first story (a tap on its text, then its skip), a touch past the message, then the name: an empty one offers the suggested
	// name, an NG word is refused with the word marked, and a good one is stored before the rhythm practice.
	[Fact]
	public void NameEntryStoresTheNameAndRefusesAnNgWord()
	{
		UserStatus user = StartAt(PlayerData.TutorialMainID.MAIN001, "TutorialNameEntry");
		const string story = "TutorialNameEntryMain/StoryScenePrefab/", text = story + "m_StorySceneView/TextAreaBase/TextAreaAnim";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(text) == "[ffffff]第1話"));
		GameFixture.Tap(story + "m_StorySceneView/TextAreaBase");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(text) != "[ffffff]第1話"));
		GameFixture.Tap(story + "SkipBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown("TutorialNameEntryMain/CharacterMessageWindow/CommonMessageWindow/Cursor")));
		Program.Touch(Screen, 1);

		TutorialNameEntryController controller = Object.FindObjectOfType<TutorialNameEntryController>();
		Transform confirm = controller.GetDialogCtrl().transform.Find("DialogPanel/InfoDialogBase/MsgLabel");
		Program.Type(Name, "");
		string suggested = GameObject.Find(Name).GetComponent<UIInput>().defaultText;
		Assert.Equal(suggested + "　さん\nでよろしいですか？", confirm.GetComponent<UILabel>().text);

		Program.Type(Name, "あほな人");
		Assert.Equal("あほな人　さん\nでよろしいですか？", confirm.GetComponent<UILabel>().text);
		GameFixture.Tap(NameDecide);
		const string error = "TutorialNameEntryController/m_errorCtrl/DialogPanel/InfoDialogBase/";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(error + "DecideBtn")));
		Assert.Equal("[000000][ff0000]あほ[-]な人　さん", GameFixture.Label(error + "MsgLabel"));
		GameFixture.Tap(error + "DecideBtn");
		Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown(error + "DecideBtn") && !GameFixture.Shown(NameDecide)));
		Assert.NotEqual("あほな人", user.playerBasic.name);

		Program.Type(Name, "響也の友");
		GameFixture.Tap(NameDecide);
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Rhythm"));
		Assert.Equal("響也の友", user.playerBasic.name);
		Assert.Equal("響也の友", user.playerBasic.nameReal);
	}

	// The rhythm practice goes on by taps on its text; a player who misses every note takes the retry dialog's 先に進む.
	[Fact]
	public void RhythmPracticeGoesOnByTextTapsAndTheRetryDialog()
	{
		UserStatus user = StartAt(PlayerData.TutorialMainID.MAIN002, "Rhythm");
		const string next = "RhythmController/m_dialogCtrl/ContainerBtn/1";
		GoOn(() => GameFixture.Label(next + "/ButtonImage/ButtonLabel") == "先に進む", Text);
		Assert.Equal("もう一度タップ練習を行いますか？", GameFixture.Label("RhythmController/m_dialogCtrl/LabelMsg").Split('\n')[0]);
		GoOn(() => Application.loadedLevelName == "TutorialStory2", next, Text);
		Assert.True(GameFixture.RunUntil(Jobs.Idle));
		Assert.True(user.IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN003));
	}

	// Story 2 with the story's auto switch on: its script (md_0102 from the drama CPK) plays to its end without a tap, and hands on
	// to the cast select.
	[Fact]
	public void Story2PlaysOnAutoAndGoesToTheCastSelect()
	{
		PlayerPrefs.DeleteKey("OptionStoryAutoPlay");
		Scene.Booted();
		PlayerPrefs.DeleteKey("GaiaUserUUID");
		TitleStart();
		const string story = "TutorialNameEntryMain/StoryScenePrefab/";
		// The switch is set in the first story; it holds for the next story.
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(story + "m_StorySceneView/TextAreaBase/TextAreaAnim") == "[ffffff]第1話"));
		GameFixture.Tap(story + "AutoPlayToggleSw/mBG");
		Assert.True(GameFixture.RunUntil(() => PlayerPrefs.GetInt("OptionStoryAutoPlay", 0) == 1));
		MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN003, false, true, false);
		TitleStart();
		const string text = "TutorialStory2Main/StoryScenePrefab/m_StorySceneView/TextAreaBase/TextAreaAnim";
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(text) == "[ffffff]第2話"));
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "TutorialCastSelectOnly" && Jobs.Idle(), 6000));
		Assert.True(Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN004));
		PlayerPrefs.DeleteKey("OptionStoryAutoPlay");
	}

	// The cast: the chosen cast's detail and decide set the leader and make the team; the gacha's sheet is peeled (a swipe), its
	// seven cards are the team's, and touches go on through the team's messages to the music select.
	[Fact]
	public void CastSelectGachaAndTeamGoToTheMusicSelect()
	{
		UserStatus user = StartAt(PlayerData.TutorialMainID.MAIN004, "TutorialCastSelectOnly");
		const string main = "TutorialCastSelectBaseMain/TutorialCastSelectMainBase/";
		TutorialCastSelectController controller = Object.FindObjectOfType<TutorialCastSelectController>();
		Assert.True(GameFixture.RunUntil(() => controller.GetFadeCtrl() != null && !Scene.Get<bool>(controller.GetFadeCtrl(), "m_isDisp")));	// the screen faded in
		// The chosen cast's model is loaded; its detail shows one card, and its arrows page to the next card and back.
		GameFixture.NoException(() => {
			Assert.True(GameFixture.RunUntil(() => Object.FindObjectOfType<TutorialCastSelectMain>().l2dBase.isInitialized()));
			// The play button starts the cast's profile animation; the detail's voice button plays its voice, its return leads back.
			Assert.True(GameFixture.RunUntil(() => Program.Find(main + "SelectMain/CharaPlayBtn/PlayBtn").GetComponent<UIButton>().isEnabled));
			GameFixture.Tap(main + "SelectMain/CharaPlayBtn/PlayBtn");
			Assert.True(Object.FindObjectOfType<TutorialCastSelectMain>().l2dBase.GetModel().isPlaySyncMotion());
			Func<bool> still = () => !GameFixture.Shown("TutorialCastSelectBaseMain/guardMask");
			GameFixture.Tap(main + "SelectMain/DetailBtn");
			GameFixture.Tap(main + "DetailMain/GUIPanel/VoiceBtn");
			Assert.Contains("SystemVoice000/sv_01005", CriWareHost.Playing());
			Assert.True(GameFixture.RunUntil(still));
			GameFixture.Tap(main + "DetailMain/GUIPanel/ReturnBtn");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(main + "SelectMain/DetailBtn") && still()));
			GameFixture.Tap(main + "SelectMain/DetailBtn");
			string card = main + "DetailMain/GUIPanel/CardBase/Card_";
			Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(card + 0)) && !GameFixture.Shown(card + 1));
			GameFixture.Tap(main + "DetailMain/GUIPanel/AllowBtnCharaR");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(card + 1) && !GameFixture.Shown(card + 0)));
			GameFixture.Tap(main + "DetailMain/GUIPanel/AllowBtnCharaL");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(card + 0) && !GameFixture.Shown(card + 1)));
		});
		GameFixture.Tap(main + "DetailMain/GUIPanel/DecideBtn");
		GameFixture.Tap("CommonDialogBase/DialogPanel/InfoDialogBase/DecideBtn");
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "TutorialCastGachaOnly"));
		Assert.Equal(1, TutorialCastSelectController.decideMainCastId);
		Assert.Equal(1, user.playerState.leaderCharacter);

		GachaGrindAnimeController grind = null;
		GoOn(() => (grind = Object.FindObjectOfType<GachaGrindAnimeController>()) != null && Scene.Get<int>(grind, "m_step") == 2);
		string sheet = "TutorialCastSelectBaseMain/GachaAnimeBase/m_animeCtrl/" + grind.name;
		Assert.Equal("swiped " + sheet, Program.Swipe(new Vector2(100, 100), new Vector2(400, 100), sheet));
		GachaShowResultAll all = null;
		Assert.True(GameFixture.RunUntil(() => (all = Object.FindObjectOfType<GachaShowResultAll>()) != null && all.animateMngr[0].gameObject.activeSelf));
		Assert.Equal(7, Array.FindAll(all.animateMngr, a => a.gameObject.activeSelf).Length);
		GoOn(() => Application.loadedLevelName == "TutorialCastDeckOnly");
		GoOn(() => Application.loadedLevelName == "SelRhythm");
		Assert.True(GameFixture.RunUntil(Jobs.Idle));
		Assert.True(user.IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN005));
	}

	// The cast's detail, opened on the chosen cast's page (the first), shows at once that page's neighbours on its arrows.
	[Fact]
	public void CastDetailShowsItsFirstPagesNeighboursOnItsArrows()
	{
		StartAt(PlayerData.TutorialMainID.MAIN004, "TutorialCastSelectOnly");
		const string main = "TutorialCastSelectBaseMain/TutorialCastSelectMainBase/", arrow = main + "DetailMain/GUIPanel/AllowBtnChara";
		Assert.True(GameFixture.RunUntil(() => Object.FindObjectOfType<TutorialCastSelectMain>().l2dBase.isInitialized() && !GameFixture.Shown("TutorialCastSelectBaseMain/guardMask")));
		GameFixture.Tap(main + "SelectMain/DetailBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(main + "DetailMain/GUIPanel/CardBase/Card_0")));
		Assert.Equal("charaprof_next_subaru", Program.Find(arrow + "L/Image/CharaIcon").GetComponent<UISprite>().spriteName);
		Assert.Equal("charaprof_next_iori", Program.Find(arrow + "R/Image/CharaIcon").GetComponent<UISprite>().spriteName);
	}

	// The tutorial's music select: its messages (touches), the difficulty button (to HARD and back), Part A, the friend, the team's
	// decide and 本番に挑む!; the play (no note hit) with its texts, then the result, the reward's OK and texts lead to the tutorial menu.
	[Fact]
	public void TutorialMusicalIsChosenPlayedAndLeadsToTheTutorialMenu()
	{
		UserStatus user = StartAt(PlayerData.TutorialMainID.MAIN005, "SelRhythm");
		SelRhythmTutorialContoroller tutorial = Object.FindObjectOfType<SelRhythmTutorialContoroller>();
		SelRhythmMusicalController list = Object.FindObjectOfType<SelRhythmMusicalController>();
		// Messages are read (touches) until the tutorial points at its next button.
		void ReadTo(string step, string tutorialStep)
		{
			GoOn(() => Scene.Get<object>(list, "m_step").ToString() == step && Scene.Get<object>(list, "m_tutorialStep").ToString() == tutorialStep && !tutorial.isMsgWindowActive);
		}
		// A button takes a tap once it shows, takes clicks (its collider on) and no other click holds all buttons.
		void TapButton(string path)
		{
			Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(path) && GameObject.Find(path).GetComponent<UIButtonCustom>().isEnabled));
			GameFixture.Tap(path);
		}
		ReadTo("TUTORIAL_WAIT", "EXPLAN_DIFFICULT");
		TapButton(Bar + "ButtonDifficulty");
		TapButton(Bar + "ButtonDifficulty");
		ReadTo("POLLING", "SELECT_PARTS");
		Assert.True(GameFixture.Shown("TutorialGui/SpriteEmphasis0"));	// pointing at Part A
		Assert.Equal("EASY", GameFixture.Label(Bar + "ContainerMenuSub/LabelDifficultyRank"));
		TapButton(Bar + "ContainerMenuSub/SpritePartPanel0");
		const string friend = "UI Root (2D)/SelRhythmFriend/SelFriendList/Scroll View/m_FriendPanel(Clone)/ButtonFriend";
		GoOn(() => GameFixture.Shown(friend) && !tutorial.isMsgWindowActive);
		TapButton(friend);
		var casting = Scene.Get<SelRhythmCastingController>(Object.FindObjectOfType<SelMusicalManager>(), "m_selRhythmCasting");
		GoOn(() => Scene.Get<int>(casting, "m_tutorialStep") == 2);	// its messages read, the decide button pointed at
		GameFixture.Tap("UI Root (2D)/SelRhythmCasting/PanelButton/TriangleDecideBtn");
		TapButton("SelMusicalManager/m_cmnDialog/ContainerBtn/1");	// 本番に挑む!
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Rhythm"));
		int played = RhythmRamData.GetInstance().playMusicalId;
		Assert.Equal(MusicalData.Segment.PART_A, user.GetMusicalGameData(played).mm_segment);
		Assert.Equal(0, user.GetMusicalGameData(played).md_totalPlayNum);

		RhythmController rhythm = Object.FindObjectOfType<RhythmController>();
		GoOn(() => Scene.Get<object>(rhythm, "_m_step").ToString() == "PLAYING", Text);
		Assert.True(GameFixture.RunUntil(() => Object.FindObjectOfType<RhythmGuiGameResultController>()?.effectStep == 18, 9000));
		GoOn(() => Application.loadedLevelName == "TutorialMenu", true, "UI Root/RewardGui/WindowSpRewardLR/SpriteBase/ButtonOk", Text);
		Assert.True(GameFixture.RunUntil(Jobs.Idle));
		Assert.True(user.IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN006));
		Assert.Equal(1, user.GetMusicalGameData(played).md_totalPlayNum);
	}

	// The tutorial menu goes on by touches; its skip ends the tutorial, and the Title's start goes on to Home.
	[Fact]
	public void TutorialMenuGoesOnByTouchesAndItsSkipEndsTheTutorialAtHome()
	{
		UserStatus user = StartAt(PlayerData.TutorialMainID.MAIN006, "TutorialMenu");
		TutorialMenuBaseMain main = Object.FindObjectOfType<TutorialMenuBaseMain>();
		Assert.Single(Object.FindObjectsOfType<TheaterMain>());	// one theatre: the tutorial's, set up with its visitors
		GoOn(() => Scene.Get<int>(main, "m_messageCount") == 2);
		GameFixture.Tap("UI Root (2D)/Camera/TutorialMenuBaseMain/FrontPanel/SkipBtn");
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Title"));
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Menu" && Jobs.Idle()));
		Assert.True(user.IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007));
	}

	[Fact]
	public void TutorialSkipCreatesThePlayerInOneGo()
	{
		Scene.Booted();
		Program.Open("TutorialSkip");
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Title"));
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Assert.True(GameFixture.RunUntil(() => !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		Assert.True(user.IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007));
		Assert.Equal("UID:" + user.playerBasic.id, user.playerBasic.name);
		Assert.Equal(1, user.playerState.leaderCharacter);
	}
}
