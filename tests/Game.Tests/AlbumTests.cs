using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class AlbumTests
{
	// The menu's album button: owned cards counted among all cards; an owned card's thumbnail opens its detail, the detail's arrow
	// steps to the next owned card and its close button closes it; the footer's home button leads back Home.
	[Fact]
	public void AlbumCountsOwnedCardsAndShowsAnOwnedCardsDetail()
	{
		CardJobs.OpenFromMenu("AlbumBtn", "Album");
		UserStatus user = Singleton<UserStatus>.GetInstance();
		var ctrl = Object.FindObjectOfType<AlbumController>();
		Assert.True(GameFixture.RunUntil(() => CardJobs.Step(ctrl) == "ALBUM_MAIN" && ctrl.m_albumBase.gameObject.activeInHierarchy));

		Assert.Equal(Singleton<MasterStatus>.GetInstance().GetCardMstList.Count, user.cardPictorialList.Count);
		foreach (CardData owned in user.cardStock) Assert.True(user.cardPictorialList.Single(c => c.mstId == owned.mstId).totalNum > 0);
		var open = user.cardPictorialList.Where(c => c.totalNum > 0).OrderBy(c => c.mstId).ToList();
		Assert.True(open.Count < user.cardPictorialList.Count);
		Assert.Equal(open.Count + "/" + user.cardPictorialList.Count, ctrl.m_albumBase.Find("ThumbnailBase/TitleBase/CompBase/NumLabel").GetComponent<UILabel>().text);

		// The album lists cards by number, three to a frame: the first owned card's thumbnail.
		var all = user.cardPictorialList.OrderBy(c => c.mstId).ToList();
		int at = all.IndexOf(open[0]);
		GameFixture.Tap("AlbumController/m_albumBase/ThumbnailBase/ThumbnailPanel/" + at / 3 + "/Thumbnail_" + at % 3);
		const string Detail = "UI Root (2D)/Camera/CardDetailDispPrefab(Clone)/";
		CardDetailDisp detail = null;
		Assert.True(GameFixture.RunUntil(() => (detail = GameObject.Find(Detail.TrimEnd('/'))?.GetComponent<CardDetailDisp>()) != null));
		Assert.Equal(open[0].mstId, detail.DispCardData.mstId);
		Assert.Equal(open[0].nameMain, detail.transform.Find("LabelList0").GetComponent<UILabel>().text);
		GameFixture.Tap(Detail + "BtnArrowRight");
		Assert.True(GameFixture.RunUntil(() => detail.DispCardData.mstId == open[1].mstId));
		GameFixture.Tap(Detail + "BtnClose");
		Assert.True(GameFixture.RunUntil(() => detail == null));

		// The arrows page to the last of the two pages (its right arrow off) and back.
		const string Thumbs = "AlbumController/m_albumBase/ThumbnailBase/";
		GameFixture.Tap(Thumbs + "AllowBtnRight");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Thumbs + "PagePositionBase/PageLabel") == "[FFFFFF]2[FFFFFF]/2" && !GameFixture.Shown(Thumbs + "AllowBtnRight")));
		GameFixture.Tap(Thumbs + "AllowBtnLeft");
		Assert.True(GameFixture.RunUntil(() => GameFixture.Label(Thumbs + "PagePositionBase/PageLabel") == "[FFFFFF]1[FFFFFF]/2" && GameFixture.Shown(Thumbs + "AllowBtnRight")));
		GameFixture.Tap("AlbumController/m_albumBase/MenuCommonDisp/Footer/FunctionFrame/BtnHome");
		Assert.True(GameFixture.RunUntil(() => Application.loadedLevelName == "Menu"));
	}
}
