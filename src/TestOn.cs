/*
 * On enable, shows the card detail view for one test card at index 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestOn : MonoBehaviour
{
	public CardDetailCtrl cardDetail;

	void OnEnable()
	{
		List<CardData> tmp = new List<CardData>();
		tmp.Add( CardData.getTestData(0));
		cardDetail.Setting( tmp, 0, null);
	}

}
