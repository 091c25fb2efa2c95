/*
 * Shows a love-point level and gauge. Each accessor finds its child on first use, and Set splits
 * the points into a level and a fill fraction.
 */
using UnityEngine;

public class HeartGageCtrl : MonoBehaviour
{
	private GageUVAction m_gage;

	private UILabel m_lvLabel;

	private UILabel m_shadowLabel;

	private int m_level;

	public GageUVAction GageCtrl
	{
		get
		{
			if (m_gage == null)
			{
				m_gage = base.transform.SafeFind("Graph/Gage").GetSafeComponent<GageUVAction>();
			}
			return m_gage;
		}
	}

	public UILabel LabelLv
	{
		get
		{
			if (m_lvLabel == null)
			{
				m_lvLabel = base.transform.SafeFind("LabelLvNum").GetSafeComponent<UILabel>();
			}
			return m_lvLabel;
		}
	}

	private UILabel ShadowLabel
	{
		get
		{
			if (m_shadowLabel == null)
			{
				m_shadowLabel = base.transform.SafeFind("LabelLvNum/Shadow").GetSafeComponent<UILabel>();
			}
			return m_shadowLabel;
		}
	}

	public int Level => m_level;

	public void Set(int lovePt_)
	{
		// Each 100 points is one level, starting at 1 and capped at 100; 250 points gives level 3
		// and a half-filled gauge.
		m_level = Mathf.Clamp(lovePt_ / 100 + 1, 1, 100);
		int num = lovePt_ % 100;
		LabelLv.text = m_level.ToString();
		// The shadow label copies the main label's text.
		ShadowLabel.text = LabelLv.text;
		GageCtrl.Set((float)num / 100f);
	}
}
