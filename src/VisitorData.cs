/// <summary>
/// One spectator seat of the theatre (theatre_visitor/*). index is the seat from 1; its fruit is
/// ripe when nextHarvestDate (unix time) is at or before now.
/// </summary>
public class VisitorData
{
	public enum UNIT_STATUS
	{
		NONE,
		CANNOT,
		CAN_DO,
		COMPLETE
	}

	public enum DROP_RARITY
	{
		NONE,
		NORMAL,
		RARE,
		HIGH_RARE,
		AP,
		EVENT,
	}

	public enum VISITOR_TYPE
	{
		NONE = 0,	// 一般客
		FRIEND,
		OTHER,
	}

	public int id;
	public int userId;
	public int index;
	public int spectatorUserId;
	public UNIT_STATUS status;
	public string name = string.Empty;
	public string text;
	public DROP_RARITY rarity;
	public AssetData.TYPE assetType;
	public int assetId;
	public int assetNum;
	public int lastHarvestDate;
	public int nextHarvestDate;
	public VISITOR_TYPE visitorType;
	public PlayerData.Friend friendData = new PlayerData.Friend();

	public VisitorData() {}

	public VisitorData(int id_, int userId_, int index_, int spectatorUserId_, UNIT_STATUS status_, string name_, string text_, DROP_RARITY rarity_,
		AssetData.TYPE assetType_, int assetId_, int assetNum_, int lastHarvestDate_, int nextHarvestDate_, VISITOR_TYPE visitorType_)
	{
		id				= id_;
		userId			= userId_;
		index			= index_;
		spectatorUserId	= spectatorUserId_;
		status			= status_;
		name			= name_;
		text			= text_;
		rarity			= rarity_;
		assetType		= assetType_;
		assetId			= assetId_;
		assetNum		= assetNum_;
		lastHarvestDate	= lastHarvestDate_;
		nextHarvestDate	= nextHarvestDate_;
		visitorType		= visitorType_;
	}
}
