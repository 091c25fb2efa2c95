/*
 * Fills one user's panel on the event matching or result screen from a
 * Rhythm.RhythmEventMatchingUserInfo. Setting builds a PanelEventMatchingUserInfo on its first
 * call, which caches the child widgets by fixed hierarchy paths. It then writes the name, level,
 * mine or other icons, the agree plate, the leader card's rarity styling and level, and finally
 * starts loading the card's cut-in texture. The type argument picks between an event-point layout
 * (0) and a score, combo and placing layout (1). DecorationAgree is static and can style any label
 * and plate pair from an agree master id.
 */
using UnityEngine;

public class EventMatchingUserInfoController : MonoBehaviour
{
	/// <summary>
	/// The type argument of Setting.
	/// </summary>
	public enum MODE_TYPE
	{
		MATCHING = 0,		// イベントpt表示
		RESULT_LANK = 1,	// スコア・コンボ・順位表示
	}
	/// <summary>
	/// Widget cache built on the first Setting call and reused by later calls, so the child lookups
	/// run once per instance.
	/// </summary>
	private EventMatchingUserInfoController.PanelEventMatchingUserInfo m_guiData;
	/// <summary>
	/// Plate sprite per agree rarity; DecorationAgree indexes it directly with the rarity, so
	/// rarity must be 0 to 3, and 0 gives an empty sprite name.
	/// </summary>
	private static readonly string[] agreeBaseName = new string[]
	{
		string.Empty,
		"common_plate_copper",
		"common_plate_silver",
		"common_plate_gold"
	};
	/// <summary>
	/// Label outline color per agree rarity, indexed the same way as agreeBaseName; entry 0 is the
	/// default all-zero color.
	/// </summary>
	private static readonly Color[] agreeLabelEffectColor = new Color[]
	{
		new Color(),
		new Color32(243, 214, 196, 255),
		new Color32(250, 255, 255, 255),
		new Color32(255, 253, 145, 255)
	};
	private void Awake()
	{
	}
	private void Update()
	{
	}
	/// <summary>
	/// Looks up the agree entry in master data. When found, its rarity picks both the plate sprite
	/// and the label outline, and the label shows its name; for example, rarity 3 gives the gold
	/// plate with the pale yellow outline. When the id has no entry, the plate and label objects
	/// are deactivated instead.
	/// </summary>
	public static void DecorationAgree(ref UILabel label, ref UISprite baseSpr, int agreeMstId)
	{
		MasterData.UserAgree userAgree = Singleton<MasterStatus>.GetInstance().GetUserAgree(agreeMstId);
		if (userAgree != null)
		{
			baseSpr.spriteName = EventMatchingUserInfoController.agreeBaseName[userAgree.rarity];
			label.text = userAgree.name;
			label.effectColor = EventMatchingUserInfoController.agreeLabelEffectColor[userAgree.rarity];
		}
		else
		{
			baseSpr.gameObject.SetActive(false);
			label.gameObject.SetActive(false);
		}
	}
	public void Setting(Rhythm.RhythmEventMatchingUserInfo info, int type)
	{
		// Built here rather than in Awake, so the first call creates it and repeated calls only
		// rewrite values.
		if (this.m_guiData == null)
		{
			this.m_guiData = new EventMatchingUserInfoController.PanelEventMatchingUserInfo(base.transform);
		}
		this.m_guiData.m_LabelName.text = info.name.ToString();
		this.m_guiData.m_LabelRankNum.text = info.level.ToString();
		// Exactly one of the two icons is active, and the mine frame follows isMine.
		this.m_guiData.m_SpriteIcon.gameObject.SetActive(!info.isMine);
		this.m_guiData.m_SpriteIconMine.gameObject.SetActive(info.isMine);
		this.m_guiData.m_SpriteFrameMine.SetActive(info.isMine);
		// Only the result layout needs a placing sprite; order is 1-based, so 1 to 4 map to the
		// four sprites and other values fall outside the array.
		if (type == 1)
		{
			string[] array = new string[]
			{
				"event_result_ranking_1st",
				"event_result_ranking_2nd",
				"event_result_ranking_3rd",
				"event_result_ranking_4th"
			};
			this.m_guiData.m_SpriteOrder.spriteName = array[info.order - 1];
		}
		EventMatchingUserInfoController.DecorationAgree(ref this.m_guiData.m_Label, ref this.m_guiData.m_SpriteAgree, info.agreeMstId);
		CardDetailDisp.UpdateCardInfoIcon(this.m_guiData.m_SpriteRare, this.m_guiData.m_SpriteRareSub, this.m_guiData.m_SpriteAttr, info.leaderCard, false);
		this.m_guiData.m_LabelLevel.text = "Lv." + info.leaderCard.levelNum.ToString();
		// Background and a translucent stripe tint follow the leader card's rarity; any rarity
		// without a case keeps whatever the widgets showed before.
		switch (info.leaderCard.rarity)
		{
		case CardData.RARITY.N:
			this.m_guiData.m_SpriteBg.spriteName = "event_musical_bg_n";
			this.m_guiData.m_SpriteStripe.color = new Color32(241, 188, 155, 102);
			break;
		case CardData.RARITY.R:
			this.m_guiData.m_SpriteBg.spriteName = "event_musical_bg_r";
			this.m_guiData.m_SpriteStripe.color = new Color32(244, 251, 255, 102);
			break;
		case CardData.RARITY.SR:
			this.m_guiData.m_SpriteBg.spriteName = "event_musical_bg_sr";
			this.m_guiData.m_SpriteStripe.color = new Color32(255, 240, 0, 102);
			break;
		case CardData.RARITY.UR:
			this.m_guiData.m_SpriteBg.spriteName = "event_musical_bg_ur";
			this.m_guiData.m_SpriteStripe.color = new Color32(255, 255, 255, 102);
			break;
		}
		// Type 0 hides the second info row and the placing sprite and shows total event points;
		// type 1 shows both rows with score and combo. Any other value leaves these widgets
		// untouched.
		switch (type)
		{
		case 0:
			this.m_guiData.m_SpriteBaseInfo[1].gameObject.SetActive(false);
			this.m_guiData.m_SpriteOrder.gameObject.SetActive(false);
			this.m_guiData.m_LabelTitle[0].text = "累計イベントpt:";
			this.m_guiData.m_LabelNum[0].text = info.totalEventPoint.ToString();
			this.m_guiData.m_LabelNum[0].color = Utility.ColorEventPointOnBlack;
			break;
		case 1:
			this.m_guiData.m_SpriteBaseInfo[1].gameObject.SetActive(true);
			this.m_guiData.m_SpriteOrder.gameObject.SetActive(true);
			this.m_guiData.m_LabelTitle[0].text = "SCORE:";
			this.m_guiData.m_LabelNum[0].text = info.resultScore.ToString();
			this.m_guiData.m_LabelNum[0].color = Utility.ColorMainPink;
			this.m_guiData.m_LabelTitle[1].text = "COMBO:";
			this.m_guiData.m_LabelNum[1].text = info.resultCombo.ToString();
			this.m_guiData.m_LabelNum[1].color = Utility.ColorMainPink;
			break;
		}
		// The cut-in texture is requested last, with no completion callback.
		new TextureAssetCallBack(ref this.m_guiData.m_TextureChara, info.leaderCard.fileCutin, null);
	}
	private class PanelEventMatchingUserInfo
	{
		public UISprite m_SpriteBg;
		public UISprite m_SpriteStripe;
		public UISprite m_SpriteFrame;
		public UISprite m_SpriteAgree;
		public UILabel m_Label;
		public UISprite m_SpriteOrder;
		public UISprite m_SpriteIcon;
		public UISprite m_SpriteIconMine;
		public UILabel m_LabelName;
		public UISprite m_SpriteRank;
		public UILabel m_LabelRankNum;
		public UISprite m_SpriteRare;
		public UISprite m_SpriteRareSub;
		public UISprite m_SpriteAttr;
		public UILabel m_LabelLevel;
		public UITexture m_TextureChara;
		public GameObject m_SpriteFrameMine;
		public UISprite[] m_SpriteBaseInfo = new UISprite[2];
		public UILabel[] m_LabelTitle = new UILabel[2];
		public UILabel[] m_LabelNum = new UILabel[2];
		/// <summary>
		/// Each path must exist under tr; the lookups assume the prefab layout with ContainerBase,
		/// ContainerUser, ContainerCard and the two SpriteBaseInfo rows.
		/// </summary>
		public PanelEventMatchingUserInfo(Transform tr)
		{
			this.m_SpriteBg = tr.FindChild("ContainerBase/SpriteBg").GetComponent<UISprite>();
			this.m_SpriteStripe = tr.FindChild("ContainerBase/SpriteStripe").GetComponent<UISprite>();
			this.m_SpriteFrame = tr.FindChild("ContainerBase/SpriteFrame").GetComponent<UISprite>();
			this.m_SpriteAgree = tr.FindChild("SpriteAgree").GetComponent<UISprite>();
			this.m_Label = tr.FindChild("SpriteAgree/Label").GetComponent<UILabel>();
			this.m_SpriteBaseInfo[0] = tr.FindChild("SpriteBaseInfo00").GetComponent<UISprite>();
			this.m_SpriteBaseInfo[1] = tr.FindChild("SpriteBaseInfo01").GetComponent<UISprite>();
			this.m_LabelTitle[0] = tr.FindChild("SpriteBaseInfo00/LabelTitle").GetComponent<UILabel>();
			this.m_LabelTitle[1] = tr.FindChild("SpriteBaseInfo01/LabelTitle").GetComponent<UILabel>();
			this.m_LabelNum[0] = tr.FindChild("SpriteBaseInfo00/LabelNum").GetComponent<UILabel>();
			this.m_LabelNum[1] = tr.FindChild("SpriteBaseInfo01/LabelNum").GetComponent<UILabel>();
			this.m_SpriteOrder = tr.FindChild("ContainerUser/SpriteOrder").GetComponent<UISprite>();
			this.m_SpriteIcon = tr.FindChild("ContainerUser/SpriteIcon").GetComponent<UISprite>();
			this.m_SpriteIconMine = tr.FindChild("ContainerUser/SpriteIconMine").GetComponent<UISprite>();
			this.m_LabelName = tr.FindChild("ContainerUser/LabelName").GetComponent<UILabel>();
			this.m_SpriteRank = tr.FindChild("ContainerUser/SpriteRank").GetComponent<UISprite>();
			this.m_LabelRankNum = tr.FindChild("ContainerUser/SpriteRank/LabelRankNum").GetComponent<UILabel>();
			this.m_SpriteRare = tr.FindChild("ContainerCard/SpriteRare").GetComponent<UISprite>();
			this.m_SpriteRareSub = tr.FindChild("ContainerCard/SpriteRare/SpriteRareSub").GetComponent<UISprite>();
			this.m_SpriteAttr = tr.FindChild("ContainerCard/SpriteAttr").GetComponent<UISprite>();
			this.m_LabelLevel = tr.FindChild("ContainerCard/LabelLevel").GetComponent<UILabel>();
			this.m_TextureChara = tr.FindChild("ContainerCard/TextureChara").GetComponent<UITexture>();
			this.m_SpriteFrameMine = tr.FindChild("ContainerBase/SpriteFrameMine").gameObject;
		}
	}
}
