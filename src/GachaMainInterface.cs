/*
 * Handles a gacha selection with type, data, draw count and optional ticket flag.
 */
using UnityEngine;

public interface GachaMainInterface
{

		void OnPressGachaSelect ( GachaData.TYPE _type, GachaData _gachaData, int _drawCount, bool _isGachaTicket = false);

}
