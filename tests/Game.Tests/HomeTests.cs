using UnityEngine;
using Xunit;

[Collection("game")]
public class HomeTests
{
	internal const string Panel = "UI Root (2D)/Camera/MenuController/m_menuPanel/";
	const string Disp = Panel + "MenuCommonDisp/";

	// Home as a user reaches it: the Title's tap, then the download dialog's decide when the data is not there yet. The home
	// scene's controller sits under a camera (TheaterMain reads transform.parent.parent.parent's Camera), and the parts the code
	// turns on later start inactive.
	internal static MenuController OpenHome()
	{
		Scene.Booted();
		TitleController title = null;
		if (!Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007)) {
			Singleton<Rhythm.RhythmRamData>.Destroy();	// TutorialSkip runs at a start (the player's --scene): a tutorial scene's rhythm mode is gone
			Program.Open("TutorialSkip");   // it ends in the Title, which then goes on by itself as after the Title's tap
			Assert.True(GameFixture.RunUntil(() => (title = Object.FindObjectOfType<TitleController>()) != null));
		} else {
			title = Object.FindObjectOfType<TitleController>();
			if (title == null || Scene.Get<object>(title, "m_step").ToString() != "MAIN") {
				Program.Open("Title");
				title = Object.FindObjectOfType<TitleController>();
			}
			Assert.True(GameFixture.RunUntil(() => Scene.Get<object>(title, "m_step").ToString() == "MAIN" && title.m_uIMasterController.IsSetupComplete
				&& title.m_goMainTop.activeInHierarchy && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
			GameFixture.Tap("TitleController/m_goMainTop");
		}
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Menu" || Scene.Get<object>(title, "m_step").ToString() == "DATA_DOWNLOAD"));
		if (Application.loadedLevelName != "Menu") GameFixture.Tap("TitleController/m_downloadDisp/m_loadStartWindow/DialogPanel/InfoDialogBase/DecideBtn");
		MenuController menu = null;
		Assert.True(GameFixture.RunUntil(() => (menu = Object.FindObjectOfType<MenuController>()) != null
			&& Scene.Get<object>(menu, "m_stepHis").ToString() == "HOME_MAIN" && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		return menu;
	}

	[Fact]
	public void HomeShowsThePlayersValuesAndBadges()
	{
		MenuController menu = OpenHome();
		foreach (string d in new[] { Panel + "ItemUseDialog", Panel + "FooterTutorialPanel", Panel + "TheaterBackstageMenuMain", "ScrollListBuilderStandAloneController/dialogBuilder" }) Assert.False(GameFixture.Shown(d));
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Transform header = menu.GetMenuCommonDisp().transform.Find("Header");
		Assert.Equal(user.playerState.level.ToString(), header.Find("NameBase/LabelLv").GetComponent<UILabel>().text);
		Assert.Equal(user.playerState.jewel.ToString(), header.Find("StoneBase/LabelSt").GetComponent<UILabel>().text);
		Assert.EndsWith(user.playerState.Sp + "/[FFFFFF]" + user.playerState.SpMax, header.Find("StatusBase/LabelAp").GetComponent<UILabel>().text);
		Assert.Equal(user.playerBasic.name, header.Find("NameBase/LabelName").GetComponent<UILabel>().text);
		Transform presentBadge = menu.transform.Find("m_menuPanel/MenuHomeMain/RightAnchor/BoxBtnBase/BtnPresent/Badge");
		Assert.Equal(user.presentBoxListNum > 0, presentBadge.gameObject.activeSelf);
		// The leader's first talk over the theatre; the footer badges nothing turns on are off; the header's jewels open the list alone.
		Assert.Equal(user.characterList[user.playerState.LeaderCharacter - 1].theatreTalk[0].talkText, GameFixture.Label(Panel + "TheaterMain/IdolComment/Comment/Board/Message"));
		foreach (string b in new[] { "BtnHome", "BtnDeck", "BtnGacha" }) Assert.False(GameFixture.Shown(Disp + "Footer/BadgePanel/" + b + "/Badge"));
		GameFixture.Tap(Disp + "Header/StoneBase");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Disp + "ShopDialog/JewelDialogBase/CloseBtn")));
		foreach (string d in new[] { "AgeCheckDialog2Base", "AgeCheckInfoDialogBase", "ShopInfoPanel" }) Assert.False(GameFixture.Shown(Disp + "ShopDialog/" + d));
		Program.Open("Title");
	}

	// The footer's menu opens the menu dialog, its profile button the profile; the comment's edit button opens the input dialog,
	// the typed comment is decided and stored; the profile's return and the dialog's close lead back to the home.
	[Fact]
	public void ProfileCommentIsEditedAndStored()
	{
		MenuController menu = OpenHome();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		GameFixture.Tap(Disp + "Footer/FunctionFrame/BtnMenu");
		Assert.False(GameFixture.Shown(Disp + "MenuDialog/InviteDialogBase"));
		GameFixture.Tap(Disp + "MenuDialog/MenuDialogBase/MenuList/ScrollViewPanel/ProfileBtn");
		ProfilePlaneBaseMain plane = null;
		Assert.True(GameFixture.RunUntil(() => (plane = Object.FindObjectOfType<ProfilePlaneBaseMain>()) != null
			&& Scene.Get<object>(plane, "m_inputDlgCtrl") != null && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		GameFixture.Tap(Disp + "ProfileLayer/ProfilePlaneBase/InfoFrame/StatusFrame/ProfileInfoBase/EditBase/CommentChangeBtn");
		ProfileInputCtrl input = Scene.Get<ProfileInputCtrl>(plane, "m_inputDlgCtrl");
		Assert.True(GameFixture.RunUntil(() => input.gameObject.activeSelf && !Scene.Get<TweenScale>(input, "m_dialogTween").enabled));
		string comment = "よろしく！" + user.playerBasic.id;
		Assert.Equal("typed into " + Disp + "ProfileLayer/InputDialogBase/InputDialog/InputLabel",
			Program.Type(Disp + "ProfileLayer/InputDialogBase/InputDialog/InputLabel", comment));
		GameFixture.Tap(Disp + "ProfileLayer/InputDialogBase/InputDialog/DecideBtn");
		Assert.True(GameFixture.RunUntil(() => user.playerBasic.myselfComment == comment && !input.gameObject.activeSelf));
		GameFixture.Tap(Disp + "ProfileLayer/ProfilePlaneBase/ReturnBtn");
		Assert.True(GameFixture.RunUntil(() => !plane.transform.parent.gameObject.activeSelf));
		GameFixture.Tap(Disp + "MenuDialog/MenuDialogBase/CloseBtn");
		Assert.True(GameFixture.RunUntil(() => !menu.GetMenuCommonDisp().transform.Find("MenuDialog").gameObject.activeSelf
			&& menu.TheaterMode != MenuController.THEATER_MODE.OPEN_ETC_MENU));
		Program.Open("Title");
	}

	[Fact]
	public void FooterButtonChangesTheScene()
	{
		OpenHome();
		GameFixture.Tap(Disp + "Footer/FunctionFrame/BtnDeck");
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "CardMain" && GameFixture.Shown("CardMainPanel/MenuCommonDisp/Footer/FunctionFrame/BtnDeck")));
		Assert.Equal("my_footer_deck_on", Program.Find("CardMainPanel/MenuCommonDisp/Footer/FunctionFrame/BtnDeck").GetComponent<UISprite>().spriteName);
		Program.Open("Title");
	}

	// The leader's comment at lovely level 3 (its second line; the lovely points plays and gifts would have given): a tap on it says
	// the next line, which it holds while a user reads it.
	[Fact]
	public void HomeCommentHoldsItsLineAndATapChangesIt()
	{
		Jobs.NewPlayer("話し相手");
		object player = Jobs.Player();
		object leader = ((System.Collections.IDictionary)player.GetType().GetField("charas").GetValue(player))[Jobs.Record("leaderCharacter", c => c)];
		typeof(GameServer.Server).Assembly.GetType("GameServer.Api").GetMethod("AddLovely", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, new[] { leader, 200 });
		OpenHome();
		const string Message = Panel + "TheaterMain/IdolComment/Comment/Board/Message";
		string line = GameFixture.Label(Message);
		GameFixture.Tap(Panel + "TheaterMain/IdolComment");
		string next = GameFixture.Label(Message);
		Assert.NotEqual(line, next);
		Assert.False(GameFixture.RunUntil(() => GameFixture.Label(Message) != next, 240));
		Program.Open("Title");
	}

	// The day's first visit: the news opens and its close leads to the login bonus, whose dialog's decide and a tap on the screen
	// (two while the message is still being written) end it in the theatre's main mode.
	[Fact]
	public void HomeTheatreSeatsItsVisitorsAndShowsTheLoginBonus()
	{
		EtcScene.NewPlayerWithDeck("劇場の主");
		MenuController menu = OpenHome();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		// First the mini drama of a character not seen yet: its skip asks first, the dialog's decide ends it.
		const string drama = Panel + "MiniDramaBase/";
		GameFixture.NoException(() => {
			Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.MINI_DRAMA_WAIT));
			GameFixture.Tap(drama + "CommonPanel/SkipBtn");
			GameFixture.Tap(drama + "CoverPanel/SkipDialog/DialogPanel/InfoDialogBase/DecideBtn");
			Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown(drama) && user.GetSdCommercialDataList().Count == 0));
		});
		WebViewWindow news = menu.GetMenuCommonDisp().WebView;
		Assert.True(GameFixture.RunUntil(() => Scene.Get<bool>(news, "isOpenWindow")));
		GameFixture.Tap(Disp + "WebViewWindow/WebViewFrame/CloseBtn");
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.LOGIN_BONUS));
		Assert.NotEmpty(user.visitorList);
		foreach (VisitorData v in user.visitorList) {
			Transform seat = menu.transform.Find("m_menuPanel/TheaterMain/visitorLines" + (v.index - 1) / 10 + "/chair_" + (v.index - 1) + "/Visitor_" + (v.index - 1));
			Assert.True(seat.gameObject.activeInHierarchy);
		}
		Transform bonus = menu.transform.Find("m_menuPanel/LoginBonusBase");
		Assert.NotNull(bonus.Find("ContinuousBonusBase/IconBase_" + user.loginBonus.bonusInfoList[0].getIdx + "/MarkEffectBase(Clone)"));
		Transform dialog = bonus.Find("CommonDialogBase");
		Assert.True(GameFixture.RunUntil(() => dialog.gameObject.activeSelf && !dialog.Find("DialogPanel/InfoDialogBase").GetComponent<TweenScale>().enabled));
		Assert.Contains("ゲット", dialog.Find("DialogPanel/InfoDialogBase/MsgLabel").GetComponent<UILabel>().text);
		GameFixture.Tap(Panel + "LoginBonusBase/CommonDialogBase/DialogPanel/InfoDialogBase/DecideBtn");
		CheckTouch touch = menu.GetCheckTouchCtrl();
		Assert.True(GameFixture.RunUntil(() => !dialog.gameObject.activeSelf && touch.enabled));
		Program.Touch(new Vector2(320, 480), 1);
		if (touch.enabled) Program.Touch(new Vector2(320, 480), 1);   // the first showed the message whole; this one closes it
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.MAIN));
		Assert.False(bonus.gameObject.activeSelf);
		Program.Open("Title");
	}
}
