/*
 * Shows a pop-up list of theatre visitors from UserStatus. Each cell has an icon, a friend mark, a
 * shortened message, a name, a rank and a visit button. OpenMarkList fills the list, and a scale
 * tween plays forward to show it: right away when the list is empty, or from the scroll list's
 * term callback once cells are set. Cancel plays the tween in reverse, and OnFinishedScale tears
 * the dialog down only once the scale reaches zero. A sibling guard mask, when present, is shown
 * and hidden along with the dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarkListDialogCtrl : MonoBehaviour
{
	#region //enum
	public enum BTN_TYPE
	{
		POSITIVE = 0,
		NEGATIVE,
		GO_BACKSTAGE,
		NONE,
	}
	#endregion
	#region//public
	#endregion
	#region//private
	/// <summary>
	/// Wraps one visitor entry; m_markList order matches the scroll cells' ContentsNo.
	/// </summary>
	private class MarkListData
	{
		public PlayerData.Friend friendData;
		public MarkListData(PlayerData.Friend friend_)
		{
			friendData = friend_;
		}
	}
	#endregion
	#region//component-gameObject
	#endregion
	#region//component-script
	private TweenScale m_scale;
	private Transform m_guardMask;
	private ScrollListBuilder m_scrollView;
	private UIScrollBar m_scrollBar;
	private UILabel m_noneLabel;
	#endregion
	#region//member-value
	private BTN_TYPE m_pushBtnType;
	private List<MarkListData> m_markList;
	#endregion
	#region//member-array
	#endregion
	#region//member-ref
	#endregion
	#region//accesser/modifier
	#endregion

	/// <summary>
	/// Starts hidden along with its guard mask; Find returns null when the mask is absent, so the
	/// mask is optional.
	/// </summary>
	void Awake()
	{
		m_scale = transform.GetSafeComponent<TweenScale>();
		m_scrollView = transform.SafeFind("ListMark/ScrollListBuilderBase").GetSafeComponent<ScrollListBuilder>();
		m_scrollBar = transform.SafeFind("ListMark/MarkScrollBar").GetSafeComponent<UIScrollBar>();
		m_noneLabel = transform.SafeFind("NoneLabel").GetSafeComponent<UILabel>();
		m_guardMask = transform.parent.Find("DialogGuardMask");
		gameObject.SetActive(false);
		if (m_guardMask != null)
		{
			m_guardMask.gameObject.SetActive(false);
		}
	}

	public bool OpenMarkList()
	{
		// Returns false without changes while already open.
		if (gameObject.activeSelf)
		{
			return false;
		}

		// Rebuilt from scratch on each open; a null visitor list gives an empty one.
		m_markList = new List<MarkListData>();
		// お気に入りデータを入れる
		if (Singleton<UserStatus>.GetInstance().playerTheatreVisitor != null)
		{
			foreach (PlayerData.Friend data in Singleton<UserStatus>.GetInstance().playerTheatreVisitor)
			{
				m_markList.Add(new MarkListData(data));
			}
		}
		gameObject.SetActive(true);
		// With no entries the scroll list is never built, so the scale tween is started here
		// instead of by the term callback.
		if (m_markList.Count <= 0)
		{
			m_noneLabel.transform.gameObject.SetActive(true);
			m_scrollBar.gameObject.SetActive(false);
			m_scrollView.gameObject.SetActive(false);
			m_scale.PlayForward();
		}
		else
		{
			m_noneLabel.transform.gameObject.SetActive(false);
			m_scrollBar.gameObject.SetActive(true);
			m_scrollView.gameObject.SetActive(true);
			m_scrollView.Build(m_markList.Count)
							.SetCellSettingInitDelegate(OnSettingInitScrollList)
							.SetCellSettingTermDelegate(OnSettingTermScrollList);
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
			MarkListData markData = m_markList[cell.ContentsNo];

			// テクスチャ変更
			cell.Contents.ChangeTexture("IconTex", markData.friendData.iconS, OnFinishedLoadTex);

			// フレンドかどうか
			cell.Contents.SetActiveObject<UISprite>("IconFriend", markData.friendData.friend);

			// コメント
			string message = markData.friendData.message;
			// Messages of 14 or more characters keep their first 13 plus an ellipsis: a
			// 20-character message shows 13 characters and '…'.
			if (message != null && message.Length >= 14)
			{
				message = message.Remove(13);
				message += "…";
			}
			cell.Contents.ChangeLabel("LabelMsg", message);

			//ﾆﾄﾄﾞ
			cell.Contents.ChangeLabel("LabelName", markData.friendData.name);

			//ﾗﾝｸ
			cell.Contents.ChangeLabel("LabelRank", "Rank:" + markData.friendData.level.ToString());

			//訪問
			cell.AttachOnClickDelegate(cell.Contents.AccessComponent<UIButtonCustom>("VisitBtn").onClick, OnClickVisit);
		}

		return true;
	}

	private bool OnSettingTermScrollList(List<ScrollListBuilderObject> cellList_)
	{
		// Starts the opening scale once the list's cells are set up.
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
		// Acts only when the scale is zero, i.e. closed: the list objects are destroyed, the tween
		// is disabled and the menu mode is set to RETURN_MARKLIST.
		if (this.transform.localScale == Vector3.zero)
		{
			dlgTerm();
			m_scrollView.DestroyTargetObject();
			m_scale.enabled = false;
			gameObject.SetActive(false);
			Singleton<TheaterComponent>.GetInstance().menuCtrl.TheaterMode = MenuController.THEATER_MODE.RETURN_MARKLIST;
			if (m_guardMask != null)
			{
				m_guardMask.gameObject.SetActive(false);
			}
		}
	}

	#region//button-method
	public void OnClickBtnCancel()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_02", AdxSoundManager.CueSheetType.COMMON_SE, false);
		// Closing goes through the reverse tween; teardown waits for OnFinishedScale.
		m_scale.PlayReverse();
	}

	public void OnClickVisit(ScrollListBuilderObject obj_)
	{
		// ContentsNo indexes m_markList, the same index used when the cell was set up; the dialog
		// stays open.
		int markNo = obj_.ContentsNo;
		MenuController.FriendTheaterData feData = new MenuController.FriendTheaterData();
		feData.friendData = m_markList[markNo].friendData;
		Singleton<TheaterComponent>.GetInstance().menuCtrl.OnClickVisit(feData);
	}
	#endregion
}
