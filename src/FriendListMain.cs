/*
 * Friend list menu. On enable it shows the shared FriendList filtered to FRIEND entries, plus a
 * character icon and a speech line chosen by whether any friends remain. Deleting runs as a chain:
 * the delete click opens a confirmation window, and its callback sends the request. Update then
 * polls until the RequestManager is idle, and the result opens a success or error window. The
 * success callback animates the row away and marks the entry NO.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendListMain : MenuBase
{

	public UITweener[] ActiveTweeners;

	public GameObject m_CharaIcon;
	public GameObject m_CharaTalk;
	public FriendList m_FriendList;
	
	bool m_bFriendDelete = false;
	bool m_bInitCharaIcon = false;
	TextureAssetCallBack m_CharaIconTexCb;
	UITexture m_CharaIconTex;
	PlayerData.Friend m_DelFriend;
	/// <summary>
	/// Index of the pending deletion in playerFriends, passed on to FriendList.SetRemoveAnim.
	/// </summary>
	int m_DelFriendID;

	public void SetEnd( )
	{
		SetEndAnim();
	}

	void SetBeginAnim()
	{
		foreach( UITweener tweener in ActiveTweeners )
		{
			tweener.Play( true );
			tweener.ResetToBeginning();
			tweener.Play( true );
		}
	}
	/// <summary>
	/// Deactivation waits for the first tweener's backward play through a one-shot
	/// EventSetActiveFalse on its onFinished, so ActiveTweeners needs at least one entry. The list
	/// itself hides at once through FriendList.SetEnd.
	/// </summary>
	void SetEndAnim()
	{
		foreach( UITweener tweener in ActiveTweeners )
		{
			tweener.Play( false );
			tweener.ResetToBeginning();
			tweener.Play( false );
		}
		EventDelegate evnt = new EventDelegate();
		evnt.Set( this , "EventSetActiveFalse" );
		EventDelegate.Add( ActiveTweeners[0].onFinished , evnt , true );
		
		m_CharaIcon.SetActive( false );
		m_CharaTalk.SetActive( false );
		m_FriendList.SetEnd();
	}
	public void EventSetActiveFalse(){
		m_isDecide = false;
		SetBeginAnim();
		gameObject.SetActive(false);
	}
	
	void OnEnable(){
		SetBeginAnim();
		m_FriendList.gameObject.SetActive( true );
		// Passes this object as the message target so the list's Delete buttons report here with
		// the entry index.
		m_FriendList.Init( PlayerData.FRIEND_STAT.FRIEND , gameObject );
		
		InitCharaIcon();
		InitCharaTalk();
	}
	void Awake()
	{
		m_CharaIconTex = m_CharaIcon.GetSafeComponent<UITexture>();
	}
	
	// Use this for initialization
	void Start () {
		m_isDecide = false;
		SetBeginAnim();
	}
	
	// Update is called once per frame
	void Update () {
		CheckCharaIcon();
		// The flag set by SendFriendDelete holds the result check back until the request manager
		// reports no request in progress.
		if( m_bFriendDelete && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) ){
			ReciveFriendDelete();
		}
	}
	

	
	private void  InitCharaIcon (){
		m_CharaIcon.SetActive( false );
		m_CharaIconTexCb = new TextureAssetCallBack( ref m_CharaIconTex , "menu_chara_tama" , null );
		m_bInitCharaIcon = true;
	}
	private void  InitCharaTalk (){
		UILabel label = m_CharaTalk.transform.FindChild("Label").GetComponent<UILabel>();
		string text;
		if( m_FriendList.FriendCount > 0 ){
			text =  Singleton<TextResourceManager>.GetInstance().GetText("FriendTamaMesListNorm").Replace("[br]","\n");
		}else{
			text =  Singleton<TextResourceManager>.GetInstance().GetText("FriendTamaMesListEmpty").Replace("[br]","\n");
		}
		label.text = text;
	}

	private void CheckCharaIcon(){
		// Runs once per InitCharaIcon: when the texture is ready it shows icon and talk bubble and
		// replays their tweens from the start.
		if( m_bInitCharaIcon && m_CharaIconTexCb.IsReady ){
			m_CharaIcon.SetActive( true );
			UITweener comp = m_CharaIcon.GetComponent<UITweener>();
			comp.ResetToBeginning();
			comp.Play( true );
			m_CharaTalk.SetActive( true );
			comp = m_CharaTalk.GetComponent<UITweener>();
			comp.ResetToBeginning();
			comp.Play( true );
			m_bInitCharaIcon = false;
		}
	}
	
	public void FriendListDeleteOnClickID( int _id ){
		m_DelFriend = Singleton<UserStatus>.GetInstance().playerFriends[ _id ];
		m_DelFriendID = _id;
		CommonWindow window = MonoSingleton<CommonWindow>.GetInstance();
		window.Open( "FriendSelDelete" , new CommonWindow.CallBack( SendFriendDelete ) , null );
		// The friend's name is put in front of the window's body text after Open.
		string bodyStr = window.GetBodyStr().Clone().ToString();
		bodyStr = m_DelFriend.name + bodyStr;
		window.SetBodyStr( bodyStr );
	}
	
	public void SendFriendDelete(){
		List<ulong> idList = new List<ulong>();
		idList.Add( m_DelFriend.id );
		MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendDel( idList , true , true , true );
		m_bFriendDelete = true;
	}
	public void ReciveFriendDelete(){
		CommonWindow window = MonoSingleton<CommonWindow>.GetInstance();

		// Only the first result entry is checked, matching the single id sent.
		if( Singleton<UserStatus>.GetInstance().orderFriendDel != null && Singleton<UserStatus>.GetInstance().orderFriendDel[0] == OrderData.FRIEND_RESULT.SUCCESS ){
			window.Open( "FriendCnfDelete" , new CommonWindow.CallBack( AnimFriendDelete ) , null );
		}else{
			window.Open( "FriendErrDelete" , null , null );
		}
				
		m_bFriendDelete = false;
	}
	
	/// <summary>
	/// SetRemoveAnim reads row positions before the stat change. Setting NO makes the layout run at
	/// the slide's end hide the row, and the recount lets InitCharaTalk switch to the empty message
	/// when the last friend goes.
	/// </summary>
	public void AnimFriendDelete(){
		m_FriendList.SetRemoveAnim( m_DelFriendID );
		m_DelFriend.stat = PlayerData.FRIEND_STAT.NO;
		m_FriendList.CountViewFriendList();
		InitCharaTalk();
	}
}
