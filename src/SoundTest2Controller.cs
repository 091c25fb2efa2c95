/*
 * Sound-test screen that lets the user pick a sound archive entry, load its cue sheet, and browse
 * and play each cue through one CriAtomSource. Awake builds the file list from a built-in set,
 * which is replaced by the entries of a JSON file under the persistent data path when that file
 * exists. Common and BGM are always put first, and Awake creates one button per entry. Clicking a
 * button fills the CPK and AWB inputs. The setting button then runs SetupSoundFileData on the
 * selected entry: it downloads and binds the archive if needed, registers the cue sheet and
 * appends its cues to m_soundDataList. The cue list is shown through a wrapping list whose item
 * indexes are mapped back into that list modulo its length.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
public class SoundTest2Controller : MonoBehaviour
{
	/// <summary>
	/// One selectable archive: display title (also used as the cue sheet name), CPK name and
	/// ACB/AWB base path. An empty cpkName means the sheet is not loaded from a CPK here.
	/// </summary>
	private class SoundFileData
	{
		public string title;
		public string cpkName;
		public string awbPath;
		
		public SoundFileData(string t, string c, string a)
		{
			this.title = t;
			this.cpkName = c;
			this.awbPath = a;
		}
	}
	
	/// <summary>
	/// One playable cue: the sheet it belongs to, its cue name, and a "sheet-cue" label for
	/// display.
	/// </summary>
	private class SoundData
	{
		public string cueSheet;
		public string m_cueName;
		public string m_labelName;
		
		public SoundData()
		{
		}
	}
	
	private List<SoundTest2Controller.SoundFileData> m_soundFileList = new List<SoundTest2Controller.SoundFileData>();
	
	private List<SoundTest2Controller.SoundData> m_soundDataList = new List<SoundTest2Controller.SoundData>();
	
	/// <summary>
	/// Stays -1 until a file button is clicked; OnClickSettingCpk does nothing while it is
	/// negative.
	/// </summary>
	private int m_currentFileSelectIndex = -1;
	
	public GameObject m_FileSelectList;
	
	public UIGrid m_FileSelectListGrid;
	
	public GameObject m_SESelectList;
	
	public UIGrid m_SESelectListGrid;
	
	public UILabel m_currentSeLabel;
	
	public UIPanel m_SEPanel;
	
	public GameObject m_SelectListPrefab;
	
	public UIWrapContent BaseWrapContent;
	
	public GameObject m_SelectTab;
	
	public GameObject m_maskObj;
	
	public UILabel m_infoLabel;
	
	public UIInput m_inputCpk;
	
	public UIInput m_inputAwb;
	
	public UIPopupList m_popupListIP;
	
	public CriAtomSource m_CriAtomSource;
	
	/// <summary>
	/// Index into m_soundDataList for the current cue; the cursor and list handlers wrap it into
	/// 0..Count-1.
	/// </summary>
	private int m_currentSeSelectIndex;
	
	/// <summary>
	/// Set by the scroll handler. It makes Update re-wrap the list, and WpOnInitializeItem skips
	/// label updates while it is set.
	/// </summary>
	private bool m_requestOffset;
	
	private void Awake()
	{
		List<SoundTest2Controller.SoundFileData> list = new List<SoundTest2Controller.SoundFileData>();
		list.Add(new SoundTest2Controller.SoundFileData("DramaVoice000", "DramaData000", "drama/voice/DramaVoice000"));
		list.Add(new SoundTest2Controller.SoundFileData("DramaVoice001", "DramaData001", "drama/voice/DramaVoice001"));
		list.Add(new SoundTest2Controller.SoundFileData("SystemVoice000", "SystemVoice000", "SystemVoice000"));
		list.Add(new SoundTest2Controller.SoundFileData("SoloVoice601_000", "SoloVoice601_000", "SoloVoice601"));
		list.Add(new SoundTest2Controller.SoundFileData("SoloVoice701_000", "SoloVoice701_000", "SoloVoice701"));
		this.m_soundFileList = list;
		// If this file exists, its DataList array replaces the built-in list entirely; an entry
		// missing title, cpkName or awbPath makes ToString throw.
		string text = Application.persistentDataPath + "/MusicalTest/SoundTest.json";
		if (File.Exists(text))
		{
			this.m_soundFileList = new List<SoundTest2Controller.SoundFileData>();
			string text2 = string.Empty;
			// The search pattern is the exact file name, so this matches that one file and text2
			// ends up holding its contents.
			string[] files = Directory.GetFiles(Path.GetDirectoryName(text), Path.GetFileName(text));
			string[] array = files;
			for (int i = 0; i < array.Length; i++)
			{
				string path = array[i];
				text2 = File.ReadAllText(path);
			}
			Hashtable hashtable = Dorbetor.NewJSON.JsonDecode(text2) as Hashtable;
			ArrayList arrayList = (ArrayList)hashtable["DataList"];
			for (int j = 0; j < arrayList.Count; j++)
			{
				Hashtable hashtable2 = arrayList[j] as Hashtable;
				this.m_soundFileList.Add(new SoundTest2Controller.SoundFileData(hashtable2["title"].ToString(), hashtable2["cpkName"].ToString(), hashtable2["awbPath"].ToString()));
			}
		}
		// Both are inserted at 0 in this order, so the list starts with Common, then BGM. Their
		// empty cpkName makes SetupSoundFileData skip loading and only look up an already
		// registered sheet.
		this.m_soundFileList.Insert(0, new SoundTest2Controller.SoundFileData("BGM", string.Empty, string.Empty));
		this.m_soundFileList.Insert(0, new SoundTest2Controller.SoundFileData("Common", string.Empty, string.Empty));
		{
			for (int i = 0; i < this.m_soundFileList.Count; i++)
			{
				GameObject gameObject = Object.Instantiate(this.m_SelectListPrefab) as GameObject;
				gameObject.transform.parent = this.m_FileSelectListGrid.transform;
				gameObject.transform.localPosition = default(Vector3);
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				// The button's name is its list index; OnClickCpkFileList parses it back to select
				// the entry.
				gameObject.name = i.ToString();
				gameObject.transform.FindChild("Label").GetComponent<UILabel>().text = this.m_soundFileList[i].title;
				gameObject.GetComponent<UIButton>().onClick.Add(new EventDelegate(new EventDelegate.Callback(this.OnClickCpkFileList)));
				gameObject.GetComponent<UIDragScrollView>().scrollView = gameObject.transform.parent.parent.GetComponent<UIScrollView>();
				gameObject.SetActive(true);
			}
			this.m_FileSelectListGrid.repositionNow = true;
			this.BaseWrapContent.onInitializeItem = new UIWrapContent.OnInitializeItem(this.WpOnInitializeItem);
		}
	}
	
	private void WpOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if (!this.m_requestOffset)
		{
			// Maps a real index to a list index by negating it modulo the count and correcting
			// negatives. With 10 cues, realIndex -3 gives 3, and realIndex 2 gives -2, which
			// becomes 10-2 = 8.
			int num = realIndex * -1 % this.m_soundDataList.Count;
			if (num < 0)
			{
				num = this.m_soundDataList.Count + num;
			}
			go.transform.FindChild("Label").GetComponent<UILabel>().text = this.m_soundDataList[num].m_labelName;
		}
	}
	
	private void Update()
	{
		if (this.m_requestOffset)
		{
			int num = 0;
			num = 0;
			// Calls WrapContent up to 1000 times while the select tab is inactive, and not at all
			// when it is active. The flag is cleared before one last WrapContent, so only that
			// last pass writes labels.
			while (num < 1000 && !this.m_SelectTab.activeSelf)
			{
				this.BaseWrapContent.WrapContent();
				num++;
			}
			this.m_requestOffset = false;
			this.BaseWrapContent.WrapContent();
		}
	}
	
	public void OnClickDispCpkFileList()
	{
		this.m_FileSelectList.SetActive(true);
	}
	
	public void OnClickCpkFileList()
	{
		this.m_currentFileSelectIndex = int.Parse(UIButton.current.transform.name);
		// Entries with a CPK fill in their CPK name and path; Common and BGM put their title in
		// both fields.
		if (this.m_soundFileList[this.m_currentFileSelectIndex].cpkName != string.Empty)
		{
			this.m_inputCpk.@value = this.m_soundFileList[this.m_currentFileSelectIndex].cpkName;
			this.m_inputAwb.@value = this.m_soundFileList[this.m_currentFileSelectIndex].awbPath;
		}
		else
		{
			this.m_inputCpk.@value = this.m_soundFileList[this.m_currentFileSelectIndex].title;
			this.m_inputAwb.@value = this.m_soundFileList[this.m_currentFileSelectIndex].title;
		}
		this.m_FileSelectList.SetActive(false);
	}
	
	public void OnClickDispSeList()
	{
		if (0 < this.m_soundDataList.Count)
		{
			this.m_currentSeSelectIndex = 0;
			this.m_SESelectList.SetActive(true);
			this.m_currentSeLabel.text = this.m_soundDataList[this.m_currentSeSelectIndex].m_labelName;
			UIScrollView component = this.m_SESelectList.transform.FindChild("Panel").GetComponent<UIScrollView>();
			component.ResetPosition();
			component.UpdateScrollbars();
		}
	}
	
	public void OnClickCloseSeList()
	{
		this.m_SESelectList.SetActive(false);
	}
	
	public void OnClickSeList()
	{
		string name = UIButton.current.transform.name;
		this.m_currentSeSelectIndex = int.Parse(name);
		// Applies the same negate-and-wrap mapping as WpOnInitializeItem to the number in the
		// button's name: name 5 with 12 cues gives -5 % 12 = -5, plus 12 = 7.
		this.m_currentSeSelectIndex *= -1;
		this.m_currentSeSelectIndex %= this.m_soundDataList.Count;
		if (this.m_currentSeSelectIndex < 0)
		{
			this.m_currentSeSelectIndex += this.m_soundDataList.Count;
		}
		this.m_CriAtomSource.cueSheet = this.m_soundDataList[this.m_currentSeSelectIndex].cueSheet;
		this.m_CriAtomSource.cueName = this.m_soundDataList[this.m_currentSeSelectIndex].m_cueName;
		this.m_currentSeLabel.text = this.m_soundDataList[this.m_currentSeSelectIndex].m_labelName;
		this.m_CriAtomSource.Play();
	}
	
	public void OnClickPlay()
	{
		// Replays the current cue without touching the label.
		this.m_CriAtomSource.cueSheet = this.m_soundDataList[this.m_currentSeSelectIndex].cueSheet;
		this.m_CriAtomSource.cueName = this.m_soundDataList[this.m_currentSeSelectIndex].m_cueName;
		this.m_CriAtomSource.Play();
	}
	
	public void OnClickStop()
	{
		this.m_CriAtomSource.Stop();
	}
	
	public void OnClickCursorL()
	{
		this.OnClickCursorInternal(-1);
	}
	
	public void OnClickCursorR()
	{
		this.OnClickCursorInternal(1);
	}
	
	private void OnClickCursorInternal(int vec)
	{
		// Steps one cue and wraps both ways. With 5 cues, index 0 minus 1 gives -1 % 5 = -1, which
		// becomes 4; index 4 plus 1 gives 0.
		this.m_currentSeSelectIndex = (this.m_currentSeSelectIndex + vec) % this.m_soundDataList.Count;
		if (this.m_currentSeSelectIndex < 0)
		{
			this.m_currentSeSelectIndex += this.m_soundDataList.Count;
		}
		this.m_CriAtomSource.cueSheet = this.m_soundDataList[this.m_currentSeSelectIndex].cueSheet;
		this.m_CriAtomSource.cueName = this.m_soundDataList[this.m_currentSeSelectIndex].m_cueName;
		this.m_currentSeLabel.text = this.m_soundDataList[this.m_currentSeSelectIndex].m_labelName;
		this.m_CriAtomSource.Play();
	}
	
	public void OnClickSettingCpk()
	{
		if (this.m_currentFileSelectIndex < 0 || this.m_soundFileList.Count == 0)
		{
			return;
		}
		// A sheet whose title is already in the cue list is not loaded or appended a second time.
		// OnClickClearSeList empties the list so it can be loaded again.
		if (null != this.m_soundDataList.Find((SoundTest2Controller.SoundData item) => item.cueSheet == this.m_soundFileList[this.m_currentFileSelectIndex].title))
		{
			return;
		}
		base.StartCoroutine(this.SetupSoundFileData(this.m_soundFileList[this.m_currentFileSelectIndex]));
	}
	
	public void OnClickClearSeList()
	{
		this.m_soundDataList.Clear();
	}
	
	public void OnValueChangeScroll()
	{
		// Scroll range in pixels is 60 per cue beyond the first 8: 20 cues give 720, and 8 or
		// fewer give 0. The panel moves by the bar's fraction of that range and the clip offset
		// moves the opposite way.
		float num = (float)(this.m_soundDataList.Count - 8) * 60f;
		if (num < 0f)
		{
			num = 0f;
		}
		float num2 = UIProgressBar.current.@value * num;
		this.m_SEPanel.transform.localPosition = new Vector3(-200f, num2, 0f);
		this.m_SEPanel.clipOffset = new Vector2(0f, -num2);
		this.m_requestOffset = true;
	}
	
	private IEnumerator SetupSoundFileData(SoundTest2Controller.SoundFileData sfd)
	{
		// The popup's selected position picks the server address; any other position leaves
		// Boot.ip_addr as it was.
		switch (this.m_popupListIP.items.IndexOf(this.m_popupListIP.@value))
		{
		case 0:
			Boot.ip_addr = Boot.intra_ip_addr;
			break;
		case 1:
			Boot.ip_addr = Boot.intra_2_ip_addr;
			break;
		case 2:
			Boot.ip_addr = Boot.cloud_ip_addr;
			break;
		case 3:
			Boot.ip_addr = Boot.qa_ip_addr;
			break;
		}
		AdxFileManager.GetInstance(true).SetupIP(Boot.ip_addr);
		this.m_maskObj.SetActive(true);
		this.m_infoLabel.text = "データロード中\n（5分以上かかるなら多分エラーか設定間違い）";
		string cpkName = sfd.cpkName;
		// A sheet with a CPK goes through check, download if absent, and bind, each polled once
		// per frame until done. It is then registered from the bound archive under its title.
		if (cpkName != string.Empty)
		{
			AdxFileManager.GetInstance(true).CheckExistCpkFile(cpkName);
			while (!AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll())
			{
				yield return null;
			}
			if (!AdxFileManager.GetInstance(true).IsExsitCpkFile(cpkName))
			{
				AdxFileManager.GetInstance(true).StartDownLoadCpkFile(cpkName);
				while (!AdxFileManager.GetInstance(true).IsFinishInstallCpkFileAll())
				{
					yield return null;
				}
			}
			AdxFileManager.GetInstance(true).BindCpkFile(cpkName, 0);
			while (!AdxFileManager.GetInstance(true).IsBindCpkFileAll())
			{
				yield return null;
			}
			CriAtom.AddCueSheet(sfd.title, sfd.awbPath + ".acb", sfd.awbPath + ".awb", AdxFileManager.GetInstance(true).GetBinder());
		}
		// Sheets without a CPK, such as Common and BGM, must already be registered under their
		// title. If the sheet or its ACB is missing, a failure message shows for two seconds.
		CriAtomCueSheet cacs = CriAtom.GetCueSheet(sfd.title);
		if (null != cacs && null != cacs.acb)
		{
			CriAtomEx.CueInfo[] cueInfoList = cacs.acb.GetCueInfoList();
			for (int i = 0; i < cueInfoList.Length; i++)
			{
				SoundTest2Controller.SoundData soundData = new SoundTest2Controller.SoundData();
				soundData.cueSheet = sfd.title;
				string labelName = sfd.title + "-" + cueInfoList[i].name;
				soundData.m_cueName = cueInfoList[i].name;
				soundData.m_labelName = labelName;
				this.m_soundDataList.Add(soundData);
			}
			// New cues go to the end of the list; the grid is repositioned and the mask is removed
			// one frame later.
			this.m_SESelectListGrid.repositionNow = true;
			yield return null;
		}
		else
		{
			this.m_infoLabel.text = "データロードに失敗しました";
			yield return new WaitForSeconds(2f);
		}
		this.m_maskObj.SetActive(false);
		yield break;
	}
}
