/*
 * Sets up the friend and option menu scene. Awake loads shared resources, finds both sibling
 * panels, activates the one chosen in EtcMenuData, wires return handling through MenuCommonDisp
 * and starts the BGM. Each frame the connection indicator is shown or hidden to match whether
 * RequestManager has a request running. The friend menu's return button and MenuCommonDisp's
 * return delegate both lead to OnClickRetrunButton, which fades back to the MENU level.
 */
using UnityEngine;
using Rhythm;

public class EtcMenuMainController : MonoBehaviour
{
	public	enum	MODE_TYPE {
		FRIEND = 0,
		OPTION,
	}
	MenuCommonDisp			m_menuCommonDisp;			//! メニューへの遷移を行うにあたって必要なダイアログを制御するやつ
	FriendMainController	m_friendMenu;				//! Friend関連のメニュー
	OptionMenuController	m_optionMenu;				//! Option関連のメニュー
	GameObject				m_activeMenu;				//! いま表示しているメニュー
	GameObject				m_goConnect;				//! 通信アイコン

	void Awake()
	{
		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();
		//Rhythm用のやつ
		Rhythm.SelMusicalManager.SettingByNohost();

		//各画面を登録
		m_optionMenu	= transform.parent.Find("OptionMenuPanel").GetComponent<OptionMenuController>();
		// Both panels are found by name among this object's siblings; if either is missing, the
		// GetComponent call here throws.
		m_friendMenu	= transform.parent.Find("FriendMenuPanel").GetComponent<FriendMainController>();

		//戻るボタンを付与
		m_friendMenu.ReturnButton.onClick.Add(new EventDelegate(OnClickRetrunButton));

		//違いによって表示する内容を変える。
		switch(Singleton<EtcMenuData>.GetInstance().currentModeType)
		{
		case MODE_TYPE.FRIEND:
			m_activeMenu = m_friendMenu.gameObject;
			break;
		case MODE_TYPE.OPTION:
			m_activeMenu = m_optionMenu.gameObject;
			break;
		}
		// Only the chosen panel is activated here; the other keeps whatever active state the scene
		// gave it.
		m_activeMenu.SetActive(true);

		//画面遷移ダイアログの登録。
		m_menuCommonDisp = GameObject.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_menuCommonDisp.SetBgAsset("cast_bg_common_yellow");
		m_menuCommonDisp.SetReturnDelegate(this,"OnClickRetrunButton");

		//通信アイコン
		Transform	trans = GameObject.Find("UI Root (2D)").transform;
		Transform	tmpIndicator = Utility.FindChild(trans, "Indicator");
		m_goConnect = tmpIndicator.SafeFind("IndConnect").gameObject;
		// Starts hidden; SetDispConnect shows it while a request is running.
		m_goConnect.SetActive(false);

		AdxSoundManager.GetInstance().PlayBgm("bgm_home01",true);
	}

	void Update()
	{
		SetDispConnect();
	}

	/// <summary>
	///	戻るボタンが押された時
	/// </summary>
	public void OnClickRetrunButton()
	{
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MENU);
	}

	// 通信表示設定
	private void SetDispConnect()
	{
		if(RequestManager.GetInstance().GetIsRequesting(false)){
			// SetActive is called only when the shown state actually has to change.
			if(!m_goConnect.activeSelf) {
				m_goConnect.SetActive(true);
			}
		} else {
			if(m_goConnect.activeSelf) {
				m_goConnect.SetActive(false);
			}
		}
	}

}
