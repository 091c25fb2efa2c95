/*
 * Shows one line or column reward of the card. SetButton shows the cover for GetReward and hooks
 * the click for Open and GetReward. Presses go to the owning BingoCard as OnPressLineRewardButton,
 * which forwards them to its parent.
 */
using UnityEngine;
using AssetData;


public class BingoCardLineRewardButton : MonoBehaviour
{
	public enum InfoState {
		None = 0,
		Open,
		GetReward,
		
		Max,
	}

	public UISprite lineSprite					= null;
	public Transform coverBg					= null;
	public UIButtonCustom buttonCustom			= null;

	public BingoCard bingoCard							= null;
	public BingoCardData.RewardBingoCardLine lineReward = null;

	public InfoState infoState						= InfoState.None;

	public void Initialize(BingoCardData.RewardBingoCardLine _lineReward, BingoCard _bingoCard) {
		lineReward = _lineReward;
		infoState = InfoState.None;
		bingoCard = _bingoCard;
		SetButton();
	}

	public void ChangeInfoState(BingoCardData.RewardBingoCardLine _lineReward) {
		// Unchanged states return early; only a move to GetReward redraws the button.
		if(infoState == _lineReward.InfoState) {
			return;
		}
		infoState = _lineReward.InfoState;
		if(_lineReward != null) {
			lineReward = _lineReward;
		}

		if(infoState == InfoState.GetReward) {
			SetButton();
		}
	}

	private void SetButton() {
		// A reward in state None gets no click handler, so it cannot be pressed.
		switch(lineReward.InfoState) {
			case InfoState.Open:
				infoState = InfoState.Open;
				coverBg.gameObject.SetActive(false);
				EventDelegate.Add(buttonCustom.onClick, OnPressButton);
				break;
			case InfoState.GetReward:
				infoState = InfoState.GetReward;
				coverBg.gameObject.SetActive(true);
				EventDelegate.Add(buttonCustom.onClick, OnPressButton);
				break;
		}
	}

	private void OnPressButton() {
		switch(infoState) {
			case InfoState.Open:
			case InfoState.GetReward:
				bingoCard.gameObject.SendMessage("OnPressLineRewardButton", lineReward);
				break;
		}
	}
}
