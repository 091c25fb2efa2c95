using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class AlbumTests
{
	[Fact]
	public void AlbumCountsOwnedCardsAmongAllCards()
	{
		Jobs13.Ready();
		UserStatus user = Singleton<UserStatus>.GetInstance();
		MonoSingleton<RequestManager>.GetInstance().RequestCardList(true);
		Program.Open("Album");
		var ctrl = Object.FindObjectOfType<AlbumController>();
		Assert.True(GameFixture.RunUntil(() => Jobs13.Step(ctrl) == "ALBUM_MAIN" && ctrl.m_albumBase.gameObject.activeInHierarchy));

		Assert.Equal(Singleton<MasterStatus>.GetInstance().GetCardMstList.Count, user.cardPictorialList.Count);
		foreach (CardData owned in user.cardStock) Assert.True(user.cardPictorialList.Single(c => c.mstId == owned.mstId).totalNum > 0);
		int open = user.cardPictorialList.Count(c => c.totalNum > 0);
		Assert.True(open < user.cardPictorialList.Count);
		Assert.Equal(open + "/" + user.cardPictorialList.Count, ctrl.m_albumBase.Find("ThumbnailBase/TitleBase/CompBase/NumLabel").GetComponent<UILabel>().text);
	}
}
