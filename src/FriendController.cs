/*
 * Runs the friend screens as a step machine driven from Update. Once a session key exists, each
 * frame first runs the entry action of a changed step, which either sends requests or enables a
 * panel. It then runs the current step's logic. BEGIN picks FRIENDLIST and moves to CONNECT, and
 * CONNECT waits for requests to finish before FriendBg starts loading. WAIT_ASSETS enables the
 * panel for the current mode. Each panel step watches for a mode change from ChangeModeOnClickID,
 * ends its panel and returns to CONNECT. SetReturn ends the active panel and loads the Menu scene.
 */
using UnityEngine;

public class FriendController : Base
{
	public			enum MODE {
		NO = 0,
		FRIENDLIST,
		GROUPCHAT,
		APPROVAL,
		REQUEST,
		SEARCH,
		MAX	 ,
	};

	private			enum STEP {
		BEGIN = 0,
		CONNECT,
		WAIT_ASSETS,
		FRIENDLIST		,
		GROUPCHAT_GROUP	,
		GROUPCHAT_FRIEND,
		APPROVAL	,
		REQUEST		,
		SEARCH_INPUT,
		SEARCH_RESULT,
		EXIT		,
		MAX			,
	};
	private			STEP	m_step = STEP.BEGIN;
	/// <summary>
	/// MAX never equals a real starting step, so the entry action for BEGIN runs on the first
	/// frame.
	/// </summary>
	private			STEP	m_stepHis = STEP.MAX;

	private MODE			m_mode;
	public MODE				Mode {
		get { return m_mode; }
	}
	public void	ChangeModeOnClickID(int _id){
		// The ID is cast to MODE as-is. The active panel step notices the new mode on the next
		// Update.
		m_mode = (MODE)_id;
	}

	private FriendListMain			m_FriendList;
	private	FriendGroupChatMain		m_GroupChat;
	private FriendApprovalMain		m_Approval;
	private FriendRequestMain		m_Request;
	private FriendSearchMain		m_Search;
	private	FriendBg				m_friendBg;

	// リクエスト中表示
	private		GameObject		m_goConnect;

	void Awake()
	{
		Boot.DebugInit();
		Transform panel = GameObject.Find("FriendPanel").transform;
		m_friendBg = panel.Find("FriendBg").GetSafeComponent<FriendBg>();

		m_FriendList = panel.Find("FriendListMain").GetComponent<FriendListMain>();
		// Every panel starts inactive, and only the one chosen in WAIT_ASSETS is enabled.
		m_FriendList.gameObject.SetActive(false);

		m_GroupChat = panel.Find("GroupChatMain").GetComponent<FriendGroupChatMain>();
		m_GroupChat.gameObject.SetActive(false);

		m_Approval = panel.Find("ApprovalMain").GetComponent<FriendApprovalMain>();
		m_Approval.gameObject.SetActive(false);

		m_Request = panel.Find("RequestMain").GetComponent<FriendRequestMain>();
		m_Request.gameObject.SetActive(false);

		m_Search = panel.Find("SearchMain").GetComponent<FriendSearchMain>();
		m_Search.gameObject.SetActive(false);

		Transform root = GameObject.Find("UI Root (2D)").transform;
		Transform ind = Utility.FindChild(root, "Indicator");
		m_goConnect = ind.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive(false);

		// ダイアログの読み込み
		MonoSingleton<CommonWindow>.GetInstance().Load();

		Singleton<TextResourceManager>.GetInstance().Load();
	}
	void OnEnable ()
	{

	}
	// Use this for initialization
	void Start () {
		m_step = STEP.BEGIN;
		m_stepHis = STEP.MAX;
	}

	// Update is called once per frame
	void Update () {

		// Until a session key exists nothing runs here, not even the connect indicator update.
		if(Singleton<UserStatus>.GetInstance().sKey == null){
			return;
		}

		// Entry actions run once per step change, because m_stepHis is updated before the switch.
		if(m_step != m_stepHis){
			m_stepHis = m_step;
			switch(m_step){
			case STEP.BEGIN			:	SetRequest();		break;
			case STEP.CONNECT		:	SetRequest();		break;
			case STEP.FRIENDLIST	:	m_FriendList.gameObject.SetActive(true);	break;
			case STEP.GROUPCHAT_GROUP	:	m_GroupChat.gameObject.SetActive(true);		break;
			case STEP.GROUPCHAT_FRIEND	:	break;
			case STEP.APPROVAL		:	m_Approval.gameObject.SetActive(true);		break;
			case STEP.REQUEST		:	m_Request.gameObject.SetActive(true);		break;
			case STEP.SEARCH_INPUT	:	m_Search.gameObject.SetActive(true);	break;
			case STEP.SEARCH_RESULT	:	break;
			}
		}
		switch(m_step){
		// On the first frame the BEGIN entry has already called SetRequest while m_mode still held
		// its default NO, which sends the three player requests. FRIENDLIST is set only
		// afterwards, so the CONNECT entry's SetRequest sends nothing.
		case STEP.BEGIN			:	m_step = STEP.CONNECT;
									m_mode = MODE.FRIENDLIST;
									break;
		case STEP.CONNECT		:	if(!MonoSingleton<RequestManager>.
									   GetInstance().
									   GetIsRequesting()){
										m_friendBg.SetData();
										m_step = STEP.WAIT_ASSETS;
									}
									break;
		case STEP.WAIT_ASSETS:
			// A mode with no case here, such as NO, leaves the step in WAIT_ASSETS.
			if(m_friendBg.GetIsReceivedAssets()){
				switch(m_mode){
				case MODE.FRIENDLIST:
					m_step = STEP.FRIENDLIST;
					break;
				case MODE.GROUPCHAT:
					m_step = STEP.GROUPCHAT_GROUP;
					break;
				case MODE.APPROVAL:
					m_step = STEP.APPROVAL;
					break;
				case MODE.REQUEST:
					m_step = STEP.REQUEST;
					break;
				case MODE.SEARCH:
					m_step = STEP.SEARCH_INPUT;
					break;
				}
			}
			break;
		case STEP.FRIENDLIST	:	if(Mode != MODE.FRIENDLIST){
										m_FriendList.SetEnd();
										m_step = STEP.CONNECT;
									}
									break;
		// Both group chat steps share one exit check, and both search steps below do the same.
		case STEP.GROUPCHAT_GROUP	:	goto	case STEP.GROUPCHAT_FRIEND;
		case STEP.GROUPCHAT_FRIEND:	if(Mode != MODE.GROUPCHAT){
										m_GroupChat.SetEnd();
										m_step = STEP.CONNECT;
									}
									break;
		case STEP.APPROVAL		:	if(Mode != MODE.APPROVAL){
										m_Approval.SetEnd();
										m_step = STEP.CONNECT;
									}
									break;
		case STEP.REQUEST		:	if(Mode != MODE.REQUEST){
										m_Request.SetEnd();
										m_step = STEP.CONNECT;
									}
									break;
		case STEP.SEARCH_INPUT	:	goto	case STEP.SEARCH_RESULT;
		case STEP.SEARCH_RESULT	:	if(Mode != MODE.SEARCH){
										m_Search.SetEnd();
										m_step = STEP.CONNECT;
									}
									break;
		}
		
		SetDispConnect();
	}
	// データ取得リクエスト
	private void	SetRequest()
	{
		// Only MODE.NO sends requests and every other mode does nothing. Going back to CONNECT
		// after a tab change therefore issues no new request.
		switch(m_mode){
		case	MODE.NO			:	MonoSingleton<RequestManager>.GetInstance()
										.RequestPlayerState();
									MonoSingleton<RequestManager>.GetInstance()
										.RequestPlayerBasic();
									MonoSingleton<RequestManager>.GetInstance()
										.RequestPlayerFriends();break;
		case	MODE.FRIENDLIST	:	break;
		case	MODE.GROUPCHAT	:	break;
		case	MODE.APPROVAL	:	break;
		case	MODE.REQUEST	:	break;
		case	MODE.SEARCH		:	break;
		}
	}

	public void	SetReturn()
	{
		switch(m_step){
		case STEP.FRIENDLIST	:
			m_FriendList.SetEnd();
			m_step = STEP.EXIT;
			// 適当なタイミングでメニュー画面に戻る
			Application.LoadLevel("Menu");
			break;
		case STEP.GROUPCHAT_GROUP	:goto	case STEP.GROUPCHAT_FRIEND;
		case STEP.GROUPCHAT_FRIEND:	m_GroupChat.SetEnd();
									m_step = STEP.EXIT;
									// 適当なタイミングでメニュー画面に戻る
									Application.LoadLevel("Menu");
									break;
		case STEP.APPROVAL		:	m_Approval.SetEnd();
									m_step = STEP.EXIT;
									// 適当なタイミングでメニュー画面に戻る
									Application.LoadLevel("Menu");
									break;
		case STEP.REQUEST		:	m_Request.SetEnd();
									m_step = STEP.EXIT;
									// 適当なタイミングでメニュー画面に戻る
									Application.LoadLevel("Menu");
									break;
		case STEP.SEARCH_INPUT	:	goto	case STEP.SEARCH_RESULT;
		case STEP.SEARCH_RESULT	:	m_Search.SetEnd();
									m_step = STEP.EXIT;
									// 適当なタイミングでメニュー画面に戻る
									Application.LoadLevel("Menu");
									break;
		}
		// This runs for every step, including steps where no scene load happened.
		m_friendBg.SetEnableReturnEff();
	}
	/**
	 *	@breaf	通信中制御
	 */
	private void	SetDispConnect()
	{
		// SetActive is called only when the indicator's state differs from RequestManager's.
		if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()){
			if(!m_goConnect.activeSelf){
				m_goConnect.SetActive(true);
			}
		} else {
			if(m_goConnect.activeSelf){
				m_goConnect.SetActive(false);
			}
		}
	}
}
