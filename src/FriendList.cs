/*
 * Shows entries from the shared UserStatus friend list as a scrolling column filtered to the
 * status chosen in Init, while counting FRIEND, ACCEPT and REQUEST entries across the whole list.
 * Rows are built once and reused. Each layout turns on the action buttons that fit each entry's
 * status and sends their clicks, with the row index, to the GameObject given to Init.
 * SetRemoveAnim slides a removed row out and closes the gap, then runs the layout again when the
 * slide ends. The caller changes the entry's status meanwhile, so the row drops out.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendList : MonoBehaviour
{
	public UITweener[] ActiveTweeners;

	int m_FriendMax = 0;
	int m_ViewCount = 0;
	int m_FriendCount = 0;
	int m_AcceptCount = 0;	
	int m_RequestCount = 0;

	public GameObject m_FriendListBase;
	public GameObject m_friendListFramePrefab;
	public UILabel m_FriendNumLabel;
	public FriendBg m_FriendBg;

	bool m_bCreateFrame = false;
	GameObject m_MessageTarget;
	/// <summary>
	/// Parallel arrays indexed like playerFriends at build time, holding the texture callback, its
	/// target texture and the row object for each entry.
	/// </summary>
	TextureAssetCallBack[] m_friendListTexsCb = null;
	UITexture[] m_friendListTexs = null;
	GameObject[] m_friendListObject = null;
	/// <summary>
	/// Status whose rows are visible; the counters cover every status regardless.
	/// </summary>
	PlayerData.FRIEND_STAT m_viewType = PlayerData.FRIEND_STAT.FRIEND;

	/// <summary>
	/// TweenPosition components added by SetRemoveAnim, kept so CleanRemoveAnim can destroy them
	/// before the next removal, Init or delete.
	/// </summary>
	List<UITweener> m_RemoveAnims = new List<UITweener>();

	public int FriendMax
	{
		get
		{
			return m_FriendMax;
		}
	}
	public int ViewCount
	{
		get
		{
			return m_ViewCount;
		}
	}
	public int FriendCount
	{
		get
		{
			return m_FriendCount;
		}
	}
	public int AcceptCount
	{
		get
		{
			return m_AcceptCount;
		}
	}
	public int RequestCount
	{
		get
		{
			return m_RequestCount;
		}
	}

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
	/// Unlike the menu panels, this deactivates immediately without playing the tweeners backward.
	/// </summary>
	void SetEndAnim()
	{
		gameObject.SetActive(false);
	}
	
	void OnEnable(){
		SetBeginAnim();
	}
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void Init( PlayerData.FRIEND_STAT _type , GameObject _tgt ){
		// Runs first so slide tweens left from an earlier removal stop moving rows before the
		// layout places them.
		CleanRemoveAnim();
		m_FriendMax = Singleton<UserStatus>.GetInstance().playerState.friendMax;
		m_viewType = _type;
		m_MessageTarget = _tgt;
		if( !m_bCreateFrame ){
			InitFriendList();
			m_bCreateFrame = true;
		}
		SetViewFriendList();
		m_FriendListBase.GetComponent<UIScrollView>().ResetPosition();
	}
	void SetFriendNum(){
		m_FriendNumLabel.text = "フレンド数\n"+FriendCount.ToString() + "/" + FriendMax.ToString();
	}
	
	void InitFriendList(){
		int num = Singleton<UserStatus>.GetInstance().playerFriends.Count;
		m_friendListObject = new GameObject[num];
		m_friendListTexs = new UITexture[num];
		m_friendListTexsCb = new TextureAssetCallBack[num];
		List<PlayerData.Friend>  friendList = Singleton<UserStatus>.GetInstance().playerFriends;
		for(int i = 0 ; i < num ; i++ ){
			PlayerData.Friend target = friendList[i];
			GameObject frameGO = (GameObject)GameObject.Instantiate( m_friendListFramePrefab, m_FriendListBase.transform.position, m_FriendListBase.transform.rotation );
			frameGO.transform.parent = m_FriendListBase.transform;
			frameGO.transform.localScale = new Vector3(1,1,1);
			frameGO.name="FriendListFrame"+i.ToString();
			frameGO.transform.FindChild("NameLvBase/LabelName").GetComponent<UILabel>().text = target.name;
			frameGO.transform.FindChild("NameLvBase/LabelLv").GetComponent<UILabel>().text = "Lv."+target.level;
			frameGO.transform.FindChild("MessageBase/Label").GetComponent<UILabel>().text = target.message;
			BtnMessageOnClickID comp = frameGO.transform.FindChild("DetailBtn").gameObject.GetComponent<BtnMessageOnClickID>();
			comp.OnClickNotify = gameObject;
			comp.ID = i;
			
			string elapTime;
			Utility.GetElapTime( target.time , out elapTime );
			frameGO.transform.FindChild("LastLoginBase/Label").GetComponent<UILabel>().text = "最終ログイン\n"+elapTime+"前";
			m_friendListTexs[i] = frameGO.transform.FindChild("CardIconS").GetSafeComponent<UITexture>();
			m_friendListTexsCb[i] = new TextureAssetCallBack( ref m_friendListTexs[i] , target.iconS , null );
			m_friendListObject[i] = frameGO;
		}
	}
	
	/// <summary>
	/// ACCEPT rows get Yes and No buttons, REQUEST rows get Cancel and FRIEND rows get Delete, each
	/// wired to m_MessageTarget. Only rows matching m_viewType are shown, stacked 150 units apart
	/// in list order, so hidden entries leave no gap. Also invoked by name when a removal slide
	/// finishes.
	/// </summary>
	void SetViewFriendList(){
		int viewCount = 0;
		m_FriendCount = 0;
		m_AcceptCount = 0;	
		m_RequestCount = 0;
		List<PlayerData.Friend>  friendList = Singleton<UserStatus>.GetInstance().playerFriends;
		int num = friendList.Count;
		for(int i = 0 ; i < num ; i++ ){
			PlayerData.Friend target = friendList[i];
			GameObject frameGO = m_friendListObject[i];
			GameObject goObj;
			if( target.stat == PlayerData.FRIEND_STAT.ACCEPT ){
				goObj = frameGO.transform.FindChild("YesBtn").gameObject;
				goObj.SetActive( true );
				BtnMessageOnClickID comp = goObj.GetComponent<BtnMessageOnClickID>();
				comp.OnClickNotify = m_MessageTarget;
				comp.ID = i;
				
				goObj = frameGO.transform.FindChild("NoBtn").gameObject;
				goObj.SetActive( true );
				comp = goObj.GetComponent<BtnMessageOnClickID>();
				comp.OnClickNotify = m_MessageTarget;
				comp.ID = i;
				
				m_AcceptCount++;
			}else if( target.stat == PlayerData.FRIEND_STAT.REQUEST ){
				goObj = frameGO.transform.FindChild("CancelBtn").gameObject;
				goObj.SetActive( true );
				BtnMessageOnClickID comp = goObj.GetComponent<BtnMessageOnClickID>();
				comp.OnClickNotify = m_MessageTarget;
				comp.ID = i;
				
				m_RequestCount++;
			}else if( target.stat == PlayerData.FRIEND_STAT.FRIEND ){
				goObj = frameGO.transform.FindChild("DeleteBtn").gameObject;
				goObj.SetActive( true );
				BtnMessageOnClickID comp = goObj.GetComponent<BtnMessageOnClickID>();
				comp.OnClickNotify = m_MessageTarget;
				comp.ID = i;
				
				m_FriendCount++;
			}
			if( target.stat == m_viewType ){
				frameGO.transform.localPosition = new Vector3( 0 , (-150) * viewCount , 0 );
				frameGO.SetActive( true );
				viewCount++;
			}else{
				frameGO.SetActive( false );
			}
		}
		m_ViewCount = viewCount;
		SetFriendNum();
		m_FriendBg.SetHeadBadge();
	}
	/// <summary>
	/// Same counting as SetViewFriendList without touching rows, so the label can update while a
	/// removal slide is still running.
	/// </summary>
	public void CountViewFriendList(){
		m_ViewCount = 0;
		m_FriendCount = 0;
		m_AcceptCount = 0;	
		m_RequestCount = 0;
		List<PlayerData.Friend>  friendList = Singleton<UserStatus>.GetInstance().playerFriends;
		int num = friendList.Count;
		for(int i = 0 ; i < num ; i++ ){
			PlayerData.Friend target = friendList[i];
			if( target.stat == PlayerData.FRIEND_STAT.ACCEPT ){
				m_AcceptCount++;
			}else if( target.stat == PlayerData.FRIEND_STAT.REQUEST ){
				m_RequestCount++;
			}else if( target.stat == PlayerData.FRIEND_STAT.FRIEND ){
				m_FriendCount++;
			}
			if( target.stat == m_viewType ){
				m_ViewCount++;
			}
		}
		SetFriendNum();
	}
		
	/// <summary>
	/// Clears slide tweens, destroys the rows and clears the build flag so the next Init rebuilds
	/// from the current list.
	/// </summary>
	public void DeleteFriendList(){
		CleanRemoveAnim();
		if( m_friendListObject == null ){
			return;
		}
		for( int i = 0 ; i < m_friendListObject.Length ; i++ ){
			if( m_friendListObject != null ){
				Destroy( m_friendListObject[i] );
				m_friendListObject[i] = null;
			}
		}
		m_bCreateFrame = false;
	}
	
	/// <summary>
	/// Hides all four action buttons on the row, then slides it 1000 units right over 0.4 s. Every
	/// later active row moves up 150 units, one row pitch, over 0.2 s after a 0.2 s delay, e.g. a
	/// row at y = -300 ends at -150.
	/// </summary>
	public void SetRemoveAnim( int _id ){
		CleanRemoveAnim();
		GameObject go = m_friendListObject[_id];
		go.transform.FindChild("YesBtn").gameObject.SetActive( false );
		go.transform.FindChild("NoBtn").gameObject.SetActive( false );
		go.transform.FindChild("DeleteBtn").gameObject.SetActive( false );
		go.transform.FindChild("CancelBtn").gameObject.SetActive( false );
		
		TweenPosition comp = go.AddComponent<TweenPosition>();
		comp.from = go.transform.localPosition;
		comp.to = new Vector3( go.transform.localPosition.x+1000 , go.transform.localPosition.y , go.transform.localPosition.z );
		comp.method = UITweener.Method.EaseOut;
		comp.duration = 0.4f;
		comp.Play( true );
		EventDelegate evnt = new EventDelegate();
		// EventDelegate looks the method up by this name string, so renaming SetViewFriendList
		// breaks the link without a compile error.
		evnt.Set( this , "SetViewFriendList" );
		comp.onFinished.Add( evnt );
		m_RemoveAnims.Add( comp ); 
		
		// Rows after _id in list order; inactive rows belong to other statuses and are skipped.
		for( int i = _id+1 ; i < m_friendListObject.Length ; i++ ){
			go = m_friendListObject[i];
			if( go.activeSelf ){
				comp = go.AddComponent<TweenPosition>();
				comp.from = go.transform.localPosition;
				comp.to = new Vector3( go.transform.localPosition.x , go.transform.localPosition.y + 150 , go.transform.localPosition.z );
				comp.method = UITweener.Method.EaseOut;
				comp.duration = 0.2f;
				comp.delay = 0.2f;
				comp.Play( true );
				m_RemoveAnims.Add( comp ); 
			}
		}
		
	}
	private void CleanRemoveAnim(){
		foreach( UITweener anim in m_RemoveAnims ){
			Destroy( anim );
		}
		m_RemoveAnims.Clear();
	}
}
