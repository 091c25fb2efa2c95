/*
 * Handles two kinds of press on a gacha thumbnail, given its index.
 */
using UnityEngine;

public interface GachaThumbnailInterface
{

		void OnPressGachaThumbnailLinenap ( int _index );

		void OnPressGachaThumbnailDetail ( int _index );
}
