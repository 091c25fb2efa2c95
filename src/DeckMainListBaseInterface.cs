/*
 * Handles deck list presses: rename with frame and name, position change, and three casting
 * actions.
 */
using UnityEngine;

public interface DeckMainListBaseInterface {

	void onPressOpenDeckRename( CardDeckFrame cdf, string _name );
	void onPressPositionChange();
	void onPressAutoCasting();  
	void onPressSelectMainCasting();
	void onPressResetCasting();
}
