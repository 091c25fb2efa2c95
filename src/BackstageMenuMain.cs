/*
 * Manages the backstage HUD: the comment balloon, the remaining-gift digit counter, the heal
 * button and the open or closed bars. Setting must run first to cache the child widgets, which
 * BackstageMain does in Awake, and every other method relies on those fields.
 */
using UnityEngine;

public class BackstageMenuMain : MonoBehaviour {

	UISprite commentDisp;
	TweenAlpha commentAlpha;
	TweenPosition commentPos;
	UILabel commentNameLabel;
	UILabel commentTextLabel;

	UIButtonCustom healBtn;

	UISprite infoBar;
	UISprite closedBar;
	TweenAlphaDisp blackFillter;
	UILabel closedMessage;

	UISprite[] numSpr;

	Transform gageTr;

	Vector3 centerPos;
	/// <summary>
	/// Swaps the sprite and resizes the widget to the atlas entry's own size so digits of different
	/// widths are not stretched.
	/// </summary>
	void ChangeSprite( UISprite spr_, string name_ ){
		spr_.spriteName = name_;
		UISpriteData UISD = spr_.GetAtlasSprite();
		spr_.width = UISD.width;
		spr_.height = UISD.height;
	}

	public void Setting(){
		commentDisp = transform.SafeFind ("Comment").GetSafeComponent<UISprite> ();

		commentAlpha = commentDisp.transform.GetSafeComponent<TweenAlpha> ();
		commentPos = commentDisp.transform.GetSafeComponent<TweenPosition> ();
		commentNameLabel = commentDisp.transform.SafeFind("NameLabel").GetSafeComponent<UILabel> ();
		commentTextLabel = commentNameLabel.transform.SafeFind ("TextLabel").GetSafeComponent<UILabel> ();

		Transform rightTr = transform.SafeFind ("RightAnchor");

		numSpr = new UISprite[2];
		numSpr [0] = rightTr.SafeFind ("PresentNumBase/Num01").GetSafeComponent<UISprite> ();
		numSpr [1] = rightTr.SafeFind ("PresentNumBase/Num10").GetSafeComponent<UISprite> ();
		// The ones digit's position at setup is the reference point for both the one-digit and
		// two-digit layouts.
		centerPos = numSpr [0].transform.localPosition;
		RenewPresentNum ();

		healBtn = rightTr.SafeFind ("HealButton").GetSafeComponent<UIButtonCustom> ();

		infoBar = transform.SafeFind ("InfoBar").GetSafeComponent<UISprite> ();
		closedBar = transform.SafeFind ("ClosedBar").GetSafeComponent<UISprite> ();
		closedMessage = transform.SafeFind ("ClosedMessage").GetSafeComponent<UILabel> ();
		blackFillter = transform.SafeFind("BlackFillter").GetSafeComponent<TweenAlphaDisp>();
	}

	public void SettingOpen(){
		healBtn.gameObject.SetActive (false);

		infoBar.gameObject.SetActive (true);
		closedBar.gameObject.SetActive (false);
		closedMessage.gameObject.SetActive (false);

		blackFillter.Hide ();
	}

	/// <summary>
	/// Also activates the black filter that SettingOpen hides.
	/// </summary>
	public void SettingClose(){
		healBtn.gameObject.SetActive (true);

		infoBar.gameObject.SetActive (false);
		closedBar.gameObject.SetActive (true);
		closedMessage.gameObject.SetActive (true);

		blackFillter.gameObject.SetActive (true);
	}

	/// <summary>
	/// Draws giftSendNum with digit sprites: below 10 a single digit at the centre, otherwise ones
	/// shifted right and tens shifted left, so 12 puts 1 at -21 and 2 at +36.
	/// </summary>
	public void RenewPresentNum(){
		int nowNum = Singleton<UserStatus>.GetInstance ().playerState.giftSendNum;
		TheaterComponent.GetInstance ().menuCommonDisp.RenewPresentNum (0);
		if (nowNum < 10) {
			ChangeSprite (numSpr[0], "theatre_num1_" + nowNum);
			numSpr [0].transform.localPosition = centerPos + new Vector3 (0, 0, 0);
			numSpr [1].transform.localPosition = centerPos + new Vector3 (0, 0, 0);
			numSpr [1].gameObject.SetActive(false);
		} else {
			ChangeSprite (numSpr[0], "theatre_num1_" + nowNum % 10);
			ChangeSprite (numSpr[1], "theatre_num1_" + nowNum / 10);
			numSpr [0].transform.localPosition = centerPos + new Vector3 (36, 0, 0);
			numSpr [1].transform.localPosition = centerPos + new Vector3 (-21, 0, 0);
			numSpr [1].gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Same digit layout for the count minus one, shown when entering a room, with symmetric
	/// offsets of 23 on each side.
	/// </summary>
	public void DispDecPresentNum(){
		int nowNum = Singleton<UserStatus>.GetInstance ().playerState.giftSendNum - 1;
		TheaterComponent.GetInstance ().menuCommonDisp.RenewPresentNum (1);
		if (nowNum < 10) {
			ChangeSprite (numSpr[0], "theatre_num1_" + nowNum);
			numSpr [0].transform.localPosition = centerPos + new Vector3 (0, 0, 0);
			numSpr [1].transform.localPosition = centerPos + new Vector3 (0, 0, 0);
			numSpr [1].gameObject.SetActive (false);
		} else {
			ChangeSprite (numSpr[0], "theatre_num1_" + nowNum % 10);
			ChangeSprite (numSpr[1], "theatre_num1_" + nowNum / 10);
			numSpr [0].transform.localPosition = centerPos + new Vector3 (23, 0, 0);
			numSpr [1].transform.localPosition = centerPos + new Vector3 (-23, 0, 0);
			numSpr [1].gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Restarts the fade and slide: x is -266 + 266 * no_, so doors 0, 1 and 2 give -266, 0 and
	/// 266, and the balloon slides in from 16 units to the right at y -140.
	/// </summary>
	public void ChangeText(int no_, string name_, string text_){
		commentDisp.gameObject.SetActive (true);
		commentNameLabel.text = name_;
		commentTextLabel.text = text_;
		commentAlpha.ResetToBeginning ();
		commentAlpha.PlayForward ();
		commentPos.ResetToBeginning ();
		Vector3 from = transform.localPosition;
		from.x = -266 + 266 * no_;
		from.y = -140;
		commentPos.from = from + new Vector3 (16, 0, 0);
		commentPos.to = from;
		commentPos.PlayForward ();
	}

	public void HideText(){
		commentDisp.gameObject.SetActive (false);
	}
}
