/*
 * Sets up the shared frame of the reward list screen. Awake loads the common window and text
 * resources, sets the background, back button, header and title, and starts the home BGM. Each
 * frame, Update shows the connection indicator while the request manager is requesting and hides
 * it otherwise. The back button fades to the previous level.
 */
using UnityEngine;

/// <summary>
/// イベント報酬一覧画面コントローラー
/// </summary>
public class EventRewardMainController : MonoBehaviour
{
	#region フィールド

	private MenuCommonDisp				m_menuCommonDisp;			// 共通アクション有りメニュー画面管理クラスの参照	

	private GameObject					m_goConnect;				// 通信接続中

	#endregion
	
	#region MonoBehaviourメソッド

	/// <summary>
	/// Awake this instance.
	/// 初期化
	/// </summary>
	private void Awake()
	{
		CommonWindow cw = MonoSingleton<CommonWindow>.GetInstance();
		cw.Load();

		Singleton<TextResourceManager>.GetInstance().Load();

		// ミュージカルリストの共通部分の初期化
		Rhythm.SelMusicalManager.SettingByNohost();

		// 本フレームコンポーネントの参照を取得
		m_menuCommonDisp = GameObject.Find("MenuCommonDisp").transform.GetSafeComponent<MenuCommonDisp>();

		// 背景アセットを設定
		m_menuCommonDisp.SetBgAsset("cast_bg_common_yellow");

		// 戻るボタン割り込みイベント設定
		m_menuCommonDisp.SetReturnDelegate(this, "OnClickRetrunButton");
		
		// 通信接続中表示
		Transform indicator = GameObject.Find("UI Root (2D)").transform;
		Transform indChild = Utility.FindChild(indicator, "Indicator");
		// The indicator starts hidden, and SetDispConnect toggles it from then on.
		m_goConnect = indChild.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive(false);

		// BGM再生開始
		AdxSoundManager.GetInstance(true).PlayBgm("bgm_home01", true);

		// 上部メニュー初期化
		m_menuCommonDisp.Init(true, false, false, true);

		// 左上ページタイトル
		m_menuCommonDisp.InitTitle(true, "報酬一覧", true);

		return;
	}

	private void Update()
	{
		// 通信接続中フェードを更新
		SetDispConnect();
	}

	#endregion
	
	#region public, protected メソッド

	/// <summary>
	/// 戻るボタンクリック時のイベント
	/// </summary>
	public void OnClickRetrunButton()
	{
		m_menuCommonDisp.FadeToLoadPrevLevel();
	}

	/// <summary>
	/// 通信中dispを更新します。
	/// </summary>
	private void SetDispConnect()
	{
		// 通信接続中表示
		if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
		{
			// SetActive is called only when the visible state actually changes.
			if(!m_goConnect.activeSelf)
			{
				m_goConnect.SetActive(true);
			}
		}
		else
		{
			if(m_goConnect.activeSelf)
			{
				m_goConnect.SetActive(false);
			}
		}
	}
	#endregion

}
