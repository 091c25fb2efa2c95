/*
 * Ranking results held as two lists of entries. Each entry carries rank, user, score, combo, seven
 * deck card values, the friend card and friend data.
 */
using System.Collections.Generic;

public class MusicalRankingList
{
	public List<MusicalRankingData> rankingList;
	public List<MusicalRankingData> rankingFriendData;			// Myランキングのみ
}

public class MusicalRankingData
{
	public int m_rank;
	public int m_user_id;
	public int m_score;
	public int m_combo;
	public int m_deck_index_1;
	public int m_deck_index_2;
	public int m_deck_index_3;
	public int m_deck_index_4;
	public int m_deck_index_5;
    public int m_deck_index_6;
    public int m_deck_index_7;

	public int m_friend_card;
	public PlayerData.Friend Friend;

    /// <summary>
    /// Zero-based: index 0 returns m_deck_index_1 and 6 returns m_deck_index_7. Any index outside 0
    /// to 6 throws.
    /// </summary>
    public int deckCardMstId( int _index ){
        int[] mstIdArray = { m_deck_index_1,m_deck_index_2,m_deck_index_3,m_deck_index_4,m_deck_index_5,m_deck_index_6,m_deck_index_7 };
        return mstIdArray[_index];
    }
}
