/*
 * Resets eight trophy plates to a starting display: reward count 1, current count "0" and target
 * "1".
 */
using System.Collections.Generic;
using UnityEngine;

public class TrophyBaseCtrl : MonoBehaviour {
	private List<TrophyRewardNumCtrl> m_rewardNumList;
	private List<UILabel> m_nowNumLabel;
	private List<UILabel> m_clearNumLabel;
	private List<UITexture> m_iconList;

	private void Awake()
	{
		if (null == m_rewardNumList)
		{
			m_rewardNumList = new List<TrophyRewardNumCtrl>();
			m_nowNumLabel = new List<UILabel>();
			m_clearNumLabel = new List<UILabel>();
			m_iconList = new List<UITexture>();

			// The four lists share index i, one entry per plate from PlateBase_0 to PlateBase_7,
			// and the reset loop relies on that.
			for (int i = 0; i < 8; ++i)
			{
				Transform plate =  Extensions.SafeFind(this.transform,
				                                       "MainBase/PlateBase_" + i.ToString());

				m_rewardNumList.Add(
					Extensions.GetSafeComponent<TrophyRewardNumCtrl>
					(Extensions.SafeFind(plate, "InfoBase/NumBase")));
				m_iconList.Add(
					Extensions.GetSafeComponent<UITexture>
					(Extensions.SafeFind(plate, "InfoBase/StoneTex")));
				m_nowNumLabel.Add(
					Extensions.GetSafeComponent<UILabel>
					(Extensions.SafeFind(plate, "TargetBase/NowLabel")));
				m_clearNumLabel.Add(
					Extensions.GetSafeComponent<UILabel>
					(Extensions.SafeFind(plate, "TargetBase/TargetLabel")));
			}
		}

		for (int i = 0; i < 8; ++i)
		{
			m_rewardNumList[i].Setting(1);
			m_nowNumLabel[i].text = "0";
			m_clearNumLabel[i].text = "1";
		}
	}
}
