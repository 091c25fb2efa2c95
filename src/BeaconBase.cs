/*
 * Runs a beacon scan behind a confirmation dialog. Opening starts the plugin and the dialog, and
 * Update copies the plugin's beacon count into a label while the scan flag is set. Closing the
 * dialog by either button disposes the plugin and clears the flag.
 */
using UnityEngine;

public class BeaconBase : MonoBehaviour {

	public CommonDialogCtrl		m_beaconDialog;		//!	ビーコンの検索に入る前に確認を促すダイアログ
	public BeaconPlugin			m_beaconPlugin;		//!	ビーコンのプラグイン
	public UILabel				m_beaconCountLabel;	//!	ビーコンがいくつ集まったか
	public SDCharaCtrl			m_dialogChara;

	/// <summary>
	/// Gates Update so the count is read from the plugin only between OnClickBeaconOpen and
	/// BeaconEnd.
	/// </summary>
	bool						m_bBeaconActive;	//!	( 内部用 )

	// Use this for initialization
	void Awake()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// このメニュー内のビーコンを開くボタンの挙動
	/// </summary>
	public void OnClickBeaconOpen()
	{
		bool err = m_beaconPlugin.Init();
		m_beaconPlugin.StartBeacon();
		m_bBeaconActive = true;
		m_beaconDialog.Open(OnClosedBeaconDialogCallback);
		m_dialogChara.ChangeIdolModel(8,false);
	}

	/// <summary>
	/// ビーコン終了
	/// </summary>
	public void BeaconEnd()
	{
		m_beaconPlugin.Dispose();
		m_bBeaconActive = false;
	}

	public void OnClosedBeaconDialogCallback()
	{
		string res = m_beaconDialog.GetClickBtnName();
		switch(res)
		{
		case "DecideBtn":
			break;
		case "CloseBtn":
			break;
		}
		BeaconEnd();
	}

	// Update is called once per frame
	void Update()
	{
		if(m_bBeaconActive) {
			m_beaconCountLabel.text = m_beaconPlugin.BeaconCount.ToString();
		}
	}
}
