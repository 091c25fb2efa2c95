/*
 * Request list menu. On enable it shows FriendList filtered to REQUEST entries, with a character
 * icon and a line chosen by whether any requests remain. A cancel click sends the request at once,
 * and Update polls until the RequestManager is idle. A success window then names the friend, and
 * its callback animates the row away and marks the entry NO; failure opens an error window.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendRequestMain : MenuBase
{

	public UITweener[] ActiveTweeners;

	public GameObject m_CharaIcon;
	public GameObject m_CharaTalk;
	public FriendList m_FriendList;
	
	bool m_bRequestCancel = false;
	bool m_bInitCharaIcon = false;
	TextureAssetCallBack m_CharaIconTexCb;
	UITexture m_CharaIconTex;
	PlayerData.Friend m_RequestFriend;
	/// <summary>
	/// Index into playerFriends of the request being cancelled, for SetRemoveAnim.
	/// </summary>
	int m_RequestFriendID;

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
	/// Deactivation waits for the first tweener's backward play through a one-shot callback, so
	/// ActiveTweeners must not be empty.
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
		m_FriendList.Init( PlayerData.FRIEND_STAT.REQUEST , gameObject );
		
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
		// The flag set by SendRequestCancel delays the result check until no request is in
		// progress.
		if( m_bRequestCancel && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) ){
			ReciveRequestCancel();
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
		if( m_FriendList.RequestCount > 0 ){
			text =  Singleton<TextResourceManager>.GetInstance().GetText("FriendTamaMesRequestNorm").Replace("[br]","\n");
		}else{
			text =  Singleton<TextResourceManager>.GetInstance().GetText("FriendTamaMesRequestEmpty").Replace("[br]","\n");
		}
		label.text = text;
	}

	private void CheckCharaIcon(){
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
	
	/// <summary>
	/// Unlike friend deletion, no confirmation window opens before the request is sent.
	/// </summary>
	public void FriendListCancelOnClickID( int _id ){
		m_RequestFriend = Singleton<UserStatus>.GetInstance().playerFriends[ _id ];
		m_RequestFriendID = _id;
		SendRequestCancel();
	}
	
	private void SendRequestCancel(){
		List<ulong> idList = new List<ulong>();
		idList.Add( m_RequestFriend.id );
		MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendCancel( idList , true , true , true );
		m_bRequestCancel = true;
	}
	private void ReciveRequestCancel(){
		CommonWindow window = MonoSingleton<CommonWindow>.GetInstance();
		
		// Only the first result is checked since one id is sent; the name is put in front of the
		// body after Open so the success window shows it.
		if( Singleton<UserStatus>.GetInstance().orderFriendCancel != null && Singleton<UserStatus>.GetInstance().orderFriendCancel[0] == OrderData.FRIEND_RESULT.SUCCESS ){
			window.Open( "FriendCnfRequestCancel" , new CommonWindow.CallBack( AnimRequestCancel ) , null );
		
			string bodyStr = window.GetBodyStr().Clone().ToString();
			bodyStr = m_RequestFriend.name + bodyStr;
			window.SetBodyStr( bodyStr );
		}else{
			window.Open( "FriendErrRequestCancel" , null , null );
		}
		

		m_bRequestCancel = false;
	}
	
	/// <summary>
	/// Same order as friend deletion: the slide starts from current positions, stat NO hides the
	/// row at the final layout, and the recount drives the talk text.
	/// </summary>
	public void AnimRequestCancel(){
		m_FriendList.SetRemoveAnim( m_RequestFriendID );
		m_RequestFriend.stat = PlayerData.FRIEND_STAT.NO;
		m_FriendList.CountViewFriendList();
		InitCharaTalk();
	}
}
