using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// オプション画面のコントローラー
/// </summary>
public class OptionMenuController : MonoBehaviour
{
	#region フィールド

	private MenuCommonDisp		m_menuDisp;

	private SimpleDialogCtrl	m_dialog;

	private MenuSoundSetting	m_soundSetting;

	private TabButtonManager m_tabButtonManager;			// タブボタン管理クラス
	
	public GameObject[] m_optionWindow;						// オプション内容ウィンドウ

	public ContainerSwitchCtrl[] m_switchCtr;				// コンテナスイッチコントローラー

	public UILabel m_labelEffectInfo;

	private int m_currentResetType;

	#endregion
	
	#region MonoBehaviourメソッド

	/// <summary>
	/// Awake this instance.
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// マルチインスタンスオブジェクトへの参照をキャッシュ
		m_menuDisp = GameObject.Find("MenuCommonDisp").transform.GetSafeComponent<MenuCommonDisp>();
		m_dialog = GameObject.Find("DialogPanelSimple").transform.FindChild("Dialog").GetSafeComponent<SimpleDialogCtrl>();
		// The sound settings component is looked up under the first option window, so
		// m_optionWindow must have at least one element before Awake runs.
		m_soundSetting = m_optionWindow[0].transform.FindChild("VolumeContainer").GetSafeComponent<MenuSoundSetting>();

		// コントローラーコールバックを作成
		for (int i = 0; i < m_switchCtr.Length; i++) {
			// Every switch shares one handler; OnValueChangeSwitch tells them apart by the name of
			// the switch's parent object.
			m_switchCtr[i].m_onChangeValueSw = new EventDelegate(this.OnValueChangeSwitch);
		}

		// オプション内容ウィンドウを切り替えるタブコントロールにコールバック登録
		m_tabButtonManager = transform.FindChild("PanelTab/ContainerTabs").GetComponent<TabButtonManager>();
		m_tabButtonManager.switchEvent = new TabButtonManager.SwitchDelegate(this.OnSwitchTab);
	}
	
	/// <summary>
	/// Start this instance.
	/// 初期化
	/// </summary>
	private void Start()
	{
		// 本フレームコンポーネントの初期化
		m_menuDisp.Init(false, true, true, true);
		
		// 上部メニュー初期化
		m_menuDisp.SetHeaderEpDisp(false);
		m_menuDisp.SetHeaderTpDisp(false);
		m_menuDisp.InitTitle(true, "オプション", true);
	}

	/// <summary>
	/// Raises the enable event.
	/// 有効時
	/// </summary>
	private void OnEnable()
	{
		// オプションデータを更新
		Singleton<OptionMenuData>.GetInstance().UpdateData();
		// スイッチの状態を更新
		this.UpdateSwitch();
	}

	/// <summary>
	/// Raises the disable event.
	/// 無効時
	/// </summary>
	private void OnDisable()
	{
		// オプションデータを保存しておく
		Singleton<OptionMenuData>.GetInstance().SaveData();
	}

	/// <summary>
	/// Raises the application pause event.
	/// アプリポーズ状態変更コールバック
	/// </summary>
	/// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
	private void OnApplicationPause(bool pauseStatus)
	{
		// Saving only on pause, not resume, keeps the settings on disk if the app is killed while
		// in the background.
		if (pauseStatus) {
			Singleton<OptionMenuData>.GetInstance().SaveData();
		}
	}
	
	/// <summary>
	/// Update this instance.
	/// 更新
	/// </summary>
	private void Update()
	{
	}

	#endregion
	
	#region public, protected メソッド

	/// <summary>
	/// スイッチ表示を更新します
	/// </summary>
	private void UpdateSwitch()
	{
		OptionMenuData data = Singleton<OptionMenuData>.GetInstance();

		// Switch slots 0 and 1 are the notification settings and slot 2 onward are the performance
		// effects, so m_switchCtr needs at least swRhythmEffect.Length + 2 entries.
		m_switchCtr[0].valueSw = data.swPnoteByNotice;
		m_switchCtr[1].valueSw = data.swPnoteByApRecover;

		for (int i = 0; i < data.swRhythmEffect.Length; i++) {
			int idx = i + 2;	// 上の項目の分オフセットを加えておく
			m_switchCtr[idx].valueSw = data.swRhythmEffect[i];
		}
	}

	/// <summary>
	/// Raises the switch tab event.
	/// タブ切替
	/// </summary>
	/// <param name="index">Index.</param>
	private void OnSwitchTab(int index)
	{
		foreach (GameObject window in m_optionWindow) {
			window.gameObject.SetActive(false);
		}
		// All windows are hidden first so exactly one stays active; index must be within
		// m_optionWindow.
		m_optionWindow[index].gameObject.SetActive(true);
		m_labelEffectInfo.text = "ここはミュージカルの演出設定をする画面だよ。\n【演出個別設定】の項目をタップすると詳細が出るよ。";
	}

	/// <summary>
	/// Raises the value change switch event.
	/// スイッチ 変化時
	/// </summary>
	public void OnValueChangeSwitch()
	{
		// The handler reads the changed switch from UIProgressBar.current, which is only set while
		// NGUI is dispatching a change, so a call from anywhere else does nothing.
		if (UIProgressBar.current == null) {
			return;
		}

		ContainerSwitchCtrl changeSw = UIProgressBar.current as ContainerSwitchCtrl;
		string switchName = UIProgressBar.current.transform.parent.name;

		Debug.Log("OnValueChangeSwitch:" + switchName);

		OptionMenuData data = Singleton<OptionMenuData>.GetInstance();

		int infoIdx;
		switch (switchName)
		{
			case "SpriteSwitchBase0": data.swPnoteByNotice = changeSw.valueSw; return;
			case "SpriteSwitchBase1": data.swPnoteByApRecover = changeSw.valueSw; return;
			case "SpriteSwitchBase2":
			case "SpriteSwitchBase3":
			case "SpriteSwitchBase4":
				// The digit after "SpriteSwitchBase" gives the switch slot; subtracting 2 maps it
				// to the effect index, e.g. "SpriteSwitchBase3" becomes 3 - 2 = 1, the skill
				// cut-in effect.
				infoIdx = int.Parse(switchName.Substring("SpriteSwitchBase".Length));
				infoIdx -= 2;
				// Turning an effect switch also shows that effect's explanation text.
				this.OnClickInfoInternal(infoIdx);
				data.swRhythmEffect[infoIdx] = changeSw.valueSw;
				return;
		}
	}

	/// <summary>
	/// Raises the click reset event.
	/// 「初期値へ戻す」ボタンのコールバック
	/// </summary>
	public void OnClickReset()
	{
		// どの項目に対するリセットなのかインデックスを取得
		string btnName = UIButtonCustom.current.transform.parent.name;
		// The reset type comes from the digit after "Dialog" in the button parent's name, e.g.
		// "Dialog1" gives 1; a name without a trailing number makes int.Parse throw.
		m_currentResetType = int.Parse(btnName.Substring("Dialog".Length));

		string message;

		switch (m_currentResetType) {
			case 0:	// 演出設定
			// Any type other than 1 is treated as the effect reset, for the message text and for
			// what OnClickResetDialog resets.
			default:
				message = "以下の設定を初期値に戻します。\n【演出設定】\n\nよろしいですか？";
				break;
			case 1:	// 通知設定・サウンド設定
				message = "以下の設定を初期値に戻します。\n【通知設定】\n【サウンド設定】\n\nよろしいですか？";
				break;
		}

		m_dialog.Open(
			"設定リセットの確認", message, SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK),
			false, this.OnClickResetDialog);
	}

	/// <summary>
	/// リセットダイアログ アクション
	/// </summary>
	/// <param name="idx">Index.</param>
	private void OnClickResetDialog(int idx)
	{
		// Index 1 is taken as the OK button of the CANCEL_OK preset.
		if (idx == 1) {
			if (m_currentResetType == 1) {
				// Volume lives in the sound component rather than OptionMenuData, so it has to be
				// reset separately.
				m_soundSetting.ResetVolume();
			}

			// ダイアログで「はい」が押されたらデータを初期化して、表示に反映する
			OptionMenuData data = Singleton<OptionMenuData>.GetInstance();
			data.SetByDefault(m_currentResetType == 1 ? 1 : 2);
			// The switches are refreshed from data after the reset so the display matches the
			// stored values.
			this.UpdateSwitch();
		}
	}

	/// <summary>
	/// Raises the click effect off event.
	/// 「演出カット」ボタンのコールバック
	/// </summary>
	public void OnClickEffectOff()
	{
		m_currentResetType = 0;
		// ダイアログ表示
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> lbtn =
			new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();

		lbtn.Add(
			new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(
				SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
		lbtn.Add(
			new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "演出カット"));

		m_dialog.Open(
			"演出カット確認", 
			"演出をすべてＯＦＦ(シンプル)にすることで、\nミュージカルの動作が軽くなる場合があります。\n\n演出カットを行いますか？\n（標準状態に戻すには、全ての演出をＯＮにしてください）",
		    lbtn, false, this.OnClickEffectOffDialog, null, new Vector2(700, 440));
	}

	/// <summary>
	/// Raises the click effect off dialog event.
	/// 演出カットダイアログ アクション
	/// </summary>
	/// <param name="idx">Index.</param>
	private void OnClickEffectOffDialog(int idx)
	{
		if (idx == 1) {
			// m_currentResetType is set to 0 when the effect-cut dialog opens, so this branch
			// does not depend on earlier reset clicks.
			if (m_currentResetType == 1) {
				m_soundSetting.ResetVolume();
			}

			// ダイアログで「はい」が押されたらデータを初期化して、表示に反映する
			OptionMenuData data = Singleton<OptionMenuData>.GetInstance();
			for (int i = 0; i < data.swRhythmEffect.Length; i++) {
				data.swRhythmEffect[i] = false;
			}

			this.UpdateSwitch();
		}
	}

	/// <summary>
	/// Raises the click info frame event.
	/// 「？」アイコンのコールバック
	/// </summary>
	public void OnClickInfoFrame()
	{
		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false);
		// Same naming rule as OnValueChangeSwitch, but read from the clicked button's own name
		// rather than its parent.
		int infoIdx = int.Parse(UIButton.current.name.Substring("SpriteSwitchBase".Length));
		infoIdx -= 2;

		this.OnClickInfoInternal(infoIdx);
	}

	/// <summary>
	/// 説明文更新
	/// </summary>
	/// <param name="infoIndex">Info index.</param>
	private void OnClickInfoInternal(int infoIndex)
	{
		switch (infoIndex)
		{
			case 0: m_labelEffectInfo.text = "【ソロチャレンジ演出】をOFFにすると、\nソロチャレンジが始まっても背景はいつものままになるよ。";
				break;
			case 1: m_labelEffectInfo.text = "【スキル発動演出】をOFFにすると、\nスキルが発動した時のカットインが表示されなくなるよ。";
				break;
			case 2: m_labelEffectInfo.text = "【エフェクト表示】をOFFにすると、\nタップした時のエフェクトなどミュージカルのエフェクトがシンプルになるよ。";
				break;
			// Index 3 has only a placeholder text.
			case 3: m_labelEffectInfo.text = "---";
				break;
		}
	}


	/// <summary>
	/// Raises the click timing event.
	/// タイミング調整へ遷移
	/// </summary>
	public void OnClickTiming()
	{
		var data = Singleton<Rhythm.RhythmRamData>.GetInstance();
		// Sets the calibration mode before the music-play scene is entered so it opens in timing
		// calibration.
		data.calibrationType = 1;
		m_menuDisp.SetChangeMusicPlay(true);
	}

	#endregion

}
