/*
 * Runs a rhythm-game test menu: it fills its controls from the shared Singleton<RhythmTestData>
 * settings, writes changes back into them, and then either loads the Rhythm scene or shows timing
 * info for the chosen chart. The chart file name is rebuilt from five popups on each change, and
 * each rebuild starts checkConfigData, which binds the needed CPK archives and sets the new-mode
 * toggle from the chart's config. loadMusicData binds the same archives and registers solo voice
 * archive versions. For info only, it then converts the chart, stores its times in CurrentInfo and
 * unbinds the archives. Scrollbars map their 0 to 1 value to offset, start time and seed through
 * fixed ratios.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Rhythm
{
	public class RhythmTestData : Singleton<RhythmTestData>{
		public bool isEnable = false;
		/// <summary>
		/// Rebuilt by OnValueChangePopup; its first eight characters choose the CPK archives and
		/// the config file.
		/// </summary>
		public string playFileName = "m_100111.json";
		/// <summary>
		/// Set from the start-time scrollbar in the range 0 to 300, and by OnClickFrameSet in whole
		/// seconds taken from millisecond chart times.
		/// </summary>
		public long startTime = 0;
		public int randomSeed = 0;

		public bool noDead = false;
		public bool noSkill = true;
		public bool autoPlay = false;
		public bool noSolo = false;
		public bool quickPlay = false;
		public int simulatePlayNum = 10;
		public SelMusicalManager.SimulateType simulatePlayType = SelMusicalManager.SimulateType.NO;
		public bool dispInfo = false;
		public bool isDebugDisp = false;

		public bool cloudFlag = false;
		public OptionMenuData.RhythmQuality rhythmQuality = 0;

		public bool isDummyJacketAndBg;

		public int seggment = 1;

		/// <summary>
		/// Stays all empty until OnClickStartTest stores the five popup values; Start restores them
		/// only when the first one is non-empty.
		/// </summary>
		public string[] popupVal = {"","","","",""};

		public bool newmode = true;

		/// <summary>
		/// Replaced on test start by an array of only the positive combo labels, so its length can
		/// be anything from 0 to 4.
		/// </summary>
		public int[] comboBorder = new int[4];

		public int[] damageList = { 250, 250, 250, 250 };

		public int mainCharaId = 1;
		public int soloVoiceId = 601;
		public int soloVoiceNum = 1;
	}

	/// <summary>
	/// Chart times read by loadMusicData, in milliseconds, since the info dialog and
	/// OnClickFrameSet both divide them by 1000 to get seconds. m_partBorder holds the B and C part
	/// starts.
	/// </summary>
	class CurrentInfo
	{
		public int m_maxChipNum = 0;
		public int m_mcMaxChipNum = 0;
		public long m_mcStartTime = 0;
		public long m_mcEndTime = 0;
		public long m_mcVoiceTime = 0;
		public long[] m_partBorder = new long[2];

	}

	public class RhythmTestController : MonoBehaviour
	{

		/// <summary>
		/// Popups 0 and 1 add their item index plus one to the file name, popup 2 adds its text,
		/// and popups 3 and 4 add their parsed number; popup 1 also sets the segment in new mode.
		/// </summary>
		UIPopupList[] m_popupFile = new UIPopupList[5];
		CurrentInfo m_currentInfo;

		UILabel m_labelFileName;

		UIScrollBar m_scrolOffsetTime;
		UILabel m_labelOffsetTime;

		UIScrollBar m_scrolStartTime;
		UILabel m_labelStartTime;

		UIScrollBar m_scrolRamdomSeed;
		UILabel m_labelRamdomSeed;

		UIToggle m_toggleNoDamage;
		UIToggle m_toggleNoSkill;
		UIToggle m_toggleAutoPlay;
		UIToggle m_toggleNoSolo;
		UIToggle m_toggleCloud;
		UIToggle m_toggleLowQA;
		UIToggle m_toggleNewMode;
		UIInput m_inputCharaId;
		UIInput m_inputSoloID;
		UIInput m_inputSoloNum;

		/// <summary>
		/// The first dialog shows the chart info text; the second hosts the character and solo
		/// voice inputs that Awake finds under it.
		/// </summary>
		SimpleDialogCtrl m_simpleDialogCtrl;
		SimpleDialogCtrl m_simpleDialogCtrl2;
		List<UILabel> m_ComboLabelList = new List<UILabel>();

		GameObject	m_panelMask;

		bool editFlag = true;

		/// <summary>
		/// Bar value times ratio gives the stored number: offset maps to -1000 to 1000 around the
		/// 0.5 center, start time to 0 to 300 and seed to 0 to 1000. Example: the offset bar at
		/// 0.75 gives round(2000 × 0.25) = 500.
		/// </summary>
		float OffsetTimeValRatio = 2000;
		float StartTimeValRatio = 300;
		float RamdomSeedValRatio = 1000;

		RhythmController.MusicDataConverter m_musicDataConverter = new RhythmController.MusicDataConverter();

		/// <summary>
		/// Resolves every control by its child path, so a renamed child makes FindChild return null
		/// and the GetComponent call on it throw.
		/// </summary>
		void Awake()
		{
			for (int i = 0; i < m_popupFile.Length; i++) {
				m_popupFile[i] = transform.FindChild ("PanelPopup" + i.ToString () + "/PopupMenu").GetComponent<UIPopupList> ();
			}

			m_labelFileName = transform.FindChild ("ButtonPlay/LabelFileName").GetComponent<UILabel> ();

			m_scrolOffsetTime = transform.FindChild ("ScrollBarOffset").GetComponent<UIScrollBar> ();
			m_labelOffsetTime = transform.FindChild ("ScrollBarOffset/LabelNum").GetComponent<UILabel> ();

			m_scrolStartTime = transform.FindChild ("ScrollBarStartTime").GetComponent<UIScrollBar> ();
			m_labelStartTime = transform.FindChild ("ScrollBarStartTime/LabelNum").GetComponent<UILabel> ();

			m_scrolRamdomSeed = transform.FindChild ("ScrollBarRamdom").GetComponent<UIScrollBar> ();
			m_labelRamdomSeed = transform.FindChild ("ScrollBarRamdom/LabelNum").GetComponent<UILabel> ();

			m_toggleNoDamage = transform.FindChild ("ToggleNoDamage").GetComponent<UIToggle> ();
			m_toggleNoSkill = transform.FindChild ("ToggleNoSkill").GetComponent<UIToggle> ();
			m_toggleAutoPlay = transform.FindChild ("ToggleAutoPlay").GetComponent<UIToggle> ();
			m_toggleNoSolo = transform.FindChild ("ToggleSolo").GetComponent<UIToggle> ();
			m_toggleCloud = transform.FindChild ("ToggleCloud").GetComponent<UIToggle> ();
			m_toggleLowQA = transform.FindChild ("ToggleLowQA").GetComponent<UIToggle> ();
			m_toggleNewMode = transform.FindChild ("ToggleNewMode").GetComponent<UIToggle> ();

			m_simpleDialogCtrl = transform.FindChild ("DialogPanelSimple/Dialog").GetComponent<SimpleDialogCtrl> ();
			m_simpleDialogCtrl2 = transform.FindChild ("DialogPanelSimple2/Dialog").GetComponent<SimpleDialogCtrl> ();

			m_inputCharaId = m_simpleDialogCtrl2.transform.FindChild ("ContainerOption/InputCharaID").GetComponent<UIInput> ();
			m_inputSoloID = m_simpleDialogCtrl2.transform.FindChild ("ContainerOption/InputSoloID").GetComponent<UIInput> ();
			m_inputSoloNum = m_simpleDialogCtrl2.transform.FindChild ("ContainerOption/InputSoloNum").GetComponent<UIInput> ();

			m_panelMask = transform.FindChild ("PanelMask").gameObject;

			for (int i = 1; i <= 4; i++) {
				m_ComboLabelList.Add (transform.FindChild ("ComboList/Combo" + i.ToString () + "/EditBase/Label").GetComponent<UILabel> ());
			}
			{
				UITexture texture = transform.FindChild ("_Texture").GetComponent<UITexture> ();
				texture.mainTexture = null;
				new TextureAssetCallBack(ref texture, "a_1016");
			}
			{
				UITexture texture = transform.FindChild ("PanelMask/_Texture").GetComponent<UITexture> ();
				texture.mainTexture = null;
				new TextureAssetCallBack(ref texture, "icon_a_1004");
			}
		}

		/// <summary>
		/// Relies on Awake having found the controls. Pushes the stored values into them, then
		/// rebuilds the file name, which also starts the config check, and recolors the combo
		/// boxes.
		/// </summary>
		void Start ()
		{
			Singleton<RhythmTestData>.GetInstance().isEnable = true;

			// Inverse of OnValueChangeScroll: a saved offset of -500 puts the bar at 0.25.
			m_scrolOffsetTime.value = Singleton<RhythmRamData>.GetInstance().saveOffset / OffsetTimeValRatio + 0.5f;
			m_scrolStartTime.value = Singleton<RhythmTestData>.GetInstance().startTime / StartTimeValRatio;
			m_scrolRamdomSeed.value = Singleton<RhythmTestData>.GetInstance().randomSeed / RamdomSeedValRatio;

			m_toggleNoDamage.value = Singleton<RhythmTestData>.GetInstance().noDead;
			m_toggleNoSkill.value = Singleton<RhythmTestData>.GetInstance().noSkill;
			m_toggleAutoPlay.value = Singleton<RhythmTestData>.GetInstance().autoPlay;
			m_inputCharaId.value = Singleton<RhythmTestData>.GetInstance().mainCharaId.ToString();
			m_inputSoloID.value = Singleton<RhythmTestData>.GetInstance().soloVoiceId.ToString();
			m_inputSoloNum.value = Singleton<RhythmTestData>.GetInstance().soloVoiceNum.ToString();
			m_toggleNoSolo.value = Singleton<RhythmTestData>.GetInstance().noSolo;
			m_toggleCloud.value = Singleton<RhythmTestData>.GetInstance().cloudFlag;
			// The toggle shows on for any quality other than HIGH.
			m_toggleLowQA.value = (Singleton<RhythmTestData>.GetInstance().rhythmQuality!=OptionMenuData.RhythmQuality.HIGH);

			// Popup values are restored only after an earlier OnClickStartTest has saved them;
			// otherwise the popups keep their own values.
			if (Singleton<RhythmTestData>.GetInstance ().popupVal [0] != "") {
				for (int i = 0; i < m_popupFile.Length; i++) {
					m_popupFile [i].value = Singleton<RhythmTestData>.GetInstance ().popupVal [i];
				}
			}
			OnValueChangePopup ();
			OnChangePresentText ();
		}
		
		void Update ()
		{
			// Polled every frame, so the combo edit colliders follow the drop-down list's presence
			// without any event.
			checkPresentEdit ();
		}

		///
		/// スクロールの値が変更された時
		/// 
		public void OnValueChangeScroll()
		{

			// All three bars share this handler, so UIProgressBar.current tells which one changed.
			if (UIProgressBar.current == m_scrolOffsetTime) {

				Singleton<RhythmRamData>.GetInstance().saveOffset = 
					Mathf.RoundToInt(OffsetTimeValRatio*(m_scrolOffsetTime.value-0.5f));
				m_labelOffsetTime.text = Singleton<RhythmRamData>.GetInstance().saveOffset.ToString();

			} else if (UIProgressBar.current == m_scrolStartTime) {

				Singleton<RhythmTestData>.GetInstance().startTime = 
					Mathf.RoundToInt(StartTimeValRatio*m_scrolStartTime.value);
				m_labelStartTime.text = Singleton<RhythmTestData>.GetInstance().startTime.ToString();

			} else if (UIProgressBar.current == m_scrolRamdomSeed) {

				Singleton<RhythmTestData>.GetInstance().randomSeed = 
					Mathf.RoundToInt(RamdomSeedValRatio*m_scrolRamdomSeed.value);
				m_labelRamdomSeed.text = Singleton<RhythmTestData>.GetInstance().randomSeed.ToString();
			}
		}

		/// <summary>
		/// Buttons are told apart by their own and their parent's names. ButtonClear resets,
		/// ButtonL adds one unit and any other button subtracts one, because a step of 1/ratio
		/// moves the rounded value by exactly 1. The seed bar's ButtonRamdom picks 1 to 999, since
		/// the integer Random.Range excludes 1000.
		/// </summary>
		public void OnClickScrollCursor(){
		
			if (UIButton.current.transform.parent.name == "ScrollBarOffset") {
				if (UIButton.current.transform.name == "ButtonClear") {
					m_scrolOffsetTime.value = 0.5f;
				} else {
					float val = (UIButton.current.transform.name == "ButtonL")?1:-1;
					val *= (1/OffsetTimeValRatio);
					m_scrolOffsetTime.value += val;
				}
			} else if (UIButton.current.transform.parent.name == "ScrollBarStartTime") {
				if (UIButton.current.transform.name == "ButtonClear") {
					m_scrolStartTime.value = 0;
				} else {
					float val = (UIButton.current.transform.name == "ButtonL")?1:-1;
					val *= (1/StartTimeValRatio);
					m_scrolStartTime.value += val;
				}
			} else if (UIButton.current.transform.parent.name == "ScrollBarRamdom") {
				if (UIButton.current.transform.name == "ButtonClear") {
					m_scrolRamdomSeed.value = 0;
				} else if(UIButton.current.transform.name == "ButtonRamdom") {
					m_scrolRamdomSeed.value = Random.Range(1,1000)/RamdomSeedValRatio;
				} else {
					float val = (UIButton.current.transform.name == "ButtonL")?1:-1;
					val *= (1/RamdomSeedValRatio);
					m_scrolRamdomSeed.value += val;
				}
			}
		}

		/// <summary>
		/// Disables the combo edit colliders while any of PanelPopup0 to PanelPopup4 has a child
		/// named "Drop-down List", and enables them again once none has.
		/// </summary>
		public void checkPresentEdit()
		{
			bool f = true;
			for (int i = 0; i < 5; i++) {
				if (transform.Find ("PanelPopup" + i.ToString () + "/Drop-down List") != null) {
					f = false;
					break;
				}
			}

			for (int i = 0; i < m_ComboLabelList.Count; i++) {
				transform.FindChild ("ComboList/Combo" + (i+1).ToString () + "/EditBase").GetComponent<BoxCollider> ().enabled = f;
			}
		}

		// ポップアップ
		public void OnValueChangePopup()
		{
			// Example: popups 3 and 4 reading "1", popup 2 reading "00", and popups 0 and 1 on
			// their first items give m_ + 1 + 00 + 1 + 1 + 1 = m_100111.json. int.Parse drops
			// leading zeros, and a value missing from its items gives index -1, written as 0.
			Singleton<RhythmTestData>.GetInstance().playFileName = "m_";
			Singleton<RhythmTestData>.GetInstance().playFileName += int.Parse(m_popupFile[3].value).ToString();
			Singleton<RhythmTestData>.GetInstance().playFileName += m_popupFile[2].value;
			Singleton<RhythmTestData>.GetInstance().playFileName += int.Parse(m_popupFile[4].value).ToString();
			Singleton<RhythmTestData>.GetInstance().playFileName += (m_popupFile[0].items.IndexOf(m_popupFile[0].value) + 1).ToString();
			Singleton<RhythmTestData>.GetInstance().playFileName += (m_popupFile[1].items.IndexOf(m_popupFile[1].value) + 1).ToString();
			Singleton<RhythmTestData>.GetInstance().playFileName += ".json";

			m_labelFileName.text = Singleton<RhythmTestData>.GetInstance().playFileName;
			// Re-checks the archives and config for the new name, which updates the new-mode
			// toggle.
			StartCoroutine(checkConfigData());
		}

		public void OnValueChangePopupByMainChara()
		{
			// Only item indexes 1 to 7 are copied into the character ID input; index 0, a larger
			// index, or -1 for a value not in the list leave it unchanged.
			var index = UIPopupList.current.items.IndexOf(UIPopupList.current.value);
			if (index > 0 && index <= 7) {
				m_inputCharaId.value = index.ToString();
			}
		}

		///
		/// テスト開始ボタンが押された時
		/// 
		public void OnClickStartTest()
		{
			// Rebuilding first keeps playFileName matched to the popups even if no change event
			// ran.
			OnValueChangePopup ();
			Singleton<RhythmTestData>.GetInstance ().noDead = m_toggleNoDamage.value;
			Singleton<RhythmTestData>.GetInstance ().noSkill = m_toggleNoSkill.value;
			Singleton<RhythmTestData>.GetInstance ().autoPlay = m_toggleAutoPlay.value;
			Singleton<RhythmTestData>.GetInstance ().newmode = m_toggleNewMode.value;

			// int.Parse throws on non-numeric input, which stops the start before the scene load.
			Singleton<RhythmTestData>.GetInstance ().mainCharaId = int.Parse(m_inputCharaId.value);
			Singleton<RhythmTestData>.GetInstance ().soloVoiceId = int.Parse(m_inputSoloID.value);
			Singleton<RhythmTestData>.GetInstance ().soloVoiceNum = int.Parse(m_inputSoloNum.value);
			if (Singleton<RhythmTestData> .GetInstance ().newmode) {
				// In new mode the segment is popup 1's item index plus one, the same digit that
				// ends the file name; otherwise it is fixed at 1.
				Singleton<RhythmTestData>.GetInstance ().seggment = m_popupFile [1].items.IndexOf (m_popupFile [1].value) + 1;
			} else {
				Singleton<RhythmTestData>.GetInstance ().seggment = 1;
			}
			Singleton<RhythmTestData>.GetInstance ().rhythmQuality = (m_toggleLowQA.value ? OptionMenuData.RhythmQuality.LOW : 0);
			Singleton<RhythmTestData>.GetInstance ().noSolo = m_toggleNoSolo.value;
			Singleton<RhythmTestData>.GetInstance ().cloudFlag = m_toggleCloud.value;
			for (int i = 0; i < m_popupFile.Length; i++) {
				Singleton<RhythmTestData>.GetInstance ().popupVal [i] = m_popupFile [i].value;
			}
			// This counts the positive borders and then copies only those, in order, skipping
			// non-positive entries.
			int num = 0;
			for (int i = 0; i < m_ComboLabelList.Count; i++) {
				if (int.Parse (m_ComboLabelList [i].text) > 0) {
					num++;
				}
			}
			// Example: labels 100, 0, -5 and 300 give a count of 2 and a comboBorder of [100,
			// 300].
			int[] comboList = new int[num];
			for (int i = 0, j = 0; i < m_ComboLabelList.Count; i++) {
				if (int.Parse (m_ComboLabelList [i].text) > 0) {
					comboList[j++] = int.Parse (m_ComboLabelList [i].text);
				}
			}
			Singleton<RhythmTestData>.GetInstance ().comboBorder = comboList;

			// This path ends in a scene load rather than returning here, so the mask is never
			// hidden again.
			m_panelMask.gameObject.SetActive(true);
			StartCoroutine(loadMusicData(true));

		}

		///
		/// 情報ボタンが押された時
		/// 
		public void OnClickInfo()
		{
			// Only the cloud flag is copied, because loadMusicData picks the server address from
			// it.
			Singleton<RhythmTestData>.GetInstance ().cloudFlag = m_toggleCloud.value;
			StartCoroutine(loadMusicData(false));
		}

		///
		/// カメラの情報ボタンが押された時
		/// 
		public void OnClickInfo2()
		{
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>> buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>>();
			buttonList.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

			// The message is empty because this dialog's body holds the option inputs.
			m_simpleDialogCtrl2.Open("インフォ",string.Empty,buttonList,true,null,null,new Vector2(670,500));
		}

		///
		/// カメラの開始時間が設定ボタンが押された時
		/// 
		public void OnClickFrameSet(){
			// Does nothing until an info request has filled m_currentInfo.
			if (m_currentInfo == null) {
				return;
			}
			int val = 0;
			if (UIButton.current.name == "ButtonA") {
				// The long is cast to int before dividing, so milliseconds become whole seconds.
				// Example: 45000 ms gives 45 and a bar value of 0.15, which maps back to a start
				// time of 45 at the 300 ratio.
				val = (int)m_currentInfo.m_mcStartTime / 1000;
			} else if (UIButton.current.name == "ButtonB") {
				val = (int)m_currentInfo.m_partBorder[0] / 1000;
			} else if (UIButton.current.name == "ButtonC") {
				val = (int)m_currentInfo.m_partBorder[1] / 1000;
			}
			m_scrolStartTime.value = val / StartTimeValRatio;
		}

		public void OnChangePresentText()
		{
			for (int i = 0; i < m_ComboLabelList.Count; i++) {
				// Numeric text at or below zero is grayed, like the entries OnClickStartTest
				// leaves out of comboBorder; anything else, including text the pattern rejects,
				// stays white.
				if (Regex.IsMatch (m_ComboLabelList [i].text, @"^[-+]?[0-9]*\.?[0-9]+$") && int.Parse (m_ComboLabelList [i].text) <= 0) {
					transform.FindChild ("ComboList/Combo" + (i+1).ToString () + "/Sprite").GetComponent<UISprite> ().color = Color.gray;
				} else {
					transform.FindChild ("ComboList/Combo" + (i+1).ToString () + "/Sprite").GetComponent<UISprite> ().color = Color.white;
				}
			}
		}

		IEnumerator checkConfigData()
		{
			// The address must be set before any archive check, because the file manager is set up
			// with it.
			Boot.ip_addr = (!Singleton<RhythmTestData>.GetInstance().cloudFlag) ? Boot.intra_ip_addr : Boot.cloud_ip_addr;
			AdxFileManager.GetInstance ().SetupIP (Boot.ip_addr);

			string cpkName_prefix = "";
			var fileNamePrefix = Singleton<RhythmTestData>.GetInstance().playFileName.Substring(0, "m_100111".Length);
			RhythmSoundController.MakeCpkFileName(fileNamePrefix, ref cpkName_prefix);
			var cpkNum = 1;
			// Only this prefix spans two archives, with the suffixes _000 and _001; every other
			// prefix uses _000 alone.
			if (cpkName_prefix == "RhythmDL_3002")cpkNum = 2;
			for (int i = 0; i < cpkNum; i++) {
				var cpkName = cpkName_prefix + "_" + i.ToString ("000");
				AdxFileManager.GetInstance ().CheckExistCpkFile (cpkName);
				// Each stage is polled once a frame. An archive is downloaded only when the check
				// finds it missing, and it is then bound at slot i.
				while (!AdxFileManager.GetInstance ().IsFinishCheckExistCpkFileAll ()) {
					yield return null;
				}

				if (!AdxFileManager.GetInstance ().IsExsitCpkFile (cpkName)) {
					AdxFileManager.GetInstance ().StartDownLoadCpkFile (cpkName);
					while (!AdxFileManager.GetInstance ().IsFinishInstallCpkFileAll ()) {
						yield return null;
					}
				}
				AdxFileManager.GetInstance ().BindCpkFile (cpkName, i);

				while (!AdxFileManager.GetInstance ().IsBindCpkFileAll ()) {
					yield return null;
				}

			}


			// The last character is replaced by 1, so a prefix of m_100113 reads
			// music/m_100111_config.json.
			var name = fileNamePrefix.Substring(0, fileNamePrefix.Length - 1)+"1";
			string filePath = "music/" + name + "_config.json";
			// A missing or empty config turns new mode off. A version above 0 turns it on, and a
			// config without a version key leaves the toggle unchanged.
			if (AdxFileManager.GetInstance ().GetBinder ().GetFileSize (filePath) > 0) {
				JsonFileLoder jfl = new JsonFileLoder ();
				Hashtable m_configData = null;
				yield return StartCoroutine (jfl.RequestLoadByCpk (filePath));
				// Skips the UI update if this controller was destroyed while the load was pending.
				if (this != null) {
					m_configData = jfl.m_decodeData as Hashtable;
					if (m_configData.ContainsKey ("version")) {
						if (int.Parse ((string)m_configData ["version"]) > 0) {
	
							m_toggleNewMode.value = true;
						} else {
							m_toggleNewMode.value = false;
						}
					}
				}
			} else {
				m_toggleNewMode.value = false;
			}
		}

		// 楽曲データを取得する
		IEnumerator loadMusicData(bool isGotoRhythm)
		{
			// Binds the same archives as checkConfigData. The info path unbinds them at the end,
			// and the start path leaves them bound when the Rhythm scene loads.
			Boot.ip_addr = (!Singleton<RhythmTestData>.GetInstance().cloudFlag) ? Boot.intra_ip_addr : Boot.cloud_ip_addr;
			AdxFileManager.GetInstance ().SetupIP (Boot.ip_addr);

			string cpkName_prefix = "";
			var fileNamePrefix = Singleton<RhythmTestData>.GetInstance().playFileName.Substring(0, "m_100111".Length);
			RhythmSoundController.MakeCpkFileName(fileNamePrefix, ref cpkName_prefix);
			var cpkNum = 1;
			if (cpkName_prefix == "RhythmDL_3002")cpkNum = 2;
			for (int i = 0; i < cpkNum; i++) {
				var cpkName = cpkName_prefix + "_" + i.ToString ("000");
				AdxFileManager.GetInstance ().CheckExistCpkFile (cpkName);
				while (!AdxFileManager.GetInstance ().IsFinishCheckExistCpkFileAll ()) {
					yield return null;
				}

				if (!AdxFileManager.GetInstance ().IsExsitCpkFile (cpkName)) {
					AdxFileManager.GetInstance ().StartDownLoadCpkFile (cpkName);
					while (!AdxFileManager.GetInstance ().IsFinishInstallCpkFileAll ()) {
						yield return null;
					}
				}
				AdxFileManager.GetInstance ().BindCpkFile (cpkName, i);

				while (!AdxFileManager.GetInstance ().IsBindCpkFileAll ()) {
					yield return null;
				}

			}

			// Registers one archive version per solo voice part: ID 601 with two parts gives IDs
			// 6010 and 6011 and the files SoloVoice601_000 and SoloVoice601_001. A count of 0
			// registers none.
			for (int i = 0; i < Singleton<RhythmTestData>.GetInstance().soloVoiceNum; i++) {
				MasterData.CpkVersion cpk = new MasterData.CpkVersion();
				cpk.id = Singleton<RhythmTestData>.GetInstance().soloVoiceId * 10 + i;
				cpk.active_flg = true;
				cpk.cpk_file_name = "SoloVoice" + Singleton<RhythmTestData>.GetInstance().soloVoiceId + "_"+i.ToString("000");
				cpk.start_date = Utility.UnixEpoch.ToString();
				cpk.end_date = "2036-01-01 00:00:00";

				Singleton<MasterStatus> .GetInstance().SetCpkFileVersion(cpk);
			}

			if (isGotoRhythm) {
				Application.LoadLevel("Rhythm");
			} else {
				// Converts the chart only to read its data; the m_isLocal result is shown in the
				// dialog.
				yield return StartCoroutine(m_musicDataConverter.Convert(this, fileNamePrefix, true, MusicalData.Segment.NO, false));
				var jdata = m_musicDataConverter.m_musicData;

				m_currentInfo = new CurrentInfo();
				// Keys absent from the chart leave their times at 0, and the dialog then shows 0
				// seconds for them.
				if (jdata.ContainsKey ("mcStartTime")) {
					m_currentInfo.m_mcStartTime = long.Parse ((string)jdata ["mcStartTime"]);
					m_currentInfo.m_mcEndTime = long.Parse ((string)jdata ["mcEndTime"]);
					m_currentInfo.m_mcVoiceTime = long.Parse ((string)jdata ["mcVoiceTime"]);
				}
				if (jdata.ContainsKey ("partBorderAB")) {
					m_currentInfo.m_partBorder [0] = long.Parse ((string)jdata ["partBorderAB"]);
					m_currentInfo.m_partBorder [1] = long.Parse ((string)jdata ["partBorderBC"]);
				}
				var buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>>();
				buttonList.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
				var massage = "\nローカルファイル：" + ((!m_musicDataConverter.m_isLocal)?"×":"○") + "\n\n";
				massage += "ソロパート開始時間：" + ((float)m_currentInfo.m_mcStartTime / 1000f) + "秒\n\n";
				massage += "Bパート開始時間：" + ((float)m_currentInfo.m_partBorder [0] / 1000f) + "秒\n\n";
				massage += "Cパート開始時間：" + ((float)m_currentInfo.m_partBorder [1] / 1000f) + "秒\n";
				m_simpleDialogCtrl.Open("インフォ",massage,buttonList,true,null,null,new Vector2(670,400));
				m_panelMask.gameObject.SetActive(false);

				// Releases the archives bound above, since the info path does not go on to play
				// the chart.
				for (int i = 0; i < cpkNum; i++) {
					var cpkName = cpkName_prefix + "_" + i.ToString ("000");
					AdxFileManager.GetInstance ().UnblindCpk (cpkName);
				}
			}
		}
	}
}
