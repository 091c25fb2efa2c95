using System.Collections.Generic;

/// <summary>
/// One bingo card as bingocard/get_bingo_card_data answers it: its mission cells, its row and
/// column rewards and its complete reward. Rows are index_line, columns index_column, both from 1.
/// A row or column is complete when every mission cell in it has its reward got; the card is
/// clear when every mission cell has.
/// </summary>
public class BingoCardData
{
	public enum INDEX_TYPE
	{
		NONE	= 0,
		LINE	= 1,	// 横列 (index = index_line)
		COLUMN	= 2,	// 縦列 (index = index_column)
	}

	/// <summary>
	/// Order matches BingoCardDetailInfo's button names.
	/// </summary>
	public enum SCENE_ID
	{
		NONE = 0,
		THEATRE,
		BACKSTAGE,
		MUSICAL,
		STORY,
		CAST,
		GACHA,
	}

	/// <summary>
	/// One cell. is_open 0 means outside its term; is_clear 1 means the mission is achieved;
	/// is_get 1 means its reward was received.
	/// </summary>
	public class BingoCardStatus
	{
		public int index_line;
		public int index_column;
		public int category;		// BingoCardButton.Category, -1 for an empty cell
		public int button_type;		// BingoCardButton.ButtonType
		public int scene_id;		// SCENE_ID
		public string target;		// ミッション内容
		public string progress_str;	// 進捗
		public string term_text;	// 有効期間
		public int is_open;
		public int is_clear;
		public int is_get;

		public int CardMasterId { get; set; }

		public BingoCardButton.ButtonType ButtonType {
			get { return category == -1 ? BingoCardButton.ButtonType.None : (BingoCardButton.ButtonType)button_type; }
		}

		public SCENE_ID SceneId { get { return (SCENE_ID)scene_id; } }

		public BingoCardButton.InfoState InfoState {
			get {
				if(is_get != 0)		return BingoCardButton.InfoState.GetReward;
				if(is_clear != 0)	return BingoCardButton.InfoState.MissionComplete;
				if(is_open == 0)	return BingoCardButton.InfoState.Close;
				return BingoCardButton.InfoState.Open;
			}
		}

		public void CopyFrom(BingoCardStatus _src) {
			index_line		= _src.index_line;
			index_column	= _src.index_column;
			category		= _src.category;
			button_type		= _src.button_type;
			scene_id		= _src.scene_id;
			target			= _src.target;
			progress_str	= _src.progress_str;
			term_text		= _src.term_text;
			is_open			= _src.is_open;
			is_clear		= _src.is_clear;
			is_get			= _src.is_get;
		}
	}

	/// <summary>
	/// The reward of one row (index_type LINE) or column (COLUMN).
	/// </summary>
	public class RewardBingoCardLine
	{
		public int index_type;
		public int index;
		public int is_get;
		public List<AssetData.Asset> reward;

		public INDEX_TYPE IndexType { get { return (INDEX_TYPE)index_type; } }

		public BingoCardLineRewardButton.InfoState InfoState {
			get { return is_get == 0 ? BingoCardLineRewardButton.InfoState.Open : BingoCardLineRewardButton.InfoState.GetReward; }
		}
	}

	public int manager_mst_id;
	public string banner_name;
	public string flavor_text;
	public int is_clear;
	public int line_max;
	public int column_max;
	public List<AssetData.Asset> complete_reward;
	public List<BingoCardStatus> content_list = new List<BingoCardStatus>();
	public List<RewardBingoCardLine> line_reward_list = new List<RewardBingoCardLine>();

	/// <summary>
	/// Fills _status with the cell at that column and row (CardMasterId is kept). Returns false and
	/// leaves _status unchanged when no cell is there.
	/// </summary>
	public bool GetBingoCardStatus(int _index_column, int _index_line, ref BingoCardStatus _status)
	{
		BingoCardStatus cell = FindCell(_index_line, _index_column);
		if(cell == null) {
			return false;
		}
		if(_status == null) {
			_status = new BingoCardStatus();
		}
		_status.CopyFrom(cell);
		return true;
	}

	/// <summary>
	/// The complete-reward cell: got once the card is clear.
	/// </summary>
	public bool GetBingoCardStatusFromCompleteReward(ref BingoCardStatus _status)
	{
		if(complete_reward == null || _status == null) {
			return false;
		}
		_status.is_open		= 1;
		_status.is_clear	= is_clear;
		_status.is_get		= is_clear;
		return true;
	}

	/// <summary>
	/// Sets _lineReward to the reward of that row or column, or to null when there is none.
	/// </summary>
	public bool GetLineReward(INDEX_TYPE _type, int _index, ref RewardBingoCardLine _lineReward)
	{
		_lineReward = FindLine((int)_type, _index);
		return _lineReward != null;
	}

	/// <summary>
	/// Takes every value of _data, which must be the same card.
	/// </summary>
	public bool UpdateAllData(BingoCardData _data)
	{
		if(_data == null || _data.manager_mst_id != manager_mst_id) {
			return false;
		}
		banner_name			= _data.banner_name;
		flavor_text			= _data.flavor_text;
		is_clear			= _data.is_clear;
		line_max			= _data.line_max;
		column_max			= _data.column_max;
		complete_reward		= _data.complete_reward;
		content_list		= _data.content_list ?? new List<BingoCardStatus>();
		line_reward_list	= _data.line_reward_list ?? new List<RewardBingoCardLine>();
		return true;
	}

	/// <summary>
	/// Applies a claim (bingocard/order_reward_bingo_card_get): the claimed cell's reward is got,
	/// the rows and columns the answer lists or that are now full are got, and the card is clear
	/// when every cell is got. False when the answer is for another card or names no cell of it.
	/// </summary>
	public bool UpdateBingoCardReward(OrderData.BingoCardRewardData _reward)
	{
		if(_reward == null || _reward.manager_mst_id != manager_mst_id || _reward.content_reward == null) {
			return false;
		}
		BingoCardStatus cell = FindCell(_reward.content_reward.index_line, _reward.content_reward.index_column);
		if(cell == null) {
			return false;
		}
		cell.CopyFrom(_reward.content_reward);
		cell.is_clear	= 1;
		cell.is_get		= 1;

		if(_reward.line_reward_list != null) {
			foreach(RewardBingoCardLine got in _reward.line_reward_list) {
				RewardBingoCardLine line = FindLine(got.index_type, got.index);
				if(line != null) {
					line.is_get = 1;
				}
			}
		}
		foreach(RewardBingoCardLine line in line_reward_list) {
			if((line.IndexType == INDEX_TYPE.LINE && IsComplete(line.index, 0)) ||
			   (line.IndexType == INDEX_TYPE.COLUMN && IsComplete(0, line.index))) {
				line.is_get = 1;
			}
		}

		if(IsComplete(0, 0)) {
			is_clear = 1;
		}
		if(_reward.complete_reward != null && _reward.complete_reward.Count > 0) {
			complete_reward	= _reward.complete_reward;
			is_clear		= 1;
		}
		return true;
	}

	/// <summary>
	/// True when the row _index_line, the column _index_column or (both 0) the whole card has
	/// mission cells and all of them have their reward got. 0 takes any row or column.
	/// </summary>
	private bool IsComplete(int _index_line, int _index_column)
	{
		int count = 0;
		foreach(BingoCardStatus cell in content_list) {
			if(cell.category == -1 ||
			   (_index_line != 0 && cell.index_line != _index_line) ||
			   (_index_column != 0 && cell.index_column != _index_column)) {
				continue;
			}
			if(cell.is_get == 0) {
				return false;
			}
			++count;
		}
		return count > 0;
	}

	private BingoCardStatus FindCell(int _index_line, int _index_column)
	{
		if(content_list == null) {
			return null;
		}
		return content_list.Find(c => c.index_line == _index_line && c.index_column == _index_column);
	}

	private RewardBingoCardLine FindLine(int _index_type, int _index)
	{
		if(line_reward_list == null) {
			return null;
		}
		return line_reward_list.Find(l => l.index_type == _index_type && l.index == _index);
	}
}
