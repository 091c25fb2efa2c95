/// <summary>
/// Supplies a thirty-entry visitor table and returns a leading slice of it. GetDataTableList reads
/// the UserStatus singleton to compute a count, then copies that many entries from the start of the
/// table into a new list. When there is no player state, it keeps the default count.
/// </summary>
public class NoHostVisitorData : Singleton<NoHostVisitorData>
{
	/// <summary>
	/// Arguments follow the column comment below, fourteen in order. Every row has zeros, nulls or
	/// NONE except dataId, which runs 1 to 30, and drop rarity, which is RARE for dataId 4,
	/// HIGH_RARE for dataId 8 and NORMAL for the rest.
	/// </summary>
	private static VisitorData[] DataTable =
	{
		// index, uniqueId,dataId,deit,status,groupAtk,groupDef,drop,assetType,assetMax,assetOwn,skillTurn,setBonusId,vtype
		new VisitorData( 0, 0, 1, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 2, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 3, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 4, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.RARE, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 5, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 6, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 7, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 8, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.HIGH_RARE, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 9, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 10, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 11, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 12, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 13, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 14, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 15, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 16, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 17, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 18, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 19, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 20, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 21, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 22, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 23, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 24, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 25, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 26, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 27, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 28, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 29, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),

		new VisitorData( 0, 0, 30, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
	};

	public System.Collections.Generic.List<VisitorData> GetDataTableList()
	{
		// A new list is made on each call, so callers can change its contents without altering the
		// order or length of DataTable.
		var list = new System.Collections.Generic.List<VisitorData>();
		// This default count is the whole table and is used as is when playerState is null.
		// GetInstance is called again below for the level.
		int max = 30;
		if( Singleton<UserStatus>.GetInstance().playerState != null )
		{
			// The formula gives 8 plus 2 for each level above 1, so level 5 gives 8 + 4 * 2 = 16.
			// Clamp's lower bound is max, which is already 30, and its upper bound is 30, so the
			// result is 30 for any level and the loop copies the full table.
			max = UnityEngine.Mathf.Clamp(8 + (Singleton<UserStatus>.GetInstance().playerState.level-1) * 2, max, 30);
		}
		
		// max never exceeds 30 and DataTable has 30 entries, so the index stays in range. Raising
		// the upper clamp bound without adding rows would throw IndexOutOfRangeException.
		for (int i=0; i<max; i++)
		{
			list.Add(DataTable[i]);
		}
		return list;
	}
}
