/*
 * Walks the player through a list of cleared main-quest goals, one dialog per entry. Each entry
 * fills the clear text, reward label, reward icon and button set according to its reward type, and
 * previews the next entry's goal; the list is read as ending with a null entry. The decide button
 * scales the dialog out, and when that tween ends the index advances and either the next entry is
 * shown or the dialog hides and reports REFRESH through m_finishCallback. The refresh and drama
 * buttons report their finish type through the same callback without closing.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainQuestClearDialogController : MonoBehaviour {
	/// <summary>
	/// Set before m_finishCallback runs, so its handler can tell why it was called.
	/// </summary>
	public enum FinishType {
		CLOSE = 0,
		REFRESH,		// 達成情報の更新&表示
		DRAMA,
	}
	private UILabel m_clearMsgLabel;
	private UILabel m_nextMsgLabel;
	private UILabel m_itemLabel;
	private UITexture m_itemTexture;
	private GameObject m_itemTextureLd;
	private UISprite m_itemOptionSprite;
	private Transform m_dialogTransform;
	private TweenScale m_tweenScale;
	/// <summary>
	/// Index 0 is decide, 1 is close and 2 is move-to-drama, per the paths looked up in Awake.
	/// </summary>
	private GameObject[] m_button = new GameObject[3];
	public MenuCommonDisp m_menuCommonDisp;
	private List<PlayerData.MainQuestInfo> m_mainQuestInfoList;
	private int m_dispIndex;
	public EventDelegate m_finishCallback;
	public FinishType m_finishType;
	private bool m_bOpenDialog;
	// Use this for initialization
	void Awake() {
		// Awake runs on first activation; when that activation comes from OpenDialog,
		// m_bOpenDialog is already true, so the self-hide at the end is skipped and these lookups
		// are in place before OpenDialogInternal uses them.
		m_clearMsgLabel = this.transform.SafeFind("Dialog/SpriteClearMsgBase/Label").GetComponent<UILabel>();
		m_nextMsgLabel = this.transform.SafeFind("Dialog/SpriteNextMsgBase/Label").GetComponent<UILabel>();
		m_itemLabel = this.transform.SafeFind("Dialog/ItemData/Item_0/background/Name").GetComponent<UILabel>();
		m_itemTexture = this.transform.SafeFind("Dialog/ItemData/Item_0/Image").GetComponent<UITexture>();
		m_itemTextureLd = this.transform.SafeFind("Dialog/ItemData/Item_0/ImageLd").gameObject;
		m_itemOptionSprite = this.transform.SafeFind("Dialog/ItemData/Item_0/Option").GetComponent<UISprite>();
		m_button[0] = this.transform.SafeFind("Dialog/BtnDecide").gameObject;
		m_button[1] = this.transform.SafeFind("Dialog/BtnClose").gameObject;
		m_button[2] = this.transform.SafeFind("Dialog/BtnMoveDrama").gameObject;
		m_dialogTransform = this.transform.SafeFind("Dialog");
		m_tweenScale = m_dialogTransform.GetSafeComponent<TweenScale>();
		//大騒ぎ防止
		if (!m_bOpenDialog) this.gameObject.SetActive(false);
	}

	void Start() {
	}
	void Update() {
	}
	public void OpenDialog(List<PlayerData.MainQuestInfo> info) {
		// A second call while the dialog is open is ignored.
		if (this.gameObject.activeSelf) return;
		m_mainQuestInfoList = info;
		m_dispIndex = 0;
		m_bOpenDialog = true;
		this.gameObject.SetActive(true);
		OpenDialogInternal();
	}
	public void ItemTexLoaded(UITexture _tex) {
		_tex.gameObject.SetActive(true);
		m_itemTextureLd.SetActive(false);
	}
	void OpenDialogInternal() {
		// Clearing first keeps a leftover one-shot OnFinishedScale from firing when the forward
		// scale ends.
		m_tweenScale.onFinished.Clear();
		m_tweenScale.PlayForward();
		PlayerData.MainQuestInfo info = m_mainQuestInfoList[m_dispIndex];
		m_clearMsgLabel.text = "[EC559C]" + info.termsText.Replace("[br]", "\n") + Utility.ColorDefaultTextStr + "を達成しました！";
		m_itemLabel.text = "[EC559C]" + info.rewardText;
		for (int i = 0; i < m_button.Length; i++) {
			m_button[i].SetActive(false);
		}
		// When a MenuCommonDisp is set, a drama unlock shows close and move-to-drama instead of
		// decide.
		bool bMenuCommonDisp = (m_menuCommonDisp != null);
		switch (info.rewardType) {
			case PlayerData.MainQuestInfo.RewardType.UNLOCK_DORAMA:
				m_itemTexture.gameObject.SetActive(false);
				m_itemTextureLd.SetActive(true);
				new TextureAssetCallBack(ref m_itemTexture, "item_drama", ItemTexLoaded);
				m_itemLabel.text += Utility.ColorDefaultTextStr + "が開放されました！";
				m_itemOptionSprite.spriteName = "achieve_icon_unlock";
				m_button[0].SetActive(!bMenuCommonDisp);
				m_button[1].SetActive(bMenuCommonDisp);
				m_button[2].SetActive(bMenuCommonDisp);
				break;
			case PlayerData.MainQuestInfo.RewardType.UNLOCK_PERFORM_PUBLICLY:
				m_itemTexture.gameObject.SetActive(false);
				m_itemTextureLd.SetActive(true);
				new TextureAssetCallBack(ref m_itemTexture, "item_music", ItemTexLoaded);
				m_itemLabel.text += Utility.ColorDefaultTextStr + "が開放されました！";
				m_itemOptionSprite.spriteName = "achieve_icon_unlock";
				m_button[0].SetActive(true);
				// Stores the unlocked musical's ID in the rhythm RAM data singleton.
				Rhythm.RhythmRamData.GetInstance().playMusicalId = info.rewardItemID;
				break;
			case PlayerData.MainQuestInfo.RewardType.PRESENT_ASSET_ITEM:
			default:

				// A temporary Asset with type 1 is built only to read its fileIconS file name.
				AssetData.Asset tmp = new AssetData.Asset();
				tmp.assetId = info.rewardItemID;
				tmp.assetType = 1;

				m_itemTexture.gameObject.SetActive(false);
				m_itemTextureLd.SetActive(true);
				new TextureAssetCallBack(ref m_itemTexture, tmp.fileIconS, ItemTexLoaded);
				m_itemLabel.text += Utility.ColorDefaultTextStr + "を入手しました！";
				m_itemOptionSprite.spriteName = "achieve_icon_get";
				m_button[0].SetActive(true);
				break;
		}
		//次があれば
		if (m_mainQuestInfoList[m_dispIndex + 1] != null) {
			PlayerData.MainQuestInfo nextInfo = m_mainQuestInfoList[m_dispIndex + 1];
			m_nextMsgLabel.text = Utility.ColorDefaultTextStr + "次の目標は[EC559C]" + nextInfo.termsText.Replace("[br]", "\n") + Utility.ColorDefaultTextStr + "です。";
		} else {
			m_nextMsgLabel.text = Utility.ColorDefaultTextStr + "全ての目標を達成したよ！\n次の目標が追加されるまで待っててね。";
		}
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_37", false);
	}
	public void OnClickBtnDecide() {
		EventDelegate nextShow = new EventDelegate(this, "OnFinishedScale");
		// The third argument makes the listener one-shot, so it runs once per closing.
		EventDelegate.Add(m_tweenScale.onFinished, nextShow, true);
		m_tweenScale.PlayReverse();
	}
	public void OnClickBtnRefresh() {
		if (m_finishCallback != null) {
			m_finishType = FinishType.REFRESH;
			m_finishCallback.Execute();
		}
	}
	public void OnClickBtnMoveDrama() {
		if (m_finishCallback != null) {
			m_finishType = FinishType.DRAMA;
			m_finishCallback.Execute();
		}
	}
	public void OnFinishedScale() {
		m_dispIndex++;
		// Example: the dummy list holds three entries plus a trailing null, so Count is 4; indexes
		// 1 and 2 pass 3 > index and are shown, index 3 fails, so the dialog hides and reports
		// REFRESH.
		if (m_mainQuestInfoList.Count - 1 > m_dispIndex) {
			OpenDialogInternal();
		} else {
			this.gameObject.SetActive(false);
			if (m_finishCallback != null) {
				m_finishType = FinishType.REFRESH;
				m_finishCallback.Execute();
			}
		}
	}
	public void OpenTest() {
		OpenDialog(GetDummy());
	}
	/// <summary>
	/// Builds three sample entries, one per reward type, followed by the null terminator that
	/// OpenDialogInternal and OnFinishedScale rely on.
	/// </summary>
	public static List<PlayerData.MainQuestInfo> GetDummy() {
		List<PlayerData.MainQuestInfo> ret = new List<PlayerData.MainQuestInfo>();
		ret.Add(new PlayerData.MainQuestInfo());
		ret.Add(new PlayerData.MainQuestInfo());
		ret.Add(new PlayerData.MainQuestInfo());
		ret.Add(null);
		ret[2].termsText = "あああああ";
		ret[2].rewardText = "新しいドラマ";
		ret[2].rewardType = PlayerData.MainQuestInfo.RewardType.UNLOCK_DORAMA;
		ret[2].rewardItemID = 200412;
		ret[1].termsText = "メインドラマ3章1幕の閲覧";
		ret[1].rewardText = "新しい演目";
		ret[1].rewardType = PlayerData.MainQuestInfo.RewardType.UNLOCK_PERFORM_PUBLICLY;
		ret[1].rewardItemID = 200412;
		ret[0].termsText = "演目AAAA「NORMAL」Part AのDランク以上クリア";
		ret[0].rewardText = "交換チケット";
		ret[0].rewardType = PlayerData.MainQuestInfo.RewardType.PRESENT_ASSET_ITEM;
		ret[0].rewardItemID = 401;

		return ret;
	}
}
