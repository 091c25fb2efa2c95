/*
 * Shows the button only when the user's bingo card list holds a card of its type, or any card when
 * the type is NONE, and shows its badge when a matching card has a positive badge count.
 */
using UnityEngine;

public class BingoButtonCtrl : MonoBehaviour {

	public BingoCardInfo.BINGO_CARD_TYPE type = BingoCardInfo.BINGO_CARD_TYPE.NONE;
	private Transform			m_badge	= null;

	public void CheckShow() {
		m_badge	= transform.SafeFind("Badge");
		bool show	= false;
		bool badge	= false;
		//表示チェック
		if( Singleton<UserStatus>.GetInstance().bingoCardInfoList != null )
		{
			foreach( var info in Singleton<UserStatus>.GetInstance().bingoCardInfoList )
			{
				//全部（消したけど）
				if( type == BingoCardInfo.BINGO_CARD_TYPE.NONE )
				{
					show	= true;
					if( info.badge_num > 0 )
					{
						badge	= true;
						// Stops at the first badge found; show is already set by then.
						break;
					}
				}
				//種類指定
				else if( (int)type == info.type )
				{
					show	= true;
					if( info.badge_num > 0 )
					{
						badge	= true;
						break;
					}
				}
			}
		}

		gameObject.SetActive( show );
		m_badge.gameObject.SetActive( badge );
	}
}
