/*
 * Five holders each look up and keep the UI widgets of one reward panel, using fixed child paths
 * under the transform passed to the constructor. Nothing is looked up again later, so every path
 * must already exist in the hierarchy when a holder is built. Transform.FindChild returns null for
 * a missing path, and the .gameObject or GetComponent call that follows then throws. The per-part
 * loops run up to Rhythm.SelRhythmRewardController.PartNum, which must fit the array sizes
 * declared here.
 */
using UnityEngine;

internal class PanelRankReward
{
	public UISprite m_SpriteComplete;

	public UILabel m_LabelHighScore;

	public UILabel m_LabelHighRank;

	public ScrollViewLoopCtrl m_scrollPanel;

	/// <summary>
	/// One content container per part, found at Grid{i}/_Sprite{i}/_Panel; for i = 2 the path is
	/// _SpriteReward/ListRankReward/Grid2/_Sprite2/_Panel.
	/// </summary>
	public GameObject[] m_rewardContains = new GameObject[4];

	public PanelRankReward(Transform tr)
	{
		for (int i = 0; i < Rhythm.SelRhythmRewardController.PartNum; i++)
		{
			m_rewardContains[i] = tr.SafeFind("_SpriteReward/ListRankReward/Grid" + i + "/_Sprite" + i + "/_Panel").gameObject;
		}
		// The complete sprite is taken from part 0's panel only.
		m_SpriteComplete = tr.FindChild("_SpriteReward/ListRankReward/Grid0/_Sprite0/_Panel/SpriteComplete").GetComponent<UISprite>();
		m_LabelHighScore = tr.FindChild("_SpriteReward/LabelHighScore").GetComponent<UILabel>();
		m_LabelHighRank = tr.FindChild("_SpriteReward/LabelHighRank").GetComponent<UILabel>();
		m_scrollPanel = tr.FindChild("_SpriteReward/ListRankReward").GetComponent<ScrollViewLoopCtrl>();
	}
}
internal class PanelComboReward
{
	public UILabel m_LabelMaxCombo;

	public UISprite m_SpriteOptionIcon;

	public ScrollViewLoopCtrl m_scrollPanel;

	public GameObject[] m_PanelCombo = new GameObject[5];

	public GameObject[] m_LabelCombo = new GameObject[5];

	public PanelComboReward(Transform tr)
	{
		m_LabelMaxCombo = tr.FindChild("_SpriteReward/LabelMaxCombo").GetComponent<UILabel>();
		m_SpriteOptionIcon = tr.FindChild("_SpriteReward/SpriteOptionIcon").GetComponent<UISprite>();
		m_scrollPanel = tr.FindChild("_SpriteReward/ListComboReward").GetComponent<ScrollViewLoopCtrl>();
		for (int i = 0; i < Rhythm.SelRhythmRewardController.PartNum; i++)
		{
			m_PanelCombo[i] = tr.FindChild("_SpriteReward/ListComboReward/Grid" + i + "/_SpriteBase" + i + "/Panel").gameObject;
		}
		// The bound is <=, so PartNum + 1 labels are read, LabelCombo0 to LabelCombo{PartNum}.
		// With PartNum 4 that is five labels, which exactly fills m_LabelCombo, while m_PanelCombo
		// gets only four of its five slots filled.
		for (int j = 0; j <= Rhythm.SelRhythmRewardController.PartNum; j++)
		{
			m_LabelCombo[j] = tr.FindChild("_SpriteCombo/LabelCombo" + j).gameObject;
		}
	}
}
internal class PanelSpecialReward
{
	public UILabel m_LabelPlayNum;

	public UILabel m_LabelPlayNumInfo;

	public ScrollViewLoopCtrl m_scrollPanel;

	public GameObject[] m_rewardContains = new GameObject[4];

	public PanelSpecialReward(Transform tr)
	{
		for (int i = 0; i < Rhythm.SelRhythmRewardController.PartNum; i++)
		{
			// Special rewards use _Container{i} directly under each grid, not the
			// _Sprite{i}/_Panel nesting of the rank list.
			m_rewardContains[i] = tr.FindChild("_SpriteReward/ListSpecialReward/Grid" + i + "/_Container" + i).gameObject;
		}
		m_LabelPlayNum = tr.FindChild("_SpriteReward/LabelPlayNum").GetComponent<UILabel>();
		m_LabelPlayNumInfo = tr.FindChild("_SpriteReward/LabelPlayNumInfo").GetComponent<UILabel>();
		m_scrollPanel = tr.FindChild("_SpriteReward/ListSpecialReward").GetComponent<ScrollViewLoopCtrl>();
	}
}
internal class PanelInteriorReward
{
	/// <summary>
	/// Widgets of one interior reward entry. tr is the entry's own node and m_baseObj is its
	/// parent's GameObject, while the four widgets sit under Container/SpriteInteriorReward0.
	/// </summary>
	public class PanelInterior
	{
		public GameObject m_baseObj;

		public UISprite m_SpriteInteriorReward;

		public UITexture m_TextureReward;

		public UISprite m_SpriteOption;

		public UILabel m_LabelInfo;

		public PanelInterior(Transform tr)
		{
			m_baseObj = tr.parent.gameObject;
			m_SpriteInteriorReward = tr.FindChild("Container/SpriteInteriorReward0").GetComponent<UISprite>();
			m_TextureReward = tr.FindChild("Container/SpriteInteriorReward0/TextureReward").GetComponent<UITexture>();
			m_SpriteOption = tr.FindChild("Container/SpriteInteriorReward0/SpriteOption").GetComponent<UISprite>();
			m_LabelInfo = tr.FindChild("Container/SpriteInteriorReward0/LabelInfo").GetComponent<UILabel>();
		}
	}

	public GameObject m_SpriteComplete;

	public UILabel m_LabelUnlockNum;

	public UILabel m_LabelMaxCombo;

	public UILabel m_LabelHighRank;

	public ScrollViewLoopCtrl m_scrollPanel;

	public UISprite m_SpriteOptionIcon;

	public GameObject[] m_rewardContains = new GameObject[4];

	/// <summary>
	/// Both count arrays start with four zeros; the constructor does not write them.
	/// </summary>
	public int[] m_maxInteriorNum = new int[4];

	public int[] m_unlockInteriorNum = new int[4];

	public PanelInteriorReward(Transform tr)
	{
		m_scrollPanel = tr.FindChild("_SpriteReward/ListInteriorReward").GetComponent<ScrollViewLoopCtrl>();
		m_LabelUnlockNum = tr.FindChild("_SpriteReward/LabelUnlockNum").GetComponent<UILabel>();
		m_LabelMaxCombo = tr.FindChild("_SpriteReward/LabelMaxCombo").GetComponent<UILabel>();
		m_LabelHighRank = tr.FindChild("_SpriteReward/LabelHighRank").GetComponent<UILabel>();
		m_SpriteOptionIcon = tr.FindChild("_SpriteReward/SpriteOptionIcon").GetComponent<UISprite>();
		for (int i = 0; i < Rhythm.SelRhythmRewardController.PartNum; i++)
		{
			m_rewardContains[i] = tr.FindChild("_SpriteReward/ListInteriorReward/Grid" + i + "/_Container" + i).gameObject;
		}
	}
}
internal class PanelWorld
{
	public GameObject m_worldInformation;

	public UILabel m_musicalLabel;

	public UILabel m_flavorText;

	public UILabel m_vocalLabel;

	public UILabel m_infoLabel;

	public PanelWorld(Transform tr)
	{
		m_worldInformation = tr.FindChild("_SpriteReward/WorldInformation").gameObject;
		m_musicalLabel = tr.FindChild("_SpriteReward/WorldInformation/MusicalLabel").GetComponent<UILabel>();
		m_flavorText = tr.FindChild("_SpriteReward/WorldInformation/FlavorText").GetComponent<UILabel>();
		m_vocalLabel = tr.FindChild("_SpriteReward/WorldInformation/VocalLabel").GetComponent<UILabel>();
		// The info label is found outside WorldInformation. Deactivating m_worldInformation
		// therefore hides the musical, flavor and vocal labels with it but leaves m_infoLabel as
		// it is.
		m_infoLabel = tr.FindChild("_SpriteReward/InfoLabel").GetComponent<UILabel>();
	}
}
