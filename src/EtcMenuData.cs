/*
 * Singleton state that EtcMenuMainController.Awake reads to pick the friend or option screen; it
 * defaults to option.
 */
using UnityEngine;

public class EtcMenuData : Singleton<EtcMenuData> {
	public EtcMenuMainController.MODE_TYPE				currentModeType = EtcMenuMainController.MODE_TYPE.OPTION;
	public FriendMainController.INFO_MODE				currentModeByFriend;
}
