/*
 * A singleton holding a list of visitor records, along with the record type and the enums for each
 * visitor's status and drop rarity. The list stays null until Load runs.
 */
using UnityEngine;
using System.Collections;

public class TestVisitorData : Singleton<TestVisitorData> 
{
	public ArrayList visitorList;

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
		HIGH_RARE
	}

	/// <summary>
	/// Each call discards any existing records and leaves an empty list.
	/// </summary>
	public void Load()
	{
		visitorList = new ArrayList();
	}

	public class Data
	{
		public int           index;
		public int           userId;
		public UNIT_STATUS   status;
		public string        name;
		public string        text;
		public DROP_RARITY   rarity;
		public AssetData.TYPE assetType;

		public int           assetId;
		public int           assetNum;
		public int           lastHarvestDate;
		public int           nextHarvestDate;
		/// <summary>
		/// Fields keep their defaults: status and rarity are NONE, since that is the first member
		/// of each enum, and the strings are null.
		/// </summary>
		public Data(){}

		/// <summary>
		/// Sets each field from the argument of the same name.
		/// </summary>
		public Data( int id_,int userId_, int index_, int spectatorUserId_, UNIT_STATUS status_, string name_, string text_, DROP_RARITY rarity_, AssetData.TYPE assetType_, int assetId_, int assetNum_, int lastHarvestDate_, int nextHarvestDate_ )
		{
			userId          = userId_;
			index           = index_;
			status          = status_;
			name            = name_;
			text            = text_;
			rarity          = rarity_;
			assetType       = assetType_;
			assetId         = assetId_;
			assetNum        = assetNum_;
			lastHarvestDate = lastHarvestDate_;
			nextHarvestDate = nextHarvestDate_;
		}
	}
}
