/*
 * Drives the character profile scene, opened from the menu's record button, and checks it against
 * the client's user data and the character profile table. The test method passes Run to
 * GameFixture.NoException. Run waits for the scene's MAIN step and compares each of the seven
 * profile frames with its character. It then pages right to the current chibi cast, where setting
 * it is refused, and one page on, where it is set. It ends by tapping the Live2D models and the
 * cast view's play button, then waiting for their voice cues.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class ProfileTests
{
	// The menu's record button: each character's profile and record; the theatre's chibi cast is set on another character's page,
	// and the one already set is refused with the code's message.
	[Fact]
	public void CharaProfileShowsEachCharactersProfileAndRecordAndSetsTheChibiCast()
	{
		GameFixture.NoException(Run);
	}

	void Run()
	{
		CardJobs.OpenFromMenu("RecordBtn", "CharaProfile");
		UserStatus user = Singleton<UserStatus>.GetInstance();
		var ctrl = Object.FindObjectOfType<CharaProfileController>();
		// Besides the MAIN step, this waits until no request is in flight before any label is
		// read.
		Assert.True(GameFixture.RunUntil(() => CardJobs.Step(ctrl) == "MAIN" && ctrl.m_sceneBase.gameObject.activeInHierarchy
			&& !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));

		Transform frames = ctrl.m_sceneBase.Find("CharaProfileMain/ProfileInfoFrame/ScrollPanel");
		// Frame i is compared with character ID i + 1 and with characterList[i].
		for (int i = 0; i < 7; i++) {
			var p = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)(i + 1));
			Transform f = frames.Find("ContainsBase_" + i + "/CharaProfileStatusFrame_" + i);
			Assert.Equal(user.characterList[i].name + "（" + p.furigana + "）／CV." + p.cv, f.Find("ProfileInfoBase/NameBase/TitleSpr/TextLabel").GetComponent<UILabel>().text);
			Assert.Equal(p.HeightString, f.Find("ProfileInfoBase/HeightBase/TitleSpr/TextLabel").GetComponent<UILabel>().text);
			var cards = user.cardPictorialList.Where(c => c.characterId == i + 1).ToList();
			// The collection label is owned over total: 3 of 10 pictorial cards with totalNum
			// above zero reads 3／10.
			Assert.Equal(cards.Count(c => c.totalNum > 0) + "／" + cards.Count, f.Find("RecordInfoBase/InfoBase/CastGetBase/TitleSpr/TextLabel").GetComponent<UILabel>().text);
		}

		const string Main = "CharaProfileController/m_sceneBase/CharaProfileMain/";
		Assert.False(GameFixture.Shown(Main + "CommonDialogBase"));
		Transform info = ctrl.m_sceneBase.Find("CharaProfileMain/CommonDialogBase/DialogPanel/InfoDialogBase");
		UILabel title = info.Find("TitleLabel").GetComponent<UILabel>();
		var main = ctrl.m_sceneBase.Find("CharaProfileMain").GetComponent<CharaProfileMainBaseMain>();
		var pager = frames.GetComponent<ScrollViewLoopCtrl>();
		// A page change loads its character's model.
		void Next(int page) { GameFixture.Tap(Main + "ProfileInfoFrame/AllowBtnR"); Assert.True(GameFixture.RunUntil(() => Scene.Get<int>(main, "m_nowPage") == page && !pager.IsWorking()
			&& main.l2dBase.isSetModel(StorySceneView.GetCharaNameID(page + 1)) && main.l2dBase.isInitialized())); }
		// Page p shows character p + 1, starting at page 0, so stepping through pages 1 to leader
		// - 1 lands on the leader's page. For leader 3 that is Next(1), then Next(2).
		int leader = user.playerState.leaderCharacter;
		for (int page = 1; page < leader; page++) Next(page);
		GameFixture.Tap(Main + "CharaFrame/NamePlate/MiniCastBtn");
		Assert.True(GameFixture.RunUntil(() => title.text == "劇場ちびキャス設定不可"));
		Assert.Equal("現在このキャストが劇場のちびキャスです", info.Find("MsgLabel").GetComponent<UILabel>().text);
		GameFixture.Tap(Main + "CommonDialogBase/DialogPanel/InfoDialogBase/DecideBtn");
		// The character after the leader, wrapping: leader 3 gives 4 and leader 7 gives 1. Its
		// page next - 1 is one right tap away, so page 6 goes to page 0 with a single tap.
		int next = leader % 7 + 1;
		Next(next - 1);
		GameFixture.Tap(Main + "CharaFrame/NamePlate/MiniCastBtn");
		Assert.True(GameFixture.RunUntil(() => title.text == "劇場ちびキャスに設定" && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		Assert.Equal(next, user.playerState.leaderCharacter);

		// A tap on the Live2D character says a line; the cast view shows the page's character, says a line too, its play button
		// starts the character's profile line and its close leads back to the profile.
		GameFixture.Tap(Main + "l2dBase");
		// The tap counts as answered once the model's CriAtomSource reports Playing.
		Assert.True(GameFixture.RunUntil(() => main.l2dBase.GetComponent<CriAtomSource>().status == CriAtomSource.Status.Playing));
		GameFixture.Tap(Main + "CharaFrame/CastViewBtn");
		const string View = "CharaProfileController/m_sceneBase/CastViewBase/";
		CharaProfileCastView view = ctrl.m_castView;
		// The cast view must hold and initialise the model of the newly set cast, next.
		Assert.True(GameFixture.RunUntil(() => !GameFixture.Shown(Main + "CharaFrame") && view.l2dBase.isSetModel(StorySceneView.GetCharaNameID(next)) && view.l2dBase.isInitialized()));
		GameFixture.Tap(View + "l2dBase");
		Assert.True(GameFixture.RunUntil(() => view.l2dBase.GetComponent<CriAtomSource>().status == CriAtomSource.Status.Playing));
		// The play button is tapped only after its BoxCollider is enabled.
		Assert.True(GameFixture.RunUntil(() => view.CharaPlayBtn.transform.Find("PlayBtn").GetComponent<BoxCollider>().enabled));
		GameFixture.Tap(View + "CharaPlayBtn/PlayBtn");
		// The profile line's cue is pr_00 followed by the character number, for example pr_004 for
		// character 4. It is checked both on the source and among CriWareHost's playing cues under
		// DramaVoice000.
		Assert.True(GameFixture.RunUntil(() => view.l2dBase.GetComponent<CriAtomSource>().cueName == "pr_00" + next));
		Assert.True(GameFixture.RunUntil(() => CriWareHost.Playing().Contains("DramaVoice000/pr_00" + next)));
		GameFixture.Tap(View + "CloseBtn");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Shown(Main + "CharaFrame") && !GameFixture.Shown(View + "CloseBtn")));
	}
}
