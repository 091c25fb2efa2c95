/*
 * Opens the trophy screen from the menu and steps its controller until it reports TROPHY_MAIN. It
 * then checks that each of the eight plates shows a count of 0 against a target of 1, both as
 * labels and as number sprites, and that the footer's home button still shows after 120 frames.
 */
using UnityEngine;
using Xunit;

[Collection("game")]
public class TrophyTests
{
	// The menu's trophy button.
	[Fact]
	public void TrophyScreenShowsEachPlateAtZeroOfOne()
	{
		CardJobs.OpenFromMenu("TrophyBtn", "Trophy");
		var ctrl = Object.FindObjectOfType<TrophyController>();
		Assert.True(GameFixture.RunUntil(() => CardJobs.Step(ctrl) == "TROPHY_MAIN"));
		Assert.True(ctrl.m_trophyBase.gameObject.activeInHierarchy);
		// Plates are found by name, PlateBase_0 to PlateBase_7. If a plate is missing, Find
		// returns null and the next line throws.
		for (int i = 0; i < 8; i++) {
			Transform plate = ctrl.m_trophyBase.transform.Find("MainBase/PlateBase_" + i);
			Assert.Equal("0", plate.Find("TargetBase/NowLabel").GetComponent<UILabel>().text);
			Assert.Equal("1", plate.Find("TargetBase/TargetLabel").GetComponent<UILabel>().text);
			Assert.Equal("drama_count_0", plate.Find("InfoBase/NumBase/NumSpr_100").GetComponent<UISprite>().spriteName);
			Assert.Equal("drama_count_1", plate.Find("InfoBase/NumBase/NumSpr_001").GetComponent<UISprite>().spriteName);
		}
		Program.Frames(120);	// the frame's slides have ended: the footer stays
		Assert.True(GameFixture.Shown("TrophyController/m_trophyBase/MenuCommonDisp/Footer/FunctionFrame/BtnHome"));
	}
}
