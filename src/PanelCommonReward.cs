/*
 * Caches, from one root transform, the four reward-tab objects and the scroll view and arrow
 * button of each reward panel. Index 0 to 3 stands for the rank, combo, special and interior
 * panels, in that order.
 */
using UnityEngine;

internal class PanelCommonReward
{
	public GameObject[] m_activeTab = new GameObject[4];

	public UIScrollView[] m_scrollView = new UIScrollView[4];

	public GameObject[] m_buttonArrow = new GameObject[4];

	public PanelCommonReward(Transform tr)
	{
		// Only the first PartNum tabs are looked up, so PartNum may be at most 4 to fit the
		// arrays. A missing child makes FindChild return null, and the .gameObject access then
		// throws.
		for (int i = 0; i < Rhythm.SelRhythmRewardController.PartNum; i++)
		{
			m_activeTab[i] = tr.FindChild("PanelReward/PanelActiveTab/SpriteTab" + i).gameObject;
		}
		m_scrollView[0] = tr.FindChild("PanelReward/PanelRankReward/_SpriteReward/ListRankReward").GetComponent<UIScrollView>();
		m_scrollView[1] = tr.FindChild("PanelReward/PanelComboReward/_SpriteReward/ListComboReward").GetComponent<UIScrollView>();
		m_scrollView[2] = tr.FindChild("PanelReward/PanelSpecialReward/_SpriteReward/ListSpecialReward").GetComponent<UIScrollView>();
		m_scrollView[3] = tr.FindChild("PanelReward/PanelInteriorReward/_SpriteReward/ListInteriorReward").GetComponent<UIScrollView>();
		m_buttonArrow[0] = tr.FindChild("PanelReward/PanelRankReward/BtnArrow").gameObject;
		m_buttonArrow[1] = tr.FindChild("PanelReward/PanelComboReward/BtnArrow").gameObject;
		m_buttonArrow[2] = tr.FindChild("PanelReward/PanelSpecialReward/BtnArrow").gameObject;
		m_buttonArrow[3] = tr.FindChild("PanelReward/PanelInteriorReward/BtnArrow").gameObject;
	}
}
