/*
 * Handles press and hold on an indexed card thumbnail; each returns a bool.
 */
using UnityEngine;

public interface CardThumbnailInterface
{
		bool onPressCardThumbnail( int _idx, CardData _data );
		bool onHoldCardThumbnail( int _idx, CardData _data );
}
