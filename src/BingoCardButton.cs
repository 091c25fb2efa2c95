/*
 * Drives one cell of the bingo grid. Initialize locates the child overlays by path, paints the
 * category label and calls SetButton. SetButton picks which overlays show from the cell's
 * InfoState and hooks the click. ChangeInfoState records later states but only redraws on
 * GetReward. Presses go to the owning BingoCard as OnPressBingoCardButton.
 */
using UnityEngine;
using AssetData;


public class BingoCardButton : MonoBehaviour
{
	public enum ButtonType {
		None		= 0,
		Title		= 1,
		Mission		= 2,
		LineComplete	= 3,
		ColumnComplete	= 4,
		AllComplete		= 5,

		Max,
	}

	public enum Category {
		None	= -1,
		Other	= 0,
		Perform,
		Visit,
		Backstage,
		Merge,
	}

	public enum InfoState {
		None	= 0,
		Close,
		Open,
		MissionComplete,
		Wait,
		GetReward,
		
		Max,
	}

	const string DEFAULT_BUTTON_SE			= "yt_01";
	const string MISSION_COMPLETE_BUTTON_SE	= "yt_80";	// ミッション完了

	public ButtonType type                          = ButtonType.None;
	public BingoCard bingoCard						= null;

	public InfoState infoState						= InfoState.None;
	public UIButtonCustom buttonCustom				= null;
	public UISprite categoryBase					= null;		// カテゴリ塗りつぶし
	public UITexture itemTexture					= null;		// 報酬画像
	public UILabel titleName						= null;		// カテゴリ名(描画用)
	public UILabel buttonName						= null;		// ボタン名(描画用)

	/// <summary>
	/// The status this button currently represents. ChangeInfoState replaces it, and every press
	/// sends it.
	/// </summary>
	public BingoCardData.BingoCardStatus bingoCardStatus	= null;

	private Transform button			= null;
	private Transform clearCover		= null;
	private Transform lockBg			= null;
	private Transform dummyBg			= null;
	private Transform clearEff			= null;		// 覆い被さっているClearEffect親

	public void Initialize(ButtonType _buttonType, BingoCardData.BingoCardStatus _bingoCardStatus, BingoCard _bingoCard) {
		type = _buttonType;
		bingoCard = _bingoCard;
		infoState = InfoState.None;

		// These paths must exist in the prefab hierarchy, since SetButton toggles every one of the
		// found objects.
		button		= transform.SafeFind("Bg/Btn");
		buttonCustom	= button.GetComponent<UIButtonCustom>();

		clearCover	= transform.SafeFind("Bg/Btn/ButtonImage/ClearCoverBase");
		lockBg		= transform.SafeFind("Bg/LockBg");
		dummyBg		= transform.SafeFind("Bg/DummyBg");
		clearEff	= transform.SafeFind("Bg/Btn/ClearEffect");

		bingoCardStatus = _bingoCardStatus;
		SetCategory(bingoCardStatus);
		SetButton();
	}

	public void ChangeInfoState(BingoCardData.BingoCardStatus _bingoCardStatus) {
		// Returns early when the state is unchanged. Other new states are only recorded; the
		// overlays are redrawn only for GetReward.
		if(infoState == _bingoCardStatus.InfoState) {
			return;
		}
		infoState = _bingoCardStatus.InfoState;
		if(_bingoCardStatus != null) {
			bingoCardStatus = _bingoCardStatus;
		}

		if(infoState == InfoState.GetReward) {
			SetButton();
		}
	}

	private void SetCategory(BingoCardData.BingoCardStatus _bingoCardStatus) {
		if(_bingoCardStatus != null) {
			// A category of 3 selects bingo_common_bingocard_text_03. Category -1 marks a
			// placeholder cell and hides the category base instead.
			if(_bingoCardStatus.category != -1) {
				categoryBase.spriteName = string.Format("bingo_common_bingocard_text_{0:D2}", _bingoCardStatus.category);
			} else {
				categoryBase.gameObject.SetActive(false);
			}
		}
	}

	private void ChangeSprite(UISprite _spr, string _name) {
		// After the name swap, the sprite is resized to the atlas entry's own width and height.
		_spr.spriteName = _name;

		var spr = _spr.GetAtlasSprite();
		_spr.width = spr.width;
		_spr.height = spr.height;
	}

	private void ChangeBG(ButtonType _type) {
		string suffix = "spr";
		switch (type)
		{
			case ButtonType.Title: 
				break;

			case ButtonType.Mission: 
			case ButtonType.LineComplete: 
			case ButtonType.ColumnComplete: 
			case ButtonType.AllComplete: 
				break;
		}
	}


	/// <summary>
	/// ボタンの状態を切り替える.
	/// </summary>
	private void ChangeButton(ButtonType _type) {
		bool selectEnable	= false;
		bool disabledEffect	= false;

		type = _type;
		// Title and None leave the button disabled with a white disabled tint. Mission and the
		// three complete types become clickable, with grey as the disabled tint.
		switch (type)	{
			case ButtonType.Title:
				break;

			case ButtonType.Mission: 
			case ButtonType.LineComplete: 
			case ButtonType.ColumnComplete: 
			case ButtonType.AllComplete: 
				selectEnable	= true;
				disabledEffect	= true;
				break;
		}

		if(disabledEffect)	{
			buttonCustom.disabledColor	= Color.grey;
		} else {
			buttonCustom.disabledColor	= Color.white;
		}
		buttonCustom.isEnabled	= selectEnable;
	}

	private void OnPressButton() {
		// None and Wait ignore presses; the four listed states all report the cell to the card.
		switch (infoState)
		{
			case InfoState.Close:			// 詳細表示(閉じる)
			case InfoState.Open:			// 報酬GET
			case InfoState.MissionComplete:	// 報酬GET
			case InfoState.GetReward:		// 報酬GET完了しました
				bingoCard.gameObject.SendMessage("OnPressBingoCardButton", bingoCardStatus);
				break;
		}
	}

	private void SetButton() {
		// The default cue is set first, so a redraw from MissionComplete to another state does not
		// keep the mission-complete cue.
		buttonCustom.adxCueNameByOnClick = DEFAULT_BUTTON_SE;

		// Placeholder cells have the button component disabled, show only the dummy background and
		// never get a click handler.
		if(bingoCardStatus.category == -1) {
			buttonCustom.enabled = false;
			clearCover.gameObject.SetActive(false);
			lockBg.gameObject.SetActive(false);
			dummyBg.gameObject.SetActive(true);
			clearEff.gameObject.SetActive(false);
		} else {
			EventDelegate.Add(buttonCustom.onClick, OnPressButton);
			// States not listed here, such as None or Wait, leave the overlays as the prefab has
			// them and infoState unchanged.
			switch(bingoCardStatus.InfoState) {
				case InfoState.Open:
					infoState = InfoState.Open;
					clearCover.gameObject.SetActive(false);
					lockBg.gameObject.SetActive(false);
					dummyBg.gameObject.SetActive(false);
					clearEff.gameObject.SetActive(false);
					break;
				case InfoState.MissionComplete:
					infoState = InfoState.MissionComplete;
					clearCover.gameObject.SetActive(false);
					lockBg.gameObject.SetActive(false);
					dummyBg.gameObject.SetActive(false);
					clearEff.gameObject.SetActive(true);
					buttonCustom.adxCueNameByOnClick = MISSION_COMPLETE_BUTTON_SE;
					break;
				case InfoState.GetReward:
					infoState = InfoState.GetReward;
					clearCover.gameObject.SetActive(true);
					lockBg.gameObject.SetActive(false);
					dummyBg.gameObject.SetActive(false);
					clearEff.gameObject.SetActive(false);
					break;
				case InfoState.Close:
					infoState = InfoState.Close;
					clearCover.gameObject.SetActive(false);
					lockBg.gameObject.SetActive(true);
					dummyBg.gameObject.SetActive(true);
					clearEff.gameObject.SetActive(false);
					break;
			}
		}
	}
}
