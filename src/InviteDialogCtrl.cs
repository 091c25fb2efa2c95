/*
 * Opens the invite dialog and turns its two buttons into browser links built from the invite
 * manager's server response. One AtomInviteManager is shared by all instances through a static
 * field and is re-initialised in every Awake. The error dialog is found lazily in Open, so Open
 * must run before OnClickInviteFriend can show it.
 */
using UnityEngine;

public class InviteDialogCtrl : MonoBehaviour
{
	CommonDialogCtrl m_dialogCtrl;
	CommonDialogCtrl m_errorDlgCtrl;

	static AtomInviteManager m_atomInviteMng;

	private void Awake(){
		if(m_atomInviteMng == null){
			m_atomInviteMng = new AtomInviteManager();
		}
		m_atomInviteMng.Init();
	}

	public void Open(){
		if(null==m_dialogCtrl) m_dialogCtrl = transform.GetSafeComponent<CommonDialogCtrl>();
		if(null==m_errorDlgCtrl) m_errorDlgCtrl = transform.parent.SafeFind("ErrorDialogBase").GetSafeComponent<CommonDialogCtrl>();
		transform.gameObject.SetActive(true);
		m_dialogCtrl.Open();
	}

	public void OnClickInviteFriend(){
		// Does nothing until a code is obtained; if one is obtained but loading failed, the error
		// dialog replaces this one.
		if(!m_atomInviteMng.isObtainedCode()){ return; }
		if(!m_atomInviteMng.isLoadDataSuccess()){ 
			m_errorDlgCtrl.Open();
			m_dialogCtrl.Close();
			return;
		}
		var inviteCode = m_atomInviteMng.serverResponse.inviteCode;
		var campaign = m_atomInviteMng.serverResponse.campaignCode;
		var inviteData = m_atomInviteMng.serverResponse.invite_data;

		var url = "https://pre.portal.example/external/inviteCreate?data="+inviteData+"&f=html";
		Application.OpenURL(url);
		Debug.Log("OnClickInviteFriend");
	}

	public void OnClickInviteCode(){
		if(!m_atomInviteMng.isLoadDataSuccess()){ return; }
		var campaign = m_atomInviteMng.serverResponse.campaignCode;
		var url = "https://pre.portal.example/invite/inputcode?cid=" + campaign + "&code=&lang=ja";
		Application.OpenURL(url);
		Debug.Log("OnClickInviteCode");
	}
}
