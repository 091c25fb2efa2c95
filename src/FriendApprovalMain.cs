/*
 * Shows the friend requests that are awaiting approval and lets the player accept or reject each
 * one through a server request. OnEnable plays the entry tweens, fills m_FriendList with
 * ACCEPT-state entries and starts loading the character icon. Update then polls the icon texture.
 * While an admit or reject flag is set, Update also waits for RequestManager to go idle before it
 * reads the result. A Yes or No click stores the chosen friend and its ID for the Recive and Anim
 * methods, so only one decision is tracked at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FriendApprovalMain : MenuBase
{
	public UITweener[]		ActiveTweeners;
	public GameObject		m_CharaIcon;
	public GameObject		m_CharaTalk;
	public FriendList		m_FriendList;
	public bool				m_bApprovalFriendAdmit;
	public bool				m_bApprovalFriendReject;

	private bool					m_bInitCharaIcon;
	private TextureAssetCallBack	m_CharaIconTexCb;
	private UITexture				m_CharaIconTex;
	private PlayerData.Friend		m_ApprovalFriend;
	private int						m_ApprovalFriendID;

	public void SetEnd()
	{
		SetEndAnim();
	}

	/// <summary>
	/// The first Play(true) sets the forward direction, so ResetToBeginning rewinds to the forward
	/// start. The second Play then runs the tween from there.
	/// </summary>
	private void SetBeginAnim()
	{
		foreach(UITweener tweener in ActiveTweeners){
			tweener.Play(true);
			tweener.ResetToBeginning();
			tweener.Play(true);
		}
	}

	private void SetEndAnim()
	{
		foreach(UITweener tweener in ActiveTweeners){
			tweener.Play(false);
			tweener.ResetToBeginning();
			tweener.Play(false);
		}
		{
			EventDelegate del = new EventDelegate();
			del.Set(this, "EventSetActiveFalse");
			// Passing true makes the delegate one-shot, so it is removed after it fires and
			// repeated closings do not stack callbacks. Only the first tweener's finish is waited
			// on.
			EventDelegate.Add(ActiveTweeners[0].onFinished, del, true);
		}
		m_CharaIcon.SetActive(false);
		m_CharaTalk.SetActive(false);
		m_FriendList.SetEnd();
	}

	/// <summary>
	/// Runs when the closing tween ends. It clears the inherited decide flag and rewinds the tweens
	/// forward before deactivating, so the panel is reset for its next opening.
	/// </summary>
	public void EventSetActiveFalse()
	{
		m_isDecide = false;
		SetBeginAnim();
		gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		SetBeginAnim();

		m_FriendList.gameObject.SetActive(true);
		m_FriendList.Init(PlayerData.FRIEND_STAT.ACCEPT, gameObject);
		InitCharaIcon();
		InitCharaTalk();
	}

	// Use this for initialization
	private void Awake()
	{
		m_CharaIconTex = m_CharaIcon.GetSafeComponent<UITexture>();
	}

	private void Start()
	{
		m_isDecide = false;
		//ボタン演出開始
		SetBeginAnim();
	}

	// Update is called once per frame
	private void Update()
	{
		// テクスチャの準備部分
		CheckCharaIcon();

		// 数珠連許可リクエスト応答待ち
		if(m_bApprovalFriendAdmit && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()){
			// The flag is set right after the request is sent, so the result is read on the first
			// frame in which RequestManager reports no request in progress.
			ReciveFriendAdmit();
		}
		// 数珠連拒否リクエスト応答待ち
		if(m_bApprovalFriendReject && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()){
			ReciveFriendReject();
		}
	}

	// TEX:キャラクラター読み込み開始
	private void InitCharaIcon()
	{
		m_CharaIcon.SetActive(false);
		m_CharaIconTexCb = new TextureAssetCallBack(ref m_CharaIconTex
													,"menu_chara_tama");
		// CheckCharaIcon shows and animates the icon once this new callback reports the texture
		// ready; until then the icon stays hidden.
		m_bInitCharaIcon = true;
	}


	// MSG:キャラクターセリフ設定
	private void InitCharaTalk()
	{
		UILabel label = m_CharaTalk.transform.FindChild("Label").GetComponent<UILabel>();
		string setText;
		// The empty-list line is used when no pending requests remain. Any [br] marker in either
		// text becomes a line break.
		if(m_FriendList.AcceptCount > 0){
			setText = Singleton<TextResourceManager>.GetInstance().GetText("FriendTamaMesApprovalNorm").Replace("[br]","\n");
		} else {
			setText = Singleton<TextResourceManager>.GetInstance().GetText("FriendTamaMesApprovalEmpty").Replace("[br]","\n");
		}
		label.text = setText;
	}

	// TEX:キャラクター回り込み開始待ちチェック
	private void CheckCharaIcon()
	{
		if(m_bInitCharaIcon){
			// 描画準備完了
			if(m_CharaIconTexCb.IsReady){
				// キャラアイコンを表示し演出開始
				m_CharaIcon.SetActive(true);
				UITweener tweener = m_CharaIcon.GetComponent<UITweener>();
				tweener.ResetToBeginning();
				tweener.Play(true);

				// キャラ吹き出し表示
				m_CharaTalk.SetActive(true);
				tweener = m_CharaTalk.GetComponent<UITweener>();
				tweener.ResetToBeginning();
				tweener.Play(true);

				// Clearing the flag keeps the show animation from restarting on every later frame.
				m_bInitCharaIcon = false;
			}
		}
	}
	public void FriendListYesOnClickID(int _id){

		m_ApprovalFriend = Singleton<UserStatus>.GetInstance().playerFriends[_id];
		m_ApprovalFriendID = _id;

		// リクエスト開始
		SendFriendAdmit();
	}

	private void SendFriendAdmit()
	{
		List<ulong> reqList = new List<ulong>();
		reqList.Add(m_ApprovalFriend.id);

		MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendAccept(reqList, true, true, true);
		m_bApprovalFriendAdmit = true;
	}
	private void ReciveFriendAdmit()
	{
		// リスポンスを受けた後の処理
		CommonWindow commonWindow = MonoSingleton<CommonWindow>.GetInstance();
		// Only one ID is sent per request, so only the first result entry is checked. A null
		// result array opens the error window.
		if(Singleton<UserStatus>.GetInstance().orderFriendAdmit != null
		&& Singleton<UserStatus>.GetInstance().orderFriendAdmit[0] == OrderData.FRIEND_RESULT.SUCCESS){
			commonWindow.Open("FriendCnfApprovalAdmit", AnimFriendAdmit);
			String str = commonWindow.GetBodyStr().Clone().ToString();
			// The friend's name is put in front of the cloned dialog body, so the message starts
			// with the name.
			str = m_ApprovalFriend.name + str;
			commonWindow.SetBodyStr(str);
		}else{
			commonWindow.Open("FriendErrApprovalAdmit");
		}

		// The flag is cleared on both success and failure, so Update does not handle the same
		// result again.
		m_bApprovalFriendAdmit = false;
	}
	/// <summary>
	/// Passed to the confirm window as its callback. It animates out the row at the stored ID,
	/// marks the friend as FRIEND and recounts the list before InitCharaTalk picks its message from
	/// AcceptCount.
	/// </summary>
	public void AnimFriendAdmit()
	{
		m_FriendList.SetRemoveAnim(m_ApprovalFriendID);
		m_ApprovalFriend.stat = PlayerData.FRIEND_STAT.FRIEND;
		m_FriendList.CountViewFriendList();
		InitCharaTalk();
	}

	public void FriendListNoOnClickID(int _id){

		m_ApprovalFriend = Singleton<UserStatus>.GetInstance().playerFriends[_id];
		m_ApprovalFriendID = _id;

		// リクエスト開始
		SendFriendReject();
	}
	private void SendFriendReject()
	{
		List<ulong> reqList = new List<ulong>();
		reqList.Add(m_ApprovalFriend.id);

		MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReject(reqList, true, true, true);
		m_bApprovalFriendReject = true;
	}
	private void ReciveFriendReject()
	{
		// リスポンスを受けた後の処理
		CommonWindow commonWindow = MonoSingleton<CommonWindow>.GetInstance();
		if(Singleton<UserStatus>.GetInstance().orderFriendReject != null
		&& Singleton<UserStatus>.GetInstance().orderFriendReject[0] == OrderData.FRIEND_RESULT.SUCCESS){
			commonWindow.Open("FriendCnfApprovalReject", AnimFriendReject);
			String str = commonWindow.GetBodyStr().Clone().ToString();
			str = m_ApprovalFriend.name + str;
			commonWindow.SetBodyStr(str);
		}else{
			commonWindow.Open("FriendErrApprovalReject");
		}

		m_bApprovalFriendReject = false;
	}
	public void AnimFriendReject()
	{
		m_FriendList.SetRemoveAnim(m_ApprovalFriendID);
		// Works the same as AnimFriendAdmit, except that the rejected friend's status becomes NO.
		m_ApprovalFriend.stat = PlayerData.FRIEND_STAT.NO;
		m_FriendList.CountViewFriendList();
		InitCharaTalk();
	}
}
