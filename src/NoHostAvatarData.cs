/*
 * Holds a fixed master table of twenty-one AvatarData entries and hands out slices of it by
 * category. The table is grouped by id block: 1001–1004, 2001–2004, 3001–3004, 4001–4003 and
 * 5001–5006. Each getter copies one block into a new List by walking a hard-coded index range. The
 * getters match by array position, not by id or INTERIOR_PLACE, so the table's order and group
 * sizes are what keep each list correct.
 */
using System.Collections.Generic;

/// <summary>
/// MstTable is static, so every instance, including the one reached through Singleton, reads the
/// same array; the getters are instance methods that touch nothing but it.
/// </summary>
public class NoHostAvatarData : Singleton<NoHostAvatarData>
{
	/// <summary>
	/// In blocks 1xxx–4xxx the first entry passes 1 as the sixth argument and the rest pass 0. The
	/// 5xxx block splits its placement between INTERIOR_WALL (5001–5004) and INTERIOR_FLOOR
	/// (5005–5006). Adding, removing or reordering an entry shifts every later index, so the
	/// getters' ranges below would return the wrong items or throw IndexOutOfRangeException past
	/// index 20.
	/// </summary>
	public static AvatarData[] MstTable = {
		new AvatarData(1001,	"ステージ００",			100,	"dummy_a_1001",	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_0,	1,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(1002,	"ステージ０１",			100,	"dummy_a_1002",	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_0,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(1003,	"ステージ０２",			100,	"dummy_a_1003",	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_0,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(1004,	"ステージ０３",			100,	"dummy_a_1004",	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_0,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(2001,	"ウォール００",			100,	"dummy_a_2001",	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_1,	1,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(2002,	"ウォール０１",			100,	"dummy_a_2002",	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_1,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(2003,	"ウォール０２",			100,	"dummy_a_2003",	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_1,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(2004,	"ウォール０３",			100,	"dummy_a_2004",	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_1,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(3001,	"フロア００",			100,	"dummy_a_3001",	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_2,	1,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(3002,	"フロア０１",			100,	"dummy_a_3002",	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_2,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(3003,	"フロア０２",			100,	"dummy_a_3003",	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_2,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(3004,	"フロア０３",			100,	"dummy_a_3004",	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_2,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(4001,	"チェア００",			100,	"dummy_a_4001",	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_3,	1,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(4002,	"チェア０１",			100,	"dummy_a_4002",	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_3,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(4003,	"チェア０２",			100,	"dummy_a_4003",	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_3,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(5001,	"インテリア００",		100,	"dummy_a_5001",	AvatarData.INTERIOR_PLACE.INTERIOR_WALL,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(5002,	"インテリア０１",		100,	"dummy_a_5002",	AvatarData.INTERIOR_PLACE.INTERIOR_WALL,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(5003,	"インテリア０２",		100,	"dummy_a_5003",	AvatarData.INTERIOR_PLACE.INTERIOR_WALL,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(5004,	"インテリア０３",		100,	"dummy_a_5004",	AvatarData.INTERIOR_PLACE.INTERIOR_WALL,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(5005,	"インテリア０４",		100,	"dummy_a_5005",	AvatarData.INTERIOR_PLACE.INTERIOR_FLOOR,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
		new AvatarData(5006,	"インテリア０５",		100,	"dummy_a_5006",	AvatarData.INTERIOR_PLACE.INTERIOR_FLOOR,	0,	true,	false,	false,	string.Empty,	AvatarData.UNLOCK_ID.NONE,	0,	0,	AvatarData.EFFECT_ID.NONE, 0f, AvatarData.SERIES_ID.SERIES_A ),
	};

	/// <summary>
	/// Returns a new list on each call, so adding to or removing from the result leaves MstTable's
	/// membership alone.
	/// </summary>
	public List<AvatarData> GetMstTableStageList()
	{
		List<AvatarData> returnDatas = new List<AvatarData>();
		// The bound is inclusive: i runs 0, 1, 2, 3, giving four entries, ids 1001–1004, all
		// INTERIOR_PLACE_0.
		for( int i=0; i<=3; i++ ) {
			returnDatas.Add(MstTable[i]);
		}
		return returnDatas;
	}
	
	public List<AvatarData> GetMstTableWallList()
	{
		List<AvatarData> returnDatas = new List<AvatarData>();
		// Indices 4 to 7 inclusive cover ids 2001–2004, all INTERIOR_PLACE_1.
		for( int i=4; i<=7; i++ ) {
			returnDatas.Add(MstTable[i]);
		}
		return returnDatas;
	}
	
	public List<AvatarData> GetMstTableFloorList()
	{
		List<AvatarData> returnDatas = new List<AvatarData>();
		// Indices 8 to 11 inclusive cover ids 3001–3004, all INTERIOR_PLACE_2.
		for( int i=8; i<=11; i++ ) {
			returnDatas.Add(MstTable[i]);
		}
		return returnDatas;
	}
		
	/// <summary>
	/// This block holds one entry fewer than the three before it.
	/// </summary>
	public List<AvatarData> GetMstTableChairList()
	{
		List<AvatarData> returnDatas = new List<AvatarData>();
		// Only three entries here: indices 12 to 14, ids 4001–4003, all INTERIOR_PLACE_3.
		for( int i=12; i<=14; i++ ) {
			returnDatas.Add(MstTable[i]);
		}	
		return returnDatas;
	}
	
	/// <summary>
	/// Takes the whole 5xxx block, so the result mixes INTERIOR_WALL and INTERIOR_FLOOR items
	/// rather than a single placement.
	/// </summary>
	public List<AvatarData> GetMstTableInteriorList()
	{
		List<AvatarData> returnDatas = new List<AvatarData>();
		// Indices 15 to 20 take the last six entries; 20 is the array's final index, so the table
		// ends exactly where this range does.
		for( int i=15; i<=20; i++ ) {
			returnDatas.Add(MstTable[i]);
		}
		return returnDatas;
	}
}
