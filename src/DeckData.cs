/*
 * A deck is a list of slots that each reference a user card by ID. cardDataList and
 * DeckDetail.cardData resolve those IDs through UserStatus on every access. A deck is usable for
 * rhythm play only when it has exactly seven slots and none of them is empty. The leader is the
 * slot whose index is 1. getTestData fills seven slots numbered 1 to 7.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeckData
{
	public enum TYPE
	{
		NONE,
		MAIN,
		BATTLE,
		RANKING,
		MAX
	}

	public enum USED
	{
		NONE,
		USED,
		MAX
	}

	public enum AUTO
	{
		NONE,
		MUSIC,
		DANCE,
		STORY,
		MAXIMAM,
		MAX
	}
	
	public string name;
	public string nickname;
	public int performanceRank;
	public int toughnessRank;
	public int index;
	public TYPE mainFlg;
	public USED lastUsedFlg;
	public List<DeckDetail> cardList;

	public class DeckDetail
	{
		public static int LeaderIndex
		{
			get
			{
				// Slot indexes are numbered from 1, as in getTestData, so the leader is the first
				// slot.
				return 1;
			}
		}
		public ulong cardDataId;
		public int index;

		public CardData cardData
		{
			get
			{
				// Looked up on each access, not cached, so the result follows the current user
				// data.
				return Singleton<UserStatus>.GetInstance().GetCardData(this.cardDataId);
			}
		}
	}

	public List<CardData> cardDataList
	{
		get
		{
			// A fresh list is built per call. It holds whatever the lookup returns for each slot,
			// including any empty slot.
			List<CardData> list = new List<CardData>();
			foreach( DeckDetail detail in cardList )
			{
				list.Add( detail.cardData );
			}
			return list; 
		}
	}

	/// <summary>
	/// Shared across all instances, so successive test decks are named "TestData1", "TestData2" and
	/// so on.
	/// </summary>
	private static int incId = 1;

	public static DeckData getTestData(int tmp = 0)
	{
		DeckData data = new DeckData();
		data.name = "TestData" + incId;
		data.index = tmp + 1;
		data.mainFlg = TYPE.NONE;
		data.lastUsedFlg = USED.NONE;
		data.cardList = new List<DeckDetail>();
		for(int j = 0; j < 7; j++)
		{
			DeckDetail detail = new DeckDetail();
			detail.index = j+1;
			detail.cardDataId = (ulong)(j + 1);
			data.cardList.Add(detail);
		}
		incId++;

		return data;
	}

	public bool isEnableDeckByRhythm{
		get{
			if( this.cardList == null )
			{
				return false;
			}
			// Exactly seven slots are required, and a slot with card ID 0 counts as empty.
			if( this.cardList.Count != 7 )
			{
				return false;
			}
			foreach( DeckDetail detail in this.cardList )
			{
				if( detail.cardDataId == 0 )
				{
					return false;
				}
			}
			return true;
		}
	}



	public DeckDetail leaderDeckDetail
	{
		get
		{

			// Find returns null when no slot has index 1.
			return cardList.Find( (DeckDetail item) => { return item.index == DeckDetail.LeaderIndex; });
		}
	}
}
