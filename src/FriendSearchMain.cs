/*
 * Coordinates the friend search screen across its input panel, its result panel and the friend
 * list. The search buttons send requests through RequestManager and raise m_bFindFriends. Update
 * then waits until no request is in progress before showing and initialising the result panel. A
 * friend request follows the same pattern: a confirmation window calls SendFriendRequest, which
 * raises m_bRequestFriend. Update then hands off to ReciveFriendRequest, and on success the
 * window's callback, AnimFriendRequest, updates the lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendSearchMain : MenuBase
{
	public UITweener[] ActiveTweeners;
  public FriendSearchInput m_SerchInput;
  public FriendSearchResult m_SerchResult;
  public FriendList m_FriendList;

  /// <summary>
  /// True from a search button until the re-search button is pressed; OnEnable uses it to decide
  /// which panel to show.
  /// </summary>
  private bool  m_bFindFriends;
  /// <summary>
  /// Set while a friend request is in flight; ReciveFriendRequest clears it after handling the
  /// reply.
  /// </summary>
  private bool  m_bRequestFriend;

  private PlayerData.Friend m_RequestFriend;
  /// <summary>
  /// Index into UserStatus.findFriends, which is also the row index in the result panel.
  /// </summary>
  private int               m_RequestFriendID;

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
    m_SerchInput.SetEnd();
    m_SerchResult.SetEnd();
    base.gameObject.SetActive(false);
  }

  void OnEnable()
  {
    this.SetBeginAnim();
    // Restores whichever panel matches the pending-search flag when the screen is reopened.
    if(!m_bFindFriends)
    {
      m_SerchInput.gameObject.SetActive(true);
      m_SerchResult.gameObject.SetActive(false);
    }
    else
    {
      m_SerchInput.gameObject.SetActive(false);
      m_SerchResult.gameObject.SetActive(true);
    }
  }

  void Awake()
  {
  }

	void Start ()
	{
		m_isDecide = false;
		this.SetBeginAnim();
	}

	// Update is called once per frame
	void Update ()
	{
    // The activeSelf check makes Init run once per search, because m_bFindFriends stays true while
    // the results are shown.
    if(!m_SerchResult.gameObject.activeSelf && m_bFindFriends && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
    {
      m_SerchResult.gameObject.SetActive(true);
      m_SerchResult.Init(this.gameObject);
    }
    if(m_bRequestFriend && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
    {
      this.ReciveFriendRequest();
    }
	}

  public  void  OnClickSerchBtn()
  {
    string  str;
    // The ID field's text is sent as a public ID search, any other as a name search (there is no
    // level search request); the name search asks for results 0 to 20.
    int   type  = m_SerchInput.GetInputText(out str);
    if(type == 3)
    {
      MonoSingleton<RequestManager>.GetInstance().RequestFindFriendByPublicId(str,true,true,true);
    }
    else
    {
      MonoSingleton<RequestManager>.GetInstance().RequestFindFriendsByName(str,0,20,true,true,true);
    }
    // The old frames are destroyed so that the result panel's next Init rebuilds them from the new
    // findFriends.
    m_SerchInput.SetEnd();
    m_SerchResult.DeleteFriendList();
    m_bFindFriends = true;
  }

  public  void  OnClickRecommendBtn()
  {
    m_SerchInput.SetEnd();
    MonoSingleton<RequestManager>.GetInstance().RequestFindAutoFriends(true,true,true);
    m_SerchResult.DeleteFriendList();
    m_bFindFriends = true;
  }

  public  void  OnclickReserchBtn()
  {
    m_SerchResult.SetEnd();
    m_SerchInput.gameObject.SetActive(true);
    m_bFindFriends = false;
  }

  /// <summary>
  /// _id is the row index that the result panel gave to the request button. The window's body text
  /// is prefixed with the friend's name.
  /// </summary>
  public  void  FriendListRequestOnClickID(int _id)
  {
    m_RequestFriend   = Singleton<UserStatus>.GetInstance().findFriends[_id];
    m_RequestFriendID = _id;
    CommonWindow window;
    window       = MonoSingleton<CommonWindow>.GetInstance();
    window.Open("FriendSelRequest",SendFriendRequest);
    string  nowtex = window.GetBodyStr().Clone().ToString();
    nowtex   = m_RequestFriend.name + nowtex;
    window.SetBodyStr(nowtex);
  }

  public  void  SendFriendRequest()
  {
    List<ulong> list      = new List<ulong>();
    list.Add(m_RequestFriend.id);
    MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReq(list,PlayerData.FRIEND_REQ_STAT.SEARCH,true,true,true);
    m_bRequestFriend = true;
  }

  /// <summary>
  /// Reads only the first entry of orderFriendReq, matching the one-ID list sent by
  /// SendFriendRequest. A null reply falls through to the generic error window. The flag is cleared
  /// at the end, so this runs once per request.
  /// </summary>
  private void  ReciveFriendRequest()
  {
    CommonWindow window;
    window       = MonoSingleton<CommonWindow>.GetInstance();
    if(Singleton<UserStatus>.GetInstance().orderFriendReq != null)
    {
      switch(Singleton<UserStatus>.GetInstance().orderFriendReq[0])
      {
      case  OrderData.FRIEND_RESULT.SUCCESS         :
        {
          window.Open("FriendCnfRequest",AnimFriendRequest);
          break;
        }
      case  OrderData.FRIEND_RESULT.OVER_BY_FRIEND  :
        {
          window.Open("FriendReqErrOver");
          break;
        }
      case  OrderData.FRIEND_RESULT.REQUESTED       :
        {
          window.Open("FriendReqErrRequested");
          string  nowtex = window.GetBodyStr().Clone().ToString();
          nowtex   = m_RequestFriend.name + nowtex;
          window.SetBodyStr(nowtex);
          break;
        }
      case  OrderData.FRIEND_RESULT.ALREADY       :
        {
          window.Open("FriendReqErrAlready");
          string  nowtex = window.GetBodyStr().Clone().ToString();
          nowtex   = m_RequestFriend.name + nowtex;
          window.SetBodyStr(nowtex);
          break;
        }
      default   :
        {
          window.Open("FriendReqErrOther");
          break;
        }
      }
    }
    else
    {
      window.Open("FriendReqErrOther");
    }
    m_bRequestFriend = false;
  }

  /// <summary>
  /// Runs when the success window closes. The row slides out, and the friend is added to
  /// playerFriends in the REQUEST state. The row count is refreshed before InitCharaTalk, so the
  /// talk bubble can switch to the empty-list text once the last row is gone.
  /// </summary>
  public  void  AnimFriendRequest()
  {
    m_SerchResult.SetRemoveAnim(m_RequestFriendID);
    m_RequestFriend.stat  = PlayerData.FRIEND_STAT.REQUEST;
    Singleton<UserStatus>.GetInstance().playerFriends.Add(m_RequestFriend);
    m_FriendList.DeleteFriendList();
    m_SerchResult.CountViewFriendList();
    m_SerchResult.InitCharaTalk();
  }
}
