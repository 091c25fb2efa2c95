/*
 * Shows the reward panel of a bingo card: a title chosen by display state, and a row of reward
 * slots, each made of an icon and a "name×count" label. ChangeInfo is the entry point. It stores
 * the assets and the state, hides every slot, shifts both slot parents, then fills one icon and
 * one label per asset through SetTexture and SetLabel. Those two methods read the stored state.
 */
using UnityEngine;
using System.Collections.Generic;

public class BingoCardRewardInfo : MonoBehaviour
{
	// 報酬タイプ
	public enum RewardType
	{
		None	= 0,
		Line,
		Complete,

		Max
	}

	// インフォメーション状態
	public enum InfoState
	{
		None	= 0,

		Detail,	// 報酬詳細
		Get,	// 報酬GET！
		Clear,	// 獲得済み
	}

	// タイトル
	private const string TITLE_DETAIL = "報酬詳細";
	private const string TITLE_GET = "報酬GET！";
	private const string TITLE_CLEAR = "獲得済み";

	// 調整用
	private const float POSITION_ADJUST_VALUE = -95.0f;

	// 情報管理者
	public BingoCardMainController m_Controller;

	// タイトル
	public UILabel titleName;

	// 注意書き
	public UILabel termText;

	// 報酬テキストの親
	public Transform rewardTextureParent;

	// 報酬ラベルの親
	public Transform rewardLabelParent;

	// 画像たち
	public List<Transform> rewardTexList;
	
	// テキストたち
	public List<UILabel> rewardLabelList;

	// 管理データ
	List<AssetData.Asset> assets = null;

	// 状態
	InfoState infoState;

	/// <summary>
	/// UIの表示を変えます
	/// </summary>
	/// <param name="_type">報酬タイプ</param>
	/// <param name="_assets">表示用アセット配列</param>
	/// <param name="_infoState">表示状態</param>
	public void ChangeInfo( RewardType _type, List<AssetData.Asset> _assets, InfoState _infoState)
	{
		assets = _assets;
		infoState = _infoState;

		// タイトル変更
		if (titleName != null)
		{
			// State None falls to default and leaves the current title text unchanged.
			switch (infoState)
			{
				case InfoState.Detail:	// 詳細
				{
					this.titleName.text = TITLE_DETAIL;
				}break;
				case InfoState.Get:	// 報酬GET
				{
					this.titleName.text = TITLE_GET;
				}break;
				case InfoState.Clear:	// 獲得済み
				{
					this.titleName.text = TITLE_CLEAR;
				}break;
				default:
				{
				}break;
			}
		}

		// UI変更
		if (assets != null)
		{
			// リセット
			ResetUI();

			// 位置調整
			rewardTextureParent.localPosition = new Vector3((assets.Count - 1) * POSITION_ADJUST_VALUE
															, rewardTextureParent.localPosition.y
															, rewardTextureParent.localPosition.z);
			// 位置調整
			rewardLabelParent.localPosition = new Vector3((assets.Count - 1) * POSITION_ADJUST_VALUE
															, rewardLabelParent.localPosition.y
															, rewardLabelParent.localPosition.z);

			// Slot index equals asset index, so rewardTexList and rewardLabelList need at least
			// assets.Count entries; when assets is null the slots keep what they showed before.
			for (int index = 0; index < assets.Count; index++)
			{
				var tmpAssset = assets[index];

				// 報酬テクスチャーとビジュアル表示
				SetTexture( index, tmpAssset);

				// 報酬文章とテキスト
				SetLabel( index, tmpAssset);
			}
		}
	}

	/// <summary>
	/// UIの初期化(非表示)
	/// </summary>
	private void ResetUI()
	{
		// テクスチャ
		foreach(var tmpTrans in rewardTexList)
		{
			// Hiding every slot first keeps slots past the new asset count hidden when a shorter
			// list follows a longer one.
			tmpTrans.gameObject.SetActive(false);
		}

		// ラベル
		foreach(var tmpLabel in rewardLabelList)
		{
			tmpLabel.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// テクスチャーをセットします
	/// </summary>
	/// <param name="_index">Index.</param>
	/// <param name="_asset">Asset.</param>
	private void SetTexture(int _index, AssetData.Asset _asset)
	{
		Transform tmpRewardTrans = rewardTexList[_index];
		tmpRewardTrans.gameObject.SetActive(true);

		// 状態確認
		if (infoState != InfoState.Get)
		{
			// The NewSpr marker shows only in the Get state.
			tmpRewardTrans.SafeFind("NewSpr").gameObject.SetActive(false);
		}
		else
		{
			tmpRewardTrans.SafeFind("NewSpr").gameObject.SetActive(true);
		}

		// テクスチャ変更
		UITexture tempUitexture = tmpRewardTrans.SafeFind("RewardTex").GetComponent<UITexture>();
		// The icon's UITexture is passed by ref to TextureAssetCallBack with the asset's
		// fileIconS; the created object is not kept here.
		new TextureAssetCallBack(ref tempUitexture, _asset.fileIconS, null);

	}

	/// <summary>
	/// テキストをセットします
	/// </summary>
	/// <param name="_index">Index.</param>
	/// <param name="_asset">Asset.</param>
	private void SetLabel(int _index, AssetData.Asset _asset)
	{
		UILabel tmpLabel = rewardLabelList[_index];
		tmpLabel.gameObject.SetActive(true);

		// カードタイプで変わる
		string tmpText = "";
		// Cards are labelled with their rarity string and every other asset type with its name
		// from the local master; "×" and assetNum follow either way, so a count of 3 gives
		// "name×3".
		if (_asset.assetType != (int)AssetData.TYPE.CARD)
		{
			tmpText = DORVELIOCmnLib.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)_asset.assetType, _asset.assetId, false);
		}
		else
		{
			tmpText = DORVELIOCmnLib.GetInstance().GetCardRarityString(_asset);
		}
		tmpText += "×" + _asset.assetNum;

		tmpLabel.text = tmpText;
	}
}
