/*
 * Builds one card's panel from a BingoCardInfo and the matching BingoCardData found in UserStatus.
 * It creates the grid through BingoCard, colors the info frame and shows the end time, fills the
 * reward frame, and loads the banner. Button presses are forwarded to the parent object by
 * SendMessage. SetReward is public so a completed card's frame can be refreshed later.
 */
using UnityEngine;
using System.Collections.Generic;

public class BingoCardPanel : MonoBehaviour
{
    public GameObject parentObject;

    public UITexture bannerTexture;
    public UISprite infoBase;
    public UISprite completeBase;
    public Transform rewardMultiSprite;
    public Transform rewardTexture;
    public Transform detailBtn;
    public Transform rewardName;
    public Transform clearPlate;
    private const string END_TERM_FORMAT_STR = "開催期間：MM/dd HH:mmまで";
    private const string BANNER_ASSET_NAME = "bingocard_banner_";
    private const string DEFAULT_REWARD_MULTIPLE_SPRITE_NAME = "bingo_common_reward_multiple";
    private const string OPEN_REWARD_MULTIPLE_SPRITE_NAME = "bingo_common_reward_multiple_open";

    public BingoCard bingoCard;

    private BingoCardInfo bingoCardInfo;
    private BingoCardData bingoCardData;

    /// <summary>
    /// タイプに基づく文字列の作成
    /// </summary>
    public static string GetBingoTypeStr(int _type)
    {
        switch (_type)
        {
            case (int)BingoCardInfo.BINGO_CARD_TYPE.NORMAL:
                return "nomal";
            case (int)BingoCardInfo.BINGO_CARD_TYPE.EVENT:
                return "event";
            default:
                return "nomal";
        }
    }

    /// <summary>
    /// The data lookup comes first because CreateCard, SetReward and SetBanner all read
    /// bingoCardData. Find leaves it null when UserStatus has no entry with this manager_mst_id.
    /// </summary>
    public void CreatePanel(BingoCardInfo _bingoCardInfo, GameObject _parent)
    {
        bingoCardInfo = _bingoCardInfo;
        parentObject = _parent;

        bingoCardData = Singleton<UserStatus>.GetInstance().bingoCardDataList.Find(data => data.manager_mst_id == bingoCardInfo.manager_mst_id);

        bingoCard.CreateCard(bingoCardInfo, bingoCardData, gameObject);

        // 情報枠
        SetInfo();

        // 報酬枠
        SetReward();

        // バナー
        SetBanner();
    }

    private void SetInfo()
    {
        Color col;
        // Unknown types get the NORMAL color.
        switch (bingoCardInfo.type)
        {
            case (int)BingoCardInfo.BINGO_CARD_TYPE.NORMAL: col = new Color(0.925f, 0.333f, 0.612f, 1.0f);break;
            case (int)BingoCardInfo.BINGO_CARD_TYPE.EVENT: col = new Color(0.341f, 0.671f, 0.0f, 1.0f);break;
        default: col = new Color(0.925f, 0.333f, 0.612f, 1.0f);         break;
        }
        infoBase.color = col;
        System.DateTime endTerm = bingoCardInfo.GetDateTime(bingoCardInfo.terms_end);
        UILabel endTermLabel = infoBase.transform.SafeFind("InfoLabel").GetComponent<UILabel>();
        endTermLabel.text = endTerm.ToString(END_TERM_FORMAT_STR);
    }

    /// <summary>
    /// 報酬枠の設定.
    /// </summary>
    public void SetReward()
    {
        // The background is set even when there are no rewards.
        completeBase.spriteName = "bingo_" + GetBingoTypeStr(bingoCardInfo.type) + "_rewardbg";

        List<AssetData.Asset> rewards = bingoCard.GetCompleteRewards();
        // With no reward list, the icons, name and clear plate are left as they were.
        if (rewards == null)
        {
            return;
        }

        // With several rewards, a shared sprite replaces the icon and name, using the open variant
        // once the card is cleared, and the detail button is shown. A single reward shows its icon
        // and name instead.
        if (rewards.Count > 1 )
        {
            rewardTexture.gameObject.SetActive(false);
            UISprite sprite = rewardMultiSprite.GetSafeComponent<UISprite>();
            if (bingoCardData.is_clear != 1)
            {
                Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(sprite, DEFAULT_REWARD_MULTIPLE_SPRITE_NAME);
            }
            else
            {
                Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(sprite, OPEN_REWARD_MULTIPLE_SPRITE_NAME);
            }
            rewardMultiSprite.gameObject.SetActive(true);
            rewardName.gameObject.SetActive(false);
            detailBtn.gameObject.SetActive(true);
        }
        else
        {
            rewardTexture.gameObject.SetActive(true);
            rewardMultiSprite.gameObject.SetActive(false);
            AssetData.Asset asset = rewards[0];
            UITexture sprite = rewardTexture.GetComponent<UITexture>();

            new TextureAssetCallBack(ref sprite, asset.fileIconS, null);
            rewardName.gameObject.SetActive(true);
            UILabel name = rewardName.SafeFind("NameImage/NameLabel").GetComponent<UILabel>();
            string rewardNameStr = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)asset.assetType, asset.assetId, false);
            // A count above one is appended, e.g. assetNum 3 gives the name followed by "×3".
            if (asset.assetNum > 1)
            {
                name.text = rewardNameStr + "×" + asset.assetNum.ToString();
            }
            else
            {
                name.text = rewardNameStr;
            }
            detailBtn.gameObject.SetActive(false);
        }
        // The plate is visible only when is_clear is exactly 1.
        clearPlate.gameObject.SetActive(bingoCardData.is_clear == 1);
    }

    //バナーの設定.
    private void SetBanner()
    {
        new TextureAssetCallBack(ref bannerTexture, bingoCardData.banner_name, null);
    }

    /// <summary>
    /// ビンゴカードボタン押下時の処理
    /// </summary>
    private void OnPressBingoCardButton(BingoCardData.BingoCardStatus _bingoCardStatus)
    {
        // The parent set in CreatePanel must have a method of this name; the cell status is passed
        // on unchanged.
        parentObject.SendMessage("OnPressBingoCardButton", _bingoCardStatus);
    }

    /// <summary>
    /// 行報酬ボタン押下時の処理
    /// </summary>
    private void OnPressLineRewardButton(BingoCardData.RewardBingoCardLine _lineReward)
    {
        parentObject.SendMessage("OnPressLineRewardButton", _lineReward);
    }

    /// <summary>
    /// 達成報酬ボタン押下時の処理
    /// </summary>
    public void OnPressCompleteRewardButton()
    {
        // Passes this panel's BingoCard, the argument OpenCompleteRewardDialog expects.
        parentObject.SendMessage("OnPressCompleteRewardButton", bingoCard);
    }
}
