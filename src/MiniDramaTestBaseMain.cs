/*
 * Plays the controller's queued mini-drama entries in order. Start sets up the MiniDramaBaseMain
 * child with the first entry, and each finish callback drops that entry and starts the next.
 * SetSceneCtrl must run before Start.
 */
using UnityEngine;

public class MiniDramaTestBaseMain : MonoBehaviour
{
	/// コントローラー.
	private MiniDramaTestController m_sceneCtrl;
	private MiniDramaBaseMain m_ctrl;



	public void SetSceneCtrl(MiniDramaTestController ctrl_)
	{
		this.m_sceneCtrl = ctrl_;
	}
	
	void Start()
	{
		this.m_ctrl = this.transform.SafeFind("MiniDramaBase").GetSafeComponent<MiniDramaBaseMain>();

		if(this.m_sceneCtrl.TgtList == null)
		{
			this.gameObject.SetActive(false);
			return;
		}

		this.m_ctrl.Setting(this.m_sceneCtrl.TgtList[0].masterId, this.m_sceneCtrl.TgtList[0].script_list, this.OnFinishedTestMiniDrama);
	}



	void OnFinishedTestMiniDrama()
	{
		Debug.Log("TestDramaFinish");
		// Setting is always given index 0, so the entry that just finished is at the front and
		// removing it brings the next one forward.
		this.m_sceneCtrl.TgtList.RemoveAt(0);

		if(this.m_sceneCtrl.TgtList.Count <= 0)
		{
			this.gameObject.SetActive(false);
			return;
		}

		this.m_ctrl.Setting(this.m_sceneCtrl.TgtList[0].masterId, this.m_sceneCtrl.TgtList[0].script_list, this.OnFinishedTestMiniDrama);
	}
}
