/*
 * Builds one bingo card view. CreateCard stores the card definition and player data, then fills a
 * fixed 3-by-4 grid of mission buttons. It also adds one reward button per line and per column and
 * lays out each table. The card keeps every cell's status in statusList and the spawned components
 * in buttonList and rewardList. UpdateButton later takes fresh card data and pushes changed states
 * into the matching buttons by line and column. Presses arrive through SendMessage and are
 * forwarded to parentObject under the same message name, so CreateCard must run before any lookup,
 * update or press.
 */
using UnityEngine;
using System.Collections.Generic;
using AssetData;

public class BingoCard : MonoBehaviour {

	/// <summary>
	/// Fixed grid size in lines by columns. CreateCard always spawns LAYOUT_LINE_MAX times
	/// LAYOUT_COLUMN_MAX cells, 12 in all, whatever the card's own size.
	/// </summary>
	private const int LAYOUT_LINE_MAX		= 3;
	private const int LAYOUT_COLUMN_MAX		= 4;

	public GameObject	parentObject;

	public UILabel		titleName		= null;

	public UITable		bingoButtonTable;
	public UITable		bingoLineRewardTable;
	public UITable		bingoColumnRewardTable;
	public GameObject	prefabButton;
	public GameObject	prefabLineReward;
	public GameObject	prefabColumnReward;

	private BingoCardInfo		bingoCardInfo;
	private BingoCardData		bingoCardData;
	private string				bingo_type_str;

	private UISprite			bgSprite;

	/// <summary>
	/// Holds one status per grid cell in creation order, line by line. UpdateButton replaces
	/// entries in place when fresh data changes a cell.
	/// </summary>
	private List<BingoCardData.BingoCardStatus> statusList	= new List<BingoCardData.BingoCardStatus>();
	private List<BingoCardButton>				buttonList	= new List<BingoCardButton>();
	private List<BingoCardLineRewardButton>		rewardList	= new List<BingoCardLineRewardButton>();

	public string BingoTypeStr		{ get { return bingo_type_str;							} }
	/// <summary>
	/// is_clear is read as a flag: only the value 1 counts as complete.
	/// </summary>
	public bool IsComplete			{ get { return bingoCardData.is_clear == 1 ? true : false; } }
	public int ManagerMstId			{ get { return bingoCardInfo.manager_mst_id;				} }

	public void CreateCard(BingoCardInfo _bingoCardInfo, BingoCardData _bingoCardData, GameObject _parent) {
		bingoCardInfo	= _bingoCardInfo;
		bingoCardData	= _bingoCardData;
		parentObject	= _parent;

		// ビンゴのタイプ
		bingo_type_str	= BingoCardPanel.GetBingoTypeStr(bingoCardInfo.type);

		// 背景
		bgSprite = this.gameObject.GetComponent<UISprite>();
		// The background is optional; without a UISprite on this object, the type-specific sprite
		// is skipped.
		if (bgSprite != null) {
			bgSprite.spriteName = "bingo_" + BingoTypeStr + "_bingocard_bg";
		}

		// ミッション
		bingoButtonTable.sorting = UITable.Sorting.Alphabetic;
		for(int i = 0; i < LAYOUT_LINE_MAX; ++i) {
			for(int j = 0; j < LAYOUT_COLUMN_MAX; ++j) {
				BingoCardData.BingoCardStatus status = new BingoCardData.BingoCardStatus();
				if(j < bingoCardInfo.column_max && i < bingoCardInfo.line_max) {
					bingoCardData.GetBingoCardStatus(j+1, i+1, ref status);
				} else {
					status.category		= -1;
					status.index_column	= j+1;
					status.index_line	= i+1;
				}
				// Every cell, placeholders included, carries the card's master id, which the
				// detail panel uses to tell cells of different cards apart.
				status.CardMasterId		= bingoCardInfo.manager_mst_id;
				MakeBingoButton(status); 
				statusList.Add(status);
			}
		}
		// Reposition runs after all children are added, so the alphabetic sort on names like
		// button0102 orders cells line first, then column.
		bingoButtonTable.Reposition();
			
		// 横列報酬
		for(int i = 0; i < bingoCardInfo.line_max; ++i) {
			BingoCardData.RewardBingoCardLine line_reward = new BingoCardData.RewardBingoCardLine();
			bingoCardData.GetLineReward(BingoCardData.INDEX_TYPE.LINE, i+1, ref line_reward);
			// A null result after the lookup means no reward button is made for that line.
			if(line_reward != null) {
				MakeLineReward(line_reward);
			}
		}
		bingoLineRewardTable.Reposition();

		// 縦列報酬
		for(int i = 0; i < bingoCardInfo.column_max; ++i) {
			BingoCardData.RewardBingoCardLine line_reward = new BingoCardData.RewardBingoCardLine();
			bingoCardData.GetLineReward(BingoCardData.INDEX_TYPE.COLUMN, i + 1, ref line_reward);
			if(line_reward != null) {
				MakeLineReward(line_reward);
			}
		}
		bingoColumnRewardTable.Reposition();
	}

	public List<AssetData.Asset> GetCompleteRewards() {
		return bingoCardData.complete_reward;
	}

	/// <summary>
	/// Linear search by 1-based line and column. Returns false and leaves _button untouched when no
	/// cell matches.
	/// </summary>
	public bool GetBingoCardButton(int _index_line, int _index_column, ref BingoCardButton _button) {
		foreach(BingoCardButton button in buttonList) {
			if(button.bingoCardStatus.index_line == _index_line && button.bingoCardStatus.index_column == _index_column) {
				_button = button;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Linear search by index type and 1-based index. Returns false and leaves _reward untouched
	/// when nothing matches.
	/// </summary>
	public bool GetBingoCardLineRewardButton(int _index_type, int _index, ref BingoCardLineRewardButton _reward) {
		foreach(BingoCardLineRewardButton reward in rewardList) {
			if(reward.lineReward.index_type == _index_type && reward.lineReward.index == _index) {
				_reward = reward;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Destroys the spawned children from the end of each list, then empties the list so no
	/// destroyed component stays referenced. OnDestroy calls this.
	/// </summary>
	private void DeleteObjectAll() {
		int button_count	= buttonList.Count;
		if(button_count > 0) {
			for(int i = button_count-1; i >= 0; --i) {
				BingoCardButton button = buttonList[i];
				Destroy(button.gameObject);
			}
			buttonList.Clear();
		}

		int line_reward_count	= rewardList.Count;
		if(line_reward_count > 0) {
			for(int i = line_reward_count-1; i >= 0; --i) {
				BingoCardLineRewardButton reward = rewardList[i];
				Destroy(reward.gameObject);
			}
			rewardList.Clear();
		}
	}

	private void OnDestroy() {
		DeleteObjectAll();
	}

	public void UpdateButton(BingoCardData _bingoCardData) {
		bingoCardData	= _bingoCardData;

		int stateCount = statusList.Count;
		for(int i = 0; i < stateCount; ++i) {
			BingoCardData.BingoCardStatus status = statusList[i];
			if(status != null) {
				// Only Mission and AllComplete cells are refreshed; other button types keep their
				// state. The lookup rewrites status through ref, and the result is stored back so
				// the next update starts from the latest status.
				switch(status.ButtonType) {
					case BingoCardButton.ButtonType.Mission:
						if(bingoCardData.GetBingoCardStatus(status.index_column, status.index_line, ref status)) {
							UpdateBingoButton(status);
							statusList[i] = status;
						}
						break;
					case BingoCardButton.ButtonType.AllComplete:
						if(bingoCardData.GetBingoCardStatusFromCompleteReward(ref status)) {
							UpdateBingoButton(status);
							statusList[i] = status;
						}
						break;
				}
			}
		}
	}

	private void MakeBingoButton(BingoCardData.BingoCardStatus _bingoCardStatus) {
		// If the spawn fails or the prefab lacks BingoCardButton, this logs and adds nothing, so
		// buttonList can end up with fewer than 12 entries.
		GameObject button = NGUITools.AddChild(bingoButtonTable.gameObject, prefabButton);
		if(button == null) {
			Debug.Log("Error : MakeBingoButton Instantiate");
			return;
		}

		BingoCardButton comp = button.GetComponent<BingoCardButton>();
		if(comp == null) {
			Destroy(button);
			Debug.Log("Error : MakeBingoButton GetComponent");
			return;
		}

		button.name = string.Format("button{0:D2}{1:D2}", _bingoCardStatus.index_line, _bingoCardStatus.index_column);
		BingoCardButton.ButtonType buttonType = _bingoCardStatus.ButtonType;
		comp.Initialize(buttonType, _bingoCardStatus, this);
		buttonList.Add(comp);
	}
	
	private void MakeLineReward(BingoCardData.RewardBingoCardLine _lineReward) {
		GameObject button = null;
		// Line rewards go under the line table and column rewards under the column table, named
		// like LineReward01 or ColumnReward01 by 1-based index.
		if(_lineReward.IndexType == BingoCardData.INDEX_TYPE.LINE) {
			button = NGUITools.AddChild(bingoLineRewardTable.gameObject, prefabLineReward);
			if(button == null) {
				Debug.Log("Error : MakeBingoButton Instantiate");
				return;
			}
			button.name = string.Format("LineReward{0:D2}", _lineReward.index);
		} else if(_lineReward.IndexType == BingoCardData.INDEX_TYPE.COLUMN) {
			button = NGUITools.AddChild(bingoColumnRewardTable.gameObject, prefabColumnReward);
			if(button == null) {
				Debug.Log("Error : MakeBingoButton Instantiate");
				return;
			}
			button.name = string.Format("ColumnReward{0:D2}", _lineReward.index);
		}

		BingoCardLineRewardButton comp = button.GetComponent<BingoCardLineRewardButton>();
		if(comp == null) {
			Destroy(button);
			Debug.Log("Error : MakeLineReward Instantiate");
			return;
		}

		comp.Initialize(_lineReward, this);
		rewardList.Add(comp);
	}

	private void UpdateBingoButton(BingoCardData.BingoCardStatus _bingoCardStatus) {
		// Matches on line and column only; a cell without a spawned button is skipped silently.
		BingoCardButton button = buttonList.Find((BingoCardButton data) => {
			return ((data.bingoCardStatus.index_line == _bingoCardStatus.index_line) &&
					(data.bingoCardStatus.index_column == _bingoCardStatus.index_column));
		});

		if (button != null) {
			button.ChangeInfoState(_bingoCardStatus);
		}
	}

	/// <summary>
	/// Reached by SendMessage from a BingoCardButton press and passed on unchanged to the parent.
	/// </summary>
	private void OnPressBingoCardButton(BingoCardData.BingoCardStatus _bingoCardStatus) {
		parentObject.SendMessage("OnPressBingoCardButton", _bingoCardStatus);
	}

	private void OnPressLineRewardButton(BingoCardData.RewardBingoCardLine _lineReward) {
		parentObject.SendMessage("OnPressLineRewardButton", _lineReward);
	}
}
