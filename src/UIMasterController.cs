/*
 * Runs master-data setup as a coroutine, showing m_setupObject while it works. It requests the
 * version master and waits for the reply, then reads the revision of the version-master entry.
 * Next it clears cached event and rhythm data, requests the master update and waits for it, stores
 * the revision and saves. IsSetupComplete turns true only after saving. The card buy limit is
 * raised from the current card master last.
 */
using UnityEngine;
using System.Collections;

public class UIMasterController : MonoBehaviour
{
	private bool	m_isSetupComplete = false;
	public bool IsSetupComplete
	{
		get{return m_isSetupComplete;}
	}	
	
	public GameObject		m_setupObject;

	
	public void SetupMasterData()
	{
		StartCoroutine(coSetupMasterData());
	}	
	
	private IEnumerator coSetupMasterData()
	{
		m_isSetupComplete = false;

		if (m_setupObject != null) {
			m_setupObject.SetActive(true);			
		}

		// Clearing the list first lets the wait loop tell a fresh reply apart from old data. If
		// the request never fills it, the loop never ends.
		Singleton<MasterStatus>.GetInstance().versionMasterList = null;
		MonoSingleton<MasterManager>.GetInstance().RequestOrderMstVersionMaster(true, false);
		while( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) == true ||
		      Singleton<MasterStatus>.GetInstance().versionMasterList == null){
			yield return null;
		}
		// Stays 0 if no entry has the VERSION_MASTER id.
		int versionMstRevision = 0;
		Hashtable versionMst = Singleton<MasterStatus>.GetInstance().versionMasterList;
		foreach(DictionaryEntry de in versionMst){
			MasterData.VersionMaster data = (MasterData.VersionMaster)de.Value;
			MasterManager.MASTER_TYPE type = (MasterManager.MASTER_TYPE)data.id;
			if(type == MasterManager.MASTER_TYPE.VERSION_MASTER){
				versionMstRevision = data.revision;
				break;
			}
		}
		EventDataAccessor.Utill.ClearTemporaryData();
		Singleton<Rhythm.RhythmRamData>.Destroy();
		// Fixed interim limit, replaced at the end when a card common system master exists for the
		// current time.
		CardListCtrl.SetMaxBuyMultipleNum(30);
		MonoSingleton<MasterManager>.GetInstance().UpdateMasterRecode();
		while( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) == true){
			yield return null;
		}
		// The revision is stored only after the update requests finish.
		Singleton<MasterStatus>.GetInstance().CurrentVersionMstRevision = versionMstRevision;
		MonoSingleton<MasterManager>.GetInstance().SaveData();
		m_isSetupComplete = true;

		if (m_setupObject != null) {
			m_setupObject.SetActive(false);
		}
		
		// This runs after IsSetupComplete is already true, so a caller checking it right away can
		// still see the interim limit of 30.
		int nowTime = Singleton<UserStatus>.GetInstance().playerBasic.now();
		MasterData.CardCommonSystemMst ccs = Singleton<MasterStatus>.GetInstance().GetCardCommonSystemMst(nowTime);
		if(ccs != null){
			CardListCtrl.SetMaxBuyMultipleNum(ccs.card_buy_limit);
		}
	}
}
