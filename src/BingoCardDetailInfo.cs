/*
 * Fills the mission detail panel for one selected cell and, on the positive button, loads the
 * scene the mission points to. ChangeInfo sets the texts and picks which of the three buttons show
 * from the cell's InfoState. OnClickDetailPositive reads the SceneId of the status ChangeInfo
 * stored, so ChangeInfo must run first.
 */
using UnityEngine;

public class BingoCardDetailInfo : MonoBehaviour {
	const string PROGRESS_MSG_CLEAR	= "達成！";
	const string PROGRESS_MSG_CLOSE	= "有効期間外";

	public BingoCardMainController m_Controller = null;

	public UILabel titleName					= null;	// 種類名
	public UILabel missionText					= null;	// 目的
	public UILabel termText						= null;	// 有効期間
	public UILabel progressLabel				= null;	// 現在の進捗
	public UILabel nextBtnName					= null;	// 次へボタンの項目名

	public Transform decideBtn					= null;	// 決定ボタン
	public Transform cancelBtn					= null;	// キャンセルボタン
	public Transform cancelBtn2					= null;	// キャンセルボタン2

	private BingoCardData.BingoCardStatus bingoCardStatus	= null;

	/// <summary>
	/// Indexed directly by the integer SceneId; entry 0 is used for a mission with no scene.
	/// </summary>
	private string[] nextSceneBtnName = new string[]{"不明なデータ","劇場へ","楽屋へ","ミュージカルへ",
														"ドラマへ","キャストへ","ガチャへ"};
	private readonly Color defaultProgressLabelColor = new Color32(0, 0, 0, 255);
	private readonly Color clearProgressLabelColor = new Color32(240, 140, 0, 255);
	private readonly Color closeProgressLabelColor = new Color32(0, 156, 255, 255);

	public void ChangeInfo(BingoCardData.BingoCardStatus _bingoCardStatus)
	{
		// A cell is identified by card master id plus line and column. Picking the same cell again
		// keeps the panel as it is.
		if( bingoCardStatus != null &&
			bingoCardStatus.CardMasterId == _bingoCardStatus.CardMasterId &&
			bingoCardStatus.index_line == _bingoCardStatus.index_line &&
			bingoCardStatus.index_column == _bingoCardStatus.index_column )
		{
			return;
		}

		bingoCardStatus = _bingoCardStatus;
		if(bingoCardStatus == null) { return; }

		// Turns literal backslash-n sequences in the data into real line breaks.
		missionText.text	= bingoCardStatus.target.Replace("\\n","\n");
		// A null term leaves the previous term text in place.
		if(bingoCardStatus.term_text != null) {
			termText.text = bingoCardStatus.term_text;
		}

		switch(bingoCardStatus.InfoState) {
			case BingoCardButton.InfoState.Open:
				// A mission with a scene shows the decide and cancel buttons; without one, only
				// the second cancel button shows.
				if((int)bingoCardStatus.SceneId != 0) {
					decideBtn.gameObject.SetActive(true);
					cancelBtn.gameObject.SetActive(true);
					cancelBtn2.gameObject.SetActive(false);
				} else {
					decideBtn.gameObject.SetActive(false);
					cancelBtn.gameObject.SetActive(false);
					cancelBtn2.gameObject.SetActive(true);
				}
				progressLabel.text	= bingoCardStatus.progress_str;
				progressLabel.color = defaultProgressLabelColor;
				nextBtnName.text	= nextSceneBtnName[(int)bingoCardStatus.SceneId];
				break;
			case BingoCardButton.InfoState.GetReward:
				decideBtn.gameObject.SetActive(false);
				cancelBtn.gameObject.SetActive(false);
				cancelBtn2.gameObject.SetActive(true);
				progressLabel.text	= PROGRESS_MSG_CLEAR;
				progressLabel.color = clearProgressLabelColor;
				break;  
			case BingoCardButton.InfoState.Close:
				decideBtn.gameObject.SetActive(false);
				cancelBtn.gameObject.SetActive(false);
				cancelBtn2.gameObject.SetActive(true);
				progressLabel.text	= PROGRESS_MSG_CLOSE;
				progressLabel.color = closeProgressLabelColor;
				break;  
			// MissionComplete, Wait and None change only the texts set above. Buttons, progress
			// text and colour stay as the previous cell left them.
			default:
				break;
		}
	}

	public void OnClickDetailPositive() {
		// Scene ids without a case here do nothing.
		switch (bingoCardStatus.SceneId) {
			case BingoCardData.SCENE_ID.THEATRE:
				//劇場
				m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MENU);
				break;
			case BingoCardData.SCENE_ID.BACKSTAGE:
				//楽屋
				m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.BACKSTAGE);
				break;
			case BingoCardData.SCENE_ID.MUSICAL:
				//ミュージカル
				m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.SELRHTHM);
				break;
			case BingoCardData.SCENE_ID.STORY:
				//ドラマ
				m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.STORY_MAIN);
				break;
			case BingoCardData.SCENE_ID.CAST:
				//キャスト
				m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.DECK_MENU);
				break;
			case BingoCardData.SCENE_ID.GACHA:
				//ガシャ
				m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GACHA);
				break;
		}
	}
}
