/*
 * Builds one row per friend from the list passed to Init. The player can toggle rows on and off up
 * to a selection cap, and the class returns the ids of the chosen friends. Rows are created once
 * and reused on later Init calls until DeleteFriendList clears them. Each Init lays out again only
 * the rows whose stat is FRIEND and recounts the selections. Selection state lives in per-row
 * friendTarget entries, indexed in step with m_FriendList, and click handlers reach this object
 * with that same index. The label shows the selection count against the smaller of the
 * shown-friend count and the cap.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendGroupFriendSelect : MenuBase
{

	public UITweener[] ActiveTweeners;

	int m_FriendCount = 0;
	int m_FriendSelectCount = 0;
	/// <summary>
	/// Cap on selections; FriendListSelectOnClickID refuses new selections once m_FriendSelectCount
	/// reaches it. Defaults to 100 and can be changed only through FriendSelectMax.
	/// </summary>
	int m_FriendSelectMax = 100;

	public GameObject m_FriendListBase;
	public GameObject m_friendListFramePrefab;
	public UILabel m_FriendNumLabel;
	
	List<PlayerData.Friend> m_FriendList;
	bool m_bCreateFrame = false;
	GameObject m_MessageTarget;
	/// <summary>
	/// One entry per element of m_FriendList as it was when InitFriendList ran. Index i here
	/// matches index i in the list and the ID given to that row's click handlers.
	/// </summary>
	friendTarget[] m_friendTargetList = null;
	
	/// <summary>
	/// Per-row cache of the frame, its sprites and its selection flag, so repaints and clicks need
	/// no hierarchy search.
	/// </summary>
	class friendTarget{
		public GameObject go = null;
		public UITexture iconTex = null;
		public TextureAssetCallBack iconCb;
		public UISprite frameSpr = null;
		public UISprite barSpr = null;
		public UISprite mesSpr = null;
		public UISprite infoSpr = null;
		public GameObject goSelected = null;
		public bool isSelect = false;
	}

	/// <summary>
	/// Channels are written as 0-255 values divided by 255. The ENABLE set paints a selected row
	/// and the DISABLE set an unselected one, and the message sprite shares the INFO colour.
	/// </summary>
	readonly Color FRAME_ENABLE_COLOR = new Color( (float)(0f/255f), (float)(132f/255f), (float)(248f/255f), (float)(255f/255f) );
	readonly Color BAR_ENABLE_COLOR = new Color( (float)(0f/255f), (float)(108f/255f), (float)(204f/255f), (float)(255f/255f) );
	readonly Color INFO_ENABLE_COLOR = new Color( (float)(161f/255f), (float)(210f/255f), (float)(252f/255f), (float)(255f/255f) );

	readonly Color FRAME_DISABLE_COLOR = new Color( (float)(89f/255f), (float)(216f/255f), (float)(226f/255f), (float)(255f/255f) );
	readonly Color BAR_DISABLE_COLOR = new Color( (float)(0f/255f), (float)(175f/255f), (float)(200f/255f), (float)(255f/255f) );
	readonly Color INFO_DISABLE_COLOR = new Color( (float)(194f/255f), (float)(241f/255f), (float)(244f/255f), (float)(255f/255f) );

	public int FriendCount
	{
		get
		{
			return m_FriendCount;
		}
	}
	public int FriendSelectCount
	{
		get
		{
			return m_FriendSelectCount;
		}
	}


	public int FriendSelectMax
	{
		set
		{
			m_FriendSelectMax = value;
		}
	}

	public void SetEnd( )
	{
		SetEndAnim();
	}

	/// <summary>
	/// The first Play sets the forward direction so ResetToBeginning rewinds to the start of that
	/// direction; the second Play then runs the tween from there.
	/// </summary>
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
	/// Plays each tweener backward, then rewinds them forward through SetBeginAnim and deactivates
	/// the object at once, leaving them in their starting state for the next OnEnable.
	/// </summary>
	void SetEndAnim()
	{
		foreach( UITweener tweener in ActiveTweeners )
		{
			tweener.Play( false );
			tweener.ResetToBeginning();
			tweener.Play( false );
		}
		m_isDecide = false;
		SetBeginAnim();
		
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
		m_isDecide = false;
		SetBeginAnim();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Frames are built only on the first call after construction or DeleteFriendList, so a later
	/// list is expected to keep the same length and order. Selection flags on reused frames persist
	/// and are recounted by SetViewFriendList.
	/// </summary>
	public void Init( List<PlayerData.Friend>  friendList ){
		m_FriendList = friendList;
		if( !m_bCreateFrame ){
			InitFriendList();
			m_bCreateFrame = true;
		}
		SetViewFriendList();
		m_FriendListBase.GetComponent<UIScrollView>().ResetPosition();
	}
	void SetFriendSelectNum(){
		// The shown maximum is the smaller of shown friends and the cap, e.g. 120 friends with a
		// cap of 100 gives 100, while 30 friends give 30.
		int maxNum = m_FriendCount;
		if( maxNum > m_FriendSelectMax ){
			maxNum = m_FriendSelectMax;
		}
		m_FriendNumLabel.text = "選択中"+FriendSelectCount.ToString() + "/" + maxNum.ToString();
	}
	
	void InitFriendList(){
		int num =  m_FriendList.Count;
		m_friendTargetList = new friendTarget[num];
		for(int i = 0 ; i < num ; i++ ){
			PlayerData.Friend target = m_FriendList[i];
			// Spawned at the base's world pose, then re-parented with its scale reset to 1 so it
			// sizes in the list's local space.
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
			
			m_friendTargetList[i] = new friendTarget();
			m_friendTargetList[i].go = frameGO;
			m_friendTargetList[i].iconTex = frameGO.transform.FindChild("CardIconS").GetSafeComponent<UITexture>();
			// The texture callback gets a ref to this entry's own iconTex field and is stored in
			// the entry next to it.
			m_friendTargetList[i].iconCb = new TextureAssetCallBack( ref m_friendTargetList[i].iconTex , target.iconS , null );
			m_friendTargetList[i].frameSpr = frameGO.transform.GetSafeComponent<UISprite>();
			m_friendTargetList[i].barSpr = frameGO.transform.FindChild("NameLvBase").GetSafeComponent<UISprite>();
			m_friendTargetList[i].mesSpr = frameGO.transform.FindChild("MessageBase").GetSafeComponent<UISprite>();
			m_friendTargetList[i].infoSpr = frameGO.transform.FindChild("LastLoginBase").GetSafeComponent<UISprite>();
			m_friendTargetList[i].goSelected = frameGO.transform.FindChild("Selected").gameObject;
			m_friendTargetList[i].isSelect = false;
		}
	}
	
	/// <summary>
	/// Only FRIEND rows are shown, stacked 150 units apart in list order. For example, the third
	/// shown row sits at y = -300 even if hidden rows lie between them. m_FriendSelectCount counts
	/// only selected rows that are shown.
	/// </summary>
	void SetViewFriendList(){
		int viewCount = 0;
		m_FriendCount = 0;
		m_FriendSelectCount = 0;
		int num =  m_FriendList.Count;
		for(int i = 0 ; i < num ; i++ ){
			PlayerData.Friend target = m_FriendList[i];
			GameObject frameGO = m_friendTargetList[i].go;
			// The frame root has its own click handler, also wired to this object with the row
			// index.
			BtnMessageOnClickID comp = frameGO.GetComponent<BtnMessageOnClickID>();
			comp.OnClickNotify = gameObject;
			comp.ID = i;
			
			if( target.stat == PlayerData.FRIEND_STAT.FRIEND ){
				if( m_friendTargetList[i].isSelect ){
					m_friendTargetList[i].frameSpr.color = FRAME_ENABLE_COLOR;
					m_friendTargetList[i].barSpr.color = BAR_ENABLE_COLOR;
					m_friendTargetList[i].mesSpr.color = INFO_ENABLE_COLOR;
					m_friendTargetList[i].infoSpr.color = INFO_ENABLE_COLOR;
					m_friendTargetList[i].goSelected.SetActive(true);
					m_FriendSelectCount++;
				}else{
					m_friendTargetList[i].frameSpr.color = FRAME_DISABLE_COLOR;
					m_friendTargetList[i].barSpr.color = BAR_DISABLE_COLOR;
					m_friendTargetList[i].mesSpr.color = INFO_DISABLE_COLOR;
					m_friendTargetList[i].infoSpr.color = INFO_DISABLE_COLOR;
					m_friendTargetList[i].goSelected.SetActive(false);
				}

				frameGO.transform.localPosition = new Vector3( 0 , (-150) * viewCount , 0 );
				frameGO.SetActive( true );
				m_FriendCount++;
				viewCount++;
			}else{
				frameGO.SetActive( false );
			}
		}
		SetFriendSelectNum();
	}
	
	/// <summary>
	/// Recomputes both counters and the label like SetViewFriendList but leaves colours, positions
	/// and visibility alone.
	/// </summary>
	public void CountViewFriendList(){
		m_FriendCount = 0;
		m_FriendSelectCount = 0;
		int num =  m_FriendList.Count;
		for(int i = 0 ; i < num ; i++ ){
			PlayerData.Friend target = m_FriendList[i];
			if( target.stat == PlayerData.FRIEND_STAT.FRIEND ){
				m_FriendCount++;
				if( m_friendTargetList[i].isSelect ){
					m_FriendSelectCount++;
				}
			}
		}
		SetFriendSelectNum();
	}
		
	/// <summary>
	/// Destroys the built frames and clears the flag so the next Init builds fresh, unselected
	/// frames.
	/// </summary>
	public void DeleteFriendList(){
		if( m_friendTargetList == null ){
			return;
		}
		for( int i = 0 ; i < m_friendTargetList.Length ; i++ ){
			if( m_friendTargetList[i] != null ){
				Destroy( m_friendTargetList[i].go );
				m_friendTargetList[i] = null;
			}
		}
		m_bCreateFrame = false;
	}
		
	/// <summary>
	/// Ids of selected FRIEND rows in list order; the list is empty when nothing is selected.
	/// </summary>
	public List<ulong> GetSelectFriendList(){
		List<ulong> idList = new List<ulong>();
		int num =  m_FriendList.Count;
		for(int i = 0 ; i < num ; i++ ){
			PlayerData.Friend target = m_FriendList[i];
			if( target.stat == PlayerData.FRIEND_STAT.FRIEND ){
				if(m_friendTargetList[i].isSelect){
					idList.Add( target.id );
				}
			}
		}
		
		return idList;
	}

	/// <summary>
	/// Selecting is ignored once the count is at the cap, but deselecting always goes through. _id
	/// must be a row index as assigned by InitFriendList and SetViewFriendList.
	/// </summary>
	public void FriendListSelectOnClickID( int _id ){
		if( !m_friendTargetList[_id].isSelect ){
			if( m_FriendSelectCount < m_FriendSelectMax ){
				m_friendTargetList[_id].frameSpr.color = FRAME_ENABLE_COLOR;
				m_friendTargetList[_id].barSpr.color = BAR_ENABLE_COLOR;
				m_friendTargetList[_id].mesSpr.color = INFO_ENABLE_COLOR;
				m_friendTargetList[_id].infoSpr.color = INFO_ENABLE_COLOR;
				m_friendTargetList[_id].goSelected.SetActive(true);
				m_friendTargetList[_id].isSelect = true;
				m_FriendSelectCount++;
			}
		}else{
			m_friendTargetList[_id].frameSpr.color = FRAME_DISABLE_COLOR;
			m_friendTargetList[_id].barSpr.color = BAR_DISABLE_COLOR;
			m_friendTargetList[_id].mesSpr.color = INFO_DISABLE_COLOR;
			m_friendTargetList[_id].infoSpr.color = INFO_DISABLE_COLOR;
			m_friendTargetList[_id].goSelected.SetActive(false);
			m_friendTargetList[_id].isSelect = false;
			m_FriendSelectCount--;
		}
		SetFriendSelectNum();
		
	}
}
