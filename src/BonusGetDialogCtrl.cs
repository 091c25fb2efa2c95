/*
 * Fills the bonus-received dialog with one or more assets. Setting caches the dialog's two layout
 * bases and its message label on the first call. A one-entry list activates the single-item base
 * and any other length activates the multi-item base. Each entry starts an icon texture load and
 * gets an amount text from SetLabel, and the message uses NGUI color tags to show asset names in
 * red.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonusGetDialogCtrl : MonoBehaviour
{
	//-----
	// field
	//-----
	private GameObject m_base1;
	private GameObject m_base2;
	private UILabel m_msgLabel;
	// -------------------------------------------------------
	// private method

	private void SetLabel(UILabel label_, AssetData.Asset asset_)
	{
		// Cleared first so that a reused label stays empty when no case matches, such as an ITEM
		// with an id other than 1001 or 1002, or a CARD.
		label_.text = string.Empty;
		switch ((AssetData.TYPE)asset_.assetType) {
		case AssetData.TYPE.ITEM:
			switch (asset_.assetId) {
			case 1001:
			case 1002:
				label_.text = "x " + asset_.assetNum.ToString();
				break;
			}
			break;

		case AssetData.TYPE.GACHA:
		case AssetData.TYPE.EXP:
		case AssetData.TYPE.EMOTIONAL:
		case AssetData.TYPE.FRIENDLY:
		case AssetData.TYPE.LOVELY:
			label_.text = asset_.assetNum.ToString() + "pt";
			break;
		}
	}
	// -------------------------------------------------------
	// public method

	public void Setting(List<AssetData.Asset> assetList_)
	{
		// m_base1 is the only once-flag, so all three lookups happen together on the first call.
		if (m_base1 == null) {
			m_base1 = transform.SafeFind("DialogPanel/InfoDialogBase/ItemBase1").gameObject;
			m_base2 = transform.SafeFind("DialogPanel/InfoDialogBase/ItemBase2").gameObject;
			m_msgLabel = transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").GetSafeComponent<UILabel>();
		}

		if (assetList_.Count == 1) {

			m_base1.SetActive(true);
			m_base2.SetActive(false);

			AssetData.Asset asset = assetList_[0];
			UITexture tex = m_base1.transform.SafeFind("Frame_0/IconTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref tex, asset.fileIconS, null);

			UILabel infoLabel = m_base1.transform.SafeFind("Frame_0/InfoLabel").GetSafeComponent<UILabel>();
			SetLabel(infoLabel, asset);


			m_msgLabel.text = "[FF0000]" + asset.assetName + "[000000]ゲット！";

		} else {
			m_base1.SetActive(false);
			m_base2.SetActive(true);


			for (int i = 0; i < assetList_.Count; i++) {
				AssetData.Asset asset = assetList_[i];
				// Entry i fills child Frame_i under ItemBase2, so the second asset goes to
				// Frame_1.
				UITexture tex = m_base2.transform.SafeFind("Frame_" + i.ToString() + "/IconTex").GetSafeComponent<UITexture>();
				new TextureAssetCallBack(ref tex, asset.fileIconS, null);

				UILabel infoLabel = m_base2.transform.SafeFind("Frame_" + i.ToString() + "/InfoLabel").GetSafeComponent<UILabel>();
				SetLabel(infoLabel, asset);
			}


			// Only the first two asset names appear in the message, whatever the list length.
			m_msgLabel.text = "[FF0000]" + assetList_[0].assetName + "[000000]と[FF0000]" + assetList_[1].assetName + "[000000]ゲット！";
		}
	}
}
