/*
 * Creates the card detail popup from its prefab on the first request, sets it to album mode and
 * passes the card list and selected index; later requests do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlbumBaseMain : MonoBehaviour {

	public CardDetailDisp CardDetailDispPrefab;
    private CardDetailDisp m_cardDetailCtrl = null;


	void Awake()
	{

	}

	public void OrderCardDetailDisp(List<CardData> list_, int idx_)
	{
        if (m_cardDetailCtrl == null || m_cardDetailCtrl == null)
        {
            m_cardDetailCtrl = Instantiate(CardDetailDispPrefab) as CardDetailDisp;
		    m_cardDetailCtrl.Init(CardDetailDisp.DetailType.ALBUM);
		    m_cardDetailCtrl.Setting(list_, idx_, null);
        }
	}
}
