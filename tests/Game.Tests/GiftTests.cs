using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("game")]
public class GiftTests
{
	const string Backstage = Jobs.Home + "TheaterBackstageMain/";
	const string Gift = "GiftMainPanel/";

	static bool DoorOpen(int i) { return GameObject.Find(Backstage + "Door_" + i).GetComponent<UIButton>().enabled; }

	// Touches on the screen, each once the guided visit's text listens for one, until `done`.
	static void TouchUntil(Func<bool> done)
	{
		CheckTouch touch = Object.FindObjectOfType<MenuController>().GetCheckTouchCtrl();
		for (int i = 0; i < 20 && !done(); i++) {
			Assert.True(GameFixture.RunUntil(() => touch.enabled || done()));
			if (!done()) Program.Touch(new Vector2(500, 300), 1);
		}
		Assert.True(done());
	}

	// Taps on the gift screen's guided text (its touch mask) or, where it is not over the screen, on the reaction story's text,
	// each once the guide's text, the step or the story has moved on, until `done`.
	static void TapTextUntil(Func<bool> done)
	{
		GiftMainController ctrl = Object.FindObjectOfType<GiftMainController>();
		StorySceneView story = Scene.Get<StorySceneView>(Scene.Get<StorySceneMain>(ctrl, "m_StorySceneMain"), "m_StorySceneView");
		Func<string> state = () => Scene.Get<object>(ctrl, "m_step") + " " + ctrl.m_charaMsgWndCtrl.IsDispFinished() + " " + story.TextLogDataList.Count + " " + story.isTextActive()
			+ " " + GameFixture.Shown(Gift + "TouchMask");
		for (int i = 0; i < 40 && !done(); i++) {
			Assert.True(GameFixture.RunUntil(() => done() || (GameFixture.Shown(Gift + "TouchMask") || GameFixture.Shown(Gift + "StoryScene/m_StorySceneView/TextAreaBase"))
				&& !Scene.Get<UITweener>(ctrl.m_charaMsgWndCtrl, "m_openTween").enabled && Equals(Scene.Get<object>(ctrl, "m_step"), Scene.Get<object>(ctrl, "m_stepHis"))));
			if (done()) break;
			string was = state();
			GameFixture.Tap(Gift + (GameFixture.Shown(Gift + "TouchMask") ? "TouchMask" : "StoryScene/m_StorySceneView/TextAreaBase"));
			Assert.True(GameFixture.RunUntil(() => done() || state() != was));
		}
		Assert.True(done());
	}

	// A door knocked (the character's greeting once it opens), then tapped again to go in.
	static void Visit(int door)
	{
		GameFixture.Tap(Backstage + "Door_" + door);
		Assert.True(GameFixture.RunUntil(() => DoorOpen(door) && !string.IsNullOrEmpty(GameFixture.Label(Jobs.Home + "TheaterBackstageMenuMain/Comment/NameLabel"))));
		GameFixture.Tap(Backstage + "Door_" + door);
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "GiftMain" && GameFixture.Shown(Gift + "GiftMain/SelectedBase/DecideBtn") && Jobs.Idle()));
	}

	[Fact]
	public void TheGuidedVisitsGiftIsGivenAndTooFewEpIsRefusedWithTheServersMessage()
	{
		// A new player's first visit backstage (Home's footer) is guided: its text goes on by touches, its arrow's door is knocked.
		Jobs.NewPlayer("差し入れの主");
		HomeTests.OpenHome();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		GameFixture.Tap(Jobs.Home + "MenuCommonDisp/Footer/FunctionFrame/BtnBackstage");
		Assert.True(GameFixture.RunUntil(() => Object.FindObjectOfType<BackstageMain>() != null && Object.FindObjectOfType<BackstageMain>().IsTutorial()
			&& !string.IsNullOrEmpty(GameFixture.Label(Backstage + "Tutorial/CharacterMessageWindow/CommonMessageWindow/MessageStr"))));
		TouchUntil(() => DoorOpen(1));
		GameFixture.Tap(Backstage + "Door_1");
		Assert.True(GameFixture.RunUntil(() => !DoorOpen(1)));
		TouchUntil(() => DoorOpen(1));
		GameFixture.NoException(() => {
			GameFixture.Tap(Backstage + "Door_1");

			// The guide's free gift, given with the gift screen's button once its text has led there; the character's model is loaded.
			Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "GiftMain" && GameFixture.Shown(Gift + "TouchMask")));
			Assert.Empty(Object.FindObjectsOfType<MenuDialogCtrl>());	// the menu dialog stays closed
			TapTextUntil(() => GameFixture.Shown(Gift + "TouchMaskSelect"));
			Assert.True(GameFixture.RunUntil(() => Object.FindObjectOfType<GiftMain>().m_LAppModelTheatreBase.isInitialized()));
			Assert.Equal("プレミアムウォーター", GameFixture.Label(Gift + "GiftMain/SelectedBase/ItemName"));
			user.giftResult = null;
			GameFixture.Tap(Gift + "GiftMain/SelectedBase/DecideBtn");
			Assert.True(GameFixture.RunUntil(() => user.giftResult != null && Jobs.Idle()));
			Assert.True(user.giftResult.tension_after > user.giftResult.tension_before);
			TapTextUntil(() => Application.loadedLevelName == "Menu");
		});

		// Back backstage the doors are free: a gift costs EP, and a new player's EP falls short: the server refuses, its message is
		// shown, and the dialog's OK closes it.
		MenuController menu = null;
		Assert.True(GameFixture.RunUntil(() => Object.FindObjectOfType<BackstageMain>() != null && DoorOpen(0) && Jobs.Idle()
			&& (menu = Object.FindObjectOfType<MenuController>()) != null && !Scene.Get<bool>(menu.GetFadeCtrl(), "m_isDisp")));
		Visit(0);
		GiftData.GiftItem cookie = user.giftItemList[0];
		int ep = user.playerState.emotional;
		Assert.Equal(cookie.name, GameFixture.Label(Gift + "GiftMain/SelectedBase/ItemName"));
		Assert.Equal("[000000]" + ep + " → " + Utility.ColorParameterDownStr + (ep - cookie.price), GameFixture.Label(Gift + "GiftMain/SelectedBase/ItemDetail2"));
		Assert.True(ep < cookie.price);
		user.giftResult = null;
		GameFixture.Tap(Gift + "GiftMain/SelectedBase/DecideBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown("SystemDialogController/m_DialogCtrl/InfoDialogBase/DecideBtn") && !AllBtnControllSystem.IsAllButtonClickCancel));
		Assert.Equal("EPが足りません。", GameFixture.Label("SystemDialogController/m_DialogMsgLabel"));
		Assert.Null(user.giftResult);
		GameFixture.Tap("SystemDialogController/m_DialogCtrl/InfoDialogBase/DecideBtn");
		Assert.True(GameFixture.RunUntil(() => !SystemDialogController.GetInstance().IsActiveDialog() && Jobs.Idle()));
		Jobs.Leave();
	}
}
