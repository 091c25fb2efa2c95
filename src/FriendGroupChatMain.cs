/*
 * Runs the group chat panel, which switches between a group selection view and a friend selection
 * view. OnEnable opens on group selection with the friend view emptied, starts the character icon
 * load and sets the talk text. The new-group button swaps to friend selection filled from
 * playerFriends. Submit takes the selected IDs and swaps back. The opening and closing tweens
 * rewind and play in the same way as in SetBeginAnim and SetEndAnim.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FriendGroupChatMain : MenuBase
{
	public UITweener[]		ActiveTweeners;
	public GameObject		m_CharaIcon;
	public GameObject		m_CharaTalk;
	public FriendGroupSelect		m_GroupSelect;
	public	FriendGroupFriendSelect m_FriendSelect;

	private bool					m_bInitCharaIcon;
	private TextureAssetCallBack	m_CharaIconTexCb;
	private UITexture				m_CharaIconTex;

	public void	SetEnd()
	{
		SetEndAnim();
	}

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
		m_CharaIcon.SetActive(false);
		m_CharaTalk.SetActive(false);
		m_GroupSelect.SetEnd();
		m_FriendSelect.SetEnd();

		{
			EventDelegate del = new EventDelegate();
			del.Set(this, "EventSetActiveFalse");
			// A one-shot delegate on the first tweener's finish deactivates the panel once the
			// closing animation ends.
			EventDelegate.Add(ActiveTweeners[0].onFinished, del, true);
		}
	}
	public void EventSetActiveFalse()
	{
		m_isDecide = false;
		SetBeginAnim();
		gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		SetBeginAnim();
		m_GroupSelect.gameObject.SetActive(true);
		m_FriendSelect.gameObject.SetActive(false);

		// Clears the entries from a previous visit, so friend selection starts empty.
		m_FriendSelect.DeleteFriendList();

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
		CheckCharaIcon();
	}

	// TEX:キャラクラター読み込み開始
	private void InitCharaIcon()
	{
		m_CharaIcon.SetActive(false);
		m_CharaIconTexCb = new TextureAssetCallBack(ref m_CharaIconTex
													,"menu_chara_tama");
		m_bInitCharaIcon = true;
	}


	// MSG:キャラクターセリフ設定
	private void InitCharaTalk()
	{
		UILabel label = m_CharaTalk.transform.FindChild("Label").GetComponent<UILabel>();
		string setText;
		// The line depends on whether the group selection object is active when this is called, so
		// callers switch views before calling it.
		if(m_GroupSelect.gameObject.activeSelf){
			setText = Singleton<TextResourceManager>.GetInstance().GetText("FriendTamaMesGroupNew").Replace("[br]","\n");
		} else {
			setText = Singleton<TextResourceManager>.GetInstance().GetText("FriendTamaMesGroupSel").Replace("[br]","\n");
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

				m_bInitCharaIcon = false;
			}
		}
	}

	public void OnClickNewGroupBtn()
	{
		m_GroupSelect.SetEnd();
		m_FriendSelect.gameObject.SetActive(true);
		// The friend view is filled from the player's full friend collection each time a new group
		// is started.
		m_FriendSelect.Init(Singleton<UserStatus>.GetInstance().playerFriends);
		InitCharaTalk();
	}
	public void OnClickSubmitBtn()
	{
		// The selected IDs are read before SetEnd runs on the friend view.
		List<ulong> selectMemberList = m_FriendSelect.GetSelectFriendList();
		m_FriendSelect.SetEnd();
		m_GroupSelect.gameObject.SetActive(true);
		InitCharaTalk();
	}
}
