/*
 * Shows a scrolling dialog of the player's friends to visit. OpenFriendGoList copies the friend
 * list into m_friendGoList, shows the dialog, and either builds one cell per entry or shows the
 * empty label. The builder's init callback fills each cell from the list by its ContentsNo, and
 * its term callback plays the scale tween. Cancel reverses that tween, and OnFinishedScale closes
 * the dialog once the scale is zero. OnClickVisit passes the chosen friend to the theater menu, or
 * stores it for a home switch.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendGoListCtrl : MonoBehaviour
{
	/// <summary>
	/// Wraps one friend entry; scroll cells find their entry by ContentsNo.
	/// </summary>
	private class FriendGoListData
	{
		public global::PlayerData.Friend friendData;

		public FriendGoListData(global::PlayerData.Friend friend_)
		{
			friendData = friend_;
		}
	}

	public enum BTN_TYPE
	{
		POSITIVE,
		NEGATIVE,
		GO_BACKSTAGE,
		NONE
	}

	private TweenScale m_scale;

	private ScrollListBuilder m_scrollView;

	private Transform m_guardMask;

	private GameObject m_frame;

	private UIScrollBar m_scrollBar;

	private UILabel m_noneLabel;

	private BTN_TYPE m_pushBtnType;

	/// <summary>
	/// Rebuilt on every open, so its indices match the cells just built.
	/// </summary>
	private List<FriendGoListData> m_friendGoList;

	private void Awake()
	{
		m_scale = base.transform.GetSafeComponent<TweenScale>();
		m_scrollView = base.transform.SafeFind("ListFriend/ScrollListBuilderBase").GetSafeComponent<ScrollListBuilder>();
		m_scrollBar = base.transform.SafeFind("ListFriend/FriendScrollBar").GetSafeComponent<UIScrollBar>();
		m_noneLabel = base.transform.SafeFind("NoneLabel").GetSafeComponent<UILabel>();
		// The guard mask sibling is optional; every use checks it for null.
		m_guardMask = base.transform.parent.Find("DialogGuardMask");
		// The dialog starts hidden until OpenFriendGoList is called.
		base.gameObject.SetActive(false);
		if (m_guardMask != null)
		{
			m_guardMask.gameObject.SetActive(false);
		}
	}

	public bool OpenFriendGoList()
	{
		// Returns false when the dialog is already open, leaving the current list alone.
		if (base.gameObject.activeSelf)
		{
			return false;
		}
		m_friendGoList = new List<FriendGoListData>();
		if (Singleton<UserStatus>.GetInstance().playerFriends != null)
		{
			MenuController.FriendTheaterData friendTheaterData = null;
			bool flag = false;
			// When neither menu controller exists, the friend stored by
			// MenuController.GetFriendTheaterData is left out of the list.
			if (Singleton<TheaterComponent>.GetInstance().menuCtrl == null && Singleton<TheaterComponent>.GetInstance().tutorialMenuCtrl == null)
			{
				friendTheaterData = MenuController.GetFriendTheaterData();
				flag = true;
			}
			foreach (global::PlayerData.Friend playerFriend in Singleton<UserStatus>.GetInstance().playerFriends)
			{
				if (flag && friendTheaterData != null && friendTheaterData.friendData != null && friendTheaterData.friendData.id == playerFriend.id)
				{
					continue;
				}
				m_friendGoList.Add(new FriendGoListData(playerFriend));
			}
		}
		base.gameObject.SetActive(true);
		if (m_friendGoList.Count > 0)
		{
			m_scrollBar.gameObject.SetActive(true);
			m_noneLabel.gameObject.SetActive(false);
			m_noneLabel.gameObject.SetActive(false);
			m_scrollBar.gameObject.SetActive(true);
			m_scrollView.gameObject.SetActive(true);
			// Cells are filled by OnSettingInitScrollList; OnSettingTermScrollList then plays the
			// scale tween.
			m_scrollView.Build(m_friendGoList.Count).SetCellSettingInitDelegate(OnSettingInitScrollList).SetCellSettingTermDelegate(OnSettingTermScrollList);
		}
		else
		{
			m_scrollView.gameObject.SetActive(false);
			m_scrollBar.gameObject.SetActive(false);
			m_noneLabel.gameObject.SetActive(true);
			// Build is skipped when there are no friends, so the scale tween is started here.
			m_scale.PlayForward();
		}
		if (m_guardMask != null)
		{
			m_guardMask.gameObject.SetActive(true);
		}
		return true;
	}

	private bool OnSettingInitScrollList(List<ScrollListBuilderObject> cellList_)
	{
		foreach (ScrollListBuilderObject cell in cellList_)
		{
			cell.Contents.AppendComponent<UIButtonCustom>();
			FriendGoListData friendGoListData = m_friendGoList[cell.ContentsNo];
			cell.Contents.ChangeTexture("IconTex", friendGoListData.friendData.iconS, OnFinishedLoadTex);
			cell.Contents.SetActiveObject<UISprite>("IconIsCheer", friendGoListData.friendData.cheer);
			string text = friendGoListData.friendData.message;
			// Messages of 14 or more characters are cut to 13 plus an ellipsis; a 20-character
			// message shows its first 13 followed by "…".
			if (text != null && text.Length >= 14)
			{
				text = text.Remove(13);
				text += "…";
			}
			cell.Contents.ChangeLabel("LabelMsg", text);
			cell.Contents.ChangeLabel("LabelName", friendGoListData.friendData.name);
			cell.Contents.ChangeLabel("LabelRank", "Rank:" + friendGoListData.friendData.level);
			// The visit button passes back its cell, which OnClickVisit maps to the list entry.
			cell.AttachOnClickDelegate(cell.Contents.AccessComponent<UIButtonCustom>("VisitBtn").onClick, OnClickVisit);
		}
		return true;
	}

	private bool OnSettingTermScrollList(List<ScrollListBuilderObject> cellList_)
	{
		m_scale.PlayForward();
		return true;
	}

	public void OnFinishedLoadTex(UITexture tex_)
	{
		tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
	}

	private void dlgTerm()
	{
	}

	public void OnFinishedScale()
	{
		// Acts only when the scale has reached zero, after the dialog has closed; at other scales
		// it does nothing.
		if (base.transform.localScale == Vector3.zero)
		{
			dlgTerm();
			m_scrollView.DestroyTargetObject();
			m_scale.enabled = false;
			base.gameObject.SetActive(false);
			if (Singleton<TheaterComponent>.GetInstance().menuCtrl != null)
			{
				// Sets the menu's theater mode to RETURN_FRIENDGO when the dialog closes.
				Singleton<TheaterComponent>.GetInstance().menuCtrl.TheaterMode = MenuController.THEATER_MODE.RETURN_FRIENDGO;
			}
			if (m_guardMask != null)
			{
				m_guardMask.gameObject.SetActive(false);
			}
		}
	}

	public void OnClickBtnCancel()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_02", AdxSoundManager.CueSheetType.COMMON_SE, false);
		m_scale.PlayReverse();
	}

	public void OnClickVisit(ScrollListBuilderObject obj_)
	{
		int contentsNo = obj_.ContentsNo;
		MenuController.FriendTheaterData friendTheaterData = new MenuController.FriendTheaterData();
		friendTheaterData.friendData = m_friendGoList[contentsNo].friendData;
		// With a menu controller, the menu handles the visit; otherwise the friend is stored and
		// the home display is told to switch.
		if (Singleton<TheaterComponent>.GetInstance().menuCtrl != null)
		{
			Singleton<TheaterComponent>.GetInstance().menuCtrl.OnClickVisit(friendTheaterData);
			return;
		}
		MenuController.SetFriendTheaterData(friendTheaterData);
		Singleton<TheaterComponent>.GetInstance().menuCommonDisp.SetChangeHomeFriend(false);
	}
}
