using UnityEngine;
using Xunit;

[Collection("game")]
public class HomeTests
{
	// The home scene: its controller sits under a camera (TheaterMain reads transform.parent.parent.parent's Camera), and the parts
	// the code turns on later start inactive.
	internal static MenuController OpenHome()
	{
		Scene.Booted();
		if (!Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007)) {
			Program.Open("TutorialSkip");
			Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Title"));
			Scene.Booted();
		}
		Program.Open("Menu");
		MenuController menu = Object.FindObjectOfType<MenuController>();
		Assert.True(GameFixture.RunUntil(() => Scene.Get<object>(menu, "m_stepHis").ToString() == "HOME_MAIN"
			&& !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		return menu;
	}

	[Fact]
	public void HomeShowsThePlayersValuesAndBadges()
	{
		MenuController menu = OpenHome();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Transform header = menu.GetMenuCommonDisp().transform.Find("Header");
		Assert.Equal(user.playerState.level.ToString(), header.Find("NameBase/LabelLv").GetComponent<UILabel>().text);
		Assert.Equal(user.playerState.jewel.ToString(), header.Find("StoneBase/LabelSt").GetComponent<UILabel>().text);
		Assert.EndsWith(user.playerState.Sp + "/[FFFFFF]" + user.playerState.SpMax, header.Find("StatusBase/LabelAp").GetComponent<UILabel>().text);
		Assert.Equal(user.playerBasic.name, header.Find("NameBase/LabelName").GetComponent<UILabel>().text);
		Transform presentBadge = menu.transform.Find("m_menuPanel/MenuHomeMain/RightAnchor/BoxBtnBase/BtnPresent/Badge");
		Assert.Equal(user.presentBoxListNum > 0, presentBadge.gameObject.activeSelf);
		Program.Open("Title");
	}

	[Fact]
	public void ProfileCommentIsEditedAndStored()
	{
		OpenHome();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Object.FindObjectOfType<MenuDialogBaseCtrl>().OnClickBtnProfile();
		ProfilePlaneBaseMain plane = null;
		Assert.True(GameFixture.RunUntil(() => (plane = Object.FindObjectOfType<ProfilePlaneBaseMain>()) != null
			&& !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		Scene.Button(plane, "CommentChangeBtn", plane.OnClickEditBtn);
		ProfileInputCtrl input = Object.FindObjectOfType<ProfileInputCtrl>();
		TweenScale dialog = input.transform.Find("InputDialog").GetComponent<TweenScale>();
		dialog.from = Vector3.zero;   // the scene's dialog scales in from nothing and calls OnFinishedScale when its tween ends
		EventDelegate.Add(dialog.onFinished, input.OnFinishedScale);
		string comment = "よろしく！" + user.playerBasic.id;
		UIInput field = input.transform.Find("InputDialog/InputLabel").GetComponent<UIInput>();
		field.value = comment;
		input.OnClickDecide();
		Assert.True(GameFixture.RunUntil(() => user.playerBasic.myselfComment == comment));
		Program.Open("Title");
	}

	[Fact]
	public void FooterButtonChangesTheScene()
	{
		MenuController menu = OpenHome();
		menu.GetMenuCommonDisp().SetChangeDeckMenu();
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "CardMain"));
		Program.Open("Title");
	}

	[Fact]
	public void HomeTheatreSeatsItsVisitorsAndShowsTheLoginBonus()
	{
		EtcScene.NewPlayerWithDeck("劇場の主");
		MenuController menu = OpenHome();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		WebViewWindow news = null;
		Assert.True(GameFixture.RunUntil(() => (news = Object.FindObjectOfType<WebViewWindow>()) != null && Scene.Get<bool>(news, "isOpenWindow")));
		news.Close();   // the news the day's first visit opens, closed
		Assert.True(GameFixture.RunUntil(() => menu.TheaterMode == MenuController.THEATER_MODE.LOGIN_BONUS));
		Assert.NotEmpty(user.visitorList);
		foreach (VisitorData v in user.visitorList) {
			Transform seat = menu.transform.Find("m_menuPanel/TheaterMain/visitorLines" + (v.index - 1) / 10 + "/chair_" + (v.index - 1) + "/Visitor_" + (v.index - 1));
			Assert.True(seat.gameObject.activeInHierarchy);
		}
		Transform bonus = menu.transform.Find("m_menuPanel/LoginBonusBase");
		Assert.True(GameFixture.RunUntil(() => bonus.Find("ContinuousBonusBase/IconBase_" + user.loginBonus.bonusInfoList[0].getIdx + "/MarkEffectBase(Clone)") != null));
		Assert.Contains("ゲット", bonus.Find("CommonDialogBase/DialogPanel/InfoDialogBase/MsgLabel").GetComponent<UILabel>().text);
		Program.Open("Title");
	}
}
