/*
 * Draws the shared background and header tabs of the friend screens and keeps the tab look in step
 * with FriendController's mode. Awake finds the controller and the child objects. Update re-runs
 * SetHeadStatus whenever the cached mode differs from the controller's. The controller calls
 * SetData to show the header and start the background texture load, then polls GetIsReceivedAssets
 * until the texture is ready.
 */
using UnityEngine;

public class FriendBg : MonoBehaviour {

	private FriendController	m_controller;
	private GameObject			m_returnEff;
	private UITexture			m_bg;
	private TextureAssetCallBack m_bgTex;
	private GameObject			m_BtnReturnObject;
	private GameObject			m_HeadObject;
	public 	GameObject[]		m_HeadBtn;
	public	UIWidget[]			m_HeadBtnColor;
	public	UIWidget[]			m_HeadBtnTitleColor;
	public	GameObject			m_ApprovalBadge;
	public	FriendList			m_FriendList;

	private FriendController.MODE	m_HeadMode;

	void Awake()
	{
		m_controller = GameObject.Find("FriendController").GetSafeComponent<FriendController>();
		GameObject findObject = null;
		findObject = transform.FindChild("BtnReturnFrame").gameObject;
		m_BtnReturnObject = findObject;
		findObject = findObject.transform.FindChild("BtnReturnEff").gameObject;
		m_returnEff = findObject;
		m_returnEff.SetActive(false);
		findObject = transform.FindChild("Bg").gameObject;
		m_bg = findObject.GetSafeComponent<UITexture>();
		findObject = transform.FindChild("Head").gameObject;
		m_HeadObject = findObject;
		SetHeadStatus();
	}

	void OnEnable()
	{
		OpenBtnReturn();
	}

	void Start () {

	}

	void Update () {

		if(m_HeadMode != m_controller.Mode){
			SetHeadStatus();
		}
	}
	public void SetData(){

		if(m_HeadObject == null){
			gameObject.SetActive(true);
		}

		// The header tween is replayed only when the header is hidden. Clearing onFinished first
		// drops any callbacks left from earlier plays.
		if(!m_HeadObject.activeSelf){
			UITweener HeadTweener = m_HeadObject.GetSafeComponent<UITweener>();
			HeadTweener.onFinished.Clear();
			HeadTweener.Play(true);
			HeadTweener.ResetToBeginning();
			HeadTweener.Play(true);
			m_HeadObject.SetActive(true);
		}
		m_bgTex = new TextureAssetCallBack(ref m_bg, "menu_bg_system");

		SetHeadStatus();
	}
	public void	SetHeadStatus()
	{
		m_HeadMode = m_controller.Mode;
		// The loop walks FRIENDLIST through SEARCH and indexes the arrays by mode value, so each
		// array needs an entry at every index up to MAX minus one. For APPROVAL, index 3 gets its
		// collider disabled and full white, while 1, 2, 4 and 5 stay clickable in 0.6 grey.
		for(int i=(int)FriendController.MODE.FRIENDLIST; i<(int)FriendController.MODE.MAX; i++){
			if(i == (int)m_controller.Mode){
				m_HeadBtn[i].collider.enabled = false;
				m_HeadBtnColor[i].color = new Color(1.0f,1.0f,1.0f, 1.0f);
				m_HeadBtnTitleColor[i].color = new Color(1.0f,1.0f,1.0f, 1.0f);
			} else {
				m_HeadBtn[i].collider.enabled = true;
				m_HeadBtnColor[i].color = new Color(0.6f,0.6f,0.6f, 1.0f);
				m_HeadBtnTitleColor[i].color = new Color(0.6f,0.6f,0.6f, 1.0f);
			}
		}
	}
	public void SetHeadBadge()
	{
		if(m_FriendList.AcceptCount > 0){
			m_ApprovalBadge.SetActive(true);
		} else {
			m_ApprovalBadge.SetActive(false);
		}
	}

	public void OpenBtnReturn()
	{
		if(!m_BtnReturnObject.activeSelf){
			UITweener ReturnTweener = m_BtnReturnObject.GetSafeComponent<UITweener>();
			// Clearing onFinished removes the SetDisable callback that CloseBtnReturn adds, so
			// that callback cannot hide the button after it is reopened.
			ReturnTweener.onFinished.Clear();
			ReturnTweener.Play(true);
			ReturnTweener.ResetToBeginning();
			ReturnTweener.Play(true);
			m_BtnReturnObject.SetActive(true);
		}
	}
	public void CloseBtnReturn()
	{
		if(m_BtnReturnObject.activeSelf){
			UITweener ReturnTweener = m_BtnReturnObject.GetSafeComponent<UITweener>();
			ReturnTweener.Play(false);
			ReturnTweener.ResetToBeginning();
			ReturnTweener.Play(false);
			EventDelegate del = new EventDelegate();
			del.Set(m_BtnReturnObject.GetSafeComponent<ActiveCtrl>(), "SetDisable");
			ReturnTweener.onFinished.Add(del);
		}
	}
	/**
	 *	@breaf	取得完了フラグ
	 *	@attension	コントローラー待ち
	 */
	public bool	GetIsReceivedAssets()
	{
		// m_bgTex is only created in SetData, which must run before this is called.
		if(!m_bgTex.IsReady){
			return false;
		}
		return true;
	}
	public void	SetEnableReturnEff()
	{
		m_returnEff.SetActive(true);
	}
}
