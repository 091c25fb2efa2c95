/*
 * Scene controller for the mini-drama test. On init it fills the target list from a UTF-8 text
 * file, then hands itself to the scene's MiniDramaTestBaseMain before starting the scene main.
 * That component then reads TgtList to play each entry.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class MiniDramaTestController : SceneCtrlBase
{
	/// ターゲット小劇場データリスト.
	private List<SdCommercialData> m_tgtList = null;
	public List<SdCommercialData> TgtList{ get{ return this.m_tgtList; } }



	protected override void OnRequestScene()
	{
	}

	protected override void OnInitScene()
	{
		this.m_tgtList = null;

		if(this.m_tgtList == null || this.m_tgtList.Count == 0)
		{
			SetTargetListFromFile(ref this.m_tgtList);
		}

		this.SceneMainComponent<MiniDramaTestBaseMain>().SetSceneCtrl(this);

		this.StartSceneMain();
	}



	/// <summary>
	/// Builds a single entry with master_id 0 whose script_list holds every line of the file in
	/// order. The caller's list is replaced with a new one even when it was not null.
	/// </summary>
	public static void SetTargetListFromFile(ref List<SdCommercialData> tgtList_)
	{
		FileInfo tFileInfo = new FileInfo(Application.dataPath + "/User/VelnovanS/Script/MiniDrama/Test/TestMiniDramaScript.txt");
		StreamReader sr_ = new StreamReader(tFileInfo.OpenRead(), Encoding.UTF8);
		string tStr_ = null;
		tgtList_ = new List<SdCommercialData>();

#region TestDataCreate
		SdCommercialData setData = new SdCommercialData();
		setData.master_id = 0;
		setData.script_list = new List<string>();

		while((tStr_ = sr_.ReadLine()) != null)
		{
			setData.script_list.Add(tStr_);
		}

		sr_.Close();

		tgtList_.Add(setData);
#endregion
	}
}
