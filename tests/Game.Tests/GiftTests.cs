using UnityEngine;
using Xunit;

[Collection("game")]
public class GiftTests
{
	[Fact]
	public void AGiftCostsEpAndTooFewEpIsRefusedWithTheServersMessage()
	{
		// The backstage's own requests (player state, characters) come first.
		UserStatus user = Singleton<UserStatus>.GetInstance();
		GiftMain gift = Jobs12.Open<GiftMain>("GiftMain", g => g.isActiveAndEnabled && user.giftItemList != null && Jobs12.Idle(), () => {
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true);
			MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(true);
		});
		GiftData.GiftItem cookie = user.giftItemList[0];
		int ep = user.playerState.emotional;

		// The first gift selected: its name and what it costs in EP.
		gift.OnClickID(0);
		Transform selected = gift.transform.Find("SelectedBase");
		Assert.Equal(cookie.name, selected.Find("ItemName").GetComponent<UILabel>().text);
		Assert.Equal("[000000]" + ep + " → " + Utility.ColorParameterDownStr + (ep - cookie.price), selected.Find("ItemDetail2").GetComponent<UILabel>().text);

		// Given to the character: with enough EP the server answers the character's reaction; a new player's EP
		// falls short, the server refuses and its message is shown.
		user.giftResult = null;
		gift.PressChangeSubMode();
		if (ep >= cookie.price || cookie.num > 0) {
			Assert.True(GameFixture.RunUntil(() => user.giftResult != null && Jobs12.Idle()));
			return;
		}
		SystemDialogController sys = SystemDialogController.GetInstance();
		Assert.True(GameFixture.RunUntil(() => sys.IsActiveDialog() && sys.m_DialogMsgLabel.text != ""));
		Assert.Equal("EPが足りません。", sys.m_DialogMsgLabel.text);
		Assert.Null(user.giftResult);

		// Its OK button closes it (the button's click tween names it) and frees the requests.
		GameObject button = new GameObject("DecideBtn");
		button.transform.parent = sys.m_DecideBtn.transform;
		GameObject tween = new GameObject("Tween");
		tween.transform.parent = button.transform;
		UITweener.current = tween.AddComponent<TweenPosition>();
		sys.m_DialogCtrl.Close();
		UITweener.current = null;
		sys.m_DialogCtrl.OnFinishedTween();
		Assert.True(GameFixture.RunUntil(() => !sys.IsActiveDialog() && Jobs12.Idle()));
	}
}
