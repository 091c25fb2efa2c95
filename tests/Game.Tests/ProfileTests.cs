using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class ProfileTests
{
	[Fact]
	public void CharaProfileShowsEachCharactersProfileAndRecord()
	{
		Jobs13.Ready();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		Program.Open("CharaProfile");
		var ctrl = Object.FindObjectOfType<CharaProfileController>();
		Assert.True(GameFixture.RunUntil(() => Jobs13.Step(ctrl) == "MAIN" && ctrl.m_sceneBase.gameObject.activeInHierarchy));

		Transform frames = ctrl.m_sceneBase.Find("CharaProfileMain/ProfileInfoFrame/ScrollPanel");
		for (int i = 0; i < 7; i++) {
			var p = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)(i + 1));
			Transform f = frames.Find("ContainsBase_" + i + "/CharaProfileStatusFrame_" + i);
			Assert.Equal(user.characterList[i].name + "（" + p.furigana + "）／CV." + p.cv, f.Find("ProfileInfoBase/NameBase/TitleSpr/TextLabel").GetComponent<UILabel>().text);
			Assert.Equal(p.HeightString, f.Find("ProfileInfoBase/HeightBase/TitleSpr/TextLabel").GetComponent<UILabel>().text);
			var cards = user.cardPictorialList.Where(c => c.characterId == i + 1).ToList();
			Assert.Equal(cards.Count(c => c.totalNum > 0) + "／" + cards.Count, f.Find("RecordInfoBase/InfoBase/CastGetBase/TitleSpr/TextLabel").GetComponent<UILabel>().text);
		}
	}
}
