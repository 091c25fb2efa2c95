/*
 * RenewMessage reads the help count and the reward points from the user's login-bonus status and
 * writes them into the two message labels. NGUI color tags show both numbers in red.
 */
using UnityEngine;

public class FriendBonusBaseMain : MonoBehaviour
{
	// -------------------------------------------------------
	// public method

	public void RenewMessage()
	{
		// テキスト設定
		int helpNum = Singleton<UserStatus>.GetInstance().loginBonus.musicalHelpNum;
		int rewardPoint = Singleton<UserStatus>.GetInstance().loginBonus.musicalHelpPoint;

		UILabel labelMsg = transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").GetSafeComponent<UILabel>();
		labelMsg.text = "[000000]ほかの劇場で[FF0000]" + helpNum.ToString() + "回[000000]友情出演しました！[-]";
		UILabel labelMsg2 = transform.SafeFind("DialogPanel/InfoDialogBase/Msg2Label").GetSafeComponent<UILabel>();
		labelMsg2.text = "[000000]報酬としてガチャpt[FF0000]x" + rewardPoint.ToString() + "[000000]を直接付与しました。[-]";
	}
}
