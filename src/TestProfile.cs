/*
 * Gives ProfileCtrl a profile on enable. Only when UserStatus has no player state is it filled
 * with fixed sample text, rank 1, leader card 10001 and three identical love-rank entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestProfile : MonoBehaviour
{
	public ProfileCtrl ctrl;

	void OnEnable()
	{

		ProfileCtrl.PROFILE_INFO info = new ProfileCtrl.PROFILE_INFO();

		if(Singleton<UserStatus>.GetInstance().playerState == null)
		{
			info.name = "テストマン";
			info.charaName = "テス子";
			info.profileText = "自己紹介は６０文字まで";
			info.welcomeText = "ようこそ";
			info.goOutText = "うぉぉぉぉ";
			info.rank = 1;
			info.leaderCardId = 10001;
			info.rankList = new List<ProfileCtrl.PROFILE_LOVERANK_INFO>();

			for(int i = 0; i < 3; i++ )
			{
				ProfileCtrl.PROFILE_LOVERANK_INFO lInfo = new ProfileCtrl.PROFILE_LOVERANK_INFO();
				lInfo.name = "一色　響";
				info.rankList.Add(lInfo);
			}
		}
		ctrl.SettingCore(info, false, null);
	}
}
