/*
 * Is the view of one node in a folder-style tree, bound to a FolderTreeCellState whose
 * clientData.cellBaseMain points back to a view. Setting caches the child sprites and labels.
 * InitStartCell only sets the title, while Init also draws a connector line for CONNECT nodes and
 * moves the cell from its placed position to an open position, by tween or at once, then runs a
 * callback. SettingDisableLine follows the state graph through connector nodes up to the next DATA
 * node and switches the greyed line overlays on each view it reaches. SetDisable greys this cell
 * and mirrors its visible lines onto the overlays.
 */
using UnityEngine;
using System.Collections.Generic;

public class FolderTreeCellBaseMain : SystemCtrlObject
{
	//---------------------------------------
	// コールバック
	public delegate void OpenCallback(FolderTreeCellBaseMain createCell_);
	//---------------------------------------

	// 報酬を獲得したセル
	private static FolderTreeCellBaseMain s_prevGetRewardCell = null;

	// データ
	private FolderTreeCellState m_state;

	// ライン
	UISprite m_lineH;
	UISprite m_lineUp;
	UISprite m_lineDown;

	/// <summary>
	/// False after the tweened Init path and true after the fast path; OnFinishedTweenMove flips
	/// it.
	/// </summary>
	bool m_isOpen;
	/// <summary>
	/// Tracks whether children are shown. The open label reads "-" while open and "+" while closed.
	/// </summary>
	bool m_isChildOpen;

	TweenPosition m_tp;
	/// <summary>
	/// Taken from localPosition in Init, so the cell must already be at its start position when
	/// Init runs.
	/// </summary>
	Vector3 m_closePos;
	Vector3 m_openPos;

	/// <summary>
	/// Stored by Open and called once the tween reports that it has finished.
	/// </summary>
	OpenCallback m_moveCallback;

	// 非活性化
	GameObject m_disableBase;
	/// <summary>
	/// Starts false, so SetDisable(false) on a new cell returns at once.
	/// </summary>
	bool m_isDisable;
	UISprite m_disableLineH;
	UISprite m_disableLineUp;
	UISprite m_disableLineDown;

	// 名前
	UILabel m_titleLabel;

	// 非表示ボタン
	UISprite m_openSpr;
	UILabel m_openLabel;

	//---------------------------------------
	// ロード後の処理
	void Setting(FolderTreeCellState state_)
	{
		// データ
		m_state = state_;

		// ライン
		m_lineH = transform.SafeFind ("CellBtnBase/CellBgSpr/CellBgHLineSpr").GetSafeComponent<UISprite> ();
		m_lineUp = transform.SafeFind ("CellBtnBase/CellBgSpr/CellBgUpLineSpr").GetSafeComponent<UISprite> ();
		m_lineDown = transform.SafeFind ("CellBtnBase/CellBgSpr/CellBgDownLineSpr").GetSafeComponent<UISprite> ();
		m_disableLineH = transform.SafeFind ("CellBtnBase/CellBgSpr/CellBgHDisableLineSpr").GetSafeComponent<UISprite> ();
		m_disableLineUp = transform.SafeFind ("CellBtnBase/CellBgSpr/CellBgUpDisableLineSpr").GetSafeComponent<UISprite> ();
		m_disableLineDown = transform.SafeFind ("CellBtnBase/CellBgSpr/CellBgDownDisableLineSpr").GetSafeComponent<UISprite> ();

		// 非活性化
		m_disableBase = transform.SafeFind("DisableBase").gameObject;

		// 名前
		m_titleLabel = transform.SafeFind("CellBtnBase/CellBgSpr/CellLabel").GetSafeComponent<UILabel>();

		// 開く
		m_openSpr = transform.SafeFind("OpenSpr").GetSafeComponent<UISprite>();
		// The open label is looked up under the open sprite, not under the cell root.
		m_openLabel = m_openSpr.transform.SafeFind("OpenLabel").GetSafeComponent<UILabel>();
	}
	// ロード後の処理
	//---------------------------------------
	// データ設定
	public void InitStartCell(FolderTreeCellState state_)
	{
		// Sets up only the references and the title. m_tp and both positions stay unset, so Open
		// is only for cells initialised through Init.
		Setting (state_);

		m_titleLabel.text = state_.title;
	}
	// データ設定
	public void Init(FolderTreeCellState state_, Vector3 openPos_, OpenCallback openCb_, bool isFast_ = false)
	{
		Setting (state_);
		// ラインセット
		if(state_.type == FolderTreeCellState.TYPE.CONNECT)
		{
			// Only CONNECT nodes draw a line, one for the node's direction. DATA nodes and MAX
			// draw none.
			switch(state_.direction)
			{
			case FolderTreeCellState.DIRECTION.UP:
				SetActiveLineUp (true);
				break;
			case FolderTreeCellState.DIRECTION.DOWN:
				SetActiveLineDown (true);
				break;
			case FolderTreeCellState.DIRECTION.RIGHT:
				SetActiveLineH (true);
				break;
			}
		}

		// The close position must be read before either branch below moves the cell.
		m_closePos = transform.localPosition;
		m_openPos = openPos_;

		m_isOpen = false;

		m_tp = transform.GetSafeComponent<TweenPosition> ();

		m_titleLabel.text = state_.title;

		// The tween path calls the callback after the move and checks it for null. The fast path
		// jumps to the open position, sets m_isOpen itself because no tween end will flip it, and
		// calls openCb_ directly, so openCb_ must not be null there.
		if(!isFast_)
		{
			Open (openCb_);
		}
		// 高速処理
		else
		{
			m_isOpen = true;

			transform.localPosition = m_openPos;

			openCb_ (this);
		}
	}
	//--------------------------------------
	// 報酬獲得済みに設定する
	public void SettingRewardGet()
	{
		// 文字の色を変える
		transform.SafeFind ("CellBtnBase/CellBgSpr/RankTgtSpr").GetSafeComponent<UISprite> ().color = Singleton<DorviTra>.GetInstance ().Color(235, 84, 155, 255);
		// The same colour goes on three sprites to mark the reward as taken.
		transform.SafeFind ("CellBtnBase/CellBgSpr/DramaTgtSpr").GetSafeComponent<UISprite> ().color = Singleton<DorviTra>.GetInstance ().Color(235, 84, 155, 255);
		transform.SafeFind ("CellBtnBase/CellBgSpr/CoverSpr").GetSafeComponent<UISprite> ().color = Singleton<DorviTra>.GetInstance ().Color(235, 84, 155, 255);
	}

	//--------------------------------------
	// ラインを非活性化に設定する
	public void SettingDisableLine(bool isDisable_,bool isChild_ = false,FolderTreeCellState state_ = null)
	{
		// 非活性化データチェック
		List<FolderTreeCellState> stateList;

		// A passed state_ overrides this cell's own state. isChild_ chooses whether the walk
		// follows children or parents.
		if(state_ != null)
		{
			if(!isChild_)
			{
				stateList = state_.parentList;
			}
			else
			{
				stateList = state_.childList;
			}
		}
		else
		{
			if(!isChild_)
			{
				stateList = m_state.parentList;
			}
			else
			{
				stateList = m_state.childList;
			}
		}

		// From each neighbour, the walk follows the first entry of the list in the walking
		// direction through CONNECT nodes and stops at the first DATA node, collecting every node
		// on the way. Example: connector A, whose first parent is connector B, whose first parent
		// is data node D, gives [A, B, D].
		foreach(FolderTreeCellState state in stateList)
		{
			// 繋げている線を非活性化に設定する
			List<FolderTreeCellState> disableState = new List<FolderTreeCellState>();

			FolderTreeCellState s = state;

			// TYPE: DATAのセルが見つかるまでループ
			while(true)
			{
				// そのデータを非活性化に設定する
				disableState.Add (s);

				// 最初のセルだった場合終了
				if (s.type == FolderTreeCellState.TYPE.DATA) {
					break;
				}

				// 親
				if(!isChild_)
				{
					// Only index 0 is followed, so every CONNECT node on the path needs a
					// non-empty list in that direction.
					s = s.parentList[0];
				}
				// 子
				else
				{
					s = s.childList[0];
				}
			}

			foreach (FolderTreeCellState d in disableState) {
				// Each connector switches the overlay for its own direction on its own view.
				if (d.type == FolderTreeCellState.TYPE.CONNECT) {
					switch (d.direction) {
					case FolderTreeCellState.DIRECTION.RIGHT:
						d.clientData.cellBaseMain.SetDisableLineH (isDisable_);
						break;
					case FolderTreeCellState.DIRECTION.UP:
						d.clientData.cellBaseMain.SetDisableLineUp (isDisable_);
						break;
					case FolderTreeCellState.DIRECTION.DOWN:
						d.clientData.cellBaseMain.SetDisableLineDown (isDisable_);
						break;
					}
				}
				// 親
				else if(!isChild_)
				{
					// At the DATA node ending a parent walk, the overlay is chosen by the starting
					// state's direction, not by the DATA node's, and set on the DATA node's view.
					FolderTreeCellState.DIRECTION direction;
					if(state_ != null)
					{
						direction = state_.direction;
					}
					else
					{
						direction = m_state.direction;
					}

					switch (direction) {
					case FolderTreeCellState.DIRECTION.RIGHT:
						d.clientData.cellBaseMain.SetDisableLineH (isDisable_);
						break;
					case FolderTreeCellState.DIRECTION.UP:
						d.clientData.cellBaseMain.SetDisableLineUp (isDisable_);
						break;
					case FolderTreeCellState.DIRECTION.DOWN:
						d.clientData.cellBaseMain.SetDisableLineDown (isDisable_);
						break;
					}
				}
				// 子
				else
				{
					// At the DATA node ending a child walk, this cell's own overlay is switched in
					// that DATA node's direction.
					switch (d.direction) {
					case FolderTreeCellState.DIRECTION.RIGHT:
						SetDisableLineH (isDisable_);
						break;
					case FolderTreeCellState.DIRECTION.UP:
						SetDisableLineUp (isDisable_);
						break;
					case FolderTreeCellState.DIRECTION.DOWN:
						SetDisableLineDown (isDisable_);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Hides all three overlays but, unlike SetDisable(false), leaves m_isDisable and the disable
	/// base as they are.
	/// </summary>
	public void AllOffDisableLine()
	{
		SetDisableLineH (false);
		SetDisableLineUp (false);
		SetDisableLineDown (false);
	}

	//--------------------------------------
	public FolderTreeCellState GetState()
	{
		return m_state;
	}

	//--------------------------------------
	// 子表示
	public void ChildOpen()
	{
		// Changes only the flag and the label; it shows no child cells itself.
		m_isChildOpen = true;
		m_openLabel.text = "-";
	}
	public void ChildClose()
	{
		m_isChildOpen = false;
		m_openLabel.text = "+";
	}
	public bool IsChildOpen()
	{
		return m_isChildOpen;
	}

	//--------------------------------------
	// 指定位置に移動する
	public void Open(OpenCallback cb_)
	{
		// Always tweens from the close position to the open position.
		m_moveCallback = cb_;
		m_tp.from = m_closePos;
		m_tp.to = m_openPos;
		m_tp.PlayForward ();
	}
	//--------------------------------------
	// 移動終了時に呼ばれる
	public void OnFinishedTweenMove()
	{
		// Flips instead of setting, so on the normal Init path false becomes true when the first
		// move ends.
		m_isOpen = !m_isOpen;
		if(m_moveCallback != null)
		{
			m_moveCallback (this);
		}
	}

	//--------------------------------------
	// ラインの表示非表示
	public void SetActiveLineH(bool isDisp_)
	{
		m_lineH.gameObject.SetActive (isDisp_);
	}
	public void SetActiveLineUp(bool isDisp_)
	{
		m_lineUp.gameObject.SetActive (isDisp_);
	}
	public void SetActiveLineDown(bool isDisp_)
	{
		m_lineDown.gameObject.SetActive (isDisp_);
	}

	/// <summary>
	/// Each overlay setter returns the overlay's GameObject after changing it.
	/// </summary>
	public GameObject SetDisableLineH(bool isDisp_)
	{
		m_disableLineH.gameObject.SetActive (isDisp_);

		return m_disableLineH.gameObject;
	}
	public GameObject SetDisableLineUp(bool isDisp_)
	{
		m_disableLineUp.gameObject.SetActive (isDisp_);

		return m_disableLineUp.gameObject;
	}
	public GameObject SetDisableLineDown(bool isDisp_)
	{
		m_disableLineDown.gameObject.SetActive (isDisp_);

		return m_disableLineDown.gameObject;
	}

	//--------------------------------------
	// 非活性化
	public void SetDisable(bool isDisable_)
	{
		// 処理を行わない
		if(m_isDisable == isDisable_)
		{
			// Calling again with the current value changes nothing.
			return;
		}

		// 変更
		m_isDisable = isDisable_;

		if(m_isDisable)
		{
			// ラインの非活性化セット
			SetDisableLineH (m_lineH.gameObject.activeSelf);
			// Overlays copy the lines that are active, so only visible lines get a greyed copy.
			// Example: a CONNECT node showing only its up line gets only the up overlay.
			SetDisableLineUp (m_lineUp.gameObject.activeSelf);
			SetDisableLineDown (m_lineDown.gameObject.activeSelf);

			m_disableBase.SetActive (true);
		}
		else
		{
			// Re-enabling clears all three overlays, whatever lines are shown.
			SetDisableLineH (false);
			SetDisableLineUp (false);
			SetDisableLineDown (false);

			m_disableBase.SetActive (false);
		}
	}
	public bool IsDisable()
	{
		return m_isDisable;
	}
}
