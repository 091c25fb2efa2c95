/*
 * Receives the stages of moving a card thumbnail: press with its GameObject, then edge, drag and
 * release with a position, then finish.
 */
using UnityEngine;

public interface CardThumbnailMoveInterface
{
		void onPressCardThumbnailMove( int _idx, GameObject _obj );
		void onEdgeCardThumbnailMove( int _idx, CardData _data, Vector3 _pos );
		void onDragCardThumbnailMove( int _idx, CardData _data, Vector3 _pos );
		void onReleaseCardThumbnailMove( int _idx, CardData _data, Vector3 _pos );
		void onFinishCardThumnailMove( int _idx, CardData _data );
}
