/*
 * Shows the results of a friend search as rows under a scroll view, one frame per entry of
 * UserStatus.findFriends. Only entries whose stat is NO are shown, stacked 150 units apart.
 * FriendSearchMain calls Init after a search completes. Frames are built once and kept until
 * DeleteFriendList destroys them. Request buttons notify the object passed to Init, together with
 * the row index. SetRemoveAnim slides a requested row away and moves the rows below it up, adding
 * TweenPosition components that CleanRemoveAnim later destroys. The character icon and talk bubble
 * appear after their texture loads, and the talk text depends on how many rows are visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendSearchResult : MenuBase
{
  public UITweener[]  ActiveTweeners;
  public	GameObject  m_FriendListBase;
  public	GameObject  m_friendListFramePrefab;
  public	GameObject  m_CharaIcon;
  public	GameObject  m_CharaTalk;

  /// <summary>
  /// Number of rows currently shown; both the layout and the talk text depend on it.
  /// </summary>
  private int         m_NotFriendCount;
  /// <summary>
  /// True once frames exist for the current findFriends; DeleteFriendList clears it.
  /// </summary>
  private bool        m_bCreateFrame;

  /// <summary>
  /// Object that the request buttons notify, passed in through Init.
  /// </summary>
  private GameObject                        m_MessageTarget;
  private TextureAssetCallBack[]						m_friendListTexsCb;
  private UITexture[]												m_friendListTexs;
  private GameObject[]                      m_friendListObject;
  /// <summary>
  /// TweenPosition components added to rows by SetRemoveAnim.
  /// </summary>
  private List<UITweener>                   m_RemoveAnims = new List<UITweener>();
  private bool                              m_bInitCharaIcon = false;
  private TextureAssetCallBack              m_CharaIconTexCb;
  private UITexture                         m_CharaIconTex;

  public  int NotFriendCount
  {
    get { return m_NotFriendCount; }
  }

  public	void	SetEnd()
  {
    this.SetEndAnim();
  }

  private void  SetBeginAnim()
  {
    foreach(UITweener tw in ActiveTweeners)
    {
      tw.Play(true);
      tw.ResetToBeginning();
      tw.Play(true);
    }
  }
  private void    SetEndAnim()
  {
    m_CharaIcon.SetActive(false);
    m_CharaTalk.SetActive(false);
    base.gameObject.SetActive(false);
  }

  void OnEnable()
  {
    this.SetBeginAnim();
    this.InitCharaIcon();
  }

  void Awake()
  {
    m_CharaIconTex = m_CharaIcon.GetSafeComponent<UITexture>();
  }

	void Start ()
	{
		m_isDecide = false;
		this.SetBeginAnim();
	}

	// Update is called once per frame
	void Update ()
	{
    this.CheckCharaIcon();
	}

  /// <summary>
  /// Order matters here. Leftover tweens are removed first, and frames are built only if none
  /// exist. SetViewFriendList updates m_NotFriendCount before InitCharaTalk reads it.
  /// </summary>
  public  void  Init(GameObject _tgt)
  {
    CleanRemoveAnim();
    m_MessageTarget = _tgt;
    if(!m_bCreateFrame)
    {
      InitFriendList();
      m_bCreateFrame  = true;
    }
    SetViewFriendList();
    m_FriendListBase.GetComponent<UIScrollView>().ResetPosition();
    this.InitCharaTalk();
  }

  /// <summary>
  /// Resets every entry to stat NO, so every search result starts out requestable. Detail buttons
  /// notify this object, while request buttons are wired to m_MessageTarget later, in
  /// SetViewFriendList.
  /// </summary>
  private void  InitFriendList()
  {
    int   count   = Singleton<UserStatus>.GetInstance().findFriends.Count;
    m_friendListObject          = new GameObject[count];
    m_friendListTexs            = new UITexture[count];
    m_friendListTexsCb          = new TextureAssetCallBack[count];
    for(int i = 0;i < count;i++)
    {
      PlayerData.Friend  data           = Singleton<UserStatus>.GetInstance().findFriends[i];
      data.stat = PlayerData.FRIEND_STAT.NO;

      var fObj        = (GameObject)GameObject.Instantiate(m_friendListFramePrefab,m_FriendListBase.transform.position,m_FriendListBase.transform.rotation);
      fObj.transform.parent           = m_FriendListBase.transform;
      fObj.transform.localScale       = new Vector3(1.0f,1.0f,1.0f);
      fObj.name                       = "FriendListFrame" + i.ToString();
      var labelName                   = fObj.transform.FindChild("NameLvBase/LabelName").GetComponent<UILabel>();
      labelName.text                  = data.name;
      var labelLv                     = fObj.transform.FindChild("NameLvBase/LabelLv").GetComponent<UILabel>();
      labelLv.text                    = "Lv." + data.level.ToString();
      var labelMes                    = fObj.transform.FindChild("MessageBase/Label").GetComponent<UILabel>();
      labelMes.text                   = data.message;
      var detailBtn                   = fObj.transform.FindChild("DetailBtn").gameObject.GetComponent<BtnMessageOnClickID>();
      detailBtn.OnClickNotify         = this.gameObject;
      detailBtn.ID                    = i;
      string  disp;
      Utility.GetElapTime(data.time,out disp);
      var labelLogin                  = fObj.transform.FindChild("LastLoginBase/Label").GetComponent<UILabel>();
      // The label is a fixed prefix, then the elapsed text produced by Utility.GetElapTime, then a
      // fixed suffix.
      labelLogin.text                 = "最終ログイン\n" + disp + "前";
      m_friendListTexs[i]             = fObj.transform.FindChild("CardIconS").GetSafeComponent<UITexture>();
      // Each texture load is bound by ref to its own slot in m_friendListTexs.
      m_friendListTexsCb[i]           = new TextureAssetCallBack(ref m_friendListTexs[i] , data.iconS);
      m_friendListObject[i]           = fObj;
    }
  }

  /// <summary>
  /// Lays out only rows with stat NO, going down in list order, 150 units apart; hidden rows take
  /// no slot. For example, if entries 0 and 2 are NO and entry 1 is not, entry 0 sits at y 0, entry
  /// 2 at y -150, and the count ends at 2.
  /// </summary>
  private void  SetViewFriendList()
  {
    int   count   = Singleton<UserStatus>.GetInstance().findFriends.Count;
    m_NotFriendCount = 0;
    for(int i = 0;i < count;i++)
    {
      PlayerData.Friend data  = Singleton<UserStatus>.GetInstance().findFriends[i];
      GameObject    obj       = m_friendListObject[i];
      if(data.stat == PlayerData.FRIEND_STAT.NO)
      {
        GameObject    msgBtn      = obj.transform.FindChild("RequestBtn").gameObject;
        msgBtn.SetActive(true);
        BtnMessageOnClickID btnMsg = msgBtn.GetComponent<BtnMessageOnClickID>();
        btnMsg.OnClickNotify      = m_MessageTarget;
        btnMsg.ID                 = i;
        obj.transform.localPosition = new Vector3(0.0f,(-150.0f * m_NotFriendCount),0.0f);
        obj.SetActive(true);
        m_NotFriendCount++;
      }
      else
      {
        obj.SetActive(false);
      }
    }
  }

  /// <summary>
  /// Computes the same count as SetViewFriendList without touching any rows.
  /// </summary>
  public  void  CountViewFriendList()
  {
    int   count   = Singleton<UserStatus>.GetInstance().findFriends.Count;
    m_NotFriendCount = 0;
    for(int i = 0;i < count;i++)
    {
      PlayerData.Friend data  = Singleton<UserStatus>.GetInstance().findFriends[i];
      if(data.stat == PlayerData.FRIEND_STAT.NO)
      {
        m_NotFriendCount++;
      }
    }
  }

  /// <summary>
  /// Returns early if no frames were ever built. Clearing m_bCreateFrame makes the next Init
  /// rebuild the frames.
  /// </summary>
  public  void  DeleteFriendList()
  {
    CleanRemoveAnim();
    if(m_friendListObject == null)
    {
      return;
    }
    for(int i = 0;i < m_friendListObject.Length;i++)
    {
      if(m_friendListObject != null)
      {
        Destroy(m_friendListObject[i]);
        m_friendListObject[i]   = null;
      }
    }
    m_bCreateFrame  = false;
  }

  /// <summary>
  /// _id indexes both findFriends and m_friendListObject. The row moves 1000 units right over 0.4 s
  /// and its request button is hidden. Every later active row moves up by one row spacing of 150,
  /// starting after 0.2 s and lasting 0.2 s, so all the tweens end together. For example, removing
  /// the row at y -150 brings the row at -300 up to -150.
  /// </summary>
  public  void  SetRemoveAnim(int _id)
  {
    CleanRemoveAnim();
    TweenPosition  twp;
    GameObject    updObj    = m_friendListObject[_id];

    GameObject    msgBtn      = updObj.transform.FindChild("RequestBtn").gameObject;
    msgBtn.SetActive(false);

    twp                       = updObj.AddComponent<TweenPosition>();
    twp.from                  = updObj.transform.localPosition;
    twp.to                    = new Vector3(updObj.transform.localPosition.x + 1000.0f,updObj.transform.localPosition.y,updObj.transform.localPosition.z);
    twp.method                = UITweener.Method.EaseOut;
    twp.duration              = 0.4f;
    twp.Play(true);
    EventDelegate del         = new EventDelegate();
    // EventDelegate looks the method up by this name. When the slide ends, SetViewFriendList
    // re-lays out the rows from their stat values.
    del.Set(this,"SetViewFriendList");
    twp.onFinished.Add(del);
    m_RemoveAnims.Add(twp);
    for(int i = _id + 1;i < m_friendListObject.Length;i++)
    {
      updObj                    = m_friendListObject[i];
      if(updObj.activeSelf)
      {
        twp                       = updObj.AddComponent<TweenPosition>();
        twp.from                  = updObj.transform.localPosition;
        twp.to                    = new Vector3(updObj.transform.localPosition.x,updObj.transform.localPosition.y + 150.0f,updObj.transform.localPosition.z);
        twp.method                = UITweener.Method.EaseOut;
        twp.duration              = 0.2f;
        twp.delay                 = 0.2f;
        twp.Play(true);
        m_RemoveAnims.Add(twp);
      }
    }
  }

  /// <summary>
  /// Destroys only the tween components, not the rows, so no earlier removal tweens are left on the
  /// rows.
  /// </summary>
  private void  CleanRemoveAnim()
  {
    foreach(var twp in m_RemoveAnims)
    {
      Destroy(twp);
    }
    m_RemoveAnims.Clear();
  }

  private void  InitCharaIcon()
  {
    m_CharaIcon.SetActive(false);
    m_CharaIconTexCb = new TextureAssetCallBack(ref m_CharaIconTex, "menu_chara_tama");
    m_bInitCharaIcon = true;
  }

  /// <summary>
  /// Reads m_NotFriendCount, so callers refresh the count first. [br] markers in the text become
  /// newlines.
  /// </summary>
  public  void  InitCharaTalk()
  {
    UILabel charalabelObj               = null;
    charalabelObj                       = m_CharaTalk.transform.FindChild("Label").GetComponent<UILabel>();
    string  message;
    if(m_NotFriendCount > 0)
    {
      message                             = Singleton<TextResourceManager>.GetInstance().GetText("FriendTamaMesSearchNorm").Replace("[br]","\n");
    }
    else
    {
      message                             = Singleton<TextResourceManager>.GetInstance().GetText("FriendTamaMesSearchEmpty").Replace("[br]","\n");
    }
    charalabelObj.text                  = message;
  }

  /// <summary>
  /// Shows the icon and the talk bubble together, once per enable.
  /// </summary>
  private void CheckCharaIcon()
  {
    if(m_bInitCharaIcon && m_CharaIconTexCb.IsReady)
    {
      m_CharaIcon.SetActive(true);
      UITweener tw = m_CharaIcon.GetComponent<UITweener>();
      tw.ResetToBeginning();
      tw.Play(true);
      m_CharaTalk.SetActive(true);
      tw = m_CharaTalk.GetComponent<UITweener>();
      tw.ResetToBeginning();
      tw.Play(true);
      m_bInitCharaIcon = false;
    }
  }
}
